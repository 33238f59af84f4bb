/*
 * Merge-companies dialog: assigning a MergeCompaniesViewModel sets the DataContext and labels two
 * radio buttons with each company's priority text; OK and Cancel close with true or false.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

using ES.Tools.Core.MVVM;

namespace CMS.Views.Addresses
{
  /// <summary>
  /// Interaction logic for WindowMergeCompanies.xaml
  /// </summary>
  public partial class WindowMergeCompanies : Window, ES.Tools.Core.MVVM.IView
  {
    public WindowMergeCompanies()
    {
      InitializeComponent();
      // This self-binding holds only until ViewModel replaces the DataContext.
      this.DataContext = this;
      this.Title = ResX.CMS.MergeCompanies;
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
        // The value must be a MergeCompaniesViewModel with both companies set; the labels are
        // built once here and don't follow later changes.
        radioButtonCompany1.Content = GetTextBlock( ( value as ViewModels.Addresses.MergeCompaniesViewModel ).Company1.ToString() );
        radioButtonCompany2.Content = GetTextBlock( ( value as ViewModels.Addresses.MergeCompaniesViewModel ).Company2.ToString() );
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

    private TextBlock GetTextBlock(string companyName)
    {
      // Wrapping lets long company names break across lines.
      return new TextBlock() { Text = string.Format( ResX.CMS.CompanyHasPriority, companyName ), TextWrapping = TextWrapping.Wrap };
    }
  }
}
