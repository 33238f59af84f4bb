/*
 * Backs a WPF window for composing and sending an HTML email through the current connection's SMTP
 * settings, then recording it through an EmailController. The constructor prefills the body with
 * the user's signature and picks the sender address from the current connection's configuration.
 * Recipient fields are plain strings: they are typed by the user, or appended to with "; "
 * separators from an employee picker or a saved email list. Attachments come from a file dialog or
 * from files dropped onto the view, and go into one observable collection that is used both for
 * sending and for storing. The IsSent flag, set only after a successful send, decides whether
 * closing asks the user for confirmation first.
 */
using System.Net.Mail;
using CMS.Controllers;
using CMS.Model;
using CMS.Tools.Net;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;
using CMS.Controllers.Emails;
using CMS.Infrastructure;
using CMS.Infrastructure.UserNotifications;
using CMS.ResX;
using CMS.Tools.SystemTools;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using ES.Tools.Core;

namespace CMS.ViewModels.Emails
{
    /// <summary>
    /// Implements IDropTarget so the view can accept files dragged from the shell as attachments,
    /// in addition to the attach command.
    /// </summary>
    public class EmailViewModel : DBViewModelBase<CMSContext>, IDropTarget
    {
        /// <summary>
        /// Hides the base manager with a typed view of it; the constructor always passes an
        /// EmailController, so this cast yields that controller rather than null.
        /// </summary>
        protected new EmailController manager => base.manager as EmailController;
        private string to;
        private string cc;
        private string bcc;
        private string subject;
        private string body;
        /// <summary>
        /// Passed to every EmailListsViewModel this class opens; null is allowed and is forwarded
        /// unchanged.
        /// </summary>
        private readonly int? projectID;
        private MailPriority priority;
        private DeliveryNotificationOptions notification;
        private ObservableCollection<MailAttachment> attachments;
        private MailAttachment currentAttachment;
        private ICommand addEmployeeToCommand;
        private ICommand addEmailListToCommand;
        private ICommand addEmployeeCCCommand;
        private ICommand addEmailListCCCommand;
        private ICommand addEmployeeBCCCommand;
        private ICommand addEmailListBCCCommand;
        private ICommand addAttachmentCommand;
        private ICommand removeAttachmentCommand;
        private ICommand showAttachmentCommand;
        private ICommand sendMailCommand;
        private ICommand closeCommand;

        /// <summary>
        /// Builds its own EmailController for the session's user name, so each window gets its own
        /// controller and context.
        /// </summary>
        public EmailViewModel(int? projectID = null)
            : base(new EmailController(UserSession.Instance.UserName))
        {
            this.projectID = projectID;
            // With a non-blank signature, the body starts as "<br />" followed by the signature,
            // so in HTML an empty line sits above it for the user's text; otherwise the body stays
            // null.
            var signature = manager.GetSignature();
            if (!string.IsNullOrWhiteSpace(signature))
                body = "<br />" + signature;

            // Scans every configured connection and takes the address of any whose name equals the
            // current connection's name; if none matches, ConnectionAddress stays null.
            foreach (var connection in Controllers.Configuration.Definitions.Config.Connections)
            {
                if (connection.Name == Controllers.Configuration.Definitions.Config.GetCurrentConnection().Name)
                    ConnectionAddress = connection.EmailAddress;
            }
        }

        /// <summary>
        /// Becomes true only inside a successful send and is never reset; CloseCommandExecute reads
        /// it to skip the discard confirmation.
        /// </summary>
        public bool IsSent { get; private set; }
        /// <summary>
        /// Get-only, so it can be assigned only in the constructor; it becomes the SMTP From
        /// address when sending.
        /// </summary>
        public string ConnectionAddress { get; }
        public string From
        {
            get
            {
                var name = manager.GetUserName();
                var email = manager.GetUserEmailAddress();
                if (!string.IsNullOrWhiteSpace(email))
                    name += " (" + email + ")";
                return name;
            }
        }

        public string To
        {
            get
            {
                return to;
            }
            set
            {
                if (to != value)
                {
                    to = value;
                    OnPropertyChanged(() => To);
                }
            }
        }

        public string CC
        {
            get
            {
                return cc;
            }
            set
            {
                if (cc != value)
                {
                    cc = value;
                    OnPropertyChanged(() => CC);
                }
            }
        }

        public string BCC
        {
            get
            {
                return bcc;
            }
            set
            {
                if (bcc != value)
                {
                    bcc = value;
                    OnPropertyChanged(() => BCC);
                }
            }
        }

        public string Subject
        {
            get
            {
                return subject;
            }
            set
            {
                if (subject != value)
                {
                    subject = value;
                    OnPropertyChanged(() => Subject);
                }
            }
        }

        public string Body
        {
            get
            {
                return body;
            }
            set
            {
                if (body != value)
                {
                    body = value;
                    OnPropertyChanged(() => Body);
                }
            }
        }

        public MailPriority Priority
        {
            get
            {
                return priority;
            }
            set
            {
                if (priority != value)
                {
                    priority = value;
                    OnPropertyChanged(() => Priority);
                }
            }
        }

        public DeliveryNotificationOptions Notification
        {
            get
            {
                return notification;
            }
            set
            {
                if (notification != value)
                {
                    notification = value;
                    OnPropertyChanged(() => Notification);
                }
            }
        }

        /// <summary>
        /// Created on first read and then reused, so the list the view binds to is the same
        /// instance passed to the SMTP config and to AddEmail.
        /// </summary>
        public ObservableCollection<MailAttachment> Attachments
        {
            get
            {
                if (attachments == null)
                    attachments = new ObservableCollection<MailAttachment>();

                return attachments;
            }
        }

        public MailAttachment CurrentAttachment
        {
            get
            {
                return currentAttachment;
            }
            set
            {
                if (currentAttachment != value)
                {
                    currentAttachment = value;
                    OnPropertyChanged(() => CurrentAttachment);
                }
            }
        }

        /// <summary>
        /// Each command is created on first access and cached; its can-execute lambda reads the
        /// matching property each time it is evaluated.
        /// </summary>
        public ICommand AddEmployeeToCommand
        {
            get
            {
                if (addEmployeeToCommand == null)
                    addEmployeeToCommand = new ActionCommand(param => AddEmployeeToCommandExecute(), param => AddEmployeeToCommandCanExecute);

                return addEmployeeToCommand;
            }
        }

        /// <summary>
        /// Opens a modal employee picker and acts only when the dialog returns true, so a cancelled
        /// or closed dialog (false or null) changes nothing.
        /// </summary>
        private void AddEmployeeToCommandExecute()
        {
            var viewModel = new ViewModels.General.SelectEmployeesViewModel(manager.GetCompanies(), manager.GetEmployees(), true, false);
            var form = ViewFactory.Instance.CreateView(viewModel, true);
            var res = form.ShowDialog();
            if (res.HasValue && res.Value)
            {
                foreach (var emp in viewModel.SelectedEmployees)
                {
                    // Employees without an email each produce their own error notification, and
                    // the loop continues with the remaining selections.
                    if (!string.IsNullOrWhiteSpace(emp.Email))
                    {
                        if (!string.IsNullOrWhiteSpace(To))
                            To += "; ";

                        To += emp.Email;
                    }
                    else
                        UserNotificationService.Instance.Notify(string.Format(CMS.ResX.CMS.MessageUserHasNoEmailError, emp.Name), MessageType.Error);
                }
            }
        }

        private bool AddEmployeeToCommandCanExecute => true;

        public ICommand AddEmailListToCommand
        {
            get
            {
                if (addEmailListToCommand == null)
                    addEmailListToCommand = new ActionCommand(param => AddEmailListToCommandExecute(), param => AddEmailListToCommandCanExecute);

                return addEmailListToCommand;
            }
        }

        /// <summary>
        /// Takes only the list selected as current when the dialog closes with true; each of its
        /// item addresses is appended to To without a blank check.
        /// </summary>
        private void AddEmailListToCommandExecute()
        {
            var viewModel = new EmailListsViewModel(projectID);
            var form = ViewFactory.Instance.CreateView(viewModel, true);
            var res = form.ShowDialog();
            if (res.HasValue && res.Value)
            {
                if (viewModel.CurrentEmailList != null)
                {
                    foreach (var item in viewModel.CurrentEmailList.Items)
                    {
                        if (!string.IsNullOrWhiteSpace(To))
                            To += "; ";

                        To += item.EmailAddress;
                    }
                }
            }
        }

        private bool AddEmailListToCommandCanExecute => true;

        public ICommand AddEmployeeCCCommand
        {
            get
            {
                if (addEmployeeCCCommand == null)
                    addEmployeeCCCommand = new ActionCommand(param => AddEmployeeCCCommandExecute(), param => AddEmployeeCCCommandCanExecute);

                return addEmployeeCCCommand;
            }
        }

        /// <summary>
        /// Same flow as the To picker, but appends to CC.
        /// </summary>
        private void AddEmployeeCCCommandExecute()
        {
            var viewModel = new ViewModels.General.SelectEmployeesViewModel(manager.GetCompanies(), manager.GetEmployees(), true, false);
            var form = ViewFactory.Instance.CreateView(viewModel, true);
            var res = form.ShowDialog();
            if (res.HasValue && res.Value)
            {
                foreach (var emp in viewModel.SelectedEmployees)
                {
                    if (!string.IsNullOrWhiteSpace(emp.Email))
                    {
                        if (!string.IsNullOrWhiteSpace(CC))
                            CC += "; ";

                        CC += emp.Email;
                    }
                    else
                        UserNotificationService.Instance.Notify(string.Format(CMS.ResX.CMS.MessageUserHasNoEmailError, emp.Name), MessageType.Error);
                }
            }
        }

        private bool AddEmployeeCCCommandCanExecute => true;

        public ICommand AddEmailListCCCommand
        {
            get
            {
                if (addEmailListCCCommand == null)
                    addEmailListCCCommand = new ActionCommand(param => AddEmailListCCCommandExecute(), param => AddEmailListCCCommandCanExecute);

                return addEmailListCCCommand;
            }
        }

        /// <summary>
        /// Same flow as the To email-list picker, but appends to CC.
        /// </summary>
        private void AddEmailListCCCommandExecute()
        {
            var viewModel = new EmailListsViewModel(projectID);
            var form = ViewFactory.Instance.CreateView(viewModel, true);
            var res = form.ShowDialog();
            if (res.HasValue && res.Value)
            {
                if (viewModel.CurrentEmailList != null)
                {
                    foreach (var item in viewModel.CurrentEmailList.Items)
                    {
                        if (!string.IsNullOrWhiteSpace(CC))
                            CC += "; ";

                        CC += item.EmailAddress;
                    }
                }
            }
        }

        private bool AddEmailListCCCommandCanExecute => true;

        public ICommand AddEmployeeBCCCommand
        {
            get
            {
                if (addEmployeeBCCCommand == null)
                    addEmployeeBCCCommand = new ActionCommand(param => AddEmployeeBCCCommandExecute(), param => AddEmployeeBCCCommandCanExecute);

                return addEmployeeBCCCommand;
            }
        }

        /// <summary>
        /// Same flow as the To picker, but appends to BCC.
        /// </summary>
        private void AddEmployeeBCCCommandExecute()
        {
            var viewModel = new ViewModels.General.SelectEmployeesViewModel(manager.GetCompanies(), manager.GetEmployees(), true, false);
            var form = ViewFactory.Instance.CreateView(viewModel, true);
            var res = form.ShowDialog();
            if (res.HasValue && res.Value)
            {
                foreach (var emp in viewModel.SelectedEmployees)
                {
                    if (!string.IsNullOrWhiteSpace(emp.Email))
                    {
                        if (!string.IsNullOrWhiteSpace(BCC))
                            BCC += "; ";

                        BCC += emp.Email;
                    }
                    else
                        UserNotificationService.Instance.Notify(string.Format(CMS.ResX.CMS.MessageUserHasNoEmailError, emp.Name), MessageType.Error);
                }
            }
        }

        private bool AddEmployeeBCCCommandCanExecute => true;

        public ICommand AddEmailListBCCCommand
        {
            get
            {
                if (addEmailListBCCCommand == null)
                    addEmailListBCCCommand = new ActionCommand(param => AddEmailListBCCCommandExecute(), param => AddEmailListBCCCommandCanExecute);

                return addEmailListBCCCommand;
            }
        }

        /// <summary>
        /// Same flow as the To email-list picker, but appends to BCC.
        /// </summary>
        private void AddEmailListBCCCommandExecute()
        {
            var viewModel = new EmailListsViewModel(projectID);
            var form = ViewFactory.Instance.CreateView(viewModel, true);
            var res = form.ShowDialog();
            if (res.HasValue && res.Value)
            {
                if (viewModel.CurrentEmailList != null)
                {
                    foreach (var item in viewModel.CurrentEmailList.Items)
                    {
                        if (!string.IsNullOrWhiteSpace(BCC))
                            BCC += "; ";

                        BCC += item.EmailAddress;
                    }
                }
            }
        }

        private bool AddEmailListBCCCommandCanExecute => true;

        public ICommand AddAttachmentCommand
        {
            get
            {
                if (addAttachmentCommand == null)
                    addAttachmentCommand = new ActionCommand(param => AddAttachmentCommandExecute(), param => AddAttachmentCommandCanExecute);

                return addAttachmentCommand;
            }
        }

        /// <summary>
        /// Each name in FileNames becomes an attachment through addAttachment, which also selects
        /// it.
        /// </summary>
        private void AddAttachmentCommandExecute()
        {
            var dlg = new OpenFileDialog();
            dlg.Title = CMS.ResX.CMS.AddAttachment;
            var res = dlg.ShowDialog();
            if (res.HasValue && res.Value)
            {
                foreach (var fileName in dlg.FileNames)
                    addAttachment(fileName);
            }
        }

        private bool AddAttachmentCommandCanExecute => true;

        public ICommand RemoveAttachmentCommand
        {
            get
            {
                if (removeAttachmentCommand == null)
                    removeAttachmentCommand = new ActionCommand(param => RemoveAttachmentCommandExecute(), param => RemoveAttachmentCommandCanExecute);

                return removeAttachmentCommand;
            }
        }

        /// <summary>
        /// Removes the selected attachment; the can-execute check keeps this from running while
        /// nothing is selected.
        /// </summary>
        private void RemoveAttachmentCommandExecute()
        {
            Attachments.Remove(CurrentAttachment);
        }

        private bool RemoveAttachmentCommandCanExecute => CurrentAttachment != null;

        public ICommand ShowAttachmentCommand
        {
            get
            {
                if (showAttachmentCommand == null)
                    showAttachmentCommand = new ActionCommand(param => ShowAttachmentCommandExecute(), param => ShowAttachmentCommandCanExecute);

                return showAttachmentCommand;
            }
        }

        /// <summary>
        /// Writes the attachment's stream to the temporary folder and opens it with the shell's
        /// default program for that file type.
        /// </summary>
        private void ShowAttachmentCommandExecute()
        {
            var at = CurrentAttachment;
            if (at != null && at.ContentStream != null)
            {
                // The name is concatenated directly onto TempPath, so the path is that folder
                // string immediately followed by the attachment name.
                var fileName = Globals.TempPath + at.Name;
                try
                {
                    // Rewinds the stream first, because an earlier read (a previous view or a
                    // send) may have left its position at the end.
                    at.ContentStream.Position = 0;
                    CMS.Tools.SystemTools.IO.StreamToFile(at.ContentStream, fileName);
                    Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
                }
                catch (Exception e)
                {
                    // A failure in writing or launching is reported with the exception message on
                    // a new line, and the window stays open.
                    UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageOpenAttachmentError + Environment.NewLine + e.Message, MessageType.Error);
                }
            }
        }

        private bool ShowAttachmentCommandCanExecute => CurrentAttachment != null;

        public ICommand SendMailCommand
        {
            get
            {
                if (sendMailCommand == null)
                    sendMailCommand = new ActionCommand(param => SendMailCommandExecute(), param => SendMailCommandCanExecute);

                return sendMailCommand;
            }
        }

        /// <summary>
        /// Builds an EmailConfig from the form, sends it over the current connection, and only on
        /// success raises MailSent, stores the mail and marks it sent.
        /// </summary>
        private void SendMailCommandExecute()
        {
            var smtp = new SMTPManager(Controllers.Configuration.Definitions.Config.GetCurrentConnection());
            var mailConfig = new EmailConfig();
            // The envelope sender is the connection's configured address, while the display name
            // and reply-to come from the current user, so replies go to the user.
            mailConfig.From = ConnectionAddress;
            mailConfig.FromName = manager.GetUserName();
            mailConfig.ReplyAddress = manager.GetUserEmailAddress();
            if (!string.IsNullOrWhiteSpace(To))
                mailConfig.To = To.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (!string.IsNullOrWhiteSpace(CC))
                mailConfig.CC = CC.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (!string.IsNullOrWhiteSpace(BCC))
                mailConfig.BCC = BCC.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (!string.IsNullOrWhiteSpace(Subject))
                mailConfig.Subject = Subject.Trim();
            // The body is always sent as HTML, which matches the "<br />" signature prefix added
            // in the constructor.
            mailConfig.Body = Body;
            mailConfig.BodyIsHTML = true;
            mailConfig.Priority = Priority;
            mailConfig.Options = Notification;
            mailConfig.Attachments = Attachments;
            // The success path runs in a fixed order: MailSent is raised before the record is
            // added and saved, then the info notice is shown, and IsSent is set last.
            if (smtp.SendMail(mailConfig))
            {
                MailSent?.Invoke(this, EventArgs.Empty);
                // Stores the raw subject and body fields and the unsplit recipient strings with
                // the local time of sending, not the split and trimmed values given to SMTP.
                manager.AddEmail(subject, body,
                                manager.GetUserEmailAddress(), manager.GetUserName(),
                                To, CC, BCC, DateTime.Now, Attachments);
                manager.SaveChanges();
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageEmailSentInfo, MessageType.Info);
                IsSent = true;
            }
            else
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageEmailSentError, MessageType.Error);
        }

        /// <summary>
        /// Sending needs both a non-blank From (user name) and a non-blank To. CC and BCC alone do
        /// not enable it.
        /// </summary>
        private bool SendMailCommandCanExecute => !string.IsNullOrWhiteSpace(From) && !string.IsNullOrWhiteSpace(To);

        public ICommand CloseCommand
        {
            get
            {
                if (closeCommand == null)
                    closeCommand = new ActionCommand(param => CloseCommandExecute(), param => CloseCommandCanExecute);

                return closeCommand;
            }
        }

        /// <summary>
        /// Raised by CloseCommandExecute once closing is allowed; the view is expected to close
        /// itself in response.
        /// </summary>
        public event EventHandler CloseWindowRequested;
        /// <summary>
        /// Raised after SendMail reports success and before the email is stored.
        /// </summary>
        public event EventHandler MailSent;

        /// <summary>
        /// An unsent mail asks the user for confirmation, and only an explicit true answer lets the
        /// close go ahead; null counts as a refusal. A sent mail closes without asking.
        /// </summary>
        private void CloseCommandExecute()
        {
            var userConfirmedClosing = true;
            if (IsSent == false)
            {
                var res = UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageEmailCloseConfirmation, MessageType.Question);
                userConfirmedClosing = res.HasValue && res.Value;
            }

            if (userConfirmedClosing)
            {
                CloseWindowRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool CloseCommandCanExecute => true;

        #region IDropTarget Members

        public void DragEnter(IDropInfo dropInfo)
        {
            //we do not need this
        }

        public void DragLeave(IDropInfo dropInfo)
        {
            //we do not need this
        }

        /// <summary>
        /// Only shell file-drop data gets the insert adorner and the copy effect; other dragged
        /// data is left with the drop info's settings unchanged.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            if (dropInfo.Data is DataObject && (dropInfo.Data as DataObject).ContainsFileDropList())
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
                dropInfo.Effects = DragDropEffects.Copy;
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            // Reads the dropped file list and adds each path in order through addAttachment.
            var files = (dropInfo.Data as DataObject).GetFileDropList();
            for (int i = 0; i < files.Count; i++)
            {
                addAttachment(files[i]);
            }
        }

        #endregion

        /// <summary>
        /// Wraps the file in a MailAttachment, appends it and selects it, so the newest attachment
        /// is always current and Remove and Show become available.
        /// </summary>
        private void addAttachment(string fileName)
        {
            var attachment = new MailAttachment(fileName);
            Attachments.Add(attachment);
            CurrentAttachment = attachment;
        }
    }
}
