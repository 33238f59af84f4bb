/*
 * Backs the editing screen for one concrete delivery slip. It either loads an existing slip by ID
 * or creates a new slip for a placement. It then exposes the slip, the selected cement, aggregate,
 * additive, admixture and water lines, and commands that change them through a
 * ConcreteReportsController. Most add commands and all delete commands save at once, and
 * SaveChanges raises ItemSaved with the slip ID only when the controller holds changes. When
 * opened with a list of slip IDs, the next and previous commands save and then step through that
 * list, and Validate checks that the slip number is present and unique.
 */
using CMS.Controllers;
using CMS.Controllers.ConcreteReports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.General;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.ConcreteReports
{
    public class DeliverySlipViewModel : ProjectViewModelBase<ConcreteReportsController>, IValidatingViewModel
    {
        private ConcreteDeliverySlip currentDeliverySlip;
        private ConcreteCement currentCement;
        private ConcreteAggregate currentAggregate;
        private ConcreteAdditive currentAdditive;
        private ConcreteAdmixture currentAdmixture;
        private ConcreteWater currentWater;
        /// <summary>
        /// Ordered slip IDs used for navigation. It is null when the view model was created for a
        /// placement, which disables both navigation commands.
        /// </summary>
        private readonly List<int> filteredItemIDs;

        /// <summary>
        /// Raised with the slip ID after a save that had pending changes.
        /// </summary>
        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        /// <summary>
        /// Creates and edits a new slip for the given placement, with no navigation list.
        /// </summary>
        public DeliverySlipViewModel(int placementID)
            : this(null, placementID, null)
        { }

        /// <summary>
        /// Opens the existing slip with this ID, and filteredItemIDs sets the order for next and
        /// previous.
        /// </summary>
        public DeliverySlipViewModel(int id, List<int> filteredItemIDs)
            : this(id, null, filteredItemIDs)
        { }

        /// <summary>
        /// A non-null id takes the load path; otherwise placementID.Value is read and throws if it
        /// is null too. The controller is bound to the session's current project, and that Value
        /// also throws when no project is set.
        /// </summary>
        private DeliverySlipViewModel(int? id, int? placementID, List<int> filteredItemIDs)
            : base(new ConcreteReportsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // Rights are read once here, and every command's CanExecute depends on CanEdit, so
            // they stay fixed while the view model lives.
            CanEdit = manager.CanEdit();
            CanPrint = manager.CanPrint();
            if (id != null)
            {
                CurrentDeliverySlip = manager.GetDeliverySlip(id.Value);
                // Only the ID path passes the slip, wrapped in a one-element list, to
                // LoadDeliverySlipDetails; a slip made by AddDeliverySlip skips this step.
                manager.LoadDeliverySlipDetails(new List<ConcreteDeliverySlip>() { CurrentDeliverySlip });
            }
            else
            {
                var placement = manager.GetConcretePlacement(placementID.Value);
                CurrentDeliverySlip = manager.AddDeliverySlip(placement);
            }
            this.filteredItemIDs = filteredItemIDs;

            // IsConcreteAccordingToCharacteristics is computed from ConcreteSpecification, so a
            // change to that property is relayed for bindings to update. The handler is attached
            // to the slip set at construction.
            CurrentDeliverySlip.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(ConcreteDeliverySlip.ConcreteSpecification))
                {
                    OnPropertyChanged(nameof(IsConcreteAccordingToCharacteristics));
                }
            };

            // Create commands
            SelectSupplierCommand = new ActionCommand(param => SelectSupplierCommandExecute(), param => SelectSupplierCommandCanExecute());
            SelectConcreteTypeCommand = new ActionCommand(param => SelectConcreteTypeCommandExecute(), param => SelectConcreteTypeCommandCanExecute());

            AddCementCommand = new ActionCommand(param => AddCementCommandExecute(), param => AddCementCommandCanExecute());
            DeleteCementCommand = new ActionCommand(param => DeleteCementCommandExecute(), param => DeleteCementCommandCanExecute());

            AddAggregateCommand = new ActionCommand(param => AddAggregateCommandExecute(), param => AddAggregateCommandCanExecute());
            DeleteAggregateCommand = new ActionCommand(param => DeleteAggregateCommandExecute(), param => DeleteAggregateCommandCanExecute());

            AddAdditiveCommand = new ActionCommand(param => AddAdditiveCommandExecute(), param => AddAdditiveCommandCanExecute());
            DeleteAdditiveCommand = new ActionCommand(param => DeleteAdditiveCommandExecute(), param => DeleteAdditiveCommandCanExecute());

            AddAdmixtureCommand = new ActionCommand(param => AddAdmixtureCommandExecute(), param => AddAdmixtureCommandCanExecute());
            DeleteAdmixtureCommand = new ActionCommand(param => DeleteAdmixtureCommandExecute(), param => DeleteAdmixtureCommandCanExecute());

            AddWaterCommand = new ActionCommand(param => AddWaterCommandExecute(), param => AddWaterCommandCanExecute());
            DeleteWaterCommand = new ActionCommand(param => DeleteWaterCommandExecute(), param => DeleteWaterCommandCanExecute());

            // The navigation CanExecute members are properties, so they are read without call
            // parentheses.
            GotoNextCommand = new ActionCommand(param => GotoNextCommandExecute(), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => GotoPreviousCommandExecute(), param => GotoPreviousCommandCanExecute);
        }

        public bool CanEdit { get; private set; }

        public bool CanPrint { get; private set; }

        /// <summary>
        /// Replaced in the constructor and by navigation, and the setter notifies even when the
        /// same slip is assigned.
        /// </summary>
        public ConcreteDeliverySlip CurrentDeliverySlip
        {
            get { return currentDeliverySlip; }
            private set
            {
                currentDeliverySlip = value;
                OnPropertyChanged(nameof(CurrentDeliverySlip));
            }
        }

        /// <summary>
        /// The row selected in the cement list, which the delete command acts on. The other Current
        /// line properties below follow the same pattern and skip notification when the value is
        /// unchanged.
        /// </summary>
        public ConcreteCement CurrentCement
        {
            get { return this.currentCement; }
            set
            {
                if (this.currentCement != value)
                {
                    this.currentCement = value;
                    OnPropertyChanged(nameof(this.CurrentCement));
                }
            }
        }

        public ConcreteAggregate CurrentAggregate
        {
            get { return this.currentAggregate; }
            set
            {
                if (this.currentAggregate != value)
                {
                    this.currentAggregate = value;
                    OnPropertyChanged(nameof(CurrentAggregate));
                }
            }
        }

        public ConcreteAdditive CurrentAdditive
        {
            get { return this.currentAdditive; }
            set
            {
                if (this.currentAdditive != value)
                {
                    this.currentAdditive = value;
                    OnPropertyChanged(nameof(this.CurrentAdditive));
                }
            }
        }

        public ConcreteAdmixture CurrentAdmixture
        {
            get { return this.currentAdmixture; }
            set
            {
                if (this.currentAdmixture != value)
                {
                    this.currentAdmixture = value;
                    OnPropertyChanged(nameof(this.CurrentAdmixture));
                }
            }
        }

        public ConcreteWater CurrentWater
        {
            get { return this.currentWater; }
            set
            {
                if (this.currentWater != value)
                {
                    this.currentWater = value;
                    OnPropertyChanged(nameof(this.CurrentWater));
                }
            }
        }

        /// <summary>
        /// Names of all ConcreteSpecification values, rebuilt on each read, in the text form that
        /// IsConcreteAccordingToCharacteristics parses back.
        /// </summary>
        public IEnumerable<string> ConcreteSpecifications
        {
            get
            {
                return Enum.GetValues(typeof(ConcreteSpecification)).Cast<ConcreteSpecification>().ToList().ConvertAll(x => x.ToString());
            }
        }

        public bool IsConcreteAccordingToCharacteristics
        {
            get
            {
                // The slip stores the specification as text. If the text is null or not a member
                // name, TryParse fails and cs keeps the enum's default value 0, which is then
                // tested like a parsed value.
                Enum.TryParse(CurrentDeliverySlip.ConcreteSpecification, out ConcreteSpecification cs);
                return cs == ConcreteSpecification.Standard || cs == ConcreteSpecification.Special;
            }
        }

        public override ModuleType Module
        {
            get { return ModuleType.ConcreteReports; }
        }

        public override void SaveChanges()
        {
            // Without pending changes nothing is saved and ItemSaved is not raised, so stepping
            // away from an untouched slip fires no event.
            if (manager.HasChanges())
            {
                base.SaveChanges();
                // Raised after base.SaveChanges returns, so listeners learn of the slip only once
                // it is stored.
                OnItemSaved(CurrentDeliverySlip);
            }
        }

        /// <summary>
        /// The slip's lines are announced anew after each save, as adding or deleting a line saves.
        /// </summary>
        protected override void OnSaved()
        {
            base.OnSaved();
            OnPropertyChanged(nameof(CurrentDeliverySlip));
        }

        protected void OnItemSaved(ConcreteDeliverySlip item)
        {
            // Listeners receive only the slip's ID, not the slip object.
            ItemSaved?.Invoke(this, new ItemEventArgs<int>(item.ID));
        }

        public ICommand SelectSupplierCommand { get; }
        private void SelectSupplierCommandExecute()
        {
            // Offers the current project's companies. The supplier changes only when the dialog
            // returns true and a company is chosen, so cancelling leaves it as it was.
            var model = new SelectCompaniesViewModel(manager.GetCompanies(CurrentProjectID), false);
            var result = ViewFactory.Instance.CreateView(model, true).ShowDialog();

            if (result.HasValue && result.Value && model.SelectedCompany != null)
            {
                CurrentDeliverySlip.Supplier = model.SelectedCompany;
            }
        }

        private bool SelectSupplierCommandCanExecute()
        {
            return CanEdit;
        }

        public ICommand SelectConcreteTypeCommand { get; }
        private void SelectConcreteTypeCommandExecute()
        {
            var selectConcreteType = new ConcreteRegisterViewModel(false, true, false);

            var result = ViewFactory.Instance.CreateView(selectConcreteType, true).ShowDialog();
            if (result.HasValue && result.Value && selectConcreteType.CurrentConcreteType != null)
            {
                var concreteType = selectConcreteType.CurrentConcreteType;
                // The type number is stored even if the user then declines, because
                // CopyDataFromConcreteType runs only on a yes answer.
                CurrentDeliverySlip.ConcreteType = concreteType.Number;
                result = UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageCopyDataFromConcreteTypeQuestion, MessageType.Question, false);
                if (result.HasValue && result.Value)
                {
                    manager.CopyDataFromConcreteType(CurrentDeliverySlip, concreteType);
                }
            }
        }

        private bool SelectConcreteTypeCommandCanExecute()
        {
            return CanEdit;
        }

        public ICommand AddCementCommand { get; }
        private void AddCementCommandExecute()
        {
            manager.AddCement(CurrentDeliverySlip);
            manager.SaveChanges();
        }

        private bool AddCementCommandCanExecute()
        {
            return CanEdit;
        }

        public ICommand DeleteCementCommand { get; }
        private void DeleteCementCommandExecute()
        {
            // The deletion is saved at once through SaveChanges, and OnSaved then re-announces
            // CurrentDeliverySlip so the line lists refresh.
            manager.DeleteCement(CurrentCement);
            SaveChanges();
        }

        private bool DeleteCementCommandCanExecute()
        {
            // Deleting needs edit rights and a selected cement line, and the other delete commands
            // test their own selection the same way.
            return CanEdit && CurrentCement != null;
        }

        public ICommand AddAggregateCommand { get; }
        private void AddAggregateCommandExecute()
        {
            manager.AddAggregate(CurrentDeliverySlip);
            SaveChanges();
        }

        private bool AddAggregateCommandCanExecute()
        {
            return CanEdit;
        }

        public ICommand DeleteAggregateCommand { get; }
        private void DeleteAggregateCommandExecute()
        {
            manager.DeleteAggregate(CurrentAggregate);
            SaveChanges();
        }

        private bool DeleteAggregateCommandCanExecute()
        {
            return CanEdit && CurrentAggregate != null;
        }

        public ICommand AddAdditiveCommand { get; }
        private void AddAdditiveCommandExecute()
        {
            manager.AddAdditive(CurrentDeliverySlip);
            SaveChanges();
        }

        private bool AddAdditiveCommandCanExecute()
        {
            return CanEdit;
        }

        public ICommand DeleteAdditiveCommand { get; }
        private void DeleteAdditiveCommandExecute()
        {
            manager.DeleteAdditive(CurrentAdditive);
            SaveChanges();
        }

        private bool DeleteAdditiveCommandCanExecute()
        {
            return CanEdit && CurrentAdditive != null;
        }

        public ICommand AddAdmixtureCommand { get; }
        private void AddAdmixtureCommandExecute()
        {
            manager.AddAdmixture(CurrentDeliverySlip);
            SaveChanges();
        }

        private bool AddAdmixtureCommandCanExecute()
        {
            return CanEdit;
        }

        public ICommand DeleteAdmixtureCommand { get; }
        private void DeleteAdmixtureCommandExecute()
        {
            manager.DeleteAdmixture(CurrentAdmixture);
            SaveChanges();
        }

        private bool DeleteAdmixtureCommandCanExecute()
        {
            return CanEdit && CurrentAdmixture != null;
        }

        public ICommand AddWaterCommand { get; }
        private void AddWaterCommandExecute()
        {
            manager.AddWater(CurrentDeliverySlip);
            SaveChanges();
        }

        private bool AddWaterCommandCanExecute()
        {
            return CanEdit;
        }

        public ICommand DeleteWaterCommand { get; }
        private void DeleteWaterCommandExecute()
        {
            manager.DeleteWater(CurrentWater);
            SaveChanges();
        }

        private bool DeleteWaterCommandCanExecute()
        {
            return CanEdit && CurrentWater != null;
        }

        public ICommand GotoNextCommand { get; }
        private void GotoNextCommandExecute()
        {
            // Pending edits of the slip being left are saved before it is replaced.
            SaveChanges();

            // Example: with IDs [7, 9, 12] and slip 9 shown, IndexOf gives 1 and slip 12 is
            // loaded. If the current ID is not in the list, IndexOf gives -1 and the first ID is
            // loaded.
            var index = filteredItemIDs.IndexOf(CurrentDeliverySlip.ID) + 1;
            CurrentDeliverySlip = manager.GetDeliverySlip(filteredItemIDs[index]);
        }

        private bool GotoNextCommandCanExecute
        {
            get
            {
                // Enabled while the current position is before the last one. For slip 12 in [7, 9,
                // 12] the position 2 equals Count - 1, so the command is disabled.
                return filteredItemIDs != null && CurrentDeliverySlip != null &&
                    filteredItemIDs.IndexOf(CurrentDeliverySlip.ID) < filteredItemIDs.Count - 1;
            }
        }

        public ICommand GotoPreviousCommand { get; }
        private void GotoPreviousCommandExecute()
        {
            SaveChanges();

            // Works like the next command in reverse: from slip 9 in [7, 9, 12], index 0 loads
            // slip 7.
            var index = filteredItemIDs.IndexOf(CurrentDeliverySlip.ID) - 1;
            CurrentDeliverySlip = manager.GetDeliverySlip(filteredItemIDs[index]);
        }

        private bool GotoPreviousCommandCanExecute
        {
            get
            {
                // A position of 0, or an ID missing from the list (-1), disables stepping back.
                return filteredItemIDs != null && CurrentDeliverySlip != null && filteredItemIDs.IndexOf(CurrentDeliverySlip.ID) > 0;
            }
        }

        /// <summary>
        /// Shows a warning for the first rule that fails and returns false. It only reads the slip
        /// and does not save.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrWhiteSpace(CurrentDeliverySlip.SlipNumber))
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNumberIsRequired, MessageType.Warning, false);
                return false;
            }
            // Uniqueness is checked against the slips that GetDeliverySlips(null) returns,
            // skipping this slip by reference. The text comparison is exact and case-sensitive, so
            // "12" and "12 " count as different numbers.
            if (manager.GetDeliverySlips(null).Any(x => x.SlipNumber == CurrentDeliverySlip.SlipNumber && x != CurrentDeliverySlip))
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNumberMustBeUnique, MessageType.Warning, false);
                return false;
            }
            return true;
        }
    }
}
