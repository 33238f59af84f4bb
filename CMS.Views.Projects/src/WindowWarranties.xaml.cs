/*
 * Code-behind for the warranties window, which only sets its title and closes with a true result
 * on OK.
 */
using System.Windows;
using System.Windows.Controls;
using ES.Tools.Core.MVVM;

using CMS.ResX;


namespace CMS.Views.Projects
{
   /// <summary>
   /// Interaction logic for WindowWarranties.xaml
   /// </summary>
   public partial class WindowWarranties : Window, IView
   {
      #region Constructors

      public WindowWarranties()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.Warranty;
      }

      #endregion Constructors

      #region Public Properties

      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      #endregion Public Properties

      #region Private Methods

      /// <summary>
      /// Setting DialogResult closes a window opened with ShowDialog and reports true to the
      /// caller.
      /// </summary>
      private void buttonOK_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }

      #endregion Private Methods
   }
}
