using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.QC;
using CMS.Model;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.QC
{
    /// <summary>
    /// Edits one check of a list in its own controller and steps through the checks the screen
    /// shows, in the order given; each save of a check is announced through ItemSaved.
    /// </summary>
    public class QCItemViewModel : DBViewModelBase<CMSContext>
    {
        private readonly List<int> itemIDs;
        private QCItem currentItem;
        private List<WBSItem> wbsItems;
        private List<string> locations;

        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        public QCItemViewModel(int id, List<int> itemIDs)
            : base(new QCController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            this.itemIDs = itemIDs;
            CurrentItem = manager.GetQCItem(id);

            GotoNextCommand = new ActionCommand(param => GotoNextCommandExecute(), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => GotoPreviousCommandExecute(), param => GotoPreviousCommandCanExecute);
            SaveAsTemplateCommand = new ActionCommand(param => SaveAsTemplateCommandExecute(), param => SaveAsTemplateCommandCanExecute);
        }

        protected new QCController manager
        {
            get { return base.manager as QCController; }
        }

        public QCItem CurrentItem
        {
            get { return currentItem; }
            private set
            {
                currentItem = value;
                OnPropertyChanged(() => CurrentItem);
                OnPropertyChanged(() => Photos);
            }
        }

        /// <summary>
        /// The photos taken of the check, the first taken first.
        /// </summary>
        public List<Photo> Photos => CurrentItem?.Photos.OrderBy(x => x.PhotoTaken).ToList();

        public List<WBSItem> WBSItems
        {
            get { if (wbsItems == null) { wbsItems = manager.GetAllWBSItems(); } return wbsItems; }
        }

        public List<string> Locations
        {
            get { if (locations == null) { locations = manager.GetLocations(); } return locations; }
        }

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges()
        {
            if (manager.HasChanges())
            {
                base.SaveChanges();
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentItem.ID));
            }
        }

        public ICommand GotoNextCommand { get; }
        private void GotoNextCommandExecute()
        {
            // The check being left is saved, since this view model keeps no edits of it.
            SaveChanges();
            CurrentItem = manager.GetQCItem(itemIDs[itemIDs.IndexOf(CurrentItem.ID) + 1]);
        }

        private bool GotoNextCommandCanExecute => itemIDs != null && CurrentItem != null && itemIDs.IndexOf(CurrentItem.ID) < itemIDs.Count - 1;

        public ICommand GotoPreviousCommand { get; }
        private void GotoPreviousCommandExecute()
        {
            SaveChanges();
            CurrentItem = manager.GetQCItem(itemIDs[itemIDs.IndexOf(CurrentItem.ID) - 1]);
        }

        private bool GotoPreviousCommandCanExecute => itemIDs != null && CurrentItem != null && itemIDs.IndexOf(CurrentItem.ID) > 0;

        public ICommand SaveAsTemplateCommand { get; }

        /// <summary>
        /// The check becomes a template of the list's phase and trade in the library, where it
        /// waits for its approval; the template is edited and saved in a controller of its own.
        /// </summary>
        private void SaveAsTemplateCommandExecute()
        {
            var templates = new QCController(manager.ProjectID, UserSession.Instance.UserName);
            var template = templates.AddQCTemplate(CurrentItem.Check, CurrentItem.QCList.QCPhase?.ID, CurrentItem.QCList.QCTrade?.ID);
            using (var vm = new AddQCTemplateViewModel(templates, template))
            {
                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                {
                    vm.SaveChanges();
                }
            }
        }

        private bool SaveAsTemplateCommandCanExecute => CurrentItem != null && !string.IsNullOrWhiteSpace(CurrentItem.Check);
    }
}
