/*
 * Certificate list dialog showing the view model held in its DataContext; the getter returns null
 * when that context is not an IViewModel.
 */
using System.Windows;
using System.Windows.Controls;

using ES.Tools.Core.MVVM;


namespace CMS.Views.Addresses
{
  /// <summary>
  /// Interaction logic for WindowEmployeeCertificates.xaml
  /// </summary>
  public partial class WindowEmployeeCertificates : Window, ES.Tools.Core.MVVM.IView
  {
    public WindowEmployeeCertificates()
    {
      InitializeComponent();

      this.Title = ResX.CMS.Certificates;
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
    /// OK is the window's only handler, so the dialog can only close itself with a true result.
    /// </summary>
    private void buttonOK_Click( object sender, RoutedEventArgs e )
    {
      this.DialogResult = true;
    }
  }
}
