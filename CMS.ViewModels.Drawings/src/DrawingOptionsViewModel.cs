/*
 * Backs the drawing options screen of the current project. It keeps lists of designers, design
 * phases, design states, drawing types, drawing kinds, custom attributes and WBS items, each
 * loaded from the DrawingsController (manager) on first read and cached in a field. Its commands
 * add, delete, reorder and sort entries through manager, and the edit rights read at construction
 * gate most of them. Copying options from another project runs through a separate
 * ProjectOptionsController and then clears the cached lists so that bindings reload them. Validate
 * checks symbol uniqueness list by list and stops at the first list that fails.
 */
using CMS.Controllers.Drawings;
using CMS.Controllers.Projects;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Drawings
{
    /// <summary>
    /// Validate fulfils IValidatingViewModel. The members manager, CurrentProject, CurrentProjectID
    /// and SaveChanges are used here but not declared in this class; they come from
    /// ProjectViewModelBase&lt;DrawingsController&gt;.
    /// </summary>
    public class DrawingOptionsViewModel : ProjectViewModelBase<DrawingsController>, IValidatingViewModel
    {
        #region constructor

        /// <summary>
        /// A current project must be set before construction. Reading .Value on a CurrentProjectID
        /// that has no value throws InvalidOperationException, so the base constructor is never
        /// reached.
        /// </summary>
        public DrawingOptionsViewModel() : base(new DrawingsController(Controllers.UserSession.Instance.CurrentProjectID.Value, Controllers.UserSession.Instance.UserName))
        {
            // Rights are read once here and never again. A change in the user's rights only shows
            // in a new instance of this view model.
            CanEdit = manager.CanEdit();
            // Kept apart from CanEdit because only the two bulk commands, standard options and
            // copy from project, check it.
            CanEditOptions = manager.CanEditOptions();
        }
        #endregion

        #region external properties

        /// <summary>
        /// Gates every add, delete, move and sort command in this class.
        /// </summary>
        public bool CanEdit { get; }

        /// <summary>
        /// Only AddStandardOptionsCommand and CopyDataFromProjectCommand use this right. The
        /// per-item commands use CanEdit.
        /// </summary>
        public bool CanEditOptions { get; }

        #endregion

        #region ObservableCollection<Designer> Designers

        /// <summary>
        /// Null until Designers is first read. The copy command does not clear this field, so
        /// designers stay as loaded.
        /// </summary>
        private ObservableCollection<Designer> designers;
        /// <summary>
        /// The first read fills the collection from manager.GetDesigners. Later reads return the
        /// same instance, so Add and Remove in the commands show in bound lists without a reload.
        /// </summary>
        public ObservableCollection<Designer> Designers => designers ?? (designers = new ObservableCollection<Designer>(manager.GetDesigners()));
        #endregion

        #region CurrentDesigner

        /// <summary>
        /// Selection bound from the view. The delete command acts on it, and
        /// AddDesignerCommandExecute moves it to each designer it adds.
        /// </summary>
        private Designer currentDesigner;
        public Designer CurrentDesigner
        {
            get => currentDesigner;
            set
            {
                // PropertyChanged is raised only when the value differs by !=. Setting the same
                // item again, as the move and sort commands do, stays silent.
                if (currentDesigner != value)
                {
                    currentDesigner = value;
                    OnPropertyChanged(() => CurrentDesigner);
                }
            }
        }
        #endregion

        #region ObservableCollection<DesignPhase> DesignPhases

        /// <summary>
        /// Cleared to null by the copy command, so the next read reloads the phases from manager.
        /// </summary>
        private ObservableCollection<DesignPhase> designPhases;
        /// <summary>
        /// Lazy load, like Designers. The standard-options, add, delete, move and sort commands all
        /// change this same instance in place.
        /// </summary>
        public ObservableCollection<DesignPhase> DesignPhases => designPhases ?? (designPhases = new ObservableCollection<DesignPhase>(manager.GetDesignPhases()));
        #endregion

        #region CurrentDesignPhase

        /// <summary>
        /// Saved by the move and sort commands before they change the list, and set again
        /// afterwards.
        /// </summary>
        private DesignPhase currentDesignPhase;
        public DesignPhase CurrentDesignPhase
        {
            get => currentDesignPhase;
            set
            {
                if (currentDesignPhase != value)
                {
                    currentDesignPhase = value;
                    OnPropertyChanged(() => CurrentDesignPhase);
                }
            }
        }
        #endregion

        #region ObservableCollection<DesignState> DesignStates

        /// <summary>
        /// Cleared by the copy command after the copy has been saved.
        /// </summary>
        private ObservableCollection<DesignState> designStates;
        /// <summary>
        /// Loaded from manager.GetDesignStates on first read and reused until the copy command
        /// resets the field.
        /// </summary>
        public ObservableCollection<DesignState> DesignStates => designStates ?? (designStates = new ObservableCollection<DesignState>(manager.GetDesignStates()));
        #endregion

        #region CurrentDesignState

        /// <summary>
        /// Selection that the state delete, move and sort commands act on.
        /// </summary>
        private DesignState currentDesignState;
        public DesignState CurrentDesignState
        {
            get => currentDesignState;
            set
            {
                if (currentDesignState != value)
                {
                    currentDesignState = value;
                    OnPropertyChanged(() => CurrentDesignState);
                }
            }
        }
        #endregion

        #region ObservableCollection<DrawingType> DrawingTypes

        /// <summary>
        /// Reset to null by the copy command, so the next read of DrawingTypes queries manager
        /// again.
        /// </summary>
        private ObservableCollection<DrawingType> drawingTypes;
        /// <summary>
        /// Filled once from manager.GetDrawingTypes. The standard-options command appends the types
        /// added from the library.
        /// </summary>
        public ObservableCollection<DrawingType> DrawingTypes => drawingTypes ?? (drawingTypes = new ObservableCollection<DrawingType>(manager.GetDrawingTypes()));
        #endregion

        #region CurrentDrawingType

        /// <summary>
        /// Selected drawing type. The delete command captures it before asking for confirmation.
        /// </summary>
        private DrawingType currentDrawingType;
        public DrawingType CurrentDrawingType
        {
            get => currentDrawingType;
            set
            {
                if (currentDrawingType != value)
                {
                    currentDrawingType = value;
                    OnPropertyChanged(() => CurrentDrawingType);
                }
            }
        }
        #endregion

        #region ObservableCollection<DrawingKind> DrawingKinds

        /// <summary>
        /// Reset to null by the copy command together with the other option lists.
        /// </summary>
        private ObservableCollection<DrawingKind> drawingKinds;
        /// <summary>
        /// Filled once from manager.GetDrawingKinds and shared by every drawing kind command.
        /// </summary>
        public ObservableCollection<DrawingKind> DrawingKinds => drawingKinds ?? (drawingKinds = new ObservableCollection<DrawingKind>(manager.GetDrawingKinds()));
        #endregion

        #region CurrentDrawingKind

        /// <summary>
        /// Selected drawing kind, restored after a move or sort.
        /// </summary>
        private DrawingKind currentDrawingKind;
        public DrawingKind CurrentDrawingKind
        {
            get => currentDrawingKind;
            set
            {
                if (currentDrawingKind != value)
                {
                    currentDrawingKind = value;
                    OnPropertyChanged(() => CurrentDrawingKind);
                }
            }
        }
        #endregion

        #region ObservableCollection<DrawingCustomAttribute> CustomAttributes

        /// <summary>
        /// Cleared by the copy command first, before the other lists, once the project has been
        /// refreshed.
        /// </summary>
        private ObservableCollection<DrawingCustomAttribute> customAttributes;
        /// <summary>
        /// Lazy load from manager.GetCustomAttributes. Validate does not check the symbols in this
        /// list.
        /// </summary>
        public ObservableCollection<DrawingCustomAttribute> CustomAttributes => customAttributes ?? (customAttributes = new ObservableCollection<DrawingCustomAttribute>(manager.GetCustomAttributes()));
        #endregion

        #region CurrentCustomAttribute

        /// <summary>
        /// Selected custom attribute, which the attribute delete, move and sort commands act on.
        /// </summary>
        private DrawingCustomAttribute currentCustomAttribute;
        public DrawingCustomAttribute CurrentCustomAttribute
        {
            get => currentCustomAttribute;
            set
            {
                if (currentCustomAttribute != value)
                {
                    currentCustomAttribute = value;
                    OnPropertyChanged(() => CurrentCustomAttribute);
                }
            }
        }
        #endregion

        #region WBSItems

        /// <summary>
        /// Plain List, not observable, so adding or removing items raises no collection
        /// notifications. The copy command does not reset it.
        /// </summary>
        private List<WBSItem> wbsItems;
        /// <summary>
        /// Loaded once from manager.GetAllWBSItems. The standard-options command and Validate both
        /// read this cached list, so symbols renumbered in memory are the ones Validate checks.
        /// </summary>
        public List<WBSItem> WBSItems => wbsItems ?? (wbsItems = manager.GetAllWBSItems());
        #endregion

        #region string DrawingNumberDefinition

        /// <summary>
        /// No backing field: the value lives on CurrentProject itself. An edit here therefore
        /// changes the project object that SaveChanges persists.
        /// </summary>
        public string DrawingNumberDefinition
        {
            get => CurrentProject.DrawingNumberDefinition;
            set
            {
                // An empty string is stored as null, so "" and null count as the same value.
                // Clearing the box when the stored value is already null changes nothing and
                // raises nothing.
                if (value == "") value = null;
                // The comparison runs after the normalisation above. An empty input is therefore
                // compared as null.
                if (CurrentProject.DrawingNumberDefinition != value)
                {
                    CurrentProject.DrawingNumberDefinition = value;
                    OnPropertyChanged(() => DrawingNumberDefinition);
                    // The validity flag and the example are both computed from the definition.
                    // They must be raised with it, or the view would keep showing results for the
                    // old definition.
                    OnPropertyChanged(() => IsDrawingNumberDefinitionInValid);
                    OnPropertyChanged(() => DrawingNumberExample);
                }
            }
        }
        #endregion

        #region string DrawingNumberExample

        /// <summary>
        /// Not cached. Every read asks manager to format an example from the current definition, so
        /// every notification raised by the setter causes a new call.
        /// </summary>
        public string DrawingNumberExample => manager.GetDrawingNumberExample(DrawingNumberDefinition);
        #endregion

        #region bool IsDrawingNumberDefinitionInvalid

        /// <summary>
        /// Negation of manager.DrawingNumberIsValid for the current definition, which may be null
        /// after normalisation. RenumberCommandExecute runs the same check before renumbering.
        /// </summary>
        public bool IsDrawingNumberDefinitionInValid => !manager.DrawingNumberIsValid(DrawingNumberDefinition);
        #endregion

        #region override ModuleType Module

        /// <summary>
        /// Tells the base class that this view model belongs to the DrawingOptions module.
        /// </summary>
        public override ModuleType Module => ModuleType.DrawingOptions;
        #endregion

        #region CommandAddStandardOptions

        private ICommand addStandardOptionsCommand;
        public ICommand AddStandardOptionsCommand
        {
            get
            {
                if (addStandardOptionsCommand == null)
                {
                    // The command is built once and cached in the field. The can-execute lambda
                    // reads AddStandardOptionsCommandCanExecute again each time it is queried.
                    // Every command below follows the same pattern.
                    addStandardOptionsCommand = new ActionCommand(
                        param => addStandardOptionsCommandExecute(),
                        param => AddStandardOptionsCommandCanExecute
                    );
                }
                return addStandardOptionsCommand;
            }
        }

        /// <summary>
        /// Runs only after the user confirms. It appends the phases, states, kinds and types
        /// returned by the library calls, renumbers the WBS symbols, saves once and then reports
        /// success. Designers and custom attributes are left alone.
        /// </summary>
        void addStandardOptionsCommandExecute()
        {
            // The answer is a nullable bool. Only true goes on; false and null both leave
            // everything unchanged.
            bool? res = UserNotificationService.Instance.Notify(ResX.CMS.MessageAddStandardOptionsQuestion, MessageType.Question);
            if (res == true)
            {
                // Only the items returned by each AddXFromLibrary call are appended. Existing
                // entries stay in place, so the observable lists match manager without a reload.
                foreach (DesignPhase designPhase in manager.AddDesignPhasesFromLibrary())
                    DesignPhases.Add(designPhase);
                foreach (DesignState designState in manager.AddDesignStatesFromLibrary())
                    DesignStates.Add(designState);
                foreach (DrawingKind kind in manager.AddDrawingKindsFromLibrary())
                    DrawingKinds.Add(kind);
                foreach (DrawingType type in manager.AddDrawingTypesFromLibrary())
                    DrawingTypes.Add(type);
                // Every WBS item gets its 1-based position as its symbol. For example, three items
                // become "1", "2" and "3", which replaces any symbols they had.
                for (int i = 0; i < WBSItems.Count; i++)
                    if (i <= 99999) WBSItems[i].Symbol = (i + 1).ToString();
                // One save after all the appends and the renumbering persists everything together.
                // The info message only follows once this call returns.
                SaveChanges();
                UserNotificationService.Instance.Notify(ResX.CMS.MessageStandardOptionsAddedInfo, MessageType.Info);
            }
        }

        /// <summary>
        /// Tied to CanEditOptions, not CanEdit, so a user with only item rights cannot run it.
        /// </summary>
        bool AddStandardOptionsCommandCanExecute => CanEditOptions;
        #endregion

        #region CommandCopyDataFromProject

        private ICommand copyDataFromProjectCommand;
        public ICommand CopyDataFromProjectCommand
        {
            get
            {
                if (copyDataFromProjectCommand == null)
                {
                    // Built on first read and cached, like every other command in this class.
                    copyDataFromProjectCommand = new ActionCommand(
                        param => copyDataFromProjectCommandExecute(),
                        param => copyDataFromProjectCommandCanExecute
                    );
                }
                return copyDataFromProjectCommand;
            }
        }
        /// <summary>
        /// The copy runs through its own ProjectOptionsController in a using block, so that
        /// controller is disposed when the method ends, whether a copy happened or not.
        /// </summary>
        void copyDataFromProjectCommandExecute()
        {
            using (ProjectOptionsController pc = new ProjectOptionsController(CurrentProjectID, Controllers.UserSession.Instance.UserName))
            {
                // The dialog lists the projects returned by pc.GetProjects.
                SelectProjectViewModel vm = new SelectProjectViewModel(pc.GetProjects());
                bool? res = ES.Tools.Core.MVVM.ViewFactory.Instance.CreateView(vm, true).ShowDialog();
                // Both a true dialog result and a selected project are needed. Confirming without
                // a selection copies nothing.
                if (res == true && vm.SelectedProject != null)
                {
                    pc.CopyOptionsFromProject(vm.SelectedProject.ID, false, false, true);
                    // The copy is saved through pc, not through manager. manager.RefreshProject is
                    // then called on CurrentProject before any list is reloaded from manager.
                    pc.SaveChanges();
                    // refresh project
                    manager.RefreshProject(CurrentProject);
                    // custom attribs
                    customAttributes = null;
                    // The field is set to null before the notification is raised. A binding that
                    // re-reads CustomAttributes then reaches the lazy getter and loads fresh data;
                    // in the reverse order it would get the old collection back.
                    OnPropertyChanged(() => CustomAttributes);
                    // kinds
                    drawingKinds = null;
                    // Same null-then-notify reload for drawing kinds.
                    OnPropertyChanged(() => DrawingKinds);
                    // types
                    drawingTypes = null;
                    // Same null-then-notify reload for drawing types.
                    OnPropertyChanged(() => DrawingTypes);
                    // design ...
                    designPhases = null;
                    // Design phases and design states are reset the same way. Designers and
                    // WBSItems keep their cached contents.
                    OnPropertyChanged(() => DesignPhases);
                    designStates = null;
                    OnPropertyChanged(() => DesignStates);
                }
            }
        }
        /// <summary>
        /// Tied to CanEditOptions, like the standard-options command.
        /// </summary>
        bool copyDataFromProjectCommandCanExecute => CanEditOptions;
        #endregion

        #region CommandRenumber

        private ICommand renumberCommand;
        public ICommand RenumberCommand
        {
            get
            {
                if (renumberCommand == null)
                {
                    renumberCommand = new ActionCommand(
                        param => RenumberCommandExecute(),
                        param => RenumberCommandCanExecute
                    );
                }
                return renumberCommand;
            }
        }

        /// <summary>
        /// Checks the definition first. An invalid one gives an error message and stops. A valid
        /// one asks for confirmation before manager renumbers the drawings.
        /// </summary>
        void RenumberCommandExecute()
        {
            // Can-execute is always true, so this check is the only guard against renumbering with
            // a definition that manager rejects.
            if (!manager.DrawingNumberIsValid(DrawingNumberDefinition))
                UserNotificationService.Instance.Notify(ResX.CMS.MessageDrawingNumberDefinitionInvalidWarning, MessageType.Error);
            else
            {
                bool? res = UserNotificationService.Instance.Notify(ResX.CMS.MessageRenumberDrawingsQuestion, MessageType.Question);
                if (res == true)
                {
                    // Runs only after an explicit yes. Declining or closing the question leaves
                    // the numbers as they are.
                    manager.RefreshDrawingsNumbers();
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageDrawingNumbersChangedInfo, MessageType.Info);
                }
            }
        }

        /// <summary>
        /// Constant true: neither CanEdit nor CanEditOptions is checked for renumbering.
        /// </summary>
        bool RenumberCommandCanExecute => true;
        #endregion

        #region CommandAddDesigner

        private ICommand addDesignerCommand;
        public ICommand AddDesignerCommand
        {
            get
            {
                if (addDesignerCommand == null)
                {
                    addDesignerCommand = new ActionCommand(
                        param => AddDesignerCommandExecute(),
                        param => AddDesignerCommandCanExecute
                    );
                }
                return addDesignerCommand;
            }
        }

        /// <summary>
        /// Offers only the project companies that are not yet designers, then turns each selected
        /// company into a designer.
        /// </summary>
        void AddDesignerCommandExecute()
        {
            // get companies not already assigned as designers
            List<Company> companies = manager.GetCompanies(CurrentProjectID);
            foreach (Designer designer in Designers)
            {
                // Contains followed by Remove takes out one matching entry per existing designer,
                // by the Company type's equality. If a company appears twice in the returned list,
                // one copy stays selectable.
                if (companies.Contains(designer.Company))
                    companies.Remove(designer.Company);
            }
            // select companies
            SelectCompaniesViewModel vmSelect = new SelectCompaniesViewModel(companies, true);
            // Cancelling the dialog, or closing it with a null result, adds no designers.
            bool? res = ES.Tools.Core.MVVM.ViewFactory.Instance.CreateView(vmSelect, true).ShowDialog();
            if (res == true)
            {
                foreach (Company c in vmSelect.SelectedCompanies)
                {
                    // Each company is added through manager first, and the returned designer goes
                    // into the list. Selecting companies A and B appends A, then B, and leaves B
                    // as CurrentDesigner.
                    Designer designer = manager.AddDesigner(c);
                    Designers.Add(designer);
                    CurrentDesigner = designer;
                }
            }
        }
        bool AddDesignerCommandCanExecute => CanEdit;
        #endregion

        #region CommandDeleteDesigner

        private ICommand deleteDesignerCommand;
        public ICommand DeleteDesignerCommand
        {
            get
            {
                if (deleteDesignerCommand == null)
                {
                    deleteDesignerCommand = new ActionCommand(
                        param => DeleteDesignerCommandExecute(),
                        param => DeleteDesignerCommandCanExecute
                    );
                }
                return deleteDesignerCommand;
            }
        }

        /// <summary>
        /// The selection is captured before the question is shown. The designer removed is the one
        /// selected when the command started.
        /// </summary>
        void DeleteDesignerCommandExecute()
        {
            Designer item = CurrentDesigner;
            bool? res = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDesignerQuestion, MessageType.Question);
            if (res == true)
            {
                // manager deletes the designer first, then it is removed from the bound list. If
                // DeleteDesigner throws, the list keeps the item.
                manager.DeleteDesigner(item);
                Designers.Remove(item);
            }

        }

        /// <summary>
        /// A selection is needed in addition to CanEdit, so DeleteDesignerCommandExecute always
        /// gets a non-null item.
        /// </summary>
        bool DeleteDesignerCommandCanExecute => CanEdit && CurrentDesigner != null;
        #endregion

        #region CommandAddDesignPhase

        private ICommand addDesignPhaseCommand;
        public ICommand AddDesignPhaseCommand
        {
            get
            {
                if (addDesignPhaseCommand == null)
                {
                    addDesignPhaseCommand = new ActionCommand(
                        param => AddDesignPhaseCommandExecute(),
                        param => AddDesignPhaseCommandCanExecute
                    );
                }
                return addDesignPhaseCommand;
            }
        }

        /// <summary>
        /// Takes a name and a symbol from a GetOptionViewModel dialog. Symbols are not checked
        /// here; duplicate symbols only show up when Validate runs.
        /// </summary>
        void AddDesignPhaseCommandExecute()
        {
            GetOptionViewModel vm = new GetOptionViewModel();
            bool? res = ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            if (res == true)
            {
                // manager creates the phase, and the returned object is appended, so the list
                // stays in step with manager.
                DesignPhase designPhase = manager.AddDesignPhase(vm.Name, vm.Symbol);
                DesignPhases.Add(designPhase);
            }
        }
        bool AddDesignPhaseCommandCanExecute => CanEdit;
        #endregion

        #region CommandDeleteDesignPhase

        private ICommand deleteDesignPhaseCommand;
        public ICommand DeleteDesignPhaseCommand
        {
            get
            {
                if (deleteDesignPhaseCommand == null)
                {
                    deleteDesignPhaseCommand = new ActionCommand(
                        param => DeleteDesignPhaseCommandExecute(),
                        param => DeleteDesignPhaseCommandCanExecute
                    );
                }
                return deleteDesignPhaseCommand;
            }
        }

        /// <summary>
        /// Captures the selection, asks for confirmation, then deletes through manager before
        /// removing the phase from the list.
        /// </summary>
        void DeleteDesignPhaseCommandExecute()
        {
            DesignPhase item = CurrentDesignPhase;
            bool? res = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDesignPhaseQuestion, MessageType.Question);
            if (res == true)
            {
                manager.DeleteDesignPhase(item);
                DesignPhases.Remove(item);
            }

        }

        /// <summary>
        /// Disabled when no phase is selected.
        /// </summary>
        bool DeleteDesignPhaseCommandCanExecute => CanEdit && CurrentDesignPhase != null;
        #endregion

        #region MoveDesignPhaseUpCommand

        private ICommand moveDesignPhaseUpCommand;
        public ICommand MoveDesignPhaseUpCommand
        {
            get
            {
                if (moveDesignPhaseUpCommand == null)
                {
                    moveDesignPhaseUpCommand = new ActionCommand(
                        param => moveDesignPhaseUpCommandExecute(),
                        param => moveDesignPhaseUpCommandCanExecute
                    );
                }
                return moveDesignPhaseUpCommand;
            }
        }
        /// <summary>
        /// Moves the selected phase one place up, then calls manager.SaveChanges at once. The
        /// reorder is saved by this command itself.
        /// </summary>
        void moveDesignPhaseUpCommandExecute()
        {
            DesignPhase selected = CurrentDesignPhase;
            // CurrentDesignPhase is still the item captured just above when OptionsHelper.MoveUp
            // receives it.
            OptionsHelper.MoveUp(CurrentDesignPhase, DesignPhases);
            manager.SaveChanges();
            // If the bound list cleared or changed the selection while the item moved, this
            // restores it. If the selection is unchanged, the setter sees no difference and raises
            // nothing.
            CurrentDesignPhase = selected;
        }
        /// <summary>
        /// OptionsHelper.CanMoveUp decides whether the selected phase can move up at all, checked
        /// after the null check so it never receives a null item.
        /// </summary>
        bool moveDesignPhaseUpCommandCanExecute => CanEdit && CurrentDesignPhase != null && OptionsHelper.CanMoveUp(CurrentDesignPhase, DesignPhases);
        #endregion

        #region MoveDesignPhaseDownCommand

        private ICommand moveDesignPhaseDownCommand;
        public ICommand MoveDesignPhaseDownCommand
        {
            get
            {
                if (moveDesignPhaseDownCommand == null)
                {
                    moveDesignPhaseDownCommand = new ActionCommand(
                        param => moveDesignPhaseDownCommandExecute(),
                        param => moveDesignPhaseDownCommandCanExecute
                    );
                }
                return moveDesignPhaseDownCommand;
            }
        }
        /// <summary>
        /// Mirror of the move-up command: move down, save through manager, then restore the
        /// selection.
        /// </summary>
        void moveDesignPhaseDownCommandExecute()
        {
            DesignPhase selected = CurrentDesignPhase;
            OptionsHelper.MoveDown(CurrentDesignPhase, DesignPhases);
            manager.SaveChanges();
            CurrentDesignPhase = selected;
        }
        /// <summary>
        /// Both CanEdit and a selection are required, and OptionsHelper.CanMoveDown must allow the
        /// move.
        /// </summary>
        bool moveDesignPhaseDownCommandCanExecute => CanEdit && CurrentDesignPhase != null && OptionsHelper.CanMoveDown(CurrentDesignPhase, DesignPhases);
        #endregion

        #region SortDesignPhasesCommand

        private ICommand sortDesignPhasesCommand;
        public ICommand SortDesignPhasesCommand
        {
            get
            {
                if (sortDesignPhasesCommand == null)
                {
                    sortDesignPhasesCommand = new ActionCommand(
                        param => sortDesignPhasesCommandExecute(),
                        param => sortDesignPhasesCommandCanExecute
                    );
                }
                return sortDesignPhasesCommand;
            }
        }
        /// <summary>
        /// OptionsHelper.Sort reorders the whole phase list in place, then manager saves it and the
        /// earlier selection is set again.
        /// </summary>
        void sortDesignPhasesCommandExecute()
        {
            DesignPhase selected = CurrentDesignPhase;
            OptionsHelper.Sort(DesignPhases);
            manager.SaveChanges();
            CurrentDesignPhase = selected;
        }
        /// <summary>
        /// Needs more than one phase. With zero or one entry the command is disabled.
        /// </summary>
        bool sortDesignPhasesCommandCanExecute => CanEdit && DesignPhases.Count > 1;
        #endregion

        #region CommandAddDesignState

        private ICommand addDesignStateCommand;
        public ICommand AddDesignStateCommand
        {
            get
            {
                if (addDesignStateCommand == null)
                {
                    addDesignStateCommand = new ActionCommand(
                        param => AddDesignStateCommandExecute(),
                        param => AddDesignStateCommandCanExecute
                    );
                }
                return addDesignStateCommand;
            }
        }

        /// <summary>
        /// Same flow as adding a phase: dialog for name and symbol, then manager.AddDesignState,
        /// then the result is appended.
        /// </summary>
        void AddDesignStateCommandExecute()
        {
            GetOptionViewModel vm = new GetOptionViewModel();
            bool? res = ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            if (res == true)
            {
                DesignState designState = manager.AddDesignState(vm.Name, vm.Symbol);
                DesignStates.Add(designState);
            }
        }
        bool AddDesignStateCommandCanExecute => CanEdit;
        #endregion

        #region CommandDeleteDesignState

        private ICommand deleteDesignStateCommand;
        public ICommand DeleteDesignStateCommand
        {
            get
            {
                if (deleteDesignStateCommand == null)
                {
                    deleteDesignStateCommand = new ActionCommand(
                        param => DeleteDesignStateCommandExecute(),
                        param => DeleteDesignStateCommandCanExecute
                    );
                }
                return deleteDesignStateCommand;
            }
        }

        /// <summary>
        /// The selected state is captured before the question, deleted through manager, then
        /// removed from the bound list.
        /// </summary>
        void DeleteDesignStateCommandExecute()
        {
            DesignState item = CurrentDesignState;
            bool? res = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDesignStateQuestion, MessageType.Question);
            if (res == true)
            {
                manager.DeleteDesignState(item);
                DesignStates.Remove(item);
            }

        }

        bool DeleteDesignStateCommandCanExecute => CanEdit && CurrentDesignState != null;
        #endregion

        #region MoveDesignStateUpCommand

        private ICommand moveDesignStateUpCommand;
        public ICommand MoveDesignStateUpCommand
        {
            get
            {
                if (moveDesignStateUpCommand == null)
                {
                    moveDesignStateUpCommand = new ActionCommand(
                        param => moveDesignStateUpCommandExecute(),
                        param => moveDesignStateUpCommandCanExecute
                    );
                }
                return moveDesignStateUpCommand;
            }
        }
        /// <summary>
        /// Moves the state up, saves through manager, then puts back the selection captured first.
        /// </summary>
        void moveDesignStateUpCommandExecute()
        {
            DesignState selected = CurrentDesignState;
            OptionsHelper.MoveUp(CurrentDesignState, DesignStates);
            manager.SaveChanges();
            CurrentDesignState = selected;
        }
        bool moveDesignStateUpCommandCanExecute => CanEdit && CurrentDesignState != null && OptionsHelper.CanMoveUp(CurrentDesignState, DesignStates);
        #endregion

        #region MoveDesignStateDownCommand

        private ICommand moveDesignStateDownCommand;
        public ICommand MoveDesignStateDownCommand
        {
            get
            {
                if (moveDesignStateDownCommand == null)
                {
                    moveDesignStateDownCommand = new ActionCommand(
                        param => moveDesignStateDownCommandExecute(),
                        param => moveDesignStateDownCommandCanExecute
                    );
                }
                return moveDesignStateDownCommand;
            }
        }
        /// <summary>
        /// Moves the state down, saves, and restores the selection.
        /// </summary>
        void moveDesignStateDownCommandExecute()
        {
            DesignState selected = CurrentDesignState;
            OptionsHelper.MoveDown(CurrentDesignState, DesignStates);
            manager.SaveChanges();
            CurrentDesignState = selected;
        }
        bool moveDesignStateDownCommandCanExecute => CanEdit && CurrentDesignState != null && OptionsHelper.CanMoveDown(CurrentDesignState, DesignStates);
        #endregion

        #region SortDesignstatesCommand

        private ICommand sortDesignStatesCommand;
        public ICommand SortDesignStatesCommand
        {
            get
            {
                if (sortDesignStatesCommand == null)
                {
                    sortDesignStatesCommand = new ActionCommand(
                        param => sortDesignStatesCommandExecute(),
                        param => sortDesignStatesCommandCanExecute
                    );
                }
                return sortDesignStatesCommand;
            }
        }
        /// <summary>
        /// Sorts all states with OptionsHelper.Sort and saves through manager.
        /// </summary>
        void sortDesignStatesCommandExecute()
        {
            DesignState selected = CurrentDesignState;
            OptionsHelper.Sort(DesignStates);
            manager.SaveChanges();
            CurrentDesignState = selected;
        }
        /// <summary>
        /// Disabled while the list has fewer than two states.
        /// </summary>
        bool sortDesignStatesCommandCanExecute => CanEdit && DesignStates.Count > 1;
        #endregion

        #region CommandAddDrawingKind

        private ICommand addDrawingKindCommand;
        public ICommand AddDrawingKindCommand
        {
            get
            {
                if (addDrawingKindCommand == null)
                {
                    addDrawingKindCommand = new ActionCommand(
                        param => AddDrawingKindCommandExecute(),
                        param => AddDrawingKindCommandCanExecute
                    );
                }
                return addDrawingKindCommand;
            }
        }

        /// <summary>
        /// Adds a drawing kind from the name and symbol given in the dialog. Duplicate symbols are
        /// left for Validate.
        /// </summary>
        void AddDrawingKindCommandExecute()
        {
            GetOptionViewModel vm = new GetOptionViewModel();
            bool? res = ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            if (res == true)
            {
                DrawingKind kind = manager.AddDrawingKind(vm.Name, vm.Symbol);
                DrawingKinds.Add(kind);
            }
        }
        bool AddDrawingKindCommandCanExecute => CanEdit;
        #endregion

        #region CommandDeleteDrawingKind

        private ICommand deleteDrawingKindCommand;
        public ICommand DeleteDrawingKindCommand
        {
            get
            {
                if (deleteDrawingKindCommand == null)
                {
                    deleteDrawingKindCommand = new ActionCommand(
                        param => DeleteDrawingKindCommandExecute(),
                        param => DeleteDrawingKindCommandCanExecute
                    );
                }
                return deleteDrawingKindCommand;
            }
        }

        /// <summary>
        /// Deletes the captured drawing kind after a yes, first in manager and then in the list.
        /// </summary>
        void DeleteDrawingKindCommandExecute()
        {
            DrawingKind item = CurrentDrawingKind;
            bool? res = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDrawingKindQuestion, MessageType.Question);
            if (res == true)
            {
                manager.DeleteDrawingKind(item);
                DrawingKinds.Remove(item);
            }

        }

        bool DeleteDrawingKindCommandCanExecute => CanEdit && CurrentDrawingKind != null;
        #endregion

        #region MoveDrawingKindUpCommand

        private ICommand moveDrawingKindUpCommand;
        public ICommand MoveDrawingKindUpCommand
        {
            get
            {
                if (moveDrawingKindUpCommand == null)
                {
                    moveDrawingKindUpCommand = new ActionCommand(
                        param => moveDrawingKindUpCommandExecute(),
                        param => moveDrawingKindUpCommandCanExecute
                    );
                }
                return moveDrawingKindUpCommand;
            }
        }
        /// <summary>
        /// Reorders one step up, saves, and restores the selection.
        /// </summary>
        void moveDrawingKindUpCommandExecute()
        {
            DrawingKind selected = CurrentDrawingKind;
            OptionsHelper.MoveUp(CurrentDrawingKind, DrawingKinds);
            manager.SaveChanges();
            CurrentDrawingKind = selected;
        }
        bool moveDrawingKindUpCommandCanExecute => CanEdit && CurrentDrawingKind != null && OptionsHelper.CanMoveUp(CurrentDrawingKind, DrawingKinds);
        #endregion

        #region MoveDrawingKindDownCommand

        private ICommand moveDrawingKindDownCommand;
        public ICommand MoveDrawingKindDownCommand
        {
            get
            {
                if (moveDrawingKindDownCommand == null)
                {
                    moveDrawingKindDownCommand = new ActionCommand(
                        param => moveDrawingKindDownCommandExecute(),
                        param => moveDrawingKindDownCommandCanExecute
                    );
                }
                return moveDrawingKindDownCommand;
            }
        }
        /// <summary>
        /// Reorders one step down, saves, and restores the selection.
        /// </summary>
        void moveDrawingKindDownCommandExecute()
        {
            DrawingKind selected = CurrentDrawingKind;
            OptionsHelper.MoveDown(CurrentDrawingKind, DrawingKinds);
            manager.SaveChanges();
            CurrentDrawingKind = selected;
        }
        bool moveDrawingKindDownCommandCanExecute => CanEdit && CurrentDrawingKind != null && OptionsHelper.CanMoveDown(CurrentDrawingKind, DrawingKinds);
        #endregion

        #region SortDrawingKindsCommand

        private ICommand sortDrawingKindsCommand;
        public ICommand SortDrawingKindsCommand
        {
            get
            {
                if (sortDrawingKindsCommand == null)
                {
                    sortDrawingKindsCommand = new ActionCommand(
                        param => sortDrawingKindsCommandExecute(),
                        param => sortDrawingKindsCommandCanExecute
                    );
                }
                return sortDrawingKindsCommand;
            }
        }
        /// <summary>
        /// Sorts the drawing kinds, saves, and restores the selection.
        /// </summary>
        void sortDrawingKindsCommandExecute()
        {
            DrawingKind selected = CurrentDrawingKind;
            OptionsHelper.Sort(DrawingKinds);
            manager.SaveChanges();
            CurrentDrawingKind = selected;
        }
        bool sortDrawingKindsCommandCanExecute => CanEdit && DrawingKinds.Count > 1;
        #endregion

        #region CommandAddDrawingType

        private ICommand addDrawingTypeCommand;
        public ICommand AddDrawingTypeCommand
        {
            get
            {
                if (addDrawingTypeCommand == null)
                {
                    addDrawingTypeCommand = new ActionCommand(
                        param => AddDrawingTypeCommandExecute(),
                        param => AddDrawingTypeCommandCanExecute
                    );
                }
                return addDrawingTypeCommand;
            }
        }

        /// <summary>
        /// Adds a drawing type through manager and appends what it returns.
        /// </summary>
        void AddDrawingTypeCommandExecute()
        {
            GetOptionViewModel vm = new GetOptionViewModel();
            bool? res = ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            if (res == true)
            {
                DrawingType type = manager.AddDrawingType(vm.Name, vm.Symbol);
                DrawingTypes.Add(type);
            }
        }
        bool AddDrawingTypeCommandCanExecute => CanEdit;
        #endregion

        #region CommandDeleteDrawingType

        private ICommand deleteDrawingTypeCommand;
        public ICommand DeleteDrawingTypeCommand
        {
            get
            {
                if (deleteDrawingTypeCommand == null)
                {
                    deleteDrawingTypeCommand = new ActionCommand(
                        param => DeleteDrawingTypeCommandExecute(),
                        param => DeleteDrawingTypeCommandCanExecute
                    );
                }
                return deleteDrawingTypeCommand;
            }
        }

        /// <summary>
        /// Confirms, then deletes the captured type through manager and removes it from the list.
        /// </summary>
        void DeleteDrawingTypeCommandExecute()
        {
            DrawingType item = CurrentDrawingType;
            bool? res = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDrawingTypeQuestion, MessageType.Question);
            if (res == true)
            {
                manager.DeleteDrawingType(item);
                DrawingTypes.Remove(item);
            }

        }

        bool DeleteDrawingTypeCommandCanExecute => CanEdit && CurrentDrawingType != null;
        #endregion

        #region MoveDrawingTypeUpCommand

        private ICommand moveDrawingTypeUpCommand;
        public ICommand MoveDrawingTypeUpCommand
        {
            get
            {
                if (moveDrawingTypeUpCommand == null)
                {
                    moveDrawingTypeUpCommand = new ActionCommand(
                        param => moveDrawingTypeUpCommandExecute(),
                        param => moveDrawingTypeUpCommandCanExecute
                    );
                }
                return moveDrawingTypeUpCommand;
            }
        }
        /// <summary>
        /// Moves the selected type up, saves through manager, and restores the selection.
        /// </summary>
        void moveDrawingTypeUpCommandExecute()
        {
            DrawingType selected = CurrentDrawingType;
            OptionsHelper.MoveUp(CurrentDrawingType, DrawingTypes);
            manager.SaveChanges();
            CurrentDrawingType = selected;
        }
        bool moveDrawingTypeUpCommandCanExecute => CanEdit && CurrentDrawingType != null && OptionsHelper.CanMoveUp(CurrentDrawingType, DrawingTypes);
        #endregion

        #region MoveDrawingTypeDownCommand

        private ICommand moveDrawingTypeDownCommand;
        public ICommand MoveDrawingTypeDownCommand
        {
            get
            {
                if (moveDrawingTypeDownCommand == null)
                {
                    moveDrawingTypeDownCommand = new ActionCommand(
                        param => moveDrawingTypeDownCommandExecute(),
                        param => moveDrawingTypeDownCommandCanExecute
                    );
                }
                return moveDrawingTypeDownCommand;
            }
        }
        /// <summary>
        /// Moves the selected type down, saves through manager, and restores the selection.
        /// </summary>
        void moveDrawingTypeDownCommandExecute()
        {
            DrawingType selected = CurrentDrawingType;
            OptionsHelper.MoveDown(CurrentDrawingType, DrawingTypes);
            manager.SaveChanges();
            CurrentDrawingType = selected;
        }
        bool moveDrawingTypeDownCommandCanExecute => CanEdit && CurrentDrawingType != null && OptionsHelper.CanMoveDown(CurrentDrawingType, DrawingTypes);
        #endregion

        #region SortDrawingTypesCommand

        private ICommand sortDrawingTypesCommand;
        public ICommand SortDrawingTypesCommand
        {
            get
            {
                if (sortDrawingTypesCommand == null)
                {
                    sortDrawingTypesCommand = new ActionCommand(
                        param => sortDrawingTypesCommandExecute(),
                        param => sortDrawingTypesCommandCanExecute
                    );
                }
                return sortDrawingTypesCommand;
            }
        }
        /// <summary>
        /// Sorts drawing types. The command is enabled only with more than one entry.
        /// </summary>
        void sortDrawingTypesCommandExecute()
        {
            DrawingType selected = CurrentDrawingType;
            OptionsHelper.Sort(DrawingTypes);
            manager.SaveChanges();
            CurrentDrawingType = selected;
        }
        bool sortDrawingTypesCommandCanExecute => CanEdit && DrawingTypes.Count > 1;
        #endregion

        #region CommandAddCustomAttribute

        private ICommand addCustomAttributeCommand;
        public ICommand AddCustomAttributeCommand
        {
            get
            {
                if (addCustomAttributeCommand == null)
                {
                    addCustomAttributeCommand = new ActionCommand(
                        param => addCustomAttributeCommandExecute(),
                        param => addCustomAttributeCommandCanExecute
                    );
                }
                return addCustomAttributeCommand;
            }
        }

        /// <summary>
        /// Adds a custom attribute from the dialog's name and symbol. The attribute symbols are
        /// never checked by Validate.
        /// </summary>
        void addCustomAttributeCommandExecute()
        {
            GetOptionViewModel vm = new GetOptionViewModel();
            bool? res = ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            if (res == true)
            {
                DrawingCustomAttribute attr = manager.AddCustomAttribute(vm.Name, vm.Symbol);
                CustomAttributes.Add(attr);
            }
        }
        bool addCustomAttributeCommandCanExecute => CanEdit;
        #endregion

        #region CommandDeleteCustomAttribute

        private ICommand deleteCustomAttributeCommand;
        public ICommand DeleteCustomAttributeCommand
        {
            get
            {
                if (deleteCustomAttributeCommand == null)
                {
                    deleteCustomAttributeCommand = new ActionCommand(
                        param => deleteCustomAttributeCommandExecute(),
                        param => deleteCustomAttributeCommandCanExecute
                    );
                }
                return deleteCustomAttributeCommand;
            }
        }

        /// <summary>
        /// The captured attribute is deleted through manager after a yes and then removed from the
        /// list.
        /// </summary>
        void deleteCustomAttributeCommandExecute()
        {
            DrawingCustomAttribute item = CurrentCustomAttribute;
            bool? res = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDrawingCustomAttributeQuestion, MessageType.Question);
            if (res == true)
            {
                manager.DeleteCustomAttribute(item);
                CustomAttributes.Remove(item);
            }

        }

        bool deleteCustomAttributeCommandCanExecute => CanEdit && CurrentCustomAttribute != null;
        #endregion

        #region MoveCustomAttributeUpCommand

        private ICommand moveCustomAttributeUpCommand;
        public ICommand MoveCustomAttributeUpCommand
        {
            get
            {
                if (moveCustomAttributeUpCommand == null)
                {
                    moveCustomAttributeUpCommand = new ActionCommand(
                        param => moveCustomAttributeUpCommandExecute(),
                        param => moveCustomAttributeUpCommandCanExecute
                    );
                }
                return moveCustomAttributeUpCommand;
            }
        }
        /// <summary>
        /// Moves the attribute up, saves, and restores the selection.
        /// </summary>
        void moveCustomAttributeUpCommandExecute()
        {
            DrawingCustomAttribute selected = CurrentCustomAttribute;
            OptionsHelper.MoveUp(CurrentCustomAttribute, CustomAttributes);
            manager.SaveChanges();
            CurrentCustomAttribute = selected;
        }
        bool moveCustomAttributeUpCommandCanExecute => CanEdit && CurrentCustomAttribute != null && OptionsHelper.CanMoveUp(CurrentCustomAttribute, CustomAttributes);
        #endregion

        #region MoveCustomAttributeDownCommand

        private ICommand moveCustomAttributeDownCommand;
        public ICommand MoveCustomAttributeDownCommand
        {
            get
            {
                if (moveCustomAttributeDownCommand == null)
                {
                    moveCustomAttributeDownCommand = new ActionCommand(
                        param => moveCustomAttributeDownCommandExecute(),
                        param => moveCustomAttributeDownCommandCanExecute
                    );
                }
                return moveCustomAttributeDownCommand;
            }
        }
        /// <summary>
        /// Moves the attribute down, saves, and restores the selection.
        /// </summary>
        void moveCustomAttributeDownCommandExecute()
        {
            DrawingCustomAttribute selected = CurrentCustomAttribute;
            OptionsHelper.MoveDown(CurrentCustomAttribute, CustomAttributes);
            manager.SaveChanges();
            CurrentCustomAttribute = selected;
        }
        bool moveCustomAttributeDownCommandCanExecute => CanEdit && CurrentCustomAttribute != null && OptionsHelper.CanMoveDown(CurrentCustomAttribute, CustomAttributes);
        #endregion

        #region SortCustomAttributesCommand

        private ICommand sortCustomAttributesCommand;
        public ICommand SortCustomAttributesCommand
        {
            get
            {
                if (sortCustomAttributesCommand == null)
                {
                    sortCustomAttributesCommand = new ActionCommand(
                        param => sortCustomAttributesCommandExecute(),
                        param => sortCustomAttributesCommandCanExecute
                    );
                }
                return sortCustomAttributesCommand;
            }
        }
        /// <summary>
        /// Sorts custom attributes, saves, and restores the selection.
        /// </summary>
        void sortCustomAttributesCommandExecute()
        {
            DrawingCustomAttribute selected = CurrentCustomAttribute;
            OptionsHelper.Sort(CustomAttributes);
            manager.SaveChanges();
            CurrentCustomAttribute = selected;
        }
        bool sortCustomAttributesCommandCanExecute => CanEdit && CustomAttributes.Count > 1;
        #endregion

        /// <summary>
        /// Checks if the options are ok
        /// </summary>
        public bool Validate()
        {
            // check designers
            if (Designers.Count != Designers.Select(x => x.Symbol).Distinct().Count())
            {
                // For each list, the item count is compared with the count of distinct symbols.
                // For example, symbols A, B, A give 3 against 2, which fails. A null symbol counts
                // as one distinct value, so two nulls also fail. The first failing list shows its
                // error and returns false, and later lists are not checked.
                UserNotificationService.Instance.Notify(ResX.CMS.MessageDesignerSymbolsNotUniqueError, MessageType.Error);
                return false;
            }
            // check design phases
            if (DesignPhases.Count != DesignPhases.Select(x => x.Symbol).Distinct().Count())
            {
                // Same count-against-distinct test for design phase symbols.
                UserNotificationService.Instance.Notify(ResX.CMS.MessageDesignPhaseSymbolsNotUniqueError, MessageType.Error);
                return false;
            }
            // check design states
            if (DesignStates.Count != DesignStates.Select(x => x.Symbol).Distinct().Count())
            {
                // Same test for design state symbols.
                UserNotificationService.Instance.Notify(ResX.CMS.MessageDesignStateSymbolsNotUniqueError, MessageType.Error);
                return false;
            }
            // check drawing types
            if (DrawingTypes.Count != DrawingTypes.Select(x => x.Symbol).Distinct().Count())
            {
                // Same test for drawing type symbols.
                UserNotificationService.Instance.Notify(ResX.CMS.MessageDrawingTypeSymbolsNotUniqueError, MessageType.Error);
                return false;
            }
            // check drawing kind
            if (DrawingKinds.Count != DrawingKinds.Select(x => x.Symbol).Distinct().Count())
            {
                // Drawing kinds are the last of the option lists checked. Custom attributes are
                // not checked.
                UserNotificationService.Instance.Notify(ResX.CMS.MessageDrawingKindSymbolsNotUniqueError, MessageType.Error);
                return false;
            }
            // check wbs
            if (WBSItems.Where(x => x.Symbol != null).Count() != WBSItems.Where(x => x.Symbol != null).Select(x => x.Symbol).Distinct().Count())
            {
                // This first check ignores null symbols, so only repeated non-null symbols block
                // with an error.
                UserNotificationService.Instance.Notify(ResX.CMS.MessageWBSSymbolsNotUniqueError, MessageType.Error);
                return false;
            }
            else if (WBSItems.Count != WBSItems.Select(x => x.Symbol).Distinct().Count())
            {
                // Reached only when the non-null symbols are unique but the full count still
                // differs, which means two or more items have null symbols. For example, "1",
                // null, null give 1 against 1 first, then 3 against 2. The message is only a
                // warning, and the method still returns true.
                UserNotificationService.Instance.Notify(ResX.CMS.MessageWBSSymbolsNotUniqueError, MessageType.Warning);
            }
            // True when no list failed; a WBS warning does not change the result.
            return true;
        }
    }
}
