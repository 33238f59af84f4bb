/*
 * Searches removable drives in the background for files matching *.cms and collects their paths
 * for import. ImportFromMobileViewModel owns one shared ImportContext and one SearchTask, and
 * copies each task's status messages into its own Status. After Start, an ImportTask runs its
 * Action on a thread-pool thread and marks itself Done when the action ends. Cancel sets a flag on
 * the shared context and Skip sets one on the task; the search checks both between drives,
 * directories and files. Paths found are added to the context only if it has not been cancelled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CMS.ResX;
using CMS.Tools.General;

namespace CMS2.ViewModels
{
    /// <summary>
    /// State shared by the tasks of one import: FilePaths receives their results, and IsCancelled
    /// is the stop flag they all check.
    /// </summary>
    public class ImportContext
    {
        public List<string> FilePaths { get; } = new List<string>();
        public bool IsCancelled { get; set; }
    }

    public class ImportFromMobileViewModel : ES.Tools.Core.MVVM.ViewModel
    {
        private string status;
        private readonly ImportContext _context;

        #region Constructors

        public ImportFromMobileViewModel()
        {
            _context = new ImportContext();
            Tasks = new List<ImportTask>() { new SearchTask(_context) };
            // Every status message from any task replaces the view model's Status, which is the
            // latest message from whichever task reported last.
            Tasks.ForEach(x => x.StatusChanged += (s, e) => { Status = e.Message; });
        }

        #endregion Constructors

        #region Properties

        public List<ImportTask> Tasks { get; }

        public string Status
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// Accept is possible only once every task has finished.
        /// </summary>
        public bool CanAccept()
        {
            return Tasks.All(x => x.Status == ImportStatus.Done);
        }

        /// <summary>
        /// Cancel is allowed only while no task is working.
        /// </summary>
        public bool CanCancel()
        {
            return !Tasks.Any(x => x.Status == ImportStatus.Working);
        }
    }

    public abstract class ImportTask : ES.Tools.Core.MVVM.ViewModel
    {
        protected readonly ImportContext _context;
        /// <summary>
        /// Set by Skip and cleared by each Start; only this task reads it.
        /// </summary>
        protected bool _isSkipping;
        private ImportStatus status;

        #region Constructors

        protected ImportTask(ImportContext context, string name)
        {
            Name = name;
            _context = context;
            Status = ImportStatus.Pending;
        }

        #endregion Constructors

        #region Properties

        public string Name { get; }

        public ImportStatus Status
        {
            get { return status; }
            // Only the constructor, Start and AsyncCallback change the status: Pending, then
            // Working, then Done.
            private set
            {
                if (status != value)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        #endregion Properties

        #region Methods

        public event System.EventHandler<MessageEventArgs> StatusChanged;

        protected abstract void Action();

        protected void OnStatusChanged(string statusMessage)
        {
            StatusChanged?.Invoke(this, new MessageEventArgs(statusMessage));
        }

        /// <summary>
        /// Action runs on a thread-pool thread (delegates have no BeginInvoke on .NET), so
        /// StatusChanged and Status notifications arrive off the UI thread.
        /// </summary>
        public void Start()
        {
            // Working is set before the task is queued, so CanCancel returns false at once.
            Status = ImportStatus.Working;
            _isSkipping = false;
            System.Action action = () => Action();
            // The continuation runs once Action ends, whether it completed or threw, so the status
            // always reaches Done.
            System.Threading.Tasks.Task.Run(action).ContinueWith(AsyncCallback);
        }

        public void Cancel()
        {
            // The flag lives on the shared context, so it stops every task using that context, and
            // Start does not clear it.
            _context.IsCancelled = true;
        }

        public void Skip()
        {
            // A skip ends the search early, but the paths found so far are still added to the
            // context.
            _isSkipping = true;
        }

        private void AsyncCallback(System.IAsyncResult ar)
        {
            Status = ImportStatus.Done;
        }

        #endregion Methods
    }

    public class OpenTask : ImportTask
    {
        #region Constructors

        public OpenTask(ImportContext context)
            : base(context, CMS.ResX.CMS.SearchForMobileFiles)
        {
        }

        #endregion Constructors

        #region Methods

        protected override void Action()
        {
            if (_context.FilePaths.Any())
            {
                List<string> filePaths = new List<string>();

                if (!_context.IsCancelled)
                {
                    _context.FilePaths.AddRange(filePaths);
                }
            }
        }

        #endregion Methods
    }

    public class SearchTask : ImportTask
    {
        #region Fields

        /// <summary>
        /// Matched only against the files directly in each folder; LocateFiles walks the subfolders
        /// itself.
        /// </summary>
        private const string SearchPattern = "*.cms";

        #endregion Fields

        #region Constructors

        public SearchTask(ImportContext context)
            : base(context, CMS.ResX.CMS.SearchForMobileFiles)
        {
        }

        #endregion Constructors

        #region Methods

        protected override void Action()
        {
            // Only drives reported as Removable are searched; a drive that cannot be read fails
            // inside LocateFiles and is passed over by its catch blocks.
            var rootDirectories = System.IO.DriveInfo.GetDrives().Where(x => x.DriveType == DriveType.Removable);

            if (rootDirectories.Any())
            {
                // Results collect in a local list so that a cancelled run leaves the context's
                // FilePaths untouched.
                List<string> filePaths = new List<string>();

                foreach (var root in rootDirectories)
                {
                    if (!_isSkipping && !_context.IsCancelled)
                    {
                        OnStatusChanged(string.Format(CMS.ResX.CMS.Searching, root.Name));
                        var directory = root.RootDirectory;
                        LocateFiles(directory, filePaths);
                    }
                }

                if (!_context.IsCancelled)
                {
                    _context.FilePaths.AddRange(filePaths);
                }
            }
        }

        /// <summary>
        /// Depth-first walk that adds matching files, then recurses into each subfolder; the two
        /// separate try blocks mean a folder whose files cannot be listed still has its subfolders
        /// searched, and the other way round.
        /// </summary>
        private void LocateFiles(DirectoryInfo directory, List<string> filePaths)
        {
            try
            {
                OnStatusChanged(string.Format(CMS.ResX.CMS.Searching, directory.FullName));
                var files = directory.GetFiles(SearchPattern, System.IO.SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    // Flags are checked for each file and each subfolder, so a skip or cancel
                    // stops the walk partway through a folder.
                    if (!_isSkipping && !_context.IsCancelled)
                    {
                        if (file.Exists)
                        {
                            filePaths.Add(file.FullName);
                        }
                    }
                }
            }
            catch {}

            try
            {
                foreach (var directoryInfo in directory.GetDirectories())
                {
                    if (!_isSkipping && !_context.IsCancelled)
                    {
                        if (directoryInfo.Exists)
                        {
                            LocateFiles(directoryInfo, filePaths);
                        }
                    }
                }
            }
            catch { }
        }

        #endregion Methods
    }
}
