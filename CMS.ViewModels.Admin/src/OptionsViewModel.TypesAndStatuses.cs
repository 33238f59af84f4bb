using System;
using System.Collections.Generic;
using System.Windows.Input;

using ES.Tools.Core.MVVM;

using CMS.Model;
using CMS.Controllers.Admin;
using CMS.ViewModels.General;

namespace CMS.ViewModels.Admin
{
    public partial class OptionsViewModel
        : ModuleViewModelBase<AdminController>
    {
        #region Commands

        #region MoveRegionUpCommand

        /// <summary>
        /// Enabled only when editing is allowed, a region is selected and OptionsHelper.CanMoveUp
        /// agrees. Because &amp;&amp; short-circuits, the helper is never asked about a null
        /// region.
        /// </summary>
        private bool MoveRegionUpCommandCanExecute => CanEdit && CurrentRegion != null && OptionsHelper.CanMoveUp(CurrentRegion, Regions);

        #endregion MoveRegionUpCommand

        #region MoveRegionDownCommand

        /// <summary>
        /// The command property is get-only, so it can be assigned only in a constructor or
        /// initializer of this class.
        /// </summary>
        public ICommand MoveRegionDownCommand { get; }

        private void MoveRegionDownCommandExecute()
        {
            // The selected region is captured by reference before the move. Reordering the
            // collection or saving can disturb a bound selection, so writing the same object back
            // keeps that region selected at its new position.
            var current = CurrentRegion;

            OptionsHelper.MoveDown(CurrentRegion, Regions);

            // The new order is persisted immediately, before the selection is restored, so a
            // reorder never waits for a separate save step.
            manager.SaveChanges();

            CurrentRegion = current;
        }

        /// <summary>
        /// This mirrors the move-up guard. CurrentRegion is null-checked before CanMoveDown
        /// inspects its position in Regions.
        /// </summary>
        private bool MoveRegionDownCommandCanExecute => CanEdit && CurrentRegion != null && OptionsHelper.CanMoveDown(CurrentRegion, Regions);

        #endregion MoveRegionDownCommand

        #region SortRegionsCommand

        public ICommand SortRegionsCommand { get; }

        private void SortRegionsCommandExecute()
        {
            // The selection survives the sort for the same reason as in the move handlers: the
            // captured object is reassigned after sorting and saving.
            var current = CurrentRegion;

            OptionsHelper.Sort(Regions);

            manager.SaveChanges();

            CurrentRegion = current;
        }

        /// <summary>
        /// With zero or one region a sort cannot change the order, so the command stays disabled
        /// until at least two regions exist.
        /// </summary>
        private bool SortRegionsCommandCanExecute => CanEdit && Regions.Count > 1;

        #endregion SortRegionsCommand

        #region AddCertificateTypeCommand

        public ICommand AddCertificateTypeCommand { get; }

        private void AddCertificateTypeCommandExecute()
        {
            // The manager creates the new certificate type up front, named with the localized
            // default text. The editor dialog therefore works on the created object itself.
            var ct = manager.AddCertificateType(ResX.CMS.CertificateType);
            // Accepting saves the item and only then adds it to CertificateTypes. Cancelling
            // deletes it through the manager again with a null replacement, because a just-created
            // item has nothing that refers to it. No save is made in the cancel path.
            if (EditOption(ct))
            {
                manager.SaveChanges();

                CertificateTypes.Add(ct);
            }
            else
            {
                manager.DeleteCertificateType(ct, null);
            }
        }

        /// <summary>
        /// Adding needs only edit rights. No selection is involved, because the new item is created
        /// fresh.
        /// </summary>
        private bool AddCertificateTypeCommandCanExecute => CanEdit;

        #endregion AddCertificateTypeCommand

        #region DeleteCertificateTypeCommand

        public ICommand DeleteCertificateTypeCommand { get; }

        private void DeleteCertificateTypeCommandExecute()
        {
            // The replacement candidates are all certificate types from the manager except the one
            // being deleted. This way the user can never choose the deleted item as its own
            // replacement.
            var ctl = new List<CertificateType>();
            foreach (var i in manager.GetCertificateTypes())
            {
                if (i != CurrentCertificateType)
                {
                    ctl.Add(i);
                }
            }
            // The dialog receives the filtered candidate list. Its SelectedItem is read after the
            // dialog closes and is handed to the manager as the replacement.
            var vm = new GetReplacementViewModel<CertificateType>(ResX.CMS.CertificateType, ctl, true);
            // ShowDialog returns a nullable bool. Comparing with true treats both false and null
            // as cancel, so nothing is deleted or saved in those cases.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                // The manager deletes while CurrentCertificateType still refers to the chosen
                // item, and only then is the item removed from the list. Removing a selected row
                // can clear a bound selection, so this order keeps the reference valid for both
                // calls. The save comes last.
                manager.DeleteCertificateType(CurrentCertificateType, vm.SelectedItem);
                CertificateTypes.Remove(CurrentCertificateType);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked certificate types cannot be deleted. The null check runs first, so Locked is
        /// never read on an empty selection.
        /// </summary>
        private bool DeleteCertificateTypeCommandCanExecute => CanEdit && CurrentCertificateType != null && !CurrentCertificateType.Locked;

        #endregion DeleteCertificateTypeCommand

        #region EditCertificateTypeCommand

        public ICommand EditCertificateTypeCommand { get; }

        private void EditCertificateTypeCommandExecute()
        {
            // Only an accepted edit is saved. When EditOption returns false, SaveChanges is
            // skipped here.
            if (EditOption(CurrentCertificateType))
            {
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Editing needs edit rights and a selected certificate type. Locked items may still be
        /// edited; only deletion checks Locked.
        /// </summary>
        private bool EditCertificateTypeCommandCanExecute => CanEdit && CurrentCertificateType != null;

        #endregion EditCertificateTypeCommand

        #region MoveCertificateTypeUpCommand

        public ICommand MoveCertificateTypeUpCommand { get; }

        private void MoveCertificateTypeUpCommandExecute()
        {
            // The selected item is remembered so it can be reselected after MoveUp reorders
            // CertificateTypes and the change is saved.
            var selected = CurrentCertificateType;
            OptionsHelper.MoveUp(CurrentCertificateType, CertificateTypes);
            manager.SaveChanges();
            CurrentCertificateType = selected;
        }

        /// <summary>
        /// All three conditions must hold, and they are evaluated left to right. OptionsHelper is
        /// consulted only when a certificate type is selected.
        /// </summary>
        private bool MoveCertificateTypeUpCommandCanExecute => CanEdit && CurrentCertificateType != null && OptionsHelper.CanMoveUp(CurrentCertificateType, CertificateTypes);

        #endregion MoveCertificateTypeUpCommand

        #region MoveCertificateTypeDownCommand

        public ICommand MoveCertificateTypeDownCommand { get; }

        private void MoveCertificateTypeDownCommandExecute()
        {
            // The selection is restored after MoveDown and the save, so the same certificate type
            // stays highlighted.
            var selected = CurrentCertificateType;
            OptionsHelper.MoveDown(CurrentCertificateType, CertificateTypes);
            manager.SaveChanges();
            CurrentCertificateType = selected;
        }

        /// <summary>
        /// CanMoveDown is checked against the CertificateTypes collection, the same one that
        /// MoveDown reorders.
        /// </summary>
        private bool MoveCertificateTypeDownCommandCanExecute => CanEdit && CurrentCertificateType != null && OptionsHelper.CanMoveDown(CurrentCertificateType, CertificateTypes);

        #endregion MoveCertificateTypeDownCommand

        #region SortCertificateTypesCommand

        public ICommand SortCertificateTypesCommand { get; }

        private void SortCertificateTypesCommandExecute()
        {
            // Sorting rewrites the order of CertificateTypes. The captured item is reassigned
            // afterwards so the selection follows it to its sorted position.
            var selected = CurrentCertificateType;

            OptionsHelper.Sort(CertificateTypes);

            manager.SaveChanges();

            CurrentCertificateType = selected;
        }

        /// <summary>
        /// Requires at least two certificate types; sorting fewer cannot change anything.
        /// </summary>
        private bool SortCertificateTypesCommandCanExecute => CanEdit && CertificateTypes.Count > 1;

        #endregion SortCertificateTypesCommand

        #region AddDeficiencyTypeCommand

        public ICommand AddDeficiencyTypeCommand { get; }

        private void AddDeficiencyTypeCommandExecute()
        {
            // The new deficiency type is created through the manager before editing, with the
            // localized default name.
            var dt = manager.AddDeficiencyType(ResX.CMS.DeficiencyType);
            // Accepting saves the item, then adds it to DeficiencyTypes. Cancelling deletes it
            // again with no replacement and no save.
            if (EditOption(dt))
            {
                manager.SaveChanges();

                DeficiencyTypes.Add(dt);
            }
            else
            {
                manager.DeleteDeficiencyType(dt, null);
            }
        }

        private bool AddDeficiencyTypeCommandCanExecute => CanEdit;

        #endregion AddDeficiencyTypeCommand

        #region DeleteDeficiencyTypeCommand

        public ICommand DeleteDeficiencyTypeCommand { get; }

        private void DeleteDeficiencyTypeCommandExecute()
        {
            // The candidate list holds every deficiency type except the current one. It is offered
            // as the pool of replacements for the item being deleted.
            var ctl = new List<DeficiencyType>();
            foreach (var i in manager.GetDeficiencyTypes())
            {
                if (i != CurrentDeficiencyType)
                {
                    ctl.Add(i);
                }
            }
            var vm = new GetReplacementViewModel<DeficiencyType>(ResX.CMS.DeficiencyType, ctl, true);
            // Only an explicit true dialog result proceeds. Deletion with the chosen replacement,
            // list removal and saving then run in that order.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                manager.DeleteDeficiencyType(CurrentDeficiencyType, vm.SelectedItem);
                DeficiencyTypes.Remove(CurrentDeficiencyType);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked deficiency types cannot be deleted, and the command is disabled when nothing is
        /// selected.
        /// </summary>
        private bool DeleteDeficiencyTypeCommandCanExecute => CanEdit && CurrentDeficiencyType != null && !CurrentDeficiencyType.Locked;

        #endregion DeleteDeficiencyTypeCommand

        #region EditDeficiencyTypeCommand

        public ICommand EditDeficiencyTypeCommand { get; }

        private void EditDeficiencyTypeCommandExecute()
        {
            // The edit dialog's result gates the save. A rejected edit leaves SaveChanges uncalled
            // here.
            if (EditOption(CurrentDeficiencyType))
            {
                manager.SaveChanges();
            }
        }

        private bool EditDeficiencyTypeCommandCanExecute => CanEdit && CurrentDeficiencyType != null;

        #endregion EditDeficiencyTypeCommand

        #region MoveDeficiencyTypeUpCommand

        public ICommand MoveDeficiencyTypeUpCommand { get; }

        private void MoveDeficiencyTypeUpCommandExecute()
        {
            var selected = CurrentDeficiencyType;
            // MoveUp reorders DeficiencyTypes. The save then persists the new order, and the
            // captured item is written back as the selection.
            OptionsHelper.MoveUp(CurrentDeficiencyType, DeficiencyTypes);
            manager.SaveChanges();
            CurrentDeficiencyType = selected;
        }

        /// <summary>
        /// The position check is delegated to OptionsHelper.CanMoveUp for the selected deficiency
        /// type.
        /// </summary>
        private bool MoveDeficiencyTypeUpCommandCanExecute => CanEdit && CurrentDeficiencyType != null && OptionsHelper.CanMoveUp(CurrentDeficiencyType, DeficiencyTypes);

        #endregion MoveDeficiencyTypeUpCommand

        #region MoveDeficiencyTypeDownCommand

        public ICommand MoveDeficiencyTypeDownCommand { get; }

        private void MoveDeficiencyTypeDownCommandExecute()
        {
            var selected = CurrentDeficiencyType;
            // Same sequence as moving up: reorder, save, restore the captured selection.
            OptionsHelper.MoveDown(CurrentDeficiencyType, DeficiencyTypes);
            manager.SaveChanges();
            CurrentDeficiencyType = selected;
        }

        /// <summary>
        /// CurrentDeficiencyType is null-checked before OptionsHelper.CanMoveDown uses it.
        /// </summary>
        private bool MoveDeficiencyTypeDownCommandCanExecute => CanEdit && CurrentDeficiencyType != null && OptionsHelper.CanMoveDown(CurrentDeficiencyType, DeficiencyTypes);

        #endregion MoveDeficiencyTypeDownCommand

        #region SortDeficiencyTypesCommand

        public ICommand SortDeficiencyTypesCommand { get; }

        private void SortDeficiencyTypesCommandExecute()
        {
            var selected = CurrentDeficiencyType;

            // Sorting DeficiencyTypes is followed by a save. The previously selected object is
            // then made current again.
            OptionsHelper.Sort(DeficiencyTypes);

            manager.SaveChanges();
            
            CurrentDeficiencyType = selected;
        }

        /// <summary>
        /// Disabled while DeficiencyTypes has fewer than two entries.
        /// </summary>
        private bool SortDeficiencyTypesCommandCanExecute => CanEdit && DeficiencyTypes.Count > 1;

        #endregion SortDeficiencyTypesCommand

        #region AddDeficiencyStatusCommand

        public ICommand AddDeficiencyStatusCommand { get; }

        private void AddDeficiencyStatusCommandExecute()
        {
            // The new deficiency status is created with the localized default text before the user
            // edits it.
            var ds = manager.AddDeficiencyStatus(ResX.CMS.DeficiencyStatus);
            // An accepted edit saves the status and adds it to DeficiencyStatuses. A cancel
            // deletes it again with a null replacement and no save.
            if (EditOption(ds))
            {
                manager.SaveChanges();

                DeficiencyStatuses.Add(ds);
            }
            else
            {
                manager.DeleteDeficiencyStatus(ds, null);
            }
        }

        private bool AddDeficiencyStatusCommandCanExecute => CanEdit;

        #endregion AddDeficiencyStatusCommand

        #region DeleteDeficiencyStatusCommand

        public ICommand DeleteDeficiencyStatusCommand { get; }

        private void DeleteDeficiencyStatusCommandExecute()
        {
            // Replacement candidates are all deficiency statuses except the one being deleted.
            var ctl = new List<DeficiencyStatus>();
            foreach (var i in manager.GetDeficiencyStatuses())
            {
                if (i != CurrentDeficiencyStatus)
                {
                    ctl.Add(i);
                }
            }
            var vm = new GetReplacementViewModel<DeficiencyStatus>(ResX.CMS.DeficiencyStatus, ctl, true);
            // The delete runs only when the dialog returns true. The user's SelectedItem becomes
            // the replacement passed to the manager.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                manager.DeleteDeficiencyStatus(CurrentDeficiencyStatus, vm.SelectedItem);
                DeficiencyStatuses.Remove(CurrentDeficiencyStatus);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked deficiency statuses are protected from deletion.
        /// </summary>
        private bool DeleteDeficiencyStatusCommandCanExecute => CanEdit && CurrentDeficiencyStatus != null && !CurrentDeficiencyStatus.Locked;

        #endregion DeleteDeficiencyStatusCommand

        #region EditDeficiencyStatusCommand

        public ICommand EditDeficiencyStatusCommand { get; }

        private void EditDeficiencyStatusCommandExecute()
        {
            // Deficiency statuses use the three-type-argument EditOption overload, because they
            // carry the extra DeficiencyClosed flag that the plain overload used for the other
            // lists does not copy. The two lambdas move that flag between the status and the
            // DeficiencyStatusOption object. The edit is saved only if EditOption returns true.
            if (EditOption<DeficiencyStatus, EditDeficiencyStatusViewModel, DeficiencyStatusOption>(
                CurrentDeficiencyStatus,
                (i, o) =>
                {
                    // The first lambda copies DeficiencyClosed from i into o.
                    o.DeficiencyClosed = i.DeficiencyClosed;
                },
                (i, o) =>
                {
                    // The second lambda copies DeficiencyClosed from o back into i. This is the
                    // reverse direction of the first lambda.
                    i.DeficiencyClosed = o.DeficiencyClosed;
                }))
            {
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Editing a deficiency status needs edit rights and a selection. The Locked flag is not
        /// checked here.
        /// </summary>
        private bool EditDeficiencyStatusCommandCanExecute => CanEdit && CurrentDeficiencyStatus != null;

        #endregion EditDeficiencyStatusCommand

        #region MoveDeficiencyStatusUpCommand

        public ICommand MoveDeficiencyStatusUpCommand { get; }

        private void MoveDeficiencyStatusUpCommandExecute()
        {
            var selected = CurrentDeficiencyStatus;
            // After MoveUp changes the order of DeficiencyStatuses, the order is saved and the
            // captured status is reselected.
            OptionsHelper.MoveUp(CurrentDeficiencyStatus, DeficiencyStatuses);
            manager.SaveChanges();
            CurrentDeficiencyStatus = selected;
        }

        /// <summary>
        /// Enabled only when a status is selected and OptionsHelper.CanMoveUp allows the move.
        /// </summary>
        private bool MoveDeficiencyStatusUpCommandCanExecute => CanEdit && CurrentDeficiencyStatus != null && OptionsHelper.CanMoveUp(CurrentDeficiencyStatus, DeficiencyStatuses);

        #endregion MoveDeficiencyStatusUpCommand

        #region MoveDeficiencyStatusDownCommand

        public ICommand MoveDeficiencyStatusDownCommand { get; }

        private void MoveDeficiencyStatusDownCommandExecute()
        {
            var selected = CurrentDeficiencyStatus;
            // MoveDown, then save, then restore the captured selection.
            OptionsHelper.MoveDown(CurrentDeficiencyStatus, DeficiencyStatuses);
            manager.SaveChanges();
            CurrentDeficiencyStatus = selected;
        }

        /// <summary>
        /// OptionsHelper.CanMoveDown decides for the selected status within DeficiencyStatuses.
        /// </summary>
        private bool MoveDeficiencyStatusDownCommandCanExecute => CanEdit && CurrentDeficiencyStatus != null && OptionsHelper.CanMoveDown(CurrentDeficiencyStatus, DeficiencyStatuses);

        #endregion MoveDeficiencyStatusDownCommand

        #region SortDeficiencyStatusesCommand

        public ICommand SortDeficiencyStatusesCommand { get; }

        private void SortDeficiencyStatusesCommandExecute()
        {
            var selected = CurrentDeficiencyStatus;

            // The sort is followed by SaveChanges. The status that was selected before sorting is
            // selected again afterwards.
            OptionsHelper.Sort(DeficiencyStatuses);

            manager.SaveChanges();

            CurrentDeficiencyStatus = selected;
        }

        /// <summary>
        /// Needs at least two deficiency statuses to be enabled.
        /// </summary>
        private bool SortDeficiencyStatusesCommandCanExecute => CanEdit && DeficiencyStatuses.Count > 1;

        #endregion SortDeficiencyStatusesCommand

        #region AddContractTypeCommand

        public ICommand AddContractTypeCommand { get; }

        private void AddContractTypeCommandExecute()
        {
            // A new contract type is created through the manager with the localized default name.
            var ct = manager.AddContractType(ResX.CMS.ContractType);
            // Accept saves the item and adds it to ContractTypes. Cancel deletes the unsaved item
            // again with a null replacement.
            if (EditOption(ct))
            {
                manager.SaveChanges();

                ContractTypes.Add(ct);
            }
            else
            {
                manager.DeleteContractType(ct, null);
            }
        }

        private bool AddContractTypeCommandCanExecute => CanEdit;

        #endregion AddContractTypeCommand

        #region DeleteContractTypeCommand

        public ICommand DeleteContractTypeCommand { get; }

        private void DeleteContractTypeCommandExecute()
        {
            // Candidates for replacement exclude the contract type being deleted.
            var ctl = new List<ContractType>();
            foreach (var i in manager.GetContractTypes())
            {
                if (i != CurrentContractType)
                {
                    ctl.Add(i);
                }
            }
            var vm = new GetReplacementViewModel<ContractType>(ResX.CMS.ContractType, ctl, true);
            // Only a true result from the dialog leads to deletion, list removal and save.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                manager.DeleteContractType(CurrentContractType, vm.SelectedItem);
                ContractTypes.Remove(CurrentContractType);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked contract types cannot be deleted.
        /// </summary>
        private bool DeleteContractTypeCommandCanExecute => CanEdit && CurrentContractType != null && !CurrentContractType.Locked;

        #endregion DeleteContractTypeCommand

        #region EditContractTypeCommand

        public ICommand EditContractTypeCommand { get; }

        private void EditContractTypeCommandExecute()
        {
            // The contract type is saved only when EditOption reports success.
            if (EditOption(CurrentContractType))
            {
                manager.SaveChanges();
            }
        }

        private bool EditContractTypeCommandCanExecute => CanEdit && CurrentContractType != null;

        #endregion EditContractTypeCommand

        #region MoveContractTypeUpCommand

        public ICommand MoveContractTypeUpCommand { get; }

        private void MoveContractTypeUpCommandExecute()
        {
            var selected = CurrentContractType;
            // The reorder is followed by a save, and then the captured contract type is reassigned
            // as the selection.
            OptionsHelper.MoveUp(CurrentContractType, ContractTypes);
            manager.SaveChanges();
            CurrentContractType = selected;
        }

        /// <summary>
        /// Move up for contract types is gated by CanEdit, a non-null selection and
        /// OptionsHelper.CanMoveUp.
        /// </summary>
        private bool MoveContractTypeUpCommandCanExecute => CanEdit && CurrentContractType != null && OptionsHelper.CanMoveUp(CurrentContractType, ContractTypes);

        #endregion MoveContractTypeUpCommand

        #region MoveContractTypeDownCommand

        public ICommand MoveContractTypeDownCommand { get; }

        private void MoveContractTypeDownCommandExecute()
        {
            var selected = CurrentContractType;
            // Moving down follows the same reorder, save, reselect order.
            OptionsHelper.MoveDown(CurrentContractType, ContractTypes);
            manager.SaveChanges();
            CurrentContractType = selected;
        }

        /// <summary>
        /// The null check on CurrentContractType precedes the helper call.
        /// </summary>
        private bool MoveContractTypeDownCommandCanExecute => CanEdit && CurrentContractType != null && OptionsHelper.CanMoveDown(CurrentContractType, ContractTypes);

        #endregion MoveContractTypeDownCommand

        #region SortContractTypesCommand

        public ICommand SortContractTypesCommand { get; }

        private void SortContractTypesCommandExecute()
        {
            var selected = CurrentContractType;

            // ContractTypes is sorted and saved, and the previously selected object is made
            // current again.
            OptionsHelper.Sort(ContractTypes);

            manager.SaveChanges();

            CurrentContractType = selected;
        }

        /// <summary>
        /// With fewer than two contract types, sorting stays disabled.
        /// </summary>
        private bool SortContractTypesCommandCanExecute => CanEdit && ContractTypes.Count > 1;

        #endregion SortContractTypesCommand

        #region AddBuildingTypeCommand

        public ICommand AddBuildingTypeCommand { get; }

        private void AddBuildingTypeCommandExecute()
        {
            // The new building type is created with the localized default name before the editor
            // opens.
            var bt = manager.AddBuildingType(ResX.CMS.BuildingType);
            // Accepting saves the item and adds it to BuildingTypes. Cancelling deletes it again
            // without a replacement.
            if (EditOption(bt))
            {
                manager.SaveChanges();

                BuildingTypes.Add(bt);
            }
            else
            {
                manager.DeleteBuildingType(bt, null);
            }
        }

        private bool AddBuildingTypeCommandCanExecute => CanEdit;

        #endregion AddBuildingTypeCommand

        #region DeleteBuildingTypeCommand

        public ICommand DeleteBuildingTypeCommand { get; }

        private void DeleteBuildingTypeCommandExecute()
        {
            // The replacement list contains every building type from the manager except the
            // current one.
            var ctl = new List<BuildingType>();
            foreach (var i in manager.GetBuildingTypes())
            {
                if (i != CurrentBuildingType)
                {
                    ctl.Add(i);
                }
            }
            var vm = new GetReplacementViewModel<BuildingType>(ResX.CMS.BuildingType, ctl, true);
            // Nothing changes unless ShowDialog returns true.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                manager.DeleteBuildingType(CurrentBuildingType, vm.SelectedItem);
                BuildingTypes.Remove(CurrentBuildingType);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked building types cannot be deleted.
        /// </summary>
        private bool DeleteBuildingTypeCommandCanExecute => CanEdit && CurrentBuildingType != null && !CurrentBuildingType.Locked;

        #endregion DeleteBuildingTypeCommand

        #region EditBuildingTypeCommand

        public ICommand EditBuildingTypeCommand { get; }

        private void EditBuildingTypeCommandExecute()
        {
            // The save happens only after an accepted edit.
            if (EditOption(CurrentBuildingType))
            {
                manager.SaveChanges();
            }
        }

        private bool EditBuildingTypeCommandCanExecute => CanEdit && CurrentBuildingType != null;

        #endregion EditBuildingTypeCommand

        #region MoveBuildingTypeUpCommand

        public ICommand MoveBuildingTypeUpCommand { get; }

        private void MoveBuildingTypeUpCommandExecute()
        {
            var selected = CurrentBuildingType;
            // The captured building type is reselected after the reorder and save.
            OptionsHelper.MoveUp(CurrentBuildingType, BuildingTypes);
            manager.SaveChanges();
            CurrentBuildingType = selected;
        }

        /// <summary>
        /// OptionsHelper.CanMoveUp is evaluated only when a building type is selected.
        /// </summary>
        private bool MoveBuildingTypeUpCommandCanExecute => CanEdit && CurrentBuildingType != null && OptionsHelper.CanMoveUp(CurrentBuildingType, BuildingTypes);

        #endregion MoveBuildingTypeUpCommand

        #region MoveBuildingTypeDownCommand

        public ICommand MoveBuildingTypeDownCommand { get; }

        private void MoveBuildingTypeDownCommandExecute()
        {
            var selected = CurrentBuildingType;
            // Reorder, persist, then restore the selection to the same building type.
            OptionsHelper.MoveDown(CurrentBuildingType, BuildingTypes);
            manager.SaveChanges();
            CurrentBuildingType = selected;
        }

        /// <summary>
        /// Disabled without edit rights, without a selection, or when CanMoveDown returns false.
        /// </summary>
        private bool MoveBuildingTypeDownCommandCanExecute => CanEdit && CurrentBuildingType != null && OptionsHelper.CanMoveDown(CurrentBuildingType, BuildingTypes);

        #endregion MoveBuildingTypeDownCommand

        #region SortBuildingTypesCommand

        public ICommand SortBuildingTypesCommand { get; }

        private void SortBuildingTypesCommandExecute()
        {
            var selected = CurrentBuildingType;

            // BuildingTypes is sorted and the result saved. The earlier selection is then
            // reapplied.
            OptionsHelper.Sort(BuildingTypes);

            manager.SaveChanges();

            CurrentBuildingType = selected;
        }

        /// <summary>
        /// Needs at least two building types.
        /// </summary>
        private bool SortBuildingTypesCommandCanExecute => CanEdit && BuildingTypes.Count > 1;

        #endregion SortBuildingTypesCommand

        #region AddTodoStatusCommand

        public ICommand AddTodoStatusCommand { get; }

        private void AddTodoStatusCommandExecute()
        {
            var todo = manager.AddTodoStatus(ResX.CMS.TodoStatus);
            if (EditOption(todo))
            {
                manager.SaveChanges();

                TodoStatuses.Add(todo);
            }
            else
            {
                manager.DeleteTodoStatus(todo, null);
            }
        }

        private bool AddTodoStatusCommandCanExecute => CanEdit;

        #endregion AddTodoStatusCommand

        #region DeleteTodoStatusCommand

        public ICommand DeleteTodoStatusCommand { get; }

        private void DeleteTodoStatusCommandExecute()
        {
            var ctl = new List<TodoStatus>();
            foreach (var i in manager.GetTodoStatuses())
            {
                if (i != CurrentTodoStatus)
                {
                    ctl.Add(i);
                }
            }
            var vm = new GetReplacementViewModel<TodoStatus>(ResX.CMS.TodoStatus, ctl, true);
            // Only a true dialog result triggers deletion with the chosen replacement, list
            // removal and save.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                manager.DeleteTodoStatus(CurrentTodoStatus, vm.SelectedItem);
                TodoStatuses.Remove(CurrentTodoStatus);
                manager.SaveChanges();
            }
        }

        private bool DeleteTodoStatusCommandCanExecute => CanEdit && CurrentTodoStatus != null && !CurrentTodoStatus.Locked;

        #endregion DeleteTodoStatusCommand

        #region EditTodoStatusCommand

        public ICommand EditTodoStatusCommand { get; }

        private void EditTodoStatusCommandExecute()
        {
            if (EditOption(CurrentTodoStatus))
            {
                manager.SaveChanges();
            }
        }

        private bool EditTodoStatusCommandCanExecute => CanEdit && CurrentTodoStatus != null;

        #endregion EditTodoStatusCommand

        #region MoveTodoStatusUpCommand

        public ICommand MoveTodoStatusUpCommand { get; }

        private void MoveTodoStatusUpCommandExecute()
        {
            var selected = CurrentTodoStatus;
            OptionsHelper.MoveUp(CurrentTodoStatus, TodoStatuses);
            manager.SaveChanges();
            CurrentTodoStatus = selected;
        }

        private bool MoveTodoStatusUpCommandCanExecute => CanEdit && CurrentTodoStatus != null && OptionsHelper.CanMoveUp(CurrentTodoStatus, TodoStatuses);

        #endregion MoveTodoStatusUpCommand

        #region MoveTodoStatusDownCommand

        /// <summary>
        /// This get-only command property can be assigned only during construction of this class.
        /// </summary>
        public ICommand MoveTodoStatusDownCommand { get; }

        #endregion MoveTodoStatusDownCommand

        #endregion Commands
    }
}
