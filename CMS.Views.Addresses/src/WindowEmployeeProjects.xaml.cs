/*
 * Projects dialog that takes its view model as DataContext and exposes it through the IView
 * ViewModel property.
 */
using System.Windows;
using System.Windows.Controls;

using ES.Tools.Core.MVVM;


namespace CMS.Views.Addresses
{
  /// <summary>
  /// Interaction logic for WindowEmployeeProjects.xaml
  /// </summary>
  public partial class WindowEmployeeProjects : Window, ES.Tools.Core.MVVM.IView
  {
    public WindowEmployeeProjects()
    {
      InitializeComponent();

      this.Title = ResX.CMS.Projects;
    }

    public IViewModel ViewModel
    {
      get
      {
        return this.DataContext as IViewModel;
      }

      set
      {
        this.DataContext = value;
      }
    }

    /// <summary>
    /// Setting DialogResult closes the window when it was opened with ShowDialog, and that call
    /// returns true.
    /// </summary>
    private void buttonOK_Click( object sender, RoutedEventArgs e )
    {
      this.DialogResult = true;
    }
  }
}
