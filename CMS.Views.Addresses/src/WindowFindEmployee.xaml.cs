/*
 * Employee search dialog: the view model assigned through ViewModel becomes the DataContext, and
 * ShowDialog then returns true after OK or false after Cancel, while any search state stays in the
 * view model.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.Addresses
{
  /// <summary>
  /// Interaction logic for WindowFindEmployee.xaml
  /// </summary>
  public partial class WindowFindEmployee : System.Windows.Window, ES.Tools.Core.MVVM.IView
  {
    public WindowFindEmployee()
    {
      InitializeComponent();

      this.Title = ResX.CMS.SearchEmployee;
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

    private void buttonCancel_Click( object sender, System.Windows.RoutedEventArgs e )
    {
      this.DialogResult = false;
    }

    /// <summary>
    /// No validation runs before accepting.
    /// </summary>
    private void buttonOK_Click( object sender, System.Windows.RoutedEventArgs e )
    {
      this.DialogResult = true;
    }
  }
}
