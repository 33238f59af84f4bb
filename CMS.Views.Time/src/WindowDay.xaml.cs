using System.Windows;
using System.Windows.Input;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Time
{
    /// <summary>
    /// Interaction logic for WindowDay.xaml: a day's category and times. The day is kept in the
    /// time module's controller, which saves it once the window is closed.
    /// </summary>
    public partial class WindowDay : Window, IView
    {
        public WindowDay()
        {
            InitializeComponent();
            Title = ResX.CMS.EditDay;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Delete clears the category.
        /// </summary>
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                (sender as System.Windows.Controls.ComboBox).SelectedItem = null;
                (sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// The window closes only when the day's times and category pass TimeDayValidationRule.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if (gridDay.BindingGroup.CommitEdit())
                DialogResult = true;
        }
    }
}
