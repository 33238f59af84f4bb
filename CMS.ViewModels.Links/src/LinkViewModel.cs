using System;
using System.Collections.Generic;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.Links;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Links
{
    /// <summary>
    /// View model for one link: its address, description, area, category and usage. It saves
    /// through its own controller. Next and previous work only when a list of filtered link IDs
    /// was passed in.
    /// </summary>
    public class LinkViewModel : DBViewModelBase<CMSContext>
    {
        private readonly List<int> filteredItemIDs;
        private Link currentLink;

        /// <summary>
        /// A new link dated today, added to the controller and saved by SaveChanges.
        /// </summary>
        public LinkViewModel() : this(null, null)
        {
        }

        public LinkViewModel(int id) : this(id, null)
        {
        }

        /// <summary>
        /// filteredItemIDs are the links that next and previous step through, in their order.
        /// </summary>
        public LinkViewModel(int id, List<int> filteredItemIDs) : this((int?)id, filteredItemIDs)
        {
        }

        private LinkViewModel(int? id, List<int> filteredItemIDs)
            : base(new LinksController(UserSession.Instance.UserName))
        {
            CanEdit = Manager.CanEdit();
            this.filteredItemIDs = filteredItemIDs;
            if (id.HasValue)
            {
                currentLink = Manager.GetLink(id.Value);
            }
            else
            {
                currentLink = Manager.AddLink();
                currentLink.Date = DateTime.Now;
            }

            GotoNextCommand = new ActionCommand(param => GotoNextCommandExecute(), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => GotoPreviousCommandExecute(), param => GotoPreviousCommandCanExecute);
        }

        #region Properties

        protected LinksController Manager => manager as LinksController;

        public bool CanEdit { get; }

        public Link CurrentLink
        {
            get
            {
                return currentLink;
            }
            private set
            {
                if (currentLink != value)
                {
                    currentLink = value;
                    OnPropertyChanged(() => CurrentLink);
                }
            }
        }

        #endregion

        #region GotoNextCommand

        public ICommand GotoNextCommand { get; }

        /// <summary>
        /// Saves the current link before moving on, so its edits are kept.
        /// </summary>
        private void GotoNextCommandExecute()
        {
            SaveChanges();
            CurrentLink = Manager.GetLink(filteredItemIDs[filteredItemIDs.IndexOf(CurrentLink.ID) + 1]);
        }

        /// <summary>
        /// True while the link is in the list and not its last one.
        /// </summary>
        private bool GotoNextCommandCanExecute
        {
            get
            {
                if (filteredItemIDs == null || CurrentLink == null)
                {
                    return false;
                }
                var index = filteredItemIDs.IndexOf(CurrentLink.ID);
                return index >= 0 && index < filteredItemIDs.Count - 1;
            }
        }

        #endregion

        #region GotoPreviousCommand

        public ICommand GotoPreviousCommand { get; }

        private void GotoPreviousCommandExecute()
        {
            SaveChanges();
            CurrentLink = Manager.GetLink(filteredItemIDs[filteredItemIDs.IndexOf(CurrentLink.ID) - 1]);
        }

        /// <summary>
        /// An ID missing from the list gives -1, which keeps this command disabled.
        /// </summary>
        private bool GotoPreviousCommandCanExecute => filteredItemIDs != null && CurrentLink != null && filteredItemIDs.IndexOf(CurrentLink.ID) > 0;

        #endregion
    }
}
