/*
 * Dialog for adding QC items from a server. The view model becomes the DataContext, and OK or
 * Cancel sets DialogResult, which closes a window shown with ShowDialog.
 */
using ES.Tools.Core.MVVM;
using System.Windows;
using CMS.ResX;

namespace CMS.Views.QC
{
  /// <summary>
  /// Interaction logic for WindowAddQCItemsFromServer.xaml
  /// </summary>
  public partial class WindowAddQCItemsFromServer : Window, IView
  {
    public WindowAddQCItemsFromServer ()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.QCTemplates;
    }

    public IViewModel ViewModel
    {
      // The property is write-only, so callers can assign the view model but cannot read it back.
      set { DataContext = value; }
    }

    private void buttonCancel_Click( object sender , RoutedEventArgs e )
    {
      DialogResult = false;
    }

    private void buttonOK_Click( object sender , RoutedEventArgs e )
    {
      DialogResult = true;
    }
  }
}
