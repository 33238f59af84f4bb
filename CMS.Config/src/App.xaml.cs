/*
 * Handles application-wide startup and error display for the configuration tool.
 * Application_Startup localizes the shared message box captions, prepares the settings folder and
 * file logger, picks a log detail level from command-line switches, merges the Aero theme and
 * finally registers the path, database and progress services. Logging setup and theme loading each
 * have their own catch, so a failure in either does not stop the rest of startup. Unhandled
 * dispatcher exceptions are shown in a message box, and a DataGrid cell handler makes a single
 * left click focus, select and start editing a cell.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using CMS.Log;
using CMS.Log.Loggers;
using CMS.Log.Providers;
using CMS.Model;
using CMS.Tools.Infrastructure;
using CMS.WPF;

namespace CMS.Config
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {


        void Application_Startup(object sender, StartupEventArgs e)
        {
			// YesNoDialog
			WPF.Controls.MessageBox.Yes = ResX.Config.Yes;
            WPF.Controls.MessageBox.No = ResX.Config.No;
            WPF.Controls.MessageBox.OK = ResX.Config.OK;
            WPF.Controls.MessageBox.Cancel = ResX.Config.Cancel;
            WPF.Controls.MessageBox.Warning = ResX.Config.Warning;

			// The folder is created before the file logger is registered; failures here are shown
			// in a message box because the logger may not be registered yet.
			try
            {
                Globals.CreateSettingsFolderIfNotExists();
                LogBook.Instance.RegisterLogger(new SimpleFileLogger(Globals.LogFileName, true));

                var args = Environment.GetCommandLineArgs();
                // Switches are lowered before comparing, so "/DEBUG" also matches; /full or /debug
                // wins over /extreme when both are given, and with no switch the level is Normal.
                if (args.Any(x => x.ToLower() == "/full") || args.Any(x => x.ToLower() == "/debug"))
                {
                    LogBook.Instance.LogDetail = LogDetail.Debug;
                }
                else if (args.Any(x => x.ToLower() == "/extreme"))
                {
                    LogBook.Instance.LogDetail = LogDetail.Extreme;
                }
                else
                {
                    LogBook.Instance.LogDetail = LogDetail.Normal;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CMS.ResX.CMS.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Theme aktivieren (damit die Combobox korrekt formatiert ist)
            try
            {
                // Relative component URI for the Aero theme dictionary in the
                // PresentationFramework.Aero assembly; if loading fails, the exception goes to the
                // log book set up above rather than to the user.
                var uri = new Uri("PresentationFramework.Aero;V3.0.0.0;31bf3856ad364e35;component\\themes/aero.normalcolor.xaml", UriKind.Relative);
                Resources.MergedDictionaries.Add(Application.LoadComponent(uri) as ResourceDictionary);
            }
            catch (Exception ex)
            {
                LogBook.Instance.Add(new ExceptionLogProvider(ex));
            }

            // Each call maps an interface to one default instance, done after logging and theming
            // are set up.
            RegisterServices();
        }

        private static void RegisterServices()
        {
            Services.RegisterService<IPathResolver>(new DefaultPathResolver());
            Services.RegisterService<IDBResolver>(new DefaultDBResolver());
            Services.RegisterService<IProgressProvider>(new ProgressProvider());
        }


        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // A null exception is ignored and no dialog is shown.
            if (e.Exception == null)
            {
                return;
            }
            // The text is the exception's message, then the inner exception's message when there
            // is one, then the stack trace, each on a new line; the dialog title is the
            // exception's type name.
            string msg = ""; 
            msg += e.Exception.Message;
            if (e.Exception.InnerException != null)
                msg += Environment.NewLine + e.Exception.InnerException.Message;
            msg += Environment.NewLine + e.Exception.StackTrace;
            MessageBox.Show(msg , e.Exception.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Lets one click edit a cell that is neither read-only nor already editing: it focuses the
        /// cell unless its FrameworkElement content already has focus, selects the cell or, in a
        /// FullRow grid, the containing row, and then switches the cell into edit mode.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var cell = sender as DataGridCell;
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                var content = cell.Content as FrameworkElement;
                if (content != null)
                {
                    if (!content.IsFocused)
                    {
                        cell.Focus();
                    }
                }
                else if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                var grid = WPFTreeHelper.GetVisualParent<DataGrid>(cell);
                if (grid != null)
                {
                    // In FullRow grids the parent row is selected instead of the cell itself.
                    if (grid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                        {
                            cell.IsSelected = true;
                        }
                    }
                    else
                    {
                        var row = WPFTreeHelper.GetVisualParent<DataGridRow>(cell);
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
                // Runs even when no parent DataGrid is found, so the cell still enters edit mode.
                cell.IsEditing = true;
            }
        }

    }
}
