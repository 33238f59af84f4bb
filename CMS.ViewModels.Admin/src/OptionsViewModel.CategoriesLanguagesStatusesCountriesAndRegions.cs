/*
 * Backs the options screen for seven lookup lists: company categories, languages, project
 * statuses, opportunity statuses, tender types, countries and regions. Each list is an observable
 * collection with a Current selection. Every list uses the same command pattern: an Execute method
 * changes data through the shared manager and then calls manager.SaveChanges, and a CanExecute
 * property gates it on CanEdit plus selection, lock and position checks. Adding creates the entity
 * first and deletes it again if EditOption does not return true. Deleting first asks the user for
 * a replacement through GetReplacementViewModel, and moving or sorting reorders the bound
 * collection through OptionsHelper, saves, then restores the selection.
 */
using CMS.Controllers.Admin;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace CMS.ViewModels.Admin
{
    public partial class OptionsViewModel : ModuleViewModelBase<AdminController>
    {
        #region Company Category

        #region DeleteCompanyCategory

        /// <summary>
        /// Deletes the selected company category only after the user picks a replacement from the
        /// other categories. The pick is passed to manager.DeleteCompanyCategory together with the
        /// category being removed.
        /// </summary>
        private void DeleteCompanyCategoryCommandExecute()
        {
            List<CompanyCategory> companyCategories = new List<CompanyCategory>();
            // Candidates come from the manager rather than from the bound CompanyCategories
            // collection, and the current item is left out with !=, so it is never offered as its
            // own replacement. With categories A, B and C and B selected, the list holds A and C.
            foreach (CompanyCategory companyCategory in manager.GetCompanyCategories())
            {
                if (companyCategory != CurrentCompanyCategory)
                {
                    companyCategories.Add(companyCategory);
                }
            }
            // The localized entity name labels the dialog, and the filtered list is what the user
            // chooses the replacement from.
            GetReplacementViewModel<CompanyCategory> getReplacementViewModel = new GetReplacementViewModel<CompanyCategory>(CMS.ResX.CMS.CompanyCategory, companyCategories, true);
            // Because the dialog result is compared with true, any other outcome, such as
            // cancelling, leaves the category, the stored data and the collection untouched.
            if (ViewFactory.Instance.CreateView(getReplacementViewModel, true).ShowDialog() == true)
            {
                // SelectedItem is read after the dialog has closed, so it holds the user's pick,
                // and SaveChanges writes the delete straight away.
                manager.DeleteCompanyCategory(CurrentCompanyCategory, getReplacementViewModel.SelectedItem);
                manager.SaveChanges();
                // Here the bound collection is updated after saving, whereas the other delete
                // commands in this file remove from their collection first. CurrentCompanyCategory
                // still refers to the deleted item at this point, which is why it can be used as
                // the key to remove.
                CompanyCategories.Remove(CurrentCompanyCategory);
            }
        }

        /// <summary>
        /// Locked categories cannot be deleted, and the command is also disabled when there is no
        /// selection or no edit right.
        /// </summary>
        private bool DeleteCompanyCategoryCommandCanExecute => CanEdit && CurrentCompanyCategory != null && !CurrentCompanyCategory.Locked;
        #endregion DeleteCompanyCategory

        #region EditCompanyCategory

        /// <summary>
        /// The private setter means the command object can only be assigned inside this class.
        /// </summary>
        public ICommand EditCompanyCategoryCommand { get; private set; }

        private void EditCompanyCategoryCommandExecute()
        {
            // Changes are written only when EditOption returns true; otherwise no save is issued
            // from here.
            if (EditOption(CurrentCompanyCategory))
            {
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Unlike delete, editing does not check Locked, so a locked category can still be edited.
        /// </summary>
        private bool EditCompanyCategoryCommandCanExecute => CanEdit && CurrentCompanyCategory != null;

        #endregion EditCompanyCategory

        #region SortCompanyCategories

        public ICommand SortCompanyCategoriesCommand { get; private set; }

        /// <summary>
        /// The current category is captured before the reorder and assigned back after saving. This
        /// way the selection ends on the same entity even if reordering the bound collection
        /// cleared or changed it.
        /// </summary>
        private void SortCompanyCategoriesCommandExecute()
        {
            CompanyCategory current = CurrentCompanyCategory;
            // OptionsHelper works on the bound collection itself, and SaveChanges follows so that
            // whatever it changed is written before the selection is restored.
            OptionsHelper.Sort<CompanyCategory>(CompanyCategories);
            manager.SaveChanges();
            CurrentCompanyCategory = current;
        }

        /// <summary>
        /// A list with zero or one category is already in order, so sorting is only offered from
        /// two entries up.
        /// </summary>
        private bool SortCompanyCategoriesCommandCanExecute => CanEdit && CompanyCategories.Count > 1;

        #endregion SortCompanyCategories

        #region MoveCompanyCategoryUp

        public ICommand MoveCompanyCategoryUpCommand { get; private set; }

        /// <summary>
        /// Uses the same capture, change, save and restore sequence as sorting, applied to the
        /// single selected category.
        /// </summary>
        private void MoveCompanyCategoryUpCommandExecute()
        {
            CompanyCategory current = CurrentCompanyCategory;
            OptionsHelper.MoveUp<CompanyCategory>(CurrentCompanyCategory, CompanyCategories);
            manager.SaveChanges();
            CurrentCompanyCategory = current;
        }

        /// <summary>
        /// The null check comes first, so CanMoveUp is never asked about a null item; whether a
        /// move is possible is decided entirely by OptionsHelper.
        /// </summary>
        private bool MoveCompanyCategoryUpCommandCanExecute => CanEdit && CurrentCompanyCategory != null && OptionsHelper.CanMoveUp<CompanyCategory>(CurrentCompanyCategory, CompanyCategories);

        #endregion MoveCompanyCategoryUp

        #region MoveCompanyCategoryDown

        public ICommand MoveCompanyCategoryDownCommand { get; private set; }

        private void MoveCompanyCategoryDownCommandExecute()
        {
            CompanyCategory current = CurrentCompanyCategory;
            // The type argument is inferred from the arguments here, unlike the explicit form in
            // the MoveUp call above.
            OptionsHelper.MoveDown(CurrentCompanyCategory, CompanyCategories);
            manager.SaveChanges();
            CurrentCompanyCategory = current;
        }

        /// <summary>
        /// Disabled whenever OptionsHelper.CanMoveDown reports that the selected category cannot
        /// move down, even if the user has edit rights.
        /// </summary>
        private bool MoveCompanyCategoryDownCommandCanExecute => CanEdit && CurrentCompanyCategory != null && OptionsHelper.CanMoveDown<CompanyCategory>(CurrentCompanyCategory, CompanyCategories);

        #endregion MoveCompanyCategoryDown

        #endregion Company Category

        #region Language

        #region AddLanguage

        public ICommand AddLanguageCommand { get; private set; }

        /// <summary>
        /// Creates a language through the manager before the user has confirmed anything, then
        /// keeps it only if the edit is accepted.
        /// </summary>
        private void AddLanguageCommandExecute()
        {
            // AddLanguage receives the localized resource string for this entity type.
            Language language = manager.AddLanguage(CMS.ResX.CMS.Language);
            if (EditOption(language))
            {
                manager.SaveChanges();
                // The new language joins the bound collection only after it has been saved, so
                // this command never shows an entry that the save skipped.
                Languages.Add(language);
            }
            else
            {
                // A rejected edit hands the new language back to the manager with a null
                // replacement, because it was never added to Languages. No SaveChanges call
                // follows on this path.
                manager.DeleteLanguage(language, null);
            }
        }

        /// <summary>
        /// Adding needs only edit rights; no selection is required.
        /// </summary>
        private bool AddLanguageCommandCanExecute => CanEdit;

        #endregion AddLanguage

        #region DeleteLanguage

        public ICommand DeleteLanguageCommand { get; private set; }

        /// <summary>
        /// Uses the same replacement flow as company categories: every other language known to the
        /// manager is offered, and deletion happens only on a true dialog result.
        /// </summary>
        private void DeleteLanguageCommandExecute()
        {
            List<Language> languages = new List<Language>();
            foreach (Language language in manager.GetLanguages())
            {
                // Reference comparison with CurrentLanguage decides exclusion; if only one
                // language exists, the offered list is empty.
                if (language != CurrentLanguage)
                {
                    languages.Add(language);
                }
            }
            GetReplacementViewModel<Language> getReplacementViewModel = new GetReplacementViewModel<Language>(CMS.ResX.CMS.Language, languages, true);
            if (ViewFactory.Instance.CreateView(getReplacementViewModel, true).ShowDialog() == true)
            {
                manager.DeleteLanguage(CurrentLanguage, getReplacementViewModel.SelectedItem);
                // The language leaves the bound collection before SaveChanges runs, so the view
                // drops it before the delete is written.
                Languages.Remove(CurrentLanguage);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// As with categories, a Locked language can never be deleted from here.
        /// </summary>
        private bool DeleteLanguageCommandCanExecute => CanEdit && CurrentLanguage != null && !CurrentLanguage.Locked;

        #endregion DeleteLanguage

        #region EditLanguage

        public ICommand EditLanguageCommand { get; private set; }

        private void EditLanguageCommandExecute()
        {
            // An accepted edit is saved; a rejected one writes nothing from this method.
            if (EditOption(CurrentLanguage))
            {
                manager.SaveChanges();
            }
        }

        private bool EditLanguageCommandCanExecute => CanEdit && CurrentLanguage != null;

        #endregion EditLanguage

        #region MoveLanguageUp

        public ICommand MoveLanguageUpCommand { get; private set; }

        private void MoveLanguageUpCommandExecute()
        {
            // Capturing CurrentLanguage before MoveUp and assigning it back after the save keeps
            // the same language selected in the view.
            Language current = CurrentLanguage;
            OptionsHelper.MoveUp<Language>(CurrentLanguage, Languages);
            manager.SaveChanges();
            CurrentLanguage = current;
        }

        /// <summary>
        /// If OptionsHelper.CanMoveUp reports false for the current language, the up command is
        /// disabled even with edit rights.
        /// </summary>
        private bool MoveLanguageUpCommandCanExecute => CanEdit && CurrentLanguage != null && OptionsHelper.CanMoveUp<Language>(CurrentLanguage, Languages);

        #endregion MoveLanguageUp

        #region MoveLanguageDown

        public ICommand MoveLanguageDownCommand { get; private set; }

        private void MoveLanguageDownCommandExecute()
        {
            // Move down for languages follows the same order as move up: helper call, save, then
            // selection restore.
            Language current = CurrentLanguage;
            OptionsHelper.MoveDown(CurrentLanguage, Languages);
            manager.SaveChanges();
            CurrentLanguage = current;
        }

        private bool MoveLanguageDownCommandCanExecute => CanEdit && CurrentLanguage != null && OptionsHelper.CanMoveDown<Language>(CurrentLanguage, Languages);

        #endregion MoveLanguageDown

        #region SortLanguages

        public ICommand SortLanguagesCommand { get; private set; }

        private void SortLanguagesCommandExecute()
        {
            // Sorting can change the position of every language, so the captured reference is what
            // brings the selection back afterwards.
            Language current = CurrentLanguage;
            OptionsHelper.Sort<Language>(Languages);
            manager.SaveChanges();
            CurrentLanguage = current;
        }

        /// <summary>
        /// With a single language there is nothing to sort, so the command stays disabled.
        /// </summary>
        private bool SortLanguagesCommandCanExecute => CanEdit && Languages.Count > 1;

        #endregion SortLanguages

        #endregion Language

        #region Project Status

        #region AddProjectStatus

        public ICommand AddProjectStatusCommand { get; private set; }

        private void AddProjectStatusCommandExecute()
        {
            // Project statuses follow the same add-then-confirm pattern: the status already exists
            // through the manager before EditOption runs.
            ProjectStatus projectStatus = manager.AddProjectStatus(CMS.ResX.CMS.ProjectStatus);
            if (EditOption(projectStatus))
            {
                manager.SaveChanges();
                // Added to ProjectStatuses only on the accepted path, after the save.
                ProjectStatuses.Add(projectStatus);
            }
            else
            {
                // On cancel, the status was created but never shown in ProjectStatuses, so only
                // the manager needs to drop it; the replacement is null.
                manager.DeleteProjectStatus(projectStatus, null);
            }
        }

        private bool AddProjectStatusCommandCanExecute => CanEdit;

        #endregion AddProjectStatus

        #region DeleteProjectStatus

        public ICommand DeleteProjectStatusCommand { get; private set; }

        private void DeleteProjectStatusCommandExecute()
        {
            List<ProjectStatus> projectStatuses = new List<ProjectStatus>();
            // Replacement candidates are read from manager.GetProjectStatuses and exclude the
            // status being deleted.
            foreach (ProjectStatus projectStatus in manager.GetProjectStatuses())
            {
                if (projectStatus != CurrentProjectStatus)
                {
                    projectStatuses.Add(projectStatus);
                }
            }
            GetReplacementViewModel<ProjectStatus> getReplacementViewModel = new GetReplacementViewModel<ProjectStatus>(CMS.ResX.CMS.ProjectStatus, projectStatuses, true);
            if (ViewFactory.Instance.CreateView(getReplacementViewModel, true).ShowDialog() == true)
            {
                // The chosen status stands in for the deleted one in the manager's delete call.
                manager.DeleteProjectStatus(CurrentProjectStatus, getReplacementViewModel.SelectedItem);
                ProjectStatuses.Remove(CurrentProjectStatus);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked statuses are kept; the delete command stays disabled for them.
        /// </summary>
        private bool DeleteProjectStatusCommandCanExecute => CanEdit && CurrentProjectStatus != null && !CurrentProjectStatus.Locked;

        #endregion DeleteProjectStatus

        #region EditProjectStatus

        public ICommand EditProjectStatusCommand { get; private set; }

        private void EditProjectStatusCommandExecute()
        {
            if (EditOption(CurrentProjectStatus))
            {
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Editing stays available for locked statuses, since Locked only blocks deletion.
        /// </summary>
        private bool EditProjectStatusCommandCanExecute => CanEdit && CurrentProjectStatus != null;

        #endregion EditProjectStatus

        #region MoveProjectStatusUp

        public ICommand MoveProjectStatusUpCommand { get; private set; }

        private void MoveProjectStatusUpCommandExecute()
        {
            ProjectStatus current = CurrentProjectStatus;
            OptionsHelper.MoveUp<ProjectStatus>(CurrentProjectStatus, ProjectStatuses);
            manager.SaveChanges();
            // Restoring the captured status after the save keeps the selection on the moved entry.
            CurrentProjectStatus = current;
        }

        /// <summary>
        /// Requires a selection, edit rights and OptionsHelper's agreement that an upward move is
        /// possible.
        /// </summary>
        private bool MoveProjectStatusUpCommandCanExecute => CanEdit && CurrentProjectStatus != null && OptionsHelper.CanMoveUp<ProjectStatus>(CurrentProjectStatus, ProjectStatuses);

        #endregion MoveProjectStatusUp

        #region MoveProjectStatusDown

        public ICommand MoveProjectStatusDownCommand { get; private set; }

        private void MoveProjectStatusDownCommandExecute()
        {
            ProjectStatus current = CurrentProjectStatus;
            OptionsHelper.MoveDown(CurrentProjectStatus, ProjectStatuses);
            manager.SaveChanges();
            CurrentProjectStatus = current;
        }

        /// <summary>
        /// Requires a selection, edit rights and OptionsHelper's agreement that a downward move is
        /// possible.
        /// </summary>
        private bool MoveProjectStatusDownCommandCanExecute => CanEdit && CurrentProjectStatus != null && OptionsHelper.CanMoveDown<ProjectStatus>(CurrentProjectStatus, ProjectStatuses);

        #endregion MoveProjectStatusDown

        #region SortProjectStatuses

        public ICommand SortProjectStatusesCommand { get; private set; }

        private void SortProjectStatusesCommandExecute()
        {
            ProjectStatus current = CurrentProjectStatus;
            // Sorts the whole ProjectStatuses collection in place through OptionsHelper.
            OptionsHelper.Sort<ProjectStatus>(ProjectStatuses);
            manager.SaveChanges();
            CurrentProjectStatus = current;
        }

        /// <summary>
        /// Sorting needs at least two statuses; for example, with one status the command is
        /// disabled.
        /// </summary>
        private bool SortProjectStatusesCommandCanExecute => CanEdit && ProjectStatuses.Count > 1;

        #endregion SortProjectStatuses

        #endregion Project Status

        #region Opportunity Status

        #region AddOpportunityStatus

        public ICommand AddOpportunityStatusCommand { get; private set; }

        private void AddOpportunityStatusCommandExecute()
        {
            // Opportunity statuses repeat the add flow: the manager creates the entry, and
            // EditOption decides whether it stays.
            OpportunityStatus opportunityStatus = manager.AddOpportunityStatus(CMS.ResX.CMS.OpportunityStatus);
            if (EditOption(opportunityStatus))
            {
                manager.SaveChanges();
                OpportunityStatuses.Add(opportunityStatus);
            }
            else
            {
                // Rejected additions are deleted through the manager with no replacement, and
                // nothing is added to OpportunityStatuses.
                manager.DeleteOpportunityStatus(opportunityStatus, null);
            }
        }

        private bool AddOpportunityStatusCommandCanExecute => CanEdit;

        #endregion AddOpportunityStatus

        #region DeleteOpportunityStatus

        public ICommand DeleteOpportunityStatusCommand { get; private set; }

        private void DeleteOpportunityStatusCommandExecute()
        {
            List<OpportunityStatus> opportunityStatuses = new List<OpportunityStatus>();
            // Builds the replacement list from the manager's opportunity statuses minus the
            // current one.
            foreach (OpportunityStatus opportunityStatus in manager.GetOpportunityStatuses())
            {
                if (opportunityStatus != CurrentOpportunityStatus)
                {
                    opportunityStatuses.Add(opportunityStatus);
                }
            }
            GetReplacementViewModel<OpportunityStatus> getReplacementViewModel = new GetReplacementViewModel<OpportunityStatus>(CMS.ResX.CMS.OpportunityStatus, opportunityStatuses, true);
            if (ViewFactory.Instance.CreateView(getReplacementViewModel, true).ShowDialog() == true)
            {
                // Deletion runs only after a true dialog result, with the user's pick as the
                // replacement.
                manager.DeleteOpportunityStatus(CurrentOpportunityStatus, getReplacementViewModel.SelectedItem);
                OpportunityStatuses.Remove(CurrentOpportunityStatus);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked opportunity statuses cannot be deleted.
        /// </summary>
        private bool DeleteOpportunityStatusCommandCanExecute => CanEdit && CurrentOpportunityStatus != null && !CurrentOpportunityStatus.Locked;

        #endregion DeleteOpportunityStatus

        #region EditOpportunityStatus

        public ICommand EditOpportunityStatusCommand { get; private set; }

        private void EditOpportunityStatusCommandExecute()
        {
            if (EditOption(CurrentOpportunityStatus))
            {
                manager.SaveChanges();
            }
        }

        private bool EditOpportunityStatusCommandCanExecute => CanEdit && CurrentOpportunityStatus != null;

        #endregion EditOpportunityStatus

        #region MoveOpportunityStatusUp

        public ICommand MoveOpportunityStatusUpCommand { get; private set; }

        private void MoveOpportunityStatusUpCommandExecute()
        {
            OpportunityStatus current = CurrentOpportunityStatus;
            // The selected status is captured first because CurrentOpportunityStatus is reassigned
            // after the save.
            OptionsHelper.MoveUp<OpportunityStatus>(CurrentOpportunityStatus, OpportunityStatuses);
            manager.SaveChanges();
            CurrentOpportunityStatus = current;
        }

        private bool MoveOpportunityStatusUpCommandCanExecute => CanEdit && CurrentOpportunityStatus != null && OptionsHelper.CanMoveUp<OpportunityStatus>(CurrentOpportunityStatus, OpportunityStatuses);

        #endregion MoveOpportunityStatusUp

        #region MoveOpportunityStatusDown

        public ICommand MoveOpportunityStatusDownCommand { get; private set; }

        private void MoveOpportunityStatusDownCommandExecute()
        {
            OpportunityStatus current = CurrentOpportunityStatus;
            // Move down, then save, then restore the captured selection.
            OptionsHelper.MoveDown(CurrentOpportunityStatus, OpportunityStatuses);
            manager.SaveChanges();
            CurrentOpportunityStatus = current;
        }

        private bool MoveOpportunityStatusDownCommandCanExecute => CanEdit && CurrentOpportunityStatus != null && OptionsHelper.CanMoveDown<OpportunityStatus>(CurrentOpportunityStatus, OpportunityStatuses);

        #endregion MoveOpportunityStatusDown

        #region SortOpportunityStatuses

        public ICommand SortOpportunityStatusesCommand { get; private set; }

        private void SortOpportunityStatusesCommandExecute()
        {
            OpportunityStatus current = CurrentOpportunityStatus;
            // Sorting reorders OpportunityStatuses, and the save follows before the selection is
            // restored.
            OptionsHelper.Sort<OpportunityStatus>(OpportunityStatuses);
            manager.SaveChanges();
            CurrentOpportunityStatus = current;
        }

        /// <summary>
        /// Disabled unless there are at least two opportunity statuses.
        /// </summary>
        private bool SortOpportunityStatusesCommandCanExecute => CanEdit && OpportunityStatuses.Count > 1;

        #endregion SortOpportunityStatuses

        #endregion Opportunity Status

        #region Tender Type

        #region AddTenderType

        public ICommand AddTenderTypeCommand { get; private set; }

        private void AddTenderTypeCommandExecute()
        {
            // Tender types use the same create, edit, then save-or-delete sequence as the other
            // lists.
            TenderType tenderType = manager.AddTenderType(CMS.ResX.CMS.TenderType);
            if (EditOption(tenderType))
            {
                manager.SaveChanges();
                TenderTypes.Add(tenderType);
            }
            else
            {
                // A cancelled edit removes the unsaved tender type through the manager;
                // TenderTypes is never touched on this path.
                manager.DeleteTenderType(tenderType, null);
            }
        }

        private bool AddTenderTypeCommandCanExecute => CanEdit;

        #endregion AddTenderType

        #region DeleteTenderType

        public ICommand DeleteTenderTypeCommand { get; private set; }

        private void DeleteTenderTypeCommandExecute()
        {
            List<TenderType> tenderTypes = new List<TenderType>();
            // The tender type being deleted is filtered out of the manager's list so that it
            // cannot replace itself.
            foreach (TenderType tenderType in manager.GetTenderTypes())
            {
                if (tenderType != CurrentTenderType)
                {
                    tenderTypes.Add(tenderType);
                }
            }
            GetReplacementViewModel<TenderType> getReplacementViewModel = new GetReplacementViewModel<TenderType>(CMS.ResX.CMS.TenderType, tenderTypes, true);
            if (ViewFactory.Instance.CreateView(getReplacementViewModel, true).ShowDialog() == true)
            {
                // Passes the user's chosen replacement to the manager before the bound collection
                // is updated.
                manager.DeleteTenderType(CurrentTenderType, getReplacementViewModel.SelectedItem);
                TenderTypes.Remove(CurrentTenderType);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked tender types, a missing selection or missing edit rights all disable deletion.
        /// </summary>
        private bool DeleteTenderTypeCommandCanExecute => CanEdit && CurrentTenderType != null && !CurrentTenderType.Locked;

        #endregion DeleteTenderType

        #region EditTenderType

        public ICommand EditTenderTypeCommand { get; private set; }

        private void EditTenderTypeCommandExecute()
        {
            if (EditOption(CurrentTenderType))
            {
                manager.SaveChanges();
            }
        }

        private bool EditTenderTypeCommandCanExecute => CanEdit && CurrentTenderType != null;

        #endregion EditTenderType

        #region MoveTenderTypeUp

        public ICommand MoveTenderTypeUpCommand { get; private set; }

        private void MoveTenderTypeUpCommandExecute()
        {
            TenderType current = CurrentTenderType;
            // Moves the selected tender type up through OptionsHelper; the save and selection
            // restore follow.
            OptionsHelper.MoveUp<TenderType>(CurrentTenderType, TenderTypes);
            manager.SaveChanges();
            CurrentTenderType = current;
        }

        private bool MoveTenderTypeUpCommandCanExecute => CanEdit && CurrentTenderType != null && OptionsHelper.CanMoveUp<TenderType>(CurrentTenderType, TenderTypes);

        #endregion MoveTenderTypeUp

        #region MoveTenderTypeDown

        public ICommand MoveTenderTypeDownCommand { get; private set; }

        private void MoveTenderTypeDownCommandExecute()
        {
            TenderType current = CurrentTenderType;
            // Moves the selected tender type down, with the same save and restore afterwards.
            OptionsHelper.MoveDown(CurrentTenderType, TenderTypes);
            manager.SaveChanges();
            CurrentTenderType = current;
        }

        private bool MoveTenderTypeDownCommandCanExecute => CanEdit && CurrentTenderType != null && OptionsHelper.CanMoveDown<TenderType>(CurrentTenderType, TenderTypes);

        #endregion MoveTenderTypeDown

        #region SortTenderTypes

        public ICommand SortTenderTypesCommand { get; private set; }

        private void SortTenderTypesCommandExecute()
        {
            TenderType current = CurrentTenderType;
            // Sorts TenderTypes in place; the previously selected tender type is reassigned after
            // saving.
            OptionsHelper.Sort<TenderType>(TenderTypes);
            manager.SaveChanges();
            CurrentTenderType = current;
        }

        /// <summary>
        /// One tender type or none leaves nothing to sort.
        /// </summary>
        private bool SortTenderTypesCommandCanExecute => CanEdit && TenderTypes.Count > 1;

        #endregion SortTenderTypes

        #endregion Tender Type

        #region Country

        #region AddCountry

        public ICommand AddCountryCommand { get; private set; }

        private void AddCountryCommandExecute()
        {
            // Countries are created through the manager before editing, like every other list in
            // this class.
            Country country = manager.AddCountry(CMS.ResX.CMS.Country);
            if (EditOption(country))
            {
                manager.SaveChanges();
                Countries.Add(country);
            }
            else
            {
                // Declining the edit deletes the new country through the manager with a null
                // replacement; no save is issued here.
                manager.DeleteCountry(country, null);
            }
        }

        private bool AddCountryCommandCanExecute => CanEdit;

        #endregion AddCountry

        #region DeleteCountry

        public ICommand DeleteCountryCommand { get; private set; }

        private void DeleteCountryCommandExecute()
        {
            List<Country> countries = new List<Country>();
            // Every country except the current one is offered as a replacement.
            foreach (Country country in manager.GetCountries())
            {
                if (country != CurrentCountry)
                {
                    countries.Add(country);
                }
            }
            GetReplacementViewModel<Country> getReplacementViewModel = new GetReplacementViewModel<Country>(CMS.ResX.CMS.Country, countries, true);
            if (ViewFactory.Instance.CreateView(getReplacementViewModel, true).ShowDialog() == true)
            {
                // Deletes the current country in favour of the selected replacement, then updates
                // Countries and saves.
                manager.DeleteCountry(CurrentCountry, getReplacementViewModel.SelectedItem);
                Countries.Remove(CurrentCountry);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// A Locked country can never be deleted from this screen.
        /// </summary>
        private bool DeleteCountryCommandCanExecute => CanEdit && CurrentCountry != null && !CurrentCountry.Locked;

        #endregion DeleteCountry

        #region EditCountry

        public ICommand EditCountryCommand { get; private set; }

        private void EditCountryCommandExecute()
        {
            if (EditOption(CurrentCountry))
            {
                manager.SaveChanges();
            }
        }

        private bool EditCountryCommandCanExecute => CanEdit && CurrentCountry != null;

        #endregion EditCountry

        #region MoveCountryUp

        public ICommand MoveCountryUpCommand { get; private set; }

        private void MoveCountryUpCommandExecute()
        {
            Country current = CurrentCountry;
            // Reorders Countries upward for the selected entry; the captured reference is put back
            // after saving.
            OptionsHelper.MoveUp<Country>(CurrentCountry, Countries);
            manager.SaveChanges();
            CurrentCountry = current;
        }

        private bool MoveCountryUpCommandCanExecute => CanEdit && CurrentCountry != null && OptionsHelper.CanMoveUp<Country>(CurrentCountry, Countries);

        #endregion MoveCountryUp

        #region MoveCountryDown

        public ICommand MoveCountryDownCommand { get; private set; }

        private void MoveCountryDownCommandExecute()
        {
            Country current = CurrentCountry;
            // Reorders Countries downward for the selected entry, with the same restore
            // afterwards.
            OptionsHelper.MoveDown(CurrentCountry, Countries);
            manager.SaveChanges();
            CurrentCountry = current;
        }

        private bool MoveCountryDownCommandCanExecute => CanEdit && CurrentCountry != null && OptionsHelper.CanMoveDown<Country>(CurrentCountry, Countries);

        #endregion MoveCountryDown

        #region SortCountries

        public ICommand SortCountriesCommand { get; private set; }

        private void SortCountriesCommandExecute()
        {
            Country current = CurrentCountry;
            // Sorts Countries through OptionsHelper, then saves and restores the selection.
            OptionsHelper.Sort<Country>(Countries);
            manager.SaveChanges();
            CurrentCountry = current;
        }

        /// <summary>
        /// Offered only when at least two countries exist.
        /// </summary>
        private bool SortCountriesCommandCanExecute => CanEdit && Countries.Count > 1;

        #endregion SortCountries

        #endregion Country

        #region Region

        #region AddRegion

        public ICommand AddRegionCommand { get; private set; }

        private void AddRegionCommandExecute()
        {
            // Regions close the file with the same add pattern: create through the manager, then
            // keep or delete depending on EditOption.
            Region region = manager.AddRegion(CMS.ResX.CMS.Region);
            if (EditOption(region))
            {
                manager.SaveChanges();
                Regions.Add(region);
            }
            else
            {
                // A cancelled region is deleted through the manager without a replacement and
                // never reaches Regions.
                manager.DeleteRegion(region, null);
            }
        }

        private bool AddRegionCommandCanExecute => CanEdit;

        #endregion AddRegion

        #region DeleteRegion

        public ICommand DeleteRegionCommand { get; private set; }

        private void DeleteRegionCommandExecute()
        {
            List<Region> regions = new List<Region>();
            // The candidate regions are the manager's regions minus CurrentRegion.
            foreach (Region region in manager.GetRegions())
            {
                if (region != CurrentRegion)
                {
                    regions.Add(region);
                }
            }
            GetReplacementViewModel<Region> getReplacementViewModel = new GetReplacementViewModel<Region>(CMS.ResX.CMS.Region, regions, true);
            if (ViewFactory.Instance.CreateView(getReplacementViewModel, true).ShowDialog() == true)
            {
                // The selected replacement is handed to the manager together with the region being
                // deleted.
                manager.DeleteRegion(CurrentRegion, getReplacementViewModel.SelectedItem);
                Regions.Remove(CurrentRegion);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked regions stay undeletable.
        /// </summary>
        private bool DeleteRegionCommandCanExecute => CanEdit && CurrentRegion != null && !CurrentRegion.Locked;

        #endregion DeleteRegion

        #region EditRegion

        public ICommand EditRegionCommand { get; private set; }

        private void EditRegionCommandExecute()
        {
            // Saves only when EditOption reports the edit as accepted.
            if (EditOption(CurrentRegion))
            {
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Editing requires edit rights and a selected region, but is allowed even when the region
        /// is Locked.
        /// </summary>
        private bool EditRegionCommandCanExecute => CanEdit && CurrentRegion != null;

        #endregion EditRegion

        #region MoveRegionUp

        public ICommand MoveRegionUpCommand { get; private set; }

        private void MoveRegionUpCommandExecute()
        {
            // Region move-up keeps the selection stable by capturing CurrentRegion before the
            // helper call.
            Region current = CurrentRegion;
            // OptionsHelper moves the selected region up within the bound Regions collection.
            OptionsHelper.MoveUp<Region>(CurrentRegion, Regions);
            manager.SaveChanges();
            // Assigning the captured region back after the save keeps the same entity selected in
            // the view.
            CurrentRegion = current;
        }
        #endregion MoveRegionUp

        #endregion Region
    }
}
