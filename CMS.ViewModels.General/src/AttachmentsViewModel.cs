/*
 * Lets a user manage the file attachments of one parent object: it loads the list from an
 * attachment manager and offers commands to add, delete, download, open, edit in place and edit
 * the data of the selected attachment. File contents go through the controller given to the base
 * class: writeFile downloads bytes into a local file, and updateFile uploads a changed file back.
 * In-place editing opens a temporary copy with the shell, and a one-second dispatcher timer then
 * watches the copy's write time and size and the editor process. When the editor exits or the user
 * cancels, EndMonitoring uploads the copy if it changed and deletes it. IsBusy is true only while
 * that watch runs.
 */
using CMS.Controllers;
using CMS.Controllers.General;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using System.Windows.Threading;

namespace CMS.ViewModels.General
{
    /// <summary>
    /// U must be a reference type implementing IFileAttachment, so the CurrentAttachment setter
    /// compares by reference and null means no selection; T, the parent object type, has no
    /// constraint.
    /// </summary>
    public class AttachmentsViewModel<T, U> : AttachmentsViewModelBase where U : class, IFileAttachment
    {
        private U currentAttachment;

        /// <summary>
        /// Every add, delete and final save goes through parentManager for parentObject, while file
        /// bytes go through the controller.
        /// </summary>
        private readonly IAttachmentManager<T, U> parentManager;
        private readonly T parentObject;

        /// <summary>
        /// The dialogs are created on first use and then reused; the save dialog's FileName is
        /// reset on each download.
        /// </summary>
        private OpenFileDialog openDialog;
        private SaveFileDialog saveDialog;

        private bool isBusy;

        #region Edit

        /// <summary>
        /// These fields hold the state of one in-place edit: fileName is the temp copy path, fi its
        /// FileInfo, oldDate and oldSize the baseline taken when the editor starts, and
        /// fileHasChanged is set by the timer once either value differs.
        /// </summary>
        private string fileName;
        private FileInfo fi;
        private DateTime oldDate;
        private long oldSize;
        private bool fileHasChanged;

        /// <summary>
        /// The timer is created once and reused across edits; process is the editor started by the
        /// shell and may be null.
        /// </summary>
        private DispatcherTimer timer;
        private Process process;

        #endregion

        /// <summary>
        /// Attachments are fetched from parentManager once here; later adds and deletes are
        /// mirrored into the collection by the commands rather than reloaded.
        /// </summary>
        public AttachmentsViewModel(T item, IAttachmentManager<T, U> parentManager) : base(new AttachmentsController())
        {
            this.isBusy = false;

            this.Attachments = new ObservableCollection<U>(parentManager.GetAttachments(item));
            this.parentObject = item;
            this.parentManager = parentManager;
        }

        /// <summary>
        /// Narrows the base class's manager to AttachmentsController, the type passed to the base
        /// constructor, so DownloadFile and UploadFile can be called.
        /// </summary>
        private AttachmentsController manager => base.manager as AttachmentsController;

        /// <summary>
        /// A change notification is raised only on a real change; the cancel command's can-execute
        /// reads this value.
        /// </summary>
        public bool IsBusy
        {
            get { return this.isBusy; }
            private set
            {
                if (this.isBusy != value)
                {
                    this.isBusy = value;
                    this.OnPropertyChanged(() => this.IsBusy);
                }
            }
        }

        public ObservableCollection<U> Attachments { get; }

        public U CurrentAttachment
        {
            get { return this.currentAttachment; }
            set
            {
                if (this.currentAttachment != value)
                {
                    this.currentAttachment = value;
                    this.OnPropertyChanged(() => this.CurrentAttachment);
                }
            }
        }

        /// <summary>
        /// Base changes are saved first, then the parent manager saves its own changes.
        /// </summary>
        public override void SaveChanges()
        {
            base.SaveChanges();
            this.parentManager.SaveChanges();
        }

        #region AddAttachmentCommand

        private ICommand addAttachmentCommand;

        /// <summary>
        /// The command is built on the first get and cached, so bindings always receive the same
        /// instance; the other commands follow the same pattern.
        /// </summary>
        public ICommand AddAttachmentCommand
        {
            get
            {
                if (this.addAttachmentCommand == null)
                {
                    this.addAttachmentCommand =
                        new ActionCommand(
                            param => AddAttachmentCommandExecute(),
                            param => this.AddAttachmentCommandCanExecute);
                }
                return this.addAttachmentCommand;
            }
        }

        private void AddAttachmentCommandExecute()
        {
            if (this.openDialog == null)
            {
                this.openDialog = new OpenFileDialog();
            }
            // ShowDialog returns bool?, so only an explicit true goes on; a cancelled or closed
            // dialog does nothing.
            if (this.openDialog.ShowDialog() == true)
            {
                var added = this.parentManager.AddAttachment(this.parentObject, this.openDialog.FileName);
                // A null result from AddAttachment means the upload failed and nothing is added;
                // otherwise the new item also becomes the selection.
                if (added != null)
                {
                    this.Attachments.Add(added);
                    this.CurrentAttachment = added;
                }
                else
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageFileCouldNotBeUploaded, MessageType.Error);
                }
            }
        }

        private bool AddAttachmentCommandCanExecute => true;

        #endregion

        #region DeleteAttachmentCommand

        private ICommand deleteAttachmentCommand;

        public ICommand DeleteAttachmentCommand
        {
            get
            {
                if (this.deleteAttachmentCommand == null)
                {
                    this.deleteAttachmentCommand =
                        new ActionCommand(
                            param => DeleteAttachmentCommandExecute(),
                            param => this.DeleteAttachmentCommandCanExecute);
                }
                return this.deleteAttachmentCommand;
            }
        }

        private void DeleteAttachmentCommandExecute()
        {
            // Only a yes answer (result true) deletes: the attachment is removed through
            // parentManager first, then from the bound list.
            var result = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteAttachmentQuestion, MessageType.Alert_YesNo);

            if (result == true)
            {
                var attachment = this.CurrentAttachment;

                this.parentManager.DeleteAttachment(attachment);
                this.Attachments.Remove(attachment);
            }
        }

        /// <summary>
        /// Delete, edit, download, show and data edit are enabled only while an attachment is
        /// selected.
        /// </summary>
        private bool DeleteAttachmentCommandCanExecute => this.CurrentAttachment != null;

        #endregion

        #region EditAttachmentCommand

        private ICommand editAttachmentCommand;

        public ICommand EditAttachmentCommand
        {
            get
            {
                if (this.editAttachmentCommand == null)
                {
                    this.editAttachmentCommand =
                        new ActionCommand(
                            param => EditAttachmentCommandExecute(),
                            param => this.EditAttachmentCommandCanExecute);
                }
                return this.editAttachmentCommand;
            }
        }

        private void EditAttachmentCommandExecute()
        {
            var attachment = this.CurrentAttachment;

            if (attachment != null)
            {
                // TempPath is concatenated with the bare file name, so it must end with a
                // directory separator; for example, TempPath Temp\ and FileName docs\report.pdf
                // give Temp\report.pdf.
                this.fileName = Globals.TempPath;
                // An attachment without a file name or a stored GUID has no content to fetch, so
                // editing stops before anything is written.
                if (attachment.FileName == "" || !attachment.GUID.HasValue)
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageFileNotFoundError, MessageType.Error);
                    return;
                }

                this.fileName += Path.GetFileName(attachment.FileName);

                this.writeFile(attachment, this.fileName);

                // writeFile handles its own exceptions and writes nothing for an empty download,
                // so this existence check is how a failed download shows up here.
                if (!File.Exists(this.fileName))
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageFileDownloadError, MessageType.Error);
                    return;
                }

                this.StartMonitoring();
            }
        }

        private bool EditAttachmentCommandCanExecute => this.CurrentAttachment != null;

        #endregion

        #region CancelMonitoringCommand

        private ICommand endMonitoringCommand;

        public ICommand CancelMonitoringCommand
        {
            get
            {
                if (this.endMonitoringCommand == null)
                {
                    this.endMonitoringCommand =
                        new ActionCommand(
                            param => EndMonitoringCommandExecute(),
                            param => this.EndMonitoringCommandCanExecute);
                }
                return this.endMonitoringCommand;
            }
        }

        private void EndMonitoringCommandExecute()
        {
            this.EndMonitoring();
        }

        /// <summary>
        /// Cancelling is possible only while an edit is watched; it runs the same EndMonitoring as
        /// the editor exiting, so a change made so far is still uploaded.
        /// </summary>
        private bool EndMonitoringCommandCanExecute => this.IsBusy;

        #endregion

        #region DownloadAttachmentCommand

        private ICommand downloadAttachmentCommand;

        public ICommand DownloadAttachmentCommand
        {
            get
            {
                if (this.downloadAttachmentCommand == null)
                {
                    this.downloadAttachmentCommand =
                        new ActionCommand(
                            param => DownloadAttachmentCommandExecute(),
                            param => this.DownloadAttachmentCommandCanExecute);
                }
                return this.downloadAttachmentCommand;
            }
        }

        private void DownloadAttachmentCommandExecute()
        {
            var attachment = this.CurrentAttachment;

            if (this.saveDialog == null)
            {
                this.saveDialog = new SaveFileDialog();
                this.saveDialog.Title = ResX.CMS.DownloadAttachment;
            }
            // The suggested name is reset to the selected attachment's name every time because the
            // dialog instance is reused.
            this.saveDialog.FileName = attachment.FileName;

            if (this.saveDialog.ShowDialog() == true)
            {
                this.writeFile(attachment, this.saveDialog.FileName);

                if (File.Exists(this.saveDialog.FileName))
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageFileDownloadSuccessInfo, MessageType.Info);
                }
                else
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageFileDownloadError, MessageType.Error);
                }
            }
        }

        private bool DownloadAttachmentCommandCanExecute => this.CurrentAttachment != null;

        #endregion

        #region ShowAttachmentCommand

        private ICommand showAttachmentCommand;

        public ICommand ShowAttachmentCommand
        {
            get
            {
                if (this.showAttachmentCommand == null)
                {
                    this.showAttachmentCommand =
                        new ActionCommand(
                            param => ShowAttachmentCommandExecute(),
                            param => this.ShowAttachmentCommandCanExecute);
                }
                return this.showAttachmentCommand;
            }
        }

        private void ShowAttachmentCommandExecute()
        {
            var attachment = this.CurrentAttachment;

            // This uses the same temp path scheme as editing, but the copy is never watched, so
            // changes made to it are not uploaded.
            string fileName = Globals.TempPath + Path.GetFileName(attachment.FileName);

            this.writeFile(attachment, fileName);

            if (!File.Exists(fileName))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageFileDownloadError, MessageType.Error);
                return;
            }

            try
            {
                // With UseShellExecute, the shell picks the program by file type; a failure such
                // as a missing association surfaces as an exception and is shown with its message.
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageFileCouldNotBeOpenedError + Environment.NewLine + ex.Message, MessageType.Error);
            }
        }

        private bool ShowAttachmentCommandCanExecute => this.CurrentAttachment != null;

        #endregion

        #region EditAttachmentDataCommand

        private ICommand editAttachmentDataCommand;

        public ICommand EditAttachmentDataCommand
        {
            get
            {
                if (this.editAttachmentDataCommand == null)
                {
                    this.editAttachmentDataCommand =
                        new ActionCommand(
                            param => EditAttachmentDataCommandExecute(),
                            param => this.EditAttachmentDataCommandCanExecute);
                }
                return this.editAttachmentDataCommand;
            }
        }

        private void EditAttachmentDataCommandExecute()
        {
            // ShowDialog blocks until the modal data dialog closes; the dialog gets the selected
            // attachment object itself.
            var vm = new EditAttachmentDataViewModel<U>(this.CurrentAttachment);
            ViewFactory.Instance.CreateView(vm, true).ShowDialog();
        }

        private bool EditAttachmentDataCommandCanExecute => this.CurrentAttachment != null;

        #endregion

        #region Private Elements

        /// <summary>
        /// Deleting an existing target first means a failed or empty download leaves no file
        /// behind, which each caller checks with File.Exists; for example, a zero-length byte array
        /// returns before writing, so the caller reports a download error. Exceptions are shown to
        /// the user and not rethrown.
        /// </summary>
        private void writeFile(U attachment, string fName)
        {
            try
            {
                if (File.Exists(fName))
                {
                    File.Delete(fName);
                }

                var bytes = this.manager.DownloadFile(attachment);
                if (bytes == null || bytes.Length == 0)
                {
                    return;
                }

                File.WriteAllBytes(fName, bytes);
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ex.Message, MessageType.Error);
            }
        }

        /// <summary>
        /// UploadFile returns the GUID of the new content, and null or Guid.Empty counts as
        /// failure. On success, the path and new GUID are passed to the attachment together with
        /// its current CRC. Errors are reported, not rethrown, so EndMonitoring carries on.
        /// </summary>
        private void updateFile(U attachment, string fName)
        {
            try
            {
                var file = this.manager.UploadFile(fName, attachment);
                if (file.HasValue && file.Value != Guid.Empty)
                {
                    attachment.AddAttachmentData(fName, file.Value, attachment.CRC);
                }
                else
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageFileNotUpdatedError, MessageType.Error);
                }
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageFileNotUpdatedError + Environment.NewLine + ex.Message, MessageType.Error);
            }
        }

        /// <summary>
        /// Busy is set before the editor launches so the cancel command becomes available at once;
        /// the baseline time and size come from the copy that writeFile just wrote.
        /// </summary>
        private void StartMonitoring()
        {
            this.IsBusy = true;
            this.fileHasChanged = false;

            // Process.Start returns null when no new process is started, for example when the
            // shell hands the file to a program already running; Timer_Tick then ends monitoring
            // on its first tick.
            this.process = Process.Start(new ProcessStartInfo(this.fileName) { UseShellExecute = true });

            this.fi = new FileInfo(this.fileName);
            this.oldDate = this.fi.LastWriteTime;
            this.oldSize = this.fi.Length;

            // The timer and its Tick handler are set up only once, so repeated edits don't attach
            // the handler twice; it ticks every second on the dispatcher of the creating thread.
            if (this.timer == null)
            {
                this.timer = new DispatcherTimer(DispatcherPriority.Background);
                this.timer.Interval = new TimeSpan(0, 0, 1);
                this.timer.Tick += Timer_Tick;
            }
            this.timer.Start();
        }

        /// <summary>
        /// The timer is stopped first so that no further tick runs during the upload; the upload
        /// happens only when a tick saw a change, and then the temp copy is removed and IsBusy
        /// cleared.
        /// </summary>
        private void EndMonitoring()
        {
            this.timer.Stop();
            if (this.fileHasChanged)
            {
                this.updateFile(this.CurrentAttachment, this.fileName);
                UserNotificationService.Instance.Notify(ResX.CMS.MessageFileUpdatedInformation, MessageType.Info);
            }
            else
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageNoChangesDiscoveredInformation, MessageType.Error);
            }

            if (File.Exists(this.fileName))
            {
                File.Delete(this.fileName);
            }
            this.IsBusy = false;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The change check comes first, so an edit saved in the tick the editor closes counts.
            this.fi.Refresh();
            // FileInfo caches its attributes, so the Refresh above is needed before each
            // comparison, and a missing file counts as unchanged. For example, with a baseline of
            // 2048 bytes, a save that gives 2100 bytes or a new write time sets the flag, which
            // then stays set for the rest of the edit.
            if (this.fi.Exists)
            {
                if (this.oldDate != this.fi.LastWriteTime || this.oldSize != this.fi.Length)
                {
                    this.fileHasChanged = true;
                }
            }

            // Process.Refresh discards cached process information before HasExited is read; a null
            // process ends monitoring right away.
            if (this.process != null)
            {
                this.process.Refresh();
                if (this.process.HasExited)
                {
                    this.EndMonitoring();
                }
            }
            else
            {
                this.EndMonitoring();
            }
        }

        /// <summary>
        /// The editor process is disposed only when disposing and only once it has exited; base
        /// disposal runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.process != null && this.process.HasExited)
            {
                this.process.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
