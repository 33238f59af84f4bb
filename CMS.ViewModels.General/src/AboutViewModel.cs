using CMS.Controllers;
using CMS.Controllers.License;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.Security;
using ES.Tools.Core.MVVM;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Documents;
using System.Windows.Input;

namespace CMS.ViewModels.General
{
    public class AboutViewModel : ViewModel
    {
        public AboutViewModel()
        {
            // Each command pairs an execute lambda with a can-execute lambda, and the can-execute
            // lambda reads its property again on every query.
            ShowLicenseCommand = 
                new ActionCommand(
                    param => ShowLicenseCommandExecute(), 
                    param => ShowLicenseCommandCanExecute);

            OpenWebsiteCommand =
                new ActionCommand(
                    param => OpenWebsiteCommandExecute(),
                    param => OpenWebsiteCommandCanExecute);

            EditLicenseCommand =
                new ActionCommand(
                    param => EditLicenseCommandExecute(), 
                    param => EditLicenseCommandCanExecute);
        }

        public string Version => Globals.ApplicationVersion.ToString(3);

        public string Copyright => Globals.Copyright;

        /// <summary>
        /// Every read builds a new FlowDocument and reads the file again, so nothing is cached
        /// between bindings.
        /// </summary>
        public FlowDocument Doc
        {
            get
            {
                // The relative path is resolved against the process's current working directory,
                // not against the executable's folder.
                string path = "Lizenz.rtf";
                if (File.Exists(path))
                {
                    FlowDocument doc = new FlowDocument();
                    // The range spans the whole empty document, so Load fills the entire document
                    // with the RTF content.
                    TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                    using (FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {                
                        range.Load(fileStream, System.Windows.DataFormats.Rtf);
                    }
                    return doc;
                }
                else
                {
                    // A missing file gives a null document rather than an exception, and the view
                    // is left with nothing to show.
                    return null;
                }
            }
        }

        public ICommand ShowLicenseCommand { get; }
        private void ShowLicenseCommandExecute()
        {
            // The controller is scoped to the logged-in user's name and is disposed once the
            // dialog closes.
            using (UsersController manager = new UsersController(UserSession.Instance.UserName))
            {
                ApplicationSetting setting = manager.GetSettings();
                List<string> content = new List<string>();

                // Without settings, the dialog still opens, but it shows only this single line.
                if (setting == null)
                {
                    content.Add("No settings found.");
                    ViewFactory.Instance.CreateView(new ShowLicenseViewModel(content.ToArray()), true).ShowDialog();
                    return;
                }

                content.Add("Company: " + setting.CompanyName);
                content.Add("Activation Code: " + setting.Code);
                content.Add("Last Synchronization: " + setting.LastSync);
                content.Add("Last Server Connection: " + setting.LastServerConnection);
                // The license block is added only when a license is stored, so the dialog may show
                // just the company and sync lines.
                if (setting.License != null)
                {
                    content.Add("");
                    // The stored license is a TripleDES-encrypted JSON text. It is decrypted first
                    // and then deserialized into a License object.
                    var license = JsonConvert.DeserializeObject<License>(new Encryption(EncryptionType.TripleDES).DecryptText(setting.License, "LICENSE_KEY_PLACEHOLDER", "LICENSE_IV_PLACEHOLDER"));
                    content.Add("Email: " + license.EmailAddress);
                    content.Add("Name: " + license.Name);
                    // A license without an expiration date is shown as never expiring.
                    if (license.ExpirationDate.HasValue)
                    {
                        content.Add("Expiration Date: " + license.ExpirationDate.Value.ToShortDateString());
                    }
                    else
                    {
                        content.Add("Expiration Date: NEVER");
                    }
                    // Empty strings become blank lines in the dialog, separating the identity
                    // block from the per-module counts.
                    content.Add("");
                    content.Add("Number or Licenses:");
                    content.Add("Addresses: " + license.Addresses);
                    content.Add("Acquisition: " + license.Acquisition);
                    content.Add("Concrete Reports: " + license.ConcreteReports);
                    content.Add("Daily Reports: " + license.DailyReports);
                    content.Add("Deficiencies: " + license.Deficiencies);
                    content.Add("Drawings: " + license.Drawings);
                    content.Add("Links: " + license.Links);
                    content.Add("Meetings: " + license.Meetings);
                    content.Add("Photos: " + license.Photos);
                    content.Add("Projects: " + license.Projects);
                    content.Add("ProjektPerformance: " + license.ProjectPerformance);
                    content.Add("Schedules: " + license.Schedules);
                    content.Add("Quality Control: " + license.QC);
                    content.Add("Time: " + license.Time);
                    content.Add("Todo: " + license.Todo);
                }
            

                ShowLicenseViewModel vm = new ShowLicenseViewModel(content.ToArray());
                ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            }
        }
        private bool ShowLicenseCommandCanExecute => true;

        public ICommand EditLicenseCommand { get; }
        private static void EditLicenseCommandExecute()
        {
            LicenseViewModel vm = new LicenseViewModel();
            ViewFactory.Instance.CreateView(vm, true).ShowDialog();
        }
        /// <summary>
        /// A null session makes the null-conditional yield null, which falls back to false, so the
        /// command stays disabled.
        /// </summary>
        private static bool EditLicenseCommandCanExecute => UserSession.Instance?.IsAdmin ?? false;

        public ICommand OpenWebsiteCommand { get; }
        private void OpenWebsiteCommandExecute()
        {
            // With UseShellExecute, the shell opens the URL in the default browser instead of
            // starting it as an executable.
            Process.Start(new ProcessStartInfo("http://www.product-site.example/") { UseShellExecute = true });
        }
        private bool OpenWebsiteCommandCanExecute => true;
    }
}
