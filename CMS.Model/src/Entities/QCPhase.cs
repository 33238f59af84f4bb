using System;

namespace CMS.Model
{
    /// <summary>
    /// A construction phase of quality control.
    /// </summary>
    public class QCPhase : OptionBase
    {
        public Guid? GUID { get; set; }
    }
}
