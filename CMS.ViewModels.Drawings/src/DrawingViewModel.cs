using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.Drawings;
using CMS.Model;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Drawings
{
    /// <summary>
    /// View model for one drawing of the current project: its data and options, and its versions,
    /// which open in the version dialog. It saves through its own controller. Next and previous
    /// work only when a list of filtered drawing IDs was passed in.
    /// </summary>
    public class DrawingViewModel : DBViewModelBase<CMSContext>
    {
        #region Fields

        private readonly List<int> filteredItemIDs;
        private Drawing currentDrawing;
        private DrawingVersion currentDrawingVersion;
        private ObservableCollection<DrawingVersion> drawingVersions;
        private List<Designer> designers;
        private List<DesignPhase> designPhases;
        private List<DesignState> designStates;
        private List<DrawingKind> drawingKinds;
        private List<DrawingType> drawingTypes;
        private List<DrawingCustomAttribute> customAttributes;
        private List<WBSItem> wbsItems;
        private bool enableNextPreviousButtons = true;

        #endregion

        #region ctor

        /// <summary>
        /// A new drawing with its first version, added to the controller and saved by SaveChanges.
        /// </summary>
        public DrawingViewModel() : this(null, null)
        {
        }

        /// <summary>
        /// The drawing with the given ID; filteredItemIDs are the drawings that next and previous
        /// step through, in their order.
        /// </summary>
        public DrawingViewModel(int id, List<int> filteredItemIDs) : this((int?)id, filteredItemIDs)
        {
        }

        private DrawingViewModel(int? id, List<int> filteredItemIDs)
            : base(new DrawingsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // The right is read once here, as in the other drawing view models.
            CanEdit = Manager.CanEdit();
            this.filteredItemIDs = filteredItemIDs;

            if (id.HasValue)
            {
                currentDrawing = LoadDrawing(id.Value);
            }
            else
            {
                currentDrawing = Manager.AddDrawing();
                Manager.AddDrawingVersion(currentDrawing);
            }

            AddDrawingVersionCommand = new ActionCommand(
                param => AddDrawingVersionCommandExecute(),
                param => AddDrawingVersionCommandCanExecute);

            EditDrawingVersionCommand = new ActionCommand(
                param => EditDrawingVersionCommandExecute(),
                param => EditDrawingVersionCommandCanExecute);

            GotoNextCommand = new ActionCommand(
                param => GotoNextCommandExecute(),
                param => GotoNextCommandCanExecute);

            GotoPreviousCommand = new ActionCommand(
                param => GotoPreviousCommandExecute(),
                param => GotoPreviousCommandCanExecute);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with the drawing's ID each time its changes are saved, also when next or
        /// previous saves before moving on.
        /// </summary>
        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        #endregion

        #region Properties

        protected DrawingsController Manager => manager as DrawingsController;

        public bool CanEdit { get; }

        public Drawing CurrentDrawing
        {
            get
            {
                return currentDrawing;
            }
            private set
            {
                if (currentDrawing != value)
                {
                    currentDrawing = value;
                    // The versions belong to the drawing, so they are built again for the new one.
                    drawingVersions = null;
                    CurrentDrawingVersion = null;
                    OnPropertyChanged(() => CurrentDrawing);
                    OnPropertyChanged(() => DrawingVersions);
                }
            }
        }

        /// <summary>
        /// The drawing's versions by ID, new ones last.
        /// </summary>
        public ObservableCollection<DrawingVersion> DrawingVersions
        {
            get
            {
                if (drawingVersions == null)
                {
                    drawingVersions = new ObservableCollection<DrawingVersion>(CurrentDrawing.Versions.OrderBy(x => x.ID == 0).ThenBy(x => x.ID));
                }
                return drawingVersions;
            }
        }

        /// <summary>
        /// Set by the window's versions grid.
        /// </summary>
        public DrawingVersion CurrentDrawingVersion
        {
            get
            {
                return currentDrawingVersion;
            }
            set
            {
                if (currentDrawingVersion != value)
                {
                    currentDrawingVersion = value;
                    OnPropertyChanged(() => CurrentDrawingVersion);
                }
            }
        }

        /// <summary>
        /// The window turns next and previous off while its fields don't validate.
        /// </summary>
        public bool EnableNextPreviousButtons
        {
            get
            {
                return enableNextPreviousButtons;
            }
            set
            {
                if (enableNextPreviousButtons != value)
                {
                    enableNextPreviousButtons = value;
                    OnPropertyChanged(() => EnableNextPreviousButtons);
                }
            }
        }

        /// <summary>
        /// The option lists are loaded once, on first read.
        /// </summary>
        public List<Designer> Designers => designers ?? (designers = Manager.GetDesigners());

        public List<DesignPhase> DesignPhases => designPhases ?? (designPhases = Manager.GetDesignPhases());

        public List<DesignState> DesignStates => designStates ?? (designStates = Manager.GetDesignStates());

        public List<DrawingKind> DrawingKinds => drawingKinds ?? (drawingKinds = Manager.GetDrawingKinds());

        public List<DrawingType> DrawingTypes => drawingTypes ?? (drawingTypes = Manager.GetDrawingTypes());

        public List<DrawingCustomAttribute> CustomAttributes => customAttributes ?? (customAttributes = Manager.GetCustomAttributes());

        public List<WBSItem> WBSItems => wbsItems ?? (wbsItems = Manager.GetAllWBSItems());

        #endregion

        #region Methods

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges()
        {
            if (Manager.HasChanges())
            {
                base.SaveChanges();
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentDrawing.ID));
            }
        }

        private Drawing LoadDrawing(int id)
        {
            var drawing = Manager.GetDrawing(id);
            Manager.LoadDrawingDetails(new List<Drawing>() { drawing });
            return drawing;
        }

        #endregion

        #region Commands

        public ICommand AddDrawingVersionCommand { get; }

        /// <summary>
        /// The new version becomes the current one and opens in the version dialog; a cancelled
        /// dialog deletes it again.
        /// </summary>
        private void AddDrawingVersionCommandExecute()
        {
            var version = Manager.AddDrawingVersion(CurrentDrawing);
            if (ShowDrawingVersion(version) == true)
            {
                DrawingVersions.Add(version);
                CurrentDrawingVersion = version;
            }
            else
            {
                Manager.DeleteDrawingVersion(version);
            }
        }

        private bool AddDrawingVersionCommandCanExecute => CanEdit && CurrentDrawing != null;

        public ICommand EditDrawingVersionCommand { get; }

        /// <summary>
        /// The version dialog edits the version itself; its changes are saved with the drawing.
        /// </summary>
        private void EditDrawingVersionCommandExecute()
        {
            ShowDrawingVersion(CurrentDrawingVersion);
        }

        private bool EditDrawingVersionCommandCanExecute => CurrentDrawingVersion != null;

        /// <summary>
        /// The version dialog works on this view model's controller, so it is not disposed here:
        /// disposing it would dispose the controller.
        /// </summary>
        private bool? ShowDrawingVersion(DrawingVersion version)
        {
            var viewModel = new DrawingVersionViewModel(version, Manager);
            return ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
        }

        public ICommand GotoNextCommand { get; }

        /// <summary>
        /// Saves the current drawing before moving on, so its edits are kept.
        /// </summary>
        private void GotoNextCommandExecute()
        {
            if (!EnableNextPreviousButtons)
            {
                return;
            }

            SaveChanges();
            CurrentDrawing = LoadDrawing(filteredItemIDs[filteredItemIDs.IndexOf(CurrentDrawing.ID) + 1]);
        }

        /// <summary>
        /// True while the drawing is in the list and not its last one.
        /// </summary>
        private bool GotoNextCommandCanExecute
        {
            get
            {
                if (filteredItemIDs == null || CurrentDrawing == null)
                {
                    return false;
                }
                var index = filteredItemIDs.IndexOf(CurrentDrawing.ID);
                return index >= 0 && index < filteredItemIDs.Count - 1;
            }
        }

        public ICommand GotoPreviousCommand { get; }

        private void GotoPreviousCommandExecute()
        {
            if (!EnableNextPreviousButtons)
            {
                return;
            }

            SaveChanges();
            CurrentDrawing = LoadDrawing(filteredItemIDs[filteredItemIDs.IndexOf(CurrentDrawing.ID) - 1]);
        }

        /// <summary>
        /// An ID missing from the list gives -1, which keeps this command disabled.
        /// </summary>
        private bool GotoPreviousCommandCanExecute => filteredItemIDs != null && CurrentDrawing != null && filteredItemIDs.IndexOf(CurrentDrawing.ID) > 0;

        #endregion
    }
}
