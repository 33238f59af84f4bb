/*
 * Code-behind for the time-entry dialog, matching the performance dialog: the data context serves
 * as the view model, Delete clears a combo box selection, and OK closes only when the binding
 * group commits.
 */
using System.Windows;
using System.Windows.Input;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Time
{
    /// <inheritdoc cref="Window" />
    /// <summary>
    /// Interaction logic for WindowTimeControl.xaml
    /// </summary>
    public partial class WindowTimeControl : IView
    {
        public WindowTimeControl()
        {
            InitializeComponent();
            Title = ResX.CMS.TimeControl;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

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
            // CommitEdit runs the group's validation rules; if any fails it returns false and the
            // window stays open.
            if (BindingGroup.CommitEdit())
                DialogResult = true;
        }
    }
}
