/*
 * Shows a modal about window with a data context supplied by the caller. Its links open in the
 * system's default handler, and the OK button closes it with a true result.
 */
namespace CMS.Views.General
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowAbout.xaml
    /// </summary>
    public partial class WindowAbout : Window, IView
    {
        public WindowAbout()
        {
            InitializeComponent();
            Title = ResX.CMS.About;
        }

        public IViewModel ViewModel { set { DataContext = value; } }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the shell choose the handler for the URI, and marking the event
            // handled stops further processing of the navigation.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
