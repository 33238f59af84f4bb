/*
 * Edits shared fields on several photos at once: each field has a value and an Edit flag, and only
 * fields whose flag is on are written to the photos. Turning a flag on replaces the shown
 * KeepValue text with an editable starting value, and turning it off puts KeepValue back.
 * ApplyMultiEditValues must be called to copy the chosen values into every Photo in the list. The
 * WBS choice and the photographer are handled differently: a list with placeholder entries for the
 * WBS item, and an employee dialog behind SelectEmployeeCommand for the photographer.
 */
namespace CMS.ViewModels.Photos
{
	using ES.Tools.Core;
	using ES.Tools.Core.MVVM;
	using CMS.Controllers.Photos;
	using CMS.Model;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using CMS.Tools;
	using System.Windows.Input;
	using CMS.ViewModels.General;

	public class MultiEditPhotosViewModel : ViewModel
	{
		private readonly PhotosController manager;
		private readonly Project project;

		/// <summary>
		/// Text fields start showing KeepValue with all Edit flags off, so applying at once changes
		/// nothing. Occasion and PhotoTakenOn start as null instead.
		/// </summary>
		public MultiEditPhotosViewModel(PhotosController manager, List<Photo> photos)
		{
			this.manager = manager;
			// The project is read once here, so WBSName and LocationName show its values from
			// construction time.
			project = manager.GetProject(manager.ProjectID);
			Photos = photos;
			header = CMS.ResX.CMS.KeepValue;
			keywords = CMS.ResX.CMS.KeepValue;
			location = CMS.ResX.CMS.KeepValue;
			description = CMS.ResX.CMS.KeepValue;
			photoTakenByName = CMS.ResX.CMS.KeepValue;
			SelectEmployeeCommand = new ActionCommand(
				param => SelectEmployeeCommandExecute(), param => SelectEmployeeCommandCanExecute);
		}

		public List<Photo> Photos { get; private set; }

		public string WBSName => project.WBSName;
		public string LocationName => project.LocationName;

		private string header;
		/// <summary>
		/// The value for the Header property
		/// </summary>
		public string Header
		{
			get { return header; }
			set
			{
				if (header != value)
				{
					header = value;
					OnPropertyChanged(() => Header);
				}
			}
		}

		private bool editHeader;
		/// <summary>
		/// Turning this on sets Header to null, which is written to every photo unless the user
		/// types a value. Turning it off shows KeepValue again.
		/// </summary>
		public bool EditHeader
		{
			get { return editHeader; }
			set
			{
				if (editHeader != value)
				{
					editHeader = value;
					Header = editHeader ? null : CMS.ResX.CMS.KeepValue;
					OnPropertyChanged(() => EditHeader);
				}
			}
		}

		private string keywords;
		/// <summary>
		/// The value for the Keywords property
		/// </summary>
		public string Keywords
		{
			get { return keywords; }
			set
			{
				if (keywords != value)
				{
					keywords = value;
					OnPropertyChanged(() => Keywords);
				}
			}
		}

		private bool editKeywords;
		public bool EditKeywords
		{
			get { return editKeywords; }
			set
			{
				if (editKeywords != value)
				{
					editKeywords = value;
					Keywords = editKeywords ? null : CMS.ResX.CMS.KeepValue;
					OnPropertyChanged(() => EditKeywords);
				}
			}
		}

		private ObservableCollection<IMultiEditItem> wbsItems;

		/// <summary>
		/// Built on first access: the original-value and clear-value placeholders come first, then
		/// every WBS item by full name, with the first placeholder selected. With three WBS items
		/// the list holds five entries.
		/// </summary>
		public ObservableCollection<IMultiEditItem> WBSItems
		{
			get
			{
				if (wbsItems == null)
				{
					wbsItems = new ObservableCollection<IMultiEditItem> { new MultiEditOriginalValue(), new MultiEditClearValue() };
					manager.GetAllWBSItems().ForEach(x => wbsItems.Add(new MultiEditItem<WBSItem>(x, x.FullName)));
					SelectedWBSItem = WBSItems[0];
				}
				return wbsItems;
			}
		}

		private IMultiEditItem selectedWBSItem;

		public IMultiEditItem SelectedWBSItem
		{
			get { return selectedWBSItem; }
			set
			{
				if (selectedWBSItem != value)
				{
					selectedWBSItem = value;
					OnPropertyChanged(() => SelectedWBSItem);
				}
			}
		}

		private bool editWBSItem;
		public bool EditWBSItem
		{
			get { return editWBSItem; }
			set
			{
				if (editWBSItem != value)
				{
					editWBSItem = value;
					// The original-value placeholder is only offered while editing is off.
					// Enabling removes it so the clear-value entry becomes index 0 and is
					// selected, so the default edit clears the WBS item. Disabling reinserts it at
					// the top and selects it. Calling WBSItems here also builds the list if it was
					// never read.
					if (!editWBSItem)
					{
						WBSItems.Insert(0, new MultiEditOriginalValue());
					}
					else
					{
						WBSItems.RemoveAt(0);
					}
					SelectedWBSItem = WBSItems[0];
					OnPropertyChanged(() => EditWBSItem);
				}
			}
		}

		private ObservableCollection<string> locations;
		/// <summary>
		/// Loaded from the controller on first access and kept for the life of this view model.
		/// </summary>
		public ObservableCollection<string> Locations
		{
			get
			{
				if (locations == null)
				{
					locations = new ObservableCollection<string>(manager.GetLocations());
				}
				return locations;
			}
		}

		private string location;
		/// <summary>
		/// The value for the Location property
		/// </summary>
		public string Location
		{
			get { return location; }
			set
			{
				if (location != value)
				{
					location = value;
					OnPropertyChanged(() => Location);
				}
			}
		}

		private bool editLocation;
		public bool EditLocation
		{
			get { return editLocation; }
			set
			{
				if (editLocation != value)
				{
					editLocation = value;
					// Like Header, editing starts from null rather than the ClearValue text.
					// Null is what gets applied unless the user replaces it.
					Location = editLocation ? null : CMS.ResX.CMS.KeepValue;
					OnPropertyChanged(() => EditLocation);
				}
			}
		}

		private string description;
		/// <summary>
		/// The value for the Description property
		/// </summary>
		public string Description
		{
			get { return description; }
			set
			{
				if (description != value)
				{
					description = value;
					OnPropertyChanged(() => Description);
				}
			}
		}

		private bool editDescription;
		public bool EditDescription
		{
			get { return editDescription; }
			set
			{
				if (editDescription != value)
				{
					editDescription = value;
					Description = editDescription ? null : CMS.ResX.CMS.KeepValue;
					OnPropertyChanged(() => EditDescription);
				}
			}
		}

		private ObservableCollection<string> occasions;
		/// <summary>
		/// Loaded once on first access, like Locations.
		/// </summary>
		public ObservableCollection<string> Occasions
		{
			get
			{
				if (occasions == null)
				{
					occasions = new ObservableCollection<string>(manager.GetOccasions());
				}
				return occasions;
			}
		}

		private string occasion;
		/// <summary>
		/// The value for the Occasion property
		/// </summary>
		public string Occasion
		{
			get { return occasion; }
			set
			{
				if (occasion != value)
				{
					occasion = value;
					OnPropertyChanged(() => Occasion);
				}
			}
		}

		private bool editOccasion;
		public bool EditOccasion
		{
			get { return editOccasion; }
			set
			{
				if (editOccasion != value)
				{
					editOccasion = value;
					Occasion = editOccasion ? null : CMS.ResX.CMS.KeepValue;
					OnPropertyChanged(() => EditOccasion);
				}
			}
		}

		private DateTime? photoTakenOn;
		/// <summary>
		/// The value for the PhotoTakenOn property
		/// </summary>
		public DateTime? PhotoTakenOn
		{
			get { return photoTakenOn; }
			set
			{
				if (photoTakenOn != value)
				{
					photoTakenOn = value;
					OnPropertyChanged(() => PhotoTakenOn);
				}
			}
		}

		private bool editPhotoTakenOn;
		public bool EditPhotoTakenOn
		{
			get { return editPhotoTakenOn; }
			set
			{
				if (editPhotoTakenOn != value)
				{
					editPhotoTakenOn = value;
					// Enabling starts the date at the current time. Disabling resets it to null.
					PhotoTakenOn = editPhotoTakenOn ? DateTime.Now : (DateTime?)null;
					OnPropertyChanged(() => EditPhotoTakenOn);
				}
			}
		}

		/// <summary>
		/// The employee that is applied. PhotoTakenByName is only its display text.
		/// </summary>
		private Employee photoTakenBy;

		private string photoTakenByName;
		public string PhotoTakenByName
		{
			get { return photoTakenByName; }
			private set
			{
				if (photoTakenByName != value)
				{
					photoTakenByName = value;
					OnPropertyChanged(() => PhotoTakenByName);
				}
			}
		}

		private bool editPhotoTakenBy;
		public bool EditPhotoTakenBy
		{
			get { return editPhotoTakenBy; }
			set
			{
				if (editPhotoTakenBy != value)
				{
					// Both branches drop any chosen employee. Enabling shows ClearValue, so
					// applying without picking anyone sets PhotoTakenBy to null on every photo.
					editPhotoTakenBy = value;
					if (!editPhotoTakenBy)
					{
						PhotoTakenByName = CMS.ResX.CMS.KeepValue;
						photoTakenBy = null;
					}
					else
					{
						PhotoTakenByName = CMS.ResX.CMS.ClearValue;
						photoTakenBy = null;
					}
					OnPropertyChanged(() => EditPhotoTakenBy);
				}
			}
		}

		private bool isInternal;
		public bool IsInternal
		{
			get { return isInternal; }
			set
			{
				if (isInternal != value)
				{
					isInternal = value;
					OnPropertyChanged(() => IsInternal);
				}
			}
		}

		private bool editIsInternal;
		public bool EditIsInternal
		{
			get { return editIsInternal; }
			set
			{
				if (editIsInternal != value)
				{
					// Unlike the other flags, toggling this does not reset IsInternal, so the
					// current checkbox value is what gets applied.
					editIsInternal = value;
					OnPropertyChanged(() => EditIsInternal);
				}
			}
		}

		/// <summary>
		/// Applies each enabled field to every photo in Photos, overwriting it with the same value.
		/// Fields whose flag is off keep their per-photo values. An empty list does nothing.
		/// </summary>
		public void ApplyMultiEditValues()
		{
			foreach (var photo in Photos)
			{
				if (EditHeader)
				{
					photo.Headline = Header;
				}
				if (EditKeywords)
				{
					photo.Keywords = Keywords;
				}
				if (EditWBSItem)
				{
					// The clear placeholder sets the WBS item to null and a real entry assigns its
					// item. Any other selection leaves the photo's WBS item as it is.
					if (selectedWBSItem is MultiEditClearValue)
					{
						photo.WBSItem = null;
					}
					else if (selectedWBSItem is MultiEditItem<WBSItem>)
					{
						photo.WBSItem = ((MultiEditItem<WBSItem>)selectedWBSItem).Item;
					}
				}
				if (EditLocation)
				{
					photo.Location = Location;
				}
				if (EditDescription)
				{
					photo.Description = Description;
				}
				if (EditOccasion)
				{
					photo.Occasion = Occasion;
				}
				if (EditPhotoTakenOn)
				{
					photo.PhotoTaken = PhotoTakenOn;
				}
				if (EditPhotoTakenBy)
				{
					photo.PhotoTakenBy = photoTakenBy;
				}
				if (EditIsInternal)
				{
					photo.Internal = IsInternal;
				}
			}
		}

		public ICommand SelectEmployeeCommand { get; }
		/// <summary>
		/// Opens a modal employee picker filled with the project's companies and employees.
		/// </summary>
		private void SelectEmployeeCommandExecute()
		{
			var viewModel = new SelectEmployeesViewModel(
				manager.GetCompanies(manager.ProjectID),
				manager.GetEmployees(manager.ProjectID));
			var view = ViewFactory.Instance.CreateView(viewModel, true);
			var result = view.ShowDialog();
			// Only a confirmed dialog with a selected employee sets the photographer. Cancelling,
			// or confirming with nobody selected, resets it to null with ClearValue shown.
			if (result == true && viewModel.SelectedEmployee != null)
			{
				photoTakenBy = viewModel.SelectedEmployee;
				PhotoTakenByName = photoTakenBy.Name;
			}
			else
			{
				photoTakenBy = null;
				PhotoTakenByName = CMS.ResX.CMS.ClearValue;
			}
		}
		/// <summary>
		/// The picker can only run while the photographer field is being edited.
		/// </summary>
		private bool SelectEmployeeCommandCanExecute => EditPhotoTakenBy;
	}
}
