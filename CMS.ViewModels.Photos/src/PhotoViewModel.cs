/*
 * Backs the dialog that edits one photo's data, through a PhotosController created for the current
 * project and user. CurrentPhoto is the hub: replacing it drops the cached responsible list and
 * notifies the bound views, so the responsibles are read again for the new photo. The commands
 * change the photo's taker and responsibles, rotate its picture through the controller, and step
 * through the filtered IDs, saving before each step. SaveChanges writes only when the controller
 * reports changes, and only then raises ItemSaved with the photo's ID.
 */
using CMS.Controllers;
using CMS.Controllers.Photos;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.WPF.Drawing;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Photos
{
    /// <summary>
    /// Edits the data of one photo (headline, description, keywords, WBS item, location, occasion,
    /// when and by whom it was taken, internal, responsible companies) and turns its picture, on
    /// a controller of its own; next and previous page through the given photo IDs.
    /// </summary>
    public class PhotoViewModel : DBViewModelBase<CMSContext>
    {
        /// <summary>
        /// May be null; both navigation commands check for that before using it.
        /// </summary>
        private readonly List<int> filteredItemIDs;
        private PhotoModel currentPhoto;
        /// <summary>
        /// Null means not loaded yet; the Responsibles getter fills it on first use and the
        /// CurrentPhoto setter clears it.
        /// </summary>
        private ObservableCollection<PhotoResponsible> responsibles;
        private PhotoResponsible currentResponsible;
        /// <summary>
        /// Loaded once per dialog and kept while paging, since the list is the project's WBS items
        /// and does not depend on the photo.
        /// </summary>
        private List<WBSItem> wbsItems;

        /// <summary>
        /// Carries the ID of the photo just written. It is also raised when paging saves the photo
        /// being left.
        /// </summary>
        public event EventHandler<ItemEventArgs<int>> ItemSaved;

        /// <param name="filteredItemIDs">the photos to page through; null when there are none</param>
        public PhotoViewModel(int id, List<int> filteredItemIDs)
            : base(new PhotosController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // The base call reads CurrentProjectID.Value, which throws when no project is current,
            // so the dialog needs an open project.
            this.filteredItemIDs = filteredItemIDs;
            CurrentPhoto = new PhotoModel(manager.GetPhoto(id), false);

            AddResponsibleCommand = new ActionCommand(param => AddResponsibleCommandExecute(), param => AddResponsibleCommandCanExecute);
            DeleteResponsibleCommand = new ActionCommand(param => DeleteResponsibleCommandExecute(), param => DeleteResponsibleCommandCanExecute);
            SelectPhotoTakenByCommand = new ActionCommand(param => SelectPhotoTakenByCommandExecute(), param => SelectPhotoTakenByCommandCanExecute);
            RemovePhotoTakenByCommand = new ActionCommand(param => RemovePhotoTakenByCommandExecute(), param => RemovePhotoTakenByCommandCanExecute);
            // Left turns by 270 degrees and right by 90; both are enabled only while the photo has
            // a GUID.
            RotateLeftCommand = new ActionCommand(param => Rotate(270), param => CurrentPhoto.Photo.GUID != null);
            RotateRightCommand = new ActionCommand(param => Rotate(90), param => CurrentPhoto.Photo.GUID != null);
            GotoNextCommand = new ActionCommand(param => GotoNextCommandExecute(), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => GotoPreviousCommandExecute(), param => GotoPreviousCommandCanExecute);
        }

        /// <summary>
        /// Hides the base field behind a typed view; the cast holds because the constructor always
        /// passes a PhotosController.
        /// </summary>
        private new PhotosController manager => (PhotosController)base.manager;

        /// <summary>
        /// The photo edited, with its picture.
        /// </summary>
        public PhotoModel CurrentPhoto
        {
            get
            {
                return currentPhoto;
            }
            private set
            {
                currentPhoto = value;
                // The lists of the photo before are read again for this one.
                responsibles = null;
                // Responsibles and PhotoTakenBy depend on the photo, so their bindings are
                // refreshed along with it.
                OnPropertyChanged(() => CurrentPhoto);
                OnPropertyChanged(() => Responsibles);
                OnPropertyChanged(() => PhotoTakenBy);
            }
        }

        /// <summary>
        /// Whether a picture was turned in this dialog; its picture then was stored anew.
        /// </summary>
        public bool ImageRotated { get; private set; }

        /// <summary>
        /// All WBS items of the project, each parent before its children.
        /// </summary>
        public List<WBSItem> WBSItems
        {
            get
            {
                if (wbsItems == null)
                {
                    // The controller is asked only on first access; later reads return the same
                    // list.
                    wbsItems = manager.GetAllWBSItems();
                }
                return wbsItems;
            }
        }

        public List<string> Locations
        {
            get
            {
                // Not cached: every read asks the controller again.
                return manager.GetLocations();
            }
        }

        public List<string> Occasions
        {
            get
            {
                // Like Locations, read anew on each access.
                return manager.GetOccasions();
            }
        }

        public Employee PhotoTakenBy
        {
            get
            {
                return CurrentPhoto.Photo.PhotoTakenBy;
            }
            private set
            {
                // Writes into the photo entity itself, so the change is saved with the photo.
                CurrentPhoto.Photo.PhotoTakenBy = value;
                OnPropertyChanged(() => PhotoTakenBy);
            }
        }

        /// <summary>
        /// The companies responsible for what the photo shows.
        /// </summary>
        public ObservableCollection<PhotoResponsible> Responsibles
        {
            get
            {
                if (responsibles == null)
                {
                    // Built from the controller for the current photo on first access. Later
                    // additions and removals are applied both to the controller and to this
                    // collection, keeping them in step.
                    responsibles = new ObservableCollection<PhotoResponsible>(manager.GetPhotoResponsibles(CurrentPhoto.Photo));
                }
                return responsibles;
            }
        }

        public PhotoResponsible CurrentResponsible
        {
            get
            {
                return currentResponsible;
            }
            set
            {
                // Raises the change notice only when the selection really changes.
                if (currentResponsible != value)
                {
                    currentResponsible = value;
                    OnPropertyChanged(() => CurrentResponsible);
                }
            }
        }

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges()
        {
            // When there are no changes, nothing is written and ItemSaved is not raised, for
            // example when paging past a photo nobody touched.
            if (manager.HasChanges())
            {
                base.SaveChanges();
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentPhoto.Photo.ID));
            }
        }

        public ICommand AddResponsibleCommand { get; }
        private void AddResponsibleCommandExecute()
        {
            SelectCompaniesViewModel viewModel = new SelectCompaniesViewModel(manager.GetCompanies(manager.ProjectID), true);
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                // A company that is responsible already is not added twice.
                foreach (Company company in viewModel.SelectedCompanies.Where(x => !Responsibles.Any(y => y.Company == x)))
                {
                    // Each company gets its own responsible record from the controller, and each
                    // new record becomes current, so the last one added ends up selected.
                    PhotoResponsible responsible = manager.AddPhotoResponsible(CurrentPhoto.Photo, company);
                    Responsibles.Add(responsible);
                    CurrentResponsible = responsible;
                }
            }
        }
        private bool AddResponsibleCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public ICommand DeleteResponsibleCommand { get; }
        private void DeleteResponsibleCommandExecute()
        {
            PhotoResponsible responsible = CurrentResponsible;
            // The record is removed from the controller and from the list; CanExecute makes sure
            // one is selected.
            manager.DeletePhotoResponsible(responsible);
            Responsibles.Remove(responsible);
        }
        private bool DeleteResponsibleCommandCanExecute
        {
            get
            {
                return CurrentResponsible != null;
            }
        }

        public ICommand SelectPhotoTakenByCommand { get; }
        private void SelectPhotoTakenByCommandExecute()
        {
            SelectEmployeesViewModel viewModel = new SelectEmployeesViewModel(manager.GetCompanies(manager.ProjectID), manager.GetEmployees(manager.ProjectID));
            // Cancelling, or confirming without a selection, leaves the current taker unchanged.
            if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true && viewModel.SelectedEmployee != null)
            {
                PhotoTakenBy = viewModel.SelectedEmployee;
            }
        }
        private bool SelectPhotoTakenByCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        public ICommand RemovePhotoTakenByCommand { get; }
        private void RemovePhotoTakenByCommandExecute()
        {
            // Clears the taker; the command is enabled only while a taker is set.
            PhotoTakenBy = null;
        }
        private bool RemovePhotoTakenByCommandCanExecute
        {
            get
            {
                return PhotoTakenBy != null;
            }
        }

        public ICommand RotateLeftCommand { get; }
        public ICommand RotateRightCommand { get; }

        /// <summary>
        /// The controller stores the turned picture as a new file, which the save keeps; the
        /// picture shown is the turned one.
        /// </summary>
        private void Rotate(int degrees)
        {
            // A null result from the controller leaves both the shown picture and ImageRotated
            // unchanged.
            var image = manager.RotatePhoto(CurrentPhoto.Photo, degrees);
            if (image != null)
            {
                // The turned image is encoded as JPEG to give the bytes the model shows.
                CurrentPhoto.SetBytes(Images.SaveImage(image, Images.BitmapSourceFormat.Jpeg));
                ImageRotated = true;
            }
        }

        public ICommand GotoNextCommand { get; }
        private void GotoNextCommandExecute()
        {
            // The photo left is saved first.
            SaveChanges();
            // If the current photo is not in the list, IndexOf gives -1, so this moves to the
            // first ID.
            int index = filteredItemIDs.IndexOf(CurrentPhoto.Photo.ID) + 1;
            CurrentPhoto = new PhotoModel(manager.GetPhoto(filteredItemIDs[index]), false);
        }
        private bool GotoNextCommandCanExecute
        {
            get
            {
                // With IDs 4, 7 and 9 and photo 7 current, index 1 is below 2, so next is enabled
                // and loads 9. On 9 the index is 2 and next is disabled.
                return filteredItemIDs != null && filteredItemIDs.IndexOf(CurrentPhoto.Photo.ID) < filteredItemIDs.Count - 1;
            }
        }

        public ICommand GotoPreviousCommand { get; }
        private void GotoPreviousCommandExecute()
        {
            // Saves the photo being left, as next does.
            SaveChanges();
            // On the first ID this index would be -1, but CanExecute rules that case out.
            int index = filteredItemIDs.IndexOf(CurrentPhoto.Photo.ID) - 1;
            CurrentPhoto = new PhotoModel(manager.GetPhoto(filteredItemIDs[index]), false);
        }
        private bool GotoPreviousCommandCanExecute
        {
            get
            {
                // Enabled only past the first entry; a photo not in the list gives -1, which
                // disables it.
                return filteredItemIDs != null && filteredItemIDs.IndexOf(CurrentPhoto.Photo.ID) > 0;
            }
        }
    }
}
