/*
 * Lists the deficiency occasions of the session's current project and drives adding, editing and
 * deleting them. One controller, built for the current project and user, serves the list and every
 * occasion dialog opened from it. SaveChanges is called after each add, edit or delete.
 * Permissions are read once at construction: editors handle occasions not entered by the client,
 * and client users handle those entered by the client. The list loads lazily and is then kept in
 * step by adding or removing items directly rather than reloading.
 */
using CMS.Controllers;
using CMS.Controllers.Deficiencies;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CMS.ViewModels.Deficiencies
{
    public class DeficiencyOccasionsViewModel : ProjectViewModelBase<DeficienciesController>
    {
        private ObservableCollection<DeficiencyOccasion> occasions;
        private DeficiencyOccasion currentOccasion;

        private ICommand addOccasionCommand;
        private ICommand deleteOccasionCommand;
        private ICommand editOccasionCommand;

        #region Constructor
        /// <summary>
        /// A current project is required, because reading Value on an empty nullable project id
        /// throws InvalidOperationException. Both permission flags are computed once here and are
        /// never refreshed.
        /// </summary>
        public DeficiencyOccasionsViewModel()
            : base(new DeficienciesController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            this.CanEdit = this.manager.CanEdit();
            this.IsClient = this.manager.CanEditAsClient();
        }

        #endregion

        #region Bind properties

        public bool CanEdit { get; }
        public bool IsClient { get; }
        public ObservableCollection<DeficiencyOccasion> Occasions
        {
            get
            {
                if (occasions == null)
                {
                    // The first read loads all occasions from the controller; later reads return
                    // the same collection, which the commands keep up to date.
                    occasions = new ObservableCollection<DeficiencyOccasion>(this.manager.GetOccasions());
                }
                return occasions;
            }
        }

        public DeficiencyOccasion CurrentOccasion
        {
            get { return this.currentOccasion; }
            set
            {
                if (this.currentOccasion != value)
                {
                    this.currentOccasion = value;
                    this.OnPropertyChanged(() => this.CurrentOccasion);
                }
            }
        }

        #endregion

        public override ModuleType Module
        {
            get { return ModuleType.Deficiencies; }
        }

        // Add Command
        public ICommand AddOccasionCommand
        {
            get
            {
                if (this.addOccasionCommand == null)
                    this.addOccasionCommand = new ActionCommand(param => this.AddOccasionCommandExecute(), param => this.AddOccasionCommandCanExecute);

                return this.addOccasionCommand;
            }
        }
        private void AddOccasionCommandExecute()
        {
            // The occasion is created through the controller before the dialog opens, so the
            // dialog's attendee and distribution commands already have an occasion to attach
            // entries to.
            var newOccasion = this.manager.AddOccasion();
            var occViewModel = new DeficiencyOccasionViewModel(this.manager, newOccasion);
            var result = ViewFactory.Instance.CreateView(occViewModel, true).ShowDialog();
            // On confirm, the new occasion joins the visible list and becomes selected. On cancel,
            // it is deleted again through the controller. SaveChanges runs in both cases.
            if (result == true)
            {
                this.Occasions.Add(newOccasion);
                this.CurrentOccasion = newOccasion;
            }
            else
                this.manager.DeleteOccasion(newOccasion);

            this.manager.SaveChanges();
        }
        bool AddOccasionCommandCanExecute
        {
            get
            {
                // Either permission is enough to add; the per-occasion ownership rule applies only
                // to edit and delete.
                return CanEdit || IsClient;
            }
        }

        // Delete Command
        public ICommand DeleteOccasionCommand
        {
            get
            {
                if (this.deleteOccasionCommand == null)
                    this.deleteOccasionCommand = new ActionCommand(param => this.DeleteOccasionCommandExecute(), param => this.DeleteOccasionCommandCanExecute);

                return this.deleteOccasionCommand;
            }
        }

        private void DeleteOccasionCommandExecute()
        {
            // Nothing is deleted unless the user confirms the prompt.
            var result = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteOccasionQuestion, MessageType.OkCancel, false);
            if (result == true)
            {
                // A local copy makes sure the same object goes to the controller and to the list
                // removal, which also ends its display.
                var currentOccasion = this.CurrentOccasion;
                this.manager.DeleteOccasion(currentOccasion);
                this.Occasions.Remove(currentOccasion);
                this.manager.SaveChanges();
            }
        }

        bool DeleteOccasionCommandCanExecute
        {
            get
            {
                // Rights follow who entered the occasion: one entered by the client needs
                // IsClient, and any other needs CanEdit. For example, EnteredByClient true with
                // CanEdit true and IsClient false gives false.
                return this.CurrentOccasion != null && ((!this.CurrentOccasion.EnteredByClient && CanEdit) || (this.CurrentOccasion.EnteredByClient && IsClient));
            }
        }

        // Edit Command
        public ICommand EditOccasionCommand
        {
            get
            {
                if (this.editOccasionCommand == null)
                    this.editOccasionCommand = new ActionCommand(param => this.EditOccasionCommandExecute(), param => this.EditOccasionCommandCanExecute);

                return this.editOccasionCommand;
            }
        }

        private void EditOccasionCommandExecute()
        {
            var occViewModel = new DeficiencyOccasionViewModel(this.manager, this.CurrentOccasion);
            // The dialog result is ignored, so SaveChanges runs after every close, whether the
            // dialog was confirmed or cancelled.
            ViewFactory.Instance.CreateView(occViewModel, true).ShowDialog();
            this.manager.SaveChanges();
        }

        bool EditOccasionCommandCanExecute
        {
            get
            {
                // Uses the same ownership rule as deletion, so anyone who may delete an occasion
                // may also edit it.
                return this.CurrentOccasion != null && ((!this.CurrentOccasion.EnteredByClient && CanEdit) || (this.CurrentOccasion.EnteredByClient && IsClient));
            }
        }
    }
}
