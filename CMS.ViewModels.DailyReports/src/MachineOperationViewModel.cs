using CMS.Controllers.DailyReports;
using CMS.Model;
using System.Collections.Generic;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of a daily report's machine operation: one of the project's machines.
    /// </summary>
    public class MachineOperationViewModel : DailyReportRowViewModel
    {
        public MachineOperationViewModel(DailyReportsController manager, MachineOperation item) : base(manager)
        {
            CurrentMachineOperation = item;
            Machines = manager.GetMachines();
        }

        public MachineOperation CurrentMachineOperation { get; }

        public List<Machine> Machines { get; }
    }
}
