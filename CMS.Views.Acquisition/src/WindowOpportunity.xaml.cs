/*
 * Opportunity editing dialog whose code-behind forwards grid selections to an OpportunityViewModel
 * DataContext and commits the window's BindingGroup at several points. OK closes the dialog only
 * when the commit succeeds. A preview mouse press on a button commits first and enables the view
 * model's next/previous buttons according to the outcome, while a drop-down menu click commits
 * without checking the result. Key handlers clear combo boxes on Delete and keep a second decimal
 * separator from being typed in text boxes.
 */
#region Using Directives
using CMS.ViewModels.Acquisition;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ES.Tools.Core.MVVM;
#endregion

namespace CMS.Views.Acquisition
{
    /// <summary>
    /// WindowOpportunity.
    /// </summary>
    public partial class WindowOpportunity : Window, IView
    {
        #region Construction
        /// <summary>
        /// Constructor.
        /// </summary>
        public WindowOpportunity()
        {
            InitializeComponent();

            Title = ResX.CMS.Opportunity;
        }
        #endregion

        #region IView
        /// <summary>
        /// Set view model for data binding.
        /// </summary>
        public IViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
        #endregion

        #region Event implementation
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // CommitEdit runs the group's validation rules and returns false on failure, in which
            // case DialogResult stays unset and the dialog remains open.
            if (BindingGroup.CommitEdit())
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// A null SelectedItem, as after the grid's selection is cleared, is passed on as is, so
        /// the view model's current contact becomes null.
        /// </summary>
        private void ExtendedDataGridContractingPointOfContact_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as OpportunityViewModel).CurrentContractingPointOfContact = (sender as DataGrid).SelectedItem as Model.OpportunityContractingPointOfContact;
        }

        private void ExtendedDataGridTechnicalPointOfContact_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as OpportunityViewModel).CurrentTechnicalPointOfContact = (sender as DataGrid).SelectedItem as Model.OpportunityTechnicalPointOfContact;
        }

        private void ExtendedDataGridActivities_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as OpportunityViewModel).CurrentItem = (sender as DataGrid).SelectedItem as Model.OpportunityItem;
        }

        private void ExtendedDataGridSubmissionResult_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as OpportunityViewModel).CurrentSubmissionResult = (sender as DataGrid).SelectedItem as Model.SubmissionResult;
        }

        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete clears the selection, giving a way to empty the combo box, and closes its
            // drop-down.
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Preview events fire before the button handles the click, so pending edits are committed
        /// and the next/previous flag is set before the button acts.
        /// </summary>
        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OpportunityViewModel).EnableNextPreviousButtons = this.BindingGroup.CommitEdit();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The point or comma should not be removed if used as decimal separator
            if (sender is TextBox)
            {
                String decimalSeparator = Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
                if ((decimalSeparator == "," && e.Key == Key.OemComma) || (decimalSeparator == "." && e.Key == Key.OemPeriod))
                {
                    TextBox textBox = sender as TextBox;
                    Int32 index = textBox.Text.IndexOf(decimalSeparator);
                    // With ',' as separator, in "12,50" the index is 2 and 2 < 5 - 2, so the caret
                    // jumps to 3 and the comma is swallowed. In "12,5" the test 2 < 2 fails, so
                    // the key is processed normally.
                    if (index > -1 && index < textBox.Text.Length - 2)
                    {
                        textBox.CaretIndex = index + 1;
                        e.Handled = true;
                    }
                }
            }
        }

        private void DropDownMenu_Click(object sender, RoutedEventArgs e)
        {
            this.BindingGroup.CommitEdit();
        }
        #endregion
    }
}
