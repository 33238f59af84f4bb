/*
 * Modal dialog for a single occasion, exposed through IView. ViewModel is the DataContext, and the
 * explicit members forward to the window. It has only an OK path, which sets DialogResult to true.
 */
using System.Windows;

namespace CMS.Views.Deficiencies
{
    public partial class WindowDeficiencyOccasion : Window, ES.Tools.Core.MVVM.IView
    {
        public WindowDeficiencyOccasion()
        {
            InitializeComponent();

            Title = ResX.CMS.Occasion;
        }

        #region IView

        /// <summary>
        /// Yields null when the DataContext is not an IViewModel.
        /// </summary>
        public ES.Tools.Core.MVVM.IViewModel ViewModel { get => DataContext as ES.Tools.Core.MVVM.IViewModel; set => DataContext = value; }

        bool? ES.Tools.Core.MVVM.IView.ShowDialog() => ShowDialog();
        Window ES.Tools.Core.MVVM.IView.Owner { get => Owner; set => Owner = value; }
        bool ES.Tools.Core.MVVM.IView.Topmost { get => Topmost; set => Topmost = value; }
        void ES.Tools.Core.MVVM.IView.Show() => Show();
        void ES.Tools.Core.MVVM.IView.Hide() => Hide();
        void ES.Tools.Core.MVVM.IView.Close() => Close();

        #endregion

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, and ShowDialog then returns true.
            DialogResult = true;
        }
    }
}
