/*
 * Code-behind for the performance dialog: the data context serves as the view model, Delete clears
 * a combo box, and OK closes the window with a true result only once its binding group commits.
 */
using System.Windows;
using System.Windows.Input;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Time
{
    /// <inheritdoc cref="Window" />
    /// <summary>
    /// Interaction logic for WindowPerformanceControl.xaml
    /// </summary>
    public partial class WindowPerformanceControl : IView
    {
        public WindowPerformanceControl()
        {
            InitializeComponent();
            Title = ResX.CMS.PerformanceControl;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Delete sets the selection to null and closes the drop-down, and the sender must be a
        /// ComboBox.
        /// </summary>
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                (sender as System.Windows.Controls.ComboBox).SelectedItem = null;
                (sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if (BindingGroup.CommitEdit())
                DialogResult = true;
        }
    }
}
