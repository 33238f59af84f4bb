using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.QC;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.QC
{
    /// <summary>
    /// Edits a checklist, a new one for a phase and a trade or a stored one, with its checks in
    /// its own controller; the screen saves it through SaveChanges once the dialog is confirmed.
    /// </summary>
    public class QCListViewModel : ProjectViewModelBase<QCController>
    {
        private QCItem currentItem;
        private List<WBSItem> wbsItems;
        private List<string> locations;

        /// <summary>
        /// Asks the view to end the edit of the grid's current cell, so the item holds what was
        /// typed before the checks are added to, removed from or saved.
        /// </summary>
        public event EventHandler RequestEndEdit;

        public QCListViewModel(int tradeID, int phaseID)
            : this()
        {
            CurrentList = manager.AddQCList(phaseID, tradeID);
            Items = new ObservableCollection<QCItem>();
        }

        public QCListViewModel(int id)
            : this()
        {
            CurrentList = manager.GetQCList(id);
            Items = new ObservableCollection<QCItem>(CurrentList.QCItems.OrderBy(x => x.ID));
        }

        private QCListViewModel()
            : base(new QCController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            AddItemCommand = new ActionCommand(param => AddItemCommandExecute(), param => true);
            AddItemsFromLibraryCommand = new ActionCommand(param => AddItemsFromLibraryCommandExecute(), param => true);
            DeleteItemCommand = new ActionCommand(param => DeleteItemCommandExecute(), param => CurrentItem != null);
        }

        public QCList CurrentList { get; }

        public ObservableCollection<QCItem> Items { get; }

        public QCItem CurrentItem
        {
            get { return currentItem; }
            set
            {
                if (currentItem != value)
                {
                    currentItem = value;
                    OnPropertyChanged(() => CurrentItem);
                }
            }
        }

        public List<WBSItem> WBSItems
        {
            get { if (wbsItems == null) { wbsItems = manager.GetAllWBSItems(); } return wbsItems; }
        }

        public List<string> Locations
        {
            get { if (locations == null) { locations = manager.GetLocations(); } return locations; }
        }

        public override ModuleType Module => ModuleType.QC;

        public override void SaveChanges()
        {
            RequestEndEdit?.Invoke(this, EventArgs.Empty);
            base.SaveChanges();
        }

        public ICommand AddItemCommand { get; }
        private void AddItemCommandExecute()
        {
            RequestEndEdit?.Invoke(this, EventArgs.Empty);
            AddItem(null);
        }

        public ICommand AddItemsFromLibraryCommand { get; }

        /// <summary>
        /// Offers the templates of the list's phase and trade; each chosen template becomes a
        /// check of the list.
        /// </summary>
        private void AddItemsFromLibraryCommandExecute()
        {
            RequestEndEdit?.Invoke(this, EventArgs.Empty);
            var vm = new AddQCItemsFromLibraryViewModel(manager, CurrentList.QCPhase, CurrentList.QCTrade);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                vm.SelectedTemplates.ForEach(x => AddItem(x.Check));
            }
        }

        public ICommand DeleteItemCommand { get; }
        private void DeleteItemCommandExecute()
        {
            RequestEndEdit?.Invoke(this, EventArgs.Empty);
            var item = CurrentItem;
            manager.DeleteQCItem(item);
            Items.Remove(item);
        }

        private void AddItem(string check)
        {
            var item = manager.AddQCItem(CurrentList);
            item.Check = check;
            Items.Add(item);
            CurrentItem = item;
        }
    }
}
