/*
 * Dialog window showing meeting details. IView exposes its DataContext as the view model, and the
 * OK and Cancel handlers end the dialog by setting DialogResult to true or false.
 */
using System.Windows;

using CMS.ViewModels;
using CMS.ViewModels.Meetings;

using ES.Tools.Core.MVVM;

namespace CMS.Views.Meetings
{
  /// <summary>
  ///   Lógica de interacción para WindowMeeting.xaml
  /// </summary>
  public partial class WindowMeeting : Window, IView
  {
    #region Constructors

    public WindowMeeting()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.MeetingDetails;
    }

    #endregion

    #region Interface IView

    public IViewModel ViewModel
    {
      // Returns null when the DataContext is unset or is not an IViewModel.
      get { return DataContext as IViewModel; }
      set { DataContext = value; }
    }

    #endregion

    #region Event Handlers

    private void buttonCancel_Click(
      object sender,
      RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void buttonOK_Click(
      object sender,
      RoutedEventArgs e)
    {
      DialogResult = true;
    }


    #endregion
  }
}
