/*
 * Dialog window whose view model is carried by DataContext through IView. Its OK and Cancel
 * handlers set DialogResult, which closes a window opened with ShowDialog and becomes that call's
 * return value.
 */
using System.Windows;

using CMS.ViewModels;
using CMS.ViewModels.Meetings;
using CMS.ResX;

using ES.Tools.Core.MVVM;

namespace CMS.Views.Meetings
{
  /// <summary>
  ///   Lógica de interacción para WindowContinueMeetingOptions.xaml
  /// </summary>
  public partial class WindowContinueMeetingOptions : Window, IView
  {
    #region Constructors

    public WindowContinueMeetingOptions()
    {
      InitializeComponent();

      // Set after InitializeComponent, so this localized string replaces any title given in the
      // XAML.
      Title = CMS.ResX.CMS.ContinueMeeting;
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
