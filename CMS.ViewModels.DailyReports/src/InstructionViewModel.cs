using CMS.Controllers.DailyReports;
using CMS.Model;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of a daily report's instruction given on the day, by whom and to which company.
    /// </summary>
    public class InstructionViewModel : DailyReportRowViewModel
    {
        public InstructionViewModel(DailyReportsController manager, Instruction item) : base(manager)
        {
            CurrentInstruction = item;
        }

        public Instruction CurrentInstruction { get; }
    }
}
