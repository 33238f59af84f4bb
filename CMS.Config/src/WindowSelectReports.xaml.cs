/*
 * Modal dialog listing SelectableReport items, grouped by Report.Module when the list's view
 * supports grouping. The same list is the DataContext and the field that the header checkbox
 * handlers walk to check or uncheck every report at once. OK and Cancel only set DialogResult, so
 * the caller reads the selection from the list it passed in.
 */
using System.Collections.Generic;
using System.Windows;

using CMS.Config.ViewModels;

using ES.Tools.Core.MVVM;

namespace CMS.Config
{
    /// <summary>
    /// Interaktionslogik für WindowSelectReports.xaml
    /// </summary>
    internal partial class WindowSelectReports : Window
    {
        readonly List<SelectableReport> data;

        public WindowSelectReports(List<SelectableReport> data)
        {
            this.InitializeComponent();
            this.Title = ResX.Config.Reports;
            this.data = data;
            // Grouping is skipped when no view is returned or it cannot group; the property path
            // reaches into each item's Report.
            var view = data.GetView();
            if (view != null && view.CanGroup == true)
            {
                view.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Report.Module"));
            }


            this.DataContext = data;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void HeaderCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Marks every item in the list as selected, across all groups.
            this.data.ForEach(x => x.IsSelected = true);
        }

        private void HeaderCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.data.ForEach(x => x.IsSelected = false);
        }



    }
}
