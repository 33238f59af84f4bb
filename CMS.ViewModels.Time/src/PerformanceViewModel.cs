/*
 * Wraps a single TimePerformance, fixed at construction, so a view can bind to it through
 * CurrentPerformance.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Time
{
    public class PerformanceViewModel : ViewModel
    {
        public PerformanceViewModel(TimePerformance performance)
        {
            CurrentPerformance = performance;
        }

        public TimePerformance CurrentPerformance { get; }
    }
}
