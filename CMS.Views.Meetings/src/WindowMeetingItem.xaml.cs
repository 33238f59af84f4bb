/*
 * Dialog window for a meeting item with a localized title. Its view model is read and written
 * through DataContext, and its buttons report acceptance or cancellation through DialogResult.
 */
using System.Windows;

using CMS.ViewModels;
using CMS.ViewModels.Meetings;

using ES.Tools.Core.MVVM;

namespace CMS.Views.Meetings
{
  /// <summary>
  ///   Lógica de interacción para WindowMeetingItem.xaml
  /// </summary>
  public partial class WindowMeetingItem : Window, IView
  {
    #region Constructors

    public WindowMeetingItem()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.MeetingItem;
    }

    #endregion

    #region Interface IView

    public IViewModel ViewModel
    {
      get { return DataContext as IViewModel; }
      // Replacing the DataContext points the window's DataContext-based bindings at the new view
      // model.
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
