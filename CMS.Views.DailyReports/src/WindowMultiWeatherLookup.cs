/*
 * Modal weather lookup window exposed through IView. Each interface member forwards to the
 * inherited Window member, and the view model is stored as DataContext. The OK and Cancel buttons
 * end the dialog through DialogResult. Hyperlinks in the window that use the RequestNavigate
 * handler open their target outside the application instead of navigating inside it.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using ES.Tools.Core.MVVM;

namespace CMS.Views.DailyReports
{
    /// <summary>
    /// WindowMultiWeatherLookup.xaml 的交互逻辑
    /// </summary>
    public partial class WindowMultiWeatherLookup : Window, IView
    {
        public WindowMultiWeatherLookup()
        {
            InitializeComponent();

            Title = ResX.CMS.LookupWeather;
        }

        #region IView Members

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            // Replacing DataContext makes the window's bindings read from the new view model.
            set { DataContext = value; }
        }

        bool? IView.ShowDialog()
        {
            return ShowDialog();
        }

        Window IView.Owner
        {
            get { return Owner; }
            set { Owner = value; }
        }

        bool IView.Topmost
        {
            get { return Topmost; }
            set { Topmost = value; }
        }

        void IView.Show()
        {
            Show();
        }

        void IView.Hide()
        {
            Hide();
        }

        void IView.Close()
        {
            Close();
        }

        #endregion

        private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window, and true is returned from
            // IView.ShowDialog.
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute has the operating system open the link's URI with its registered
            // default handler rather than trying to run it as an executable file.
            Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }
    }
}
