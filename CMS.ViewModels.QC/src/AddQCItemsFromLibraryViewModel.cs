/*
 * Lets the user pick QC templates from the library and narrow them by text, phase and trade. The
 * templates are loaded once from the controller and wrapped as selectable models. Any change to
 * the selected phases or trades fires DoFilter through the selection collections' change events.
 * DoFilter sets the predicate on the templates' view, then calls SetFilters, which rebuilds each
 * list of phase or trade choices from the templates still visible, but only while nothing is
 * selected in that list. The suspendFilter flag is shared by these methods so that batched
 * changes, as in RemoveFilters, filter only once.
 */
using CMS.Controllers.QC;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;

namespace CMS.ViewModels.QC
{
    public class AddQCItemsFromLibraryViewModel : ProjectViewModelBase<QCController>
    {
        /// <summary>
        /// Null until Templates is first read, then kept for the life of the view model.
        /// </summary>
        List<TemplateModel> templates;
        TemplateModel selectedTemplate;

        /// <summary>
        /// While true, DoFilter still calls the base method but skips setting the view filter and
        /// rebuilding the choices.
        /// </summary>
        bool suspendFilter;
        string textFilter;
        ObservableCollection<QCPhase> filterPhases;
        ObservableCollection<QCTrade> filterTrades;
        ObservableCollection<QCPhase> selectedFilterPhases;
        ObservableCollection<QCTrade> selectedFilterTrades;



        public AddQCItemsFromLibraryViewModel(QCController manager) : base(manager)
        {
            return;
        }

        /// <summary>
        /// Opens with the library already narrowed to the given phase and trade, either of which
        /// may be null. Adding the phase fires DoFilter, which rebuilds FilterTrades from that
        /// phase's templates only, so the trade is then kept only if some template of that phase
        /// has it.
        /// </summary>
        public AddQCItemsFromLibraryViewModel(QCController manager, QCPhase phase, QCTrade trade) : this(manager)
        {
            if (phase != null || trade != null)
            {
                // Loads the templates and gathers their phases and trades, the choices the
                // phase and trade are looked up in below.
                this.SetFilters();
            }
            if (phase != null)
            {
                // A phase that no template uses is ignored rather than selected.
                if (this.FilterPhases.Contains(phase))
                {
                    this.SelectedFilterPhases.Add(phase);
                }
            }
            if(trade != null)
            {
                if (this.FilterTrades.Contains(trade))
                {
                    this.SelectedFilterTrades.Add(trade);
                }

            }
        }

        public List<TemplateModel>Templates
        {
            get
            {
                if (this.templates == null)
                {
                    templates = new List<TemplateModel>();
                    // Each QCTemplate is wrapped in a TemplateModel, whose IsSelected flag
                    // SelectedTemplates reads.
                    manager.GetQCTemplates().ForEach(x =>
                    {
                        templates.Add(new TemplateModel(x));
                    });
                }
                return templates;
            }
        }

        public TemplateModel SelectedTemplate
        {
            get
            {
                return this.selectedTemplate;
            }
            set
            {
                if (selectedTemplate != value)
                {
                    this.selectedTemplate = value;
                    OnPropertyChanged(() => SelectedTemplate);
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read from the ticked models, unwrapped to their QCTemplate
        /// items; ticked templates hidden by the filter are included.
        /// </summary>
        public List<QCTemplate> SelectedTemplates
        {
            get
            {
                return Templates.Where(x => x.IsSelected).ToList().ConvertAll(x => x.Item);
            }
        }

        public override ModuleType Module
        {
            get
            {
                return ModuleType.QC;
            }
        }


        #region Filters
        // TEXT FILTER
        public string TextFilter
        {
            get { return textFilter; }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    this.RequestFilter();
                }
            }
        }

        public ObservableCollection<QCPhase> FilterPhases
        {
            get
            {
                if (filterPhases == null)
                {
                    filterPhases = new ObservableCollection<QCPhase>();
                    filterPhases.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription());
                }
                return filterPhases;
            }
        }

        public ObservableCollection<QCPhase> SelectedFilterPhases
        {
            get
            {
                if (selectedFilterPhases == null)
                {
                    selectedFilterPhases = new ObservableCollection<QCPhase>();
                    // Any add, remove or clear on this selection re-runs DoFilter, so each single
                    // change refilters the templates.
                    selectedFilterPhases.CollectionChanged += SelectedFilter_CollectionChanged;
                }
                return selectedFilterPhases;
            }
        }

        public ObservableCollection<QCTrade> FilterTrades
        {
            get
            {
                if (filterTrades == null)
                {
                    filterTrades = new ObservableCollection<QCTrade>();
                    filterTrades.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription());
                }
                return filterTrades;
            }
        }

        public ObservableCollection<QCTrade> SelectedFilterTrades
        {
            get
            {
                if (selectedFilterTrades == null)
                {
                    selectedFilterTrades = new ObservableCollection<QCTrade>();
                    selectedFilterTrades.CollectionChanged += SelectedFilter_CollectionChanged;
                }
                return selectedFilterTrades;
            }
        }

        void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.DoFilter();
            return;
        }

        public override void SetFilters()
        {
            suspendFilter = true;
            // Choices are rebuilt only for a list with nothing selected, so once a phase is picked
            // the other phases stay offered and can be added or swapped.
            if (SelectedFilterPhases.Count == 0)
            {
                this.FilterPhases.Clear();
            }
            if (SelectedFilterTrades.Count == 0)
            {
                this.FilterTrades.Clear();
            }
            var view = this.Templates.GetView();
            if (view != null && view.Count > 0)
            {
                // Enumerating the view yields only templates that pass the current filter, so the
                // choices shrink to what is still visible.
                foreach (var item in view.Cast<TemplateModel>().ToList())
                {
                    if (SelectedFilterPhases.Count == 0 && item.Item != null && item.Item.QCPhase != null )
                    {
                        if (!FilterPhases.Contains(item.Item.QCPhase))
                        {
                            this.FilterPhases.Add(item.Item.QCPhase);
                        }
                    }
                    if (SelectedFilterTrades.Count == 0 && item.Item != null && item.Item.QCTrade != null)
                    {
                        if (!FilterTrades.Contains(item.Item.QCTrade))
                        {
                            this.FilterTrades.Add(item.Item.QCTrade);
                        }
                    }
                }
            }
            suspendFilter = false;
            return;
        }

        public override void RemoveFilters()
        {
            suspendFilter = true;
            // Both Clear calls fire DoFilter through the change events, but with suspendFilter set
            // it stops after the base call; the DoFilter at the end does the work once.
            this.SelectedFilterPhases.Clear();
            this.SelectedFilterTrades.Clear();
            this.TextFilter = null;
            suspendFilter = false;
            this.DoFilter();
            return;
        }

        protected override void DoFilter()
        {
            base.DoFilter();
            if (suspendFilter)
            {
                return;
            }
            suspendFilter = true;
            var view = this.Templates.GetView();
            if (view != null)
            {
                view.Filter = new System.Predicate<object>(Filter);
                OnPropertyChanged(() => Templates);
            }
            suspendFilter = false;
            this.SelectedTemplates.Clear();
            // Rebuilds the phase and trade choices from the templates that passed this filter.
            this.SetFilters();
            return;
        }

        /// <summary>
        /// Keeps a template when its text filter is blank or its Check matches the lower-cased
        /// text, and its phase and trade are among the selected ones, an empty selection allowing
        /// any. For example, with phase A selected, no trades and no text, a phase A template
        /// passes and a phase B one does not. Templates with no Item never pass.
        /// </summary>
        bool Filter(object obj)
        {

            var item = obj as TemplateModel;
            if (item == null || item.Item == null)
            {
                return false;
            }
            string filter = null;
            if(this.textFilter != null)
            {
                filter = this.textFilter.ToLower();
            }
            if(string.IsNullOrWhiteSpace(filter) || base.CompareText(item.Item.Check, filter))
            {
                if (this.SelectedFilterPhases.Count > 0 && !SelectedFilterPhases.Contains(item.Item.QCPhase) )
                {
                    return false;
                }
                if (this.SelectedFilterTrades.Count > 0 && !SelectedFilterTrades.Contains(item.Item.QCTrade))
                {
                    return false;
                }
                return true;
            }
            return false;
        }


        #endregion

    }
}
