/*
 * Edits one meeting item or to-do item through a MeetingsController, which the base class exposes
 * as manager. The item is either loaded by ID or created new under a topic of a meeting. Related
 * lists (responsibles, history, photos, topics and WBS items) are fetched from the controller on
 * first access and cached in fields. Each command pairs a private Execute method with a
 * can-execute property built from CanEdit or CanEditItem. Each change goes to the controller and
 * to the cached collection, so the bound view stays in step. Next and Previous save the item, move
 * CurrentMeetingItem to a neighbour in the filtered ID list, clear the per-item caches and raise
 * change notifications so bindings reload.
 */
using CMS.Controllers;
using CMS.Controllers.License;
using CMS.Controllers.Meetings;
using CMS.Controllers.Photos;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using CMS.ViewModels.Photos;
using CMS.WPF.Drawing;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Meetings
{
    public class MeetingItemViewModel : ProjectViewModelBase<MeetingsController>
    {
        /// <summary>
        /// Loads the existing item with this ID in the given project. filteredItemIDs is the list
        /// that Next and Previous page through, and it may be null, which disables both commands.
        /// </summary>
        public MeetingItemViewModel(int projectID, int id, List<int> filteredItemIDs)
            : this(projectID, null, null, id, filteredItemIDs)
        {
        }

        /// <summary>
        /// An item of the current project, paged through the filtered items.
        /// </summary>
        public MeetingItemViewModel(int id, List<int> filteredItemIDs)
            : this(UserSession.Instance.CurrentProjectID.Value, id, filteredItemIDs)
        {
        }

        /// <summary>
        /// A new item of the meeting, in the topic or else in the meeting's first topic.
        /// </summary>
        public MeetingItemViewModel(int meetingID, int? topicID)
            : this(UserSession.Instance.CurrentProjectID.Value, meetingID, topicID, null, null)
        {
        }

        /// <summary>
        /// Shared constructor. When id has a value, that item is loaded and meetingID and topicID
        /// are not read. Otherwise meetingID must have a value, because it is cast to int, and a
        /// new item is added.
        /// </summary>
        private MeetingItemViewModel(int projectID, int? meetingID, int? topicID, int? id, List<int> filteredItemIDs)
            : base(new MeetingsController(projectID, UserSession.Instance.UserName))
        {
            _projectID = projectID;
            // Permissions are read once here. CanEdit alone gates the photo commands, while item
            // edits also need _canEditItems and an unlocked meeting (see CanEditItem).
            CanEdit = manager.CanEdit();
            _canEditItems = manager.CanEditItems();
            _filteredItemIDs = filteredItemIDs;

            if (id != null)
            {
                CurrentMeetingItem = manager.GetMeetingItem((int)id);
            }
            else
            {
                Meeting meeting = manager.GetMeeting((int)meetingID);

                Topic topic = null;
                if (topicID != null)
                {
                    topic = manager.GetTopic((int)topicID);
                }
                // With no topicID, or no topic returned for it, the meeting's first topic is used.
                // When the meeting has no topics, a new topic named by the General resource string
                // is created.
                if (topic == null)
                {
                    topic = manager.GetTopics(meeting).FirstOrDefault() ?? manager.AddTopic(meeting, CMS.ResX.CMS.General);
                }

                // The item is added under the chosen topic through the controller and becomes
                // CurrentMeetingItem.
                CurrentMeetingItem = manager.AddMeetingItem(topic);
            }

            // Re-raises both visibility properties when the item's RunningPoint changes, because
            // both are computed from it. The handler is attached to the item loaded here.
            if (CurrentMeetingItem != null)
            {
                CurrentMeetingItem.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "RunningPoint")
                    {
                        OnPropertyChanged(() => HistoryVisible);
                        OnPropertyChanged(() => ResponsibilityVisible);
                    }
                };
            }

            // Defaults for a fresh or incomplete item: a missing initiator becomes the
            // controller's current employee, and a missing date becomes the current local time.
            if (CurrentMeetingItem != null && CurrentMeetingItem.InitiatedBy == null)
            {
                CurrentMeetingItem.InitiatedBy = manager.GetEmployee();
            }
            if (CurrentMeetingItem != null && CurrentMeetingItem.Date == null)
            {
                CurrentMeetingItem.Date = DateTime.Now;
            }

            // Each command ignores its parameter and delegates to a private Execute method and a
            // CanExecute property.
            AddResponsibleCommand = new ActionCommand(param => AddResponsibleCommandExecute(), param => AddResponsibleCommandCanExecute);
            DeleteResponsibleCommand = new ActionCommand(param => DeleteResponsibleCommandExecute(), param => DeleteResponsibleCommandCanExecute);
            SelectInitiatorCommand = new ActionCommand(param => SelectInitiatorCommandExecute(), param => SelectInitiatorCommandCanExecute);
            RemoveInitiatorCommand = new ActionCommand(param => RemoveInitiatorCommandExecute(), param => RemoveInitiatorCommandCanExecute);
            EditTodoItemsCommand = new ActionCommand(param => EditTodoItemsCommandExecute(), param => EditTodoItemsCommandCanExecute);
            AddPhotoCommand = new ActionCommand(param => AddPhotoCommandExecute(), param => AddPhotoCommandCanExecute);
            AddPhotoFromLibraryCommand = new ActionCommand(param => AddPhotoFromLibraryCommandExecute(), param => AddPhotoFromLibraryCommandCanExecute);
            DeletePhotoCommand = new ActionCommand(param => DeletePhotoCommandExecute(), param => DeletePhotoCommandCanExecute);
            EditPhotoCommand = new ActionCommand(param => EditPhotoCommandExecute(), param => EditPhotoCommandCanExecute);
            DownloadPhotoCommand = new ActionCommand(param => DownloadPhotoCommandExecute(), param => DownloadPhotoCommandCanExecute);
            GotoNextCommand = new ActionCommand(param => GotoNextCommandExecute(), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => GotoPreviousCommandExecute(), param => GotoPreviousCommandCanExecute);
        }

        private readonly bool _canEditItems;
        private readonly int _projectID;

        public bool CanEdit { get; }

        /// <summary>
        /// True only when the user may edit, may edit items, the item's meeting is set and that
        /// meeting is not locked. For example, a locked meeting disables the responsible, initiator
        /// and to-do commands even for editors.
        /// </summary>
        public bool CanEditItem
        {
            get
            {
                return
                    CanEdit &&
                    _canEditItems &&
                    CurrentMeetingItem.Topic.Meeting != null &&
                    !CurrentMeetingItem.Topic.Meeting.Locked;
            }
        }

        /// <summary>
        /// Photos are shown when the license count for the Photos module is above zero; a null
        /// count is treated as zero.
        /// </summary>
        public bool ShowPhotos
        {
            get { return LicenseController.GetLicenses(ModuleType.Photos).GetValueOrDefault() > 0; }
        }

        public MeetingItemBase CurrentMeetingItem { get; private set; }

        private ObservableCollection<Employee> _responsibles;
        /// <summary>
        /// Loaded from the controller once per item and cached; null while there is no current
        /// item. Navigation resets _responsibles so the next get reloads it.
        /// </summary>
        public ObservableCollection<Employee> Responsibles
        {
            get
            {
                if (CurrentMeetingItem == null) return null;
                if (_responsibles == null)
                {
                    _responsibles = new ObservableCollection<Employee>(manager.GetMeetingItemResponsibles(CurrentMeetingItem));
                }
                return _responsibles;
            }
        }

        private Employee _currentResponsible;
        public Employee CurrentResponsible
        {
            get { return _currentResponsible; }
            set
            {
                if (_currentResponsible != value)
                {
                    _currentResponsible = value;
                    OnPropertyChanged(() => CurrentResponsible);
                }
            }
        }

        private List<Topic> _topics;
        /// <summary>
        /// Topics of the current item's meeting, ordered by Sort. They are loaded once, and
        /// navigation does not reset them.
        /// </summary>
        public List<Topic> Topics
        {
            get
            {
                if (_topics == null)
                {
                    _topics = new List<Topic>(manager.GetTopics(CurrentMeetingItem.Topic.Meeting).OrderBy(x => x.Sort));
                }
                return _topics;
            }
        }

        private ObservableCollection<MeetingHistoryItem> _history;
        /// <summary>
        /// Same lazy, cached pattern as Responsibles, filled from the controller's history for the
        /// current item and reset on navigation.
        /// </summary>
        public ObservableCollection<MeetingHistoryItem> History
        {
            get
            {
                if (CurrentMeetingItem == null || CurrentMeetingItem == null) return null;
                if (_history == null)
                {
                    _history = new ObservableCollection<MeetingHistoryItem>(manager.GetMeetingHistory(CurrentMeetingItem));
                }
                return _history;
            }
        }

        private MeetingHistoryItem _currentHistoryItem;
        public MeetingHistoryItem CurrentHistoryItem
        {
            get { return _currentHistoryItem; }
            set
            {
                if (_currentHistoryItem != value)
                {
                    _currentHistoryItem = value;
                    OnPropertyChanged(() => CurrentHistoryItem);
                }
            }
        }

        /// <summary>
        /// True when there is a current item that is not a running point.
        /// </summary>
        public bool HistoryVisible
        {
            get { return CurrentMeetingItem != null && (CurrentMeetingItem == null || !CurrentMeetingItem.RunningPoint); }
        }

        public bool ResponsibilityVisible
        {
            // Responsibilities are hidden for running points, like History.
            get { return CurrentIsMeetingItem && !CurrentMeetingItem.RunningPoint; }
        }

        public bool CurrentIsMeetingItem
        {
            get { return !(CurrentMeetingItem == null || CurrentMeetingItem == null); }
        }

        public bool CurrentIsTodoItem
        {
            // True only when the current item is a MeetingTodoItem.
            get { return !(CurrentMeetingItem == null || !(CurrentMeetingItem is MeetingTodoItem)); }
        }

        /// <summary>
        /// IDs in paging order. The current item's position in this list drives Next and Previous.
        /// </summary>
        private List<int> _filteredItemIDs;

        private ObservableCollection<PhotoModel> _photos;
        public ObservableCollection<PhotoModel> Photos
        {
            get
            {
                if (CurrentMeetingItem == null) return null;
                if (_photos == null)
                {
                    // Each photo is wrapped in a PhotoModel created with false. The list is cached
                    // until navigation resets _photos.
                    _photos = new ObservableCollection<PhotoModel>(manager.GetPhotos(CurrentMeetingItem).ConvertAll(x => new PhotoModel(x, false)));
                }
                return _photos;
            }
        }

        private PhotoModel _currentPhoto;
        public PhotoModel CurrentPhoto
        {
            get { return _currentPhoto; }
            set
            {
                if (_currentPhoto != value)
                {
                    _currentPhoto = value;
                    OnPropertyChanged(() => CurrentPhoto);
                }
            }
        }

        private List<WBSTreeViewComboBoxItem> _wbsItems;
        public List<WBSTreeViewComboBoxItem> WBSItems
        {
            get
            {
                // Wraps the controller's top-level WBS items once. Nested nodes are reached
                // through each wrapper's Children, which FindTreeViewItem walks.
                if (_wbsItems == null)
                {
                    _wbsItems = new List<WBSTreeViewComboBoxItem>();
                    manager.GetWBSItems().ForEach(x => _wbsItems.Add(new WBSTreeViewComboBoxItem(x)));
                }
                return _wbsItems;
            }
        }

        /// <summary>
        /// The getter maps the item's WBSItem to its wrapper by searching the tree. The setter
        /// stores the wrapper's Item, or null when cleared. Comparing against the getter's result
        /// means reselecting the same node raises no change.
        /// </summary>
        public WBSTreeViewComboBoxItem SelectedWBSItem
        {
            get { return FindTreeViewItem(CurrentMeetingItem.WBSItem, WBSItems); }
            set
            {
                if (SelectedWBSItem != value)
                {
                    CurrentMeetingItem.WBSItem = value == null ? null : value.Item;
                    OnPropertyChanged(() => SelectedWBSItem);
                }
            }
        }

        /// <summary>
        /// Depth-first search comparing by reference. Each node is checked before its children and
        /// the first match wins. Returns null when no node in the tree matches.
        /// </summary>
        public WBSTreeViewComboBoxItem FindTreeViewItem(WBSItem item, IEnumerable<WBSTreeViewComboBoxItem> list)
        {
            foreach (WBSTreeViewComboBoxItem projectItem in list)
            {
                if (projectItem.Item == item) return projectItem;
                if (projectItem.Children.Any())
                {
                    WBSTreeViewComboBoxItem child = FindTreeViewItem(item, projectItem.Children.Cast<WBSTreeViewComboBoxItem>());
                    if (child != null) return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Created on the first download and then reused; only its filter and file name are set
        /// again each time.
        /// </summary>
        private SaveFileDialog _saveFileDialog;

        /// <summary>
        /// GotoNext and GotoPrevious call this before switching items, so the item being left is
        /// saved.
        /// </summary>
        public override void SaveChanges()
        {
            base.SaveChanges();
        }

        public override ModuleType Module
        {
            get { return ModuleType.Meetings; }
        }

        public ICommand AddResponsibleCommand { get; }
        /// <summary>
        /// Opens a modal picker of the project's companies and employees. On OK, each selected
        /// employee is stored through the controller, appended to Responsibles and made current, so
        /// the last one picked ends up selected.
        /// </summary>
        private void AddResponsibleCommandExecute()
        {
            SelectEmployeesViewModel viewModel = new SelectEmployeesViewModel(manager.GetCompanies(_projectID), manager.GetEmployees(_projectID), true, false);
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                foreach (Employee employee in viewModel.SelectedEmployees)
                {
                    manager.AddMeetingItemResponsible(CurrentMeetingItem, employee);
                    Responsibles.Add(employee);
                    CurrentResponsible = employee;
                }
            }
        }
        private bool AddResponsibleCommandCanExecute
        {
            get { return CanEditItem && (CurrentMeetingItem != null); }
        }

        public ICommand DeleteResponsibleCommand { get; }
        private void DeleteResponsibleCommandExecute()
        {
            // Removes the selected responsible through the controller and from the bound list;
            // CurrentResponsible itself is left as it was.
            Employee employee = CurrentResponsible;
            manager.RemoveMeetingItemResponsible(CurrentMeetingItem, employee);
            Responsibles.Remove(employee);
        }
        private bool DeleteResponsibleCommandCanExecute
        {
            get { return CanEditItem && (CurrentResponsible != null); }
        }

        public ICommand SelectInitiatorCommand { get; }
        private void SelectInitiatorCommandExecute()
        {
            // Opens the picker with its default options. On OK, a null selection leaves the
            // initiator unchanged.
            SelectEmployeesViewModel viewModel = new SelectEmployeesViewModel(manager.GetCompanies(_projectID), manager.GetEmployees(_projectID));
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                if (viewModel.SelectedEmployee != null)
                {
                    CurrentMeetingItem.InitiatedBy = viewModel.SelectedEmployee;
                }
            }
        }
        private bool SelectInitiatorCommandCanExecute
        {
            get { return CanEditItem && (CurrentMeetingItem != null); }
        }

        public ICommand RemoveInitiatorCommand { get; }
        private void RemoveInitiatorCommandExecute()
        {
            CurrentMeetingItem.InitiatedBy = null;
        }
        private bool RemoveInitiatorCommandCanExecute
        {
            get { return CanEditItem && (CurrentMeetingItem != null) && (CurrentMeetingItem.InitiatedBy != null); }
        }

        public ICommand EditTodoItemsCommand { get; }
        private void EditTodoItemsCommandExecute()
        {
            int? responsibleProjectCompanyID = null;
            if (_responsibles.Any()) responsibleProjectCompanyID = _responsibles.First().ID;
            using (ViewModel viewModel = TodoViewModelFactory.Instance.CreateViewModel(Module, CurrentMeetingItem.ID, _projectID, CurrentMeetingItem.TodoUntil, responsibleProjectCompanyID, CurrentMeetingItem.Description))
            {
                ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            }
        }
        private bool EditTodoItemsCommandCanExecute
        {
            get { return CanEditItem && (CurrentMeetingItem != null); }
        }

        public ICommand AddPhotoCommand { get; }
        /// <summary>
        /// On OK, the uploads are saved first so each photo can be reloaded by ID through this
        /// controller and linked to the item. Only photos the controller returns are added to the
        /// list and selected. On cancel, the upload view model reverts its changes.
        /// </summary>
        private void AddPhotoCommandExecute()
        {
            UploadPhotosViewModel viewModel = new UploadPhotosViewModel(false);
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                viewModel.SaveChanges();
                foreach (Photo newPhoto in viewModel.Photos)
                {
                    Photo photo = manager.GetPhoto(newPhoto.ID);
                    manager.AddPhotoToMeetingItem(CurrentMeetingItem, photo);
                    if (photo != null)
                    {
                        PhotoModel photoModel = new PhotoModel(photo, false);
                        Photos.Add(photoModel);
                        CurrentPhoto = photoModel;
                    }
                }
            }
            else
            {
                viewModel.RevertChanges();
            }
        }
        /// <summary>
        /// Photo commands check CanEdit rather than CanEditItem, so they stay available when the
        /// meeting is locked.
        /// </summary>
        private bool AddPhotoCommandCanExecute
        {
            get { return CanEdit && (CurrentMeetingItem != null); }
        }

        public ICommand AddPhotoFromLibraryCommand { get; }
        /// <summary>
        /// Links photos picked from the library. Distinct drops repeated entries in the selection
        /// by PhotoModel's equality. One SaveChanges call after the loop commits all the links.
        /// </summary>
        private void AddPhotoFromLibraryCommandExecute()
        {
            SelectPhotosViewModel viewModel = new SelectPhotosViewModel(true);
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                foreach (PhotoModel selectedPhoto in viewModel.SelectedPhotos.Distinct())
                {
                    Photo photo = manager.GetPhoto(selectedPhoto.Photo.ID);
                    manager.AddPhotoToMeetingItem(CurrentMeetingItem, photo);
                    PhotoModel photoModel = new PhotoModel(photo, false);
                    Photos.Add(photoModel);
                    CurrentPhoto = photoModel;
                }
                manager.SaveChanges();
            }
        }
        private bool AddPhotoFromLibraryCommandCanExecute
        {
            get { return CanEdit && (CurrentMeetingItem != null); }
        }

        public ICommand DeletePhotoCommand { get; }
        private void DeletePhotoCommandExecute()
        {
            // Unlinks the selected photo from the item and saves at once, then drops it from the
            // bound list.
            PhotoModel photoModel = CurrentPhoto;
            manager.RemovePhotoFromMeetingItem(CurrentMeetingItem, photoModel.Photo);
            manager.SaveChanges();
            Photos.Remove(photoModel);
        }
        private bool DeletePhotoCommandCanExecute
        {
            get { return CanEdit && (CurrentPhoto != null) && (CurrentMeetingItem != null); }
        }

        public ICommand EditPhotoCommand { get; }
        /// <summary>
        /// Opens the editor for the selected photo. On OK, if the image was rotated, the rotated
        /// image is re-encoded as JPEG into the PhotoModel before the editor saves. The controller
        /// then refreshes its copy of the photo.
        /// </summary>
        private void EditPhotoCommandExecute()
        {
            Photo photo = CurrentPhoto.Photo;
            using (PhotoViewModel viewModel = new PhotoViewModel(photo.ID, null))
            {
                if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
                {
                    if (viewModel.ImageRotated)
                    {
                        CurrentPhoto.SetBytes(Images.SaveImage(viewModel.CurrentPhoto.Source, Images.BitmapSourceFormat.Jpeg));
                    }
                    viewModel.SaveChanges();
                    manager.RefreshPhoto(photo);
                }
            }
        }
        private bool EditPhotoCommandCanExecute
        {
            get { return (CurrentPhoto != null) && CanEdit; }
        }

        public ICommand DownloadPhotoCommand { get; }
        /// <summary>
        /// The filter uses the photo's own extension. For example, FileName site.png gives the
        /// filter ImageFiles|*.png and the suggested name site.png. Without a file name, the dialog
        /// falls back to JPEG and Photo.jpg. The file is written through the controller only on OK.
        /// </summary>
        private void DownloadPhotoCommandExecute()
        {
            if (_saveFileDialog == null)
            {
                _saveFileDialog = new SaveFileDialog
                {
                    Title = CMS.ResX.CMS.DownloadPhoto
                };
            }
            if (!string.IsNullOrWhiteSpace(CurrentPhoto.Photo.FileName))
            {
                _saveFileDialog.Filter = CMS.ResX.CMS.ImageFiles + "|*" + Path.GetExtension(CurrentPhoto.Photo.FileName);
                _saveFileDialog.FileName = CurrentPhoto.Photo.FileName;
            }
            else
            {
                _saveFileDialog.Filter = CMS.ResX.CMS.JPEGFiles + "|*.jpg";
                _saveFileDialog.FileName = "Photo.jpg";
            }
            if (_saveFileDialog.ShowDialog() == true)
            {
                manager.SavePhoto(CurrentPhoto.Photo, _saveFileDialog.FileName);
            }
        }
        private bool DownloadPhotoCommandCanExecute
        {
            // Downloads need a selected photo that has a non-blank file name.
            get { return CanEdit && (CurrentPhoto != null) && (CurrentPhoto.Photo != null) && (!string.IsNullOrWhiteSpace(CurrentPhoto.Photo.FileName)); }
        }

        public ICommand GotoNextCommand { get; }
        private void GotoNextCommandExecute()
        {
            // Saves the current item, then loads the ID after it. With IDs [7, 9, 12] and current
            // item 9, index 2 loads item 12. An ID missing from the list gives IndexOf -1, so the
            // first entry is loaded. Caches are cleared and notifications raised so bindings
            // reload for the new item.
            SaveChanges();

            int index = _filteredItemIDs.IndexOf(CurrentMeetingItem.ID) + 1;
            CurrentMeetingItem = manager.GetMeetingItem(_filteredItemIDs[index]);

            _responsibles = null;
            _history = null;
            _photos = null;
            OnPropertyChanged(() => CurrentMeetingItem);
            OnPropertyChanged(() => Responsibles);
            OnPropertyChanged(() => History);
            OnPropertyChanged(() => Photos);
            OnPropertyChanged(() => SelectedWBSItem);
        }
        private bool GotoNextCommandCanExecute
        {
            // Disabled at the last position. With [7, 9, 12] and current item 12, 2 < 2 is false.
            get { return (_filteredItemIDs != null) && (CurrentMeetingItem != null) && (_filteredItemIDs.IndexOf(CurrentMeetingItem.ID) < (_filteredItemIDs.Count - 1)); }
        }

        public ICommand GotoPreviousCommand { get; }
        private void GotoPreviousCommandExecute()
        {
            // Mirror of GotoNext: with [7, 9, 12] and current item 9, index 0 loads item 7.
            SaveChanges();

            int index = _filteredItemIDs.IndexOf(CurrentMeetingItem.ID) - 1;
            CurrentMeetingItem = manager.GetMeetingItem(_filteredItemIDs[index]);

            _responsibles = null;
            _history = null;
            _photos = null;
            OnPropertyChanged(() => CurrentMeetingItem);
            OnPropertyChanged(() => Responsibles);
            OnPropertyChanged(() => History);
            OnPropertyChanged(() => Photos);
            OnPropertyChanged(() => SelectedWBSItem);
        }
        private bool GotoPreviousCommandCanExecute
        {
            // Requires a position above 0, so neither the first item nor an item missing from the
            // list (IndexOf -1) can go back.
            get { return (_filteredItemIDs != null) && (CurrentMeetingItem != null) && (_filteredItemIDs.IndexOf(CurrentMeetingItem.ID) > 0); }
        }
    }
}
