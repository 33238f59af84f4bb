using System;
using CMS.Model;

namespace CMS.Controllers.Reports
{
    /// <summary>
    /// IPhotoFilterable interface
    /// </summary>
    public interface IPhotoFilterable
    {
        /// <summary>Gets or sets the photo taken.</summary>
        DateTime? PhotoTaken { get; set; }
    }
}
