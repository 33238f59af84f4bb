/*
 * Backs a list of time standards with a current selection, alongside the time categories; both
 * lists come from the TimeController passed in and are fetched only on first read.
 */
using CMS.Controllers.Time;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CMS.ViewModels.Time
{
    public class StandardsViewModel : ViewModel
    {
        private readonly TimeController manager;
        private List<TimeCategory> categories;
        private ObservableCollection<TimeStandard> standards;
        private TimeStandard currentStandard;

        public StandardsViewModel(TimeController manager)
        {
            this.manager = manager;
        }

        public ObservableCollection<TimeStandard> Standards
        {
            // Wrapped in an ObservableCollection so additions and removals reach bound views; the
            // controller is queried only once.
            get { if (standards == null) { standards = new ObservableCollection<TimeStandard>(manager.GetTimeStandards()); } return standards; }
        }

        public TimeStandard CurrentStandard
        {
            get { return currentStandard; }
            set
            {
                // Notification is raised only on a real change, so reassigning the same standard
                // stays silent.
                if (currentStandard != value)
                {
                    currentStandard = value;
                    OnPropertyChanged(() => CurrentStandard);
                }
            }
        }

        public List<TimeCategory> Categories
        {
            get { if (categories == null) { categories = manager.GetTimeCategories(); } return categories; }
        }
    }
}
