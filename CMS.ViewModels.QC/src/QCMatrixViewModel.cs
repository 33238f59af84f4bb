using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.QC;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.QC
{
    /// <summary>
    /// Edits a checklist as a matrix table in its own controller: a row for each location (a WBS
    /// item and a place in it), a column for each check and an item in each cell. The view builds
    /// the table from Locations, Checks and GetItem and follows the additions through the events.
    /// </summary>
    public class QCMatrixViewModel : ProjectViewModelBase<QCController>
    {
        private readonly List<QCItem> items;
        private QCItem selectedItem;
        private Tuple<WBSItem, string> selectedLocation;
        private string selectedCheck;
        private List<WBSItem> wbsItems;
        private List<string> allLocations;

        public event EventHandler<ItemEventArgs<string>> ColumnAdded;
        public event EventHandler<ItemEventArgs<Tuple<WBSItem, string>>> RowAdded;
        public event EventHandler<ItemEventArgs<QCItem>> ItemAdded;
        public event EventHandler<ItemEventArgs<string>> ColumnDeleted;
        public event EventHandler<ItemEventArgs<Tuple<WBSItem, string>>> RowDeleted;
        public event EventHandler<ItemEventArgs<QCItem>> ItemDeleted;

        /// <summary>
        /// A new matrix table for the phase and the trade, named as given.
        /// </summary>
        public QCMatrixViewModel(int phaseID, int tradeID, string name)
            : this()
        {
            CurrentList = manager.AddQCList(phaseID, tradeID);
            CurrentList.IsMatrix = true;
            CurrentList.Name = name;
            items = new List<QCItem>();
            Locations = new List<Tuple<WBSItem, string>>();
            Checks = new List<string>();
        }

        /// <summary>
        /// A stored matrix table; rows and columns follow the order the items were added in.
        /// </summary>
        public QCMatrixViewModel(int id)
            : this()
        {
            CurrentList = manager.GetQCList(id);
            items = manager.GetQCItems(CurrentList);
            Locations = items.Select(x => Tuple.Create(x.WBSItem, x.Location)).Distinct().ToList();
            Checks = items.Select(x => x.Check).Distinct().ToList();
        }

        private QCMatrixViewModel()
            : base(new QCController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            AddColumnCommand = new ActionCommand(param => AddColumnCommandExecute(), param => AddColumnCommandCanExecute);
            AddRowCommand = new ActionCommand(param => AddRowCommandExecute(), param => AddRowCommandCanExecute);
            EditItemCommand = new ActionCommand(param => Toggle(new[] { SelectedItem }), param => SelectedItem != null);
            EditRowCommand = new ActionCommand(param => Toggle(items.Where(x => x.WBSItem == SelectedLocation.Item1 && x.Location == SelectedLocation.Item2)), param => SelectedLocation != null);
            EditColumnCommand = new ActionCommand(param => Toggle(items.Where(x => x.Check == SelectedCheck)), param => SelectedCheck != null);
        }

        public QCList CurrentList { get; }

        public List<Tuple<WBSItem, string>> Locations { get; }

        public List<string> Checks { get; }

        public override ModuleType Module => ModuleType.QC;

        /// <summary>
        /// The item of the row and the column; a cell that has none gets a new item.
        /// </summary>
        public QCItem GetItem(int row, int column)
        {
            var location = Locations[row];
            return items.FirstOrDefault(x => x.WBSItem == location.Item1 && x.Location == location.Item2 && x.Check == Checks[column])
                ?? AddItem(location, Checks[column]);
        }

        public QCItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged(() => SelectedItem);
                }
            }
        }

        public Tuple<WBSItem, string> SelectedLocation
        {
            get { return selectedLocation; }
            set
            {
                if (selectedLocation != value)
                {
                    selectedLocation = value;
                    OnPropertyChanged(() => SelectedLocation);
                }
            }
        }

        public string SelectedCheck
        {
            get { return selectedCheck; }
            set
            {
                if (selectedCheck != value)
                {
                    selectedCheck = value;
                    OnPropertyChanged(() => SelectedCheck);
                }
            }
        }

        public List<WBSItem> WBSItems
        {
            get { if (wbsItems == null) { wbsItems = manager.GetAllWBSItems(); } return wbsItems; }
        }

        /// <summary>
        /// The locations the project already knows, offered for a new row.
        /// </summary>
        public List<string> AllLocations
        {
            get { if (allLocations == null) { allLocations = manager.GetLocations(); } return allLocations; }
        }

        public string NewCheck { get; set; }

        public WBSItem NewWBSItem { get; set; }

        public string NewLocation { get; set; }

        public ICommand AddColumnCommand { get; }

        /// <summary>
        /// A column for the new check, with an item in each row.
        /// </summary>
        private void AddColumnCommandExecute()
        {
            var check = NewCheck.Trim();
            Checks.Add(check);
            ColumnAdded?.Invoke(this, new ItemEventArgs<string>(check));
            foreach (var location in Locations)
            {
                ItemAdded?.Invoke(this, new ItemEventArgs<QCItem>(AddItem(location, check)));
            }
        }

        private bool AddColumnCommandCanExecute => !string.IsNullOrWhiteSpace(NewCheck) && !Checks.Contains(NewCheck.Trim());

        public ICommand AddRowCommand { get; }

        /// <summary>
        /// A row for the new location, with an item for each check.
        /// </summary>
        private void AddRowCommandExecute()
        {
            var location = Tuple.Create(NewWBSItem, NewLocation.Trim());
            Locations.Add(location);
            RowAdded?.Invoke(this, new ItemEventArgs<Tuple<WBSItem, string>>(location));
            foreach (var check in Checks)
            {
                ItemAdded?.Invoke(this, new ItemEventArgs<QCItem>(AddItem(location, check)));
            }
        }

        private bool AddRowCommandCanExecute => NewWBSItem != null && !string.IsNullOrWhiteSpace(NewLocation) && !Locations.Contains(Tuple.Create(NewWBSItem, NewLocation.Trim()));

        /// <summary>
        /// Marks the selected cell as checked, or back as not checked.
        /// </summary>
        public ICommand EditItemCommand { get; }

        /// <summary>
        /// Marks every check of the selected row as OK, or all back when all are OK.
        /// </summary>
        public ICommand EditRowCommand { get; }

        /// <summary>
        /// Marks the selected check as OK in every row, or back in all when all are OK.
        /// </summary>
        public ICommand EditColumnCommand { get; }

        private void Toggle(IEnumerable<QCItem> cells)
        {
            var list = cells.ToList();
            var checkOK = !list.All(x => x.CheckOK);
            list.ForEach(x => x.CheckOK = checkOK);
        }

        private QCItem AddItem(Tuple<WBSItem, string> location, string check)
        {
            var item = manager.AddQCItem(CurrentList);
            item.WBSItem = location.Item1;
            item.Location = location.Item2;
            item.Check = check;
            items.Add(item);
            return item;
        }
    }
}
