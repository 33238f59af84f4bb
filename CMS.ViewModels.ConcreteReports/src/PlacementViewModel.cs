using CMS.Controllers;
using CMS.Controllers.ConcreteReports;
using CMS.Model;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace CMS.ViewModels.ConcreteReports
{
    /// <summary>
    /// View model for one concrete placement: date, WBS item, location, construction element,
    /// concrete type of the project's register, classes and ordered quantity, with optional paging
    /// through a filtered list of placement IDs.
    /// </summary>
    public class PlacementViewModel : DBViewModelBase<CMSContext>
    {
        private ConcretePlacement currentConcretePlacement;
        private readonly List<int> filteredItemIDs;
        private List<WBSItem> wbsItems;
        private List<string> locations;
        private List<Concrete> concreteTypes;

        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        /// <summary>
        /// A new placement of the current project.
        /// </summary>
        public PlacementViewModel()
            : this(null, null)
        { }

        public PlacementViewModel(int id, List<int> filteredItemIDs)
            : this((int?)id, filteredItemIDs)
        { }

        private PlacementViewModel(int? id, List<int> filteredItemIDs)
            : base(new ConcreteReportsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            CanEdit = manager.CanEdit();
            CurrentConcretePlacement = id != null ? manager.GetConcretePlacement(id.Value) : manager.AddConcretePlacement();
            // Null for a new placement; the paging commands then stay disabled.
            this.filteredItemIDs = filteredItemIDs;

            GotoNextCommand = new ActionCommand(param => GotoNextCommandExecute(), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => GotoPreviousCommandExecute(), param => GotoPreviousCommandCanExecute);
        }

        protected new ConcreteReportsController manager => base.manager as ConcreteReportsController;

        public bool CanEdit { get; }

        public ConcretePlacement CurrentConcretePlacement
        {
            get { return currentConcretePlacement; }
            private set
            {
                currentConcretePlacement = value;
                OnPropertyChanged(nameof(CurrentConcretePlacement));
            }
        }

        public List<WBSItem> WBSItems => wbsItems ?? (wbsItems = manager.GetWBSItems());

        public List<string> Locations => locations ?? (locations = manager.GetLocations());

        /// <summary>
        /// The concrete types of the project's register.
        /// </summary>
        public List<Concrete> ConcreteTypes => concreteTypes ?? (concreteTypes = manager.GetConcretes());

        public List<string> MoistureClasses => ConcreteData.Instance.MoistureClasses.ConvertAll(x => x.Name);

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges()
        {
            if (manager.HasChanges())
            {
                base.SaveChanges();
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentConcretePlacement.ID));
            }
        }

        public ICommand GotoNextCommand { get; }
        private void GotoNextCommandExecute()
        {
            // Pending edits are saved before the placement is replaced.
            SaveChanges();
            var index = filteredItemIDs.IndexOf(CurrentConcretePlacement.ID) + 1;
            CurrentConcretePlacement = manager.GetConcretePlacement(filteredItemIDs[index]);
        }

        private bool GotoNextCommandCanExecute
        {
            get { return filteredItemIDs != null && filteredItemIDs.IndexOf(CurrentConcretePlacement.ID) < filteredItemIDs.Count - 1; }
        }

        public ICommand GotoPreviousCommand { get; }
        private void GotoPreviousCommandExecute()
        {
            SaveChanges();
            var index = filteredItemIDs.IndexOf(CurrentConcretePlacement.ID) - 1;
            CurrentConcretePlacement = manager.GetConcretePlacement(filteredItemIDs[index]);
        }

        private bool GotoPreviousCommandCanExecute
        {
            get { return filteredItemIDs != null && filteredItemIDs.IndexOf(CurrentConcretePlacement.ID) > 0; }
        }
    }
}
