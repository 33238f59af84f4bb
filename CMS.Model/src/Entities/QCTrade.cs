using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A trade of quality control.
    /// </summary>
    [Table("qc_trades")]
    public class QCTrade : OptionBase
    {
        public Guid? GUID { get; set; }
    }
}
