using CMS.Controllers.Reports;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CMS.ViewModels.Reports
{
    /// <summary>
    /// Edits the texts of one translation of a report: each named text of the layout beside its
    /// translation. Every change is written into the report at once; the caller saves.
    /// </summary>
    public class EditReportTranslationViewModel : ViewModel
    {
        private readonly ReportsController manager;
        private readonly ReportModel report;

        public EditReportTranslationViewModel(ReportsController manager, ReportModel report, CultureInfo language)
        {
            this.manager = manager;
            this.report = report;
            this.Language = language;
            var translation = manager.GetReportTexts(report.Report, language);
            this.Texts = manager.GetReportTexts(report.Report, null)
                .Select(x => new TranslationText(x.Key, x.Value, translation.TryGetValue(x.Key, out var value) ? value : x.Value))
                .ToList();
            this.Texts.ForEach(x => x.PropertyChanged += (sender, args) => this.manager.SetReportTexts(this.report.Report, this.Language, this.Texts.ToDictionary(t => t.Name, t => t.Translation)));
        }

        public CultureInfo Language { get; }

        public string Title => this.report.Report.Name + " - " + this.Language.DisplayName;

        public List<TranslationText> Texts { get; }
    }

    /// <summary>
    /// A named text of a report's layout and its translation.
    /// </summary>
    public class TranslationText : NotifyObject
    {
        private string translation;

        public TranslationText(string name, string text, string translation)
        {
            this.Name = name;
            this.Text = text;
            this.translation = translation;
        }

        public string Name { get; }

        public string Text { get; }

        public string Translation
        {
            get => this.translation;
            set
            {
                if (this.translation != value)
                {
                    this.translation = value;
                    this.OnPropertyChanged(() => this.Translation);
                }
            }
        }
    }
}
