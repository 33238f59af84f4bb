/*
 * Drives the photo list of the current project: it loads the photos once from a PhotosController
 * into PhotoModel wrappers, filters them through the collection view returned by GetView, and
 * opens modal dialogs for upload, editing, annotation, preview, gallery export, download and
 * reports. Five pairs of option and selection collections feed one predicate. A change to any
 * selection list reruns DoFilter, which installs the predicate, clears the selection and current
 * photo, and then calls SetFilters to rebuild the option lists from the photos still visible. The
 * suspendFilter flag keeps these steps from re-entering one another, and the ribbon exposes the
 * commands wired in the constructor.
 */
using CMS.Controllers;
using CMS.Controllers.Photos;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.ViewModels.Ribbon;
using CMS.Views.Reports;
using CMS.WPF.Controls;
using CMS.WPF.Converters;
using ES.Tools.Core.MVVM;
using ES.Tools.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using WPFTools = ES.Tools.Core.MVVM;
using FilterAndPrintControls = CMS.Controllers.Reports;
using Binding = System.Windows.Data.Binding;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace CMS.ViewModels.Photos
{
    /// <summary>
    /// Presents a view for the photos of a project.
    /// </summary>
    public class PhotosViewModel : ProjectViewModelBase<PhotosController>
    {
        #region Private Fields

        /// <summary>
        /// Filled lazily by the Photos getter. Setting it to null forces a reload from the
        /// controller on the next read, which RefreshCommandExecute relies on.
        /// </summary>
        private ObservableCollection<PhotoModel> photos;
        /// <summary>
        /// Created on first read and never replaced, so bindings to SelectedPhotos stay valid.
        /// DoFilter clears it after each filter pass.
        /// </summary>
        private ObservableCollection<PhotoModel> selectedPhotos;
        /// <summary>
        /// Cache behind Occasions. Add, delete and edit reset it to null, so the next read fetches
        /// the list from the controller again.
        /// </summary>
        private List<string> occasions;
        private PhotoModel currentPhoto;

        /// <summary>
        /// True while filter state is changed in bulk. DoFilter returns early while it is set, so
        /// clearing several selection lists or rebuilding option lists does not start nested filter
        /// passes.
        /// </summary>
        private bool suspendFilter;
        /// <summary>
        /// Backing value of TextFilter. Filter reads this field directly, and null or whitespace
        /// means no text restriction.
        /// </summary>
        private string textFilter;

        private bool showFilterOptions;

        /// <summary>
        /// These rights are read once in the constructor and are readonly, so they keep their
        /// values even after Refresh installs a new controller.
        /// </summary>
        private readonly bool canDownload;
        private readonly bool canPrint;
        private readonly bool isClient;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Requires a current project: CurrentProjectID.Value throws InvalidOperationException when
        /// the session has none. The constructor wires each command and then sets up the five
        /// filter dimensions, each with an option list and a selection list.
        /// </summary>
        public PhotosViewModel()
            : base(new PhotosController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // Rights come from the controller that was passed to the base constructor and is
            // reachable as manager. Clients get add, delete and edit through isClient, but not
            // annotation editing.
            this.CanEdit = this.manager.CanEdit();
            this.canPrint = this.manager.CanPrint();
            this.canDownload = this.manager.CanDownload();
            this.isClient = this.manager.CanEditAsClient();
            // Each command pairs an Execute method with a CanExecute property. The command
            // parameter passed by bindings is ignored.
            this.RefreshCommand = new WPFTools.ActionCommand(param => this.RefreshCommandExecute(), param => this.RefreshCommandCanExecute);
            this.AddPhotoCommand = new WPFTools.ActionCommand((param) => this.AddPhotoCommandExecute(), (param) => this.AddPhotoCommandCanExecute);
            this.DeletePhotoCommand = new WPFTools.ActionCommand((param) => this.DeletePhotoCommandExecute(), (param) => this.DeletePhotoCommandCanExecute);
            this.EditPhotoCommand = new WPFTools.ActionCommand((param) => this.EditPhotoCommandExecute(), (param) => this.EditPhotoCommandCanExecute);
            this.ViewPhotoCommand = new WPFTools.ActionCommand((param) => this.ViewPhotoCommandExecute(), (param) => this.ViewPhotoCommandCanExecute);
            this.CreatePhotoGalleryCommand = new WPFTools.ActionCommand((param) => this.CreatePhotoGalleryCommandExecute(), (param) => this.CreatePhotoGalleryCommandCanExecute);
            this.EditAnnotationsCommand = new WPFTools.ActionCommand((param) => this.EditAnnotationsCommandExecute(), (param) => this.EditAnnotationsCommandCanExecute);
            this.DownloadPhotosCommand = new WPFTools.ActionCommand(param => this.DownloadPhotosCommandExecute(), param => this.DownloadPhotosCommandCanExecute);
            this.PrintCommand = new WPFTools.ActionCommand(param => this.PrintCommandExecute(), param => this.PrintCommandCanExecute);

            // Each option list gets a sort on its view, so the filter drop-downs show options
            // ordered no matter in which order SetFilters adds them. WBS items and companies sort
            // by Title, employees by Abbreviation.
            this.FilterWBSItems = new ObservableCollection<WBSItem>();
            this.FilterWBSItems.GetView().SortDescriptions.Add(new SortDescription("Title", ListSortDirection.Ascending));
            this.SelectedFilterWBSItems = new ObservableCollection<WBSItem>();
            // Only the selection lists are subscribed. Picking or unpicking an option reruns
            // filtering, while SetFilters rebuilding the option lists triggers nothing.
            this.SelectedFilterWBSItems.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterDates = new ObservableCollection<DateTime>();
            // A SortDescription with a null property name sorts by the items themselves. Dates
            // therefore show newest first, and below, occasions show alphabetically.
            this.FilterDates.GetView().SortDescriptions.Add(new SortDescription(null, ListSortDirection.Descending));
            this.SelectedFilterDates = new ObservableCollection<DateTime>();
            this.SelectedFilterDates.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterResponsibles = new ObservableCollection<Company>();
            this.FilterResponsibles.GetView().SortDescriptions.Add(new SortDescription("Title", ListSortDirection.Ascending));
            this.SelectedFilterResponsibles = new ObservableCollection<Company>();
            this.SelectedFilterResponsibles.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterPhotoTaken = new ObservableCollection<Employee>();
            this.FilterPhotoTaken.GetView().SortDescriptions.Add(new SortDescription("Abbreviation", ListSortDirection.Ascending));
            this.SelectedFilterPhotoTaken = new ObservableCollection<Employee>();
            this.SelectedFilterPhotoTaken.CollectionChanged += this.SelectedFilter_CollectionChanged;

            this.FilterOccasion = new ObservableCollection<string>();
            this.FilterOccasion.GetView().SortDescriptions.Add(new SortDescription(null, ListSortDirection.Ascending));
            this.SelectedFilterOccasion = new ObservableCollection<string>();
            this.SelectedFilterOccasion.CollectionChanged += this.SelectedFilter_CollectionChanged;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets if the current user has the rights to edit the photos.
        /// </summary>
        public bool CanEdit { get; private set; }

        /// <summary>
        /// Gets or sets if the filter options are expanded.
        /// </summary>
        public bool ShowFilterOptions
        {
            get
            {
                return this.showFilterOptions;
            }
            set
            {
                // Notifies only on a real change. The ribbon toggle built in GetRibbonMainTabItems
                // sets this property through its callback.
                if (this.showFilterOptions != value)
                {
                    this.showFilterOptions = value;
                    this.OnPropertyChanged(nameof(this.ShowFilterOptions));
                }
            }
        }

        /// <summary>
        /// Gets a list of photos.
        /// </summary>
        public ObservableCollection<PhotoModel> Photos
        {
            get
            {
                // The first read loads every photo of the project through the controller and wraps
                // each one in a PhotoModel. IsBusy is true during the load, so CanExecute checks
                // that test it report false. Several CanExecute properties read Photos.Count and
                // can therefore trigger this load themselves.
                if (this.photos == null)
                {
                    this.IsBusy = true;
                    this.photos = new ObservableCollection<PhotoModel>(this.manager.GetPhotos().ConvertAll(x => new PhotoModel(x, true)));
                    this.IsBusy = false;
                }
                return this.photos;
            }
        }

        /// <summary>
        /// Gets a list of all known occasion values.
        /// </summary>
        public List<string> Occasions
        {
            get
            {
                if (this.occasions == null)
                {
                    // Fetched from the controller once and kept until add, delete or edit resets
                    // the field.
                    this.occasions = this.manager.GetOccasions();
                }
                return this.occasions;
            }
        }

        /// <summary>
        /// Gets a list of selected photos.
        /// </summary>
        public ObservableCollection<PhotoModel> SelectedPhotos
        {
            get
            {
                if (this.selectedPhotos == null)
                {
                    this.selectedPhotos = new ObservableCollection<PhotoModel>();
                }
                return this.selectedPhotos;
            }
        }

        /// <summary>
        /// Gets or sets the current photo.
        /// </summary>
        public PhotoModel CurrentPhoto
        {
            get
            {
                return this.currentPhoto;
            }
            set
            {
                // Assigning the same instance raises nothing. The edit handler raises the
                // notification explicitly afterwards so that bindings update even in that case.
                if (this.currentPhoto != value)
                {
                    this.currentPhoto = value;
                    this.OnPropertyChanged(() => this.CurrentPhoto);
                }
            }
        }

        /// <summary>
        /// Gets the module.
        /// </summary>
        public override ModuleType Module
        {
            get { return ModuleType.Photos; }
        }

        #endregion Public Properties

        #region Implementations of Commands

        /// <summary>
        /// Gets the RefreshCommand.
        /// </summary>
        public ICommand RefreshCommand { get; private set; }

        /// <summary>
        /// Order matters here. First the filters are cleared against the old list. Then a new
        /// controller is installed and the photo cache is dropped. The change notification makes
        /// bindings read Photos again, which reloads it. Finally DoFilter attaches the predicate to
        /// the new collection's view and rebuilds the option lists from the fresh data.
        /// </summary>
        private void RefreshCommandExecute()
        {
            this.RemoveFilters();
            this.SetManager(new PhotosController(this.CurrentProjectID, UserSession.Instance.UserName));
            this.photos = null;
            // Assigned to the field, so no notification is raised here. DoFilter later sets
            // CurrentPhoto to null through the property.
            this.currentPhoto = null;
            this.OnPropertyChanged(() => this.Photos);
            this.DoFilter();
        }

        private bool RefreshCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the AddPhotoCommand.
        /// </summary>
        public ICommand AddPhotoCommand { get; private set; }

        /// <summary>
        /// If the user confirms, the upload dialog's changes are saved, and each uploaded photo is
        /// fetched again by ID from this controller so that the list holds the stored record.
        /// Photos the controller cannot find are skipped, and the last one added becomes
        /// CurrentPhoto. If the user cancels, the upload view model rolls its changes back.
        /// </summary>
        private void AddPhotoCommandExecute()
        {
            UploadPhotosViewModel viewModel = new UploadPhotosViewModel(true);
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                viewModel.SaveChanges();
                foreach (Photo photo in viewModel.Photos)
                {
                    Photo dbPhoto = this.manager.GetPhoto(photo.ID);
                    if (dbPhoto != null)
                    {
                        PhotoModel model = new PhotoModel(dbPhoto, true);
                        this.Photos.Add(model);
                        this.CurrentPhoto = model;
                    }
                }
                // New photos can bring new occasions and new option values, so the occasion cache
                // is dropped and the option lists are rebuilt. A new photo only shows if it passes
                // the current filter.
                this.occasions = null;
                this.SetFilters();
            }
            else
            {
                viewModel.RevertChanges();
            }
        }

        private bool AddPhotoCommandCanExecute
        {
            get
            {
                // Editors and clients may add photos. IsBusy blocks the command while photos are
                // loading.
                return !this.IsBusy && (this.CanEdit || this.isClient);
            }
        }

        /// <summary>
        /// Gets the DeletePhotoCommand.
        /// </summary>
        public ICommand DeletePhotoCommand { get; private set; }

        private void DeletePhotoCommandExecute()
        {
            // Only an explicit true counts as consent. False, or null when the message is
            // dismissed, leaves every photo in place.
            bool? createBackup = UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeletePhotosQuestion, MessageType.Question, false);
            if (createBackup == true)
            {
                // The loop iterates a copy, so removing rows from Photos cannot disturb the
                // enumeration even if the selection changes as rows disappear. Each deletion is
                // saved on its own, so earlier deletions stay stored if a later one fails.
                foreach (PhotoModel photo in this.SelectedPhotos.ToList())
                {
                    this.Photos.Remove(photo);
                    this.manager.DeletePhoto(photo.Photo);
                    this.manager.SaveChanges();
                }
                this.SetFilters();
                this.occasions = null;
            }
        }

        private bool DeletePhotoCommandCanExecute
        {
            get
            {
                return this.SelectedPhotos.Count > 0
                    && !this.IsBusy
                    && (this.CanEdit || this.isClient);
            }
        }

        /// <summary>
        /// Gets the EditPhotoCommand.
        /// </summary>
        public ICommand EditPhotoCommand { get; private set; }

        /// <summary>
        /// With exactly one selected photo, the single-photo editor opens on CurrentPhoto. With
        /// more than one, the multi-edit dialog opens on the whole selection using this controller.
        /// </summary>
        private void EditPhotoCommandExecute()
        {
            if (this.SelectedPhotos.Count == 1)
            {
                CollectionView view = this.Photos.GetView();
                // Photos are taken from the view, so hidden photos are left out and the ID list
                // follows the grid's current sort order.
                List<Photo> allPhotos = view.Cast<PhotoModel>().ToList().ConvertAll(x => x.Photo);
                // The editor is disposed when the using block ends, which is after the dialog
                // closes and after the list refresh below has run.
                using (PhotoViewModel viewModel = new PhotoViewModel(this.CurrentPhoto.Photo.ID, allPhotos.ConvertAll(x => x.ID)))
                {
                    viewModel.ItemSaved += (sender, e) =>
                    {
                        // The handler does its refresh work on the UI thread. It looks up
                        // the saved item by ID in the full list, not only among the visible rows.
                        DispatcherWrapper.Default.InvokeIfRequired(() =>
                        {
                            PhotoModel photo = this.Photos.FirstOrDefault(x => x.Photo.ID == e.Item);
                            if (photo != null)
                            {
                                // After a save, the controller reloads the record and its details.
                                // The image source is rebuilt only when the editor reports a
                                // rotation.
                                this.manager.RefreshPhoto(photo.Photo);
                                this.manager.LoadPhotoDetails(new List<Photo>() { photo.Photo });
                                if (viewModel.ImageRotated)
                                {
                                    photo.RefreshSource();
                                }
                                this.CurrentPhoto = photo;
                                this.OnPropertyChanged(() => this.CurrentPhoto);
                            }
                        }, System.Windows.Threading.DispatcherPriority.Normal);
                    };
                    if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
                    {
                        viewModel.SaveChanges();
                    }
                    // Re-applies the filter and sort to the edited values. A photo whose fields no
                    // longer match drops out of the view, and SetFilters then rebuilds the option
                    // lists.
                    view.Refresh();
                    this.SetFilters();
                }
            }
            else
            {
                List<Photo> photos = new List<Photo>();
                foreach (PhotoModel photo in this.SelectedPhotos)
                {
                    photos.Add(photo.Photo);
                }
                // The multi-edit view model shares this controller. After ApplyMultiEditValues,
                // SaveChanges stores the changes, and each photo is then refreshed from the
                // controller.
                MultiEditPhotosViewModel viewModel = new MultiEditPhotosViewModel(this.manager, photos);
                if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
                {
                    viewModel.ApplyMultiEditValues();
                    this.SaveChanges();
                    photos.ForEach(x => this.manager.RefreshPhoto(x));
                }
            }
            // Editing can change occasions in either branch, so the cache is dropped after both.
            this.occasions = null;
        }

        private bool EditPhotoCommandCanExecute
        {
            get
            {
                return this.SelectedPhotos.Count > 0
                    && !this.IsBusy
                    && (this.CanEdit || this.isClient);
            }
        }

        /// <summary>
        /// Gets the ViewPhotoCommand.
        /// </summary>
        public ICommand ViewPhotoCommand { get; private set; }

        private void ViewPhotoCommandExecute()
        {
            // Depends on CurrentPhoto being set, which ViewPhotoCommandCanExecute checks. The
            // preview is modal and its dialog result is ignored.
            PhotoPreviewViewModel viewModel = new PhotoPreviewViewModel(this.CurrentPhoto);
            ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
        }

        private bool ViewPhotoCommandCanExecute
        {
            get
            {
                return this.CurrentPhoto != null
                    && !this.IsBusy;
            }
        }

        /// <summary>
        /// Gets the CreatePhotoGalleryCommand.
        /// </summary>
        public ICommand CreatePhotoGalleryCommand { get; private set; }

        /// <summary>
        /// With no selection, every photo that passes the view's filter is exported. Otherwise the
        /// selected photos are exported in the order of their own view. For example, with 10
        /// photos, 4 of them visible and none selected, 4 are exported. No folder dialog opens when
        /// the resulting list is empty.
        /// </summary>
        private void CreatePhotoGalleryCommandExecute()
        {
            List<Photo> photos = new List<Photo>();
            if (this.SelectedPhotos.Count == 0) // Choose all
            {
                CollectionView view = this.Photos.GetView();
                foreach (PhotoModel photo in this.Photos)
                {
                    if (view.PassesFilter(photo))
                    {
                        photos.Add(photo.Photo);
                    }
                }
            }
            else // Choose selected only
            {
                foreach (PhotoModel photo in this.SelectedPhotos.GetView().Cast<PhotoModel>())
                {
                    photos.Add(photo.Photo);
                }
            }
            if (photos.Count > 0)
            {
                using (FolderBrowserDialog fileBrowserDialog = new FolderBrowserDialog()
                {
                    Description = CMS.ResX.CMS.PleaseChoosePath
                })
                {
                    if (fileBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Photo details are loaded first. Then the gallery is written into the
                            // chosen folder, and its index.html is opened through the shell with
                            // the default program. Any exception from these steps is shown to the
                            // user with its message instead of being propagated.
                            this.manager.LoadPhotoDetails(photos);
                            new CMS.Controllers.Photos.HtmlPhotoGallery(this.CurrentProject).Export(fileBrowserDialog.SelectedPath, photos);
                            Process.Start(new ProcessStartInfo(fileBrowserDialog.SelectedPath + @"\index.html") { UseShellExecute = true });
                        }
                        catch (Exception ex)
                        {
                            UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageGalleryCreationError + Environment.NewLine + ex.Message, MessageType.Error, false);
                        }
                    }
                }
            }
        }

        private bool CreatePhotoGalleryCommandCanExecute
        {
            get
            {
                // Needs download rights and at least one photo. Reading Photos here can trigger
                // the initial load.
                return this.canDownload
                    && this.Photos.Count > 0
                    && !this.IsBusy;
            }
        }

        /// <summary>
        /// Gets the EditAnnotationsCommand.
        /// </summary>
        public ICommand EditAnnotationsCommand { get; private set; }

        private void EditAnnotationsCommandExecute()
        {
            ImageEditorViewModel viewModel = new ImageEditorViewModel(this.manager, this.CurrentPhoto.Photo.ID);
            ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            // A full refresh always follows the dialog, because RefreshCommandCanExecute is always
            // true. It clears all filters, reloads the photos from a new controller and drops the
            // current photo.
            if (this.RefreshCommand.CanExecute(null))
            {
                this.RefreshCommand.Execute(null);
            }
        }

        private bool EditAnnotationsCommandCanExecute
        {
            get
            {
                // Unlike add, delete and edit, annotation editing needs CanEdit; client rights
                // alone are not enough.
                return !this.IsBusy
                    && this.CanEdit
                    && this.CurrentPhoto != null;
            }
        }

        /// <summary>
        /// Gets the command for downloading the selected photos.
        /// </summary>
        public ICommand DownloadPhotosCommand { get; private set; }

        /// <summary>
        /// Chooses photos the same way as the gallery command: the visible ones when nothing is
        /// selected, otherwise the selection.
        /// </summary>
        private void DownloadPhotosCommandExecute()
        {
            List<Photo> photos = new List<Photo>();
            if (this.SelectedPhotos.Count == 0) // Choose all
            {
                CollectionView view = this.Photos.GetView();
                foreach (PhotoModel photo in this.Photos)
                {
                    if (view.PassesFilter(photo))
                    {
                        photos.Add(photo.Photo);
                    }
                }
            }
            else // Choose selected only
            {
                foreach (PhotoModel photo in this.SelectedPhotos.GetView())
                {
                    photos.Add(photo.Photo);
                }
            }
            if (photos.Count > 0)
            {
                using (FolderBrowserDialog fileBrowserDialog = new FolderBrowserDialog()
                {
                    Description = CMS.ResX.CMS.PleaseChoosePath
                })
                {
                    if (fileBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            List<FileDownloadData> fileDownloadData = new List<FileDownloadData>();
                            foreach (Photo photo in photos)
                            {
                                // Photos without a GUID are skipped, because each download entry
                                // is identified by that value. The target keeps only the file name
                                // part: for example, FileName "site/p1.jpg" with chosen folder
                                // D:\Out gives D:\Out\p1.jpg. The CRC is passed when present and
                                // null otherwise.
                                if (photo.GUID.HasValue)
                                {
                                    string targetFileName = System.IO.Path.Combine(fileBrowserDialog.SelectedPath, System.IO.Path.GetFileName(photo.FileName));
                                    fileDownloadData.Add(new FileDownloadData()
                                    {
                                        FileName = targetFileName,
                                        ID = photo.GUID.Value,
                                        CRC = photo.CRC.HasValue ? new uint?((uint)photo.CRC.Value) : null
                                    });
                                }
                            }
                            // All entries go to one modal download dialog. It opens even when no
                            // chosen photo has a GUID and the list is empty.
                            FileDownloadViewModel viewModel = new FileDownloadViewModel(fileDownloadData);
                            ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageFileDownloadError + Environment.NewLine + ex.Message, MessageType.Error, false);
                        }
                    }
                }
            }
        }

        private bool DownloadPhotosCommandCanExecute
        {
            get
            {
                return !this.IsBusy
                    && this.canDownload
                    && this.Photos.Count > 0;
            }
        }

        /// <summary>
        /// Gets the command for printing reports.
        /// </summary>
        public ICommand PrintCommand { get; private set; }

        /// <summary>
        /// The report gets the selection if there is one, otherwise the visible photos in view
        /// order, along with CurrentPhoto and a photo filter control. Progress events from the
        /// report dialog are forwarded to this view model's progress methods, with the progress
        /// value converted to int. The report view model is disposed when the dialog closes.
        /// </summary>
        private void PrintCommandExecute()
        {
            UserControlPhotoFilter filter = new UserControlPhotoFilter();
            List<PhotoModel> selectedPhotos = null;
            if (this.SelectedPhotos != null && this.SelectedPhotos.Count > 0)
            {
                selectedPhotos = new List<PhotoModel>(this.SelectedPhotos);
            }
            else
            {
                CollectionView view = this.Photos.GetView();
                if (view != null)
                {
                    selectedPhotos = view.Cast<PhotoModel>().ToList();
                }
            }
            using (ReportsViewModel viewModel = new ReportsViewModel(this.Module, this.CurrentProjectID,
                new PhotosReportController(this.manager, this.CurrentPhoto, selectedPhotos, new FilterAndPrintControls.IUserControlFilter[] { filter })))
            {
                viewModel.StartProgress += (sender, args) => this.OnProgressStart();
                viewModel.EndProgress += (sender, args) => this.OnProgressEnd();
                viewModel.Progress += (sender, args) => this.OnProgress(Convert.ToInt32(args.Progress));
                ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            }
        }

        private bool PrintCommandCanExecute
        {
            get
            {
                // Unlike the other commands, printing does not check IsBusy.
                return this.canPrint
                    && this.Photos.Count > 0;
            }
        }

        #endregion Implementations of Commands

        #region Public Filter Properties

        /// <summary>
        /// Gets or sets the filter text.
        /// </summary>
        public string TextFilter
        {
            get
            {
                return this.textFilter;
            }
            set
            {
                // A changed text is filtered through RequestFilter rather than by calling DoFilter
                // directly.
                if (this.textFilter != value)
                {
                    this.textFilter = value;
                    this.OnPropertyChanged(() => this.TextFilter);
                    this.RequestFilter();
                }
            }
        }

        /// <summary>
        /// Gets a list of available WBS filter items.
        /// </summary>
        public ObservableCollection<WBSItem> FilterWBSItems { get; private set; }

        /// <summary>
        /// Gets a list of selected WBS filter items.
        /// </summary>
        public ObservableCollection<WBSItem> SelectedFilterWBSItems { get; private set; }

        /// <summary>
        /// Gets a list of available filter dates.
        /// </summary>
        public ObservableCollection<DateTime> FilterDates { get; private set; }

        /// <summary>
        /// Gets a list of selected filter dates.
        /// </summary>
        public ObservableCollection<DateTime> SelectedFilterDates { get; private set; }

        /// <summary>
        /// Gets a list of available filter responsibles.
        /// </summary>
        public ObservableCollection<Company> FilterResponsibles { get; private set; }

        /// <summary>
        /// Gets a list of selected filter responsibles.
        /// </summary>
        public ObservableCollection<Company> SelectedFilterResponsibles { get; private set; }

        /// <summary>
        /// Gets a list of available filter photo takers.
        /// </summary>
        public ObservableCollection<Employee> FilterPhotoTaken { get; private set; }

        /// <summary>
        /// Gets a list of selected filter photo takers.
        /// </summary>
        public ObservableCollection<Employee> SelectedFilterPhotoTaken { get; private set; }

        /// <summary>
        /// Gets a list of available filter occasions.
        /// </summary>
        public ObservableCollection<string> FilterOccasion { get; private set; }

        /// <summary>
        /// Gets a list of selected filter occasions.
        /// </summary>
        public ObservableCollection<string> SelectedFilterOccasion { get; private set; }

        #endregion Public Filter Properties

        #region Protected Methods

        /// <summary>
        /// Is called after the UI has been initialized.
        /// </summary>
        protected override void OnUIInitialized()
        {
            // First filter pass once the UI exists. Before this, SelectedFilter_CollectionChanged
            // ignores selection changes.
            this.DoFilter();
        }

        #endregion Protected Methods

        #region Private Methods

        private void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Filtering before UI initialization is skipped; OnUIInitialized runs the first pass
            // instead.
            if (this.IsUIInitialized)
            {
                this.DoFilter();
            }
        }

        /// <summary>
        /// Modifies the filters according to the current view.
        /// </summary>
        public override void SetFilters()
        {
            // Suspend filtering
            this.suspendFilter = true;
            // An option list is rebuilt only when nothing in it is selected, so a dimension with a
            // selection keeps its full options and the choice can still be changed. For example,
            // with WBS item A selected, FilterWBSItems stays as it was, while dates, companies,
            // takers and occasions are cleared and refilled from the photos that remain visible,
            // so those lists narrow to the matches.
            if (this.SelectedFilterWBSItems.Count == 0)
            {
                this.FilterWBSItems.Clear();
            }
            if (this.SelectedFilterDates.Count == 0)
            {
                this.FilterDates.Clear();
            }
            if (this.SelectedFilterResponsibles.Count == 0)
            {
                this.FilterResponsibles.Clear();
            }
            if (this.SelectedFilterPhotoTaken.Count == 0)
            {
                this.FilterPhotoTaken.Clear();
            }
            if (this.SelectedFilterOccasion.Count == 0)
            {
                this.FilterOccasion.Clear();
            }
            // Only photos visible in the view contribute. If the view is empty, the cleared lists
            // stay empty.
            CollectionView view = this.Photos.GetView();
            if (view != null && view.Count > 0)
            {
                foreach (Photo item in view.Cast<PhotoModel>().ToList().ConvertAll(x => x.Photo))
                {
                    // WBS filter
                    if (this.SelectedFilterWBSItems.Count == 0 && item.WBSItem != null && !this.FilterWBSItems.Contains(item.WBSItem))
                    {
                        this.FilterWBSItems.Add(item.WBSItem);
                    }
                    // Date filter
                    if (this.SelectedFilterDates.Count == 0 && item.PhotoTaken.HasValue && !this.FilterDates.Contains(item.PhotoTaken.Value.Date))
                    {
                        this.FilterDates.Add(item.PhotoTaken.Value.Date);
                    }
                    // Responsible filter
                    if (this.SelectedFilterResponsibles.Count == 0)
                    {
                        foreach (PhotoResponsible responsible in item.Responsibles)
                        {
                            if (responsible.Company != null && !this.FilterResponsibles.Contains(responsible.Company))
                            {
                                this.FilterResponsibles.Add(responsible.Company);
                            }
                        }
                    }
                    // Photo Taken By filter
                    if (this.SelectedFilterPhotoTaken.Count == 0 && !this.FilterPhotoTaken.Contains(item.PhotoTakenBy))
                    {
                        this.FilterPhotoTaken.Add(item.PhotoTakenBy);
                    }
                    // Occasion filter
                    if (this.SelectedFilterOccasion.Count == 0 && !string.IsNullOrWhiteSpace(item.Occasion) && !this.FilterOccasion.Contains(item.Occasion))
                    {
                        this.FilterOccasion.Add(item.Occasion);
                    }
                }
            }
            this.suspendFilter = false;
        }

        /// <summary>
        /// Removes all filters.
        /// </summary>
        public override void RemoveFilters()
        {
            // Suspension makes each Clear below return early from the DoFilter it triggers through
            // the selection handlers. A single full pass runs at the end.
            this.suspendFilter = true;
            this.SelectedFilterWBSItems.Clear();
            this.SelectedFilterDates.Clear();
            this.SelectedFilterResponsibles.Clear();
            this.SelectedFilterPhotoTaken.Clear();
            this.SelectedFilterOccasion.Clear();
            this.TextFilter = null;
            this.suspendFilter = false;
            this.DoFilter();
        }

        /// <summary>
        /// Filters the list of data using all available filter criteria.
        /// </summary>
        protected override void DoFilter()
        {
            // base.DoFilter runs on every call, even while filtering is suspended.
            base.DoFilter();
            if (this.suspendFilter)
            {
                return;
            }
            // The flag is held while the predicate is assigned, because assigning Filter refreshes
            // the view and could lead to nested calls.
            this.suspendFilter = true;
            CollectionView view = this.Photos.GetView();
            if (view != null)
            {
                view.Filter = new Predicate<object>(this.Filter);
                this.OnPropertyChanged(() => this.Photos);
            }
            this.suspendFilter = false;
            // Any filter pass drops the selection and the current photo. The option lists are then
            // rebuilt from the newly visible photos.
            this.SelectedPhotos.Clear();
            this.CurrentPhoto = null;
            this.SetFilters();
        }

        /// <summary>
        /// A photo passes when it matches the text and every dimension that has a selection; an
        /// empty selection list places no restriction. The text matches when CompareText reports a
        /// match for Description, Headline or Keywords. Objects that are not PhotoModel never pass.
        /// </summary>
        private bool Filter(object obj)
        {
            PhotoModel photoModel = obj as PhotoModel;
            if (photoModel == null)
            {
                return false;
            }
            Photo photo = photoModel.Photo;
            if (string.IsNullOrWhiteSpace(this.textFilter)
                || this.CompareText(photo.Description, textFilter)
                || this.CompareText(photo.Headline, textFilter)
                || this.CompareText(photo.Keywords, textFilter))
            {
                // A photo with no WBS item fails once any WBS item is selected, since null is not
                // in the selection.
                if (this.SelectedFilterWBSItems.Count == 0 || this.SelectedFilterWBSItems.Contains(photo.WBSItem))
                {
                    // Undated photos pass the date filter whatever dates are selected. For
                    // example, with one day selected, an undated photo stays visible while a photo
                    // from another day is hidden.
                    if (this.SelectedFilterDates.Count == 0
                        || !photo.PhotoTaken.HasValue
                        || this.SelectedFilterDates.Contains(photo.PhotoTaken.Value.Date))
                    {
                        // A photo passes when at least one of its responsibles has a selected
                        // company. A photo without responsibles fails once any company is
                        // selected.
                        if (this.SelectedFilterResponsibles.Count == 0
                            || photo.Responsibles.Any(x => this.SelectedFilterResponsibles.Contains(x.Company)))
                        {
                            if (this.SelectedFilterPhotoTaken.Count == 0
                                || this.SelectedFilterPhotoTaken.Contains(photo.PhotoTakenBy))
                            {
                                // Occasions are matched by exact equality through Contains on the
                                // selection list.
                                if (this.SelectedFilterOccasion.Count == 0 || this.SelectedFilterOccasion.Contains(photo.Occasion))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets a <see cref="DataGridBoundColumn"/> appropriate to the column type.
        /// </summary>
        /// <param name="columnType">One of the <see cref="ColumnType"/> values.</param>
        /// <returns>A bound column or null if not defined.</returns>
        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            // Column types not handled here return null. Binding paths go through the PhotoModel
            // wrapper; for example, ColumnType.Headline binds to "Photo.Headline".
            DataGridBoundColumn column = null;
            switch (columnType)
            {
                case ColumnType.ID:
                    column = new DataGridTextColumnEx() { Binding = new Binding(nameof(PhotoModel.Photo) + "." + nameof(Photo.ID)) };
                    break;
                case ColumnType.Headline:
                    column = new DataGridTextColumnEx() { Binding = new Binding(nameof(PhotoModel.Photo) + "." + nameof(Photo.Headline)) };
                    break;
                case ColumnType.WBS:
                    column = new DataGridTextColumnEx() { Binding = new Binding(nameof(PhotoModel.Photo) + "." + nameof(Photo.WBSItem)) };
                    break;
                case ColumnType.PhotoTaken:
                    // The date column formats its value through DateConverter and centers it with
                    // a TextBlock element style.
                    column = new DataGridTextColumnEx()
                    {
                        Binding = new Binding(nameof(PhotoModel.Photo) + "." + nameof(Photo.PhotoTaken))
                        {
                            Converter = new DateConverter()
                        },
                        ElementStyle = new Style(typeof(TextBlock))
                    };
                    column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
                    break;
                case ColumnType.PhotoTakenBy:
                    column = new DataGridTextColumnEx() { Binding = new Binding(nameof(PhotoModel.Photo) + "." + nameof(Photo.PhotoTakenBy)) };
                    break;
                case ColumnType.Keywords:
                    column = new DataGridTextColumnEx() { Binding = new Binding(nameof(PhotoModel.Photo) + "." + nameof(Photo.Keywords)) };
                    break;
                case ColumnType.EventOccasion:
                    column = new DataGridTextColumnEx() { Binding = new Binding(nameof(PhotoModel.Photo) + "." + nameof(Photo.Occasion)) };
                    break;
            }
            return column;
        }

        #endregion Private Methods

        #region Ribbon

        /// <summary>
        /// Gets a list of items to be included in the ribbon main tab.
        /// </summary>
        /// <returns>A list of ribbon items.</returns>
        public override IList<GroupDefinition> GetRibbonMainTabItems()
        {
            // Builds four ribbon groups in display order: photo actions, data tools, printing and
            // filters. Each button gets a command object, so its enabled state follows that
            // command's CanExecute.
            List<GroupDefinition> groups = new List<GroupDefinition>();
            groups.Add(new GroupDefinition(CMS.ResX.CMS.Photos, "Photos", new RibbonItem[]
            {
                new ButtonDefinition(CMS.ResX.CMS.Add, this.AddPhotoCommand, "Add", RibbonItemSize.Default,
                    new TooltipDefinition(CMS.ResX.CMS.AddPhoto, CMS.ResX.CMS.AddPhotoTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Remove, this.DeletePhotoCommand, "Delete", RibbonItemSize.Default,
                    new TooltipDefinition(CMS.ResX.CMS.RemovePhoto, CMS.ResX.CMS.RemovePhotoTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Edit, this.EditPhotoCommand, "Edit", RibbonItemSize.Default,
                    new TooltipDefinition(CMS.ResX.CMS.EditPhoto, CMS.ResX.CMS.EditPhotoTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Download, this.DownloadPhotosCommand, "Download", RibbonItemSize.Default,
                    new TooltipDefinition(CMS.ResX.CMS.DownloadPhoto, CMS.ResX.CMS.DownloadPhotoTooltip))
            }));
            groups.Add(new GroupDefinition(CMS.ResX.CMS.Data, "Database", new RibbonItem[]
            {
                new ButtonDefinition(CMS.ResX.CMS.EditAnnotations, this.EditAnnotationsCommand, "Annotations", RibbonItemSize.Default, CMS.ResX.CMS.EditAnnotationsTooltip),
                new ButtonDefinition(CMS.ResX.CMS.CreatePhotoGallery, this.CreatePhotoGalleryCommand, "PhotoGallery", RibbonItemSize.Default, CMS.ResX.CMS.CreatePhotoGalleryTooltip),
                new ButtonDefinition(CMS.ResX.CMS.EditVisibleColumns, this.EditColumnsCommand, "EditColumns", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.EditVisibleColumnsTooltip),
                new ButtonDefinition(CMS.ResX.CMS.ResetColumnWidths, this.ResetColumnWidthsCommand, "Reset", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.ResetColumnWidthsTooltip),
                new ButtonDefinition(CMS.ResX.CMS.Refresh, this.RefreshCommand, "Refresh", RibbonItemSize.MiddleOrSmaller, CMS.ResX.CMS.RefreshTooltip)
            }));
            groups.Add(new GroupDefinition(CMS.ResX.CMS.Print, "Printer", new RibbonItem[]
            {
                new ButtonDefinition(CMS.ResX.CMS.Reports, this.PrintCommand, "Printer", RibbonItemSize.Default, CMS.ResX.CMS.ReportsTooltip)
            }));
            groups.Add(new GroupDefinition(CMS.ResX.CMS.Filters, "Filter", new RibbonItem[]
            {
                new ButtonDefinition(CMS.ResX.CMS.Edit, this.EditFiltersCommand, "EditFilter", RibbonItemSize.MiddleOrSmaller,
                    new TooltipDefinition(CMS.ResX.CMS.EditFilters, CMS.ResX.CMS.EditFiltersTooltip)),
                new ToggleButtonDefinition(CMS.ResX.CMS.Options, null, x => this.ShowFilterOptions = x,
                    this.ShowFilterOptions, "FilterOptions", RibbonItemSize.MiddleOrSmaller,
                    new TooltipDefinition(CMS.ResX.CMS.FilterOptions, CMS.ResX.CMS.FilterOptionsTooltip)),
                new ButtonDefinition(CMS.ResX.CMS.Remove, this.RemoveFiltersCommand, "RemoveFilter", RibbonItemSize.MiddleOrSmaller,
                    new TooltipDefinition(CMS.ResX.CMS.RemoveFilters, CMS.ResX.CMS.RemoveFiltersTooltip)),
            }));
            return groups;
        }
        #endregion Ribbon
    }
}
