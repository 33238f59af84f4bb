/*
 * A modal dialog for one contract, bound to the view model set as DataContext. ShowDialog returns
 * true after OK and false after Cancel, and the title comes from the Contract resource.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Projects
{
   /// <summary>
   /// Interaction logic for WindowContract.xaml
   /// </summary>
   public partial class WindowContract : Window, IView
   {
      public WindowContract()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.Contract;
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
