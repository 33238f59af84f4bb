/*
 * A modal dialog for one currency, bound to the view model set as DataContext. ShowDialog returns
 * true after OK and false after Cancel, and the title comes from the Currency resource.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Projects
{
   /// <summary>
   /// Interaction logic for WindowCurrency.xaml
   /// </summary>
   public partial class WindowCurrency : Window, IView
   {
      public WindowCurrency()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.Currency;
      }

      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      private void buttonOK_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }

      private void buttonCancel_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = false;
      }
   }
}
