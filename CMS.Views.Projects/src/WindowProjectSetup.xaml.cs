/*
 * Code-behind for the project setup window. One button closes it with a true result, and
 * hyperlinks open their target outside the application.
 */
using System.Windows;
using System.Windows.Navigation;
using System.Diagnostics;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Projects
{
   /// <summary>
   /// Interaction logic for WindowProjectSetup.xaml
   /// </summary>
   public partial class WindowProjectSetup : Window, IView
   {
      #region Constructors

      public WindowProjectSetup()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.ProjectSetup;
      }

      #endregion Constructors

      #region Public Properties

      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      #endregion Public Properties

      #region Private Methods

      private void Button_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }

      private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
      {
         // UseShellExecute hands the address to the shell, so the system's default handler opens
         // it.
         Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
         // Marking the event handled stops any further processing of the navigation.
         e.Handled = true;
      }

      #endregion Private Methods
   }
}
