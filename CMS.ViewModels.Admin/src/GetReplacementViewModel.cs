/*
 * Asks how the associations of an item being removed are handled: either they are dropped, or they
 * are reassigned to one item picked from a supplied list. RemoveAssociations and
 * ReassignAssociations are two views of one backing flag, so setting either one raises change
 * notifications for both. Validate passes when removal is chosen or an item is selected; otherwise
 * it posts an error notification and returns false.
 */
using CMS.Infrastructure.UserNotifications;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.Admin {
    public class GetReplacementViewModel<T> : GetReplacementViewModelBase, IValidatingViewModel where T : class
    {
        private T selectedItem;
        private bool removeAssociations;

        public GetReplacementViewModel(string title, List<T> items,  bool canRemove = true) {
            Title = title;
            Items = items;
            // Removal is the default. When removal isn't allowed, the flag is forced to false so
            // that the dialog starts in reassign mode.
            removeAssociations = true;
            CanRemove = canRemove;
            if (!canRemove) {
                removeAssociations = false;
            }
        }

        public List<T> Items { get; private set; }

        public string Title { get; private set; }

        public bool CanRemove { get; private set; } 

        public bool RemoveAssociations {
            get {
                return removeAssociations;
            }
            set {
                if (removeAssociations != value) {
                    removeAssociations = value;
                    // Any change made through this setter clears the current pick, whichever way
                    // the flag moves.
                    SelectedItem = default(T);
                    OnPropertyChanged(() => RemoveAssociations);
                    OnPropertyChanged(() => ReassignAssociations);
                }
            }
        }

        public bool ReassignAssociations {
            get {
                return !removeAssociations;
            }
            set {
                // Reassign being true means remove is false, so a change is needed only while the
                // two values are currently equal.
                if (removeAssociations == value) {
                    removeAssociations = !value;
                    OnPropertyChanged(() => RemoveAssociations);
                    OnPropertyChanged(() => ReassignAssociations);
                }
            }
        }


        public T SelectedItem {
            get {
                return selectedItem;
            }
            set {
                // Because T is constrained to class, this comparison is by reference.
                if (selectedItem != value) {
                    selectedItem = value;
                    OnPropertyChanged(() => SelectedItem);
                }
            }
        }


        public bool Validate() {
            // For example, reassign mode with no SelectedItem fails, while remove mode passes
            // whatever is selected.
            if (RemoveAssociations || SelectedItem != null) {
                return true;
            }
            UserNotificationService.Instance.Notify(ResX.CMS.MessageReplacementRequired, MessageType.Error,false);
            return false;
        }
    }
}
