/*
 * Base view model for a data module screen. It builds WPF grid columns from the user's saved
 * column settings and edits those settings and the module's filter choice through dialogs. It also
 * matches search text for filtering and passes export file names to subscribers. The constructor
 * creates the commands, builds the columns once through RefreshColumns and the subclass's
 * GetColumn, and wires a one-second timer to DoFilter. RequestFilter restarts that timer, while
 * changing SelectedFilterCombination or PhoneticSearch filters at once. Column and filter choices
 * live in UserSettingsHelper.Settings and are matched by Module.
 */
using CMS.Controllers;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.General;
using CMS.ViewModels.Filters;
using CMS.WPF.Controls;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CMS.ViewModels.General
{
  public abstract class ModuleViewModelBase<T>: DBViewModelBase<CMSContext>, IModuleViewModelBase where T : IGeneralController
  {
    #region Constructor

    /// <summary>
    /// RefreshColumns runs in this constructor and calls the virtual GetColumn, so a subclass
    /// override runs before the subclass constructor body and must not depend on fields that body
    /// sets.
    /// </summary>
    protected ModuleViewModelBase(T manager)
      : base((IDBControllerBase)manager)
    {
      // UserName stays null when there is no session instance.
      this.UserName = UserSession.Instance?.UserName;
      this.Columns = new ObservableCollection<DataGridColumn>();

      this.EditFiltersCommand = new ActionCommand(
        (param) =>
        {
          this.EditFiltersCommandExecute();
        },
        (param) =>
        {
          return this.EditFiltersCommandCanExecute;
        });

      this.RemoveFiltersCommand = new ActionCommand(
        param =>
        {
          this.RemoveFiltersCommandExecute();
        },
        param =>
        {
          return this.RemoveFiltersCommandCanExecute;
        });


      this.EditColumnsCommand = new ActionCommand(
        param =>
        {
          this.EditColumnsCommandExecute();
        },
        param =>
        {
          return this.EditColumnsCommandCanExecute;
        });

      this.ResetColumnWidthsCommand = new ActionCommand(
        param =>
        {
          this.ResetColumnWidthsCommandExecute();
        },
        param =>
        {
          return this.ResetColumnWidthsCommandCanExecute;
        });

      this.ExportDataCommand = new ActionCommand(
        param =>
        {
          this.ExportDataCommandExecute();
        },
        param =>
        {
          return this.ExportDataCommandCanExecute;
        });

      this.RefreshColumns();

      // The timer is created stopped; only RequestFilter starts it.
      this.timer = new DispatcherTimer();
      this.timer.Interval = TimeSpan.FromSeconds(1);
      // Each tick calls DoFilter, and the base DoFilter stops the timer, so a tick happens once
      // per request; an override of DoFilter that skips the base call would let it fire again
      // every second.
      this.timer.Tick += (sender, args) =>
      {
        this.DoFilter();
      };
    }

    #endregion

    #region properties
    /// <summary>
    /// Casts the inherited controller back to T; the constructor passed this same object to the
    /// base, so for it the cast holds.
    /// </summary>
    protected new T manager => (T)(object)base.manager;

    #endregion

    #region Fields
    private bool isUIInitialized;
    private bool isBusy;
    private readonly DispatcherTimer timer;
    private FilterCombination selectedFilterCombination;
    private bool phoneticSearch;
    #endregion

    public abstract ModuleType Module { get; }

    public bool IsBusy
    {
      get => this.isBusy;
      protected set
      {
        if (this.isBusy != value)
        {
          this.isBusy = value;
          this.OnPropertyChanged("IsBusy");
        }
      }
    }

    public bool IsUIInitialized
    {
      get => this.isUIInitialized;
      // OnUIInitialized runs on every change of the value, false as well as true, and no
      // PropertyChanged is raised for this property.
      set
      {
        if (this.isUIInitialized != value)
        {
          this.isUIInitialized = value;
          this.OnUIInitialized();
        }
      }
    }

    protected virtual void OnUIInitialized()
    {

    }

    public virtual bool IsProjectBased => false;

    public string UserName;

    /// <summary>
    /// Returns an empty group list by default, so a module shows no extra ribbon groups unless it
    /// overrides this.
    /// </summary>
    public virtual IList<Ribbon.GroupDefinition> GetRibbonMainTabItems()
    {
      return new List<Ribbon.GroupDefinition>();
    }

    public ObservableCollection<DataGridColumn> Columns { get; }

    /// <summary>
    /// Drops all ExportFile handlers along with the base unregistration, so the export command no
    /// longer opens a dialog afterwards.
    /// </summary>
    public override void UnregisterEvents()
    {
      base.UnregisterEvents();
      this.ExportFile = null;
    }

    public event EventHandler<ItemEventArgs<string>> ExportFile;

    public event EventHandler<ItemEventArgs<IModuleViewModelBase>> StartMainModule;

    public virtual string Tooltip => this.Title;
    public string Title { get; set; }

    public ImageSource IconSource { get; set; }


    public FilterCombination SelectedFilterCombination
    {
      get => this.selectedFilterCombination;
      set
      {
        if (this.selectedFilterCombination != value)
        {
          this.selectedFilterCombination = value;
          this.OnPropertyChanged("SelectedFilterCombination");
          // Filters straight away instead of going through the timer, so a mode switch updates the
          // list without the one-second wait.
          this.DoFilter();
        }
      }
    }

    public bool PhoneticSearch
    {
      get => this.phoneticSearch;
      set
      {
        if (this.phoneticSearch != value)
        {
          this.phoneticSearch = value;
          this.OnPropertyChanged("PhoneticSearch");
          // Like SelectedFilterCombination, this filters at once rather than through
          // RequestFilter.
          this.DoFilter();
        }
      }
    }

    public virtual void SetFilters()
    {

    }

    public virtual void RemoveFilters()
    {

    }

    /// <summary>
    /// The base version only cancels a pending timer run; overrides do the actual filtering and
    /// should call it.
    /// </summary>
    protected virtual void DoFilter()
    {
      this.timer.Stop();
    }

    /// <summary>
    /// Stopping before starting resets the countdown: requests at 0.0 s and 0.7 s lead to one
    /// DoFilter call at about 1.7 s.
    /// </summary>
    protected virtual void RequestFilter()
    {
      this.timer.Stop();
      this.timer.Start();
    }

    /// <summary>
    /// Empty or blank text never matches, even for an empty search; otherwise an empty search
    /// matches everything, and the rest depends on SelectedFilterCombination.
    /// </summary>
    protected bool CompareText(string text, string search)
    {
      if (string.IsNullOrWhiteSpace(text))
      {
        return false;
      }

      if (string.IsNullOrEmpty(search))
      {
        return true;
      }

      switch (this.SelectedFilterCombination)
      {
        case FilterCombination.Contains:
          return this.Contains(text, search);

        // Each search word must occur inside some word of the text. For search "red car" and text
        // "big red carpet", "red" hits "red" and "car" hits "carpet", so counter is 2 of 2 and the
        // result is true. A search made only of spaces splits into no words, giving 0 of 0 and
        // true; a repeated search word is counted once per repeat.
        case FilterCombination.ContainsAll: // Searched words must be present all
          var searchWordList = search.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          var textWordList = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          if (searchWordList != null && textWordList != null)
          {
            int counter = 0;
            foreach (var s in searchWordList)
            {
              foreach (var t in textWordList)
              {
                if (this.Contains(t, s))
                {
                  counter++;
                  break;
                }
              }
            }

            return counter == searchWordList.Length;
          }
          
          return false;

        // Returns on the first search word found inside any text word; "blue car" against "red
        // carpet" is true through "car" in "carpet".
        case FilterCombination.ContainsOne: // One on the written words may be used
          var searchOneWordList = search.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          var textOneWordList = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          if (searchOneWordList != null && textOneWordList != null)
          {
            foreach (var s in searchOneWordList)
            {
              foreach (var t in textOneWordList)
              {
                if (this.Contains(t, s))
                  return true;
              }
            }
          }
          
          return false;

        // Any other combination value matches nothing.
        default:
          return false;
      }
    }

    /// <summary>
    /// Compares phonetically when PhoneticSearch is set; otherwise it does a culture-aware,
    /// case-insensitive substring test, so "Car" is found in "carpet".
    /// </summary>
    private bool Contains(string text, string search)
    {
      return this.PhoneticSearch ? Tools.Text.Phonetic.Contains(text, search) : text.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0;
    }

    public ICommand EditFiltersCommand { get; }

    private void EditFiltersCommandExecute()
    {
      // fill all available filters
      var existingFilters = UserSettingsHelper.Settings.Filters.Where(x => x.Module == this.Module).ToList();
      // Offers every filter the factory knows for this module. All of them start checked when the
      // module has no saved filters yet; otherwise only the saved ones start checked.
      var filterFactory = new FilterFactory(this.Module);
      var filters = new List<FilterModel>();
      foreach (var filter in filterFactory.GetFilters())
      {
        filters.Add(new FilterModel(filter)
        {
          Name = FilterFactory.GetFilterHeader(filter.FilterType),
          IsChecked = (existingFilters.Count == 0) || existingFilters.Contains(filter)
        });
      }

      var vm = new EditFiltersViewModel(filters);
      // Settings change only when the dialog returns true; a cancel leaves the saved filters as
      // they were.
      if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
      {
        // get the checked filters
        var checkedFilters = new List<FilterModel>();
        foreach (var filter in filters)
        {
          if (filter.IsChecked)
          {
            checkedFilters.Add(filter);
          }
        }

        // delete unchecked filters
        foreach (var filter in UserSettingsHelper.Settings.Filters.Where(x => x.Module == this.Module).ToList())
        {
          // Saved filters of this module that are no longer checked are removed before the newly
          // checked ones are added, so the saved set ends up equal to the checked set.
          if (!checkedFilters.Any(x => x.Filter == filter))
          {
            UserSettingsHelper.Settings.Filters.Remove(filter);
          }
        }

        // add new checked filters
        foreach (var filter in checkedFilters)
        {
          if (!UserSettingsHelper.Settings.Filters.Contains(filter.Filter))
          {
            UserSettingsHelper.Settings.Filters.Add(filter.Filter);
          }
        }

        // Raises a change for Module so bindings that depend on it read it again after the filter
        // set changed.
        this.OnPropertyChanged("Module");
      }
    }

    private bool EditFiltersCommandCanExecute
    {
      get
      {
        return true;
      }
    }

    public ICommand RemoveFiltersCommand { get; }

    private void RemoveFiltersCommandExecute()
    {
      this.RemoveFilters();
    }

    private bool RemoveFiltersCommandCanExecute
    {
      get
      {
        return true;
      }
    }

    public ICommand EditColumnsCommand { get; }

    private void EditColumnsCommandExecute()
    {
      var vm = new EditColumnsViewModel(this.Module);
      // On confirmation the dialog's columns get their order and checked state, are saved through
      // the dialog view model, and the grid columns are rebuilt from the updated settings.
      if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
      {
        foreach (var col in vm.Columns)
        {
          var old = vm.Columns.FirstOrDefault(x => x.Column.ColumnType == col.Column.ColumnType);
          if (old != null)
          {
            col.IsChecked = old.IsChecked;
            col.Order = vm.Columns.IndexOf(old);
          }
        }

        // save
        vm.SaveColumns();

        // refresh
        this.RefreshColumns();
      }
    }

    private bool EditColumnsCommandCanExecute
    {
      get
      {
        return true;
      }
    }

    public ICommand ResetColumnWidthsCommand { get; }

    private void ResetColumnWidthsCommandExecute()
    {
      // Each saved width for this module is replaced by the factory default of the same
      // ColumnType, or set to null when the factory has no such column; null turns into an
      // automatic width in RefreshColumns. Visibility and order are kept.
      var defaults = new ColumnFactory(this.Module).GetColumns().ToList();
      foreach (var setting in UserSettingsHelper.Settings.Columns.Where(x => x.Module == this.Module))
      {
        var def = defaults.FirstOrDefault(x => x.ColumnType == setting.ColumnType);
        setting.Width = def?.Width;
      }

      this.RefreshColumns();
    }

    private bool ResetColumnWidthsCommandCanExecute
    {
      get
      {
        return true;
      }
    }

    public ICommand ExportDataCommand { get; }

    private void ExportDataCommandExecute()
    {
      // Without an ExportFile handler no dialog is shown. The handler receives the chosen path and
      // does the writing.
      if (this.ExportFile != null)
      {
        var save = new SaveFileDialog();
        save.AddExtension = true;
        // The filter string alternates label and pattern, separated by "|", giving three entries:
        // XML, Excel and CSV.
        save.Filter = CMS.ResX.CMS.XMLFile + "|*.xml|" + CMS.ResX.CMS.ExcelSpreadsheet + "|*.xlsx|" + CMS.ResX.CMS.CSVFile + "|*.csv";
        if (save.ShowDialog() == true && save.FileName != null)
        {
          this.ExportFile(this, new ItemEventArgs<string>(save.FileName));
        }
      }
    }

    private bool ExportDataCommandCanExecute
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Rebuilds Columns from this module's saved settings in their saved Order. When the module has
    /// no settings yet, the factory defaults are saved first and then used.
    /// </summary>
    protected virtual void RefreshColumns()
    {
      this.Columns.Clear();

      // read from settings
      var columns = UserSettingsHelper.Settings.Columns.Where(x => x.Module == this.Module).OrderBy(x => x.Order).ToList();
      if (columns.Count == 0)
      {
        // there are no columns
        var columnFactory = new ColumnFactory(this.Module);
        foreach (var c in columnFactory.GetColumns())
        {
          // The list is still empty here, so this check only keeps a ColumnType the factory
          // returns twice from being added twice.
          if (!columns.Any(x => x.ColumnType == c.ColumnType))
          {
            UserSettingsHelper.Settings.Columns.Add(c);
            columns.Add(c);
          }
        }
      }

      foreach (var column in columns)
      {
        // GetColumn returns null for types the subclass does not show; such a setting is kept but
        // produces no grid column.
        var col = this.GetColumn(column.ColumnType);
        if (col != null)
        {
          col.Header = ColumnFactory.GetColumnHeader(column.ColumnType);
          col.Width = column.Width.HasValue ? new DataGridLength(column.Width.Value) : DataGridLength.Auto;
          col.IsReadOnly = column.IsReadOnly;
          col.Visibility = column.IsVisible ? Visibility.Visible : Visibility.Collapsed;
          // DisplayIndex counts only columns actually added: with saved order A, B, C and no grid
          // column for B, A gets 0 and C gets 1.
          col.DisplayIndex = this.Columns.Count();

          // The ColumnType stored in the tag lets SaveColumns find the setting again after the
          // user moves or resizes the column.
          if (col is ITaggableDataGridColumn)
          {
            (col as ITaggableDataGridColumn).Tag = column.ColumnType;
          }

          this.Columns.Add(col);
        }
      }
    }

    /// <summary>
    /// The base creates no columns, so a module that does not override this shows an empty grid.
    /// </summary>
    protected virtual DataGridBoundColumn GetColumn(ColumnType columnType)
    {
      return null;
    }

    /// <summary>
    /// Writes the grid's current widths, visibility and order back into this module's settings.
    /// With no grid columns it returns and leaves the settings as they are.
    /// </summary>
    public void SaveColumns()
    {
      if (this.Columns.Count == 0)
      {
        return;
      }

      int order = 0;

      // filter columns on this module
      var thisColumns = UserSettingsHelper.Settings.Columns.Where(x => x.Module == this.Module).ToList();

      // Only taggable columns can be mapped back, and sorting by DisplayIndex keeps the order the
      // user dragged them into.
      var taggedColumns = this.Columns.OfType<ITaggableDataGridColumn>().OrderBy(x => x.DisplayIndex);
      foreach (var column in taggedColumns)
      {
        // A column without a ColumnType tag, or without a matching setting, is skipped and takes
        // no order number, so saved orders run 0, 1, 2 over the matched columns only.
        var setting = thisColumns.FirstOrDefault(x => column.Tag is ColumnType && x.ColumnType == (ColumnType)column.Tag);
        if (setting != null)
        {
          // An automatic width is stored as null, which RefreshColumns turns back into an
          // automatic width.
          setting.Width = !column.Width.IsAuto ? column.Width.Value : (double?)null;
          setting.IsVisible = (column.Visibility == Visibility.Visible);
          setting.Order = order++;
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Drops StartMainModule handlers so they are not kept attached past disposal.
      this.StartMainModule = null;
      base.Dispose(disposing);
    }

    protected void OnStartMainModule(IModuleViewModelBase vm)
    {
      // Raises StartMainModule with the module view model to start; without handlers nothing
      // happens.
      this.StartMainModule?.Invoke(this, new ItemEventArgs<IModuleViewModelBase>(vm));
    }

    /// <summary>
    /// Each explicit interface event here forwards add and remove to the inherited base event of
    /// the same name, so a handler attached through IModuleViewModelBase lands on the same event
    /// the base class raises.
    /// </summary>
    event EventHandler IModuleViewModelBase.StartProgress
    {
      add
      {
        base.StartProgress += value;
      }
      remove
      {
        base.StartProgress -= value;
      }
    }

    event EventHandler IModuleViewModelBase.EndProgress
    {
      add
      {
        base.EndProgress += value;
      }
      remove
      {
        base.EndProgress -= value;
      }
    }

    event EventHandler<ProgressEventArgs> IModuleViewModelBase.Progress
    {
      add
      {
        base.Progress += value;
      }
      remove
      {
        base.Progress -= value;
      }
    }

    event EventHandler IModuleViewModelBase.Loading
    {
      add
      {
        base.Loading += value;
      }
      remove
      {
        base.Loading -= value;
      }
    }

    event EventHandler IModuleViewModelBase.Loaded
    {
      add
      {
        base.Loaded += value;
      }
      remove
      {
        base.Loaded -= value;
      }
    }

    event EventHandler IModuleViewModelBase.Saving
    {
      add
      {
        base.Saving += value;
      }
      remove
      {
        base.Saving -= value;
      }
    }

    event EventHandler IModuleViewModelBase.Saved
    {
      add
      {
        base.Saved += value;
      }
      remove
      {
        base.Saved -= value;
      }
    }

    event EventHandler IModuleViewModelBase.FileUploading
    {
      add
      {
        base.FileUploading += value;
      }
      remove
      {
        base.FileUploading -= value;
      }
    }

    event EventHandler IModuleViewModelBase.FileUploaded
    {
      add
      {
        base.FileUploaded += value;
      }
      remove
      {
        base.FileUploaded -= value;
      }
    }

    event EventHandler IModuleViewModelBase.FileDownloading
    {
      add
      {
        base.FileDownloading += value;
      }
      remove
      {
        base.FileDownloading -= value;
      }
    }

    event EventHandler IModuleViewModelBase.FileDownloaded
    {
      add
      {
        base.FileDownloaded += value;
      }
      remove
      {
        base.FileDownloaded -= value;
      }
    }
  }
}
