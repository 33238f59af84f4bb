/*
 * Backs an email list module: it loads the session user's emails from an EmailController into an
 * observable collection, tracks the selected email and attachment, and exposes commands that the
 * ribbon groups bind to buttons. Adding, forwarding and editing the signature each open a modal
 * dialog through ViewFactory, and adding then runs a refresh that builds a new controller and
 * reloads the list. A free-text filter is set as a predicate on the collection's view and tests
 * body, subject and recipient addresses. The inherited `manager` is used by every command, and
 * refresh hands a new controller to SetManager.
 */
using CMS.Controllers;
using CMS.Controllers.Emails;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.Net;
using CMS.ViewModels.General;
using CMS.ViewModels.Ribbon;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;

namespace CMS.ViewModels.Emails
{
    using CMS.ResX;

    public class EmailsViewModel : ModuleViewModelBase<EmailController>
    {
        /// <summary>
        /// Cached list; null means the next read of Emails queries the controller again.
        /// </summary>
        private ObservableCollection<Email> emails;
        private Email currentEmail;
        private EmailAttachment currentAttachment;
        private bool showFilterOptions;
        private string textFilter;

        /// <summary>
        /// The controller is bound to the user name of the current session; Remove, Forward and
        /// Show Attachment can only run while their selection is non-null.
        /// </summary>
        public EmailsViewModel() :
            base(new EmailController(UserSession.Instance.UserName))
        {
            AddEmailCommand = new ActionCommand(param => AddEmailCommandExecute());
            RemoveEmailCommand = new ActionCommand(param => RemoveEmailCommandExecute(), param => RemoveEmailCommandCanExecute);
            ForwardEmailCommand = new ActionCommand(param => ForwardEmailCommandExecute(), param => ForwardEmailCommandCanExecute);
            EditSignatureCommand = new ActionCommand(param => EditSignatureCommandExecute());
            RefreshCommand = new ActionCommand(param => RefreshCommandExecute());
            ShowAttachmentCommand = new ActionCommand(param => ShowAttachmentCommandExecute(), param => ShowAttachmentCommandCanExecute);
        }

        public bool ShowFilterOptions
        {
            get { return showFilterOptions; }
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
        /// The first read fills the collection from manager.GetEmails(); after a refresh sets the
        /// field to null, the next read loads from the new controller. With no setter, change
        /// notification is raised by hand.
        /// </summary>
        public ObservableCollection<Email> Emails
        {
            get
            {
                if (emails == null)
                {
                    emails = new ObservableCollection<Email>(manager.GetEmails());
                }
                return emails;
            }
        }

        public Email CurrentEmail
        {
            get { return currentEmail; }
            set
            {
                if (currentEmail != value)
                {
                    currentEmail = value;
                    OnPropertyChanged(() => CurrentEmail);
                }
            }
        }

        public EmailAttachment CurrentAttachment
        {
            get { return currentAttachment; }
            set
            {
                if (currentAttachment != value)
                {
                    currentAttachment = value;
                    OnPropertyChanged(() => CurrentAttachment);
                }
            }
        }

        public override ModuleType Module => ModuleType.Emails;

        #region Command - Add Email

        public ICommand AddEmailCommand { get; }

        /// <summary>
        /// The dialog result is not checked, so the list is refreshed after every close, which also
        /// clears the text filter and the selection.
        /// </summary>
        private void AddEmailCommandExecute()
        {
            var viewModel = new EmailViewModel();
            ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            RefreshCommandExecute();
        }

        #endregion Command - Add Email

        #region Command - Remove Email

        public ICommand RemoveEmailCommand { get; }

        /// <summary>
        /// The email is read and deleted through the controller before the collection changes, so
        /// the same instance is both deleted and removed from the list; the deletion is saved, with
        /// the attachments' files.
        /// </summary>
        private void RemoveEmailCommandExecute()
        {
            manager.DeleteEmail(CurrentEmail);
            manager.SaveChanges();
            // Removal comes last because the two calls above still read CurrentEmail.
            Emails.Remove(CurrentEmail);
        }

        /// <summary>
        /// Needed because the execute method uses CurrentEmail without its own null check.
        /// </summary>
        private bool RemoveEmailCommandCanExecute
        {
            get { return CurrentEmail != null; }
        }

        #endregion Command - Remove Email

        #region Command - Forward Email

        public ICommand ForwardEmailCommand { get; }

        private void ForwardEmailCommandExecute()
        {
            // Only subject and body are copied; the dialog opens with no recipients. A subject
            // "Offer" becomes "FWD: Offer".
            var viewModel = new EmailViewModel
            {
                Subject = "FWD: " + CurrentEmail.Subject,
                Body = CurrentEmail.Body
            };
            foreach (var attachment in CurrentEmail.Attachments)
            {
                // Each attachment's data comes from the controller; a null result skips that
                // attachment, so the dialog can list fewer files than the original email.
                var data = manager.SaveAttachment(attachment);
                if (data != null)
                {
                    viewModel.Attachments.Add(new MailAttachment(data, attachment.FileName));
                }
            }
            // Unlike adding, forwarding neither checks the result nor refreshes the list.
            ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
        }

        private bool ForwardEmailCommandCanExecute
        {
            get { return CurrentEmail != null; }
        }

        #endregion Command - Forward Email

        #region Command - EditSignature

        public ICommand EditSignatureCommand { get; }

        private void EditSignatureCommandExecute()
        {
            // The dialog starts with the stored signature; only a true result stores and saves the
            // edit, and false or null from closing discards it.
            var viewModel = new SignatureViewModel(manager.GetSignature());
            var dr = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            if (dr == true)
            {
                manager.SetSignature(viewModel.Signature);
                manager.SaveChanges();
            }
        }

        #endregion Command - EditSignature

        #region Command - Refresh

        public ICommand RefreshCommand { get; }

        private void RefreshCommandExecute()
        {
            // Filters are cleared first, while the old collection and its view are still in place.
            RemoveFilters();

            SetManager(new EmailController(UserSession.Instance.UserName));

            // Backing fields are set directly, so no CurrentEmail notification is raised; the
            // Emails notification makes bindings read the property again, which reloads the list.
            emails = null;
            currentEmail = null;
            OnPropertyChanged(() => Emails);

            // The predicate is set again because the new collection has its own view, without the
            // filter set on the old one.
            DoFilter();
        }

        #endregion Command - Refresh

        #region Command - Show Attachment

        public ICommand ShowAttachmentCommand { get; }

        private void ShowAttachmentCommandExecute()
        {
            // Copied to a local so the checks and the save below use one attachment even if the
            // selection changes.
            var attachment = CurrentAttachment;
            if (attachment != null)
            {
                // Attachments without a GUID are skipped with no notice to the user.
                if (attachment.GUID != null)
                {
                    try
                    {
                        // GetFileName drops any folder part, so "docs\report.pdf" becomes TempPath
                        // + "report.pdf"; TempPath is joined with no separator added, so it must
                        // end with one.
                        var fileName = Globals.TempPath + System.IO.Path.GetFileName(attachment.FileName);
                        manager.SaveAttachment(attachment, fileName);
                        // The existence check covers a save that returned without writing the
                        // file.
                        if (System.IO.File.Exists(fileName))
                        {
                            // UseShellExecute opens the file with the program the system
                            // associates with its type.
                            Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
                        }
                        else
                        {
                            UserNotificationService.Instance.Notify(CMS.MessageOpenAttachmentError, MessageType.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in saving or starting the file is reported with the
                        // exception text on a new line.
                        UserNotificationService.Instance.Notify(CMS.MessageOpenAttachmentError + Environment.NewLine + ex.Message, MessageType.Error);
                    }
                }
            }
        }

        private bool ShowAttachmentCommandCanExecute
        {
            get { return CurrentAttachment != null; }
        }

        #endregion Command - Show Attachment

        public string TextFilter
        {
            get { return textFilter; }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    // A change requests filtering rather than applying it here.
                    RequestFilter();
                }
            }
        }

        /// <summary>
        /// Nothing to set; the only filter, TextFilter, is pushed from its own setter.
        /// </summary>
        public override void SetFilters()
        {
        }

        public override void RemoveFilters()
        {
            // Going through the property raises its notification and a filter request, and
            // DoFilter then applies the empty filter at once.
            TextFilter = null;
            DoFilter();
        }

        protected override void DoFilter()
        {
            base.DoFilter();

            // When the collection has no view, nothing is filtered and no notification is raised.
            var view = Emails.GetView();
            if (view != null)
            {
                // textFilter is read and lowercased each time an item is tested, so the latest
                // value applies. With "Invoice" the filter becomes "invoice" and an email passes
                // when CompareText matches it in body, subject or ToAddresses; null, empty or
                // whitespace shows all emails, and any object that is not an Email is hidden.
                view.Filter = new Predicate<object>(obj =>
                {
                    if (!(obj is Email))
                    {
                        return false;
                    }
                    var item = obj as Email;

                    string filter = null;
                    if (textFilter != null)
                    {
                        filter = textFilter.ToLower();
                    }

                    return
                        string.IsNullOrWhiteSpace(filter)
                        || CompareText(item.Body, filter)
                        || CompareText(item.Subject, filter)
                        || CompareText(item.ToAddresses, filter);
                });
                // Raised so bindings pick up the newly filtered view.
                OnPropertyChanged(() => Emails);
            }
        }

        #region Ribbon

        /// <summary>
        /// Builds two groups: Add, Remove and Forward in the first, and signature, column editing,
        /// column width reset and Refresh in the second; the column commands are inherited.
        /// </summary>
        public override IList<GroupDefinition> GetRibbonMainTabItems()
        {
            var items = new List<GroupDefinition>();

            items.Add(new GroupDefinition(
                CMS.Emails,
                "Mail",
                new ButtonDefinition(
                    CMS.Add,
                    AddEmailCommand,
                    "Add",
                    RibbonItemSize.Default,
                    new TooltipDefinition(CMS.AddEmail, CMS.AddEmailTooltip)),
                new ButtonDefinition(
                    CMS.Remove,
                    RemoveEmailCommand,
                    "Delete",
                    RibbonItemSize.Default,
                    new TooltipDefinition(CMS.RemoveEmail, CMS.RemoveEmailTooltip)),
                new ButtonDefinition(
                    CMS.Forward,
                    ForwardEmailCommand,
                    "ArrowRight",
                    RibbonItemSize.Default,
                    new TooltipDefinition(CMS.ForwardEmail, CMS.ForwardEmailTooltip))));

            items.Add(new GroupDefinition(
                CMS.Data,
                "Database",
                new ButtonDefinition(
                    CMS.EditSignature,
                    EditSignatureCommand,
                    "Edit",
                    RibbonItemSize.Default,
                    CMS.EditSignatureTooltip),
                new ButtonDefinition(
                    CMS.EditVisibleColumns,
                    EditColumnsCommand,
                    "EditColumns",
                    RibbonItemSize.MiddleOrSmaller,
                    CMS.EditVisibleColumnsTooltip),
                new ButtonDefinition(
                    CMS.ResetColumnWidths,
                    ResetColumnWidthsCommand,
                    "Reset",
                    RibbonItemSize.MiddleOrSmaller,
                    CMS.ResetColumnWidthsTooltip),
                new ButtonDefinition(
                    CMS.Refresh,
                    RefreshCommand,
                    "Refresh",
                    RibbonItemSize.MiddleOrSmaller,
                    CMS.RefreshTooltip)));

            return items;
        }

        #endregion Ribbon
    }
}
