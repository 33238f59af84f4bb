/*
 * Wraps a Company with a Completed flag and raises a change notification for Completed only when
 * its value actually changes.
 */
namespace CMS.ViewModels.Deficiencies
{
    using CMS.Model;
    using ES.Tools.Core.MVVM;
    using System.Linq.Expressions;

    public class LetterStatusModel : NotifyObject
    {
        private bool completed;
        public LetterStatusModel(Company company)
        {
            Company = company;
        }

        public bool Completed
        {
            get
            {
                return completed;
            }
            set
            {
                if (completed != value)
                {
                    completed = value;
                    OnPropertyChanged<bool>(() => Completed);
                }
            }
        }

        /// <summary>
        /// Set once by the constructor; the private setter means only this class can replace the
        /// wrapped company afterwards.
        /// </summary>
        public Company Company { get; private set; }
    }
}
