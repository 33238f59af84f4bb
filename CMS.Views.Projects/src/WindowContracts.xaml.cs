/*
 * A dialog over the contracts, bound to the view model set as DataContext. Only OK sets a result,
 * so closing the window in any other way makes ShowDialog return false.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Projects
{
   /// <summary>
   /// Interaction logic for WindowContracts.xaml
   /// </summary>
   public partial class WindowContracts : Window, IView
   {
      public WindowContracts()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.Contracts;
      }

      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      private void buttonOK_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }
   }
}
