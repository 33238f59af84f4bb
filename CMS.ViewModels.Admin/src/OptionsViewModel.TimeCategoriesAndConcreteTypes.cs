/*
 * Handles the time-category and concrete-type sections of the options screen: reordering and
 * sorting time categories, adding, editing, deleting and bulk-importing concrete types, and a
 * generic dialog-based editor for translatable options. Every change goes through the shared
 * manager and is persisted with SaveChanges, while the bound collections TimeCategories and
 * ConcreteTypes are kept in step by hand. The import shows a non-modal messages window held in
 * messagesView, which Dispose closes if it is still open.
 */
using CMS.Controllers.Admin;
using CMS.Model;
using CMS.ViewModels.ConcreteReports;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CMS.ViewModels.Admin
{
    public partial class OptionsViewModel : ModuleViewModelBase<AdminController>
    {
        #region Time categories

        /// <summary>
        /// CurrentTimeCategory is captured before the move and assigned back after saving, so the
        /// same category stays selected even if reordering the collection changes the selection in
        /// between.
        /// </summary>
        private void MoveTimeCategoryUpCommandExecute()
        {
            TimeCategory tmp = CurrentTimeCategory;
            OptionsHelper.MoveUp(CurrentTimeCategory, TimeCategories);
            manager.SaveChanges();
            CurrentTimeCategory = tmp;
        }

        /// <summary>
        /// Enabled only with edit rights, a selected category and OptionsHelper confirming it is
        /// not already at the top.
        /// </summary>
        private bool MoveTimeCategoryUpCommandCanExecute => CanEdit && CurrentTimeCategory != null && OptionsHelper.CanMoveUp(CurrentTimeCategory, TimeCategories);


        public ICommand MoveTimeCategoryDownCommand { get; }

        private void MoveTimeCategoryDownCommandExecute()
        {
            TimeCategory tmp = CurrentTimeCategory;
            OptionsHelper.MoveDown(CurrentTimeCategory, TimeCategories);
            manager.SaveChanges();
            CurrentTimeCategory = tmp;
        }

        private bool MoveTimeCategoryDownCommandCanExecute => CanEdit && CurrentTimeCategory != null && OptionsHelper.CanMoveDown(CurrentTimeCategory, TimeCategories);


        public ICommand SortTimeCategoriesCommand { get; }

        /// <summary>
        /// The command parameter is handed to OptionsHelper.Sort as a string; the selection is
        /// restored the same way as for the move commands.
        /// </summary>
        private void SortTimeCategoriesCommandExecute(object p)
        {
            TimeCategory tmp = CurrentTimeCategory;
            OptionsHelper.Sort(TimeCategories, p.ToString());
            manager.SaveChanges();
            CurrentTimeCategory = tmp;
        }

        /// <summary>
        /// A null parameter would make p.ToString() throw in Execute, and sorting fewer than two
        /// items changes nothing, so both cases disable the command.
        /// </summary>
        private bool SortTimeCategoriesCommandCanExecute(object p)
        {
            return CanEdit && TimeCategories.Count > 1 && p != null;
        }

        #endregion


        #region Concrete types

        public ICommand AddConcreteTypeCommand { get; }

        /// <summary>
        /// Two dialogs in a row: first a supplier is chosen, then the new concrete is created
        /// through the manager and edited. It is added to the list, selected and saved only if the
        /// second dialog is confirmed; otherwise DeleteConcrete removes it from the manager again.
        /// </summary>
        private void AddConcreteTypeCommandExecute()
        {
            SelectCompaniesViewModel svm = new SelectCompaniesViewModel(manager.GetCompanies(), false);
            if (ViewFactory.Instance.CreateView(svm).ShowDialog() == true && svm.SelectedCompany != null)
            {
                Concrete newConcreteType = manager.AddConcrete(svm.SelectedCompany);
                ConcreteTypeViewModel concreteTypeViewModel = new ConcreteTypeViewModel(manager, newConcreteType, false, this.CanEdit);
                if (ViewFactory.Instance.CreateView(concreteTypeViewModel).ShowDialog() == true)
                {
                    ConcreteTypes.Add(newConcreteType);
                    CurrentConcreteType = newConcreteType;
                    manager.SaveChanges();
                }
                else
                    manager.DeleteConcrete(newConcreteType);
            }
        }

        private bool AddConcreteTypeCommandCanExecute => CanEdit && ConcreteTypesVisible;


        public ICommand EditConcreteTypeCommand { get; }

        private void EditConcreteTypeCommandExecute()
        {
            // The dialog works on CurrentConcreteType itself, so on confirm the changes are saved;
            // on cancel RefreshConcrete is called for the item instead of saving.
            ConcreteTypeViewModel concreteTypeViewModel = new ConcreteTypeViewModel(manager, CurrentConcreteType, false, this.CanEdit);
            if (ViewFactory.Instance.CreateView(concreteTypeViewModel).ShowDialog() == true)
                manager.SaveChanges();
            else
                manager.RefreshConcrete(CurrentConcreteType);
        }

        private bool EditConcreteTypeCommandCanExecute => CanEdit && ConcreteTypesVisible && CurrentConcreteType != null;


        public ICommand DeleteConcreteTypeCommand { get; }

        private void DeleteConcreteTypeCommandExecute()
        {
            // Removed from the manager first while CurrentConcreteType still points at the item;
            // removing it from the list can change the selection. The deletion is saved at once.
            manager.DeleteConcrete(CurrentConcreteType);
            manager.SaveChanges();
            ConcreteTypes.Remove(CurrentConcreteType);
        }

        /// <summary>
        /// Edit and Delete share the same condition: edit rights, a visible concrete section and a
        /// selected item.
        /// </summary>
        private bool DeleteConcreteTypeCommandCanExecute => CanEdit && ConcreteTypesVisible && CurrentConcreteType != null;


        public ICommand ImportConcreteRegisterCommand { get; }

        /// <summary>
        /// Reads the worksheet chosen in the import dialog row by row and creates or updates one
        /// concrete per row, keyed by the cell in the column mapped to Number. Progress and
        /// problems are reported as lines in a messages window that cannot be closed until the
        /// import ends.
        /// </summary>
        private void ImportConcreteRegisterCommandExecute()
        {
            ImportRegisterViewModel irvm = new ImportRegisterViewModel(manager);
            if (ViewFactory.Instance.CreateView(irvm).ShowDialog() == true)
            {
                MessagesViewModel vm = new MessagesViewModel(ResX.CMS.Import);
                // Kept in a field rather than a local so Dispose can close the window if the view
                // model is disposed while it is open.
                messagesView = ViewFactory.Instance.CreateView(vm);
                messagesView.Show();
                vm.CanClose = false;

                // New concretes are collected here and added to ConcreteTypes only after the loop,
                // including those created before an exception stopped the import.
                var newConcretes = new System.Collections.Generic.List<Model.Concrete>();
                var data = ConcreteData.Instance;
                if (irvm.SelectedWorkSheet != null)
                {
                    try
                    {
                        if (irvm.ColumnDefinitions.Any(x => x.Value == ImportRegisterViewModel.ConcreteDataType.Number))
                        {
                            // Single throws if more than one column is mapped to Number; the catch
                            // below turns that into an error line.
                            var concreteNrColumn = irvm.ColumnDefinitions.Single(x => x.Value == ImportRegisterViewModel.ConcreteDataType.Number).Key;
                            // Rows run from FirstRow to the last row index; for a sheet with 10
                            // rows and FirstRow 1, rows 1 through 9 are read.
                            for (int r = irvm.FirstRow; r < irvm.SelectedWorkSheet.GetLength(0); r++)
                            {
                                var nr = irvm.SelectedWorkSheet[r, concreteNrColumn];
                                // Rows with a blank number cell are skipped entirely, with no
                                // message and no save.
                                if (!string.IsNullOrWhiteSpace(nr))
                                {
                                    var concrete = manager.GetConcrete(nr);
                                    // An existing concrete is reused only when it belongs to the
                                    // selected supplier; the same number under another company
                                    // produces a new concrete.
                                    if (concrete == null || concrete.Company != irvm.ConcreteSupplier)
                                    {
                                        concrete = manager.AddConcrete(irvm.ConcreteSupplier);
                                        concrete.Number = nr;
                                        vm.Add(string.Format(ResX.CMS.CreatingNewConcreteType, nr));
                                        newConcretes.Add(concrete);
                                    }
                                    else
                                        vm.Add(string.Format(ResX.CMS.OverwriteExistingConcreteType, nr));

                                    for (int c = 0; c < irvm.SelectedWorkSheet.GetLength(1); c++)
                                    {
                                        var value = irvm.SelectedWorkSheet[r, c];
                                        // Cells in columns without a mapping are ignored.
                                        if (irvm.ColumnDefinitions.ContainsKey(c))
                                        {
                                            switch (irvm.ColumnDefinitions[c])
                                            {
                                                case CMS.ViewModels.ConcreteReports.ImportRegisterViewModel.ConcreteDataType.Number:
                                                    // The number was already used to find or create the
                                                    // concrete, so nothing more is done with it here.
                                                    break;
                                                case ImportRegisterViewModel.ConcreteDataType.ExpositionClass:
                                                    concrete.ExpositionClass = value;
                                                    break;
                                                case ImportRegisterViewModel.ConcreteDataType.MoistureClass:
                                                    // Classes with a fixed list of names are matched
                                                    // against that list so the stored text uses the
                                                    // list's spelling.
                                                    concrete.MoistureClass = GetNearestOption(value, data.MoistureClasses.Select(x => x.Name), vm, r, c);
                                                    break;
                                                case ImportRegisterViewModel.ConcreteDataType.StrengthClass:
                                                    concrete.StrengthClass = GetNearestOption(value, data.StrengthClasses.Select(x => x.Name), vm, r, c);
                                                    break;
                                                case ImportRegisterViewModel.ConcreteDataType.ConsistencyClass:
                                                    concrete.ConsistencyClass = GetNearestOption(value, data.ConsistencyClasses.Select(x => x.Name), vm, r, c);
                                                    break;
                                                case ImportRegisterViewModel.ConcreteDataType.MaxGrainSize:
                                                    // A non-numeric value leaves MaxGrainSize unchanged
                                                    // and only adds a message; the row still continues.
                                                    if (int.TryParse(value, out int g)) concrete.MaxGrainSize = g;
                                                    else vm.Add(string.Format(ResX.CMS.CannotParseToNumber, value));
                                                    break;
                                                case ImportRegisterViewModel.ConcreteDataType.MonitoringClass:
                                                    concrete.MonitoringClass = value;
                                                    break;
                                                case ImportRegisterViewModel.ConcreteDataType.StrengthDevelopment:
                                                    concrete.StrengthDevelopment = GetNearestOption(value, data.StrengthDevelopments.Select(x => x.Name), vm, r, c);
                                                    break;
                                                case ImportRegisterViewModel.ConcreteDataType.FieldOfApplication:
                                                    concrete.FieldOfApplication = value;
                                                    break;
                                                default: break;
                                            }
                                        }
                                    }

                                    // Each row is saved on its own, so rows before a failing one
                                    // stay persisted when the catch ends the import.
                                    manager.SaveChanges();
                                }
                            }

                            vm.Add(ResX.CMS.ImportCompleted);
                        }
                        else
                            vm.Add(ResX.CMS.NoConcreteNumberColumn);
                    }
                    catch (Exception ex)
                    {
                        // Any exception ends the whole import at that row; ImportCompleted is then
                        // not reported.
                        vm.Add(ResX.CMS.Error + ": " + ex.Message);
                    }
                }
                else
                    vm.Add(ResX.CMS.NoWorkSheetFound);

                foreach (var concrete in newConcretes)
                    ConcreteTypes.Add(concrete);

                // Re-enabled on every path past the first dialog, so the user can close the window
                // even after an error.
                vm.CanClose = true;
            }
        }

        /// <summary>
        /// A null cell is reported with its row i and column j and yields null. Otherwise input and
        /// options are compared after trimming, lowercasing and removing all spaces. For example "
        /// a B c" becomes "abc", matches an option "AbC", and "AbC" is returned. Without a match
        /// the normalized input is returned, not the original text.
        /// </summary>
        private static string GetNearestOption(string s, System.Collections.Generic.IEnumerable<string> options, MessagesViewModel vm, int i, int j)
        {
            if (s == null)
            {
                vm.Add(string.Format(ResX.CMS.CellIsEmpty, i, j, s));
                return null;
            }

            s = s.Trim().ToLower().Replace(" ", "");
            var opt = options.FirstOrDefault(x => x.Trim().ToLower().Replace(" ", "") == s);
            if (string.IsNullOrWhiteSpace(opt))
                return s;
            else
                return opt;
        }

        private bool ImportConcreteRegisterCommandCanExecute => CanEdit && ConcreteTypesVisible;

        #endregion


        /// <summary>
        /// Shortcut for options that need only the five names and the Locked flag, with no extra
        /// fields to copy.
        /// </summary>
        private static bool EditOption<T>(T item) where T : IOption
        {
            return EditOption<T, EditOptionViewModel, Option>(item, null, null);
        }

        /// <summary>
        /// Edits a fresh V instance instead of the item, so cancelling the dialog leaves the item
        /// untouched and returns false. The optional init hook copies extra fields into the copy
        /// before the dialog, and accept copies them back after the names and Locked flag on
        /// confirm. V needs a parameterless constructor and U a constructor taking the option, or
        /// Activator.CreateInstance throws.
        /// </summary>
        private static bool EditOption<T, U, V>(T item, Action<T, V> init, Action<T, V> accept) where T : IOption
                                                                                                             where U : EditOptionViewModel
                                                                                                             where V : Option
        {
            var option = (V)Activator.CreateInstance(typeof(V));
            option.NameDE = item.NameDE;
            option.NameEN = item.NameEN;
            option.NameIT = item.NameIT;
            option.NameES = item.NameES;
            option.NameFR = item.NameFR;
            option.Locked = item.Locked;

            init?.Invoke(item, option);

            var eovm = (U)Activator.CreateInstance(typeof(U), option);

            if (ViewFactory.Instance.CreateView(eovm).ShowDialog() == true)
            {
                item.NameDE = option.NameDE;
                item.NameEN = option.NameEN;
                item.NameIT = option.NameIT;
                item.NameES = option.NameES;
                item.NameFR = option.NameFR;
                item.Locked = option.Locked;

                accept?.Invoke(item, option);

                return true;
            }

            return false;
        }

        /// <summary>
        /// After base disposal, the messages window from an import is closed if still open and the
        /// reference dropped, so a second Dispose does not close it again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                messagesView?.Close();
                messagesView = null;
            }
        }
    }
}
