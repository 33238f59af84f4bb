/*
 * Dialog window for choosing meeting items, titled from the resource strings. IView maps its view
 * model onto DataContext, and the OK and Cancel handlers set DialogResult, which closes a
 * ShowDialog window and returns true or false to the caller.
 */
using System.Windows;

using ES.Tools.Core.MVVM;

using CMS.ResX;
using CMS.ViewModels;
using CMS.ViewModels.Meetings;

namespace CMS.Views.Meetings
{
  /// <summary>
  ///   Lógica de interacción para WindowSelectMeetingItem.xaml
  /// </summary>
  public partial class WindowSelectMeetingItem : Window, IView
  {
    #region Constructors

    public WindowSelectMeetingItem()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.MeetingItems;
    }

    #endregion

    #region Interface IView

    public IViewModel ViewModel
    {
      get { return DataContext as IViewModel; }
      set { DataContext = value; }
    }

    #endregion

    #region Event Handlers

    private void buttonOK_Click(
      object sender,
      RoutedEventArgs e)
    {
      DialogResult = true;
    }

    private void buttonCancel_Click(
      object sender,
      RoutedEventArgs e)
    {
      DialogResult = false;
    }

    #endregion
  }
}
