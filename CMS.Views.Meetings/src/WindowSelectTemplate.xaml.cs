/*
 * Dialog window titled from the Library resource string. Its view model rides on DataContext via
 * IView, and accepting or cancelling sets DialogResult, which closes the window and becomes
 * ShowDialog's return value.
 */
using System.Windows;

using ES.Tools.Core.MVVM;

using CMS.ViewModels;
using CMS.ViewModels.Meetings;

namespace CMS.Views.Meetings
{
  public partial class WindowSelectTemplate : Window, IView
  {
    #region Constructors

    public WindowSelectTemplate()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.Library;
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
