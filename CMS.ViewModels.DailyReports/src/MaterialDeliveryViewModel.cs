using CMS.Controllers.DailyReports;
using CMS.Model;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of a daily report's delivery of material: the company, the material, its quantity and unit.
    /// </summary>
    public class MaterialDeliveryViewModel : DailyReportRowViewModel
    {
        public MaterialDeliveryViewModel(DailyReportsController manager, MaterialDelivery item) : base(manager)
        {
            CurrentMaterialDelivery = item;
        }

        public MaterialDelivery CurrentMaterialDelivery { get; }
    }
}
