/*
 * Code-behind for the single warranty dialog. It puts keyboard focus on the description box once
 * loaded, then closes with true on OK or false on Cancel.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

using CMS.ResX;

namespace CMS.Views.Projects
{
   /// <summary>
   /// Interaction logic for WindowWarranty.xaml
   /// </summary>
   public partial class WindowWarranty : Window, IView
   {
      #region Constructors

      public WindowWarranty()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.Warranty;
         // Focus is set in Loaded rather than here because the text box cannot take focus before
         // the window is shown.
         this.Loaded += WindowWarranty_Loaded;
      }

      private void WindowWarranty_Loaded(object sender, RoutedEventArgs e)
      {
         // Unsubscribing ensures focus moves to the description only on the first load.
         this.Loaded -= WindowWarranty_Loaded;
         TextBoxDescription.Focus();
      }

      #endregion Constructors

      #region Public Properties

      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      #endregion Public Properties

      #region Private Methods

      private void buttonCancel_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = false;
      }

      private void buttonOK_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }

      #endregion Private Methods
   }
}
