/*
 * Tracks the chosen employee moving strategy and keeps the inactive flag and its enabled state in
 * step with it.
 */
using CMS.Controllers.Addresses;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses
{
    public class MoveEmployeeViewModel : ViewModel
    {
        private EmployeeMovingStrategy _movingStrategy;
        public EmployeeMovingStrategy? MovingStrategy
        {
            get => _movingStrategy;
            set
            {
                // A null assignment is ignored, so the stored strategy keeps its last value.
                if (!value.HasValue) return;

                if (_movingStrategy != value.Value)
                {
                    _movingStrategy = value.Value;

                    // Switching to any strategy but None enables and checks the flag, overriding
                    // an earlier choice; None disables and clears it.
                    SetInactiveEnabled = MovingStrategy != EmployeeMovingStrategy.None;
                    SetInactive = MovingStrategy != EmployeeMovingStrategy.None;

                    OnPropertyChanged(nameof(SetInactiveEnabled));
                    OnPropertyChanged(nameof(SetInactive));
                }
            }
        }



        public bool SetInactive { get; set; }
        public bool SetInactiveEnabled { get; set; }
    }
}
