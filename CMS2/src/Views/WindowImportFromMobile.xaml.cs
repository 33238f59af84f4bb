using System.ComponentModel;
using System.Windows;
using CMS2.ViewModels;
using ES.Tools.Core.MVVM;

namespace CMS2.Views
{
    /// <summary>
    /// Runs the tasks of the import from a mobile device and shows their progress; OK once all are
    /// done, cancel while none is working.
    /// </summary>
    public partial class WindowImportFromMobile : Window, IView
    {
        public WindowImportFromMobile()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            set { DataContext = value; }
        }

        private ImportFromMobileViewModel Import => (ImportFromMobileViewModel)DataContext;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var task in Import.Tasks)
            {
                task.PropertyChanged += Task_PropertyChanged;
                task.Start();
            }
        }

        /// <summary>
        /// The tasks run on other threads; the buttons follow their states on the window's thread.
        /// </summary>
        private void Task_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                buttonOK.IsEnabled = Import.CanAccept();
                buttonCancel.IsEnabled = Import.CanCancel();
            });
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Import.Tasks.ForEach(x => x.Cancel());
            DialogResult = false;
        }
    }
}
