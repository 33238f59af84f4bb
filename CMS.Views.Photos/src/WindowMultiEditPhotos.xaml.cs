/*
 * Code-behind for the dialog that edits several items at once; it binds the view model as
 * DataContext and only sets DialogResult from its two buttons, with all editing left to bindings.
 */
using System.Windows;
using CMS.ResX;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Photos {
    public partial class WindowMultiEditPhotos : Window, IView {
        #region Constructor

        public WindowMultiEditPhotos() {
            this.InitializeComponent();
            Title = CMS.ResX.CMS.EditMultipleItems;
        }

        #endregion

        #region IView

        public IViewModel ViewModel {
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        void IView.Show() { this.Show(); }
        void IView.Hide() { this.Hide(); }
        void IView.Close() { this.Close(); }
        bool? IView.ShowDialog() { return this.ShowDialog(); }

        Window IView.Owner { get { return this.Owner; } set { this.Owner = value; } }
        bool IView.Topmost { get { return this.Topmost; } set { this.Topmost = value; } }

        #endregion

        #region Event Handlers

        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes the window and makes ShowDialog return false; this works
            // only when the window was opened with ShowDialog.
            this.DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e) {
            // Returns true from ShowDialog so the caller applies the edits.
            this.DialogResult = true;
        }

        #endregion
    }
}
