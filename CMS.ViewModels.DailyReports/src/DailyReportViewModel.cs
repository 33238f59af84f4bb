/*
 * Lets a user fill in one day's report and its rows through a DailyReportsController that the
 * private constructor creates for the current project. Every row kind follows the same pattern:
 * the controller creates or deletes the row, a modal dialog built on the same controller edits it,
 * and the report then announces all its properties so the bound lists are read again. Paging saves
 * the current report before loading the neighbouring ID. Each save that wrote something raises
 * ItemSaved with the report's ID. Weather can be filled from a lookup dialog, but only for past
 * days.
 */
using CMS.Controllers;
using CMS.Controllers.DailyReports;
using CMS.Model;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of one daily report: its weather and comments, and its rows (workers, work items,
    /// machine operations, material deliveries, disturbances, instructions and meetings), each
    /// edited in its own dialog. It works on its own controller: the caller saves after the dialog
    /// is confirmed, and disposing drops what was not saved.
    /// </summary>
    public class DailyReportViewModel : DBViewModelBase<CMSContext>
    {
        #region Fields

        /// <summary>
        /// The IDs that next and previous walk, in the caller's order. It is null for a new report,
        /// which disables both commands.
        /// </summary>
        private readonly List<int> filteredItemIDs;
        private DailyReport currentDailyReport;
        /// <summary>
        /// The selected row of each list. The edit and delete commands act on it and are disabled
        /// while it is null.
        /// </summary>
        private Worker currentWorker;
        private WorkItem currentWorkItem;
        private MachineOperation currentMachineOperation;
        private MaterialDelivery currentMaterialDelivery;
        private Distortion currentDistortion;
        private Instruction currentInstruction;
        private DailyReportMeeting currentMeeting;

        #endregion Fields

        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        #region Constructors

        /// <summary>
        /// A new report of the day.
        /// </summary>
        public DailyReportViewModel(DateTime day) : this()
        {
            CurrentDailyReport = manager.AddDailyReport(day);
        }

        /// <summary>
        /// The report with the ID; next and previous step through the IDs given, in their order.
        /// </summary>
        public DailyReportViewModel(int id, List<int> filteredItemIDs) : this()
        {
            // Set before the report, so the list is in place when the report setter announces
            // every property.
            this.filteredItemIDs = filteredItemIDs;
            CurrentDailyReport = GetDailyReport(id);
        }

        /// <summary>
        /// The controller is bound to the current project, so UserSession.Instance.CurrentProjectID
        /// must have a value here. A client edits the report as the list lets it open the report.
        /// </summary>
        private DailyReportViewModel() :
            base(new DailyReportsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // Either right is enough. Without both, every add, edit, delete and weather command
            // stays disabled, while paging does not depend on them.
            CanEdit = manager.CanEdit() || manager.CanEditAsClient();

            #region Commands

            // manager.AddWorker makes the row before its dialog opens. If the dialog is cancelled,
            // AddRow deletes the row again and gives null, and the ?? then keeps the row that was
            // selected before. The other six row kinds below repeat this add, edit and delete
            // pattern with their own controller methods.
            AddWorkerCommand = new ActionCommand(() => CurrentWorker = AddRow(manager.AddWorker(CurrentDailyReport), x => new WorkerViewModel(manager, x), manager.DeleteWorker) ?? CurrentWorker, () => CanEdit);
            EditWorkerCommand = new ActionCommand(() => EditRow(new WorkerViewModel(manager, CurrentWorker)), () => CanEdit && CurrentWorker != null);
            DeleteWorkerCommand = new ActionCommand(() => DeleteRow(CurrentWorker, manager.DeleteWorker), () => CanEdit && CurrentWorker != null);

            AddWorkItemCommand = new ActionCommand(() => CurrentWorkItem = AddRow(manager.AddWorkItem(CurrentDailyReport), x => new WorkItemViewModel(manager, x), manager.DeleteWorkItem) ?? CurrentWorkItem, () => CanEdit);
            EditWorkItemCommand = new ActionCommand(() => EditRow(new WorkItemViewModel(manager, CurrentWorkItem)), () => CanEdit && CurrentWorkItem != null);
            DeleteWorkItemCommand = new ActionCommand(() => DeleteRow(CurrentWorkItem, manager.DeleteWorkItem), () => CanEdit && CurrentWorkItem != null);

            AddMachineOperationCommand = new ActionCommand(() => CurrentMachineOperation = AddRow(manager.AddMachineOperation(CurrentDailyReport), x => new MachineOperationViewModel(manager, x), manager.DeleteMachineOperation) ?? CurrentMachineOperation, () => CanEdit);
            EditMachineOperationCommand = new ActionCommand(() => EditRow(new MachineOperationViewModel(manager, CurrentMachineOperation)), () => CanEdit && CurrentMachineOperation != null);
            DeleteMachineOperationCommand = new ActionCommand(() => DeleteRow(CurrentMachineOperation, manager.DeleteMachineOperation), () => CanEdit && CurrentMachineOperation != null);

            AddMaterialDeliveryCommand = new ActionCommand(() => CurrentMaterialDelivery = AddRow(manager.AddMaterialDelivery(CurrentDailyReport), x => new MaterialDeliveryViewModel(manager, x), manager.DeleteMaterialDelivery) ?? CurrentMaterialDelivery, () => CanEdit);
            EditMaterialDeliveryCommand = new ActionCommand(() => EditRow(new MaterialDeliveryViewModel(manager, CurrentMaterialDelivery)), () => CanEdit && CurrentMaterialDelivery != null);
            DeleteMaterialDeliveryCommand = new ActionCommand(() => DeleteRow(CurrentMaterialDelivery, manager.DeleteMaterialDelivery), () => CanEdit && CurrentMaterialDelivery != null);

            AddDistortionCommand = new ActionCommand(() => CurrentDistortion = AddRow(manager.AddDistortion(CurrentDailyReport), x => new DistortionViewModel(manager, x), manager.DeleteDistortion) ?? CurrentDistortion, () => CanEdit);
            EditDistortionCommand = new ActionCommand(() => EditRow(new DistortionViewModel(manager, CurrentDistortion)), () => CanEdit && CurrentDistortion != null);
            DeleteDistortionCommand = new ActionCommand(() => DeleteRow(CurrentDistortion, manager.DeleteDistortion), () => CanEdit && CurrentDistortion != null);

            AddInstructionCommand = new ActionCommand(() => CurrentInstruction = AddRow(manager.AddInstruction(CurrentDailyReport), x => new InstructionViewModel(manager, x), manager.DeleteInstruction) ?? CurrentInstruction, () => CanEdit);
            EditInstructionCommand = new ActionCommand(() => EditRow(new InstructionViewModel(manager, CurrentInstruction)), () => CanEdit && CurrentInstruction != null);
            DeleteInstructionCommand = new ActionCommand(() => DeleteRow(CurrentInstruction, manager.DeleteInstruction), () => CanEdit && CurrentInstruction != null);

            AddMeetingCommand = new ActionCommand(() => CurrentMeeting = AddRow(manager.AddMeeting(CurrentDailyReport), x => new MeetingViewModel(manager, x), manager.DeleteMeeting) ?? CurrentMeeting, () => CanEdit);
            EditMeetingCommand = new ActionCommand(() => EditRow(new MeetingViewModel(manager, CurrentMeeting)), () => CanEdit && CurrentMeeting != null);
            DeleteMeetingCommand = new ActionCommand(() => DeleteRow(CurrentMeeting, manager.DeleteMeeting), () => CanEdit && CurrentMeeting != null);

            // Only days before today can be looked up, so a report for today or a future day keeps
            // its weather as typed.
            LookupWeatherCommand = new ActionCommand(LookupWeatherCommandExecute, () => CanEdit && CurrentDailyReport.Day < DateTime.Today);
            // Next and previous share Goto and CanGoto and differ only in their step, +1 or -1.
            GotoNextCommand = new ActionCommand(() => Goto(1), () => CanGoto(1));
            GotoPreviousCommand = new ActionCommand(() => Goto(-1), () => CanGoto(-1));

            #endregion Commands
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// A direct cast, because the private constructor always hands the base a
        /// DailyReportsController.
        /// </summary>
        private new DailyReportsController manager => (DailyReportsController)base.manager;

        public bool CanEdit { get; }

        /// <summary>
        /// Setting it announces every property, so the rows of the new report are shown.
        /// </summary>
        public DailyReport CurrentDailyReport
        {
            get { return currentDailyReport; }
            private set
            {
                currentDailyReport = value;
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Each read copies the report's rows into a new list. After an announcement of all
        /// properties, the bound list therefore holds the current rows, including ones just added
        /// or deleted.
        /// </summary>
        public List<Worker> Workers => CurrentDailyReport.Workers.ToList();

        public List<WorkItem> WorkItems => CurrentDailyReport.WorkItems.ToList();

        public List<MachineOperation> MachineOperations => CurrentDailyReport.MachineOperations.ToList();

        public List<MaterialDelivery> MaterialDeliveries => CurrentDailyReport.MaterialDeliveries.ToList();

        public List<Distortion> Distortions => CurrentDailyReport.Distortions.ToList();

        public List<Instruction> Instructions => CurrentDailyReport.Instructions.ToList();

        public List<DailyReportMeeting> Meetings => CurrentDailyReport.Meetings.ToList();

        /// <summary>
        /// The selection setters always notify, even when the same row is set again.
        /// </summary>
        public Worker CurrentWorker
        {
            get { return currentWorker; }
            set { currentWorker = value; OnPropertyChanged(() => CurrentWorker); }
        }

        public WorkItem CurrentWorkItem
        {
            get { return currentWorkItem; }
            set { currentWorkItem = value; OnPropertyChanged(() => CurrentWorkItem); }
        }

        public MachineOperation CurrentMachineOperation
        {
            get { return currentMachineOperation; }
            set { currentMachineOperation = value; OnPropertyChanged(() => CurrentMachineOperation); }
        }

        public MaterialDelivery CurrentMaterialDelivery
        {
            get { return currentMaterialDelivery; }
            set { currentMaterialDelivery = value; OnPropertyChanged(() => CurrentMaterialDelivery); }
        }

        public Distortion CurrentDistortion
        {
            get { return currentDistortion; }
            set { currentDistortion = value; OnPropertyChanged(() => CurrentDistortion); }
        }

        public Instruction CurrentInstruction
        {
            get { return currentInstruction; }
            set { currentInstruction = value; OnPropertyChanged(() => CurrentInstruction); }
        }

        public DailyReportMeeting CurrentMeeting
        {
            get { return currentMeeting; }
            set { currentMeeting = value; OnPropertyChanged(() => CurrentMeeting); }
        }

        #endregion Properties

        #region Commands

        public ICommand AddWorkerCommand { get; }
        public ICommand EditWorkerCommand { get; }
        public ICommand DeleteWorkerCommand { get; }

        public ICommand AddWorkItemCommand { get; }
        public ICommand EditWorkItemCommand { get; }
        public ICommand DeleteWorkItemCommand { get; }

        public ICommand AddMachineOperationCommand { get; }
        public ICommand EditMachineOperationCommand { get; }
        public ICommand DeleteMachineOperationCommand { get; }

        public ICommand AddMaterialDeliveryCommand { get; }
        public ICommand EditMaterialDeliveryCommand { get; }
        public ICommand DeleteMaterialDeliveryCommand { get; }

        public ICommand AddDistortionCommand { get; }
        public ICommand EditDistortionCommand { get; }
        public ICommand DeleteDistortionCommand { get; }

        public ICommand AddInstructionCommand { get; }
        public ICommand EditInstructionCommand { get; }
        public ICommand DeleteInstructionCommand { get; }

        public ICommand AddMeetingCommand { get; }
        public ICommand EditMeetingCommand { get; }
        public ICommand DeleteMeetingCommand { get; }

        public ICommand LookupWeatherCommand { get; }

        /// <summary>
        /// Takes the weather the service gives for the report's day into the report.
        /// </summary>
        private void LookupWeatherCommandExecute()
        {
            // The project's town goes to the lookup. If the project is not found, the town passed
            // is null.
            var vm = new WeatherLookupViewModel(manager.GetProject(manager.ProjectID)?.Town, CurrentDailyReport.Day);

            // ShowDialog gives a nullable bool, so a closed or cancelled dialog, or one that
            // returned no data, leaves the report untouched.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true && vm.Data != null)
            {
                CurrentDailyReport.Weather = vm.Data.Conditions;
                // Math.Round rounds halves to the even number, so a minimum of 2.5 is stored as 2
                // and 3.5 as 4. A value outside the Int32 range makes Convert.ToInt32 throw
                // OverflowException.
                CurrentDailyReport.TemperatureMin = Convert.ToInt32(Math.Round(vm.Data.MinTemp));
                CurrentDailyReport.TemperatureMax = Convert.ToInt32(Math.Round(vm.Data.MaxTemp));
                CurrentDailyReport.Precipitation = Convert.ToInt32(Math.Round(vm.Data.Precipitation));
                CurrentDailyReport.WindSpeed = Convert.ToInt32(Math.Round(vm.Data.WindSpeed));
                // The five fields are set on the entity directly, so one announcement of all
                // properties refreshes the form.
                OnPropertyChanged(string.Empty);
            }
        }

        public ICommand GotoNextCommand { get; }

        public ICommand GotoPreviousCommand { get; }

        /// <summary>
        /// Saves the report and opens the one the step away in the list of IDs.
        /// </summary>
        private void Goto(int step)
        {
            // Saving first keeps the edits of the report being left, and the same controller then
            // serves the next report.
            SaveChanges();
            // With IDs [7, 12, 30], report 12 shown and a step of +1, the index is 1 + 1 = 2, so
            // report 30 is loaded with its details.
            CurrentDailyReport = GetDailyReport(filteredItemIDs[filteredItemIDs.IndexOf(CurrentDailyReport.ID) + step]);
        }

        /// <summary>
        /// Only a report in the list of IDs has a next or previous one.
        /// </summary>
        private bool CanGoto(int step)
        {
            // The value -1 marks both a missing list and a report that is not in the list, and
            // either one disables paging.
            var index = filteredItemIDs == null ? -1 : filteredItemIDs.IndexOf(CurrentDailyReport.ID);
            // With three IDs and report 30 at index 2, next fails because 3 is not below 3, and
            // previous passes because 1 is within range.
            return index >= 0 && index + step >= 0 && index + step < filteredItemIDs.Count;
        }

        #endregion Commands

        #region Methods

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges()
        {
            // Paging past an unchanged report neither writes nor raises ItemSaved.
            if (manager.HasChanges())
            {
                base.SaveChanges();
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentDailyReport.ID));
            }
        }

        private DailyReport GetDailyReport(int id)
        {
            var report = manager.GetDailyReport(id);
            // The row lists read the report's collections, so its details are loaded through the
            // controller's list method, given a list holding only this report.
            manager.LoadDailyReportDetails(new List<DailyReport>() { report });
            return report;
        }

        /// <summary>
        /// Opens the dialog of a new row; the row stays only when the dialog is confirmed. Gives the
        /// row that stays, else null.
        /// </summary>
        private T AddRow<T>(T item, Func<T, ViewModel> dialog, Action<T> delete) where T : class
        {
            // The given factory builds the dialog's view model from the row. Any result other than
            // true counts as a cancel.
            if (ViewFactory.Instance.CreateView(dialog(item), true).ShowDialog() != true)
            {
                delete(item);
                item = null;
            }

            // Announced on both outcomes, so the lists read the report's rows again whether the
            // row stayed or was deleted.
            OnPropertyChanged(string.Empty);
            return item;
        }

        /// <summary>
        /// The dialog changes the row in place; the report's own OK or Cancel keeps or drops it.
        /// </summary>
        private void EditRow(ViewModel dialog)
        {
            // The dialog result is not read, so changes made in the dialog stay on the row either
            // way.
            ViewFactory.Instance.CreateView(dialog, true).ShowDialog();
            OnPropertyChanged(string.Empty);
        }

        private void DeleteRow<T>(T item, Action<T> delete)
        {
            // Removal goes through the given controller method at once, and the lists are then
            // read again.
            delete(item);
            OnPropertyChanged(string.Empty);
        }

        #endregion Methods
    }
}
