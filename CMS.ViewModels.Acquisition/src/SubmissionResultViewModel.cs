/*
 * Holds a submission result for a view to bind to; the value is set once at construction and never
 * replaced.
 */
using ES.Tools.Core.MVVM;
using CMS.Model;

namespace CMS.ViewModels.Acquisition
{
    public class SubmissionResultViewModel : ViewModel
    {
        public SubmissionResultViewModel(SubmissionResult submissionResult)
        {
            this.SubmissionResult = submissionResult;
        }

        public SubmissionResult SubmissionResult { get; }
    }
}
