/*
 * Lists the supported option languages that a report does not use yet, for picking one more.
 * Cultures with an empty name, duplicates and any culture in usedLanguages are skipped, and the
 * rest are sorted with CultureInfoComparer; SelectedLanguage holds the user's pick.
 */
using CMS.Model;
using CMS.Tools.SystemTools;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Globalization;

namespace CMS.ViewModels.Reports
{
    public class SelectReportLanguageViewModel : ViewModel
    {
        public SelectReportLanguageViewModel(IList<CultureInfo> usedLanguages)
        {
            this.Languages = new List<CultureInfo>();
            foreach (var language in Globals.SupportedOptionLanguages)
            {
                if (!string.IsNullOrEmpty(language.Name) && !this.Languages.Contains(language) && !usedLanguages.Contains(language))
                {
                    this.Languages.Add(language);
                }
            }

            this.Languages.Sort(new CultureInfoComparer());
        }

        #region Properties

        public List<CultureInfo> Languages { get; }

        public CultureInfo SelectedLanguage { get; set; }

        #endregion
    }
}
