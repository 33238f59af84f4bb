/*
 * Drives a WPF screen that lists concrete placements, the delivery slips assigned to them and the
 * tests taken on those slips, as three lazily loaded collections whose WPF collection views add
 * sorting and filtering. Choosing a placement drops the cached slips and tests, and choosing a
 * slip drops the cached tests, so each list is reloaded through the controller held in manager for
 * the current choice. Add, edit, delete and split commands open modal dialogs, save, and then
 * patch the loaded lists instead of reloading everything. Filter settings flow into DoFilter,
 * which installs view predicates, clears the current placement and calls SetFilters to rebuild the
 * choice lists from the visible placements, with suspendFilter guarding against re-entry.
 */
using CMS.Controllers;
using CMS.Controllers.General;
using CMS.Controllers.Reports;
using CMS.Controllers.ConcreteReports;
using CMS.Infrastructure;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.ViewModels.Ribbon;
using CMS.WPF.Controls;
using CMS.WPF.Converters;
using ES.Tools.Core.MVVM;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace CMS.ViewModels.ConcreteReports
{
    /// <summary>
    /// The generic argument fixes the type of manager, the controller through which every load,
    /// delete and save below goes. Commands and filters work on the loaded entity objects, so a new
    /// controller from RefreshCommand means new objects.
    /// </summary>
    public class ConcreteReportsViewModel : ProjectViewModelBase<ConcreteReportsController>
    {
        /// <summary>
        /// A null field means "not loaded yet". The matching public getter fills it on its next
        /// call, so setting one of these fields to null is how the class forces a reload.
        /// </summary>
        private ObservableCollection<ConcretePlacement> concretePlacements;
        /// <summary>
        /// Selection collections are created once on first access and never replaced. This class
        /// only reads them (delete, print) and clears the placement one in DoFilter, so bindings
        /// can keep one instance.
        /// </summary>
        private ObservableCollection<ConcretePlacement> selectedConcretePlacements;
        private ConcretePlacement currentConcretePlacement;

        /// <summary>
        /// Dropped to null when the current placement changes, after a split and on refresh. The
        /// getter then reloads the slips for whatever CurrentConcretePlacement is at that moment,
        /// which may be null.
        /// </summary>
        private ObservableCollection<ConcreteDeliverySlip> deliverySlips;
        private ObservableCollection<ConcreteDeliverySlip> selectedDeliverySlips;
        private ConcreteDeliverySlip currentDeliverySlip;

        /// <summary>
        /// Dropped to null whenever the current placement or the current slip changes, because the
        /// getter loads tests for that pair.
        /// </summary>
        private ObservableCollection<ConcreteTest> concreteTests;
        private ObservableCollection<ConcreteTest> selectedConcreteTests;
        private ConcreteTest currentConcreteTest;

        private bool showFilterOptions;
        /// <summary>
        /// While true, DoFilter returns right after its base call. SetFilters, RemoveFilters and
        /// DoFilter itself each set it for the span of their work and clear it at the end.
        /// </summary>
        private bool suspendFilter;

        /// <summary>
        /// Filter criteria. PlacementFilter and DeliverySlipFilter read these fields each time a
        /// view evaluates its predicate, so a new value only shows after the views are filtered
        /// again.
        /// </summary>
        private string textFilter;
        private Company selectedFilterSupplier;
        private DateTime? dateFilterFrom;
        private DateTime? dateFilterTo;

        #region Constructor
        /// <summary>
        /// The controller is tied to the current project and user. This needs CurrentProjectID to
        /// be set, because .Value throws when it is null.
        /// </summary>
        public ConcreteReportsViewModel() : base(new ConcreteReportsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // The rights are read once here and kept for the life of this view model. CanEdit
            // gates add, delete, split and fast entry, while the edit commands only need a current
            // item.
            CanEdit = manager.CanEdit();
            CanPrint = manager.CanPrint();

            //placements
            AddPlacementCommand = new ActionCommand(param => AddPlacementCommandExecute(), param => AddPlacementCommandCanExecute);
            // Each command pairs an Execute method with a CanExecute member that is evaluated
            // whenever WPF queries the command. The test add command uses a method instead of a
            // property for this, with the same effect.
            DeletePlacementCommand = new ActionCommand(param => DeletePlacementCommandExecute(), param => DeletePlacementCommandCanExecute);
            EditPlacementCommand = new ActionCommand(param => EditPlacementCommandExecute(), param => EditPlacementCommandCanExecute);

            //deliveryslips
            AddDeliverySlipCommand = new ActionCommand(param => AddDeliverySlipCommandExecute(), param => AddDeliverySlipCommandCanExecute);
            DeleteDeliverySlipCommand = new ActionCommand(param => DeleteDeliverySlipCommandExecute(), param => DeleteDeliverySlipCommandCanExecute);
            EditDeliverySlipCommand = new ActionCommand(param => EditDeliverySlipCommandExecute(), param => EditDeliverySlipCommandCanExecute);
            DeliverySlipFastEntryCommand = new ActionCommand(param => DeliverySlipFastEntryCommandExecute(), param => DeliverySlipFastEntryCommandCanExecute);
            SplitDeliverySlipCommand = new ActionCommand(param => SplitDeliverySlipCommandExecute(), param => SplitDeliverySlipCommandCanExecute);

            //contests
            AddConcreteTestCommand = new ActionCommand(param => AddConcreteTestCommandExecute(), param => GetAddConcreteTestCommandCanExecute());
            DeleteConcreteTestCommand = new ActionCommand(param => DeleteConcreteTestCommandExecute(), param => DeleteConcreteTestCommandCanExecute);
            EditConcreteTestCommand = new ActionCommand(param => EditConcreteTestCommandExecute(), param => EditConcreteTestCommandCanExecute);

            // The register command is always enabled. The curing command's CanExecute is false, so
            // its ribbon button stays disabled and the empty execute method is never reached
            // through it.
            ConcreteRegisterCommand = new ActionCommand(param => ConcreteRegisterCommandExecute(), param => ConcreteRegisterCommandCanExecute);
            ConcreteCuringCommand = new ActionCommand(param => ConcreteCuringCommandExecute(), param => ConcreteCuringCommandCanExecute);

            RefreshCommand = new ActionCommand(param => RefreshCommandExecute(), param => RefreshCommandCanExecute);
            PrintCommand = new ActionCommand(param => PrintCommandExecute(), param => PrintCommandCanExecute);

            //filter
            FilterWBSItems = new ObservableCollection<WBSItem>();
            FilterWBSItems.AddSorting(new SortDescription());
            SelectedFilterWBSItems = new ObservableCollection<WBSItem>();
            // Every Selected list uses this one handler, so adding or removing any chosen value
            // runs DoFilter at once, unless suspendFilter is set.
            SelectedFilterWBSItems.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterConstructionElements = new ObservableCollection<string>();
            FilterConstructionElements.AddSorting(new SortDescription());
            SelectedFilterConstructionElements = new ObservableCollection<string>();
            SelectedFilterConstructionElements.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterMonitoringClasses = new ObservableCollection<string>();
            FilterMonitoringClasses.AddSorting(new SortDescription());
            SelectedFilterMonitoringClasses = new ObservableCollection<string>();
            SelectedFilterMonitoringClasses.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterPressureStrengthClasses = new ObservableCollection<string>();
            FilterPressureStrengthClasses.AddSorting(new SortDescription());
            SelectedFilterPressureStrengthClasses = new ObservableCollection<string>();
            SelectedFilterPressureStrengthClasses.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterConcreteTypes = new ObservableCollection<string>();
            FilterConcreteTypes.AddSorting(new SortDescription());
            SelectedFilterConcreteTypes = new ObservableCollection<string>();
            SelectedFilterConcreteTypes.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterConcreteCurings = new ObservableCollection<string>();
            FilterConcreteCurings.AddSorting(new SortDescription());
            SelectedFilterConcreteCurings = new ObservableCollection<string>();
            SelectedFilterConcreteCurings.CollectionChanged += SelectedFilter_CollectionChanged;

            // Suppliers are taken from all concretes, one entry per company, sorted by name.
            FilterSuppliers = manager.GetConcretes().Select(x => x.Company).Distinct().ToList();
            // FilterSuppliers is built only here. Refresh and filter changes leave it unchanged,
            // unlike the other choice lists that SetFilters rebuilds.
            FilterSuppliers.AddSorting(new SortDescription("Name", ListSortDirection.Ascending));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set only in the constructor. The private setter keeps bindings read-only.
        /// </summary>
        public bool CanEdit { get; private set; }
        public bool CanPrint { get; private set; }

        /// <summary>
        /// Bound to the ribbon toggle built in GetRibbonMainTabItems. A notification is raised only
        /// on an actual change.
        /// </summary>
        public bool ShowFilterOptions
        {
            get { return showFilterOptions; }
            set
            {
                if (showFilterOptions != value)
                {
                    showFilterOptions = value;
                    OnPropertyChanged(nameof(ShowFilterOptions));
                }
            }
        }

        #region Placements
        public ObservableCollection<ConcretePlacement> ConcretePlacements
        {
            get
            {
                // The query runs inside the getter. Any first read, whether from a binding,
                // QuantityTotal, a CanExecute member or DoFilter, starts the database load.
                if (concretePlacements == null)
                {
                    IsBusy = true;

                    // The list is loaded lazily on first access and shown newest first. IsBusy
                    // frames the load.
                    concretePlacements = new ObservableCollection<ConcretePlacement>(manager.GetConcretePlacements());
                    // If the view is not a CollectionView, the cast gives null and both the sort
                    // and the move to the first item are skipped, leaving the controller's order.
                    CollectionView cv = concretePlacements.GetView() as CollectionView;
                    if (cv != null)
                    {
                        cv.SortDescriptions.Add(new SortDescription("PlacementDate", ListSortDirection.Descending));
                        // The sort is added before the move, so the view's current item becomes
                        // the newest placement rather than the first one returned by the
                        // controller.
                        cv.MoveCurrentToFirst();
                    }

                    IsBusy = false;
                }

                return concretePlacements;
            }
        }

        public ConcretePlacement CurrentConcretePlacement
        {
            get { return currentConcretePlacement; }
            set
            {
                if (currentConcretePlacement != value)
                {
                    // Switching placements drops the cached slips and tests, so the next getter
                    // call reloads them for the new placement.
                    currentConcretePlacement = value;
                    deliverySlips = null;
                    concreteTests = null;
                    // The DeliverySlips and ConcreteTests notifications make bound grids read
                    // those getters again, and they reload because their fields were just nulled.
                    // Setting null, as DoFilter and the placement delete do, drops the caches too.
                    // CurrentDeliverySlip itself is left as it was.
                    OnPropertyChanged(() => CurrentConcretePlacement);
                    OnPropertyChanged(() => DeliverySlips);
                    OnPropertyChanged(() => ConcreteTests);
                }
            }
        }

        /// <summary>
        /// Returns the same instance on every call. DeletePlacementCommandExecute and
        /// PrintCommandExecute read it, and DoFilter clears it.
        /// </summary>
        public ObservableCollection<ConcretePlacement> SelectedConcretePlacements
        {
            get
            {
                if (selectedConcretePlacements == null)
                {
                    selectedConcretePlacements = new ObservableCollection<ConcretePlacement>();
                }

                return selectedConcretePlacements;
            }
        }
        #endregion

        #region DeliverySlips
        public ObservableCollection<ConcreteDeliverySlip> DeliverySlips
        {
            get
            {
                if (deliverySlips == null)
                {
                    IsBusy = true;

                    // The slips are loaded for the current placement. When no placement is set,
                    // the query depends on the controller's handling of null.
                    deliverySlips = new ObservableCollection<ConcreteDeliverySlip>(manager.GetDeliverySlips(CurrentConcretePlacement));
                    CollectionView cv = deliverySlips.GetView() as CollectionView;
                    if (cv != null)
                    {
                        // Slips are shown newest delivery first, and the view's current item moves
                        // to that slip.
                        cv.SortDescriptions.Add(new SortDescription("DeliveryDate", ListSortDirection.Descending));
                        cv.MoveCurrentToFirst();
                    }

                    // Each slip is watched so that an edit to its quantity raises QuantityTotal.
                    // Removed slips are unhooked in the CollectionChanged handler.
                    foreach (ConcreteDeliverySlip dslip in deliverySlips)
                    {
                        dslip.PropertyChanged += DeliverySlip_PropertyChanged;
                    }

                    // This handler belongs to this collection instance only. Adds from the add and
                    // fast-entry commands and removes from the delete command all pass through it,
                    // so the total stays in step with those edits.
                    deliverySlips.CollectionChanged += (sender, args) =>
                    {
                        if (args.OldItems != null)
                        {
                            foreach (ConcreteDeliverySlip dslip in args.OldItems)
                            {
                                dslip.PropertyChanged -= DeliverySlip_PropertyChanged;
                            }
                        }

                        if (args.NewItems != null)
                        {
                            foreach (ConcreteDeliverySlip dslip in args.NewItems)
                            {
                                dslip.PropertyChanged += DeliverySlip_PropertyChanged;
                            }
                        }

                        OnPropertyChanged("QuantityTotal");
                    };

                    // Raised once after loading because a new set of slips can give a different
                    // total even if no slip changes later.
                    OnPropertyChanged("QuantityTotal");

                    IsBusy = false;
                }

                return deliverySlips;
            }
        }

        /// <summary>
        /// Only a change to DeliverySlipQuantity affects the total. Every other property change on
        /// a slip is ignored here.
        /// </summary>
        private void DeliverySlip_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DeliverySlipQuantity")
            {
                OnPropertyChanged("QuantityTotal");
            }
        }

        public ConcreteDeliverySlip CurrentDeliverySlip
        {
            get { return currentDeliverySlip; }
            set
            {
                if (currentDeliverySlip != value)
                {
                    currentDeliverySlip = value;
                    // Tests depend on both the current placement and the current slip, so the
                    // cache is reset on either change.
                    concreteTests = null;
                    OnPropertyChanged(() => CurrentDeliverySlip);
                    OnPropertyChanged(() => ConcreteTests);
                    // QuantityTotal is raised together with the tests, so bound totals update
                    // whenever the slip selection moves.
                    OnPropertyChanged("QuantityTotal");
                }
            }
        }

        public ObservableCollection<ConcreteDeliverySlip> SelectedDeliverySlips
        {
            get
            {
                if (selectedDeliverySlips == null)
                {
                    selectedDeliverySlips = new ObservableCollection<ConcreteDeliverySlip>();
                }

                return selectedDeliverySlips;
            }
        }

        public double QuantityTotal
        {
            get
            {
                // The total is recomputed on every read from each placement's own slip links, not
                // from the DeliverySlips collection, so the slip filter has no effect on it.
                // Example: one placement linked to an 8 m³ slip at 1.0 and a 10 m³ slip at 0.5
                // gives 8 + 5 = 13 m³.
                double qtotal = 0;
                List<ConcretePlacement> placements = new List<ConcretePlacement>();

                if (CurrentConcretePlacement != null)
                {
                    placements.Add(CurrentConcretePlacement);
                }
                else
                {
                    // With no placement selected, the total covers every placement that is visible
                    // through the view's filter, not the whole collection.
                    CollectionView cv = ConcretePlacements.GetView();
                    if (cv != null)
                    {
                        placements.AddRange(cv.Cast<ConcretePlacement>());
                    }
                    else
                    {
                        // Without a view there is no filter, so the full collection is the set of
                        // visible placements.
                        placements.AddRange(ConcretePlacements);
                    }
                }

                // The work grows with placements times linked slips on each read. Nothing here
                // caches the sum.
                foreach (ConcretePlacement placement in placements)
                {
                    //concrete is propably delivered in parts
                    foreach (ConcretePlacementDeliverySlip dslip in placement.DeliverySlips)
                    {
                        // Percent is a fraction from 0 to 1, set by the split command as the
                        // entered percent divided by 100. For example, 0.4 × 8 m³ = 3.2 m³ of the
                        // slip is counted for this placement. A slip without a quantity adds 0.
                        qtotal += dslip.Percent * dslip.DeliverySlip.DeliverySlipQuantity.GetValueOrDefault();
                    }
                }

                return qtotal;
            }
        }
        #endregion

        #region ConcreteTests
        public ObservableCollection<ConcreteTest> ConcreteTests
        {
            get
            {
                if (concreteTests == null)
                {
                    IsBusy = true;

                    // Both the current placement and the current slip are passed, and either may
                    // be null at this point. What comes back in that case is up to the controller.
                    // No sort description is added, so the controller's order is kept.
                    concreteTests = new ObservableCollection<ConcreteTest>(manager.GetTests(CurrentConcretePlacement, CurrentDeliverySlip));
                    CollectionView cv = concreteTests.GetView() as CollectionView;
                    if (cv != null)
                    {
                        cv.MoveCurrentToFirst();
                    }

                    IsBusy = false;
                }

                return concreteTests;
            }
        }

        /// <summary>
        /// Changing the current test touches no cache, because nothing is loaded per test.
        /// </summary>
        public ConcreteTest CurrentConcreteTest
        {
            get { return currentConcreteTest; }
            set
            {
                if (currentConcreteTest != value)
                {
                    currentConcreteTest = value;
                    OnPropertyChanged(() => CurrentConcreteTest);
                }
            }
        }

        public ObservableCollection<ConcreteTest> SelectedConcreteTests
        {
            get
            {
                if (selectedConcreteTests == null)
                {
                    selectedConcreteTests = new ObservableCollection<ConcreteTest>();
                }

                return selectedConcreteTests;
            }
        }
        #endregion

        #region Common
        /// <summary>
        /// Identifies this screen to the base class and is passed to ReportsViewModel when
        /// printing.
        /// </summary>
        public override ModuleType Module
        {
            get { return ModuleType.ConcreteReports; }
        }
        #endregion
        #endregion

        #region Commands

        #region Placements
        public ICommand AddPlacementCommand { get; }
        private void AddPlacementCommandExecute()
        {
            // The dialog's view model is disposed by the using block whether the dialog was
            // confirmed or not.
            using (PlacementViewModel viewmodel = new PlacementViewModel())
            {
                // ShowDialog returns a nullable bool, and only an explicit true counts as
                // confirmation. Closing the window is treated like cancel.
                if (ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog() == true)
                {
                    viewmodel.SaveChanges();

                    //reload from db to reset the placement and load the details for saving modifications
                    ConcretePlacement newPlacement = manager.GetConcretePlacement(viewmodel.CurrentConcretePlacement.ID);
                    manager.LoadConcretePlacementDetails(new List<ConcretePlacement>() { newPlacement });

                    // Adding to the loaded collection makes the placement show up in the view.
                    // Making it current drops the slip and test caches, so its empty slip list
                    // loads next.
                    ConcretePlacements.Add(newPlacement);
                    CurrentConcretePlacement = newPlacement;
                }
            }
            // Runs after a cancel too. It rebuilds only those choice lists that have no selection,
            // so the new placement's values appear only in those.
            SetFilters();
        }
        private bool AddPlacementCommandCanExecute
        {
            get { return CanEdit; }
        }

        public ICommand DeletePlacementCommand { get; }
        private void DeletePlacementCommandExecute()
        {
            // Only an explicit yes answer proceeds. Any other result leaves data and filters
            // untouched.
            if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeleteConcretePlacementsQuestion, MessageType.YesNo) == true)
            {
                // The selection is copied first because removing placements can change
                // SelectedConcretePlacements during the loop. Each placement is saved on its own,
                // and it only leaves the grid when its save succeeds.
                foreach (ConcretePlacement placement in SelectedConcretePlacements.ToList())
                {
                    // The current placement is cleared on every pass, so the slip and test caches
                    // are dropped before the placement is deleted.
                    CurrentConcretePlacement = null;
                    manager.DeleteConcretePlacement(placement);

                    // When a save fails, the placement stays in the grid and the loop goes on with
                    // the next selected one.
                    if (manager.SaveChanges())
                    {
                        ConcretePlacements.Remove(placement);
                    }
                }
                SetFilters();
            }
        }
        /// <summary>
        /// The command is enabled by the current placement, but the loop works on
        /// SelectedConcretePlacements. An empty selection therefore deletes nothing.
        /// </summary>
        private bool DeletePlacementCommandCanExecute
        {
            get { return CanEdit && CurrentConcretePlacement != null; }
        }

        public ICommand EditPlacementCommand { get; }
        private void EditPlacementCommandExecute()
        {
            CollectionView cv = ConcretePlacements.GetView();
            // Editing gets the IDs of the visible placements in view order, so the dialog can step
            // through them. Each item saved there is refreshed in this list.
            List<ConcretePlacement> placements = cv.Cast<ConcretePlacement>().ToList();

            // The dialog opens on the current placement and receives the visible IDs in view
            // order, so stepping next and back follows the grid.
            using (PlacementViewModel viewmodel = new PlacementViewModel(CurrentConcretePlacement.ID, placements.ConvertAll(x => x.ID)))
            {
                // e.Item is compared with ID, so it carries the saved placement's ID. Saves for
                // IDs not in the loaded list are ignored. The refresh goes through this manager
                // because the dialog saves through its own view model.
                viewmodel.ItemSaved += (sender, e) =>
                {
                    ConcretePlacement cp = ConcretePlacements.FirstOrDefault(x => x.ID == e.Item);
                    if (cp != null)
                    {
                        manager.RefreshConcretePlacement(cp);
                        manager.LoadConcretePlacementDetails(new List<ConcretePlacement>() { cp });
                    }
                };

                if (ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog() == true)
                {
                    viewmodel.SaveChanges();
                }
                // Refreshes the view after a cancel too, since ItemSaved may already have saved
                // some items. Changed values can re-sort rows or move them out of the filter.
                cv.Refresh();
            }
            SetFilters();
        }
        private bool EditPlacementCommandCanExecute
        {
            get { return CurrentConcretePlacement != null; }
        }
        #endregion

        #region DeliverySlips
        public ICommand AddDeliverySlipCommand { get; }
        private void AddDeliverySlipCommandExecute()
        {
            // CanExecute guarantees a current placement, so its ID is available for the new slip's
            // assignment.
            using (DeliverySlipViewModel viewmodel = new DeliverySlipViewModel(CurrentConcretePlacement.ID))
            {
                if (ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog() == true)
                {
                    viewmodel.SaveChanges();

                    //reload from db to reset the deliveryslip and load the details for saving modifications
                    ConcreteDeliverySlip newDeliverySlip = manager.GetDeliverySlip(viewmodel.CurrentDeliverySlip.ID);
                    manager.LoadDeliverySlipDetails(new List<ConcreteDeliverySlip>() { newDeliverySlip });

                    // Adding the slip fires the collection handler, which hooks its quantity
                    // changes and raises QuantityTotal. Making it current drops the test cache.
                    DeliverySlips.Add(newDeliverySlip);
                    CurrentDeliverySlip = newDeliverySlip;
                }
            }
            SetFilters();
        }
        private bool AddDeliverySlipCommandCanExecute
        {
            get { return CanEdit && CurrentConcretePlacement != null; }
        }

        public ICommand DeleteDeliverySlipCommand { get; }
        private void DeleteDeliverySlipCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeleteDeliverySlipQuestion, MessageType.YesNo) == true)
            {
                // The slip is kept in a local before the current slip is cleared. The setter drops
                // the tests, and everything after works on the local.
                ConcreteDeliverySlip deliverySlip = CurrentDeliverySlip;
                CurrentDeliverySlip = null;

                // With a placement selected, the slip is only unassigned from it. Without one, the
                // slip is deleted outright.
                if (CurrentConcretePlacement != null)
                {
                    //remove deliveryslip only from current placement
                    manager.RemoveDeliverySlipFromPlacement(CurrentConcretePlacement, deliverySlip);
                }
                else
                {
                    //remove deliveryslip completely from database
                    manager.DeleteDeliverySlip(deliverySlip);
                }

                // The slip leaves the list only after a successful save. Removing it unhooks its
                // PropertyChanged handler and raises QuantityTotal.
                if (manager.SaveChanges())
                {
                    DeliverySlips.Remove(deliverySlip);
                }
                SetFilters();

                //placements grid has to be refreshed in any case cause the assignment may have changed
                CollectionView cv = ConcretePlacements.GetView();
                if (cv != null)
                {
                    cv.Refresh();
                }
            }
        }
        private bool DeleteDeliverySlipCommandCanExecute
        {
            // A current slip is enough; the selected slips are not used by this command.
            get { return CanEdit && CurrentDeliverySlip != null; }
        }

        public ICommand EditDeliverySlipCommand { get; }
        private void EditDeliverySlipCommandExecute()
        {
            // The slip dialog gets the visible slip IDs in view order, the same way the placement
            // edit does.
            CollectionView cv = DeliverySlips.GetView();
            List<ConcreteDeliverySlip> deliveryslips = cv.Cast<ConcreteDeliverySlip>().ToList();

            using (DeliverySlipViewModel viewmodel = new DeliverySlipViewModel(CurrentDeliverySlip.ID, deliveryslips.ConvertAll(x => x.ID)))
            {
                viewmodel.ItemSaved += (sender, e) =>
                {
                    // Saved slips are refreshed in this manager along with their details, so grid
                    // values match what the dialog wrote.
                    ConcreteDeliverySlip cds = DeliverySlips.FirstOrDefault(x => x.ID == e.Item);
                    if (cds != null)
                    {
                        manager.RefreshDeliverySlip(cds);
                        manager.LoadDeliverySlipDetails(new List<ConcreteDeliverySlip>() { cds });
                    }
                };

                if (ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog() == true)
                {
                    // The current placement is stored before saving and set again afterwards,
                    // because refreshing the placement view can change or clear the selection.
                    ConcretePlacement placement = CurrentConcretePlacement;
                    viewmodel.SaveChanges();

                    //Possible assignment has changed
                    CollectionView cv2 = ConcretePlacements.GetView();
                    if (cv2 != null)
                    {
                        cv2.Refresh();
                    }
                    CurrentConcretePlacement = placement;
                }
                // The slip view is refreshed whether or not the dialog was confirmed, since
                // ItemSaved may have run earlier.
                cv.Refresh();
            }
            SetFilters();
        }
        private bool EditDeliverySlipCommandCanExecute
        {
            // Unlike add and delete, this only needs a current slip. CanEdit is not checked here.
            get { return CurrentDeliverySlip != null; }
        }

        public ICommand DeliverySlipFastEntryCommand { get; }
        private void DeliverySlipFastEntryCommandExecute()
        {
            // The concrete type of the current slip, if there is one, is passed on as the default
            // for fast entry.
            Concrete concrete = !string.IsNullOrWhiteSpace(CurrentDeliverySlip?.ConcreteType) ? manager.GetConcrete(CurrentDeliverySlip.ConcreteType) : null;

            // The current slip may be null here. It and the looked-up concrete are handed to the
            // dialog as they are.
            DeliverySlipFastEntryViewModel viewmodel = new DeliverySlipFastEntryViewModel(CurrentDeliverySlip, concrete);
            // An empty item list is handled like a cancel, so nothing is added or saved.
            if (ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog() == true && viewmodel.Items.Count > 0)
            {
                // The new slips are attached to the current placement by the controller. They
                // reach the grid only after the save succeeds.
                List<ConcreteDeliverySlip> deliveryslips = manager.AddDeliverySlips(viewmodel.Items, CurrentConcretePlacement);
                if (manager.SaveChanges())
                {
                    // Each add goes through the collection handler, so every new slip raises
                    // QuantityTotal on its own.
                    deliveryslips.ForEach(x => DeliverySlips.Add(x));
                    // The last added slip becomes the current one. The Count check on line 568
                    // makes sure deliveryslips is not empty.
                    CurrentDeliverySlip = deliveryslips.Last();
                }
            }
        }
        private bool DeliverySlipFastEntryCommandCanExecute
        {
            get { return CanEdit && CurrentConcretePlacement != null; }
        }

        public ICommand SplitDeliverySlipCommand { get; }
        private void SplitDeliverySlipCommandExecute()
        {
            // The dialog gets the full loaded placement list, not just the filtered view, so a
            // slip can be shared with hidden placements.
            using (SplitDeliverySlipViewModel viewmodel = new SplitDeliverySlipViewModel(CurrentDeliverySlip, ConcretePlacements))
            {
                if (ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog() == true)
                {
                    //determine new assignment between current deliveryslip and concreteplacements
                    IEnumerable<PlacementSplitModel> assignments = viewmodel.Placements.Where(x => x.Percent > 0);

                    //remove current assigned placements no more selected
                    foreach (ConcretePlacement placement in CurrentDeliverySlip.Placements.Select(x => x.Placement))
                    {
                        // assignments is a deferred query that is evaluated again on each Any. A
                        // placement whose Percent is 0 or less in the dialog counts as unselected
                        // and is unassigned from the slip here.
                        if (!assignments.Any(x => x.Placement == placement))
                        {
                            manager.RemoveDeliverySlipFromPlacement(placement, CurrentDeliverySlip);
                        }
                    }

                    //adjust the assignments
                    foreach (PlacementSplitModel assignment in assignments)
                    {
                        // Existing links are matched by placement reference, so the dialog's
                        // Placement objects must be the same instances as the loaded ones.
                        ConcretePlacementDeliverySlip cpdslip = CurrentDeliverySlip.Placements.FirstOrDefault(x => x.Placement == assignment.Placement);

                        //add new assigned placements
                        if (cpdslip == null)
                        {
                            // A placement that had no link yet gets a new one from the controller,
                            // which then receives its percent below.
                            cpdslip = manager.AssignDeliverySlipToPlacement(assignment.Placement, CurrentDeliverySlip);
                        }

                        //set new percent
                        cpdslip.Percent = assignment.Percent / 100d; //%
                    }
                    // The percents are stored as entered. With 60 and 40, a 10 m³ slip counts 6 m³
                    // on one placement and 4 m³ on the other in QuantityTotal.
                    manager.SaveChanges();

                    // The slip list is rebuilt so that it reflects the new assignments.
                    deliverySlips = null; //force reloading of deliveryslips line
                    OnPropertyChanged("DeliverySlips");

                    // The placements are refreshed because PlacementFilter checks slip delivery
                    // dates through each placement's links, and those links have just changed.
                    CollectionView cv2 = ConcretePlacements.GetView();
                    if (cv2 != null)
                    {
                        cv2.Refresh();
                    }
                }
            }
        }
        private bool SplitDeliverySlipCommandCanExecute
        {
            // Splitting needs at least two placements to share a slip between.
            get { return CanEdit && CurrentDeliverySlip != null && ConcretePlacements.Count > 1; }
        }
        #endregion

        #region ConcreteTests
        public ICommand AddConcreteTestCommand { get; }
        private void AddConcreteTestCommandExecute()
        {
            // Both IDs are needed, and the CanExecute method ensures a current placement and a
            // current slip. CanEdit is not part of that check.
            using (ConcreteTestViewModel viewmodel = new ConcreteTestViewModel(CurrentConcretePlacement.ID, CurrentDeliverySlip.ID))
            {
                if (ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog() == true)
                {
                    viewmodel.SaveChanges();

                    //reload from db to reset the contest and load the details for saving modifications
                    ConcreteTest newTest = manager.GetTest(viewmodel.CurrentConcreteTest.ID);

                    // The test goes into the cached list for the current pair and becomes the
                    // current test.
                    ConcreteTests.Add(newTest);
                    CurrentConcreteTest = newTest;
                }
            }
            SetFilters();
        }
        /// <summary>
        /// A method rather than a property, wired through a lambda in the constructor. It holds no
        /// edit-rights check.
        /// </summary>
        private bool GetAddConcreteTestCommandCanExecute()
        {
            return CurrentDeliverySlip != null && CurrentConcretePlacement != null;
        }

        public ICommand DeleteConcreteTestCommand { get; }
        private void DeleteConcreteTestCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeleteConcreteTestQuestion, MessageType.YesNo) == true)
            {
                // The test is kept in a local before the current one is cleared, and the list
                // drops it only after a successful save.
                ConcreteTest test = CurrentConcreteTest;
                CurrentConcreteTest = null;

                manager.DeleteTest(test);

                if (manager.SaveChanges())
                {
                    ConcreteTests.Remove(test);
                }
                SetFilters();
            }
        }
        private bool DeleteConcreteTestCommandCanExecute
        {
            // A current test is required. The selected tests are not used for deleting.
            get { return CanEdit && CurrentConcreteTest != null; }
        }

        public ICommand EditConcreteTestCommand { get; }
        private void EditConcreteTestCommandExecute()
        {
            CollectionView cv = ConcreteTests.GetView();
            List<ConcreteTest> tests = cv.Cast<ConcreteTest>().ToList();

            // The test dialog gets the visible test IDs in view order, so stepping through it
            // follows the grid.
            using (ConcreteTestViewModel viewmodel = new ConcreteTestViewModel(CurrentConcreteTest.ID, tests.Select(x => x.ID).ToList()))
            {
                viewmodel.ItemSaved += (sender, e) =>
                {
                    ConcreteTest ct = ConcreteTests.FirstOrDefault(x => x.ID == e.Item);
                    if (ct != null)
                    {
                        // Only the test itself is refreshed. No detail loading is done for tests.
                        manager.RefreshTest(ct);
                    }
                };

                if (ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog() == true)
                {
                    viewmodel.SaveChanges();
                }
                cv.Refresh();
            }
            SetFilters();
        }
        private bool EditConcreteTestCommandCanExecute
        {
            // Edit needs only a current test, with no edit-rights check.
            get { return CurrentConcreteTest != null; }
        }
        #endregion

        public ICommand ConcreteRegisterCommand { get; }
        private void ConcreteRegisterCommandExecute()
        {
            //view is readonly
            using (ConcreteRegisterViewModel viewmodel = new ConcreteRegisterViewModel(true, true, false))
            {
                // The dialog result is ignored and nothing is reloaded afterwards.
                ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog();
            }
        }
        private bool ConcreteRegisterCommandCanExecute
        {
            get { return true; }
        }

        public ICommand ConcreteCuringCommand { get; }
        private void ConcreteCuringCommandExecute()
        {
        }
        /// <summary>
        /// Always false, so the bound ribbon button stays disabled.
        /// </summary>
        private bool ConcreteCuringCommandCanExecute
        {
            get { return false; }
        }

        #region Common

        #region RefreshCommand
        public ICommand RefreshCommand { get; }
        private void RefreshCommandExecute()
        {
            //remember selected placement
            int? placementID = CurrentConcretePlacement?.ID;

            //remember possible sorting
            CollectionView cv = concretePlacements.GetView();
            SortDescription? sd = null;
            if (cv != null && cv.SortDescriptions.Any())
            {
                sd = cv.SortDescriptions.First();
            }

            // Filter criteria are cleared first, so the reload starts without any restriction.
            RemoveFilters();

            //reload data and reset view
            SetManager(new ConcreteReportsController(CurrentProjectID, UserSession.Instance.UserName));
            // The fields are set directly, bypassing the setters, so no notifications or cache
            // drops happen until the explicit calls that follow.
            concretePlacements = null;
            currentConcretePlacement = null;
            deliverySlips = null;
            currentDeliverySlip = null;

            OnPropertyChanged(() => ConcretePlacements);
            // DoFilter reads ConcretePlacements and DeliverySlips, which loads both again, then
            // installs the predicates and rebuilds the choice lists.
            DoFilter();

            //apply sorting
            cv = concretePlacements.GetView();
            if (cv != null && sd != null)
            {
                // The kept sort is appended after the descending PlacementDate sort that the
                // getter already put on the new view.
                cv.SortDescriptions.Add(sd.Value);
            }

            //restore selected placement
            if (placementID != null)
            {
                // The selection is restored from the new controller. Because that instance may not
                // be the same object as the one in the list, the grid may not show it as selected.
                CurrentConcretePlacement = manager.GetConcretePlacement(placementID.Value);
            }
        }
        private bool RefreshCommandCanExecute
        {
            get { return true; }
        }
        #endregion

        #region Filter
        #region filter properties
        /// <summary>
        /// A null or whitespace value means no text restriction. Matching is done on the lowercased
        /// text in PlacementFilter.
        /// </summary>
        public string TextFilter
        {
            get { return textFilter; }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    RequestFilter();
                }
            }
        }

        /// <summary>
        /// concretes are delivered after placement sometime later
        /// </summary>
        public DateTime? DateFilterFrom
        {
            get { return dateFilterFrom; }
            set
            {
                if (dateFilterFrom != value)
                {
                    dateFilterFrom = value;
                    OnPropertyChanged(() => DateFilterFrom);
                    RequestFilter();
                }
            }
        }

        /// <summary>
        /// Comparisons use the full DateTime, time of day included, so a value with a time narrows
        /// the day it falls on.
        /// </summary>
        public DateTime? DateFilterTo
        {
            get { return dateFilterTo; }
            set
            {
                if (dateFilterTo != value)
                {
                    dateFilterTo = value;
                    OnPropertyChanged(() => DateFilterTo);
                    RequestFilter();
                }
            }
        }

        /// <summary>
        /// Each choice list pairs with a Selected list. An empty Selected list means that category
        /// does not restrict anything, and several selected values in one category are combined
        /// with OR.
        /// </summary>
        public ObservableCollection<WBSItem> FilterWBSItems { get; }
        public ObservableCollection<WBSItem> SelectedFilterWBSItems { get; }

        public ObservableCollection<string> FilterConstructionElements { get; }
        public ObservableCollection<string> SelectedFilterConstructionElements { get; }

        public ObservableCollection<string> FilterMonitoringClasses { get; }
        public ObservableCollection<string> SelectedFilterMonitoringClasses { get; }

        public ObservableCollection<string> FilterPressureStrengthClasses { get; }
        public ObservableCollection<string> SelectedFilterPressureStrengthClasses { get; }

        public ObservableCollection<string> FilterConcreteTypes { get; }
        public ObservableCollection<string> SelectedFilterConcreteTypes { get; }

        public ObservableCollection<string> FilterConcreteCurings { get; }
        public ObservableCollection<string> SelectedFilterConcreteCurings { get; }

        public List<Company> FilterSuppliers { get; }
        /// <summary>
        /// Compared with == against each concrete's company and each slip's supplier. Unlike the
        /// text and date setters, it calls DoFilter directly.
        /// </summary>
        public Company SelectedFilterSupplier
        {
            get { return selectedFilterSupplier; }
            set
            {
                if (selectedFilterSupplier != value)
                {
                    selectedFilterSupplier = value;
                    OnPropertyChanged(nameof(SelectedFilterSupplier));
                    DoFilter();
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared by every Selected list. Any add, remove or clear runs a full DoFilter unless
        /// suspendFilter is set.
        /// </summary>
        void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DoFilter();
        }

        /// <summary>
        /// A choice list that has a selection is left alone so the user's options stay on offer.
        /// The others are rebuilt from the visible placements. Example: with one WBS item selected,
        /// FilterWBSItems keeps all its entries, while the construction elements come only from
        /// placements under that item.
        /// </summary>
        public override void SetFilters()
        {
            // The suspend flag keeps the edits to the choice lists from triggering a new filter
            // run.
            suspendFilter = true;

            //set filter based only on actual placements
            if (SelectedFilterWBSItems.Count == 0)
            {
                FilterWBSItems.Clear();
            }
            if (SelectedFilterConstructionElements.Count == 0)
            {
                FilterConstructionElements.Clear();
            }
            if (SelectedFilterMonitoringClasses.Count == 0)
            {
                FilterMonitoringClasses.Clear();
            }
            if (SelectedFilterPressureStrengthClasses.Count == 0)
            {
                FilterPressureStrengthClasses.Clear();
            }
            if (SelectedFilterConcreteTypes.Count == 0)
            {
                FilterConcreteTypes.Clear();
            }

            // Reading ConcretePlacements may load it. Only rows that pass the current view filter
            // add choices.
            CollectionView cv = ConcretePlacements.GetView();
            if (cv != null)
            {
                foreach (ConcretePlacement placement in cv.Cast<ConcretePlacement>())
                {
                    if (SelectedFilterWBSItems.Count == 0 && placement.WBSItem != null && !FilterWBSItems.Contains(placement.WBSItem))
                    {
                        FilterWBSItems.Add(placement.WBSItem);
                    }
                    if (SelectedFilterConstructionElements.Count == 0 && !string.IsNullOrWhiteSpace(placement.ConstructionElement) && !FilterConstructionElements.Contains(placement.ConstructionElement))
                    {
                        FilterConstructionElements.Add(placement.ConstructionElement);
                    }
                    if (SelectedFilterMonitoringClasses.Count == 0 && placement.Concrete != null && !string.IsNullOrWhiteSpace(placement.Concrete.MonitoringClass) && !FilterMonitoringClasses.Contains(placement.Concrete.MonitoringClass))
                    {
                        FilterMonitoringClasses.Add(placement.Concrete.MonitoringClass);
                    }
                    if (SelectedFilterPressureStrengthClasses.Count == 0 && placement.Concrete != null && !string.IsNullOrWhiteSpace(placement.Concrete.StrengthClass) && !FilterPressureStrengthClasses.Contains(placement.Concrete.StrengthClass))
                    {
                        FilterPressureStrengthClasses.Add(placement.Concrete.StrengthClass);
                    }
                    // Concrete types use Concrete.ToString(), the same text PlacementFilter
                    // compares, so a chosen entry matches the placements it came from.
                    if (SelectedFilterConcreteTypes.Count == 0 && placement.Concrete != null && !string.IsNullOrWhiteSpace(placement.Concrete.ToString()) && !FilterConcreteTypes.Contains(placement.Concrete.ToString()))
                    {
                        FilterConcreteTypes.Add(placement.Concrete.ToString());
                    }
                }
            }
            // Cleared at the end so later selection changes filter again.
            suspendFilter = false;
        }

        public override void RemoveFilters()
        {
            // The suspend flag makes every reset below skip filtering, and a single DoFilter runs
            // at the end. The setters for text and dates use RequestFilter, and the supplier
            // setter calls DoFilter directly, which returns early while the flag is set.
            suspendFilter = true;

            TextFilter = null;
            SelectedFilterWBSItems.Clear();
            SelectedFilterConstructionElements.Clear();
            SelectedFilterMonitoringClasses.Clear();
            SelectedFilterPressureStrengthClasses.Clear();
            SelectedFilterConcreteTypes.Clear();
            SelectedFilterConcreteCurings.Clear();
            SelectedFilterSupplier = null;
            DateFilterFrom = null;
            DateFilterTo = null;
            
            suspendFilter = false;
            // This runs with the flag cleared, so it is the single filtering pass for all the
            // resets above.
            DoFilter();
        }

        protected override void DoFilter()
        {
            // The base call runs before the suspend check, so it is made even while the filter is
            // suspended.
            base.DoFilter();
            if (suspendFilter)
            {
                return;
            }
            // Setting the Filter delegates and changing CurrentConcretePlacement can raise
            // notifications that lead back here. The flag stops that recursion.
            suspendFilter = true;

            CollectionView cv1 = ConcretePlacements.GetView();
            if (cv1 != null)
            {
                // Assigning a Filter makes the view evaluate it again. The delegate reads the
                // criteria fields each time, so later criteria changes show only on the next
                // filter pass or refresh.
                cv1.Filter = obj => { return PlacementFilter(obj); };
                OnPropertyChanged(() => ConcretePlacements);
            }

            // Reading DeliverySlips may load the slips for the current placement before the slip
            // filter is set.
            CollectionView cv2 = DeliverySlips.GetView();
            if (cv2 != null)
            {
                cv2.Filter = obj => { return DeliverySlipFilter(obj); };
                OnPropertyChanged(() => DeliverySlips);
            }

            suspendFilter = false;

            // Any filter change clears the selection and the current placement, then rebuilds the
            // choice lists from the placements that are now visible.
            SelectedConcretePlacements.Clear();
            // Setting null drops the slip and test caches, so the slip grid reloads, this time
            // with no placement passed to the controller.
            CurrentConcretePlacement = null;
            // SetFilters sets and clears the flag itself, so its changes to the choice lists do
            // not start another pass.
            SetFilters();
        }

        private bool PlacementFilter(object obj)
        {
            // Objects other than placements are rejected.
            ConcretePlacement placement = obj as ConcretePlacement;
            if (placement == null)
            {
                return false;
            }

            string text = null;
            if (textFilter != null)
            {
                // Lowercased with the current culture and passed to CompareText together with the
                // placement's fields.
                text = textFilter.ToLower();
            }

            // The text filter is lowercased once here. A non-empty text must match the
            // construction element or the location.
            if (String.IsNullOrWhiteSpace(text) || CompareText(placement.ConstructionElement, text) || CompareText(placement.Location, text))
            {
                // Every category must match (AND). A placement with a null field fails any
                // category that has a selection, unless that null is among the chosen values.
                if (SelectedFilterWBSItems.Count <= 0 || SelectedFilterWBSItems.Contains(placement.WBSItem))
                {
                    if (SelectedFilterConstructionElements.Count <= 0 || SelectedFilterConstructionElements.Contains(placement.ConstructionElement))
                    {
                        if (SelectedFilterMonitoringClasses.Count <= 0 || (placement.Concrete != null && SelectedFilterMonitoringClasses.Contains(placement.Concrete.MonitoringClass)))
                        {
                            if (SelectedFilterPressureStrengthClasses.Count <= 0 || (placement.Concrete != null && SelectedFilterPressureStrengthClasses.Contains(placement.Concrete.StrengthClass)))
                            {
                                if (SelectedFilterConcreteTypes.Count <= 0 || (placement.Concrete != null && SelectedFilterConcreteTypes.Contains(placement.Concrete.ToString())))
                                {
                                    // When a supplier is set, a placement without a concrete or
                                    // without a company is excluded.
                                    if (SelectedFilterSupplier == null || (placement.Concrete != null && placement.Concrete.Company != null && SelectedFilterSupplier == placement.Concrete.Company))
                                    {
                                        // A placement passes the from-date check if it has no
                                        // placement date, was placed on or after the date, or has
                                        // at least one delivery slip delivered on or after it. It
                                        // is dropped only when it was placed before the date and
                                        // every slip is also earlier. A placement with no slips at
                                        // all is dropped in that case, because All on an empty set
                                        // is true.
                                        if (!DateFilterFrom.HasValue || !placement.PlacementDate.HasValue || placement.PlacementDate.Value >= DateFilterFrom.Value || !placement.DeliverySlips.All(x => x.DeliverySlip.DeliveryDate < DateFilterFrom.Value))
                                        {
                                            // This mirrors the from-date check. A placement placed
                                            // after the to-date still passes if any of its slips
                                            // was delivered on or before that date.
                                            if (!DateFilterTo.HasValue || !placement.PlacementDate.HasValue || placement.PlacementDate.Value <= DateFilterTo.Value || !placement.DeliverySlips.All(x => x.DeliverySlip.DeliveryDate > DateFilterTo.Value))
                                            {
                                                // A slip without a delivery date compares false both
                                                // ways, so it makes All false and the placement
                                                // passes that date check. Example with from = day
                                                // 10: a placement of day 8 with slips on days 9 and
                                                // 12 passes through the day-12 slip, while one with
                                                // slips on days 7 and 9 is dropped.
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached when any criterion fails.
            return false;
        }

        private bool DeliverySlipFilter(object obj)
        {
            ConcreteDeliverySlip ds = obj as ConcreteDeliverySlip;
            if (ds != null)
            {
                // A slip without a delivery date passes both date checks. The supplier is compared
                // against the slip's own supplier, not the concrete's company as for placements.
                if (!DateFilterFrom.HasValue || !ds.DeliveryDate.HasValue || ds.DeliveryDate.Value >= DateFilterFrom.Value)
                {
                    if (!DateFilterTo.HasValue || !ds.DeliveryDate.HasValue || ds.DeliveryDate.Value <= DateFilterTo.Value)
                    {
                        if (SelectedFilterSupplier == null || (ds.Supplier != null && SelectedFilterSupplier == ds.Supplier))
                        {
                            // A slip with no placements always passes. Otherwise it passes when at
                            // least one of its placements passes PlacementFilter, which ties the
                            // slip list to the placement filter.
                            return !ds.Placements.Any() || !ds.Placements.All(x => !PlacementFilter(x.Placement));
                        }
                    }
                }
            }

            // Reached for non-slip objects and for slips failing the date or supplier checks.
            return false;
        }
        #endregion

        /// <summary>
        /// Builds the grid column for one column type. Types not listed leave column null, and only
        /// the moisture column sets its header here.
        /// </summary>
        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            DataGridBoundColumn column = null;
            switch (columnType)
            {
                case ColumnType.ConcretePlacementID:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("ID")
                    };
                    break;
                case ColumnType.PlacementDate:
                    // The binding passes a long weekday-day-month-year format to DateConverter as
                    // its parameter.
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("PlacementDate")
                        {
                            Converter = new DateConverter(),
                            ConverterParameter = "dddd, d. MMMM yyyy"
                        }
                    };
                    break;
                case ColumnType.WBSItem:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("WBSItem")
                    };
                    break;
                case ColumnType.ConcretePlacementLocation:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("Location")
                    };
                    break;
                case ColumnType.ConstructionElement:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("ConstructionElement"),
                    };
                    break;
                case ColumnType.ConcreteNumber:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("Concrete.Number"),
                    };
                    break;
                case ColumnType.Quantity:
                    // "f" gives fixed-point output with the culture's default decimal count, so
                    // 12.5 shows as "12.50 m³" where that count is two. A null quantity shows as
                    // an empty cell, and the text is right-aligned by the setter below.
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("Quantity")
                        {
                            StringFormat = "{0:f} m³",
                            TargetNullValue = "",
                            Mode = BindingMode.OneWay,
                        },
                        ElementStyle = new System.Windows.Style(typeof(System.Windows.Controls.TextBlock))
                    };
                    column.ElementStyle.Setters.Add(new System.Windows.Setter(System.Windows.Controls.TextBlock.HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Right));
                    break;
                case ColumnType.ExposureClass:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("ExposureClass")
                    };
                    break;
                case ColumnType.MoistureClass:
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding("MoistureClass"),
                        Header = CMS.ResX.CMS.MoistureClass
                    };
                    break;
            }

            return column; ;
        }
        #endregion

        #region Print
        public ICommand PrintCommand { get; }
        private void PrintCommandExecute()
        {
            // Each report section falls back on its own. With two placements selected and no slips
            // selected, the report gets those two placements and every visible slip of the current
            // placement.
            List<ConcretePlacement> placements = null;
            // Each report section uses the selected rows if there are any, otherwise every row
            // visible through the current filter.
            if (SelectedConcretePlacements.Any())
            {
                placements = new List<ConcretePlacement>(SelectedConcretePlacements);
            }
            else
            {
                CollectionView cv1 = ConcretePlacements.GetView();
                if (cv1 != null)
                {
                    placements = cv1.Cast<ConcretePlacement>().ToList();
                }
            }

            List<ConcreteDeliverySlip> deliveryslips = null;
            if (SelectedDeliverySlips.Any())
            {
                deliveryslips = new List<ConcreteDeliverySlip>(SelectedDeliverySlips);
            }
            else
            {
                CollectionView cv2 = DeliverySlips.GetView();
                if (cv2 != null)
                {
                    deliveryslips = cv2.Cast<ConcreteDeliverySlip>().ToList();
                }
            }

            List<ConcreteTest> tests = null;
            if (SelectedConcreteTests.Any())
            {
                tests = new List<ConcreteTest>(SelectedConcreteTests);
            }
            else
            {
                // Reading ConcreteTests may load the tests for the current placement and slip. A
                // list stays null when its view is not a CollectionView.
                CollectionView cv3 = ConcreteTests.GetView();
                if (cv3 != null)
                {
                    tests = cv3.Cast<ConcreteTest>().ToList();
                }
            }

            // The report controller shares this manager and also receives the current placement
            // alongside the three lists.
            using (ReportsViewModel viewmodel = new ReportsViewModel(Module, CurrentProjectID, new ConcreteReportsReportController(manager, CurrentConcretePlacement, placements, deliveryslips, tests)))
            {
                viewmodel.StartProgress += (sender, args) => this.OnProgressStart();
                viewmodel.EndProgress += (sender, args) => this.OnProgressEnd();
                // Progress events from the report dialog are forwarded to this view model's own
                // progress handlers, converted to an int.
                viewmodel.Progress += (sender, args) => this.OnProgress(Convert.ToInt32(args.Progress));

                ViewFactory.Instance.CreateView(viewmodel, true).ShowDialog();
            }
        }
        private bool PrintCommandCanExecute
        {
            // Printing needs edit-independent print rights and at least one loaded placement,
            // filtered or not.
            get { return CanPrint && ConcretePlacements.Any(); }
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Groups are added in display order, and each button is bound to a command, so its enabled
        /// state follows that command's CanExecute. The column, filter-edit and remove-filter
        /// commands come from the base class.
        /// </summary>
        public override IList<GroupDefinition> GetRibbonMainTabItems()
        {
            List<GroupDefinition> groups = new List<GroupDefinition>();

            groups.Add(new GroupDefinition(CMS.ResX.CMS.ConcretePlacement, "ConcreteReports",
                new ButtonDefinition(CMS.ResX.CMS.Add, AddPlacementCommand, "Add", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.AddConcretePlacement, CMS.ResX.CMS.AddConcretePlacementTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Remove, DeletePlacementCommand, "Delete", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.RemoveConcretePlacement, CMS.ResX.CMS.RemoveConcretePlacementTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Edit, EditPlacementCommand, "Edit", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.EditConcretePlacement, CMS.ResX.CMS.EditConcretePlacementTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.ConcreteCuring, ConcreteCuringCommand, "Curing", RibbonItemSize.Default, CMS.ResX.CMS.ConcreteCuringTooltip)
            ));

            groups.Add(new GroupDefinition(CMS.ResX.CMS.DeliverySlips, "EditList",
                new ButtonDefinition(CMS.ResX.CMS.Add, AddDeliverySlipCommand, "AddList", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.AddDeliverySlip, CMS.ResX.CMS.AddDeliverySlipTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Remove, DeleteDeliverySlipCommand, "DeleteList", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.RemoveDeliverySlip, CMS.ResX.CMS.RemoveDeliverySlipTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Edit, EditDeliverySlipCommand, "EditList", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.EditDeliverySlip, CMS.ResX.CMS.EditDeliverySlipTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Split, SplitDeliverySlipCommand, "Split", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.SplitDeliverySlip, CMS.ResX.CMS.SplitDeliverySlipTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.FastEntry, DeliverySlipFastEntryCommand, "Auto", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.FastEntry, CMS.ResX.CMS.DeliverySlipFastEntryTooltip))
            ));

            groups.Add(new GroupDefinition(CMS.ResX.CMS.ConcreteTests, "EditTest",
                new ButtonDefinition(CMS.ResX.CMS.Add, AddConcreteTestCommand, "AddTest", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.AddConcreteTest, CMS.ResX.CMS.AddConcreteTestTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Remove, DeleteConcreteTestCommand, "DeleteTest", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.RemoveConcreteTest, CMS.ResX.CMS.RemoveConcreteTestTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Edit, EditConcreteTestCommand, "EditTest", RibbonItemSize.Default, new TooltipDefinition(CMS.ResX.CMS.EditConcreteTest, CMS.ResX.CMS.EditConcreteTestTooltip))
            ));

            groups.Add(new GroupDefinition(CMS.ResX.CMS.Data, "Database",
                new ButtonDefinition(CMS.ResX.CMS.ConcreteRegister, ConcreteRegisterCommand, "Library", RibbonItemSize.Default, CMS.ResX.CMS.ConcreteRegisterTooltip),
                new ButtonDefinition(CMS.ResX.CMS.EditVisibleColumns, EditColumnsCommand, "EditColumns", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.EditVisibleColumnsTooltip),
                new ButtonDefinition(CMS.ResX.CMS.ResetColumnWidths, ResetColumnWidthsCommand, "Reset", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.ResetColumnWidthsTooltip),
                new ButtonDefinition(CMS.ResX.CMS.Refresh, RefreshCommand, "Refresh", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.RefreshTooltip)
            ));

            groups.Add(new GroupDefinition(CMS.ResX.CMS.Print, "Printer",
                new ButtonDefinition(CMS.ResX.CMS.Reports, PrintCommand, "Printer", RibbonItemSize.Default, CMS.ResX.CMS.ReportsTooltip)
            ));

            // The toggle gets the current ShowFilterOptions value when the ribbon is built, and
            // its callback writes each toggle change back to that property.
            groups.Add(new GroupDefinition(CMS.ResX.CMS.Filters, "Filter",
                new ButtonDefinition(CMS.ResX.CMS.Edit, EditFiltersCommand, "EditFilter", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(CMS.ResX.CMS.EditFilters, CMS.ResX.CMS.EditFiltersTooltip)),
                new ToggleButtonDefinition(CMS.ResX.CMS.Options, null, x => { ShowFilterOptions = x; }, ShowFilterOptions, "FilterOptions", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(CMS.ResX.CMS.FilterOptions, CMS.ResX.CMS.FilterOptionsTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Remove, RemoveFiltersCommand, "RemoveFilter", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(CMS.ResX.CMS.RemoveFilters, CMS.ResX.CMS.RemoveFiltersTooltip))
            ));

            // A new list is built on each call.
            return groups;
        }

        #endregion
    }
}
