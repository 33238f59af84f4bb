using CMS.Controllers;
using CMS.Controllers.DailyReports;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// The machines of the current project, which the machine operations of its daily reports
    /// name: add, edit and delete them. The caller saves after the dialog closes.
    /// </summary>
    public class MachinesViewModel : DBViewModelBase<CMSContext>
    {
        private Machine currentMachine;

        public MachinesViewModel() :
            base(new DailyReportsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            CanEdit = manager.CanEdit();
            Machines = new ObservableCollection<Machine>(manager.GetMachines());

            AddMachineCommand = new ActionCommand(AddMachineCommandExecute, () => CanEdit);
            EditMachineCommand = new ActionCommand(EditMachineCommandExecute, () => CanEdit && CurrentMachine != null);
            DeleteMachineCommand = new ActionCommand(DeleteMachineCommandExecute, () => CanEdit && CurrentMachine != null);
        }

        private new DailyReportsController manager => (DailyReportsController)base.manager;

        public bool CanEdit { get; }

        public ObservableCollection<Machine> Machines { get; }

        public Machine CurrentMachine
        {
            get { return currentMachine; }
            set
            {
                if (currentMachine != value)
                {
                    currentMachine = value;
                    OnPropertyChanged(() => CurrentMachine);
                }
            }
        }

        public ICommand AddMachineCommand { get; }

        /// <summary>
        /// The new machine stays only when its dialog is confirmed.
        /// </summary>
        private void AddMachineCommandExecute()
        {
            var item = manager.AddMachine(ResX.CMS.Machine);

            if (ViewFactory.Instance.CreateView(new MachineViewModel(item), true).ShowDialog() == true)
            {
                Machines.Add(item);
                CurrentMachine = item;
            }
            else
            {
                manager.DeleteMachine(item);
            }
        }

        public ICommand EditMachineCommand { get; }

        private void EditMachineCommandExecute()
        {
            ViewFactory.Instance.CreateView(new MachineViewModel(CurrentMachine), true).ShowDialog();
        }

        public ICommand DeleteMachineCommand { get; }

        /// <summary>
        /// The operations of daily reports with the machine keep no machine.
        /// </summary>
        private void DeleteMachineCommandExecute()
        {
            manager.DeleteMachine(CurrentMachine);
            Machines.Remove(CurrentMachine);
        }
    }
}
