using CMS.ResX;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Todo
{
    /// <summary>
    /// Interaction logic for WindowEditTodoItems.xaml
    /// </summary>
    public partial class WindowEditTodoItems : Window, IView
    {
        public WindowEditTodoItems()
        {
            InitializeComponent();
            this.Title = CMS.ResX.CMS.TodoItems;
        }

        public IViewModel ViewModel
        {
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // No binding group commit happens here, unlike the single-item dialog.
            this.DialogResult = true;
        }
    }
}
