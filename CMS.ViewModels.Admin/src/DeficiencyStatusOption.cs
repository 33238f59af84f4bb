/*
 * Extends Option with a settable DeficiencyClosed flag, stored alongside the option's names and
 * order.
 */
using CMS.Model;

namespace CMS.ViewModels.Admin {
    public class DeficiencyStatusOption : Option {

        public bool DeficiencyClosed { get; set; }

    }
}
