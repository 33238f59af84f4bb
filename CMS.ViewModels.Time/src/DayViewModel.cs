/*
 * Exposes one TimeDay for display together with the list of time categories, which it loads from
 * the TimeController on first read and then reuses.
 */
using CMS.Controllers.Time;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.Time
{
    public class DayViewModel : ViewModel
    {
        private readonly TimeController manager;
        private List<TimeCategory> categories;

        public DayViewModel(TimeController manager, TimeDay day)
        {
            this.manager = manager;
            CurrentDay = day;
        }

        public TimeDay CurrentDay { get; }

        public List<TimeCategory> Categories
        {
            // The controller is queried only once; later reads return the same list instance.
            get { if (categories == null) { categories = manager.GetTimeCategories(); } return categories; }
        }
    }
}
