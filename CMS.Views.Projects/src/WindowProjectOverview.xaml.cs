/*
 * Code-behind for the project overview window, which holds a grid and a chart in separate scroll
 * viewers. Scrolling one viewer moves its partner viewers to the same relative position. The zoom
 * combo box sets the view model's Zoom.
 */
using System.Windows;
using System.Windows.Controls;
using ES.Tools.Core.MVVM;

using CMS.ViewModels.Projects;
using CMS.ResX;


namespace CMS.Views.Projects
{
   /// <summary>
   /// Interaction logic for WindowProjectOverview.xaml
   /// </summary>
   public partial class WindowProjectOverview : Window, IView
   {
      #region Constructors

      public WindowProjectOverview()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.ProjectOverview;
      }

      #endregion Constructors

      #region Public Properties

      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      #endregion Public Properties

      #region Private Methods

      /// <summary>
      /// Offsets are synced as fractions of each viewer's scrollable range, so viewers with
      /// different content sizes line up. For example, a grid offset of 50 out of 200 is 0.25,
      /// which on a chart range of 400 gives 100.
      /// </summary>
      private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
      {
         ScrollViewer sv = sender as ScrollViewer;

         if (sv == null)
            return;

         if (sv == scrollViewerGrid)
         {
            // The ScrollableHeight and ScrollableWidth checks greater than zero avoid dividing by
            // zero when nothing can scroll. Vertical grid movement drives the chart, and
            // horizontal grid movement drives the grid header.
            if (e.VerticalChange != 0 && scrollViewerGrid.ScrollableHeight > 0)
               scrollViewerChart.ScrollToVerticalOffset(sv.VerticalOffset / scrollViewerGrid.ScrollableHeight * scrollViewerChart.ScrollableHeight);
            else if (e.HorizontalChange != 0 && sv.ScrollableWidth > 0)
               scrollViewerGridHeader.ScrollToHorizontalOffset(sv.HorizontalOffset / sv.ScrollableWidth * scrollViewerGridHeader.ScrollableWidth);
         }
         else if (sv == scrollViewerChart && sv.ScrollableWidth > 0 && e.HorizontalChange != 0)
            scrollViewerCalendar.ScrollToHorizontalOffset(sv.HorizontalOffset / sv.ScrollableWidth * scrollViewerCalendar.ScrollableWidth);
      }

      private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
      {
         // Combo box indexes 0 to 6 map to zoom factors from 0.1 to 2; for example, index 5 gives
         // 1.5. Any other index, such as -1 with nothing selected, keeps the default of 1.
         double zoom = 1;

         switch ((sender as ComboBox).SelectedIndex)
         {
            case 0:
               zoom = 0.1;
               break;
            case 1:
               zoom = 0.25;
               break;
            case 2:
               zoom = 0.5;
               break;
            case 3:
               zoom = 0.75;
               break;
            case 4:
               zoom = 1;
               break;
            case 5:
               zoom = 1.5;
               break;
            case 6:
               zoom = 2;
               break;
         }

         // Zoom is written only once a DataContext has been set.
         if (DataContext != null)
            (DataContext as ProjectOverviewViewModel).Zoom = zoom;
      }

      #endregion Private Methods
   }
}
