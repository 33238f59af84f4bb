/*
 * Backs the links module's grid. It loads links lazily from a LinksController, narrows them
 * through a collection-view filter built from free text plus area, category and usage selections,
 * and offers commands to add, copy, edit, delete, open, print and pass links through the
 * clipboard. Edits happen in modal dialogs with their own view models. After a dialog is accepted,
 * this controller reloads or refetches the affected links so the grid shows the saved values. A
 * suspendFilter flag stops filter rebuilds from re-entering one another, and SetFilters rebuilds
 * the choice lists from whatever rows the view currently shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Newtonsoft.Json;
using CMS.Controllers;
using CMS.Controllers.Links;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.ViewModels.Ribbon;
using CMS.WPF.Controls;
using ES.Tools.Core.MVVM;


namespace CMS.ViewModels.Links
{
    public class LinksViewModel: ModuleViewModelBase<LinksController>
    {
        /// <summary>
        /// Backing field for Links. It stays null until first read, and RefreshCommand sets it back
        /// to null to force a reload.
        /// </summary>
        private ObservableCollection<Link> links;
        private ObservableCollection<Link> selectedLinks;
        private Link currentLink;
        /// <summary>
        /// Set while filter collections are being changed in bulk. It makes DoFilter return early,
        /// so many CollectionChanged events cause one filter pass instead of one each.
        /// </summary>
        private bool suspendFilter;
        private string textFilter;
        /// <summary>
        /// Print permission is read once at construction and is not re-read on refresh.
        /// </summary>
        private readonly bool canPrint;
        private bool showFilterOptions;


        public LinksViewModel()
            : base(new LinksController(UserSession.Instance.UserName))
        {
            // Edit permission is read once here and gates the add, copy, remove and edit commands.
            // A later SetManager call does not change it.
            AddLinkCommandCanExecute = manager.CanEdit();
            canPrint = manager.CanPrint();
            RefreshCommand = new ActionCommand(param => RefreshCommandExecute(), param => RefreshCommandCanExecute);
            AddLinkCommand = new ActionCommand(param => AddLinkCommandExecute(param), param => AddLinkCommandCanExecute);
            CopyLinkCommand = new ActionCommand(param => CopyLinkCommandExecute(), param => CopyLinkCommandCanExecute);
            RemoveLinkCommand = new ActionCommand(param => RemoveLinkCommandExecute(), param => RemoveLinkCommandCanExecute);
            EditLinkCommand = new ActionCommand(param => EditLinkCommandExecute(), param => EditLinkCommandCanExecute);
            CopyToClipboardCommand = new ActionCommand(param => CopyToClipboardCommandExecute(), param => CopyToClipboardCommandCanExecute);
            PasteFromClipboardCommand = new ActionCommand(param => PasteFromClipboardCommandExecute(), param => PasteFromClipboardCommandCanExecute);
            StartLinkCommand = new ActionCommand(param => StartLinkCommandExecute(), param => StartLinkCommandCanExecute);
            PrintCommand = new ActionCommand(param => PrintCommandExecute(), param => PrintCommandCanExecute);
            FilterAreas = new ObservableCollection<string>();
            // A SortDescription with no property name makes WPF sort the strings themselves,
            // ascending, so the option lists appear alphabetical whatever order SetFilters adds
            // them in.
            FilterAreas.GetView().SortDescriptions.Add(new SortDescription());
            SelectedFilterAreas = new ObservableCollection<string>();
            // All three selection collections share one handler, so any change to a selection runs
            // a full filter pass.
            SelectedFilterAreas.CollectionChanged += SelectedFilter_CollectionChanged;
            FilterCategories = new ObservableCollection<string>();
            FilterCategories.GetView().SortDescriptions.Add(new SortDescription());
            SelectedFilterCategories = new ObservableCollection<string>();
            SelectedFilterCategories.CollectionChanged += SelectedFilter_CollectionChanged;
            FilterUsages = new ObservableCollection<string>();
            FilterUsages.GetView().SortDescriptions.Add(new SortDescription());
            SelectedFilterUsages = new ObservableCollection<string>();
            SelectedFilterUsages.CollectionChanged += SelectedFilter_CollectionChanged;
        }


        #region Properties

        /// <summary>
        /// Reading this property loads every link from the controller on first access. IsBusy is
        /// true only for the duration of that synchronous load.
        /// </summary>
        public ObservableCollection<Link> Links
        {
            get
            {
                if (links == null)
                {
                    IsBusy = true;
                    links = new ObservableCollection<Link>(manager.GetLinks());
                    IsBusy = false;
                }
                return links;
            }
        }

        /// <summary>
        /// Filled by the view's multi-selection. The remove, edit and print commands act on this
        /// collection, while the copy, clipboard and start commands act on CurrentLink.
        /// </summary>
        public ObservableCollection<Link> SelectedLinks
        {
            get
            {
                if (selectedLinks == null)
                    selectedLinks = new ObservableCollection<Link>();
                return selectedLinks;
            }
        }

        public Link CurrentLink
        {
            get
            {
                return currentLink;
            }
            set
            {
                // URL is derived from CurrentLink, so listeners of URL are notified too whenever
                // the current link changes.
                if (currentLink != value)
                {
                    currentLink = value;
                    OnPropertyChanged(() => CurrentLink);
                    OnPropertyChanged(() => URL);
                }
            }
        }

        public Uri URL
        {
            get
            {
                if (CurrentLink == null || string.IsNullOrWhiteSpace(CurrentLink.URL))
                    return null;
                try
                {
                    return new Uri(CurrentLink.URL, UriKind.Absolute);
                }
                catch
                {
                    if (!CurrentLink.URL.StartsWith("http://"))
                        try
                        {
                            Uri tmp = new Uri("http://" + CurrentLink.URL, UriKind.Absolute);
                            CurrentLink.URL = tmp.AbsoluteUri;
                            return tmp;
                        }
                        catch
                        {
                        }
                }
                return null;
            }
        }

        public bool ShowFilterOptions
        {
            get
            {
                return showFilterOptions;
            }
            set
            {
                if (showFilterOptions != value)
                {
                    showFilterOptions = value;
                    OnPropertyChanged(nameof(ShowFilterOptions));
                }
            }
        }

        #endregion


        #region Overrides

        public override ModuleType Module
        {
            get
            {
                return ModuleType.Links;
            }
        }

        #endregion


        #region RefreshCommand

        public ICommand RefreshCommand { get; }


        /// <summary>
        /// Filters are removed first while the old list is still loaded. The controller is then
        /// replaced and the link cache dropped, so the Links notification makes the grid read a
        /// fresh list. The closing DoFilter attaches the filter to that new list's view and
        /// rebuilds the option lists.
        /// </summary>
        private void RefreshCommandExecute()
        {
            RemoveFilters();
            SetManager(new LinksController(UserSession.Instance.UserName));
            links = null;
            currentLink = null;
            OnPropertyChanged(() => Links);
            DoFilter();
        }


        private bool RefreshCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        #endregion


        #region AddLinkCommand

        public ICommand AddLinkCommand { get; }


        /// <summary>
        /// The command parameter, when present, prefills the new link's URL through its ToString
        /// text.
        /// </summary>
        private void AddLinkCommandExecute(object uri)
        {
            using (LinkViewModel vm = new LinkViewModel())
            {
                if (uri != null)
                    vm.CurrentLink.URL = uri.ToString();
                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                {
                    // The dialog saves through its own view model. The link is then fetched by ID
                    // through this module's controller so the grid holds an instance from that
                    // controller.
                    vm.SaveChanges();

                    Link addedLink = manager.GetLink(vm.CurrentLink.ID);
                    // If the fetch returns null, nothing is added and the current link stays
                    // unchanged.
                    if (addedLink != null)
                    {
                        Links.Add(addedLink);
                        // Called after the add so that a new area, category or usage value appears
                        // in the option lists.
                        SetFilters();
                        CurrentLink = addedLink;
                    }
                }
            }
        }


        private bool AddLinkCommandCanExecute { get; }

        #endregion


        #region CopyLinkCommand

        public ICommand CopyLinkCommand { get; }


        private void CopyLinkCommandExecute()
        {
            // The copy is created and saved before the dialog opens, because the edit dialog loads
            // the link by its ID. If the dialog is cancelled, the copy is taken out of the list
            // and deleted again; on OK the dialog's edits are saved and the listed copy reloaded.
            Link newLink = manager.AddLink();
            newLink.Area = CurrentLink.Area;
            newLink.Category = CurrentLink.Category;
            // The date is set to the time of copying, not taken from the source link.
            newLink.Date = DateTime.Now;
            newLink.Description = CurrentLink.Description;
            newLink.URL = CurrentLink.URL;
            newLink.Usage = CurrentLink.Usage;
            // Saved before the dialog opens so that newLink has a stored ID the dialog can load
            // by.
            SaveChanges();
            Links.Add(newLink);
            CurrentLink = newLink;
            using (LinkViewModel vm = new LinkViewModel(newLink.ID))
            {
                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() != true)
                {
                    Links.Remove(newLink);
                    manager.DeleteLink(newLink);
                    SaveChanges();
                }
                else
                {
                    vm.SaveChanges();
                    manager.RefreshLink(newLink);
                }
            }
        }


        /// <summary>
        /// Requires edit permission and a current link to copy from.
        /// </summary>
        private bool CopyLinkCommandCanExecute
        {
            get
            {
                return AddLinkCommandCanExecute && CurrentLink != null;
            }
        }

        #endregion


        #region RemoveLinkCommand

        public ICommand RemoveLinkCommand { get; }


        private void RemoveLinkCommandExecute()
        {
            // Nachricht an den Anwender
            bool? result = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteLinksQuestion, MessageType.YesNo);
            if (result == true)
            {
                // Iterates a snapshot, so the loop is unaffected if SelectedLinks changes as rows
                // leave Links. Each deletion is saved on its own, so deletions before a failing
                // save stay persisted.
                foreach (Link link in SelectedLinks.ToList())
                {
                    Links.Remove(link);
                    manager.DeleteLink(link);
                    manager.SaveChanges();
                }
                // Rebuilds the option lists, since values used only by the deleted links must
                // disappear.
                SetFilters();
            }
        }


        private bool RemoveLinkCommandCanExecute
        {
            get
            {
                return AddLinkCommandCanExecute && SelectedLinks.Count > 0;
            }
        }

        #endregion


        #region EditLinkCommand

        public ICommand EditLinkCommand { get; }


        private void EditLinkCommandExecute()
        {
            // With exactly one row selected, that link is edited in the single-link dialog. With
            // several rows, the multi-edit dialog is used instead.
            if (SelectedLinks.Count == 1)
            {
                List<int> ids = new List<int>();
                // The IDs are taken from the filtered and sorted view, so the dialog receives only
                // the visible rows, in display order.
                CollectionView cv = this.Links.GetView();
                foreach (Link link in cv)
                {
                    ids.Add(link.ID);
                }
                using (LinkViewModel vm = new LinkViewModel(CurrentLink.ID, ids))
                {
                    if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                    {
                        vm.SaveChanges();
                        // Reloads the listed instance from storage, then refreshes the view so the
                        // filter and sort apply to the edited values.
                        manager.RefreshLink(CurrentLink);
                        cv.Refresh();
                    }
                }
            }
            else
            {
                List<Link> links = SelectedLinks.ToList();
                MultiEditLinksViewModel vm = new MultiEditLinksViewModel(links);
                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
                {
                    // The multi-edit view model works on the same Link instances held in Links.
                    // Its values are saved through this module, and each link is then reloaded.
                    vm.ApplyMultiEditValues();
                    SaveChanges();
                    links.ForEach(x => manager.RefreshLink(x));
                }
            }
            // Runs whether the dialog was accepted or cancelled.
            SetFilters();
        }


        private bool EditLinkCommandCanExecute
        {
            get
            {
                return AddLinkCommandCanExecute && SelectedLinks.Count > 0;
            }
        }

        #endregion


        #region CopyToClipboardCommand

        /// <summary>
        /// Defines the JSON shape used for copy and paste. ID and Date are left out, so a pasted
        /// link never takes over another link's identity or date.
        /// </summary>
        private class ClipboardObject
        {
            public string URL { get; set; }
            public string Usage { get; set; }
            public string Description { get; set; }
            public string Area { get; set; }
            public string Category { get; set; }
        }


        public ICommand CopyToClipboardCommand { get; }


        private void CopyToClipboardCommandExecute()
        {
            ClipboardObject obj = new ClipboardObject()
            {
                URL = CurrentLink.URL,
                Usage = CurrentLink.Usage,
                Area = CurrentLink.Area,
                Category = CurrentLink.Category,
                Description = CurrentLink.Description
            };
            // The clipboard receives indented JSON as plain text, so it can also be pasted into
            // other programs as readable text.
            Clipboard.SetDataObject(JsonConvert.SerializeObject(obj, Formatting.Indented));
        }


        private bool CopyToClipboardCommandCanExecute
        {
            get
            {
                return CurrentLink != null;
            }
        }

        #endregion


        #region PasteFromClipboardCommand

        public ICommand PasteFromClipboardCommand { get; }


        private void PasteFromClipboardCommandExecute()
        {
            // The link is created before the clipboard is read. If the clipboard holds no text, an
            // empty link still goes through the dialog.
            Link link = manager.AddLink();
            IDataObject obj = Clipboard.GetDataObject();
            if (obj.GetDataPresent(DataFormats.Text))
            {
                string text = (string)obj.GetData(DataFormats.Text);
                try
                {
                    // Versuch, ein LinkObject herzustellen.
                    ClipboardObject copiedLink = (ClipboardObject)JsonConvert.DeserializeObject(text, typeof(ClipboardObject));
                    link.URL = copiedLink.URL;
                    link.Area = copiedLink.Area;
                    link.Category = copiedLink.Category;
                    link.Description = copiedLink.Description;
                    link.Usage = copiedLink.Usage;
                }
                catch
                {
                    // Falls das Objekt nicht konvertiert werden kann, einfach den Klartext verwenden
                    link.URL = text;
                }
            }
            Links.Add(link);
            CurrentLink = link;
            // Saved so the link has an ID the dialog can load by.
            manager.SaveChanges();
            using (LinkViewModel vm = new LinkViewModel(link.ID))
            {
                if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() != true)
                {
                    // On cancel, the link is deleted and taken off the list. The SaveChanges after
                    // this if/else persists the deletion.
                    manager.DeleteLink(link);
                    Links.Remove(link);
                }
                else
                {
                    // The dialog edits the link through its own controller: its edits are saved,
                    // and the instance shown in the list is reloaded.
                    vm.SaveChanges();
                    manager.RefreshLink(link);
                }
            }
            // Persists whichever outcome the dialog produced: the deletion on cancel, or pending
            // changes of this controller on OK.
            manager.SaveChanges();
            SetFilters();
        }


        private bool PasteFromClipboardCommandCanExecute
        {
            get
            {
                // Re-checked each time WPF re-evaluates commands, so the paste button follows the
                // current clipboard content.
                return Clipboard.GetDataObject().GetDataPresent(DataFormats.Text);
            }
        }

        #endregion


        #region StartLinkCommand

        public ICommand StartLinkCommand { get; }


        private void StartLinkCommandExecute()
        {
            try
            {
                // UseShellExecute hands the URL to the system's default handler. Any failure,
                // including an unparsable URL, is shown to the user instead of being thrown.
                Process.Start(new ProcessStartInfo(CurrentLink.URL) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageLinkStartError + Environment.NewLine + e.Message, MessageType.ErrorOk);
            }
        }


        private bool StartLinkCommandCanExecute
        {
            get
            {
                // Only the URL being non-blank is checked here. Whether it can actually be opened
                // is left to the try in the execute method.
                return CurrentLink != null && !string.IsNullOrWhiteSpace(CurrentLink.URL);
            }
        }

        #endregion


        #region TextFilter

        public string TextFilter
        {
            get
            {
                return textFilter;
            }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    // Text changes go through RequestFilter, while selection changes call DoFilter
                    // directly from SelectedFilter_CollectionChanged.
                    RequestFilter();
                }
            }
        }

        #endregion


        #region AreaFilter

        public ObservableCollection<string> FilterAreas { get; }


        public ObservableCollection<string> SelectedFilterAreas { get; }

        #endregion


        #region CategoryFilter

        public ObservableCollection<string> FilterCategories { get; }


        public ObservableCollection<string> SelectedFilterCategories { get; }

        #endregion


        #region KindFilter

        public ObservableCollection<string> FilterUsages { get; }


        public ObservableCollection<string> SelectedFilterUsages { get; }

        #endregion


        #region DatagridFilter

        private void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DoFilter();
        }

        #endregion


        #region DBViewModelBase Overrides

        /// <summary>
        /// Each option list is rebuilt only while nothing is selected in it. For example, with area
        /// "A" selected, FilterAreas keeps every area so others can still be picked, while
        /// categories and usages are gathered only from the rows visible inside "A". Area and
        /// category skip null values, and usage also skips blank text.
        /// </summary>
        public override void SetFilters()
        {
            suspendFilter = true;

            // update selection filters
            if (SelectedFilterAreas.Count == 0)
                FilterAreas.Clear();
            if (SelectedFilterCategories.Count == 0)
                FilterCategories.Clear();
            if (SelectedFilterUsages.Count == 0)
                FilterUsages.Clear();

            // update selection filters
            CollectionView cv = this.Links.GetView();
            if (cv != null && cv.Count > 0)
            {
                // The view is copied to a list first, so changes to the view during the loop
                // cannot break the enumeration.
                foreach (Link link in cv.Cast<Link>().ToList())
                {
                    if (SelectedFilterAreas.Count == 0 && link.Area != null && !FilterAreas.Contains(link.Area))
                        FilterAreas.Add(link.Area);
                    if (SelectedFilterCategories.Count == 0 && link.Category != null && !FilterCategories.Contains(link.Category))
                        FilterCategories.Add(link.Category);
                    if (SelectedFilterUsages.Count == 0 && !string.IsNullOrWhiteSpace(link.Usage) && !FilterUsages.Contains(link.Usage))
                        FilterUsages.Add(link.Usage);
                }
            }

            suspendFilter = false;
        }


        /// <summary>
        /// While suspendFilter is true, each Clear raises CollectionChanged and reaches DoFilter,
        /// which returns early. The one DoFilter at the end then applies the cleared state once.
        /// </summary>
        public override void RemoveFilters()
        {
            suspendFilter = true;

            SelectedFilterAreas.Clear();
            SelectedFilterCategories.Clear();
            SelectedFilterUsages.Clear();
            TextFilter = null;

            suspendFilter = false;

            DoFilter();
        }


        protected override void DoFilter()
        {
            // The base class runs first, before the suspend check, so it runs even when this
            // override returns early.
            base.DoFilter();

            if (suspendFilter)
                return;
            // Setting the filter and raising Links can lead back into DoFilter. The flag makes
            // those nested calls return early.
            suspendFilter = true;

            CollectionView cv = this.Links.GetView();
            if (cv != null)
            {
                cv.Filter = Filter;
                OnPropertyChanged(() => Links);
            }

            suspendFilter = false;
            // The selection and current link are dropped after every filter pass, so commands
            // never act on a row the filter has hidden.
            SelectedLinks.Clear();
            CurrentLink = null;

            // Option lists are rebuilt from the newly filtered rows.
            SetFilters();
        }

        #endregion


        /// <summary>
        /// Every active criterion must pass, and an empty selection list means no restriction. For
        /// example, with text "wiki" and categories {"Docs"}, a link passes only if CompareText
        /// accepts its Description for "wiki" and its Category is "Docs". Text that is null or only
        /// whitespace adds no restriction.
        /// </summary>
        private bool Filter(object obj)
        {
            // Nicht Link → dann Abbruch
            if (!(obj is Link))
                return false;

            // Link casten
            Link tmp = obj as Link;

            // Textfilter vorbereiten
            string textFilterLower = null;
            if (textFilter != null)
                textFilterLower = textFilter.ToLower();

            // Text-Filter
            // --------------------
            if (!string.IsNullOrWhiteSpace(textFilterLower) && !CompareText(tmp.Description, textFilterLower))
                return false;

            // Area-Filter
            // --------------------
            if (SelectedFilterAreas.Count > 0 && !SelectedFilterAreas.Contains(tmp.Area))
                return false;

            // Category-Filter
            // --------------------
            if (SelectedFilterCategories.Count > 0 && !SelectedFilterCategories.Contains(tmp.Category))
                return false;

            // Usage-Filter
            // --------------------
            if (SelectedFilterUsages.Count > 0 && !SelectedFilterUsages.Contains(tmp.Usage))
                return false;

            // alle Tests bestanden
            return true;
        }


        #region DBViewModelBase Overrides

        /// <summary>
        /// Five column types are bound to the matching Link property with the extended text column.
        /// Every other type is left to the base class.
        /// </summary>
        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            DataGridBoundColumn col;
            switch (columnType)
            {
                case ColumnType.ID:
                    col = new DataGridTextColumnEx
                    {
                        Binding = new Binding(nameof(Link.ID))
                    };
                    break;
                case ColumnType.Description:
                    col = new DataGridTextColumnEx
                    {
                        Binding = new Binding(nameof(Link.Description))
                    };
                    break;
                case ColumnType.Area:
                    col = new DataGridTextColumnEx
                    {
                        Binding = new Binding(nameof(Link.Area))
                    };
                    break;
                case ColumnType.Category:
                    col = new DataGridTextColumnEx
                    {
                        Binding = new Binding(nameof(Link.Category))
                    };
                    break;
                case ColumnType.Usage:
                    col = new DataGridTextColumnEx
                    {
                        Binding = new Binding(nameof(Link.Usage))
                    };
                    break;
                default:
                    col = base.GetColumn(columnType);
                    break;
            }
            return col;
        }

        #endregion


        #region PrintCommand

        public ICommand PrintCommand { get; }


        private void PrintCommandExecute()
        {
            // Decide which rows to print
            List<Link> rows = null;
            // Selected rows are printed if there are any, otherwise every row the filtered view
            // shows, in display order.
            if (SelectedLinks != null && SelectedLinks.Count > 0)
                rows = new List<Link>(SelectedLinks);
            else
            {
                CollectionView cv = this.Links.GetView();
                if (cv != null)
                    rows = cv.Cast<Link>().ToList();
            }
            // Create the ReportViewModel and open ReportsView

            using (ReportsViewModel vm = new ReportsViewModel(Module, new LinksReportController(rows)))
            {
                // Progress events of the report view model are passed on to this module's progress
                // handlers while the dialog is open.
                vm.StartProgress += (sender, args) => { OnProgressStart(); };
                vm.EndProgress += (sender, args) => { OnProgressEnd(); };
                vm.Progress += (sender, args) => { OnProgress(Convert.ToInt32(args.Progress)); };
                ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            }
        }


        private bool PrintCommandCanExecute
        {
            get
            {
                // Counts all loaded links, not only the rows that pass the filter.
                return canPrint && Links.Count > 0;
            }
        }

        #endregion


        #region RibbonCommands

        /// <summary>
        /// Builds five ribbon groups: link actions, clipboard, data and column tools, printing, and
        /// filters. Buttons are bound to the commands created in the constructor, so their enabled
        /// state follows each command's CanExecute.
        /// </summary>
        public override IList<GroupDefinition> GetRibbonMainTabItems()
        {
            List<GroupDefinition> ribbonTabItems = new List<GroupDefinition>();
            // Links
            ribbonTabItems.Add(new GroupDefinition(ResX.CMS.Links, "Links", new RibbonItem[]
            {
                new ButtonDefinition(ResX.CMS.Add, AddLinkCommand, "Add", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.AddLink)),
                new ButtonDefinition(ResX.CMS.Remove, RemoveLinkCommand, "Delete", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.RemoveLink)),
                new ButtonDefinition(ResX.CMS.Edit, EditLinkCommand, "Edit", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.EditLink)),
                new ButtonDefinition(ResX.CMS.Copy, CopyLinkCommand, "Copy", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.CopyLink)),
                new ButtonDefinition(ResX.CMS.Open, StartLinkCommand, "View", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.StartLink)),
            }));
            // Clipboard
            ribbonTabItems.Add(new GroupDefinition(ResX.CMS.Clipboard, "Paste", new RibbonItem[]
            {
                new ButtonDefinition(ResX.CMS.Copy, CopyToClipboardCommand, "Copy", RibbonItemSize.Default, ResX.CMS.CopyTooltip),
                new ButtonDefinition(ResX.CMS.Paste, PasteFromClipboardCommand, "Paste", RibbonItemSize.Default, ResX.CMS.PasteTooltip),
            }));
            // Data
            ribbonTabItems.Add(new GroupDefinition(ResX.CMS.Data, "Database", new RibbonItem[]
            {
                new ButtonDefinition(ResX.CMS.EditVisibleColumns, EditColumnsCommand, "EditColumns", RibbonItemSize.MiddleOrSmaller, ResX.CMS.EditVisibleColumnsTooltip),
                new ButtonDefinition(ResX.CMS.ResetColumnWidths, ResetColumnWidthsCommand, "Reset", RibbonItemSize.MiddleOrSmaller, ResX.CMS.ResetColumnWidthsTooltip),
                new ButtonDefinition(ResX.CMS.Refresh, RefreshCommand, "Refresh", RibbonItemSize.MiddleOrSmaller, ResX.CMS.RefreshTooltip),
            }));
            // Printer
            ribbonTabItems.Add(new GroupDefinition(ResX.CMS.Print, "Printer", new RibbonItem[]
            {
                new ButtonDefinition(ResX.CMS.Reports, PrintCommand, "Printer", RibbonItemSize.Default, ResX.CMS.ReportsTooltip),
            }));
            // Filters
            ribbonTabItems.Add(new GroupDefinition(ResX.CMS.Filters, "Filter", new RibbonItem[]
            {
                new ButtonDefinition(ResX.CMS.Edit, EditFiltersCommand, "EditFilter", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(ResX.CMS.EditFilters, ResX.CMS.EditFiltersTooltip)),
                new ToggleButtonDefinition(ResX.CMS.Options, null, x => ShowFilterOptions = x, ShowFilterOptions, "FilterOptions", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(ResX.CMS.FilterOptions, ResX.CMS.FilterOptionsTooltip)),
                new ButtonDefinition(ResX.CMS.Remove, RemoveFiltersCommand, "RemoveFilter", RibbonItemSize.MiddleOrSmaller, new TooltipDefinition(ResX.CMS.RemoveFilters, ResX.CMS.RemoveFiltersTooltip)),
            }));

            return ribbonTabItems;
        }

        #endregion
    }
}
