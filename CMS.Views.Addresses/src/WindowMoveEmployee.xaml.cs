/*
 * Moving-strategy dialog: the view model assigned through ViewModel becomes its DataContext, and
 * the dialog closes with true on OK or false on Cancel.
 */
using System.Windows;
using System.Windows.Controls;

using ES.Tools.Core.MVVM;


namespace CMS.Views.Addresses
{
  /// <summary>
  /// Interaction logic for WindowMoveEmployee.xaml
  /// </summary>
  public partial class WindowMoveEmployee : Window, ES.Tools.Core.MVVM.IView
  {
    public WindowMoveEmployee()
    {
      InitializeComponent();

      this.Title = ResX.CMS.SelectMovingStrategy;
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

    private void buttonCancel_Click( object sender, RoutedEventArgs e )
    {
      this.DialogResult = false;
    }

    /// <summary>
    /// OK accepts without committing or validating any bindings.
    /// </summary>
    private void buttonOK_Click( object sender, RoutedEventArgs e )
    {
      this.DialogResult = true;
    }
  }
}
