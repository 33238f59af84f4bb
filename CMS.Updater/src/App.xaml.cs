/*
 * Downloads an installer from the URL given as the first command-line argument and offers to run
 * it. Startup asks where to save the file, then starts an asynchronous WebClient download while a
 * progress window shows the percentage and can cancel it. The fields hold the progress window, the
 * client and the target file between startup and the completion handler. When the download
 * finishes, the user is asked whether to launch the file with "/SILENT". Failures and cancellation
 * end the application with exit code 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using CMS.Updater.Properties;
using Microsoft.Win32;

namespace CMS.Updater
{
    public partial class App : Application
    {
        #region variables

        /// <summary>
        /// Set to null once the download completes, so later progress events skip it.
        /// </summary>
        WindowProgress windowProgress = null;
        WebClient webClient = null;

        /// <summary>
        /// Target path chosen in the save dialog; DownloadCompleted reads it again to start the
        /// installer.
        /// </summary>
        FileInfo fileInfo = null;

        #endregion

        #region methods

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Exit code 1 marks a missing URL argument.
            if (e.Args == null || e.Args.Length < 1)
            {
                MessageBox.Show(CMS.Updater.Properties.Resources.MessageInvalidParametersError, CMS.Updater.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                App.Current.Shutdown(1);
                return;
            }

            string url = e.Args[0];
            url = url.Replace("\\", "/");

            SaveFileDialog fileDialog = new SaveFileDialog()
            {
                Filter = CMS.Updater.Properties.Resources.Applications + " (*.exe)|*.exe",
                FilterIndex = 0,
                FileName = url.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Last()
            };

            if (fileDialog.ShowDialog() == true)
            {
                fileInfo = new FileInfo(fileDialog.FileName);

                // Removes a file already at the chosen path before the download writes there.
                if (fileInfo.Exists)
                {
                    fileInfo.Delete();
                }

                windowProgress = new WindowProgress(0, CMS.Updater.Properties.Resources.Downloading + "...", CMS.Updater.Properties.Resources.Cancel);
                windowProgress.Show();
                windowProgress.Cancelled += WindowProgress_Cancelled;

                webClient = new WebClient();
                webClient.DownloadProgressChanged += DownloadProgressChanged;
                webClient.DownloadFileCompleted += DownloadCompleted;

                try
                {
                    // A malformed URL makes the Uri constructor throw, which is caught below and
                    // ends with exit code 1.
                    Uri uri = new Uri(url);
                    webClient.DownloadFileAsync(uri, fileInfo.FullName);
                }
                catch (Exception x)
                {
                    MessageBox.Show(CMS.Updater.Properties.Resources.MessageFileDownloadError + Environment.NewLine + x.Message, CMS.Updater.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown(1);
                }
            }
            else
            {
                Application.Current.Shutdown(1);
            }
        }

        /// <summary>
        /// CancelAsync makes the client raise DownloadFileCompleted with Cancelled set, so cleanup
        /// happens in DownloadCompleted.
        /// </summary>
        private void WindowProgress_Cancelled(object sender, EventArgs e)
        {
            webClient.CancelAsync();
        }

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (windowProgress != null)
            {
                windowProgress.SetProgress(e.ProgressPercentage);
            }
        }

        private void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The progress window is closed on every outcome before cancellation, error and
            // success are checked.
            windowProgress.Close();
            windowProgress = null;

            if (e.Cancelled)
            {
                MessageBox.Show(CMS.Updater.Properties.Resources.MessageDownloadCanceledError, CMS.Updater.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown(1);
                return;
            }

            if (e.Error != null)
            {
                MessageBox.Show(CMS.Updater.Properties.Resources.MessageFileDownloadError + Environment.NewLine + e.Error.Message, CMS.Updater.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown(1);
                return;
            }

            if (MessageBox.Show(CMS.Updater.Properties.Resources.MessageDownloadFinishedQuestion, CMS.Updater.Properties.Resources.Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                try
                {
                    // A new FileInfo is built because an existing instance keeps the Exists state
                    // it read earlier, before the download wrote the file.
                    fileInfo = new FileInfo(fileInfo.FullName);

                    if (fileInfo.Exists)
                    {
                        // Shell execution launches the downloaded executable with the "/SILENT"
                        // argument.
                        Process.Start(new ProcessStartInfo(fileInfo.FullName, "/SILENT") { UseShellExecute = true });
                    }
                    else
                    {
                        MessageBox.Show(String.Format(CMS.Updater.Properties.Resources.FileNotFound, fileInfo.FullName), CMS.Updater.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // Exit code 0 is used whether or not the file was found.
                    Shutdown(0);
                }
                catch (Exception x)
                {
                    MessageBox.Show(CMS.Updater.Properties.Resources.MessageInstallationCouldNotBeStartedError + Environment.NewLine + x.Message, CMS.Updater.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Shows the exception message, the inner exception's message if present, and the stack
        /// trace, with the exception type name as the caption.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if(e.Exception != null)
            {
                string message = "";
                message += e.Exception.Message;
                if (e.Exception.InnerException != null) message += Environment.NewLine + e.Exception.InnerException.Message;
                message += Environment.NewLine + e.Exception.StackTrace;

                MessageBox.Show(message, e.Exception.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion
    }
}
