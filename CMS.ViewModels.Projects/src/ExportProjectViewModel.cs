/*
 * A WPF view model that collects export options for one project and then runs the export. The
 * constructor loads the project. When the project exists, it also loads a tickable report list per
 * module and pre-ticks each module that has content. Logos and styles are loaded lazily on the
 * first read of their properties, and picking the custom style entry opens a file picker.
 * ExportCommand hands every choice to ExportProjectHelper, whose events update Status and Progress
 * and carry back the cancel flag set by CancelCommand. ExportInProgress is true around that call
 * and disables the other commands.
 */
using CMS.Controllers;
using CMS.Controllers.Admin;
using CMS.Controllers.Projects;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.General;
using CMS.ViewModels.Projects.CSS;
using CMS.WPF.MVVM;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Windows.Input;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace CMS.ViewModels.Projects
{
  public class ExportProjectViewModel : ViewModel
  {
    /// <summary>
    /// Created for the current user, and also the source of the UserName passed to
    /// ExportProjectHelper.
    /// </summary>
    private readonly ProjectsController projectsManager;
    /// <summary>
    /// Only created when the project is found, so it can be null; Dispose uses the null-conditional
    /// call for that reason.
    /// </summary>
    private readonly ReportsController reportsManager;

    /// <summary>
    /// One instance is kept for the view model's lifetime, so each folder pick reuses the same
    /// dialog object.
    /// </summary>
    private readonly FolderBrowserDialog selectFolderDialog;

    private Logo selectedLogo;
    private List<Logo> logos;
    private ObservableCollection<StyleModelBase> styles;
    private StyleModelBase selectedStyle;

    private bool exportXML;
    private bool exportJSON;
    private bool exportDailyReports;
    private bool exportDeficiencies;
    private bool exportDrawings;
    private bool exportMeetings;
    private bool exportPhotos;

    private string path;

    private bool progressVisible;
    private double progress;
    private string status;
    /// <summary>
    /// Written by CancelCommand and read by every Progress event of the running export; reset at
    /// the start of each export.
    /// </summary>
    private bool cancelRequested;

    /// <summary>
    /// Created the first time the custom style entry is chosen, then reused for later picks.
    /// </summary>
    private OpenFileDialog openFileDialog;
    private bool exportInProgress;

    public ExportProjectViewModel(int projectID)
    {
      selectFolderDialog = new FolderBrowserDialog()
      {
        Description = CMS.ResX.CMS.PleaseSelectFolder,
        ShowNewFolderButton = true
      };

      projectsManager = new ProjectsController(UserSession.Instance.UserName);

      // When GetProject gives null, the block below is skipped and all six report lists stay null,
      // which is why the select commands test each list for null.
      Project = projectsManager.GetProject(projectID);

      if (Project != null)
      {
        reportsManager = new ReportsController(null, UserSession.Instance.UserName);

        // Each report is wrapped so the view can tick it; the IsSelected flags decide which
        // reports ExportCommandExecute passes on.
        ProjectReports = reportsManager.GetReports(ModuleType.Projects).ConvertAll(x => new SelectableItem<Report>(x));
        DailyReportsReports = reportsManager.GetReports(ModuleType.DailyReports).ConvertAll(x => new SelectableItem<Report>(x));
        DeficienciesReports = reportsManager.GetReports(ModuleType.Deficiencies).ConvertAll(x => new SelectableItem<Report>(x));
        DrawingsReports = reportsManager.GetReports(ModuleType.Drawings).ConvertAll(x => new SelectableItem<Report>(x));
        PhotosReports = reportsManager.GetReports(ModuleType.Photos).ConvertAll(x => new SelectableItem<Report>(x));
        MeetingsReports = reportsManager.GetReports(ModuleType.Meetings).ConvertAll(x => new SelectableItem<Report>(x));

        // A module starts ticked only if the project has at least one item of that kind, e.g. a
        // project with 0 photos starts with ExportPhotos false; meetings are judged by
        // MeetingTypes.
        exportDailyReports = Project.DailyReports.Count > 0;
        exportDeficiencies = Project.Deficiencies.Count > 0;
        exportDrawings = Project.Drawings.Count > 0;
        exportMeetings = Project.MeetingTypes.Count > 0;
        exportPhotos = Project.Photos.Count > 0;
      }

      // The can-execute delegates read the current state each time they are queried; only
      // CancelCommand is told explicitly to requery, from the ExportInProgress setter.
      SelectPathCommand = new ActionCommand((param) => SelectPathCommandExecute(), (param) => SelectPathCommandCanExecute);
      ExportCommand = new ActionCommand((param) => ExportCommandExecute(), (param) => ExportCommandCanExecute);
      CancelCommand = new ActionCommand((param) => CancelCommandExecute(), (param) => CancelCommandCanExecute);
      SelectAllCommand = new ActionCommand((param) => SelectAllCommandExecute(), (param) => SelectAllCommandCanExecute);
      UnselectAllCommand = new ActionCommand((param) => UnselectAllCommandExecute(), (param) => UnselectAllCommandCanExecute);
    }

    public Project Project { get; }

    public Logo SelectedLogo
    {
      get => selectedLogo;
      set
      {
        if (selectedLogo != value)
        {
          selectedLogo = value;

          OnPropertyChanged(() => SelectedLogo);
        }
      }
    }

    /// <summary>
    /// Fetched once on first read. The loop selects a logo flagged IsStandard, so reading Logos
    /// also sets SelectedLogo; with several standard logos the last wins, with none SelectedLogo
    /// stays null.
    /// </summary>
    public List<Logo> Logos
    {
      get
      {
        if (logos == null)
        {
          using (var c = new AdminController(UserSession.Instance.UserName))
          {
            logos = c.GetLogos();

            foreach (var i in logos)
            {
              if (i.IsStandard)
              {
                SelectedLogo = i;
              }
            }
          }
        }

        return logos;
      }
    }

    /// <summary>
    /// Built once: one CSSStyleModel per .css file in Templates/CSS under Globals.CurrentPath, then
    /// a CustomStyleModel appended last. The first entry is then selected, so with a missing or
    /// empty folder the custom entry is selected and the file dialog opens on first read.
    /// </summary>
    public ObservableCollection<StyleModelBase> Styles
    {
      get
      {
        if (styles == null)
        {
          styles = new ObservableCollection<StyleModelBase>();

          var dir = new DirectoryInfo(System.IO.Path.Combine(Globals.CurrentPath, "Templates", "CSS"));

          if (dir.Exists)
          {
            foreach (var file in dir.EnumerateFiles("*.css"))
            {
              styles.Add(new CSSStyleModel(file.FullName));
            }
          }

          styles.Add(new CustomStyleModel());

          SelectedStyle = styles.First();
        }

        return styles;
      }
    }

    public StyleModelBase SelectedStyle
    {
      get => selectedStyle;
      set
      {
        // Choosing the custom entry opens a .css file picker and stores the picked path on that
        // entry's FileName before it becomes the selection.
        if (value is CustomStyleModel)
        {
          var previousChoice = SelectedStyle;

          // Snapshot of the list taken before the dialog, so a cancelled pick can rebuild Styles
          // with the same items in the same order.
          var temp = Styles.ToList();

          if (openFileDialog == null)
          {
            openFileDialog = new OpenFileDialog()
            {
              Filter = "Cascading Style Sheet|*.css"
            };
          }

          if (openFileDialog.ShowDialog() == true)
          {
            value.FileName = openFileDialog.FileName;
          }
          else
          {

            Styles.Clear();
            temp.ForEach(x => Styles.Add(x));

            // Restores the earlier choice through the setter. On the very first selection that
            // choice is null, so cancelling leaves no style and the export gets a null style file
            // name.
            SelectedStyle = previousChoice;

            return;
          }
        }

        // Unlike the other setters, this raises the change notice even when the value is
        // unchanged.
        selectedStyle = value; OnPropertyChanged(() => SelectedStyle);
      }
    }

    /// <summary>
    /// HTML is the only format ticked by default; XML and JSON start false.
    /// </summary>
    private bool exportHTML = true;

    public bool ExportHTML
    {
      get => exportHTML;
      set
      {
        if (exportHTML != value)
        {
          exportHTML = value;

          OnPropertyChanged(() => ExportHTML);
        }
      }
    }

    public bool ExportXML
    {
      get => exportXML;
      set
      {
        if (exportXML != value)
        {
          exportXML = value;

          OnPropertyChanged(() => ExportXML);
        }
      }
    }

    public bool ExportJSON
    {
      get => exportJSON;
      set
      {
        if (exportJSON != value)
        {
          exportJSON = value;

          OnPropertyChanged(() => ExportJSON);
        }
      }
    }

    public List<SelectableItem<Report>> ProjectReports { get; private set; }

    public List<SelectableItem<Report>> DailyReportsReports { get; private set; }

    public List<SelectableItem<Report>> DeficienciesReports { get; private set; }

    public List<SelectableItem<Report>> DrawingsReports { get; private set; }

    public List<SelectableItem<Report>> MeetingsReports { get; private set; }

    public List<SelectableItem<Report>> PhotosReports { get; private set; }

    /// <summary>
    /// These are recomputed from the project's collections on every read and need Project to be
    /// non-null.
    /// </summary>
    public bool CanExportDailyReports { get => Project.DailyReports.Count > 0; }

    public bool CanExportDeficiencies { get => Project.Deficiencies.Count > 0; }

    public bool CanExportDrawings { get => Project.Drawings.Count > 0; }

    public bool CanExportMeetings { get => Project.MeetingTypes.Count > 0; }

    public bool CanExportPhotos { get => Project.Photos.Count > 0; }

    public bool ExportDailyReports
    {
      get => exportDailyReports;
      set
      {
        if (exportDailyReports != value)
        {
          exportDailyReports = value;

          OnPropertyChanged(() => ExportDailyReports);
        }
      }
    }

    public bool ExportDeficiencies
    {
      get => exportDeficiencies;
      set
      {
        if (exportDeficiencies != value)
        {
          exportDeficiencies = value;

          OnPropertyChanged(() => ExportDeficiencies);
        }
      }
    }

    public bool ExportDrawings
    {
      get => exportDrawings;
      set
      {
        if (exportDrawings != value)
        {
          exportDrawings = value;

          OnPropertyChanged(() => ExportDrawings);
        }
      }
    }

    public bool ExportMeetings
    {
      get => exportMeetings;
      set
      {
        if (exportMeetings != value)
        {
          exportMeetings = value;

          OnPropertyChanged(() => ExportMeetings);
        }
      }
    }

    public bool ExportPhotos
    {
      get => exportPhotos;
      set
      {
        if (exportPhotos != value)
        {
          exportPhotos = value;

          OnPropertyChanged(() => ExportPhotos);
        }
      }
    }

    public string Path
    {
      get => path;
      private set
      {
        if (path != value)
        {
          path = value;

          OnPropertyChanged(() => Path);
        }
      }
    }

    public bool ProgressVisible
    {
      get => progressVisible;
      private set
      {
        if (progressVisible != value)
        {
          progressVisible = value;

          OnPropertyChanged(() => ProgressVisible);
        }
      }
    }

    public double Progress
    {
      get => progress;
      private set
      {
        // Changes of 0.1 or less are dropped, not accumulated: from 10.0, a value of 10.05 is
        // ignored and 10.12 is stored, because 10.12 − 10.0 = 0.12.
        if (Math.Abs(progress - value) > 0.1)
        {
          progress = value;

          OnPropertyChanged(() => Progress);
        }
      }
    }

    public string Status
    {
      get => status;
      private set
      {
        if (status != value)
        {
          status = value;

          OnPropertyChanged(() => Status);
        }
      }
    }

    public bool ExportInProgress
    {
      get => exportInProgress;
      private set
      {
        if (exportInProgress != value)
        {
          exportInProgress = value;

          // Only CancelCommand is told to requery here, so Cancel is enabled exactly while an
          // export runs.
          OnPropertyChanged(() => ExportInProgress);

          ((ActionCommand)CancelCommand).RaiseCanExecuteChanged();
        }
      }
    }

    public ICommand SelectPathCommand { get; }

    private void SelectPathCommandExecute()
    {
      // If the dialog is dismissed, Path keeps its previous value.
      if (selectFolderDialog.ShowDialog() == DialogResult.OK)
      {
        Path = selectFolderDialog.SelectedPath;
      }
    }

    /// <summary>
    /// Folder selection is blocked while an export runs, since the running export already holds the
    /// path.
    /// </summary>
    private bool SelectPathCommandCanExecute { get => !ExportInProgress; }

    public ICommand ExportCommand { get; }

    private void ExportCommandExecute()
    {
      // Set before any export work, so the other commands report themselves disabled for the whole
      // call.
      ExportInProgress = true;

      var exporter = new ExportProjectHelper(Project.ID, projectsManager.UserName);

      // Cleared so that a cancel requested during an earlier export does not stop this one.
      cancelRequested = false;

      // The handlers are attached to a new helper each run, so nothing from a previous export
      // stays subscribed.
      exporter.StatusChanged += (sender, args) =>
      {
        Status = args.Message;
      };

      // Cancellation reaches the helper only through this handler: every progress report copies
      // cancelRequested into args.Cancel.
      exporter.Progress += (sender, args) =>
      {
        Progress = args.Progress;

        args.Cancel = cancelRequested;
      };

      // Selected items are unwrapped; a null list or an empty selection becomes null rather than
      // an empty list, e.g. 3 reports with none ticked give null and one ticked gives a list of
      // one. The same rule is applied to each module below.
      List<Report> projectReports =
        ProjectReports == null ||
        ProjectReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item)
        .Count == 0 ?
        null :
        ProjectReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item);

      List<Report> dailyReportsReports =
        DailyReportsReports == null ||
        DailyReportsReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item)
        .Count == 0 ?
        null :
        DailyReportsReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item);

      List<Report> deficienciesReports =
        DeficienciesReports == null ||
        DeficienciesReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item)
        .Count == 0 ?
        null :
        DeficienciesReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item);

      List<Report> drawingsReports =
        DrawingsReports == null ||
        DrawingsReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item)
        .Count == 0 ?
        null :
        DrawingsReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item);

      List<Report> meetingsReports =
        MeetingsReports == null ||
        MeetingsReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item)
        .Count == 0 ?
        null :
        MeetingsReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item);

      List<Report> photosReports =
        PhotosReports == null ||
        PhotosReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item)
        .Count == 0 ?
        null :
        PhotosReports
        .Where(x => x.IsSelected)
        .ToList()
        .ConvertAll(x => x.Item);

      // The field is passed, not the property; ExportCommandCanExecute ensures it is not blank. A
      // null SelectedStyle passes a null style file name.
      exporter.StartExport(
        path,
        ExportHTML,
        ExportXML,
        ExportJSON,
        ExportDailyReports,
        ExportDeficiencies,
        ExportDrawings,
        ExportMeetings,
        ExportPhotos,
        projectReports,
        dailyReportsReports,
        deficienciesReports,
        drawingsReports,
        meetingsReports,
        photosReports,
        SelectedLogo,
        SelectedStyle?.FileName);

      // Reached only after StartExport returns, and the completion notice below follows whether or
      // not a cancel was requested.
      ExportInProgress = false;

      UserNotificationService.Instance.Notify(
        CMS.ResX.CMS.ExportCompleted,
        MessageType.Information,
        false);
    }

    /// <summary>
    /// Export needs a chosen folder and no export already running; the path can only be set through
    /// SelectPathCommand.
    /// </summary>
    private bool ExportCommandCanExecute { get => !ExportInProgress && !string.IsNullOrWhiteSpace(path); }

    public ICommand CancelCommand { get; }

    private void CancelCommandExecute()
    {
      // Only sets the flag; the export sees it at its next Progress event.
      cancelRequested = true;
    }

    private bool CancelCommandCanExecute { get => ExportInProgress; }

    public ICommand SelectAllCommand { get; }

    private void SelectAllCommandExecute()
    {
      // The null checks cover the case where the project was not found and the lists were never
      // built.
      if (ProjectReports != null)
      {
        ProjectReports.ForEach(x => x.IsSelected = true);
      }

      if (DailyReportsReports != null)
      {
        DailyReportsReports.ForEach(x => x.IsSelected = true);
      }

      if (DeficienciesReports != null)
      {
        DeficienciesReports.ForEach(x => x.IsSelected = true);
      }

      if (PhotosReports != null)
      {
        PhotosReports.ForEach(x => x.IsSelected = true);
      }

      if (DrawingsReports != null)
      {
        DrawingsReports.ForEach(x => x.IsSelected = true);
      }

      if (MeetingsReports != null)
      {
        MeetingsReports.ForEach(x => x.IsSelected = true);
      }
    }

    /// <summary>
    /// Enabled when any existing list has an unticked report, e.g. with every report ticked it is
    /// disabled.
    /// </summary>
    private bool SelectAllCommandCanExecute
    {
      get =>
        !ExportInProgress &&
        (ProjectReports != null && ProjectReports.Any(x => !x.IsSelected) == true ||
        DailyReportsReports != null && DailyReportsReports.Any(x => !x.IsSelected) == true ||
        DeficienciesReports != null && DeficienciesReports.Any(x => !x.IsSelected) == true ||
        PhotosReports != null && PhotosReports.Any(x => !x.IsSelected) == true ||
        DrawingsReports != null && DrawingsReports.Any(x => !x.IsSelected) == true ||
        MeetingsReports != null && MeetingsReports.Any(x => !x.IsSelected) == true);
    }

    public ICommand UnselectAllCommand { get; }

    private void UnselectAllCommandExecute()
    {
      if (ProjectReports != null)
      {
        ProjectReports.ForEach(x => x.IsSelected = false);
      }

      if (DailyReportsReports != null)
      {
        DailyReportsReports.ForEach(x => x.IsSelected = false);
      }

      if (DeficienciesReports != null)
      {
        DeficienciesReports.ForEach(x => x.IsSelected = false);
      }

      if (PhotosReports != null)
      {
        PhotosReports.ForEach(x => x.IsSelected = false);
      }

      if (DrawingsReports != null)
      {
        DrawingsReports.ForEach(x => x.IsSelected = false);
      }

      if (MeetingsReports != null)
      {
        MeetingsReports.ForEach(x => x.IsSelected = false);
      }
    }

    private bool UnselectAllCommandCanExecute
    {
      // Mirror of SelectAllCommandCanExecute: enabled when any existing list has at least one
      // ticked report and no export runs.
      get => !ExportInProgress && (
        ProjectReports != null && ProjectReports.Any(x => x.IsSelected) == true ||
        DailyReportsReports != null && DailyReportsReports.Any(x => x.IsSelected) == true ||
        DeficienciesReports != null && DeficienciesReports.Any(x => x.IsSelected) == true ||
        PhotosReports != null && PhotosReports.Any(x => x.IsSelected) == true ||
        DrawingsReports != null && DrawingsReports.Any(x => x.IsSelected) == true ||
        MeetingsReports != null && MeetingsReports.Any(x => x.IsSelected) == true);
    }

    protected override void Dispose(bool disposing)
    {
      // Only the managed objects created in the constructor are disposed; reportsManager may be
      // null.
      if (disposing)
      {
        projectsManager?.Dispose();
        reportsManager?.Dispose();
        selectFolderDialog?.Dispose();
      }

      base.Dispose(disposing);
    }
  }
}
