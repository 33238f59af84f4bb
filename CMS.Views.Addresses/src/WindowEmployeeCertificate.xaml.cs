/*
 * Certificate dialog whose view model is its DataContext; OK closes it with a true result and
 * Cancel with false.
 */
using System.Windows;
using System.Windows.Controls;

using ES.Tools.Core.MVVM;


namespace CMS.Views.Addresses
{
  /// <summary>
  /// Interaction logic for WindowEmployeeCertificate.xaml
  /// </summary>
  public partial class WindowEmployeeCertificate : Window, ES.Tools.Core.MVVM.IView
  {
    public WindowEmployeeCertificate()
    {
      InitializeComponent();

      this.Title = ResX.CMS.Certificate;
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
    /// Unlike the employee dialog, nothing is committed or validated here, so the result is true
    /// whatever the bindings hold.
    /// </summary>
    private void buttonOK_Click( object sender, RoutedEventArgs e )
    {
      this.DialogResult = true;
    }
  }
}
