/*
 * Implements the commands of the admin option lists, all through the AdminController held in
 * manager and all enabled only while CanEdit is set. Options edited through EditOption or a dialog
 * are created before the dialog opens and are removed again if it is cancelled. Design phases and
 * states and drawing kinds and types are edited in the list itself, so a new entry is saved at
 * once. The EditOption lists ask for a replacement from the other entries before a delete and
 * refuse locked entries. Move and sort reorder the bound collection, save, and restore the
 * selection; meeting topics are read again from the current template.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using ES.Tools.Core.MVVM;

using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Controllers.Admin;
using CMS.ViewModels.General;

namespace CMS.ViewModels.Admin
{
    /// <summary>
    /// The commands of the option lists from to-do statuses to time categories: add (kept only
    /// when its dialog is accepted), edit, delete (options with a replacement), move and sort.
    /// </summary>
    public partial class OptionsViewModel
        : ModuleViewModelBase<AdminController>
    {
        #region Commands

        #region MoveTodoStatusDownCommand

        private void MoveTodoStatusDownCommandExecute()
        {
            var selected = CurrentTodoStatus;
            OptionsHelper.MoveDown(CurrentTodoStatus, TodoStatuses);
            manager.SaveChanges();
            CurrentTodoStatus = selected;
        }

        /// <summary>
        /// Down is offered only while OptionsHelper.CanMoveDown reports a later place for the
        /// selected status.
        /// </summary>
        private bool MoveTodoStatusDownCommandCanExecute => CanEdit && CurrentTodoStatus != null && OptionsHelper.CanMoveDown(CurrentTodoStatus, TodoStatuses);

        #endregion MoveTodoStatusDownCommand

        #region SortTodoStatusesCommand

        public ICommand SortTodoStatusesCommand { get; }

        /// <summary>
        /// The whole list is sorted through OptionsHelper and the new order saved; the earlier
        /// selection is then put back.
        /// </summary>
        private void SortTodoStatusesCommandExecute()
        {
            var selected = CurrentTodoStatus;
            OptionsHelper.Sort(TodoStatuses);
            manager.SaveChanges();
            CurrentTodoStatus = selected;
        }

        /// <summary>
        /// With fewer than two statuses there is nothing to reorder, so the command stays disabled.
        /// </summary>
        private bool SortTodoStatusesCommandCanExecute => CanEdit && TodoStatuses.Count > 1;

        #endregion SortTodoStatusesCommand

        #region AddTodoPriorityCommand

        public ICommand AddTodoPriorityCommand { get; }

        private void AddTodoPriorityCommandExecute()
        {
            // Kept only if the edit is confirmed; otherwise removed again without a replacement.
            var option = manager.AddTodoPriority(ResX.CMS.TodoPriority);
            if (EditOption(option))
            {
                manager.SaveChanges();
                TodoPriorities.Add(option);
            }
            else
            {
                // Null is passed as the replacement, since the entry was never saved here; no
                // SaveChanges follows on this path.
                manager.DeleteTodoPriority(option, null);
            }
        }

        private bool AddTodoPriorityCommandCanExecute => CanEdit;

        #endregion AddTodoPriorityCommand

        #region DeleteTodoPriorityCommand

        public ICommand DeleteTodoPriorityCommand { get; }

        private void DeleteTodoPriorityCommandExecute()
        {
            // The entry being deleted is no candidate for its own replacement.
            var candidates = manager.GetTodoPriorities().Where(x => x != CurrentTodoPriority).ToList();
            // Example: with priorities A, B and C and B selected, the dialog offers A and C, and
            // the one picked reaches the delete as vm.SelectedItem.
            var vm = new GetReplacementViewModel<TodoPriority>(ResX.CMS.TodoPriority, candidates, true);
            // Only an accepted dialog deletes; the priority is deleted through the controller,
            // dropped from the list and then the change is saved.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                manager.DeleteTodoPriority(CurrentTodoPriority, vm.SelectedItem);
                TodoPriorities.Remove(CurrentTodoPriority);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked priorities keep the command disabled, so they can never reach the replacement
        /// dialog.
        /// </summary>
        private bool DeleteTodoPriorityCommandCanExecute => CanEdit && CurrentTodoPriority != null && !CurrentTodoPriority.Locked;

        #endregion DeleteTodoPriorityCommand

        #region EditTodoPriorityCommand

        public ICommand EditTodoPriorityCommand { get; }

        private void EditTodoPriorityCommandExecute()
        {
            // EditOption's result decides whether anything is saved; on false nothing is written
            // here.
            if (EditOption(CurrentTodoPriority))
            {
                manager.SaveChanges();
            }
        }

        private bool EditTodoPriorityCommandCanExecute => CanEdit && CurrentTodoPriority != null;

        #endregion EditTodoPriorityCommand

        #region MoveTodoPriorityUpCommand

        public ICommand MoveTodoPriorityUpCommand { get; }

        /// <summary>
        /// The same keep-move-save-restore sequence as for statuses, moving the priority one place
        /// up.
        /// </summary>
        private void MoveTodoPriorityUpCommandExecute()
        {
            var selected = CurrentTodoPriority;
            OptionsHelper.MoveUp(CurrentTodoPriority, TodoPriorities);
            manager.SaveChanges();
            CurrentTodoPriority = selected;
        }

        /// <summary>
        /// Up is offered only for a selected priority that OptionsHelper.CanMoveUp can place
        /// earlier.
        /// </summary>
        private bool MoveTodoPriorityUpCommandCanExecute => CanEdit && CurrentTodoPriority != null && OptionsHelper.CanMoveUp(CurrentTodoPriority, TodoPriorities);

        #endregion MoveTodoPriorityUpCommand

        #region MoveTodoPriorityDownCommand

        public ICommand MoveTodoPriorityDownCommand { get; }

        private void MoveTodoPriorityDownCommandExecute()
        {
            var selected = CurrentTodoPriority;
            // Moves the priority one place down, saves the new order, then selects it again.
            OptionsHelper.MoveDown(CurrentTodoPriority, TodoPriorities);
            manager.SaveChanges();
            CurrentTodoPriority = selected;
        }

        private bool MoveTodoPriorityDownCommandCanExecute => CanEdit && CurrentTodoPriority != null && OptionsHelper.CanMoveDown(CurrentTodoPriority, TodoPriorities);

        #endregion MoveTodoPriorityDownCommand

        #region SortTodoPrioritiesCommand

        public ICommand SortTodoPrioritiesCommand { get; }

        private void SortTodoPrioritiesCommandExecute()
        {
            var selected = CurrentTodoPriority;
            // Sorts every priority and saves; the selection taken before the sort is restored
            // afterwards.
            OptionsHelper.Sort(TodoPriorities);
            manager.SaveChanges();
            CurrentTodoPriority = selected;
        }

        /// <summary>
        /// A single priority or an empty list leaves nothing to sort.
        /// </summary>
        private bool SortTodoPrioritiesCommandCanExecute => CanEdit && TodoPriorities.Count > 1;

        #endregion SortTodoPrioritiesCommand

        #region AddApplicationLetterCommand

        public ICommand AddApplicationLetterCommand { get; }

        private void AddApplicationLetterCommandExecute()
        {
            // Created before the dialog so that it edits a real entity; removed again on cancel.
            var item = manager.AddLetterTemplate(ResX.CMS.Letter);
            // Only a true dialog result keeps the template: it is saved, appended to
            // ApplicationLetters and made current.
            if (ViewFactory.Instance.CreateView(new EditLetterViewModel(item), true).ShowDialog() == true)
            {
                manager.SaveChanges();
                ApplicationLetters.Add(item);
                CurrentApplicationLetter = item;
            }
            else
            {
                // Removed through the controller again; nothing is saved on this path.
                manager.DeleteLetterTemplate(item);
            }
        }

        private bool AddApplicationLetterCommandCanExecute => CanEdit;

        #endregion AddApplicationLetterCommand

        #region DeleteApplicationLetterCommand

        public ICommand DeleteApplicationLetterCommand { get; }

        private void DeleteApplicationLetterCommandExecute()
        {
            // Only an explicit yes deletes; the template goes through the controller, leaves the
            // list, and the change is saved last.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteLetterQuestion, MessageType.YesNo) == true)
            {
                manager.DeleteLetterTemplate(CurrentApplicationLetter);
                ApplicationLetters.Remove(CurrentApplicationLetter);
                manager.SaveChanges();
            }
        }

        private bool DeleteApplicationLetterCommandCanExecute => CanEdit && CurrentApplicationLetter != null;

        #endregion DeleteApplicationLetterCommand

        #region EditApplicationLetterCommand

        public ICommand EditApplicationLetterCommand { get; }

        private void EditApplicationLetterCommandExecute()
        {
            // A cancelled dialog leaves the entity as it is stored.
            if (ViewFactory.Instance.CreateView(new EditLetterViewModel(CurrentApplicationLetter), true).ShowDialog() == true)
            {
                manager.SaveChanges();
            }
            else
            {
                // Reloads the template through the controller, so edits made in the cancelled
                // dialog are dropped.
                manager.RefreshLetterTemplate(CurrentApplicationLetter);
            }
        }

        private bool EditApplicationLetterCommandCanExecute => CanEdit && CurrentApplicationLetter != null;

        #endregion EditApplicationLetterCommand

        #region AddMachineCommand

        public ICommand AddMachineCommand { get; }

        private void AddMachineCommandExecute()
        {
            // Created before the dialog so that it edits a real entity; removed again on cancel.
            var item = manager.AddMachine(ResX.CMS.Machine);
            // Same flow as letters: a true result saves, lists and selects the machine, and
            // anything else deletes it again.
            if (ViewFactory.Instance.CreateView(new EditMachineViewModel(item), true).ShowDialog() == true)
            {
                manager.SaveChanges();
                Machines.Add(item);
                CurrentMachine = item;
            }
            else
            {
                manager.DeleteMachine(item);
            }
        }

        private bool AddMachineCommandCanExecute => CanEdit;

        #endregion AddMachineCommand

        #region DeleteMachineCommand

        public ICommand DeleteMachineCommand { get; }

        private void DeleteMachineCommandExecute()
        {
            // A yes deletes the current machine, drops it from Machines and saves; any other
            // answer leaves it alone.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteMachineQuestion, MessageType.YesNo) == true)
            {
                manager.DeleteMachine(CurrentMachine);
                Machines.Remove(CurrentMachine);
                manager.SaveChanges();
            }
        }

        private bool DeleteMachineCommandCanExecute => CanEdit && CurrentMachine != null;

        #endregion DeleteMachineCommand

        #region EditMachineCommand

        public ICommand EditMachineCommand { get; }

        private void EditMachineCommandExecute()
        {
            // A cancelled dialog leaves the entity as it is stored.
            if (ViewFactory.Instance.CreateView(new EditMachineViewModel(CurrentMachine), true).ShowDialog() == true)
            {
                manager.SaveChanges();
            }
            else
            {
                // A cancelled or failed dialog reloads the machine through the controller.
                manager.RefreshMachine(CurrentMachine);
            }
        }

        private bool EditMachineCommandCanExecute => CanEdit && CurrentMachine != null;

        #endregion EditMachineCommand

        #region AddContractStatusCommand

        public ICommand AddContractStatusCommand { get; }

        private void AddContractStatusCommandExecute()
        {
            // Kept only if the edit is confirmed; otherwise removed again without a replacement.
            var option = manager.AddContractStatus(ResX.CMS.ContractStatus);
            // The new contract status has already been created through the controller; it is saved
            // and listed only when EditOption confirms.
            if (EditOption(option))
            {
                manager.SaveChanges();
                ContractStatuses.Add(option);
            }
            else
            {
                // Null is passed as the replacement because the status was never saved.
                manager.DeleteContractStatus(option, null);
            }
        }

        private bool AddContractStatusCommandCanExecute => CanEdit;

        #endregion AddContractStatusCommand

        #region DeleteContractStatusCommand

        public ICommand DeleteContractStatusCommand { get; }

        private void DeleteContractStatusCommandExecute()
        {
            // The entry being deleted is no candidate for its own replacement.
            var candidates = manager.GetContractStatuses().Where(x => x != CurrentContractStatus).ToList();
            // Example: with statuses Open, Signed and Closed and Signed selected, the choice is
            // between Open and Closed.
            var vm = new GetReplacementViewModel<ContractStatus>(ResX.CMS.ContractStatus, candidates, true);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                // The chosen replacement goes to the controller together with the status being
                // deleted.
                manager.DeleteContractStatus(CurrentContractStatus, vm.SelectedItem);
                ContractStatuses.Remove(CurrentContractStatus);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked statuses can't be deleted at all.
        /// </summary>
        private bool DeleteContractStatusCommandCanExecute => CanEdit && CurrentContractStatus != null && !CurrentContractStatus.Locked;

        #endregion DeleteContractStatusCommand

        #region EditContractStatusCommand

        public ICommand EditContractStatusCommand { get; }

        private void EditContractStatusCommandExecute()
        {
            // Saves only when EditOption reports a confirmed edit.
            if (EditOption(CurrentContractStatus))
            {
                manager.SaveChanges();
            }
        }

        private bool EditContractStatusCommandCanExecute => CanEdit && CurrentContractStatus != null;

        #endregion EditContractStatusCommand

        #region MoveContractStatusUpCommand

        public ICommand MoveContractStatusUpCommand { get; }

        private void MoveContractStatusUpCommandExecute()
        {
            var selected = CurrentContractStatus;
            // The status moves one place up; the save stores the new order and the selection is
            // then set back.
            OptionsHelper.MoveUp(CurrentContractStatus, ContractStatuses);
            manager.SaveChanges();
            CurrentContractStatus = selected;
        }

        private bool MoveContractStatusUpCommandCanExecute => CanEdit && CurrentContractStatus != null && OptionsHelper.CanMoveUp(CurrentContractStatus, ContractStatuses);

        #endregion MoveContractStatusUpCommand

        #region MoveContractStatusDownCommand

        public ICommand MoveContractStatusDownCommand { get; }

        private void MoveContractStatusDownCommandExecute()
        {
            var selected = CurrentContractStatus;
            // The status moves one place down, then the order is saved and the selection restored.
            OptionsHelper.MoveDown(CurrentContractStatus, ContractStatuses);
            manager.SaveChanges();
            CurrentContractStatus = selected;
        }

        private bool MoveContractStatusDownCommandCanExecute => CanEdit && CurrentContractStatus != null && OptionsHelper.CanMoveDown(CurrentContractStatus, ContractStatuses);

        #endregion MoveContractStatusDownCommand

        #region SortContractStatusesCommand

        public ICommand SortContractStatusesCommand { get; }

        private void SortContractStatusesCommandExecute()
        {
            var selected = CurrentContractStatus;
            // Sorts all contract statuses, saves, and restores the selection taken before.
            OptionsHelper.Sort(ContractStatuses);
            manager.SaveChanges();
            CurrentContractStatus = selected;
        }

        private bool SortContractStatusesCommandCanExecute => CanEdit && ContractStatuses.Count > 1;

        #endregion SortContractStatusesCommand

        #region AddMeetingTemplateCommand

        public ICommand AddMeetingTemplateCommand { get; }

        private void AddMeetingTemplateCommandExecute()
        {
            // Unlike the lists above, the template is created only after a name has been entered,
            // so a cancelled dialog needs no clean-up.
            var vm = new GetTextViewModel(ResX.CMS.Name, ResX.CMS.MeetingTemplate);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                var template = manager.AddMeetingTemplate(vm.Text);
                manager.SaveChanges();
                MeetingTemplates.Add(template);
                // The new template becomes current, which enables the topic commands for it.
                CurrentMeetingTemplate = template;
            }
        }

        private bool AddMeetingTemplateCommandCanExecute => CanEdit;

        #endregion AddMeetingTemplateCommand

        #region DeleteMeetingTemplateCommand

        public ICommand DeleteMeetingTemplateCommand { get; }

        /// <summary>
        /// The template goes with its topics.
        /// </summary>
        private void DeleteMeetingTemplateCommandExecute()
        {
            // Only an explicit yes deletes the template.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteMeetingTemplateQuestion, MessageType.YesNo) == true)
            {
                manager.DeleteMeetingTemplate(CurrentMeetingTemplate);
                MeetingTemplates.Remove(CurrentMeetingTemplate);
                manager.SaveChanges();
                // Clearing the selection disables the add, delete and move topic commands, which
                // all need a current template.
                CurrentMeetingTemplate = null;
            }
        }

        private bool DeleteMeetingTemplateCommandCanExecute => CanEdit && CurrentMeetingTemplate != null;

        #endregion DeleteMeetingTemplateCommand

        #region EditMeetingTemplateCommand

        public ICommand EditMeetingTemplateCommand { get; }

        private void EditMeetingTemplateCommandExecute()
        {
            // The dialog starts with the current name; the template is renamed and saved only on
            // accept.
            var vm = new GetTextViewModel(ResX.CMS.Name, ResX.CMS.MeetingTemplate, CurrentMeetingTemplate.Name);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                CurrentMeetingTemplate.Name = vm.Text;
                manager.SaveChanges();
            }
        }

        private bool EditMeetingTemplateCommandCanExecute => CanEdit && CurrentMeetingTemplate != null;

        #endregion EditMeetingTemplateCommand

        #region AddMeetingTopicTemplateCommand

        public ICommand AddMeetingTopicTemplateCommand { get; }

        /// <summary>
        /// A new topic after the template's last one.
        /// </summary>
        private void AddMeetingTopicTemplateCommandExecute()
        {
            var vm = new GetTextViewModel(ResX.CMS.Name, ResX.CMS.Topic);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                // The topic is created only on accept and saved at once.
                var topic = manager.AddMeetingTopicTemplate(CurrentMeetingTemplate, vm.Text);
                manager.SaveChanges();
                // MeetingTopicTemplates is built from the template on each read.
                OnPropertyChanged(() => MeetingTopicTemplates);
                // Selected after the list is re-announced, so the new topic is already in it.
                CurrentMeetingTopicTemplate = topic;
            }
        }

        private bool AddMeetingTopicTemplateCommandCanExecute => CanEdit && CurrentMeetingTemplate != null;

        #endregion AddMeetingTopicTemplateCommand

        #region DeleteMeetingTopicTemplateCommand

        public ICommand DeleteMeetingTopicTemplateCommand { get; }

        private void DeleteMeetingTopicTemplateCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteTopicQuestion, MessageType.YesNo) == true)
            {
                var topic = CurrentMeetingTopicTemplate;
                // The topic keeps its Order after this call, so the shift below can compare
                // against it. Example: topics 1, 2, 3 and 4 with 2 deleted become 1, 2 and 3; the
                // strict comparison leaves the deleted topic out even if Topics still holds it.
                manager.DeleteMeetingTopicTemplate(topic);
                // The topics after it move up, so the order has no gap.
                CurrentMeetingTemplate.Topics.Where(x => x.Order > topic.Order).ToList().ForEach(x => x.Order--);
                manager.SaveChanges();
                // The selection is cleared before the rebuilt list is announced.
                CurrentMeetingTopicTemplate = null;
                OnPropertyChanged(() => MeetingTopicTemplates);
            }
        }

        private bool DeleteMeetingTopicTemplateCommandCanExecute => CanEdit && CurrentMeetingTemplate != null && CurrentMeetingTopicTemplate != null;

        #endregion DeleteMeetingTopicTemplateCommand

        #region EditMeetingTopicTemplateCommand

        public ICommand EditMeetingTopicTemplateCommand { get; }

        private void EditMeetingTopicTemplateCommandExecute()
        {
            // The dialog starts with the topic's current name.
            var vm = new GetTextViewModel(ResX.CMS.Name, ResX.CMS.Topic, CurrentMeetingTopicTemplate.Name);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                CurrentMeetingTopicTemplate.Name = vm.Text;
                manager.SaveChanges();
                // The list is rebuilt from the template on each read, so it is announced again to
                // show the new name.
                OnPropertyChanged(() => MeetingTopicTemplates);
            }
        }

        /// <summary>
        /// Needs only a selected topic, not a current template.
        /// </summary>
        private bool EditMeetingTopicTemplateCommandCanExecute => CanEdit && CurrentMeetingTopicTemplate != null;

        #endregion EditMeetingTopicTemplateCommand

        #region MoveMeetingTopicTemplateUpCommand

        public ICommand MoveMeetingTopicTemplateUpCommand { get; }

        private void MoveMeetingTopicTemplateUpCommandExecute()
        {
            // Moved within the template's topics; the list is built from them again.
            var selected = CurrentMeetingTopicTemplate;
            // MoveUp works on the list built from the template's topics; the save then stores the
            // changed topics.
            OptionsHelper.MoveUp(CurrentMeetingTopicTemplate, MeetingTopicTemplates);
            manager.SaveChanges();
            OnPropertyChanged(() => MeetingTopicTemplates);
            // Both changes are raised before the selection is set again, so the view looks up the
            // same topic in the new list.
            OnPropertyChanged(() => CurrentMeetingTopicTemplate);
            CurrentMeetingTopicTemplate = selected;
        }

        /// <summary>
        /// Up needs a current template, a selected topic and an earlier place reported by
        /// OptionsHelper.CanMoveUp.
        /// </summary>
        private bool MoveMeetingTopicTemplateUpCommandCanExecute => CanEdit && CurrentMeetingTemplate != null && CurrentMeetingTopicTemplate != null && OptionsHelper.CanMoveUp(CurrentMeetingTopicTemplate, MeetingTopicTemplates);

        #endregion MoveMeetingTopicTemplateUpCommand

        #region MoveMeetingTopicTemplateDownCommand

        public ICommand MoveMeetingTopicTemplateDownCommand { get; }

        private void MoveMeetingTopicTemplateDownCommandExecute()
        {
            // Moved within the template's topics; the list is built from them again.
            var selected = CurrentMeetingTopicTemplate;
            // Same steps as moving up, one place down instead.
            OptionsHelper.MoveDown(CurrentMeetingTopicTemplate, MeetingTopicTemplates);
            manager.SaveChanges();
            OnPropertyChanged(() => MeetingTopicTemplates);
            OnPropertyChanged(() => CurrentMeetingTopicTemplate);
            CurrentMeetingTopicTemplate = selected;
        }

        /// <summary>
        /// Down is disabled for the last topic, as OptionsHelper.CanMoveDown reports.
        /// </summary>
        private bool MoveMeetingTopicTemplateDownCommandCanExecute => CanEdit && CurrentMeetingTemplate != null && CurrentMeetingTopicTemplate != null && OptionsHelper.CanMoveDown(CurrentMeetingTopicTemplate, MeetingTopicTemplates);

        #endregion MoveMeetingTopicTemplateDownCommand

        #region AddDesignPhaseCommand

        public ICommand AddDesignPhaseCommand { get; }

        /// <summary>
        /// A new entry at the end of the list, selected; its name and symbol are edited in the
        /// list, and Edit stores them.
        /// </summary>
        private void AddDesignPhaseCommandExecute()
        {
            // Saved before it joins the list, so the entry is stored from the start; there is no
            // dialog and so no cancel path.
            var option = manager.AddDesignPhase(ResX.CMS.DesignPhase, string.Empty);
            manager.SaveChanges();
            DesignPhases.Add(option);
            CurrentDesignPhase = option;
        }

        private bool AddDesignPhaseCommandCanExecute => CanEdit;

        #endregion AddDesignPhaseCommand

        #region DeleteDesignPhaseCommand

        public ICommand DeleteDesignPhaseCommand { get; }

        private void DeleteDesignPhaseCommandExecute()
        {
            // Only an explicit yes deletes; the phase is deleted through the controller, dropped
            // from DesignPhases and the change saved.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDesignPhaseQuestion, MessageType.YesNo) == true)
            {
                manager.DeleteDesignPhase(CurrentDesignPhase);
                DesignPhases.Remove(CurrentDesignPhase);
                manager.SaveChanges();
            }
        }

        private bool DeleteDesignPhaseCommandCanExecute => CanEdit && CurrentDesignPhase != null;

        #endregion DeleteDesignPhaseCommand

        #region EditDesignPhaseCommand

        public ICommand EditDesignPhaseCommand { get; }

        /// <summary>
        /// Stores the name and symbol edited in the list.
        /// </summary>
        private void EditDesignPhaseCommandExecute()
        {
            manager.SaveChanges();
        }

        private bool EditDesignPhaseCommandCanExecute => CanEdit && CurrentDesignPhase != null;

        #endregion EditDesignPhaseCommand

        #region MoveDesignPhaseUpCommand

        public ICommand MoveDesignPhaseUpCommand { get; }

        private void MoveDesignPhaseUpCommandExecute()
        {
            var selected = CurrentDesignPhase;
            // The phase moves one place up, the order is saved, and the same phase is selected
            // again.
            OptionsHelper.MoveUp(CurrentDesignPhase, DesignPhases);
            manager.SaveChanges();
            CurrentDesignPhase = selected;
        }

        private bool MoveDesignPhaseUpCommandCanExecute => CanEdit && CurrentDesignPhase != null && OptionsHelper.CanMoveUp(CurrentDesignPhase, DesignPhases);

        #endregion MoveDesignPhaseUpCommand

        #region MoveDesignPhaseDownCommand

        public ICommand MoveDesignPhaseDownCommand { get; }

        private void MoveDesignPhaseDownCommandExecute()
        {
            var selected = CurrentDesignPhase;
            // The phase moves one place down, the order is saved, and the selection is restored.
            OptionsHelper.MoveDown(CurrentDesignPhase, DesignPhases);
            manager.SaveChanges();
            CurrentDesignPhase = selected;
        }

        private bool MoveDesignPhaseDownCommandCanExecute => CanEdit && CurrentDesignPhase != null && OptionsHelper.CanMoveDown(CurrentDesignPhase, DesignPhases);

        #endregion MoveDesignPhaseDownCommand

        #region SortDesignPhasesCommand

        public ICommand SortDesignPhasesCommand { get; }

        /// <summary>
        /// Sorts by the property that the parameter names.
        /// </summary>
        private void SortDesignPhasesCommandExecute(string property)
        {
            var selected = CurrentDesignPhase;
            // The command parameter is handed to OptionsHelper.Sort as the property to sort by;
            // the selection is restored after the save.
            OptionsHelper.Sort(DesignPhases, property);
            manager.SaveChanges();
            CurrentDesignPhase = selected;
        }

        /// <summary>
        /// Needs a parameter as well as two or more entries; without a parameter the command stays
        /// disabled.
        /// </summary>
        private bool SortDesignPhasesCommandCanExecute(string property) => CanEdit && DesignPhases.Count > 1 && property != null;

        #endregion SortDesignPhasesCommand

        #region AddDesignStateCommand

        public ICommand AddDesignStateCommand { get; }

        /// <summary>
        /// A new entry at the end of the list, selected; its name and symbol are edited in the
        /// list, and Edit stores them.
        /// </summary>
        private void AddDesignStateCommandExecute()
        {
            // As with design phases, the state is saved at once, appended and selected, without a
            // dialog.
            var option = manager.AddDesignState(ResX.CMS.DesignState, string.Empty);
            manager.SaveChanges();
            DesignStates.Add(option);
            CurrentDesignState = option;
        }

        private bool AddDesignStateCommandCanExecute => CanEdit;

        #endregion AddDesignStateCommand

        #region DeleteDesignStateCommand

        public ICommand DeleteDesignStateCommand { get; }

        private void DeleteDesignStateCommandExecute()
        {
            // A yes deletes the state, drops it from the list and saves; other answers change
            // nothing.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDesignStateQuestion, MessageType.YesNo) == true)
            {
                manager.DeleteDesignState(CurrentDesignState);
                DesignStates.Remove(CurrentDesignState);
                manager.SaveChanges();
            }
        }

        private bool DeleteDesignStateCommandCanExecute => CanEdit && CurrentDesignState != null;

        #endregion DeleteDesignStateCommand

        #region EditDesignStateCommand

        public ICommand EditDesignStateCommand { get; }

        /// <summary>
        /// Stores the name and symbol edited in the list.
        /// </summary>
        private void EditDesignStateCommandExecute()
        {
            manager.SaveChanges();
        }

        private bool EditDesignStateCommandCanExecute => CanEdit && CurrentDesignState != null;

        #endregion EditDesignStateCommand

        #region MoveDesignStateUpCommand

        public ICommand MoveDesignStateUpCommand { get; }

        private void MoveDesignStateUpCommandExecute()
        {
            var selected = CurrentDesignState;
            // Moves the state one place up, saves, and sets the selection back.
            OptionsHelper.MoveUp(CurrentDesignState, DesignStates);
            manager.SaveChanges();
            CurrentDesignState = selected;
        }

        private bool MoveDesignStateUpCommandCanExecute => CanEdit && CurrentDesignState != null && OptionsHelper.CanMoveUp(CurrentDesignState, DesignStates);

        #endregion MoveDesignStateUpCommand

        #region MoveDesignStateDownCommand

        public ICommand MoveDesignStateDownCommand { get; }

        private void MoveDesignStateDownCommandExecute()
        {
            var selected = CurrentDesignState;
            // Moves the state one place down, saves, and sets the selection back.
            OptionsHelper.MoveDown(CurrentDesignState, DesignStates);
            manager.SaveChanges();
            CurrentDesignState = selected;
        }

        private bool MoveDesignStateDownCommandCanExecute => CanEdit && CurrentDesignState != null && OptionsHelper.CanMoveDown(CurrentDesignState, DesignStates);

        #endregion MoveDesignStateDownCommand

        #region SortDesignStatesCommand

        public ICommand SortDesignStatesCommand { get; }

        /// <summary>
        /// Sorts by the property that the parameter names.
        /// </summary>
        private void SortDesignStatesCommandExecute(string property)
        {
            var selected = CurrentDesignState;
            // Sorts by the property named in the parameter, then saves and restores the selection.
            OptionsHelper.Sort(DesignStates, property);
            manager.SaveChanges();
            CurrentDesignState = selected;
        }

        /// <summary>
        /// Disabled for a null parameter or fewer than two states.
        /// </summary>
        private bool SortDesignStatesCommandCanExecute(string property) => CanEdit && DesignStates.Count > 1 && property != null;

        #endregion SortDesignStatesCommand

        #region AddDrawingKindCommand

        public ICommand AddDrawingKindCommand { get; }

        /// <summary>
        /// A new entry at the end of the list, selected; its name and symbol are edited in the
        /// list, and Edit stores them.
        /// </summary>
        private void AddDrawingKindCommandExecute()
        {
            // A new drawing kind is stored at once and made current, so it can be filled in the
            // list.
            var option = manager.AddDrawingKind(ResX.CMS.DrawingKind, string.Empty);
            manager.SaveChanges();
            DrawingKinds.Add(option);
            CurrentDrawingKind = option;
        }

        private bool AddDrawingKindCommandCanExecute => CanEdit;

        #endregion AddDrawingKindCommand

        #region DeleteDrawingKindCommand

        public ICommand DeleteDrawingKindCommand { get; }

        private void DeleteDrawingKindCommandExecute()
        {
            // Only an explicit yes deletes the current drawing kind.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDrawingKindQuestion, MessageType.YesNo) == true)
            {
                manager.DeleteDrawingKind(CurrentDrawingKind);
                DrawingKinds.Remove(CurrentDrawingKind);
                manager.SaveChanges();
            }
        }

        private bool DeleteDrawingKindCommandCanExecute => CanEdit && CurrentDrawingKind != null;

        #endregion DeleteDrawingKindCommand

        #region EditDrawingKindCommand

        public ICommand EditDrawingKindCommand { get; }

        /// <summary>
        /// Stores the name and symbol edited in the list.
        /// </summary>
        private void EditDrawingKindCommandExecute()
        {
            manager.SaveChanges();
        }

        private bool EditDrawingKindCommandCanExecute => CanEdit && CurrentDrawingKind != null;

        #endregion EditDrawingKindCommand

        #region MoveDrawingKindUpCommand

        public ICommand MoveDrawingKindUpCommand { get; }

        private void MoveDrawingKindUpCommandExecute()
        {
            var selected = CurrentDrawingKind;
            // Moves the kind one place up, then saves and restores the selection.
            OptionsHelper.MoveUp(CurrentDrawingKind, DrawingKinds);
            manager.SaveChanges();
            CurrentDrawingKind = selected;
        }

        private bool MoveDrawingKindUpCommandCanExecute => CanEdit && CurrentDrawingKind != null && OptionsHelper.CanMoveUp(CurrentDrawingKind, DrawingKinds);

        #endregion MoveDrawingKindUpCommand

        #region MoveDrawingKindDownCommand

        public ICommand MoveDrawingKindDownCommand { get; }

        private void MoveDrawingKindDownCommandExecute()
        {
            var selected = CurrentDrawingKind;
            // Moves the kind one place down, then saves and restores the selection.
            OptionsHelper.MoveDown(CurrentDrawingKind, DrawingKinds);
            manager.SaveChanges();
            CurrentDrawingKind = selected;
        }

        private bool MoveDrawingKindDownCommandCanExecute => CanEdit && CurrentDrawingKind != null && OptionsHelper.CanMoveDown(CurrentDrawingKind, DrawingKinds);

        #endregion MoveDrawingKindDownCommand

        #region SortDrawingKindsCommand

        public ICommand SortDrawingKindsCommand { get; }

        /// <summary>
        /// Sorts by the property that the parameter names.
        /// </summary>
        private void SortDrawingKindsCommandExecute(string property)
        {
            var selected = CurrentDrawingKind;
            // The parameter names the property to sort by; the selection taken before is set again
            // after the save.
            OptionsHelper.Sort(DrawingKinds, property);
            manager.SaveChanges();
            CurrentDrawingKind = selected;
        }

        private bool SortDrawingKindsCommandCanExecute(string property) => CanEdit && DrawingKinds.Count > 1 && property != null;

        #endregion SortDrawingKindsCommand

        #region AddDrawingTypeCommand

        public ICommand AddDrawingTypeCommand { get; }

        /// <summary>
        /// A new entry at the end of the list, selected; its name and symbol are edited in the
        /// list, and Edit stores them.
        /// </summary>
        private void AddDrawingTypeCommandExecute()
        {
            // A new drawing type is saved immediately, appended and selected, with no cancel path.
            var option = manager.AddDrawingType(ResX.CMS.DrawingType, string.Empty);
            manager.SaveChanges();
            DrawingTypes.Add(option);
            CurrentDrawingType = option;
        }

        private bool AddDrawingTypeCommandCanExecute => CanEdit;

        #endregion AddDrawingTypeCommand

        #region DeleteDrawingTypeCommand

        public ICommand DeleteDrawingTypeCommand { get; }

        private void DeleteDrawingTypeCommandExecute()
        {
            // A yes removes the drawing type through the controller and from the list before
            // saving.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDrawingTypeQuestion, MessageType.YesNo) == true)
            {
                manager.DeleteDrawingType(CurrentDrawingType);
                DrawingTypes.Remove(CurrentDrawingType);
                manager.SaveChanges();
            }
        }

        private bool DeleteDrawingTypeCommandCanExecute => CanEdit && CurrentDrawingType != null;

        #endregion DeleteDrawingTypeCommand

        #region EditDrawingTypeCommand

        public ICommand EditDrawingTypeCommand { get; }

        /// <summary>
        /// Stores the name and symbol edited in the list.
        /// </summary>
        private void EditDrawingTypeCommandExecute()
        {
            manager.SaveChanges();
        }

        private bool EditDrawingTypeCommandCanExecute => CanEdit && CurrentDrawingType != null;

        #endregion EditDrawingTypeCommand

        #region MoveDrawingTypeUpCommand

        public ICommand MoveDrawingTypeUpCommand { get; }

        private void MoveDrawingTypeUpCommandExecute()
        {
            var selected = CurrentDrawingType;
            // Moves the type one place up, saves, and selects it again.
            OptionsHelper.MoveUp(CurrentDrawingType, DrawingTypes);
            manager.SaveChanges();
            CurrentDrawingType = selected;
        }

        private bool MoveDrawingTypeUpCommandCanExecute => CanEdit && CurrentDrawingType != null && OptionsHelper.CanMoveUp(CurrentDrawingType, DrawingTypes);

        #endregion MoveDrawingTypeUpCommand

        #region MoveDrawingTypeDownCommand

        public ICommand MoveDrawingTypeDownCommand { get; }

        private void MoveDrawingTypeDownCommandExecute()
        {
            var selected = CurrentDrawingType;
            // Moves the type one place down, saves, and selects it again.
            OptionsHelper.MoveDown(CurrentDrawingType, DrawingTypes);
            manager.SaveChanges();
            CurrentDrawingType = selected;
        }

        private bool MoveDrawingTypeDownCommandCanExecute => CanEdit && CurrentDrawingType != null && OptionsHelper.CanMoveDown(CurrentDrawingType, DrawingTypes);

        #endregion MoveDrawingTypeDownCommand

        #region SortDrawingTypesCommand

        public ICommand SortDrawingTypesCommand { get; }

        /// <summary>
        /// Sorts by the property that the parameter names.
        /// </summary>
        private void SortDrawingTypesCommandExecute(string property)
        {
            var selected = CurrentDrawingType;
            // Sorts by the property given as parameter, saves, and restores the selection.
            OptionsHelper.Sort(DrawingTypes, property);
            manager.SaveChanges();
            CurrentDrawingType = selected;
        }

        private bool SortDrawingTypesCommandCanExecute(string property) => CanEdit && DrawingTypes.Count > 1 && property != null;

        #endregion SortDrawingTypesCommand

        #region AddQCPhaseCommand

        public ICommand AddQCPhaseCommand { get; }

        private void AddQCPhaseCommandExecute()
        {
            // Kept only if the edit is confirmed; otherwise removed again without a replacement.
            var option = manager.AddQCPhase(ResX.CMS.Phase);
            // The phase exists in the controller already; it is saved and listed only after a
            // confirmed edit.
            if (EditOption(option))
            {
                manager.SaveChanges();
                QCPhases.Add(option);
            }
            else
            {
                // Null replacement, as the phase was never saved.
                manager.DeleteQCPhase(option, null);
            }
        }

        private bool AddQCPhaseCommandCanExecute => CanEdit;

        #endregion AddQCPhaseCommand

        #region DeleteQCPhaseCommand

        public ICommand DeleteQCPhaseCommand { get; }

        private void DeleteQCPhaseCommandExecute()
        {
            // The entry being deleted is no candidate for its own replacement.
            var candidates = manager.GetQCPhases().Where(x => x != CurrentQCPhase).ToList();
            // Candidates are all QC phases except the current one.
            var vm = new GetReplacementViewModel<QCPhase>(ResX.CMS.Phase, candidates, true);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                // Deletes only after the replacement dialog is accepted, passing the chosen
                // replacement.
                manager.DeleteQCPhase(CurrentQCPhase, vm.SelectedItem);
                QCPhases.Remove(CurrentQCPhase);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked phases keep the delete command disabled.
        /// </summary>
        private bool DeleteQCPhaseCommandCanExecute => CanEdit && CurrentQCPhase != null && !CurrentQCPhase.Locked;

        #endregion DeleteQCPhaseCommand

        #region EditQCPhaseCommand

        public ICommand EditQCPhaseCommand { get; }

        private void EditQCPhaseCommandExecute()
        {
            // Saves only when EditOption confirms the edit.
            if (EditOption(CurrentQCPhase))
            {
                manager.SaveChanges();
            }
        }

        private bool EditQCPhaseCommandCanExecute => CanEdit && CurrentQCPhase != null;

        #endregion EditQCPhaseCommand

        #region MoveQCPhaseUpCommand

        public ICommand MoveQCPhaseUpCommand { get; }

        private void MoveQCPhaseUpCommandExecute()
        {
            var selected = CurrentQCPhase;
            // Moves the phase one place up, saves, and restores the selection.
            OptionsHelper.MoveUp(CurrentQCPhase, QCPhases);
            manager.SaveChanges();
            CurrentQCPhase = selected;
        }

        private bool MoveQCPhaseUpCommandCanExecute => CanEdit && CurrentQCPhase != null && OptionsHelper.CanMoveUp(CurrentQCPhase, QCPhases);

        #endregion MoveQCPhaseUpCommand

        #region MoveQCPhaseDownCommand

        public ICommand MoveQCPhaseDownCommand { get; }

        private void MoveQCPhaseDownCommandExecute()
        {
            var selected = CurrentQCPhase;
            // Moves the phase one place down, saves, and restores the selection.
            OptionsHelper.MoveDown(CurrentQCPhase, QCPhases);
            manager.SaveChanges();
            CurrentQCPhase = selected;
        }

        private bool MoveQCPhaseDownCommandCanExecute => CanEdit && CurrentQCPhase != null && OptionsHelper.CanMoveDown(CurrentQCPhase, QCPhases);

        #endregion MoveQCPhaseDownCommand

        #region SortQCPhasesCommand

        public ICommand SortQCPhasesCommand { get; }

        /// <summary>
        /// QC phases sort without a property parameter, unlike QC trades below.
        /// </summary>
        private void SortQCPhasesCommandExecute()
        {
            var selected = CurrentQCPhase;
            OptionsHelper.Sort(QCPhases);
            manager.SaveChanges();
            CurrentQCPhase = selected;
        }

        private bool SortQCPhasesCommandCanExecute => CanEdit && QCPhases.Count > 1;

        #endregion SortQCPhasesCommand

        #region AddQCTradeCommand

        public ICommand AddQCTradeCommand { get; }

        private void AddQCTradeCommandExecute()
        {
            // Kept only if the edit is confirmed; otherwise removed again without a replacement.
            var option = manager.AddQCTrade(ResX.CMS.Trade);
            // The trade exists in the controller already; a confirmed edit saves it and adds it to
            // QCTrades.
            if (EditOption(option))
            {
                manager.SaveChanges();
                QCTrades.Add(option);
            }
            else
            {
                // Null replacement, as the trade was never saved.
                manager.DeleteQCTrade(option, null);
            }
        }

        private bool AddQCTradeCommandCanExecute => CanEdit;

        #endregion AddQCTradeCommand

        #region DeleteQCTradeCommand

        public ICommand DeleteQCTradeCommand { get; }

        private void DeleteQCTradeCommandExecute()
        {
            // The entry being deleted is no candidate for its own replacement.
            var candidates = manager.GetQCTrades().Where(x => x != CurrentQCTrade).ToList();
            // Example: with trades X, Y and Z and Z selected, the dialog offers X and Y.
            var vm = new GetReplacementViewModel<QCTrade>(ResX.CMS.Trade, candidates, true);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                manager.DeleteQCTrade(CurrentQCTrade, vm.SelectedItem);
                QCTrades.Remove(CurrentQCTrade);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked trades can't be deleted.
        /// </summary>
        private bool DeleteQCTradeCommandCanExecute => CanEdit && CurrentQCTrade != null && !CurrentQCTrade.Locked;

        #endregion DeleteQCTradeCommand

        #region EditQCTradeCommand

        public ICommand EditQCTradeCommand { get; }

        private void EditQCTradeCommandExecute()
        {
            if (EditOption(CurrentQCTrade))
            {
                manager.SaveChanges();
            }
        }

        private bool EditQCTradeCommandCanExecute => CanEdit && CurrentQCTrade != null;

        #endregion EditQCTradeCommand

        #region MoveQCTradeUpCommand

        public ICommand MoveQCTradeUpCommand { get; }

        private void MoveQCTradeUpCommandExecute()
        {
            var selected = CurrentQCTrade;
            // Moves the trade one place up, saves, and restores the selection.
            OptionsHelper.MoveUp(CurrentQCTrade, QCTrades);
            manager.SaveChanges();
            CurrentQCTrade = selected;
        }

        private bool MoveQCTradeUpCommandCanExecute => CanEdit && CurrentQCTrade != null && OptionsHelper.CanMoveUp(CurrentQCTrade, QCTrades);

        #endregion MoveQCTradeUpCommand

        #region MoveQCTradeDownCommand

        public ICommand MoveQCTradeDownCommand { get; }

        private void MoveQCTradeDownCommandExecute()
        {
            var selected = CurrentQCTrade;
            // Moves the trade one place down, saves, and restores the selection.
            OptionsHelper.MoveDown(CurrentQCTrade, QCTrades);
            manager.SaveChanges();
            CurrentQCTrade = selected;
        }

        private bool MoveQCTradeDownCommandCanExecute => CanEdit && CurrentQCTrade != null && OptionsHelper.CanMoveDown(CurrentQCTrade, QCTrades);

        #endregion MoveQCTradeDownCommand

        #region SortQCTradesCommand

        public ICommand SortQCTradesCommand { get; }

        /// <summary>
        /// Sorts by the property that the parameter names.
        /// </summary>
        private void SortQCTradesCommandExecute(string property)
        {
            var selected = CurrentQCTrade;
            // The parameter names the property to sort by; a null parameter keeps the command
            // disabled.
            OptionsHelper.Sort(QCTrades, property);
            manager.SaveChanges();
            CurrentQCTrade = selected;
        }

        private bool SortQCTradesCommandCanExecute(string property) => CanEdit && QCTrades.Count > 1 && property != null;

        #endregion SortQCTradesCommand

        #region AddQCTemplateCommand

        public ICommand AddQCTemplateCommand { get; }

        /// <summary>
        /// The check dialog works on the options' controller; a cancelled check is removed again.
        /// </summary>
        private void AddQCTemplateCommandExecute()
        {
            var template = manager.AddQCTemplate();
            // Only a true result saves the template, appends it to QCTemplates and makes it
            // current.
            if (ViewFactory.Instance.CreateView(new QCTemplateViewModel(template, manager), true).ShowDialog() == true)
            {
                manager.SaveChanges();
                QCTemplates.Add(template);
                CurrentQCTemplate = template;
            }
            else
            {
                manager.DeleteQCTemplate(template);
            }
        }

        private bool AddQCTemplateCommandCanExecute => CanEdit;

        #endregion AddQCTemplateCommand

        #region DeleteQCTemplateCommand

        public ICommand DeleteQCTemplateCommand { get; }

        private void DeleteQCTemplateCommandExecute()
        {
            // Only an explicit yes deletes the current check template.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteQCTemplateQuestion, MessageType.YesNo) == true)
            {
                manager.DeleteQCTemplate(CurrentQCTemplate);
                QCTemplates.Remove(CurrentQCTemplate);
                manager.SaveChanges();
            }
        }

        private bool DeleteQCTemplateCommandCanExecute => CanEdit && CurrentQCTemplate != null;

        #endregion DeleteQCTemplateCommand

        #region EditQCTemplateCommand

        public ICommand EditQCTemplateCommand { get; }

        /// <summary>
        /// Also approves a check that waits for approval; a cancelled dialog leaves the check as it
        /// is stored.
        /// </summary>
        private void EditQCTemplateCommandExecute()
        {
            if (ViewFactory.Instance.CreateView(new QCTemplateViewModel(CurrentQCTemplate, manager), true).ShowDialog() == true)
            {
                manager.SaveChanges();
            }
            else
            {
                // Any result other than true, closing the dialog included, reloads the template
                // through the controller.
                manager.RefreshQCTemplate(CurrentQCTemplate);
            }
        }

        private bool EditQCTemplateCommandCanExecute => CanEdit && CurrentQCTemplate != null;

        #endregion EditQCTemplateCommand

        #region AddTimeCategoryCommand

        public ICommand AddTimeCategoryCommand { get; }

        private void AddTimeCategoryCommandExecute()
        {
            // Kept only if the edit is confirmed; otherwise removed again without a replacement.
            var option = manager.AddTimeCategory(ResX.CMS.TimeCategory);
            // The time category exists in the controller already; it is saved and listed only when
            // EditOption confirms.
            if (EditOption(option))
            {
                manager.SaveChanges();
                TimeCategories.Add(option);
            }
            else
            {
                // Null replacement, as the category was never saved.
                manager.DeleteTimeCategory(option, null);
            }
        }

        private bool AddTimeCategoryCommandCanExecute => CanEdit;

        #endregion AddTimeCategoryCommand

        #region DeleteTimeCategoryCommand

        public ICommand DeleteTimeCategoryCommand { get; }

        private void DeleteTimeCategoryCommandExecute()
        {
            // The entry being deleted is no candidate for its own replacement.
            var candidates = manager.GetTimeCategories().Where(x => x != CurrentTimeCategory).ToList();
            // The current category is left out of the candidates, so it can't replace itself.
            var vm = new GetReplacementViewModel<TimeCategory>(ResX.CMS.TimeCategory, candidates, true);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                // Deleted with the chosen replacement only after the dialog is accepted, then
                // dropped from the list and saved.
                manager.DeleteTimeCategory(CurrentTimeCategory, vm.SelectedItem);
                TimeCategories.Remove(CurrentTimeCategory);
                manager.SaveChanges();
            }
        }

        /// <summary>
        /// Locked categories keep the delete command disabled.
        /// </summary>
        private bool DeleteTimeCategoryCommandCanExecute => CanEdit && CurrentTimeCategory != null && !CurrentTimeCategory.Locked;

        #endregion DeleteTimeCategoryCommand

        #region EditTimeCategoryCommand

        public ICommand EditTimeCategoryCommand { get; }

        private void EditTimeCategoryCommandExecute()
        {
            // Saves only when EditOption reports a confirmed edit.
            if (EditOption(CurrentTimeCategory))
            {
                manager.SaveChanges();
            }
        }

        private bool EditTimeCategoryCommandCanExecute => CanEdit && CurrentTimeCategory != null;

        #endregion EditTimeCategoryCommand

        #region MoveTimeCategoryUpCommand

        public ICommand MoveTimeCategoryUpCommand { get; }

        #endregion MoveTimeCategoryUpCommand

        #endregion Commands
    }
}
