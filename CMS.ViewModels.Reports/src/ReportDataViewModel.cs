/*
 * Backs the report data editor by exposing the wrapped report's standard language, data type and
 * list of translation languages for binding. It also routes the add, delete and edit commands for
 * those translations to the reports controller. The language list is read from the controller once
 * and then kept in step by hand after each add or delete. Each change is followed by SaveChanges
 * on the controller. Adding a language opens a picker dialog and, when allowed, goes straight on
 * to the translation editor for the new language.
 */
using CMS.Controllers;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;

namespace CMS.ViewModels.Reports
{
    public class ReportDataViewModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// Controller used for permission checks, language lookups and saving; the commands cast it
        /// to DBControllerBase&lt;CMSContext&gt; to call SaveChanges, so a controller of any other
        /// type throws InvalidCastException there.
        /// </summary>
        private readonly ReportsController manager;

        /// <summary>
        /// Null until ReportEditLanguages is first read, then filled once and afterwards changed
        /// only by the add and delete commands.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<System.Globalization.CultureInfo> reportEditLanguages;
        private System.Globalization.CultureInfo currentReportEditLanguage;
        private ReportDataType selectedDataType;
        private readonly ReportControllerBase reportManager;

        private ICommand addReportLanguageCommand;
        private ICommand deleteReportLanguageCommand;
        private ICommand editReportLanguageCommand;

        /// <summary>
        /// Edit permission is read once in the constructor, so later permission changes are not
        /// seen by the commands.
        /// </summary>
        private readonly bool canEdit;

        #endregion

        #region Constructors

        public ReportDataViewModel(ReportsController manager, ModuleType module, ReportModel report, ReportControllerBase reportManager)
        {
            this.reportManager = reportManager;
            this.manager = manager;
            this.canEdit = manager.CanEdit();
            this.CurrentReport = report;
            this.Module = module;
        }

        #endregion

        #region Properties

        public ReportModel CurrentReport { get; }

        /// <summary>
        /// An unlocked report is editable; a locked one also needs the controller's separate
        /// locked-report permission.
        /// </summary>
        public bool CanEditReport => CurrentReport != null && (!CurrentReport.Report.Locked || manager.CanEditLockedReport());

        public List<System.Globalization.CultureInfo> StandardLanguages => Globals.SupportedOptionLanguages.ToList();

        /// <summary>
        /// Gets or sets the standard language.
        /// </summary>
        public System.Globalization.CultureInfo StandardLanguage
        {
            get => CurrentReport?.Report.CultureInfo;
            set
            {
                if (CurrentReport == null)
                {
                    return;
                }

                // && binds before ||, so the language is written when the two-letter codes differ,
                // or when value is null while a language is stored. Example: setting de-DE while
                // Language holds "de" changes nothing and raises no notification.
                if (value == null && !string.IsNullOrEmpty(CurrentReport.Report.Language) || value?.TwoLetterISOLanguageName != CurrentReport.Report.Language)
                {
                    CurrentReport.Report.Language = value?.TwoLetterISOLanguageName;
                    this.OnPropertyChanged(() => this.StandardLanguage);
                }
            }
        }

        /// <summary>
        /// Gets the report edit languages.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<System.Globalization.CultureInfo> ReportEditLanguages
        {
            get
            {
                if (CurrentReport == null)
                {
                    return null;
                }

                if (this.reportEditLanguages == null)
                {
                    this.reportEditLanguages = new System.Collections.ObjectModel.ObservableCollection<System.Globalization.CultureInfo>();
                    // Each returned code becomes a CultureInfo, and duplicates are skipped because
                    // CultureInfo equality compares cultures rather than references.
                    foreach (var language in manager.GetReportLanguages(CurrentReport.Report, false))
                    {
                        var culture = System.Globalization.CultureInfo.GetCultureInfo(language);
                        if (!this.reportEditLanguages.Contains(culture))
                        {
                            this.reportEditLanguages.Add(culture);
                        }
                    }

                    // Sortierung hinzufügen
                    var view = this.reportEditLanguages.GetView();
                    // Sorting is set on the collection view, not on the collection, so languages
                    // added later by the commands still show in display-name order; without a view
                    // the list keeps the controller's order.
                    view?.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                }
                return this.reportEditLanguages;
            }
        }

        /// <summary>
        /// Gets or sets the current report edit language.
        /// </summary>
        public System.Globalization.CultureInfo CurrentReportEditLanguage
        {
            get => this.currentReportEditLanguage;
            set
            {
                if (this.currentReportEditLanguage != value)
                {
                    this.currentReportEditLanguage = value;
                    this.OnPropertyChanged(() => this.CurrentReportEditLanguage);
                }
            }
        }

        /// <summary>
        /// Gets the module.
        /// </summary>
        public ModuleType Module { get; }

        public List<ReportDataType> DataTypes => this.reportManager.ReportTypes.ToList();

        public ReportDataType CurrentReportModelDataType
        {
            get
            {
                if (CurrentReport != null && CurrentReport.Report != null)
                {
                    // The report stores its data type as an enum name string; a value that does
                    // not parse maps to Unknown instead of throwing.
                    if (!Enum.TryParse(CurrentReport.Report.ReportDataType, out ReportDataType result))
                    {
                        return ReportDataType.Unknown;
                    }
                    return result;
                }

                // Without a report, falls back to the first type the report controller offers, or
                // to the enum's default value if it offers none.
                return this.DataTypes.FirstOrDefault();
            }
            set
            {
                if (CurrentReport == null || CurrentReport.Report == null)
                {
                    return;
                }

                if (CurrentReport.Report.ReportDataType != value.ToString())
                {
                    // Stored as the enum member name, which is what the getter parses back.
                    CurrentReport.Report.ReportDataType = value.ToString();
                    this.OnPropertyChanged(() => this.CurrentReportModelDataType);
                }
            }
        }

        public ReportDataType SelectedDataType
        {
            get => selectedDataType;
            set
            {
                if (selectedDataType != value)
                {
                    selectedDataType = value;
                    this.OnPropertyChanged(() => this.SelectedDataType);
                }
            }
        }

        #endregion

        #region Commands

        #region AddReportLanguage

        /// <summary>
        /// Gets the command to add a report language.
        /// </summary>
        public ICommand AddReportLanguageCommand => addReportLanguageCommand ?? (addReportLanguageCommand = new ActionCommand((param) => this.AddReportLanguageCommandExecute(), (param) => this.AddReportLanguageCommandCanExecute));
        /// <summary>
        /// Defines the method that is called when the command <see cref="AddReportLanguageCommand"/> is called.
        /// </summary>
        private void AddReportLanguageCommandExecute()
        {
            // Gathers the standard language and every edit language without duplicates, and hands
            // them to the picker as the languages that already exist.
            List<System.Globalization.CultureInfo> existing = new List<System.Globalization.CultureInfo>();
            if (StandardLanguage != null)
            {
                existing.Add(StandardLanguage);
            }

            // ReportEditLanguages is null without a report; the can-execute check keeps this
            // method from running in that case.
            foreach (var language in ReportEditLanguages)
            {
                if (!existing.Contains(language))
                {
                    existing.Add(language);
                }
            }
            var model = new SelectReportLanguageViewModel(existing);

            // Nothing is stored unless the dialog returns true and a language was actually picked.
            if (ViewFactory.Instance.CreateView(model, true).ShowDialog() == true && model.SelectedLanguage != null)
            {
                // The language is stored and saved through the controller first, then added to the
                // cached list, because the list is never reloaded from the controller.
                manager.AddReportLanguage(CurrentReport.Report, model.SelectedLanguage);
                ((DBControllerBase<CMSContext>)this.manager).SaveChanges();
                this.ReportEditLanguages.Add(model.SelectedLanguage);
                // Selecting the new language before the can-execute check lets the edit step see
                // it, so the translation editor opens at once unless the new language equals the
                // standard one.
                this.CurrentReportEditLanguage = model.SelectedLanguage;

                if (this.EditReportLanguageCommandCanExecute)
                {
                    this.EditReportLanguageCommandExecute();
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether the command <see cref="AddReportLanguageCommand"/> can be called.
        /// </summary>
        private bool AddReportLanguageCommandCanExecute => canEdit && CurrentReport != null;

        #endregion

        #region DeleteReportLanguage

        /// <summary>
        /// Gets the command to delete a report language.
        /// </summary>
        public ICommand DeleteReportLanguageCommand => deleteReportLanguageCommand ?? (deleteReportLanguageCommand = new ActionCommand((param) => this.DeleteReportLanguageCommandExecute(), (param) => this.DeleteReportLanguageCommandCanExecute));
        /// <summary>
        /// Defines the method that is called when the command <see cref="DeleteReportLanguageCommand"/> is called.
        /// </summary>
        private void DeleteReportLanguageCommandExecute()
        {
            // Only an explicit true answer deletes; false or null leaves the report and the list
            // unchanged.
            var result = UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeleteReportLanguageQuestion, MessageType.Question, false);
            if (result == true)
            {
                this.manager.DeleteReportLanguage(CurrentReport.Report, this.CurrentReportEditLanguage);
                ((DBControllerBase<CMSContext>)this.manager).SaveChanges();
                // Mirrors the stored deletion in the cached list.
                this.ReportEditLanguages.Remove(this.CurrentReportEditLanguage);
            }
        }
        /// <summary>
        /// Gets a value indicating whether the command <see cref="DeleteReportLanguageCommand"/> can be called.
        /// </summary>
        private bool DeleteReportLanguageCommandCanExecute => canEdit && CurrentReport != null && this.CurrentReportEditLanguage != null && this.CurrentReportEditLanguage != this.StandardLanguage;

        #endregion

        #region EditReportLanguage

        /// <summary>
        /// Gets the command to edit a report language.
        /// </summary>
        public ICommand EditReportLanguageCommand => editReportLanguageCommand ?? (editReportLanguageCommand = new ActionCommand((param) => this.EditReportLanguageCommandExecute(), (param) => this.EditReportLanguageCommandCanExecute));
        /// <summary>
        /// Defines the method that is called when the command <see cref="EditReportLanguageCommand"/> is called.
        /// </summary>
        private void EditReportLanguageCommandExecute()
        {
            // The dialog works on the same controller and report, and SaveChanges runs after it
            // closes whatever its result, so any changes it left in the controller are persisted.
            var model = new EditReportTranslationViewModel(manager, CurrentReport, this.CurrentReportEditLanguage);
            ViewFactory.Instance.CreateView(model, true).ShowDialog();

            ((DBControllerBase<CMSContext>)this.manager).SaveChanges();
        }
        /// <summary>
        /// Gets a value indicating whether the command <see cref="EditReportLanguageCommand"/> can be called.
        /// </summary>
        private bool EditReportLanguageCommandCanExecute => canEdit && this.CurrentReportEditLanguage != null && this.CurrentReportEditLanguage != this.StandardLanguage;

        #endregion

        #endregion
    }
}
