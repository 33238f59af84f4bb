using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of one of the project's machines; the machines dialog saves it.
    /// </summary>
    public class MachineViewModel : ViewModel
    {
        public MachineViewModel(Machine item)
        {
            CurrentMachine = item;
        }

        public Machine CurrentMachine { get; }
    }
}
