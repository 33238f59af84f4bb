/*
 * Code-behind for the request acknowledgment dialog: OK closes it with a true result and Cancel
 * with false.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

using CMS.ResX;


namespace CMS.Views.Projects
{
   /// <summary>
   /// Interaction logic for WindowRequestAcknowledgment.xaml
   /// </summary>
   public partial class WindowRequestAcknowledgment : Window, IView
   {
      #region Constructors

      public WindowRequestAcknowledgment()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.RequestAcknowledgment;
      }

      #endregion Constructors

      #region Public Properties

      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      #endregion Public Properties

      #region Private Methods

      /// <summary>
      /// Setting DialogResult closes a window opened with ShowDialog and returns this value to the
      /// caller.
      /// </summary>
      private void buttonOK_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }

      private void buttonCancel_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = false;
      }

      #endregion Private Methods
   }
}
