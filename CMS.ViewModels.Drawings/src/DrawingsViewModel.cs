/*
 * Runs the project's drawings screen. It loads the project's drawings through a
 * DrawingsController, offers filter option lists built from them, and wires ribbon commands that
 * open dialogs to add, upload, edit, copy, delete, view, download, archive and report drawings.
 * Permission flags read from the controller at construction gate most commands. Lookup lists load
 * lazily on first read and are set back to null to force a reload. Filtering goes through
 * DoFilter, which sets Filter on the Drawings collection view, clears the selection and calls
 * SetFilters to rebuild the option lists from the visible rows, while the suspendFilter flag
 * blocks nested passes.
 */
using CMS.Controllers;
using CMS.Controllers.Drawings;
using CMS.Controllers.Files;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.WPF.Controls;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace CMS.ViewModels.Drawings
{
    using CMS = CMS.ResX.CMS;

    /// <summary>
    /// Wraps the DrawingsController held by the base class as manager, created for the current
    /// project and user. Every data call below goes through it, and the bulk editor, the
    /// attachments dialog and the report controller are handed this same instance.
    /// </summary>
    public class DrawingsViewModel : ProjectViewModelBase<DrawingsController>
    {

        /// <summary>
        /// Backing field for Drawings, where null means not loaded yet. Assigning null and then
        /// raising Drawings makes the next read fetch the list from the controller again.
        /// </summary>
        ObservableCollection<Drawing> drawings;
        ObservableCollection<Drawing> selectedDrawings;
        Drawing currentDrawing;
        /// <summary>
        /// Lookup caches filled on first read of the matching property. Refresh clears all six, and
        /// EditOptions clears every one except wbsItems.
        /// </summary>
        List<Designer> designers;
        List<DesignPhase> designPhases;
        List<DesignState> designStates;
        List<DrawingKind> drawingKinds;
        List<DrawingType> drawingTypes;
        List<WBSItem> wbsItems;
        /// <summary>
        /// Created on the first folder-based download and reused for later ones, so the same dialog
        /// instance with its SelectedPath is shown again. It is disposed in Dispose.
        /// </summary>
        FolderBrowserDialog folderDialog;

        /// <summary>
        /// While true, DoFilter returns right after its base call. SetFilters, RemoveFilters and
        /// DoFilter raise it while they change collections or the view, so notifications fired by
        /// those changes cannot start a nested filter pass.
        /// </summary>
        bool suspendFilter;
        bool showFilterOptions;
        /// <summary>
        /// Backing field that Filter reads directly on every row. An empty or whitespace value
        /// turns the text test off.
        /// </summary>
        string textFilter;

        /// <summary>
        /// Permission flags read once in the constructor and kept for the view model's lifetime.
        /// Refresh swaps the controller but does not read these again.
        /// </summary>
        readonly bool canDownload;
        readonly bool canSend;
        readonly bool canArchive;
        readonly bool canPrint;
        readonly bool canUploadFiles;
        readonly bool canEdit;

        public DrawingsViewModel()
            : base(new DrawingsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // EditOptionsCommandCanExecute is a get-only auto-property, so it can only be assigned
            // here, next to the other permission reads.
            canEdit = manager.CanEdit();
            canDownload = manager.CanDownload();
            canSend = manager.CanEditSendingSlips();
            canArchive = manager.CanArchive();
            EditOptionsCommandCanExecute = manager.CanEditOptions();
            canPrint = manager.CanPrint();
            canUploadFiles = manager.CanUseFileServer();

            // Each command pairs an Execute method with a CanExecute property. Every lambda
            // ignores its parameter except DownloadDrawingCommand's, which passes it on as an
            // optional target path.
            RefreshCommand = new ActionCommand(param
           => RefreshCommandExecute(), param
           => RefreshCommandCanExecute);

            AddDrawingCommand = new ActionCommand(param
                => AddDrawingCommandExecute(),
                param => AddDrawingCommandCanExecute);

            UploadDrawingsCommand = new ActionCommand(param
                => UploadDrawingsCommandExecute(),
                param => UploadDrawingsCommandCanExecute);

            DeleteDrawingCommand = new ActionCommand(param
               => DeleteDrawingCommandExecute(),
               param => DeleteDrawingCommandCanExecute);

            EditDrawingCommand = new ActionCommand(param
                => EditDrawingCommandExecute(),
                param => EditDrawingCommandCanExecute);

            CopyDrawingCommand = new ActionCommand(param
                => CopyDrawingCommandExecute(),
                param => CopyDrawingCommandCanExecute);

            DownloadDrawingCommand = new ActionCommand(param
                => DownloadDrawingCommandExecute(param),
                param => DownloadDrawingCommandCanExecute);

            ViewDrawingCommand = new ActionCommand(param
               => ViewDrawingCommandExecute(),
               param => ViewDrawingCommandCanExecute);

            EditSendingItemsCommand = new ActionCommand(param
               => EditSendingItemsCommandExecute(),
               param => EditSendingItemsCommandCanExecute);

            ArchiveCommand = new ActionCommand(param
              => ArchiveCommandExecute(),
              param => ArchiveCommandCanExecute);

            EditOptionsCommand = new ActionCommand(param
                => EditOptionsCommandExecute(),
                param => EditOptionsCommandCanExecute);

            EditDrawingAttachmentsCommand = new ActionCommand(param
                => EditDrawingAttachmentsCommandExecute(),
                param => EditDrawingAttachmentsCommandCanExecute);

            PrintCommand = new ActionCommand(param
            => PrintCommandExecute(),
            param => PrintCommandCanExecute);

            // Each filter category gets two collections. One is the option list, sorted for
            // display: designers by Company, the rest by PrefixAndDescription. The other holds the
            // user's selection, and changes to it reach DoFilter through
            // SelectedFilter_CollectionChanged.
            FilterDesigners = [];
            FilterDesigners.AddSorting(new SortDescription("Company", ListSortDirection.Ascending));
            SelectedFilterDesigners = [];
            SelectedFilterDesigners.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterDrawingKinds = [];
            FilterDrawingKinds.AddSorting(new SortDescription("PrefixAndDescription", ListSortDirection.Ascending));
            SelectedFilterDrawingKinds = [];
            SelectedFilterDrawingKinds.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterDrawingTypes = [];
            FilterDrawingTypes.AddSorting(new SortDescription("PrefixAndDescription", ListSortDirection.Ascending));
            SelectedFilterDrawingTypes = [];
            SelectedFilterDrawingTypes.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterDesignPhases = [];
            FilterDesignPhases.AddSorting(new SortDescription("PrefixAndDescription", ListSortDirection.Ascending));
            SelectedFilterDesignPhases = [];
            SelectedFilterDesignPhases.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterDesignStates = [];
            FilterDesignStates.AddSorting(new SortDescription("PrefixAndDescription", ListSortDirection.Ascending));
            SelectedFilterDesignStates = [];
            SelectedFilterDesignStates.CollectionChanged += SelectedFilter_CollectionChanged;

            FilterWBSItems = [];
            FilterWBSItems.AddSorting(new SortDescription("PrefixAndDescription", ListSortDirection.Ascending));
            SelectedFilterWBSItems = [];
            SelectedFilterWBSItems.CollectionChanged += SelectedFilter_CollectionChanged;
        }

        #region View properties
        /// <summary>
        /// True only when the user may both edit and use the file server. This is the same gate
        /// that add, upload, delete, edit and copy use.
        /// </summary>
        public bool CanEdit => UploadDrawingsCommandCanExecute;

        /// <summary>
        /// Toggled from the ribbon's filter options button through the setter lambda given there.
        /// Change notification is raised only when the value really changes.
        /// </summary>
        public bool ShowFilterOptions
        {
            get
            {
                return showFilterOptions;
            }
            set
            {
                if (showFilterOptions != value)
                {
                    showFilterOptions = value;
                    OnPropertyChanged("ShowFilterOptions");
                }
            }
        }

        /// <summary>
        /// The first read loads every drawing of the project from the controller, with IsBusy
        /// raised around the call. Later reads return the cached collection until Refresh sets it
        /// to null. The collection always holds all drawings, because filtering is applied to its
        /// view and not here.
        /// </summary>
        public ObservableCollection<Drawing> Drawings
        {
            get
            {
                if (drawings == null)
                {
                    IsBusy = true;
                    drawings = new ObservableCollection<Drawing>(manager.GetDrawings());                    
                    IsBusy = false;
                }
                return drawings;
            }
        }
        /// <summary>
        /// Created empty on first read and never replaced, so bindings and the loops below always
        /// see the same instance. CopyDrawingCommandExecute writes to the field directly, which
        /// works because its CanExecute has already read this getter.
        /// </summary>
        public ObservableCollection<Drawing> SelectedDrawings
        {
            get
            {
                if (selectedDrawings == null)
                {
                    selectedDrawings = [];
                }
                return selectedDrawings;
            }
        }
        /// <summary>
        /// The single focused drawing, used by view, download-by-path, attachments, single edit and
        /// print. DoFilter sets it back to null after every filter pass.
        /// </summary>
        public Drawing CurrentDrawing
        {
            get
            {
                return currentDrawing;
            }
            set
            {
                if (currentDrawing != value)
                {
                    currentDrawing = value;
                    OnPropertyChanged(() => CurrentDrawing);
                }
            }
        }
        /// <summary>
        /// Loaded from the controller on first read. Both Refresh and EditOptions set the field to
        /// null so the next read reloads it.
        /// </summary>
        public List<Designer> Designers
        {
            get
            {
                if (designers == null)
                {
                    designers = manager.GetDesigners();
                }
                return designers;
            }
        }
        public List<DesignPhase> DesignPhases
        {
            get
            {
                if (designPhases == null)
                {
                    designPhases = manager.GetDesignPhases();
                }
                return designPhases;
            }
        }
        public List<DesignState> DesignStates
        {
            get
            {
                if (designStates == null)
                {
                    designStates = manager.GetDesignStates();
                }
                return designStates;
            }
        }
        public List<DrawingType> DrawingTypes
        {
            get
            {
                if (drawingTypes == null)
                {
                    drawingTypes = manager.GetDrawingTypes();
                }
                return drawingTypes;
            }
        }
        public List<DrawingKind> DrawingKinds
        {
            get
            {
                if (drawingKinds == null)
                {
                    drawingKinds = manager.GetDrawingKinds();
                }
                return drawingKinds;
            }
        }
        /// <summary>
        /// Loaded on first read. Unlike the other lookups, it is reset only by Refresh and not by
        /// EditOptions.
        /// </summary>
        public List<WBSItem> WBSItems
        {
            get
            {
                if (wbsItems == null)
                {
                    wbsItems = manager.GetWBSItems();
                }
                return wbsItems;
            }
        }
        /// <summary>
        /// Skal opdateres i databasen så snart den bliver redigeret
        /// i viewet - hvis feltet DrawingNumberDefinition bestit som property,
        /// så ville den først blive opdateret når man fx vælger et
        /// andet drawing i grid'et.
        /// </summary>
        public string DrawingNumberDefinition
        {
            // Reads and writes straight through CurrentProject with no backing field, so the value
            // lives on the project entity itself.
            get => CurrentProject.DrawingNumberDefinition;
            set
            {
                // Only a real change raises notifications. The validity flag and the example are
                // both computed from this value, so they are announced together with it.
                if (CurrentProject.DrawingNumberDefinition != value)
                {
                    CurrentProject.DrawingNumberDefinition = value;
                    OnPropertyChanged(() => DrawingNumberDefinition);
                    OnPropertyChanged(() => IsDrawingNumberDefinitionInValid);
                    OnPropertyChanged(() => DrawingNumberExample);
                }

            }
        }
        /// <summary>
        /// Builds a sample number by applying the current definition to the first drawing of the
        /// unfiltered collection. It returns null when there are no drawings or when the controller
        /// throws, which covers a definition that cannot be applied.
        /// </summary>
        public string DrawingNumberExample
        {
            get
            {
                // Reading Drawings here loads the list if it has not been loaded yet.
                if (Drawings.Count == 0)
                {
                    return null;
                }
                var drawing = Drawings[0];
                try
                {
                    return manager.GetDrawingNumberFromData(drawing);
                }
                catch 
                {
                    /// Ignore when the
                    /// Drawing definition is not correct!
                }
                return null;
            }
        }
        /// <summary>
        /// Asked of the controller on every read, with nothing cached. The UI therefore relies on
        /// the notification raised by the DrawingNumberDefinition setter to re-read it.
        /// </summary>
        public bool IsDrawingNumberDefinitionInValid => !manager.DrawingNumberIsValid(DrawingNumberDefinition);
        #endregion

        #region Command implementations
        /// <summary>
        /// Identifies this screen to the base class and to ReportsViewModel in PrintCommandExecute.
        /// </summary>
        public override ModuleType Module
        {
            get { return ModuleType.Drawings; }
        }

        public ICommand RefreshCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// The order matters. Filters are cleared against the old data first, then a new controller
        /// replaces the old one and the caches are nulled. Drawings is announced so bindings read
        /// it and trigger a fresh load, and finally DoFilter sets the filter on the new
        /// collection's view and rebuilds the option lists.
        /// </summary>
        void RefreshCommandExecute()
        {
            RemoveFilters();
            // The replacement controller is built from CurrentProjectID and the session user, the
            // same inputs the constructor uses. Entities from the old controller go away together
            // with the nulled caches.
            SetManager(new DrawingsController(CurrentProjectID, UserSession.Instance.UserName));
            drawings = null;
            currentDrawing = null;
            designers = null;
            designPhases = null;
            designStates = null;
            drawingKinds = null;
            drawingTypes = null;
            wbsItems = null;
            OnPropertyChanged(() => Drawings);
            DoFilter();
        }
        bool RefreshCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public ICommand AddDrawingCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Opens a DrawingViewModel built with no arguments. On OK it saves, fetches the drawing by
        /// its ID, loads its details, adds it to the list, rebuilds filter options and focuses it.
        /// Cancel leaves the list untouched, and a null result from GetDrawing adds nothing.
        /// </summary>
        void AddDrawingCommandExecute()
        {
            DrawingViewModel viewModelEdit = new DrawingViewModel();
            var dialogResult = ViewFactory.Instance.CreateView(viewModelEdit)
                .ShowDialog();
            if (dialogResult == true)
            {
                viewModelEdit.SaveChanges();
                // Re-reading by ID means the list holds the object returned by this screen's
                // controller, rather than the editor's CurrentDrawing instance.
                var drawing = manager.GetDrawing(viewModelEdit.CurrentDrawing.ID);
                if (drawing != null)
                {
                    manager.LoadDrawingDetails(new List<Drawing>() { drawing });
                    Drawings.Add(drawing);
                    // SetFilters adds the new drawing's designer, phase, state, kind, type and WBS
                    // item to any option list whose category has no selection.
                    SetFilters();
                    CurrentDrawing = drawing;
                }
            }
        }
        bool AddDrawingCommandCanExecute
        {
            get
            {
                return UploadDrawingsCommandCanExecute;
            }
        }

        public ICommand UploadDrawingsCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Lets the user pick any number of files, then shows the upload dialog. Its FileUploaded
        /// event runs the handler below once per uploaded file.
        /// </summary>
        void UploadDrawingsCommandExecute()
        {
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Filter = CMS.AllFiles + "|*.*",
                Title = CMS.PleaseSelectDrawingFilesToUpload,
                Multiselect = true,
            };
            var dialogResult = fileDialog.ShowDialog();
            if (dialogResult == true)
            {
                var fileViewModel = new FileUploadViewModel(new List<string>(fileDialog.FileNames));
                fileViewModel.FileUploaded += delegate (object sender, ItemEventArgs<FileData> args)
                {

                    /// For each file that is uploaded, a new drawing is added with a current version containing
                    /// the uploaded file. The user can edit the drawing number, and the other attributes afterwards.
                    var fileData = args.Item;
                    var drawing = manager.AddDrawing();
                    // The description defaults to the file name without its extension, so
                    // uploading "A-101.pdf" gives a drawing described as "A-101".
                    drawing.Description = System.IO.Path.GetFileNameWithoutExtension(fileData.FileName);
                    var drawingVersion = manager.AddDrawingVersion(drawing);
                    // The drawing joins the list before its file record is created, so it appears
                    // even when AddDrawingFile returns null. In that case SaveChanges is not
                    // called here.
                    Drawings.Add(drawing);
                    var drawingFile = manager.AddDrawingFile(drawingVersion, fileData.FileName);

                    if (drawingFile != null)
                    {
                        // Links the file record to the upload by the ID and size the upload
                        // reported, then saves once per file and focuses the new drawing.
                        drawingFile.GUID = fileData.ID;
                        drawingFile.FileSize = fileData.FileSize;
                        manager.SaveChanges();
                        CurrentDrawing = drawing;
                    }

                };
                ViewFactory.Instance.CreateView(fileViewModel).ShowDialog();
            }

        }
        bool UploadDrawingsCommandCanExecute
        {
            get
            {
                return canUploadFiles && canEdit;
            }
        }

        public ICommand DeleteDrawingCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Asks once for all selected drawings, and only a true answer deletes. Each drawing is
        /// deleted and saved on its own, so if one step throws, the deletions before it are already
        /// stored.
        /// </summary>
        void DeleteDrawingCommandExecute()
        {
            var confirm = UserNotificationService.Instance.Notify(CMS.MessageDeleteDrawingsQuestion, MessageType.WARNING);
            if (confirm == true)
            {
                // Loops over a copy of the selection, so removing rows from Drawings cannot
                // disturb the loop if the selection changes as rows disappear.
                foreach (var drawing in SelectedDrawings.ToList())
                {
                    manager.DeleteDrawing(drawing);
                    manager.SaveChanges();
                    Drawings.Remove(drawing);
                }
                // Rebuilds the option lists so values used only by the deleted drawings drop out.
                SetFilters();
            }
        }
        bool DeleteDrawingCommandCanExecute
        {
            get
            {
                return UploadDrawingsCommandCanExecute && SelectedDrawings.Count > 0;
            }
        }

        public ICommand EditDrawingCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Exactly one selected drawing opens the full editor, and two or more open the bulk
        /// editor. Both paths end with SetFilters so edited values appear in the option lists.
        /// </summary>
        void EditDrawingCommandExecute()
        {
            if (SelectedDrawings.Count == 1)
            {
                // The editor receives CurrentDrawing's ID, which this path expects to be set when
                // exactly one drawing is selected. It also gets the IDs of the drawings the
                // filtered, sorted view currently shows, in that order.
                var view = Drawings.GetView();
                var list = view.Cast<Drawing>().ToList();

                using (var viewModelEdit = new DrawingViewModel(CurrentDrawing.ID, list.ConvertAll(x => x.ID)))
                {
                    // Each time the editor reports a saved drawing, the matching entity in this
                    // list is reloaded and its details fetched, so the grid shows the stored
                    // values. IDs not in the list are ignored.
                    viewModelEdit.ItemSaved += delegate (object sender, ItemEventArgs<int> e)
                    {
                        var drawing = Drawings.FirstOrDefault(x => x.ID == e.Item);
                        if (drawing != null)
                        {
                            manager.RefreshDrawing(drawing);
                            manager.LoadDrawingDetails(new List<Drawing>() { drawing });
                        }
                    };
                    var dialogResult = ViewFactory.Instance.CreateView(viewModelEdit)
                        .ShowDialog();
                    // OK commits the editor's pending changes, and any other result, including
                    // closing the window, reverts them. The using block disposes the editor
                    // afterwards.
                    if (dialogResult == true)
                    {
                        viewModelEdit.SaveChanges();
                    }
                    else
                    {
                        viewModelEdit.RevertChanges();
                    }
                }

                // Re-applies filter and sort, since the edited values may move the drawing or hide
                // it.
                view.Refresh();
            }
            else
            {
                /// Multiple drawings is selected. Use dialog to edit values
                var selectedDrawings = new List<Drawing>(SelectedDrawings);
                // The bulk editor shares this screen's controller, so ApplyMultiEditValues changes
                // the same entities that SaveChanges then stores. Each edited drawing is reloaded
                // afterwards.
                MultiEditDrawingsViewModel viewModelEdit = new MultiEditDrawingsViewModel(manager, selectedDrawings);
                var dialogResult = ViewFactory.Instance.CreateView(viewModelEdit)
                    .ShowDialog();
                if (dialogResult == true)
                {
                    viewModelEdit.ApplyMultiEditValues();
                    SaveChanges();
                    selectedDrawings.ForEach(x => manager.RefreshDrawing(x));
                }
            }

            SetFilters();
        }
        bool EditDrawingCommandCanExecute
        {
            get
            {
                return !IsBusy && UploadDrawingsCommandCanExecute && SelectedDrawings.Count > 0;
            }
        }

        public ICommand CopyDrawingCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Copies the first selected drawing, which is the only one since CanExecute demands
        /// exactly one. It then saves and makes the copy the sole selected drawing. A null result
        /// leaves the list and selection unchanged.
        /// </summary>
        void CopyDrawingCommandExecute()
        {
            var drawing = manager.CopyDrawing(SelectedDrawings[0]);
            if (drawing != null)
            {
                Drawings.Add(drawing);
                manager.SaveChanges();
                selectedDrawings.Clear();
                selectedDrawings.Add(drawing);
                SetFilters();
            }

        }
        bool CopyDrawingCommandCanExecute
        {
            get
            {
                return !IsBusy && UploadDrawingsCommandCanExecute && SelectedDrawings.Count == 1;
            }
        }

        public ICommand DownloadDrawingCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// With no parameter, it asks for a folder and downloads every selected drawing into it,
        /// with IsBusy set meanwhile, and cancelling downloads nothing. With a parameter, its
        /// ToString value is the target path and only CurrentDrawing is downloaded.
        /// </summary>
        void DownloadDrawingCommandExecute(object obj)
        {
            if (obj == null)
            {
                if (folderDialog == null)
                {
                    folderDialog = new FolderBrowserDialog()
                    {
                        Description = CMS.ExportDrawings
                    };
                }
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    IsBusy = true;
                    foreach (var drawing in SelectedDrawings)
                    {
                        // Every drawing goes to the same folder. The path is read inside the loop
                        // but does not change.
                        var path = folderDialog.SelectedPath;
                        manager.DownloadFile(drawing, path, true);
                    }
                    IsBusy = false;
                }
            }
            else
            {
                var path = obj.ToString();
                IsBusy = true;
                manager.DownloadFile(CurrentDrawing, path, true);
                IsBusy = false;
            }
        }
        /// <summary>
        /// Enabled when not busy, with download permission, when at least one selected drawing has
        /// a current version with files. Selected drawings without files are still passed to
        /// DownloadFile.
        /// </summary>
        bool DownloadDrawingCommandCanExecute
        {
            get
            {
                return !IsBusy && canDownload && SelectedDrawings.Count > 0 &&
                    SelectedDrawings.Any(x => x.CurrentVersion != null && x.CurrentVersion.Files.Any());
            }
        }

        public ICommand ViewDrawingCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Picks the file to show. The only file of the current version is used directly, otherwise
        /// the user chooses one by name.
        /// </summary>
        void ViewDrawingCommandExecute()
        {
            DrawingFile drawingFile = null;
            if (CurrentDrawing.CurrentVersion.Files.Count == 1)
            {
                drawingFile = CurrentDrawing.CurrentVersion.Files.First();
            }
            else
            {
                var viewModel = new SelectFileViewModel(CurrentDrawing.CurrentVersion.Files.Select(x => x.FileName));
                var result = ViewFactory.Instance.CreateView(viewModel).ShowDialog();
                if (result == true)
                {
                    // Matches by file name and takes the first hit, so of two files with the same
                    // name the earlier one is shown.
                    foreach (var file in CurrentDrawing.CurrentVersion.Files)
                    {
                        if (file.FileName == viewModel.SelectedFile)
                        {
                            drawingFile = file;
                            break;
                        }
                    }
                }
            }

            // drawingFile stays null when the picker is cancelled, and then nothing happens.
            // Otherwise, whether the in-app preview is used or the file is opened through the
            // controller depends only on the assembly file being present in Globals.CurrentPath,
            // checked on each call.
            if (drawingFile != null)
            {
                /// Gnostice.Free.Documents assembly is found in the file structure, thus we can use it to show
                /// the drawing in it.
                if (System.IO.File.Exists(System.IO.Path.Combine(Globals.CurrentPath, "Gnostice.Free.Documents.dll")))
                {
                    // The whole file is downloaded into memory. A null or empty result is reported
                    // as missing or broken, and nothing is shown.
                    var filebytes = manager.DownloadFile(drawingFile);

                    if (filebytes == null || filebytes.Length == 0)
                    {
                        UserNotificationService.Instance.Notify(CMS.MessageFileNotFoundOrBroken, MessageType.ERROR);
                        return;
                    }

                    try
                    {
                        /// Create the PreviewViewModel
                        PreviewViewModel viewModelEdit = new PreviewViewModel(drawingFile.FileName, new System.IO.MemoryStream(filebytes));
                        ViewFactory.Instance.CreateView(viewModelEdit)
                            .ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        // Errors from building or showing the preview are shown to the user as a
                        // message instead of propagating.
                        UserNotificationService.Instance.Notify(ex.Message, MessageType.ERROR);
                        return;
                    }
                }
                else
                {
                    // Gnostice.Free.Documents assembly is not found in the file structure, thus we open
                    // the selected drawing file directly
                    manager.OpenDrawing(drawingFile);
                }
            }
        }
        /// <summary>
        /// Requires the file-server permission and a current drawing whose current version has at
        /// least one file. That guarantees the single-file path or the picker always has something
        /// to pick.
        /// </summary>
        bool ViewDrawingCommandCanExecute
        {
            get
            {
                return canUploadFiles && CurrentDrawing != null && CurrentDrawing.CurrentVersion != null &&
                    CurrentDrawing.CurrentVersion.Files.Any();
            }
        }

        public ICommand EditSendingItemsCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Opens the sending-items dialog and saves only on OK. The dialog is disposed either way.
        /// </summary>
        void EditSendingItemsCommandExecute()
        {
            using (var viewModel = new SendingItemsViewModel())
            {
                var dialogResult = ViewFactory.Instance.CreateView(viewModel).ShowDialog();
                if (dialogResult == true)
                {
                    viewModel.SaveChanges();
                }
            }
        }
        bool EditSendingItemsCommandCanExecute
        {
            get
            {
                // Counts all loaded drawings, not only the filtered ones. Reading Drawings here
                // loads them if needed.
                return Drawings.Count > 0 && canSend;
            }
        }

        public ICommand ArchiveCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Asks about compression before asking for a folder. Only an explicit false stops; any
        /// other answer continues. The export covers the selected drawings, and its errors are
        /// shown as messages.
        /// </summary>
        void ArchiveCommandExecute()
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog()
            {
                Description = CMS.PleaseChoosePath,
                ShowNewFolderButton = true
            })
            {
                var choice = UserNotificationService.Instance.Notify(CMS.MessageArchiveOldDrawingsQuestion, MessageType.Question, true);
                /// choice == true betyder valgt at komprimere.
                if (choice == false)
                {
                    return;
                }
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // choice == true turns the answer into the compression flag: true
                        // compresses and any other non-false answer exports without compression.
                        manager.ExportAllDrawings(folderDialog.SelectedPath, choice == true, SelectedDrawings);
                    }
                    catch (Exception ex)
                    {
                        UserNotificationService.Instance.Notify(ex.Message, MessageType.ERROR);
                    }
                }
            }
        }
        bool ArchiveCommandCanExecute
        {
            get
            {
                return canArchive && SelectedDrawings.Count > 0;
            }
        }

        public ICommand EditOptionsCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// On OK, it saves the option changes and nulls the designer, state, phase, kind and type
        /// caches. It then reloads each drawing and the project so their references and settings
        /// reflect the stored options, rebuilds the filter lists and announces CurrentProject.
        /// </summary>
        void EditOptionsCommandExecute()
        {
            using (var viewModel = new DrawingOptionsViewModel())
            {                
                var dialogResult = ViewFactory.Instance.CreateView(viewModel).ShowDialog();
                if (dialogResult == true)
                {
                    viewModel.SaveChanges();
                    designers = null;
                    designStates = null;
                    designPhases = null;
                    drawingKinds = null;
                    drawingTypes = null;
                    foreach (var drawing in Drawings)
                    {
                        manager.RefreshDrawing(drawing);
                    }
                    manager.RefreshProject(CurrentProject);
                    SetFilters();
                    OnPropertyChanged(() => CurrentProject);
                }
            }
        }
        /// <summary>
        /// Set only in the constructor from the controller's options permission.
        /// </summary>
        bool EditOptionsCommandCanExecute { get; }

        public ICommand EditDrawingAttachmentsCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// The attachments dialog works on CurrentDrawing through the shared controller.
        /// SaveChanges runs after the dialog closes, however it was closed.
        /// </summary>
        void EditDrawingAttachmentsCommandExecute()
        {
            using (var viewModel = new AttachmentsViewModel<Drawing,DrawingAttachment>(CurrentDrawing, manager))
            {
                ViewFactory.Instance.CreateView(viewModel).ShowDialog();
                viewModel.SaveChanges();
            }
        }
        bool EditDrawingAttachmentsCommandCanExecute
        {
            get
            {
                // CanEdit already requires canUploadFiles, so beyond that this check only adds the
                // need for a current drawing.
                return canUploadFiles && CanEdit && CurrentDrawing != null;
            }
        }
        #endregion

        #region Filter implementations
        /// <summary>
        /// Setting a new value asks the base class to filter through RequestFilter. Filter reads
        /// the backing field at the time it runs.
        /// </summary>
        public string TextFilter
        {
            get
            {
                return textFilter;
            }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    RequestFilter();
                }
            }
        }

        /// <summary>
        /// Option lists shown for each category. SetFilters refills them only with values found on
        /// visible drawings, except for a category that has a selection, whose list it leaves as it
        /// is.
        /// </summary>
        public ObservableCollection<Designer> FilterDesigners
        {
            get;
        }
        /// <summary>
        /// User selections per category, where an empty selection means no restriction in Filter.
        /// Any change to them reaches DoFilter through SelectedFilter_CollectionChanged.
        /// </summary>
        public ObservableCollection<Designer> SelectedFilterDesigners
        {
            get;
        }
        public ObservableCollection<DrawingKind> FilterDrawingKinds
        {
            get;
        }
        public ObservableCollection<DrawingKind> SelectedFilterDrawingKinds
        {
            get;
        }
        public ObservableCollection<DrawingType> FilterDrawingTypes
        {
            get;
        }
        public ObservableCollection<DrawingType> SelectedFilterDrawingTypes
        {
            get;
        }
        public ObservableCollection<DesignPhase> FilterDesignPhases
        {
            get;
        }
        public ObservableCollection<DesignPhase> SelectedFilterDesignPhases
        {
            get;
        }
        public ObservableCollection<DesignState> FilterDesignStates
        {
            get;
        }
        public ObservableCollection<DesignState> SelectedFilterDesignStates
        {
            get;
        }
        public ObservableCollection<WBSItem> FilterWBSItems
        {
            get;
        }
        public ObservableCollection<WBSItem> SelectedFilterWBSItems
        {
            get;
        }

        /// <summary>
        /// The first filter pass happens here, once the UI exists, because
        /// SelectedFilter_CollectionChanged ignores selection changes before that.
        /// </summary>
        protected override void OnUIInitialized()
        {
            DoFilter();
        }
        /// <summary>
        /// Shared handler for all six selection collections. Any add, remove or clear re-runs the
        /// full filter, unless suspendFilter stops it inside DoFilter.
        /// </summary>
        void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IsUIInitialized)
            {
                DoFilter();
            }
        }
        /// <summary>
        /// Rebuilds option lists from the drawings the view currently shows. A category with a
        /// selection is skipped, so its list keeps every option and the choice can be widened. For
        /// example, with designer A selected, the phase list shows only phases used by A's visible
        /// drawings while the designer list stays unchanged.
        /// </summary>
        public override void SetFilters()
        {
            suspendFilter = true;

            /// Kun filtrer i den gruppe som ikke er valgt
            if (SelectedFilterDesigners.Count == 0)
            {
                FilterDesigners.Clear();
            }
            if (SelectedFilterDesignPhases.Count == 0)
            {
                FilterDesignPhases.Clear();
            }
            if (SelectedFilterDesignStates.Count == 0)
            {
                FilterDesignStates.Clear();
            }
            if (SelectedFilterDrawingKinds.Count == 0)
            {
                FilterDrawingKinds.Clear();
            }
            if (SelectedFilterDrawingTypes.Count == 0)
            {
                FilterDrawingTypes.Clear();
            }
            if (SelectedFilterWBSItems.Count == 0)
            {
                FilterWBSItems.Clear();
            }
            // If the collection has no view, the cleared lists stay empty.
            var view = Drawings.GetView();
            if (view != null)
            {
                // Contains skips duplicates, so each option appears once, and null values are
                // never added.
                var list = view.Cast<Drawing>().ToList();
                foreach (var item in list)
                {
                    if (SelectedFilterDesigners.Count == 0 && item.Designer != null && !FilterDesigners.Contains(item.Designer))
                    {
                        FilterDesigners.Add(item.Designer);
                    }
                    if (SelectedFilterDesignPhases.Count == 0 && item.DesignPhase != null && !FilterDesignPhases.Contains(item.DesignPhase))
                    {
                        FilterDesignPhases.Add(item.DesignPhase);
                    }
                    if (SelectedFilterDesignStates.Count == 0 && item.DesignState != null && !FilterDesignStates.Contains(item.DesignState))
                    {
                        FilterDesignStates.Add(item.DesignState);
                    }
                    if (SelectedFilterDrawingKinds.Count == 0 && item.DrawingKind != null && !FilterDrawingKinds.Contains(item.DrawingKind))
                    {
                        FilterDrawingKinds.Add(item.DrawingKind);
                    }
                    if (SelectedFilterDrawingTypes.Count == 0 && item.DrawingType != null && !FilterDrawingTypes.Contains(item.DrawingType))
                    {
                        FilterDrawingTypes.Add(item.DrawingType);
                    }
                    if (SelectedFilterWBSItems.Count == 0 && item.WBSItem != null && !FilterWBSItems.Contains(item.WBSItem))
                    {
                        FilterWBSItems.Add(item.WBSItem);
                    }
                }
            }
            suspendFilter = false;
        }

        public override void RemoveFilters()
        {
            /// Clearing registered filters:
            /// All the SelectedFilter-collections are cleared.
            /// The FilterXX collection will be repopulated in the SetFilters-method.
            suspendFilter = true;
            // Each Clear fires SelectedFilter_CollectionChanged, and setting TextFilter calls
            // RequestFilter. With suspendFilter set, any DoFilter these trigger returns early, and
            // the single DoFilter at the end applies the cleared state once.
            SelectedFilterDesigners.Clear();
            SelectedFilterDesignPhases.Clear();
            SelectedFilterDesignStates.Clear();
            SelectedFilterDrawingKinds.Clear();
            SelectedFilterDrawingTypes.Clear();
            SelectedFilterWBSItems.Clear();
            TextFilter = null;
            suspendFilter = false;
            DoFilter();
        }
        /// <summary>
        /// base.DoFilter runs even while suspended. The rest sets Filter as the view's predicate,
        /// announces Drawings, clears the selection and current drawing, and rebuilds the option
        /// lists.
        /// </summary>
        protected override void DoFilter()
        {
            base.DoFilter();
            if (suspendFilter)
            {
                return;
            }
            suspendFilter = true;
            var view = Drawings.GetView();
            if (view != null)
            {
                view.Filter = Filter;
                OnPropertyChanged(() => Drawings);
            }
            suspendFilter = false;
            // Clearing the selection after every pass keeps hidden drawings from staying selected
            // and being affected by delete, download or archive.
            SelectedDrawings.Clear();
            CurrentDrawing = null;
            // SetFilters runs after the flag is lowered and raises it again itself.
            SetFilters();
        }
        /// <summary>
        /// A drawing passes when it matches the text and, for every category with a non-empty
        /// selection, its value is one of those selected: OR within a category, AND across
        /// categories. For example, with designers {A, B} and phase {P1} selected, a B drawing in
        /// P1 passes and an A drawing in P2 fails. A drawing with no designer fails once any
        /// designer is selected, because option lists never offer null.
        /// </summary>
        bool Filter(object obj)
        {
            var drawing = obj as Drawing;
            if (drawing != null)
            {
                // The text may match either Description or Number through CompareText. Blank
                // filter text lets every drawing through this step.
                if (string.IsNullOrWhiteSpace(textFilter) || CompareText(drawing.Description, textFilter) ||
                    CompareText(drawing.Number, textFilter))
                {
                    if (SelectedFilterDesigners.Count <= 0 || SelectedFilterDesigners.Contains(drawing.Designer))
                    {
                        if (SelectedFilterDesignPhases.Count <= 0 || SelectedFilterDesignPhases.Contains(drawing.DesignPhase))
                        {
                            if (SelectedFilterDesignStates.Count <= 0 || SelectedFilterDesignStates.Contains(drawing.DesignState))
                            {
                                if (SelectedFilterDrawingKinds.Count <= 0 || SelectedFilterDrawingKinds.Contains(drawing.DrawingKind))
                                {
                                    if (SelectedFilterDrawingTypes.Count <= 0 || SelectedFilterDrawingTypes.Contains(drawing.DrawingType))
                                    {
                                        if (SelectedFilterWBSItems.Count <= 0 || SelectedFilterWBSItems.Contains(drawing.WBSItem))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Maps a column type to a grid column bound to the matching drawing property. Designer
        /// shows Designer.Company and Version shows CurrentVersion.Index. Types with an empty case,
        /// and any type not listed, return null.
        /// </summary>
        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            DataGridBoundColumn column = null;
            switch (columnType)
            {
                case ColumnType.ID:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("ID")
                    };
                    break;
                case ColumnType.Number:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("Number")
                    };
                    break;
                case ColumnType.Version:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("CurrentVersion.Index")
                    };
                    break;
                case ColumnType.Description:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("Description")
                    };
                    break;
                case ColumnType.Designer:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("Designer.Company")
                    };
                    break;
                case ColumnType.DrawingKind:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("DrawingKind")
                    };
                    break;
                case ColumnType.DrawingType:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("DrawingType")
                    };
                    break;
                case ColumnType.DesignPhase:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("DesignPhase")
                    };
                    break;
                case ColumnType.DesignState:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("DesignState")
                    };
                    break;
                case ColumnType.CustomAttribute:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("CustomAttribute")
                    };
                    break;
                case ColumnType.WBSItem:
                    column = new DataGridTextColumnEx
                    {
                        Binding = new Binding("WBSItem")
                    };
                    break;
                case ColumnType.WBSItemNumber:
                    break;
                case ColumnType.DesignerNumber:
                    break;
                case ColumnType.DrawingFilename:
                    break;
                case ColumnType.DrawingFileType:
                    break;
                case ColumnType.DrawingFileSize:
                    break;
                case ColumnType.DrawingRevision:
                    break;
                case ColumnType.DrawingPageCount:
                    break;
                case ColumnType.DrawingDate:
                    break;
                case ColumnType.DrawingSector:
                    break;
            }
            return column;
        }
        #endregion

        #region Report implementations
        public ICommand PrintCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Reports the selected drawings, or if none are selected, every drawing the filtered view
        /// shows in view order. If there is no view, a null list is passed. Progress events from
        /// the report dialog are forwarded to this screen's progress methods, and the dialog is
        /// disposed in finally even if showing it throws.
        /// </summary>
        void PrintCommandExecute()
        {
            List<Drawing> selected = null;
            /// If any drawings are selected, print selected drawings
            if (SelectedDrawings != null && SelectedDrawings.Count > 0)
            {
                selected = new List<Drawing>(SelectedDrawings);
            }
            /// If no drawings are selected, print all (filtered) drawings in the view
            else
            {
                var view = Drawings.GetView();
                if (view != null)
                {
                    selected = view.Cast<Drawing>().ToList();
                }
            }
            ReportsViewModel viewModel = new ReportsViewModel(Module, CurrentProjectID,
                new DrawingsReportController(CurrentProject, manager, CurrentDrawing, selected));
            try
            {
                viewModel.StartProgress += delegate (object sender, EventArgs args)
                {
                    OnProgressStart();
                };
                viewModel.EndProgress += delegate (object sender, EventArgs args)
                {
                    OnProgressEnd();
                };
                viewModel.Progress += delegate (object sender, ProgressEventArgs args)
                {
                    OnProgress(Convert.ToInt32(args.Progress));
                };
                ViewFactory.Instance.CreateView(viewModel).ShowDialog();
            }
            finally
            {
                viewModel?.Dispose();
            }
        }
        bool PrintCommandCanExecute
        {
            get
            {
                // Enabled with print permission and at least one loaded drawing, whether or not it
                // is filtered out.
                return canPrint && Drawings.Count > 0;
            }
        }
        #endregion

        /// <summary>
        /// Builds the ribbon groups for drawing actions, sending, database options and columns,
        /// reports and filters. Commands are passed as objects, so their CanExecute controls
        /// whether each button is enabled. The filter options toggle gets the value
        /// ShowFilterOptions has when the ribbon is built and writes changes back through its
        /// lambda.
        /// </summary>
        public override IList<ViewModels.Ribbon.GroupDefinition> GetRibbonMainTabItems()
        {
            var items = new List<ViewModels.Ribbon.GroupDefinition>
            {
                new ViewModels.Ribbon.GroupDefinition(CMS.Drawings, "Drawings",
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Add, AddDrawingCommand, "Add"
                    , tooltip: new ViewModels.Ribbon.TooltipDefinition(CMS.AddDrawing, CMS.AddDrawingTooltip)
                    ),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Remove, DeleteDrawingCommand, "Delete"
                    , tooltip: new ViewModels.Ribbon.TooltipDefinition(CMS.RemoveDrawing, CMS.RemoveDrawingTooltip)
                    ),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Edit, EditDrawingCommand, "Edit"
                    , tooltip: new ViewModels.Ribbon.TooltipDefinition(CMS.EditDrawing, CMS.EditDrawingTooltip)
                    ),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Copy, CopyDrawingCommand, "Copy"
                    , tooltip: new ViewModels.Ribbon.TooltipDefinition(CMS.CopyDrawing, CMS.CopyDrawingTooltip)
                    ),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Import, UploadDrawingsCommand, "Upload"
                    , tooltip: new ViewModels.Ribbon.TooltipDefinition(CMS.ImportDrawings,CMS.ImportDrawingsTooltip)
                    ),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Export, DownloadDrawingCommand, "Download"
                    ,tooltip:new ViewModels.Ribbon.TooltipDefinition(CMS.ExportDrawings, CMS.ExportDrawingsTooltip)
                    ),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Show, ViewDrawingCommand, "View"
                    ,tooltip:new ViewModels.Ribbon.TooltipDefinition( CMS.ShowDrawing, CMS.ShowDrawingTooltip)
                    )
                ),
                new ViewModels.Ribbon.GroupDefinition(CMS.DispatchDrawing, "Send",
                    new ViewModels.Ribbon.ButtonDefinition(CMS.DispatchDrawing, EditSendingItemsCommand, "Send"
                    ,tooltip: new ViewModels.Ribbon.TooltipDefinition(CMS.DispatchDrawing, CMS.DispatchDrawingTooltip)
                    )
                ),
                new ViewModels.Ribbon.GroupDefinition(CMS.Data, "Database",
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Options, EditOptionsCommand, "Options"
                    , tooltip:new ViewModels.Ribbon.TooltipDefinition(CMS.Options, CMS.OptionsTooltip)
                    ),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.ArchiveDrawings, ArchiveCommand, "Archive"
                    ,tooltip: CMS.ArchiveDrawingsTooltip
                    ),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.EditVisibleColumns, EditColumnsCommand, "EditColumns", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller,
                    tooltip: CMS.EditVisibleColumnsTooltip),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.ResetColumnWidths, ResetColumnWidthsCommand, "Reset", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller,
                    tooltip: CMS.ResetColumnWidthsTooltip),
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Refresh, RefreshCommand, "Refresh", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller
                    , tooltip:CMS.RefreshTooltip)
                ),
                new ViewModels.Ribbon.GroupDefinition(CMS.Print, "Printer",
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Reports, PrintCommand, "Printer"
                    , tooltip:CMS.ReportsTooltip)
                ),
                new ViewModels.Ribbon.GroupDefinition(CMS.Filters, "Filter",
                    new ViewModels.Ribbon.ButtonDefinition(CMS.Edit, EditFiltersCommand, "EditFilter", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller
                    , tooltip:CMS.EditFiltersTooltip),
                    new ViewModels.Ribbon.ToggleButtonDefinition(CMS.Options, null, x => ShowFilterOptions = x, ShowFilterOptions, "FilterOptions", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller,
                    tooltip: CMS.FilterOptionsTooltip),
                    new ViewModels.Ribbon.ButtonDefinition( CMS.Remove,RemoveFiltersCommand, "RemoveFilter", ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller,
                    tooltip: CMS.RemoveFiltersTooltip)
                )
            };
            return items;
        }

        /// <summary>
        /// Disposes the folder dialog kept for downloads. The archive dialog is disposed by its own
        /// using block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                folderDialog?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
