/*
 * Lists drawing versions with checkboxes and narrows the shown list by a text filter.
 */
using ES.Tools.Core.MVVM;
using CMS.Model;
using CMS.WPF.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CMS.ViewModels.Drawings
{
    public class SelectDrawingsViewModel : ViewModel
	{
        private string textFilter;

        /// <summary>
        /// Wraps every version with no display label, all unselected at first.
        /// </summary>
        public SelectDrawingsViewModel(List<DrawingVersion> drawings)
        {
            Drawings = new ObservableCollection<SelectableItem<DrawingVersion>>();
            foreach (DrawingVersion d in drawings)
            {
                Drawings.Add(new SelectableItem<DrawingVersion>(d, null));
            }
        }

        public ObservableCollection<SelectableItem<DrawingVersion>> Drawings { get; }

        /// <summary>
        /// Recomputed on each read, in list order, from the currently ticked items.
        /// </summary>
        public List<DrawingVersion> SelectedDrawings => Drawings.Where(x => x.IsSelected).ToList().ConvertAll(x => x.Item);

        /// <summary>
        /// Every real change reapplies the filter, so the list follows typing.
        /// </summary>
        public string TextFilter
        {
            get { return textFilter; }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;

                    OnPropertyChanged(() => TextFilter);

                    Filter();
                }
            }
        }

        /// <summary>
        /// Does nothing when GetView returns no view.
        /// </summary>
        private void Filter()
        {
            var view = Drawings.GetView();
            if (view != null)
            {
                view.Filter = DrawingsFilter;
            }
        }

        /// <summary>
        /// Case-insensitive match on the version's text or its drawing's description; blank filters
        /// show everything. Example: filter "Lab" keeps a version whose drawing description is "lab
        /// plan". Objects of any other type are hidden.
        /// </summary>
        private bool DrawingsFilter(object obj)
        {

            if (obj is SelectableItem<DrawingVersion> relation)
            {
                DrawingVersion dv = relation.Item;
                
                return string.IsNullOrWhiteSpace(TextFilter)
                       || dv.ToString().ToLower().Contains(TextFilter.ToLower())
                       || ((dv.Drawing?.Description != null) && dv.Drawing.Description.ToLower().Contains(TextFilter.ToLower()));
            }

            return false;
        }
    }
}
