using CMS.Model;
using CMS.ViewModels.Todo;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CMS.Views.Todo
{
    /// <summary>
    /// Interaction logic for WindowTodoItem.xaml
    /// </summary>
    public partial class WindowTodoItem : Window, IView
    {
        public WindowTodoItem()
        {
            InitializeComponent();
            this.Title = CMS.ResX.CMS.TodoItem;
        }

        public IViewModel ViewModel
        {
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // CommitEdit returns false when a validation rule fails, so the dialog stays open and
            // the edit is not committed.
            if (this.BindingGroup.CommitEdit())
            {
                this.DialogResult = true;
            }
        }

        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete clears the selection and closes the drop-down.
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as TodoItemViewModel).EnableNextPreviousButtons = this.BindingGroup.CommitEdit();
        }
    }
}
