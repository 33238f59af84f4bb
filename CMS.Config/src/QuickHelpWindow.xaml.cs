/*
 * Shows a help window docked at the top right of the work area that reflects the state of a
 * ConfigViewModel. Refresh fills text runs with hints about missing admin rights, an empty
 * connection list and a failed connection check, and blanks them when no hint applies. Refresh
 * runs on construction, from the refresh button and after each hyperlink that runs a view-model
 * command, so the hints follow the commands' effects. Web links open through the shell.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

using CMS.Config.ViewModels;
using CMS.Model;
using CMS.Tools.Security;

namespace CMS.Config
{
    /// <summary>
    /// Interaktionslogik für QuickHelpWindow.xaml
    /// </summary>
    public partial class QuickHelpWindow : Window
    {
        readonly ConfigViewModel vm;

        public QuickHelpWindow(ConfigViewModel vm)
        {
            this.InitializeComponent();
            this.vm = vm;
            this.Refresh();
        }

        /// <summary>
        /// Aligns the right edge with the work area's right edge; with a work area 1920 wide and a
        /// Width of 400, Left becomes 1520.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var workingArea = SystemParameters.WorkArea;
            this.Left = workingArea.Right - this.Width;
            this.Top = workingArea.Top;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute makes the URI open with the system's registered handler; Handled
            // stops further navigation processing.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        private void ButtonPrint_Click(object sender, RoutedEventArgs e)
        {
            this.reader.Print();
        }

        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Refresh();
        }

        private void Refresh()
        {
            // The admin hint is empty when the user is an admin, otherwise it carries the warning
            // text.
            this.adminRightsRun.Text = ApplicationSecurity.UserIsAdmin() ? string.Empty : "Das Config-Tool wurde nicht mit Admin-Rechten gestartet!";
            if (this.vm.DatabaseConnections.Count == 0)
            {
                this.noConnectionsRun.Text = "Es sind keine Verbindungen vorhanden!";
                this.addConnectionRun.Text = "Verbindung hinzufügen...";
            }
            else
            {
                this.noConnectionsRun.Text = string.Empty;
                this.addConnectionRun.Text = string.Empty;
            }


            // A null or Success status clears both runs; Failed shows the view model's status text
            // plus the check link; any other status leaves the runs as they were.
            if (this.vm.CurrentStatus == null || this.vm.CurrentStatus == ConnectionStatus.Success)
            {
                this.connectionStatusRun.Text = string.Empty;
                this.checkConnectionRun.Text = string.Empty;
            }
            else if (this.vm.CurrentStatus == ConnectionStatus.Failed)
            {
                this.connectionStatusRun.Text = this.vm.Status;
                this.checkConnectionRun.Text = "Status prüfen...";
            }
        }

        private void HyperlinkAdd_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The command runs only when CanExecute allows it, but Refresh runs either way.
            if (this.vm.AddDatabaseConnectionCommand.CanExecute(null))
            {
                this.vm.AddDatabaseConnectionCommand.Execute(null);
            }
            this.Refresh();
        }

        private void HyperlinkCheck_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (this.vm.CheckConnectionCommand.CanExecute(null))
            {
                this.vm.CheckConnectionCommand.Execute(null);
            }
            this.Refresh();
        }
    }
}
