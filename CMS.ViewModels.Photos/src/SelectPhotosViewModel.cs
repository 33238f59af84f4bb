/*
 * Lets the user pick photos of the current project from a list narrowed by free text and by four
 * choice filters: WBS item, day taken, responsible company and photographer. Each choice filter
 * pairs an option list with a selection list. Changing a selection or the text runs DoFilter,
 * which applies Filter to the photos' view, and SetFilters then rebuilds the option lists from the
 * photos still visible. The suspendFilter flag stops these steps from triggering one another while
 * collections change. The controller created here belongs to the view model and is disposed with
 * it.
 */
using CMS.Controllers;
using CMS.Controllers.Photos;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace CMS.ViewModels.Photos
{
    public class SelectPhotosViewModel : ViewModel
    {
        private readonly PhotosController manager;

        /// <summary>
        /// Requires UserSession to hold a current project ID, because reading Value on an empty one
        /// throws. SetFilters runs before any filter is chosen, so the option lists start out
        /// covering every photo.
        /// </summary>
        public SelectPhotosViewModel(bool multiSelect)
        {
            manager = new PhotosController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName);
            CurrentProject = manager.GetProject(UserSession.Instance.CurrentProjectID.Value);
            MultiSelect = multiSelect;
            SetFilters();

            RemoveFiltersCommand = new ActionCommand(param => RemoveFiltersCommandExecute(), param => RemoveFiltersCommandCanExecute);
        }

        public bool MultiSelect { get; private set; }

        public Project CurrentProject { get; private set; }

        private ObservableCollection<PhotoModel> photos;
        public ObservableCollection<PhotoModel> Photos
        {
            get
            {
                // Loaded once, on first access, by wrapping each Photo returned by the controller;
                // later reads reuse this collection.
                if (photos == null)
                {
                    photos = new ObservableCollection<PhotoModel>(manager.GetPhotos().ConvertAll(delegate (Photo x)
                    {
                        return new PhotoModel(x, false);
                    }));
                }

                return photos;
            }
        }

        private PhotoModel currentPhoto;
        public PhotoModel CurrentPhoto
        {
            get
            {
                return currentPhoto;
            }
            set
            {
                if (currentPhoto != value)
                {
                    currentPhoto = value;
                    OnPropertyChanged(() => CurrentPhoto);
                }
            }
        }

        private ObservableCollection<PhotoModel> selectedPhotos;
        public ObservableCollection<PhotoModel> SelectedPhotos
        {
            get
            {
                if (selectedPhotos == null)
                {
                    selectedPhotos = new ObservableCollection<PhotoModel>();
                }

                return selectedPhotos;
            }
        }

        public ICommand RemoveFiltersCommand { get; }
        private void RemoveFiltersCommandExecute()
        {
            RemoveFilters();
        }
        private bool RemoveFiltersCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Set while filters change in bulk, so that the CollectionChanged and TextFilter handlers
        /// do not each run DoFilter.
        /// </summary>
        private bool suspendFilter = false;
        private string textFilter;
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
                    // Every change to the text refilters at once, unless suspendFilter is set.
                    DoFilter();
                }
            }
        }

        private ObservableCollection<WBSItem> filterWBSItems;
        public ObservableCollection<WBSItem> FilterWBSItems
        {
            get
            {
                if (filterWBSItems == null)
                {
                    filterWBSItems = new ObservableCollection<WBSItem>();
                    filterWBSItems.GetView().SortDescriptions.Add(new SortDescription());
                }
                return filterWBSItems;
            }
        }

        private ObservableCollection<WBSItem> selectedFilterWBSItems;
        public ObservableCollection<WBSItem> SelectedFilterWBSItems
        {
            get
            {
                if (selectedFilterWBSItems == null)
                {
                    selectedFilterWBSItems = new ObservableCollection<WBSItem>();
                    // The handler is attached once, when the list is created, so every add, remove
                    // or clear on the selection refilters the photos.
                    selectedFilterWBSItems.CollectionChanged += SelectedFilter_CollectionChanged;
                }
                return selectedFilterWBSItems;
            }
        }

        private ObservableCollection<DateTime> filterDates;
        public ObservableCollection<DateTime> FilterDates
        {
            get
            {
                if (filterDates == null)
                {
                    filterDates = new ObservableCollection<DateTime>();
                    filterDates.GetView().SortDescriptions.Add(new SortDescription());
                }
                return filterDates;
            }
        }

        private ObservableCollection<DateTime> selectedFilterDates;
        public ObservableCollection<DateTime> SelectedFilterDates
        {
            get
            {
                if (selectedFilterDates == null)
                {
                    selectedFilterDates = new ObservableCollection<DateTime>();
                    selectedFilterDates.CollectionChanged += SelectedFilter_CollectionChanged;
                }
                return selectedFilterDates;
            }
        }

        private ObservableCollection<Company> filterResponsibles;
        public ObservableCollection<Company> FilterResponsibles
        {
            get
            {
                if (filterResponsibles == null)
                {
                    filterResponsibles = new ObservableCollection<Company>();
                    filterResponsibles.GetView().SortDescriptions.Add(new SortDescription());
                }
                return filterResponsibles;
            }
        }

        private ObservableCollection<Company> selectedFilterResponsibles;
        public ObservableCollection<Company> SelectedFilterResponsibles
        {
            get
            {
                if (selectedFilterResponsibles == null)
                {
                    selectedFilterResponsibles = new ObservableCollection<Company>();
                    selectedFilterResponsibles.CollectionChanged += SelectedFilter_CollectionChanged;
                }
                return selectedFilterResponsibles;
            }
        }

        private ObservableCollection<Employee> filterPhotoTaken;
        public ObservableCollection<Employee> FilterPhotoTaken
        {
            get
            {
                if (filterPhotoTaken == null)
                {
                    filterPhotoTaken = new ObservableCollection<Employee>();
                    filterPhotoTaken.GetView().SortDescriptions.Add(new SortDescription());
                }
                return filterPhotoTaken;
            }
        }

        private ObservableCollection<Employee> selectedFilterPhotoTaken;
        public ObservableCollection<Employee> SelectedFilterPhotoTaken
        {
            get
            {
                if (selectedFilterPhotoTaken == null)
                {
                    selectedFilterPhotoTaken = new ObservableCollection<Employee>();
                    selectedFilterPhotoTaken.CollectionChanged += SelectedFilter_CollectionChanged;
                }
                return selectedFilterPhotoTaken;
            }
        }

        private void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DoFilter();
        }

        public void SetFilters()
        {
            suspendFilter = true;

            // Only option lists with no selection are cleared and refilled, so they narrow to the
            // values of the visible photos. A list with an active selection keeps all its options,
            // so that choice can still be changed. For example, picking one day leaves the full
            // day list but limits the WBS list to the WBS items of photos taken that day.
            if (SelectedFilterWBSItems.Count == 0)
            {
                FilterWBSItems.Clear();
            }
            if (SelectedFilterDates.Count == 0)
            {
                FilterDates.Clear();
            }
            if (SelectedFilterResponsibles.Count == 0)
            {
                FilterResponsibles.Clear();
            }
            if (SelectedFilterPhotoTaken.Count == 0)
            {
                FilterPhotoTaken.Clear();
            }
            CollectionView view = Photos.GetView();
            if (view != null)
            {
                // Enumerating the view yields only photos that pass the current filter, so options
                // come from visible photos alone.
                view.Cast<PhotoModel>().ToList().ConvertAll(delegate (PhotoModel x)
                {
                    return x.Photo;
                }).ForEach(delegate (Photo x)
                {
                    if (SelectedFilterWBSItems.Count == 0)
                    {
                        // Photos without a WBS item add no option, and the Contains check keeps
                        // each value listed once.
                        if (x.WBSItem != null && !FilterWBSItems.Contains(x.WBSItem))
                        {
                            FilterWBSItems.Add(x.WBSItem);
                        }
                    }
                    if (SelectedFilterDates.Count == 0)
                    {
                        if (x.PhotoTaken.HasValue)
                        {
                            // The time of day is dropped, so all photos from the same day share
                            // one date option.
                            if (!FilterDates.Contains(x.PhotoTaken.Value.Date))
                            {
                                FilterDates.Add(x.PhotoTaken.Value.Date);
                            }
                        }
                    }
                    if (SelectedFilterResponsibles.Count == 0)
                    {
                        // One photo can add several companies, one for each responsible that has a
                        // company.
                        foreach (PhotoResponsible responsible in x.Responsibles)
                        {
                            if (responsible.Company != null && !FilterResponsibles.Contains(responsible.Company))
                            {
                                FilterResponsibles.Add(responsible.Company);
                            }
                        }
                    }
                    if (SelectedFilterPhotoTaken.Count == 0)
                    {
                        if (!FilterPhotoTaken.Contains(x.PhotoTakenBy))
                        {
                            FilterPhotoTaken.Add(x.PhotoTakenBy);
                        }
                    }
                });
            }

            suspendFilter = false;
        }

        public void RemoveFilters()
        {
            // While the flag is set, the four Clear calls and the TextFilter assignment skip
            // DoFilter, so the photos are refiltered once at the end rather than five times.
            suspendFilter = true;

            SelectedFilterWBSItems.Clear();
            SelectedFilterDates.Clear();
            SelectedFilterResponsibles.Clear();
            SelectedFilterPhotoTaken.Clear();
            TextFilter = null;

            suspendFilter = false;

            DoFilter();
        }

        private void DoFilter()
        {
            // Returns at once during a bulk change or while a filter pass is already running.
            if (suspendFilter)
            {
                return;
            }

            // Held for the whole pass, so anything raised while the view refreshes cannot start a
            // nested pass.
            suspendFilter = true;

            CollectionView view = Photos.GetView();
            if (view != null)
            {
                // Assigning Filter makes the view test every photo with the Filter method again,
                // even when the same method is assigned.
                view.Filter = Filter;
                OnPropertyChanged(() => Photos);
            }

            suspendFilter = false;
            // The flag is cleared first because SetFilters sets and clears it itself; the rebuild
            // then narrows the option lists to the photos now visible.
            SetFilters();
        }

        /// <summary>
        /// A photo passes only when it meets all five criteria; blank text or an empty selection
        /// list switches that criterion off. Objects other than PhotoModel are always rejected.
        /// </summary>
        private bool Filter(object obj)
        {
            if (!(obj is PhotoModel))
            {
                return false;
            }

            Photo photo = (obj as PhotoModel).Photo;

            string textFilterLowerCase = null;
            if (textFilter != null)
            {
                textFilterLowerCase = textFilter.ToLower();
            }

            // Matching ignores case and looks for the text anywhere in Description, Headline or
            // Keywords; for example, "roof" matches the headline "Roof repair". Null or whitespace
            // text matches every photo.
            if (string.IsNullOrWhiteSpace(textFilterLowerCase)
                || ((photo.Description != null && photo.Description.ToLower().Contains(textFilterLowerCase))
                || (photo.Headline != null && photo.Headline.ToLower().Contains(textFilterLowerCase))
                || (photo.Keywords != null && photo.Keywords.ToLower().Contains(textFilterLowerCase))))
            {
                if (SelectedFilterWBSItems.Count == 0 || SelectedFilterWBSItems.Contains(photo.WBSItem))
                {
                    // A photo with no taken date passes the date criterion whatever days are
                    // selected.
                    if (SelectedFilterDates.Count == 0 || (!photo.PhotoTaken.HasValue || SelectedFilterDates.Contains(photo.PhotoTaken.Value.Date)))
                    {
                        // One matching responsible company is enough for the photo to pass.
                        if (SelectedFilterResponsibles.Count == 0 || photo.Responsibles.Any(x => SelectedFilterResponsibles.Contains(x.Company)))
                        {
                            if (SelectedFilterPhotoTaken.Count == 0 || SelectedFilterPhotoTaken.Contains(photo.PhotoTakenBy))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The controller was created by this view model, so it is disposed here; base
                // disposal still runs afterwards.
                manager?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
