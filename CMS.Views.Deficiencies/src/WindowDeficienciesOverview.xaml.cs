/*
 * Modal dialog for the project overview, reachable through the IView interface. A caller sets
 * ViewModel, which is simply the DataContext, calls ShowDialog and reads the returned result. The
 * explicit interface members forward to the window's own members. OK and Cancel only set
 * DialogResult, and pressing Delete in a combo box clears its selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CMS.Views.Deficiencies
{
    public partial class WindowDeficienciesOverview : System.Windows.Window, ES.Tools.Core.MVVM.IView
    {
        public WindowDeficienciesOverview()
        {
            InitializeComponent();

            Title = ResX.CMS.ProjectOverview;
        }

        #region IView

        /// <summary>
        /// The getter returns null when the DataContext is not an IViewModel.
        /// </summary>
        public ES.Tools.Core.MVVM.IViewModel ViewModel { get => DataContext as ES.Tools.Core.MVVM.IViewModel; set => DataContext = value; }

        bool? ES.Tools.Core.MVVM.IView.ShowDialog() => ShowDialog();
        Window ES.Tools.Core.MVVM.IView.Owner { get => Owner; set => Owner = value; }
        bool ES.Tools.Core.MVVM.IView.Topmost { get => Topmost; set => Topmost = value; }
        void ES.Tools.Core.MVVM.IView.Show() => Show();
        void ES.Tools.Core.MVVM.IView.Hide() => Hide();
        void ES.Tools.Core.MVVM.IView.Close() => Close();

        #endregion

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult closes the window, and ShowDialog returns this value.
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete sets the combo box's selection to null, so the user can empty an optional
            // field, and closes its drop-down.
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }
    }
}
