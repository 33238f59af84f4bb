/*
 * Drives the export from start to finish. It gets credentials from a saved session or a login
 * dialog, selects the database connection, checks the password, sets up the user data, then lets
 * the user pick companies in a dialog and writes them through AddressExportHelper. Most failed
 * steps show an error box and shut down with -1, and a successful export shuts down with the
 * default code. The static Debug flag, set by App before the call, adds detail to the messages,
 * and SaveCompaniesAsXml reports three outcomes as a nullable bool that ExportAddresses maps to
 * different messages.
 */
using System;
using System.Windows;
using CMS.Controllers;
using CMS.Controllers.Addresses;
using CMS.Controllers.Configuration;
using CMS.Controllers.Configuration.Definitions;
using CMS.Controllers.Users;
using CMS.Export.Views;
using CMS.Model;
using CMS2.Export.Views;

namespace CMS.Export.Helpers
{
    public static class ExportManager
    {
        /// <summary>
        /// Set once from the command line. When true, ExportAddresses first shows the file name and
        /// connection, and both error handlers append the inner exception message and the stack
        /// trace.
        /// </summary>
        public static bool Debug { get; set; }

        public static void ExportAddresses(string connection, string fileName)
        {
            if (Debug)
            {
                MessageBox.Show(fileName + " " + connection, "Debug-Info", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.None, MessageBoxOptions.ServiceNotification);
            }

            try
            {
                string username;
                string password;
                // A missing, unreadable or expired session (expiration day before today) sends the
                // user to the login dialog. Only dates are compared, so a session stays valid
                // through its whole expiration day.
                var session = ExportSessionHelper.ReadSession();
                if (session == null || session.ExpirationDate.Date < DateTime.Now.Date)
                {
                    var loginWindow = new WindowLogin();
                    var result = loginWindow.ShowDialog();
                    if (result == true)
                    {
                        username = loginWindow.UserName;
                        password = loginWindow.Passwort;
                        // Credentials are stored only when the user asks for it; otherwise they
                        // serve this run alone and the next start asks again. WriteSession
                        // replaces the session's password with its protected form, so username and
                        // password are taken from the window rather than from the session.
                        if (loginWindow.SaveData)
                        {
                            session = new ExportSession
                            {
                                UserName = loginWindow.UserName,
                                Password = loginWindow.Passwort
                            };
                            ExportSessionHelper.WriteSession(session);
                        }
                    }
                    else
                    {
                        // Cancelling the login ends the application with -1 and shows no message.
                        Application.Current.Shutdown(-1);
                        return;
                    }
                }
                else
                {
                    username = session.UserName;
                    password = session.Password;
                }

                // An unknown connection name shows a message and returns without calling Shutdown.
                if (!Controllers.Configuration.Definitions.Config.SetCurrentConnection(connection))
                {
                    MessageBox.Show("Übergebene Datenbankverbindung wurde nicht gefunden.", "Fehler", MessageBoxButton.OK,
                        MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.ServiceNotification);
                    return;
                }

                using (var userController = new UserController())
                {
                    // Database errors raised by this controller during the password check are
                    // shown as message boxes.
                    userController.DataError += (sender, args) =>
                    {
                        MessageBox.Show(args.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.ServiceNotification);                        
                    };

                    if (!userController.IsPasswordValid(username, password))
                    {
                        MessageBox.Show("Benutzername oder Password ist falsch!", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.ServiceNotification);
                        Application.Current.Shutdown(-1);
                        return;
                    }

                    using (var userDataController = new UserController())
                    {
                        // The user data is set with the fixed language "Deutsch" before the
                        // export, which then reads UserSession.Instance.UserName.
                        userDataController.SetUserData(username, password, "Deutsch");
                        var export = SaveCompaniesAsXml(fileName);

                        // false covers an empty company list, an exception or a failed file write.
                        // null means the selection dialog was not confirmed, which is reported as
                        // nothing exported.
                        if (export == false)
                        {
                            Application.Current.Shutdown(-1);
                            MessageBox.Show("Fehler beim Export!", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.ServiceNotification);
                            return;
                        }

                        if (!export.HasValue)
                        {
                            Application.Current.Shutdown(-1);
                            MessageBox.Show("Es wurde keine Adresse exportiert!", "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand,
                                MessageBoxResult.None, MessageBoxOptions.ServiceNotification);
                            return;
                        }

                        Application.Current.Shutdown();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends here with only a message box; the
                // application is not shut down on this path.
                var msg = ex.Message;
                if (Debug)
                {
                    if (ex.InnerException != null)
                        msg += Environment.NewLine + "Inner Exception:" + Environment.NewLine + ex.InnerException.Message;
                    msg += Environment.NewLine + "Stack:" + Environment.NewLine + ex.StackTrace;
                }

                MessageBox.Show(msg, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.ServiceNotification);
            }
        }

        /// <summary>
        /// Returns true when the file was written, and null when the selection dialog closes
        /// without confirming. It returns false when there are no companies, when writing fails, or
        /// when anything throws, in which case the message is shown first. The dialog receives the
        /// full list, and its SelectedCompanies is what gets exported.
        /// </summary>
        public static bool? SaveCompaniesAsXml(string fileName)
        {
            try
            {
                using (var addressController = new AddressesController(UserSession.Instance.UserName))
                {
                    var allCompanies = addressController.GetCompanies();

                    if (allCompanies.Count == 0)
                        return false;

                    var mainWindow = new MainWindow
                    {
                        Companies = allCompanies
                    };

                    var result = mainWindow.ShowDialog();
                    return result == true ? AddressExportHelper.ExportCompanies(fileName, mainWindow.SelectedCompanies) : (bool?)null;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                if (Debug)
                {
                    if (ex.InnerException != null)
                        msg += Environment.NewLine + "Inner Exception:" + Environment.NewLine + ex.InnerException.Message;
                    msg += Environment.NewLine + "Stack:" + Environment.NewLine + ex.StackTrace;
                }

                MessageBox.Show(msg, "Fehler", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None, MessageBoxOptions.ServiceNotification);
                return false;
            }
        }
    }
}
