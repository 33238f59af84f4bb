/*
 * Edits one QC template for approval and validation, with trade and phase pick lists loaded on
 * first use from the admin controller. The constructor takes the template and copies its pending
 * flag into CanApprove once. Approval runs the same checks as Validate but without messages, then
 * stamps approver and time on the template. Validate checks the template's phase, trade and check
 * text in that order, and the first missing one ends the check with one exclamation message.
 */
using CMS.Controllers.Admin;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CMS.Controllers;
using CMS.ResX;

namespace CMS.ViewModels.Admin
{
public class QCTemplateViewModel : ModuleViewModelBase<AdminController>, IValidatingViewModel
    {
        public QCTemplateViewModel(QCTemplate template, AdminController manager) : base(manager)
        {
            // The template is kept by reference, so approval and edits change the caller's object
            // directly.
            CurrentItem = template;
            // Read once here, so later changes to ApprovalPending, including the one made by
            // approving, do not update this flag.
            CanApprove = template.ApprovalPending;

            ApproveItemCommand = new ActionCommand(param => ApproveItemCommandExecute(), param => ApproveItemCommandCanExecute);
        }

        public QCTemplate CurrentItem { get; private set; }

        public bool CanApprove { get; private set; }

        private List<QCTrade> trades;
        public List<QCTrade> Trades 
        {
            get
            {
                if (trades == null)
                {
                    // Fetched on the first get and cached, so the controller is asked for the list
                    // once per view model.
                    trades = manager.GetQCTrades();
                }
                return trades;
            }
        }

        private List<QCPhase> phases;
        public List<QCPhase> Phases
        {
            get
            {
                if (phases == null)
                {
                    phases = manager.GetQCPhases();
                }
                return phases;
            }
        }

        public override ModuleType Module
        {
            get
            {
                return ModuleType.QCTemplate;
            }
        }

        public ICommand ApproveItemCommand { get; }

        private void ApproveItemCommandExecute()
        {
            // Passing false runs the checks silently, so an incomplete template makes approval do
            // nothing, with no message.
            if (ValidateInternal(false))
            {
                // When the user has no employee record, ApprovedBy keeps its earlier value while
                // the date and pending flag still change.
                if (manager.User.Employee != null)
                {
                    CurrentItem.ApprovedBy = manager.User.Employee.Name;
                }
                CurrentItem.ApprovedOn = DateTime.Now;
                CurrentItem.ApprovalPending = false;
            }
        }

        private bool ApproveItemCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public bool Validate()
        {
            return ValidateInternal(true);
        }

        private bool ValidateInternal(bool showMessage)
        {
            // Checks run in a fixed order and return at the first failure. For example, a template
            // with no phase and no trade reports only the phase error.
            if (CurrentItem.QCPhase == null)
            {
                if (showMessage)
                {
                    UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessagePhaseRequiredError, MessageType.Exclamation, false);
                }
                return false;
            }

            if (CurrentItem.QCTrade == null)
            {
                if (showMessage)
                {
                    UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageTradeRequiredError, MessageType.Exclamation, false);
                }
                return false;
            }

            // Whitespace-only text counts as empty here, so "   " fails just like null.
            if (string.IsNullOrWhiteSpace(CurrentItem.Check))
            {
                if (showMessage)
                {
                    UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageCheckRequiredError, MessageType.Exclamation, false);
                }
                return false;
            }
            return true;
        }
    }
}
