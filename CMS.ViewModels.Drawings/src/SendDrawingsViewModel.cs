/*
 * Edits one sending item, which is either incoming or outgoing, and the drawings attached to it.
 * The sender, recipient and, for outgoing items only, response-received-by fields are set from an
 * employee picker dialog and stored on the item as plain text. Drawing rows are loaded from the
 * controller the first time SendingDrawings is read and are then kept in step by the add and
 * delete commands. Each of these commands calls the controller, saves, and then updates the
 * collection. The can-execute checks look only at the current item and the current drawing.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;
using CMS.Model;
using CMS.Controllers.Drawings;
using ES.Tools.Core.MVVM;
using CMS.ViewModels.General;

namespace CMS.ViewModels.Drawings 
{
    public class SendDrawingsViewModel : ViewModel
    {
        /// <summary>
        /// Provides the company, employee and drawing-version lookups, adds and deletes sending
        /// drawings, and saves; its ProjectID limits the picker to the current project.
        /// </summary>
        private readonly DrawingsController manager;
        /// <summary>
        /// Stays null until SendingDrawings is first read with an item set; after that it is never
        /// reloaded from the controller.
        /// </summary>
        private ObservableCollection<SendingDrawing> sendingDrawings;
        private SendingDrawing currentSendingDrawing;

        public SendDrawingsViewModel(DrawingsController manager, SendingItem sendingItem)
        {
            this.manager = manager;
            CurrentSendingItem = sendingItem;

            // Every command ignores its parameter, and each can-execute lambda reads a property,
            // so it is worked out again on each query.
            this.SelectSentByCommand = new ActionCommand((param) => SelectSentByCommandExecute(), (param) => SelectSentByCommandCanExecute);
            this.RemoveSentByCommand = new ActionCommand((param) => RemoveSentByCommandExecute(), (param) => RemoveSentByCommandCanExecute);
            this.SelectSentToCommand = new ActionCommand((param) => SelectSentToCommandExecute(), (param) => SelectSentToCommandCanExecute);
            this.RemoveSentToCommand = new ActionCommand((param) => RemoveSentToCommandExecute(), (param) => RemoveSentToCommandCanExecute);
            this.SelectReceivedByCommand = new ActionCommand((param) => SelectReceivedByCommandExecute(), (param) => SelectReceivedByCommandCanExecute);
            this.RemoveReceivedByCommand = new ActionCommand((param) => RemoveReceivedByCommandExecute(), (param) => RemoveReceivedByCommandCanExecute);
            this.AddSendingDrawingCommand = new ActionCommand((param) => AddSendingDrawingCommandExecute(), (param) => AddSendingDrawingCommandCanExecute);
            this.DeleteSendingDrawingCommand = new ActionCommand((param) => DeleteSendingDrawingCommandExecute(), (param) => DeleteSendingDrawingCommandCanExecute);
            this.EditSendingDrawingCommand = new ActionCommand((param) => EditSendingDrawingCommandExecute(), (param) => EditSendingDrawingCommandCanExecute);
        }

        public SendingItem CurrentSendingItem { get; } 

        public bool CurrentIsIncomingSendingItem
        {
            get
            {
                return CurrentSendingItem != null && CurrentSendingItem is IncomingSendingItem;
            }
        }

        public bool CurrentIsOutgoingSendingItem
        {
            get
            {
                return CurrentSendingItem != null && CurrentSendingItem is OutgoingSendingItem;
            }
        }

        public ObservableCollection<SendingDrawing> SendingDrawings
        {
            get
            {
                // With no item the getter returns null and caches nothing, so views bound to it
                // get no list at all.
                if (CurrentSendingItem == null)
                 
                    return null;

                // Loaded only once, so sending drawings added to this item outside this view model
                // stay unseen until a new instance is built.
                if (this.sendingDrawings == null)

                    this.sendingDrawings = new ObservableCollection<SendingDrawing>(manager.GetSendingDrawings(CurrentSendingItem));

                return this.sendingDrawings;
            }
        }

        public SendingDrawing CurrentSendingDrawing
        {
            get { return this.currentSendingDrawing; }

            set
            {
                // Compares references and raises the change notification only on a real change, so
                // setting the same drawing again is silent.
                if (this.currentSendingDrawing != value)
                {
                    this.currentSendingDrawing = value;
                    this.OnPropertyChanged(() => CurrentSendingDrawing);
                }
            }
        }

        public List<String> Media
        {
            get
            {
                // Builds a new list on every read from resource strings, so the four medium
                // choices follow the resources' current culture.
                return new List<string> { CMS.ResX.CMS.Email, CMS.ResX.CMS.Download, CMS.ResX.CMS.DataMedium, CMS.ResX.CMS.Hardcopy };
            }
        }

        public ICommand SelectSentByCommand { get; }

        private void SelectSentByCommandExecute()
        {
            SelectEmployeesViewModel model = new SelectEmployeesViewModel(manager.GetCompanies(manager.ProjectID), manager.GetEmployees(manager.ProjectID), false, true);
            if (ViewFactory.Instance.CreateView(model, true).ShowDialog() == true)
            {
                // Runs only if the dialog returns true; cancelling leaves SentBy as it was. The
                // text is the company alone when no employee is picked, or "<company> -
                // <employee>" otherwise.
                this.CurrentSendingItem.SentBy = (model.SelectedEmployee == null ? model.SelectedCompany.ToString() : model.SelectedCompany.ToString() + " - " + model.SelectedEmployee.ToString());
            }
        }

        private bool SelectSentByCommandCanExecute
        {
            get { return CurrentSendingItem != null; }
        }

        public ICommand RemoveSentByCommand { get; }

        private void RemoveSentByCommandExecute()
        {
            this.CurrentSendingItem.SentBy = null;
        }

        private bool RemoveSentByCommandCanExecute
        {
            // Enabled only when there is a value to clear.
            get { return CurrentSendingItem != null && CurrentSendingItem.SentBy != null; }
        }

        public ICommand SelectSentToCommand { get; }

        private void SelectSentToCommandExecute()
        {
            SelectEmployeesViewModel model = new SelectEmployeesViewModel(manager.GetCompanies(manager.ProjectID), manager.GetEmployees(manager.ProjectID), false, true);
            if (ViewFactory.Instance.CreateView(model, true).ShowDialog() == true)
            {
                // Uses the same formatting and dialog rules as SentBy.
                this.CurrentSendingItem.SentTo = (model.SelectedEmployee == null ? model.SelectedCompany.ToString() : model.SelectedCompany.ToString() + " - " + model.SelectedEmployee.ToString());
            }
        }

        private bool SelectSentToCommandCanExecute
        {
            get { return CurrentSendingItem != null; }
        }

        public ICommand RemoveSentToCommand { get; }

        private void RemoveSentToCommandExecute()
        {
            this.CurrentSendingItem.SentTo = null;
        }

        private bool RemoveSentToCommandCanExecute
        {
            get { return CurrentSendingItem != null && CurrentSendingItem.SentTo != null; }
        }

        public ICommand SelectReceivedByCommand { get; }

        private void SelectReceivedByCommandExecute()
        {
            SelectEmployeesViewModel model = new SelectEmployeesViewModel(manager.GetCompanies(manager.ProjectID), manager.GetEmployees(manager.ProjectID), false, true);
            // The cast relies on SelectReceivedByCommandCanExecute having confirmed an outgoing
            // item; incoming items have no such field.
            if (ViewFactory.Instance.CreateView(model, true).ShowDialog() == true)
            {
                (this.CurrentSendingItem as OutgoingSendingItem).ResponseReceivedBy = (model.SelectedEmployee == null ? model.SelectedCompany.ToString() : model.SelectedCompany.ToString() + " - " + model.SelectedEmployee.ToString());
            }
        }

        private bool SelectReceivedByCommandCanExecute
        {
            get { return CurrentIsOutgoingSendingItem; }
        }

        public ICommand RemoveReceivedByCommand { get; }

        private void RemoveReceivedByCommandExecute()
        {
            (this.CurrentSendingItem as OutgoingSendingItem).ResponseReceivedBy = null;
        }

        private bool RemoveReceivedByCommandCanExecute
        {
            // CurrentIsOutgoingSendingItem is checked first, so the cast on the right is reached
            // only for an outgoing item.
            get { return CurrentIsOutgoingSendingItem && (this.CurrentSendingItem as OutgoingSendingItem).ResponseReceivedBy != null; }
        }

        public ICommand AddSendingDrawingCommand { get; }

        private void AddSendingDrawingCommandExecute()
        {
            SelectDrawingsViewModel model = new SelectDrawingsViewModel(manager.GetDrawingVersions());
            if (ViewFactory.Instance.CreateView(model, true).ShowDialog() == true)
            {
                // Each picked version is added and saved on its own, then appended and selected.
                // After the loop the last added drawing is current, and drawings saved earlier
                // stay saved if a later one fails.
                foreach(DrawingVersion drawing in model.SelectedDrawings)
                {
                    SendingDrawing sendingDrawing = manager.AddSendingDrawing(CurrentSendingItem, drawing);
                    manager.SaveChanges();
                    // Reading SendingDrawings here loads it first if needed; because the item is
                    // non-null, the getter does not return null.
                    SendingDrawings.Add(sendingDrawing);
                    CurrentSendingDrawing = sendingDrawing;
                }
            }
        }

        private bool AddSendingDrawingCommandCanExecute
        {
            get { return CurrentSendingItem != null; }
        }

        public ICommand DeleteSendingDrawingCommand { get; }

        private void DeleteSendingDrawingCommandExecute()
        {
            // The selection is captured first so that the same object is deleted, saved and
            // removed from the list, even if removing it from a bound list changes the selection.
            SendingDrawing currentSendingDrawing = CurrentSendingDrawing;
            manager.DeleteSendingDrawing(currentSendingDrawing);
            manager.SaveChanges();
            // The row is removed from the list only after the save succeeds; CurrentSendingDrawing
            // itself is not cleared here.
            SendingDrawings.Remove(currentSendingDrawing);

        }

        private bool DeleteSendingDrawingCommandCanExecute
        {
            get { return CurrentSendingDrawing != null; }
        }

        public ICommand EditSendingDrawingCommand { get; }

        private void EditSendingDrawingCommandExecute()
        {
            // The dialog's result is ignored and nothing is saved here, so any change it makes to
            // the drawing stays in memory until something else saves it.
            SendingDrawingViewModel model = new SendingDrawingViewModel(CurrentSendingDrawing);
            ViewFactory.Instance.CreateView(model, true).ShowDialog();
        }

        private bool EditSendingDrawingCommandCanExecute
        {
            get { return CurrentSendingDrawing != null; }
        }

    }
}
