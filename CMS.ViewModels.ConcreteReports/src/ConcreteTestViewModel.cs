/*
 * Edits a single concrete test in a modal form through a ConcreteReportsController that the
 * private constructor builds for the current project and user. Both public constructors chain to
 * the private one first, so the controller exists before they create or fetch the test. A test
 * opened by ID can be left for its neighbour in the caller's ID list, and each step saves pending
 * edits before the new test is shown. A save that wrote anything raises ItemSaved with the test's
 * ID. Validate is the check a form runs before it accepts the test.
 */
using CMS.Controllers;
using CMS.Controllers.ConcreteReports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace CMS.ViewModels.ConcreteReports
{
    /// <summary>
    /// View model for one test of a sample of a delivery slip's concrete in a placement, with
    /// optional paging through a filtered list of test IDs.
    /// </summary>
    public class ConcreteTestViewModel : DBViewModelBase<CMSContext>, IValidatingViewModel
    {
        private ConcreteTest currentConcreteTest;
        private readonly List<int> filteredItemIDs;

        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        /// <summary>
        /// A new test of the slip's concrete in the placement.
        /// </summary>
        public ConcreteTestViewModel(int placementID, int deliverySlipID)
            : this()
        {
            // The controller creates the test from the placement and slip it reads by their IDs.
            // No ID list is given here, so filteredItemIDs stays null and both paging commands
            // stay disabled.
            CurrentConcreteTest = manager.AddTest(manager.GetConcretePlacement(placementID), manager.GetDeliverySlip(deliverySlipID));
        }

        public ConcreteTestViewModel(int id, List<int> filteredItemIDs)
            : this()
        {
            CurrentConcreteTest = manager.GetTest(id);
            this.filteredItemIDs = filteredItemIDs;
        }

        /// <summary>
        /// CurrentProjectID is a nullable, and its Value throws InvalidOperationException when no
        /// project is open.
        /// </summary>
        private ConcreteTestViewModel()
            : base(new ConcreteReportsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            CanEdit = manager.CanEdit();
            GotoNextCommand = new ActionCommand(param => GotoNextCommandExecute(), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => GotoPreviousCommandExecute(), param => GotoPreviousCommandCanExecute);
        }

        /// <summary>
        /// base.manager is always the ConcreteReportsController passed in the private constructor,
        /// so the as cast never gives null here.
        /// </summary>
        protected new ConcreteReportsController manager => base.manager as ConcreteReportsController;

        public bool CanEdit { get; }

        public ConcreteTest CurrentConcreteTest
        {
            get { return currentConcreteTest; }
            private set
            {
                currentConcreteTest = value;
                OnPropertyChanged(nameof(CurrentConcreteTest));
            }
        }

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges()
        {
            if (manager.HasChanges())
            {
                base.SaveChanges();
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentConcreteTest.ID));
            }
        }

        public ICommand GotoNextCommand { get; }
        private void GotoNextCommandExecute()
        {
            // Pending edits are saved before the test is replaced.
            SaveChanges();
            // With IDs [4, 9, 15] and test 9 shown, the index is 1 + 1 = 2, so test 15 is loaded.
            var index = filteredItemIDs.IndexOf(CurrentConcreteTest.ID) + 1;
            CurrentConcreteTest = manager.GetTest(filteredItemIDs[index]);
        }

        private bool GotoNextCommandCanExecute
        {
            // IndexOf gives -1 for a test that is not in the list. That is below Count - 1 for any
            // list of one or more IDs, so next is then enabled and opens the first ID.
            get { return filteredItemIDs != null && filteredItemIDs.IndexOf(CurrentConcreteTest.ID) < filteredItemIDs.Count - 1; }
        }

        public ICommand GotoPreviousCommand { get; }
        private void GotoPreviousCommandExecute()
        {
            SaveChanges();
            var index = filteredItemIDs.IndexOf(CurrentConcreteTest.ID) - 1;
            CurrentConcreteTest = manager.GetTest(filteredItemIDs[index]);
        }

        private bool GotoPreviousCommandCanExecute
        {
            // Unlike next, previous stays disabled for a test not in the list, because -1 is not
            // above zero.
            get { return filteredItemIDs != null && filteredItemIDs.IndexOf(CurrentConcreteTest.ID) > 0; }
        }

        /// <summary>
        /// A test is known by its number, which is required.
        /// </summary>
        public bool Validate()
        {
            // Null, empty and whitespace-only numbers all fail.
            if (string.IsNullOrWhiteSpace(CurrentConcreteTest.TestNumber))
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNumberIsRequired, MessageType.Warning, false);
                return false;
            }
            return true;
        }
    }
}
