/*
 * Collects image file paths to upload, from a file dialog or by dropping files, together with
 * standard values such as header, keywords, WBS item, location, date, photographer and occasion.
 * Uploading hands a copy of the path list to a PhotoUploadViewModel dialog. For each file that
 * dialog reports, one photo is created through the controller with the standard values, filled
 * with the uploaded image's details, saved, removed from the pending paths and added to Photos.
 * Paths whose photo is not saved stay pending, so the upload can be repeated for them.
 */
using CMS.Controllers;
using CMS.Controllers.Files;
using CMS.Controllers.Photos;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using GongSolutions.Wpf.DragDrop;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CMS.ViewModels.Photos
{
    public class UploadPhotosViewModel : ProjectViewModelBase<PhotosController>, IDropTarget
    {
        public UploadPhotosViewModel(bool showAddToDailyReport)
            : base(new PhotosController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // Starts empty and collects only the photos created by uploads from this view model.
            Photos = new List<Photo>();
            ShowAddToDailyReport = showAddToDailyReport;
            // The default photographer comes from the controller and is written to the field
            // directly, so no change notification is raised during construction.
            standardPhotoTakenBy = manager.GetEmployee();

            // Initialize commands
            AddUploadPhotosCommand = new ActionCommand(param => AddUploadPhotosCommandExecute(), param => AddUploadPhotosCommandCanExecute);
            DeleteUploadPhotoCommand = new ActionCommand(param => DeleteUploadPhotoCommandExecute(), param => DeleteUploadPhotoCommandCanExecute);
            UploadPhotosCommand = new ActionCommand(param => UploadPhotosCommandExecute(), param => UploadPhotosCommandCanExecute);
            SelectStandardPhotoTakenByCommand = new ActionCommand(param => SelectStandardPhotoTakenByCommandExecute(), param => SelectStandardPhotoTakenByCommandCanExecute);
            RemoveStandardPhotoTakenByCommand = new ActionCommand(param => RemoveStandardPhotoTakenByCommandExecute(), param => RemoveStandardPhotoTakenByCommandCanExecute);
        }

        public List<Photo> Photos { get; private set; }
        public bool ShowAddToDailyReport { get; private set; }

        private ObservableCollection<string> photosToUpload;
        public ObservableCollection<string> PhotosToUpload
        {
            get
            {
                if (photosToUpload == null)
                {
                    photosToUpload = new ObservableCollection<string>();
                }

                return photosToUpload;
            }
        }

        private string currentPhotoToUpload;
        public string CurrentPhotoToUpload
        {
            get
            {
                return currentPhotoToUpload;
            }
            set
            {
                if (currentPhotoToUpload != value)
                {
                    currentPhotoToUpload = value;
                    OnPropertyChanged(() => CurrentPhotoToUpload);
                }
            }
        }

        private string standardHeader;
        public string StandardHeader
        {
            get
            {
                return standardHeader;
            }
            set
            {
                if (value != standardHeader)
                {
                    standardHeader = value;
                    OnPropertyChanged(() => StandardHeader);
                }
            }
        }

        private string standardKeyWords;
        public string StandardKeyWords
        {
            get
            {
                return standardKeyWords;
            }
            set
            {
                if (value != standardKeyWords)
                {
                    standardKeyWords = value;
                    OnPropertyChanged(() => StandardKeyWords);
                }
            }
        }

        private string standardDescription;
        public string StandardDescription
        {
            get
            {
                return standardDescription;
            }
            set
            {
                if (value != standardDescription)
                {
                    standardDescription = value;
                    OnPropertyChanged(() => StandardDescription);
                }
            }
        }

        private List<WBSTreeViewComboBoxItem> wbsItems;
        public List<WBSTreeViewComboBoxItem> WBSItems
        {
            get
            {
                // Built once, on first access, by wrapping each WBS item for the tree combo box;
                // StandardWBSItem holds one of these wrappers.
                if (wbsItems == null)
                {
                    wbsItems = new List<WBSTreeViewComboBoxItem>();
                    manager.GetWBSItems().ForEach(delegate (WBSItem x)
                    {
                        wbsItems.Add(new WBSTreeViewComboBoxItem(x));
                    });
                }

                return wbsItems;
            }
        }

        private WBSTreeViewComboBoxItem standardWBSItem;
        public WBSTreeViewComboBoxItem StandardWBSItem
        {
            get
            {
                return standardWBSItem;
            }
            set
            {
                if (standardWBSItem != value)
                {
                    standardWBSItem = value;
                    OnPropertyChanged(() => StandardWBSItem);
                }
            }
        }

        public List<string> Locations
        {
            get
            {
                // Not cached, so every read asks the controller again.
                return manager.GetLocations();
            }
        }

        private string standardLocation;
        public string StandardLocation
        {
            get
            {
                return standardLocation;
            }
            set
            {
                if (standardLocation != value)
                {
                    standardLocation = value;
                    OnPropertyChanged(() => StandardLocation);
                }
            }
        }

        private DateTime? standardPhotoTaken;
        public DateTime? StandardPhotoTaken
        {
            get
            {
                return standardPhotoTaken;
            }
            set
            {
                if (value != standardPhotoTaken)
                {
                    standardPhotoTaken = value;
                    OnPropertyChanged(() => StandardPhotoTaken);
                }
            }
        }

        private Employee standardPhotoTakenBy;
        public Employee StandardPhotoTakenBy
        {
            get
            {
                return standardPhotoTakenBy;
            }
            set
            {
                if (value != standardPhotoTakenBy)
                {
                    standardPhotoTakenBy = value;
                    OnPropertyChanged(() => StandardPhotoTakenBy);
                }
            }
        }

        private bool standardInternal;
        public bool StandardInternal
        {
            get
            {
                return standardInternal;
            }
            set
            {
                if (value != standardInternal)
                {
                    standardInternal = value;
                    OnPropertyChanged(() => StandardInternal);
                }
            }
        }

        private bool standardAddToDailyReport;
        public bool StandardAddToDailyReport
        {
            get
            {
                return standardAddToDailyReport;
            }
            set
            {
                if (value != standardAddToDailyReport)
                {
                    standardAddToDailyReport = value;
                    OnPropertyChanged(() => StandardAddToDailyReport);
                }
            }
        }

        public List<string> Occasions
        {
            get
            {
                // Also read from the controller on every access.
                return manager.GetOccasions();
            }
        }
        /// <summary>
        /// Unlike the other standard values, this raises no change notification, so setting it from
        /// code does not refresh bindings.
        /// </summary>
        public string StandardOccasion { get; set; }

        public override ModuleType Module
        {
            get { return ModuleType.Photos; }
        }

        public ICommand AddUploadPhotosCommand { get; }
        private void AddUploadPhotosCommandExecute()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Multiselect = true;
            fileDialog.Title = ResX.CMS.ImageFiles;
            // The dialog offers three separate types, each with a single extension; the drop
            // handler also accepts .jpeg.
            fileDialog.Filter = ResX.CMS.JPEGFiles + "|*.jpg|" + ResX.CMS.PNGFiles + "|*.png|" + ResX.CMS.BMPFiles + "|*.bmp";
            if (fileDialog.ShowDialog() == true)
            {
                // Paths are appended as chosen, with no check for ones already in the list.
                foreach (string file in fileDialog.FileNames)
                {
                    PhotosToUpload.Add(file);
                }
                // When several files are chosen, FileName is the first of them, and it becomes the
                // current entry.
                CurrentPhotoToUpload = fileDialog.FileName;
            }
        }
        private bool AddUploadPhotosCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public ICommand DeleteUploadPhotoCommand { get; }
        private void DeleteUploadPhotoCommandExecute()
        {
            // Removes only the first entry equal to the current path, so if the list holds
            // duplicates the others remain.
            PhotosToUpload.Remove(CurrentPhotoToUpload);
        }
        private bool DeleteUploadPhotoCommandCanExecute
        {
            get
            {
                return CurrentPhotoToUpload != null;
            }
        }

        public ICommand UploadPhotosCommand { get; }
        private void UploadPhotosCommandExecute()
        {
            // The dialog gets a copy of the list, so removals made by the handler below do not
            // change the list it is working through.
            PhotoUploadViewModel viewModel = new PhotoUploadViewModel(new List<string>(PhotosToUpload));
            // Raised once for each uploaded file while the dialog is open. A null item is ignored,
            // and any exception is shown as an error notice and leaves that path pending. Every
            // photo in one upload gets the same standard values, and StandardWBSItem?.Item passes
            // null when no WBS item is chosen.
            viewModel.FileUploaded += delegate (object sender, ItemEventArgs<ImageData> args)
            {
                try
                {
                    ImageData result = args.Item;
                    if (result != null)
                    {
                        // Save photo with data
                        Photo photo = manager.AddPhoto(result.FileName, StandardDescription, StandardKeyWords, StandardWBSItem?.Item, StandardLocation, StandardPhotoTakenBy, StandardPhotoTaken, StandardHeader, StandardOccasion, StandardInternal, StandardAddToDailyReport);

                        // When AddPhoto returns null, nothing is saved and the path stays in the
                        // pending list.
                        if (photo != null)
                        {
                            // The image details from the upload are set only after the photo
                            // exists, and the following SaveChanges persists them.
                            photo.GUID = result.ID;
                            photo.FileSize = result.FileSize;
                            photo.Width = result.Width;
                            photo.Height = result.Height;
                            photo.HorizontalResolution = result.HorizontalResolution;
                            photo.VerticalResolution = result.VerticalResolution;

                            manager.SaveChanges();
                            // The pending entry is removed only after saving succeeds, by matching
                            // result.FileName; if no entry equals it, the list is left unchanged.
                            PhotosToUpload.Remove(result.FileName);
                            Photos.Add(photo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    UserNotificationService.Instance.Notify(ex.Message, MessageType.Error, false);
                }
            };
            // Shown as a modal dialog, so this command returns only after it closes.
            ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
        }
        private bool UploadPhotosCommandCanExecute
        {
            get
            {
                // Uploading is enabled only while at least one path is pending.
                return PhotosToUpload.Count > 0;
            }
        }

        public ICommand SelectStandardPhotoTakenByCommand { get; }
        private void SelectStandardPhotoTakenByCommandExecute()
        {
            SelectEmployeesViewModel viewModel = new SelectEmployeesViewModel(manager.GetCompanies(CurrentProjectID), manager.GetEmployees(CurrentProjectID), false, false);
            // The choice is applied only when the dialog returns true with an employee selected;
            // cancelling keeps the current photographer.
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                if (viewModel.SelectedEmployee != null)
                {
                    StandardPhotoTakenBy = viewModel.SelectedEmployee;
                }
            }
        }
        private bool SelectStandardPhotoTakenByCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public ICommand RemoveStandardPhotoTakenByCommand { get; }
        private void RemoveStandardPhotoTakenByCommandExecute()
        {
            StandardPhotoTakenBy = null;
        }
        /// <summary>
        /// Enabled only while a photographer is set; after removal, newly uploaded photos are saved
        /// with no photographer.
        /// </summary>
        private bool RemoveStandardPhotoTakenByCommandCanExecute
        {
            get
            {
                return StandardPhotoTakenBy != null;
            }
        }

        /// <summary>
        /// Entering and leaving need no handling, because acceptance is decided in DragOver.
        /// </summary>
        public void DragEnter(IDropInfo dropInfo)
        {
        }

        public void DragLeave(IDropInfo dropInfo)
        {
        }

        public void DragOver(IDropInfo dropInfo)
        {
            // Only data carrying a file drop list is accepted; it is shown with an insert marker
            // and offered as a copy.
            if (dropInfo.Data is DataObject && (dropInfo.Data as DataObject).ContainsFileDropList())
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
                dropInfo.Effects = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Adds each dropped path whose lowercased extension is .jpg, .jpeg, .bmp or .png and that
        /// names an existing file. For example, "IMG_1.JPG" is added, while "notes.txt", files
        /// without an extension and directories are skipped. Paths already pending are not checked
        /// for.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            List<string> allowedExtensions = new List<string>() { ".jpg", ".jpeg", ".bmp", ".png" };
            foreach (string file in (dropInfo.Data as DataObject).GetFileDropList())
            {
                string extension = Path.GetExtension(file);
                if (!String.IsNullOrWhiteSpace(extension))
                {
                    extension = extension.ToLower();
                    if (File.Exists(file) && allowedExtensions.Contains(extension))
                    {
                        PhotosToUpload.Add(file);
                    }
                }
            }
        }
    }
}
