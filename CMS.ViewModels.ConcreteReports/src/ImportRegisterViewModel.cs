/*
 * Drives a spreadsheet import dialog. The user picks an .xlsx or .xlsm file, every sheet is read
 * through ExcelHelper.Load, the sheet names fill WorkSheets, and the first sheet becomes current.
 * Choosing a sheet raises Update with that sheet's grid and resets FirstRow to 0. A supplier
 * company is picked through a selection dialog, and Validate requires both a supplier and a
 * successfully loaded file.
 */
using CMS.Controllers.Admin;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.ConcreteReports
{
    public class ImportRegisterViewModel : ViewModel, IValidatingViewModel
    {
        private OpenFileDialog fileDialog;
        private string currentWorkSheet;
        private Dictionary<string, string[,]> excel;
        private int firstRow;
        private Company concreteSupplier;

        private readonly AdminController manager;
        private ICommand openFileCommand;
        private ICommand selectSupplierCommand;

        public event EventHandler<ItemEventArgs<string[,]>> Update;

        /// <summary>
        /// Kinds of concrete data a column can hold, with None as the first value.
        /// </summary>
        public enum ConcreteDataType
        {
            None,
            Number,
            ExpositionClass,
            MoistureClass,
            StrengthClass,
            ConsistencyClass,
            MaxGrainSize,
            MonitoringClass,
            StrengthDevelopment,
            FieldOfApplication
        }

        public ObservableCollection<string> WorkSheets { get; private set; } = new ObservableCollection<string>();

        /// <summary>
        /// Maps column indexes to data types. It starts empty and is not cleared when another file
        /// or sheet is loaded.
        /// </summary>
        public Dictionary<int, ConcreteDataType> ColumnDefinitions { get; } = new Dictionary<int, ConcreteDataType>();

        public ImportRegisterViewModel(AdminController manager)
        {
            this.manager = manager;
        }

        public int FirstRow
        {
            get { return firstRow; }
            set
            {
                if (firstRow != value)
                {
                    firstRow = value;
                    OnPropertyChanged(nameof(FirstRow));
                }
            }
        }

        public Company ConcreteSupplier
        {
            get { return concreteSupplier; }
            set
            {
                if (concreteSupplier != value)
                {
                    concreteSupplier = value;
                    OnPropertyChanged(nameof(ConcreteSupplier));
                }
            }
        }

        public string CurrentWorkSheet
        {
            get
            {
                return currentWorkSheet;
            }
            set
            {
                if (currentWorkSheet != value)
                {
                    currentWorkSheet = value;
                    OnPropertyChanged(nameof(CurrentWorkSheet));
                    // Nothing is raised when the sheet is cleared to null or no file has been
                    // loaded yet.
                    if (currentWorkSheet != null && excel != null)
                    {
                        Update?.Invoke(this, new ItemEventArgs<string[,]>(excel[currentWorkSheet]));
                        // The field is set directly and the change is always announced, so
                        // FirstRow returns to 0 and bindings refresh even when it already was 0.
                        // Listeners of Update receive the grid before this reset.
                        firstRow = 0;
                        OnPropertyChanged(nameof(FirstRow));
                        OnPropertyChanged(nameof(SelectedWorkSheet));
                    }
                }
            }
        }


        public string[,] SelectedWorkSheet
        {
            get
            {
                // Returns null until a file with at least one sheet has loaded and a sheet is
                // chosen.
                if (excel != null && excel.Any() && currentWorkSheet != null)
                {
                    return excel[currentWorkSheet];
                }
                return null;
            }
        }

        public string FileName { get; private set; }

        public ICommand OpenFileCommand
        {
            get
            {
                if (openFileCommand == null)
                {
                    openFileCommand = new ActionCommand(
                        param => OpenFileCommandExecute(),
                        param => true);
                }
                return openFileCommand;
            }
        }

        private void OpenFileCommandExecute()
        {
            // Created once and reused, so later opens keep the dialog's previous settings.
            if (fileDialog == null)
            {
                fileDialog = new OpenFileDialog();
                fileDialog.CheckFileExists = true;
                fileDialog.Filter = "Excel Spreadsheets|*.xlsx; *.xlsm";
            }

            var result = fileDialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // State is cleared before loading, so a failed load leaves no sheets and a null
                // FileName, which makes Validate fail.
                WorkSheets.Clear();
                CurrentWorkSheet = null;
                FileName = null;

                excel = ExcelHelper.Load(fileDialog.FileName);
                if (excel != null && excel.Count > 0)
                {
                    excel.Keys.ToList().ForEach(x => WorkSheets.Add(x));
                    // Setting the first key through the setter raises Update and resets FirstRow.
                    CurrentWorkSheet = excel.Keys.First();

                    FileName = fileDialog.FileName;
                }

                // Announced after both outcomes, because FileName was reset above.
                OnPropertyChanged(nameof(FileName));
            }
        }

        public ICommand SelectSupplierCommand
        {
            get
            {
                if (selectSupplierCommand == null)
                {
                    selectSupplierCommand = new ActionCommand(
                        param => SelectSupplierCommandExecute(),
                        param => true);
                }
                return selectSupplierCommand;
            }
        }

        private void SelectSupplierCommandExecute()
        {
            // Lists companies from the admin controller; a cancelled dialog or an empty selection
            // leaves ConcreteSupplier unchanged.
            var model = new SelectCompaniesViewModel(manager.GetCompanies(), false);
            var result = ViewFactory.Instance.CreateView(model, true).ShowDialog();

            if (result.HasValue && result.Value && model.SelectedCompany != null)
            {
                ConcreteSupplier = model.SelectedCompany;
            }
        }

        /// <summary>
        /// Checks the supplier first and then the file, and warns only about the first failure.
        /// </summary>
        public bool Validate()
        {
            if (ConcreteSupplier == null)
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageSelectACompanyWarning, MessageType.Warning, false);
                return false;
            }
            if (string.IsNullOrWhiteSpace(FileName))
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageFileNotFoundError, MessageType.Warning, false);
                return false;
            }
            return true;
        }
    }
}
