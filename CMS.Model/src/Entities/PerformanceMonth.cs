using System;

namespace CMS.Model
{
    /// <summary>
    /// A month of project performance; a locked month can't be changed.
    /// </summary>
    public class PerformanceMonth : NotifyingEntity
    {
        private bool locked;

        public int ID { get; set; }

        public DateTime Month { get; set; }

        public bool Locked
        {
            get => locked;
            set => Set(ref locked, value);
        }
    }
}
