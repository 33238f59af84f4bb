/*
 * Presents one drawing version for editing: its change entries, its attached files, the design
 * phase and state lookup lists, and the drawn-by and approved-by texts. Each user action becomes a
 * call on the DrawingsController given to the constructor. Permission flags are read from the
 * controller once, at construction, and combined with the version's lock state in CanEditVersion,
 * which gates every command that changes the version. Lists are loaded from the controller on
 * first read and then kept for the life of the instance. Uploads, downloads, previews and pickers
 * are run as modal dialogs created through ViewFactory.
 */
namespace CMS.ViewModels.Drawings
{
    using System.Collections.Generic;
    using System.IO;
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    using ES.Tools.Core.MVVM;

    using CMS.Controllers.Drawings;
    using CMS.Controllers.Files;
    using CMS.Infrastructure.UserNotifications;
    using CMS.Model;
    using CMS.Tools.General;
    using CMS.ViewModels.General;

    /// <summary>
    /// The drawing version view model
    /// </summary>
    /// <seealso cref="CMS.ViewModels.General.ProjectViewModelBase{CMS.Controllers.Drawings.DrawingsController}" />
    public class DrawingVersionViewModel : ProjectViewModelBase<DrawingsController>
    {
        #region Fields

        /// <summary>
        /// Filled by DrawingChanges on first read. The add and delete commands then update it
        /// alongside the controller, so the bound list stays in step without reloading.
        /// </summary>
        private ObservableCollection<DrawingChange> drawingChanges;
        private DrawingChange currentDrawingChange;
        private DrawingFile currentDrawingFile;
        /// <summary>
        /// Filled on first read of DesignPhases and DesignStates and never reloaded by this
        /// instance, so later changes on the controller side are not picked up here.
        /// </summary>
        private List<DesignPhase> designPhases;
        private List<DesignState> designStates;

        /// <summary>
        /// Created on first use and reused afterwards, so title, filter and multiselect are set
        /// only once. The save dialog's FileName is reset on each download.
        /// </summary>
        private Microsoft.Win32.OpenFileDialog openFileDialog;
        private Microsoft.Win32.SaveFileDialog saveFileDialog;

        /// <summary>
        /// Copied from the controller in the constructor. A permission change after construction is
        /// not reflected in the command states.
        /// </summary>
        readonly bool canDownload;
        readonly bool canUploadFiles;

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingVersionViewModel"/> class.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="manager">The manager.</param>
        public DrawingVersionViewModel(DrawingVersion version, DrawingsController manager) : base(manager)
        {
            // The version may be null. CanEditVersion and DrawingChanges both check for that, but
            // several execute methods dereference it directly and rely on their can-execute
            // checks.
            this.CurrentDrawingVersion = version;
            this.CanEdit = manager.CanEdit();
            this.canDownload = manager.CanDownload();
            this.canUploadFiles = manager.CanUseFileServer();

            // Each can-execute lambda reads a property rather than a captured value, so every
            // check sees the current selection and lock state.
            this.AddDrawingFileCommand = new ActionCommand(
                param => this.AddDrawingFileCommandExecute(),
                param => this.AddDrawingFileCommandCanExecute);

            this.DeleteDrawingFileCommand = new ActionCommand(
                param => this.DeleteDrawingFileCommandExecute(),
                param => this.DeleteDrawingFileCommandCanExecute);

            this.DownloadDrawingFileCommand = new ActionCommand(
                param => this.DownloadDrawingFileCommandExecute(),
                param => this.DownloadDrawingFileCommandCanExecute);

            this.ViewDrawingFileCommand = new ActionCommand(
                param => this.ViewDrawingFileCommandExecute(),
                param => this.ViewDrawingFileCommandCanExecute);

            this.AddDrawingChangeCommand = new ActionCommand(
                param => this.AddDrawingChangeCommandExecute(),
                param => this.AddDrawingChangeCommandCanExecute);

            this.DeleteDrawingChangeCommand = new ActionCommand(
                param => this.DeleteDrawingChangeCommandExecute(),
                param => this.DeleteDrawingChangeCommandCanExecute);

            this.EditDrawingChangeCommand = new ActionCommand(
                param => this.EditDrawingChangeCommandExecute(),
                param => this.EditDrawingChangeCommandCanExecute);

            this.SelectDrawnByCommand = new ActionCommand(
                param => this.SelectDrawnByCommandExecute(),
                param => this.SelectDrawnByCommandCanExecute);

            this.RemoveDrawnByCommand = new ActionCommand(
                param => this.RemoveDrawnByCommandExecute(),
                param => this.RemoveDrawnByCommandCanExecute);

            this.SelectApprovedByCommand = new ActionCommand(
                param => this.SelectApprovedByCommandExecute(),
                param => this.SelectApprovedByCommandCanExecute);

            this.RemoveApprovedByCommand = new ActionCommand(
                param => this.RemoveApprovedByCommandExecute(),
                param => this.RemoveApprovedByCommandCanExecute);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether this instance can edit.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can edit; otherwise, <c>false</c>.
        /// </value>
        public bool CanEdit { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can edit version.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can edit version; otherwise, <c>false</c>.
        /// </value>
        public bool CanEditVersion
        {
            get
            {
                // All three must hold. For example, CanEdit true on a Locked version gives false,
                // which disables adding, deleting and editing change entries, file add and delete,
                // and the drawn-by and approved-by pickers. Viewing and downloading files do not
                // depend on this.
                return this.CanEdit && this.CurrentDrawingVersion != null && !this.CurrentDrawingVersion.Locked;
            }
        }

        /// <summary>
        /// Gets the current drawing version.
        /// </summary>
        public DrawingVersion CurrentDrawingVersion { get; private set; }

        /// <summary>
        /// Gets or sets the current drawing file.
        /// </summary>
        /// <value>
        /// The current drawing file.
        /// </value>
        public DrawingFile CurrentDrawingFile
        {
            get
            {
                return this.currentDrawingFile;
            }

            set
            {
                // A notification is raised only on a real change, so setting the same file again
                // does not trigger bound views.
                if (this.currentDrawingFile != value)
                {
                    this.currentDrawingFile = value;
                    this.OnPropertyChanged(() => this.CurrentDrawingFile);
                }
            }
        }

        /// <summary>
        /// Gets the drawing changes.
        /// </summary>
        public ObservableCollection<DrawingChange> DrawingChanges
        {
            get
            {
                // With no version there is nothing to load, and bindings receive null rather than
                // an empty list.
                if (this.CurrentDrawingVersion == null)
                {
                    return null;
                }

                if (this.drawingChanges == null)
                {
                    // The controller's result is copied into an ObservableCollection once, so Add
                    // and Remove from the commands reach the bound list.
                    this.drawingChanges = new ObservableCollection<DrawingChange>(this.manager.GetDrawingChanges(this.CurrentDrawingVersion));
                }

                return this.drawingChanges;
            }
        }


        /// <summary>
        /// Gets or sets the current drawing change.
        /// </summary>
        /// <value>
        /// The current drawing change.
        /// </value>
        public DrawingChange CurrentDrawingChange
        {
            get
            {
                return this.currentDrawingChange;
            }

            set
            {
                if (this.currentDrawingChange != value)
                {
                    this.currentDrawingChange = value;
                    this.OnPropertyChanged(() => this.CurrentDrawingChange);
                }
            }
        }


        /// <summary>
        /// Gets the design phases.
        /// </summary>
        public List<DesignPhase> DesignPhases
        {
            get
            {
                if (this.designPhases == null)
                {
                    // Copied into a new list on first read, then the same instance is returned on
                    // every later read.
                    this.designPhases = new List<DesignPhase>(this.manager.GetDesignPhases());
                }

                return this.designPhases;
            }
        }

        /// <summary>
        /// Gets the design states.
        /// </summary>
        public List<DesignState> DesignStates
        {
            get
            {
                if (this.designStates == null)
                {
                    this.designStates = new List<DesignState>(this.manager.GetDesignStates());
                }

                return this.designStates;
            }
        }

        /// <summary>
        /// Gets the module type
        /// </summary>
        public override ModuleType Module
        {
            get
            {
                // Fixed to Drawings for every instance.
                return ModuleType.Drawings;
            }
        }

        #endregion

        #region Public commands

        public ICommand AddDrawingFileCommand { get; private set; }

        private void AddDrawingFileCommandExecute()
        {
            if (this.openFileDialog == null)
            {
                // Multiselect lets several files be uploaded in one run, and each selected path is
                // passed to the upload view model.
                this.openFileDialog = new Microsoft.Win32.OpenFileDialog();
                this.openFileDialog.Title = ResX.CMS.AddFile;
                this.openFileDialog.Filter = ResX.CMS.Files + "|*.*";
                this.openFileDialog.Multiselect = true;
            }

            // ShowDialog returns a bool?, and only true proceeds. Cancelling or closing the dialog
            // does nothing.
            if (this.openFileDialog.ShowDialog() == true)
            {
                var model = new FileUploadViewModel(new List<string>(this.openFileDialog.FileNames));
                // Runs once per FileUploaded event, each carrying one uploaded item. A file record
                // is created through the controller for the version.
                model.FileUploaded += (sender, args) =>
                {
                    var data = args.Item;
                    var file = this.manager.AddDrawingFile(this.CurrentDrawingVersion, data.FileName);

                    // If the controller returns no record, nothing is saved for that item.
                    // Otherwise the record gets the stored content's ID in GUID, which the
                    // download command later needs, and its size before SaveChanges runs.
                    if (file != null)
                    {
                        file.GUID = data.ID;
                        file.FileSize = data.FileSize;
                        this.manager.SaveChanges();

                        // Each upload selects its new record, so after several uploads the last
                        // one handled stays selected.
                        this.CurrentDrawingFile = file;
                    }
                };

                // Shown modally, so this method returns only after the upload dialog closes.
                ViewFactory.Instance.CreateView(model, true).ShowDialog();
            }
        }

        private bool AddDrawingFileCommandCanExecute
        {
            get
            {
                // Adding needs file-server access and an editable, unlocked version.
                return this.canUploadFiles && this.CanEditVersion && this.CurrentDrawingVersion != null;
            }
        }

        public ICommand DeleteDrawingFileCommand { get; private set; }


        private void DeleteDrawingFileCommandExecute()
        {
            // Only an explicit yes deletes. A no or a null result leaves the file in place.
            var result = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDrawingFileQuestion, MessageType.YesNo, false);
            if (result == true)
            {
                this.manager.DeleteDrawingFile(this.CurrentDrawingFile);
            }
        }


        private bool DeleteDrawingFileCommandCanExecute
        {
            get
            {
                // Like adding, this needs file-server access and an unlocked, editable version,
                // plus a selected file.
                return this.canUploadFiles && this.CanEditVersion && this.CurrentDrawingVersion != null && this.CurrentDrawingFile != null;
            }
        }

        public ICommand DownloadDrawingFileCommand { get; private set; }


        private void DownloadDrawingFileCommandExecute()
        {
            if (saveFileDialog == null)
            {
                saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Title = ResX.CMS.ExportDrawings;
                saveFileDialog.Filter = ResX.CMS.AllFiles + "|*.*";
            }

            // The current file's name is offered as the default target name each time, replacing
            // whatever was chosen last.
            saveFileDialog.FileName = this.CurrentDrawingFile.FileName;
            if (saveFileDialog.ShowDialog() == true)
            {
                var fileName = saveFileDialog.FileName;

                // Content can only be fetched by its stored ID. The can-execute check already
                // requires GUID, so this branch normally runs.
                if (this.CurrentDrawingFile.GUID.HasValue)
                {
                    var id = this.CurrentDrawingFile.GUID.Value;
                    // A null CRC is passed on as null; otherwise its value is passed as a uint?
                    // together with the ID and the chosen target path.
                    var crc = this.CurrentDrawingFile.CRC == null ? (uint?)null : (uint?)this.CurrentDrawingFile.CRC.Value;

                    var viewModel = new FileDownloadViewModel(new List<FileDownloadData>
                    {
                        new FileDownloadData
                        {
                            FileName = fileName,
                            ID = id,
                            CRC = crc
                        }
                    });

                    ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
                }

                // The history entry is added to the drawing that owns the file, with the chosen
                // path formatted into the message, whenever the save dialog was confirmed.
                this.manager.AddHistoryItem(this.CurrentDrawingFile.DrawingVersion.Drawing, string.Format(ResX.CMS.FileDownloaded, fileName));
            }
        }

        private bool DownloadDrawingFileCommandCanExecute
        {
            get
            {
                // Needs both file-server and download permission and a selected file. A file
                // record without a GUID has no stored content to fetch, so it gives false. The
                // lock state is not checked, so files of locked versions can still be downloaded.
                if (!this.canUploadFiles || !this.canDownload || this.CurrentDrawingFile == null)
                {
                    return false;
                }

                return this.CurrentDrawingFile.GUID.HasValue;
            }
        }

        public ICommand ViewDrawingFileCommand { get; private set; }


        private void ViewDrawingFileCommandExecute()
        {
            // The DLL is looked for in Globals.CurrentPath. If it is there, the file is shown in
            // the built-in preview; otherwise the controller's OpenDrawing handles it.
            if (File.Exists(Path.Combine(Globals.CurrentPath, "Gnostice.Free.Documents.dll")))
            {

                // The whole file is read into memory before the preview opens.
                var data = this.manager.DownloadFile(this.CurrentDrawingFile);
                // Null or zero-length data is reported as missing or broken, and no preview is
                // attempted.
                if (data == null || data.Length == 0)
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageFileNotFoundOrBroken, MessageType.Error, false);
                    return;
                }

                // Any exception from building or showing the preview is shown to the user as an
                // error message with its text, instead of propagating out of the command.
                try
                {
                    PreviewViewModel model = new PreviewViewModel(this.CurrentDrawingFile.FileName, new MemoryStream(data));
                    ViewFactory.Instance.CreateView(model, true).ShowDialog();
                }
                catch (System.Exception ex)
                {
                    UserNotificationService.Instance.Notify(ex.Message, MessageType.Error, false);
                }
            }
            else
            {
                this.manager.OpenDrawing(this.CurrentDrawingFile);
            }
        }


        private bool ViewDrawingFileCommandCanExecute
        {
            get
            {
                // Viewing is gated only by file-server access and a selection, not by download
                // permission or the version lock.
                return this.canUploadFiles && this.CurrentDrawingFile != null;
            }
        }

        public ICommand AddDrawingChangeCommand { get; private set; }

        private void AddDrawingChangeCommandExecute()
        {
            // The entry is created through the controller before the dialog opens, so the dialog
            // edits a real object.
            var newItem = this.manager.AddDrawingChange(this.CurrentDrawingVersion);
            DrawingChangeViewModel itemEdit = new DrawingChangeViewModel(this.manager, newItem);
            var result = ViewFactory.Instance.CreateView(itemEdit, true).ShowDialog();
            // On confirm, the entry is added to the local list and selected. On cancel or close,
            // it is deleted again through the controller so no unconfirmed entry remains.
            if (result == true)
            {
                this.DrawingChanges.Add(newItem);
                this.CurrentDrawingChange = newItem;
            }
            else
            {
                this.manager.DeleteDrawingChange(newItem);
            }
        }
        private bool AddDrawingChangeCommandCanExecute
        {
            get
            {
                // New entries can be added only while the version is editable.
                return this.CanEditVersion;
            }
        }

        public ICommand DeleteDrawingChangeCommand { get; private set; }

        private void DeleteDrawingChangeCommandExecute()
        {
            // The selection is captured before the prompt, so the entry removed is the one that
            // was selected when the command ran.
            var itemToRemove = this.CurrentDrawingChange;
            var result = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDrawingChangeQuestion, MessageType.YesNo, false);
            if (result == true)
            {
                // The controller deletes the entry first, then the bound list is updated to match.
                this.manager.DeleteDrawingChange(itemToRemove);
                this.DrawingChanges.Remove(itemToRemove);
            }
        }

        private bool DeleteDrawingChangeCommandCanExecute
        {
            get
            {
                // Deleting needs an editable version and a selected change entry.
                return this.CanEditVersion && this.CurrentDrawingChange != null;
            }
        }
        public ICommand EditDrawingChangeCommand { get; private set; }

        private void EditDrawingChangeCommandExecute()
        {
            // The selected entry itself is passed to the dialog and edited in place. The dialog
            // result is not checked here and the list is not rebuilt.
            var itemEdit = new DrawingChangeViewModel(this.manager, this.CurrentDrawingChange);
            ViewFactory.Instance.CreateView(itemEdit, true).ShowDialog();
        }

        private bool EditDrawingChangeCommandCanExecute
        {
            get
            {
                // Editing a change entry needs CanEditVersion, so entries of a locked version stay
                // read-only, as with adding and deleting entries.
                return this.CanEditVersion && this.CurrentDrawingChange != null;
            }
        }

        public ICommand SelectDrawnByCommand { get; private set; }

        private void SelectDrawnByCommandExecute()
        {
            // The picker receives the companies and employees of the current project.
            SelectEmployeesViewModel viewModel = new SelectEmployeesViewModel(this.manager.GetCompanies(this.CurrentProjectID), this.manager.GetEmployees(this.CurrentProjectID), false, true);

            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                // With no employee selected, only the company name is stored; otherwise the result
                // is "CompanyName - EmployeeName". For example, company A with employee B gives "A
                // - B".
                this.CurrentDrawingVersion.DrawnBy = (viewModel.SelectedEmployee == null ? viewModel.SelectedCompany.Name : viewModel.SelectedCompany.Name + " - " + viewModel.SelectedEmployee.Name);
            }
        }

        private bool SelectDrawnByCommandCanExecute
        {
            get
            {
                // The picker can only be used while the version is editable.
                return this.CanEditVersion;
            }
        }

        public ICommand RemoveDrawnByCommand { get; private set; }

        private void RemoveDrawnByCommandExecute()
        {
            // Clearing to null disables this command again, because its can-execute check requires
            // a value.
            this.CurrentDrawingVersion.DrawnBy = null;
        }

        private bool RemoveDrawnByCommandCanExecute
        {
            get
            {
                // Enabled only when the version is editable and a drawn-by value is present to
                // remove.
                return this.CanEditVersion && this.CurrentDrawingVersion.DrawnBy != null;
            }
        }
        public ICommand SelectApprovedByCommand { get; private set; }

        private void SelectApprovedByCommandExecute()
        {
            // Uses the same picker and the same project data as the drawn-by selection.
            SelectEmployeesViewModel viewModel = new SelectEmployeesViewModel(this.manager.GetCompanies(this.CurrentProjectID), this.manager.GetEmployees(this.CurrentProjectID), false, true);

            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                // Stored in the same "Company" or "Company - Employee" form as DrawnBy.
                this.CurrentDrawingVersion.ApprovedBy = (viewModel.SelectedEmployee == null ? viewModel.SelectedCompany.Name : viewModel.SelectedCompany.Name + " - " + viewModel.SelectedEmployee.Name);
            }
        }

        private bool SelectApprovedByCommandCanExecute
        {
            get
            {
                // As with drawn-by, this picker needs an editable version.
                return this.CanEditVersion;
            }
        }

        public ICommand RemoveApprovedByCommand { get; private set; }

        private void RemoveApprovedByCommandExecute()
        {
            // Clearing to null turns this command off until a value is selected again.
            this.CurrentDrawingVersion.ApprovedBy = null;
        }

        private bool RemoveApprovedByCommandCanExecute
        {
            get
            {
                // Enabled only when the version is editable and an approved-by value is present.
                return this.CanEditVersion && this.CurrentDrawingVersion.ApprovedBy != null;
            }
        }

        #endregion

    }

}
