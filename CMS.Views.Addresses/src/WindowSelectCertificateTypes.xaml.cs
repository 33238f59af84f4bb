/*
 * Certificate type selection dialog titled with the Certificates resource; its DataContext holds
 * the view model, and OK or Cancel sets DialogResult to true or false.
 */
using System.Windows;
using System.Windows.Controls;

using ES.Tools.Core.MVVM;


namespace CMS.Views.Addresses
{
  /// <summary>
  /// Interaction logic for WindowSelectCertificateTypes.xaml
  /// </summary>
  public partial class WindowSelectCertificateTypes : Window, ES.Tools.Core.MVVM.IView
  {
    public WindowSelectCertificateTypes()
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

      // Assigning ViewModel replaces the DataContext, so every binding in the window re-evaluates
      // against the new view model.
      set
      {
        this.DataContext = value;
      }
    }

    private void buttonCancel_Click( object sender, RoutedEventArgs e )
    {
      this.DialogResult = false;
    }

    private void buttonOK_Click( object sender, RoutedEventArgs e )
    {
      this.DialogResult = true;
    }
  }
}
