/*
 * Hosts a dialog for adding QC items from a library. The view model is installed as the
 * DataContext. When the window first loads, it asks that view model to set its filters. OK and
 * Cancel set DialogResult, which closes a window opened with ShowDialog.
 */
using CMS.ViewModels;
using CMS.ViewModels.QC;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls.Primitives;
using CMS.ResX;

namespace CMS.Views.QC
{
  /// <summary>
  /// Interaction logic for WindowAddQCItemsFromLibrary.xaml
  /// </summary>
  public partial class WindowAddQCItemsFromLibrary : Window, IView
  {
    public WindowAddQCItemsFromLibrary ()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.QCTemplates;

      Loaded += Window_Loaded;
    }

    public IViewModel ViewModel
    {
      set { DataContext = value; }
    }

    private void Window_Loaded( object sender , RoutedEventArgs e )
    {
      // Detaching here means filters are set only on the first Loaded, even if the window is
      // loaded again.
      Loaded -= Window_Loaded;
      ( DataContext as IModuleViewModelBase )?.SetFilters();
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
