/*
 * Drives a WPF meetings screen: a tree of meeting types, their meetings and each meeting's topics,
 * a grid of meeting items for the selected tree node, and the ribbon commands. Selecting a node
 * through CurrentMeetingModel drops the item list. MeetingItems then reloads it from the
 * controller, and DoFilter puts the Filter predicate, sort keys and topic grouping on its
 * collection view before SetFilters rebuilds the choice lists from the rows left visible. The
 * suspendFilter flag, shared by SetFilters, RemoveFilters and DoFilter, stops nested filtering.
 * Add, edit and continue commands work through modal dialogs and save, refresh and rebuild only
 * after a true dialog result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ES.Tools.Core.MVVM;
using CMS.Controllers;
using CMS.Controllers.Meetings;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.Views;
using CMS.Views.Converters;
using CMS.Views.Reports;
using CMS.WPF.Controls;
using CMS.WPF.Converters;

namespace CMS.ViewModels.Meetings
{
	using ResX = CMS.ResX.CMS;

	/// <summary>
	/// The inherited manager is the MeetingsController given to the base constructor. Every read
	/// and write here goes through it, and RefreshCommandExecute swaps it for a new instance
	/// through SetManager.
	/// </summary>
	public class MeetingsViewModel : ProjectViewModelBase<MeetingsController>
	{
		#region Fields

		/// <summary>
		/// Roots of the tree, one node per meeting type; null means MeetingModels rebuilds the
		/// whole tree on its next read.
		/// </summary>
		private ObservableCollection<MeetingModelBase> meetingModels;
		/// <summary>
		/// Selected tree node, which may be a type, meeting or topic node; CurrentMeeting,
		/// CurrentMeetingType and CurrentTopic are all derived from it.
		/// </summary>
		private MeetingModelBase currentMeetingModel;

		/// <summary>
		/// Items for the selected node; setting it to null makes the next MeetingItems read load
		/// them again from the controller.
		/// </summary>
		private ObservableCollection<MeetingItemBase> meetingItems;
		/// <summary>
		/// Grid selection; DoFilter empties it after every full filter pass, and the delete and
		/// print commands read it.
		/// </summary>
		private ObservableCollection<MeetingItemBase> selectedMeetingItems;
		private MeetingItemBase currentMeetingItem;

		private bool showFilterOptions;
		/// <summary>
		/// Rights are read from the controller once in the constructor and are not read again when
		/// RefreshCommandExecute replaces the controller.
		/// </summary>
		private readonly bool canEditItems;
		private readonly bool canPrint;

		/// <summary>
		/// While true, DoFilter runs only base.DoFilter and returns, so clearing filter collections
		/// and the nested DoFilter call from the MeetingItems getter do not start another filter
		/// pass.
		/// </summary>
		private bool suspendFilter;
		private string textFilter;
		/// <summary>
		/// Each Filter list holds the choices offered and its Selected partner holds the user's
		/// picks; only the Selected lists are wired to SelectedFilter_CollectionChanged.
		/// </summary>
		private ObservableCollection<Employee> filterCreatedBy;
		private ObservableCollection<Employee> selectedFilterCreatedBy;
		private ObservableCollection<Company> filterCompanies;
		private ObservableCollection<Company> selectedFilterCompanies;
		private ObservableCollection<Employee> filterResponsibles;
		private ObservableCollection<Employee> selectedFilterResponsibles;
		private ObservableCollection<TodoDateFilter> filterDates;
		private ObservableCollection<TodoDateFilter> selectedFilterDates;
		private ObservableCollection<WBSItem> filterWBSItems;
		private ObservableCollection<WBSItem> selectedFilterWBSItems;
		#endregion

		#region ctor

		public MeetingsViewModel()
			: base(new MeetingsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
		{
			// AddMeetingCommandCanExecute is a get-only property set here, so the edit right that
			// CanEdit and most CanExecute checks use is fixed for the life of this view model.
			AddMeetingCommandCanExecute = manager.CanEdit();
			canEditItems = manager.CanEditItems();
			canPrint = manager.CanPrint();

			// The CanExecute lambdas read their properties on each query, so enablement follows
			// the current selection and lock state.
			RefreshCommand = new ActionCommand(param => RefreshCommandExecute(), param => RefreshCommandCanExecute);
			AddMeetingCommand = new ActionCommand(param => AddMeetingCommandExecute(), param => AddMeetingCommandCanExecute);
			AddMeetingToTypeCommand = new ActionCommand(param => AddMeetingToTypeCommandExecute(), param => AddMeetingToTypeCommandCanExecute);
			AddMeetingFromLibraryCommand = new ActionCommand(param => AddMeetingFromLibraryCommandExecute(), param => AddMeetingFromLibraryCommandCanExecute);
			EditTreeItemCommand = new ActionCommand(param => EditTreeItemCommandExecute(), param => EditTreeItemCommandCanExecute);
			EditMeetingCommand = new ActionCommand(param => EditMeetingCommandExecute(), param => EditMeetingCommandCanExecute);
			ContinueMeetingCommand = new ActionCommand(param => ContinueMeetingCommandExecute(), param => ContinueMeetingCommandCanExecute);
			DeleteMeetingCommand = new ActionCommand(param => DeleteMeetingCommandExecute(), param => DeleteMeetingCommandCanExecute);
			AddMeetingItemCommand = new ActionCommand(param => AddMeetingItemCommandExecute(), param => AddMeetingItemCommandCanExecute);
			DeleteMeetingItemCommand = new ActionCommand(param => DeleteMeetingItemCommandExecute(), param => DeleteMeetingItemCommandCanExecute);
			EditMeetingItemCommand = new ActionCommand(param => EditMeetingItemCommandExecute(), param => EditMeetingItemCommandCanExecute);
			CopyMeetingItemCommand = new ActionCommand(param => CopyMeetingItemCommandExecute(), param => CopyMeetingItemCommandCanExecute);
			EditAttachmentsCommand = new ActionCommand(param => EditAttachmentsCommandExecute(), param => EditAttachmentsCommandCanExecute);
			AutoCreateTodoItemsCommand = new ActionCommand(param => AutoCreateTodoItemsCommandExecute(), param => AutoCreateTodoItemsCommandCanExecute);
			PrintCommand = new ActionCommand(param => PrintCommandExecute(), param => PrintCommandCanExecute);
		}
		#endregion

		#region CanEdit/Item

		/// <summary>
		/// Same value as the add-meeting right; the edit checks for type and topic nodes test it.
		/// </summary>
		public bool CanEdit
		{
			get
			{
				return AddMeetingCommandCanExecute;
			}
		}

		/// <summary>
		/// Needs both rights and a meeting that is not Locked; a type node or no selection gives no
		/// CurrentMeeting and so false.
		/// </summary>
		public bool CanEditItem
		{
			get
			{
				return CanEdit && canEditItems && CurrentMeeting != null && !CurrentMeeting.Locked;
			}
		}
		#endregion

		#region ShowFilterOptions

		/// <summary>
		/// Written by the Options toggle built in GetRibbonMainTabItems; a change is announced only
		/// when the value differs.
		/// </summary>
		public bool ShowFilterOptions
		{
			get
			{
				return showFilterOptions;
			}
			set
			{
				if(showFilterOptions != value)
				{
					showFilterOptions = value;

					OnPropertyChanged(nameof(ShowFilterOptions));
				}
			}
		}
		#endregion

		#region MeetingTree

		/// <summary>
		/// Built on the first read: each meeting type becomes an expanded node, its meetings follow
		/// in ascending Date order, and each meeting gets its topics in the order the controller
		/// returns them. IsBusy is raised only while the build runs.
		/// </summary>
		public ObservableCollection<MeetingModelBase> MeetingModels
		{
			get
			{
				if(meetingModels == null)
				{
					IsBusy = true;
					meetingModels = new ObservableCollection<MeetingModelBase>();
					foreach(var meetingType in manager.GetMeetingTypes())
					{
						var meetingTypeModel = new MeetingTypeModel(meetingType) { IsExpanded = true };
						meetingModels.Add(meetingTypeModel);
						foreach(var meeting in manager.GetMeetings(meetingType).OrderBy(x => x.Date))
						{
							var meetingModel = new MeetingModel(meeting);
							meetingTypeModel.SubItems.Add(meetingModel);
							foreach(var topic in manager.GetTopics(meeting))
							{
								var topicModel = new MeetingTopicModel(topic);
								meetingModel.SubItems.Add(topicModel);
							}
						}
					}
					IsBusy = false;
				}
				return meetingModels;
			}
		}

		/// <summary>
		/// True for a meeting or topic node whose meeting is not IsGeneral; false for type nodes
		/// and for no selection.
		/// </summary>
		public bool IsMeeting
		{
			get
			{
				return CurrentMeeting != null && !CurrentMeeting.IsGeneral;
			}
		}

		public MeetingModelBase CurrentMeetingModel
		{
			get
			{
				return currentMeetingModel;
			}
			set
			{
				// Only a real change runs the steps below: derived properties are announced, the
				// item list is dropped and announced so a bound grid reloads it, the node is
				// flagged selected to match the tree, and DoFilter applies filters. Whichever
				// reads MeetingItems first, the binding or DoFilter, triggers the reload, and the
				// nested DoFilter from the getter returns early if a pass is already running.
				if(currentMeetingModel != value)
				{
					currentMeetingModel = value;

					OnPropertyChanged(() => CurrentMeetingModel);
					OnPropertyChanged(() => CurrentMeeting);
					OnPropertyChanged(() => IsMeeting);

					meetingItems = null;
					OnPropertyChanged(() => MeetingItems);

					if(value != null)
						value.IsSelected = true;


					DoFilter();
				}
			}
		}

		public Meeting CurrentMeeting
		{
			get
			{
				// A meeting node gives its own meeting and a topic node gives the meeting of its
				// parent node; a type node or no selection gives null.
				switch(CurrentMeetingModel)
				{
					case MeetingModel _:
						return (CurrentMeetingModel as MeetingModel).Item;
					case MeetingTopicModel _:
						return (CurrentMeetingModel as MeetingTopicModel).ParentItem.Item;
				}
				return null;
			}
			set
			{
				// Looks up the node whose Item is this exact meeting object; when the meeting is
				// not in the tree the selection is left unchanged.
				var item = GetMeetingModel(value, MeetingModels);
				if(item != null)
				{
					CurrentMeetingModel = item;
				}
				CurrentTopic = null;
			}
		}

		/// <summary>
		/// Only a type node yields a type; meeting and topic nodes give null although they sit
		/// under a type.
		/// </summary>
		public MeetingType CurrentMeetingType
		{
			get
			{
				if(CurrentMeetingModel is MeetingTypeModel)
				{
					return (CurrentMeetingModel as MeetingTypeModel).Item;
				}
				return null;
			}
			set
			{
				var item = GetMeetingModel(value, MeetingModels);
				if(item != null)
				{
					CurrentMeetingModel = item;
				}
			}
		}

		/// <summary>
		/// Reads the type of the selected meeting first and falls back to the selected type node.
		/// The setter renames whichever applies in memory and does not save.
		/// </summary>
		public string MeetingTypeName
		{
			get
			{
				if(CurrentMeeting != null && CurrentMeeting.MeetingType != null)
				{
					return CurrentMeeting.MeetingType.Name;
				}
				return CurrentMeetingType?.Name;
			}
			set
			{
				if(CurrentMeeting != null && CurrentMeeting.MeetingType != null && CurrentMeeting.MeetingType.Name != value)
				{
					CurrentMeeting.MeetingType.Name = value;
					OnPropertyChanged(() => MeetingTypeName);
				}

				if(CurrentMeetingType != null && CurrentMeetingType.Name != value)
				{
					CurrentMeetingType.Name = value;
					OnPropertyChanged(() => MeetingTypeName);
				}
			}
		}

		/// <summary>
		/// Non-null only for a topic node; Filter and MeetingItems use it to narrow items to that
		/// topic.
		/// </summary>
		public Topic CurrentTopic
		{
			get
			{
				if(CurrentMeetingModel is MeetingTopicModel)
				{
					return (CurrentMeetingModel as MeetingTopicModel).Item;
				}
				return null;
			}
			set
			{
				var item = GetMeetingModel(value, MeetingModels);
				if(item != null)
				{
					CurrentMeetingModel = item;
				}
			}
		}
		#endregion

		#region MeetingItemList

		/// <summary>
		/// Moves the current item to another topic in memory; does nothing when no item is selected
		/// or the topic is the same.
		/// </summary>
		public Topic CurrentItemTopic
		{
			get
			{
				return CurrentMeetingItem?.Topic;
			}
			set
			{
				if(CurrentMeetingItem != null && CurrentMeetingItem.Topic != value)
				{
					CurrentMeetingItem.Topic = value;
					OnPropertyChanged(() => CurrentItemTopic);
				}
			}
		}

		public ObservableCollection<MeetingItemBase> MeetingItems
		{
			get
			{
				if(meetingItems == null)
				{
					// Chooses the source by selection: with nothing resolved, all items; with a
					// type node, the items of that type; with a meeting node, that meeting's
					// items; with a topic node, the meeting's items narrowed by CurrentTopic,
					// which is null for a meeting node.
					if(CurrentMeeting == null && CurrentMeetingType == null)
					{
						meetingItems = new ObservableCollection<MeetingItemBase>(manager.GetMeetingItems());
					}
					else if(CurrentMeeting == null)
					{
						meetingItems = new ObservableCollection<MeetingItemBase>(manager.GetMeetingItems(CurrentMeetingType));
					}
					else
					{
						meetingItems = new ObservableCollection<MeetingItemBase>(manager.GetMeetingItems(CurrentMeeting, CurrentTopic));
					}

					// When reached from DoFilter this nested call returns at its suspendFilter
					// check; when reached from a binding it applies filter, sort and grouping to
					// the fresh list.
					DoFilter();
				}
				return meetingItems;
			}
		}

		/// <summary>
		/// Created once and never replaced, so code holding the collection always sees later
		/// changes.
		/// </summary>
		public ObservableCollection<MeetingItemBase> SelectedMeetingItems
		{
			get
			{
				if(selectedMeetingItems == null)
				{
					selectedMeetingItems = new ObservableCollection<MeetingItemBase>();
				}

				return selectedMeetingItems;
			}
		}

		public MeetingItemBase CurrentMeetingItem
		{
			get
			{
				return currentMeetingItem;
			}
			set
			{
				if(currentMeetingItem != value)
				{
					currentMeetingItem = value;

					// History is computed from CurrentMeetingItem, so it is announced together
					// with it.
					OnPropertyChanged(() => CurrentMeetingItem);
					OnPropertyChanged(() => History);
				}
			}
		}

		/// <summary>
		/// Queried from the controller on every read with no caching; null when no item is
		/// selected.
		/// </summary>
		public List<MeetingHistoryItem> History
		{
			get
			{
				MeetingItemBase meetingItem = CurrentMeetingItem;
				if(meetingItem == null)
				{
					return null;
				}

				return manager.GetMeetingHistory(meetingItem);
			}
		}
		#endregion

		#region Module

		/// <summary>
		/// Tells the base class and the reports dialog opened by PrintCommandExecute which module
		/// this screen is.
		/// </summary>
		public override ModuleType Module
		{
			get
			{
				return ModuleType.Meetings;
			}
		}
		#endregion

		#region RefreshCommand

		public ICommand RefreshCommand
		{
			get;
		}

		/// <summary>
		/// Order matters: filters are cleared against the current data, the controller is replaced,
		/// then the backing fields are reset directly so the CurrentMeetingModel setter does not
		/// run its reload and DoFilter on old data. The notifications make bindings read
		/// MeetingModels and MeetingItems again, which rebuilds the tree and loads all items
		/// because no node is selected, and DoFilter then filters the new list.
		/// </summary>
		void RefreshCommandExecute()
		{
			RemoveFilters();
			SetManager(new MeetingsController(CurrentProjectID, UserSession.Instance.UserName));

			meetingModels = null;
			currentMeetingModel = null;

			meetingItems = null;
			currentMeetingItem = null;

			OnPropertyChanged(() => MeetingModels);
			OnPropertyChanged(() => MeetingItems);

			DoFilter();
		}

		bool RefreshCommandCanExecute
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region AddMeetingCommand

		public ICommand AddMeetingCommand
		{
			get;
		}

		/// <summary>
		/// Creates a new meeting type named from the resource string plus its first meeting, saves,
		/// and opens the meeting dialog. Confirming saves the dialog's changes, refreshes the
		/// meeting in this controller and rebuilds the type's branch; cancelling deletes the
		/// meeting and, when DeleteMeetingType reports success, the type node as well. Both paths
		/// end with a save and SetFilters.
		/// </summary>
		void AddMeetingCommandExecute()
		{
			var meetingType = manager.AddMeetingType(ResX.Meetings);
			var meetingTypeModel = new MeetingTypeModel(meetingType);
			MeetingModels.Add(meetingTypeModel);

			var meeting = manager.AddMeeting(meetingType);
			var meetingModel = new MeetingModel(meeting);
			meetingTypeModel.SubItems.Add(meetingModel);
			CurrentMeeting = meeting;

			// The dialog's view model gets only the meeting ID, so the new meeting is saved before
			// it opens.
			manager.SaveChanges();

			var viewModel = new MeetingViewModel(CurrentMeeting.ID);
			var result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
			if(result == true)
			{
				viewModel.SaveChanges();

				manager.RefreshMeeting(meeting);
				// RefreshMeetingTypes replaces the branch's node objects, so the meeting is
				// selected again afterwards to point CurrentMeetingModel at its new node before
				// expanding it.
				var meetingTypeModelTemp = meetingModel.ParentItem;
				RefreshMeetingTypes(meetingTypeModelTemp);

				CurrentMeeting = meeting;
				CurrentMeetingModel.IsExpanded = true;
			}
			else
			{
				manager.DeleteMeeting(meeting);
 
				if(manager.DeleteMeetingType(meetingType))
				{
					MeetingModels.Remove(meetingTypeModel);
				}
			}

			manager.SaveChanges();
			SetFilters();
		}

		bool AddMeetingCommandCanExecute { get; }
		#endregion

		#region AddMeetingToTypeCommand

		public ICommand AddMeetingToTypeCommand
		{
			get;
		}

		/// <summary>
		/// Same flow as AddMeetingCommandExecute but adds the meeting to the selected type;
		/// cancelling removes only the meeting and its node, and the type stays.
		/// </summary>
		void AddMeetingToTypeCommandExecute()
		{
			// Repeats the CanExecute check, so a call without a selected type node does nothing.
			if(CurrentMeetingModel != null && CurrentMeetingModel is MeetingTypeModel)
			{
				var meetingTypeModel = CurrentMeetingModel as MeetingTypeModel;

				var meetingType = meetingTypeModel.Item;
				var meeting = manager.AddMeeting(meetingType);
				var meetingModel = new MeetingModel(meeting);
				meetingTypeModel.SubItems.Add(meetingModel);
				CurrentMeeting = meeting;

				manager.SaveChanges();

				var viewModel = new MeetingViewModel(CurrentMeeting.ID);
				var result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
				if(result == true)
				{
					viewModel.SaveChanges();

					manager.RefreshMeeting(meeting);
					var meetingTypeModelTemp = meetingModel.ParentItem;
					RefreshMeetingTypes(meetingTypeModelTemp);

					CurrentMeeting = meeting;
					CurrentMeetingModel.IsExpanded = true;
				}
				else
				{
					var typeModel = meetingModel.ParentItem;
					manager.DeleteMeeting(meeting);
					typeModel.SubItems.Remove(meetingModel);
				}

				manager.SaveChanges();
				SetFilters();
			}
		}

		bool AddMeetingToTypeCommandCanExecute
		{
			get
			{
				return AddMeetingCommandCanExecute && CurrentMeetingType != null;
			}
		}
		#endregion

		#region AddMeetingFromLibraryCommand

		public ICommand AddMeetingFromLibraryCommand
		{
			get;
		}

		/// <summary>
		/// Lets the user pick a template, creates a type from it and opens the dialog for the
		/// type's first meeting. Cancelling hands the whole type to DeleteMeetingType and drops its
		/// node only when that returns true.
		/// </summary>
		void AddMeetingFromLibraryCommandExecute()
		{
			var viewModel = new SelectTemplateViewModel(manager.GetTemplates());
			var result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
			if(result == true && viewModel.SelectedTemplate != null)
			{
				var meetingType = manager.AddMeetingTypeFromTemplate(viewModel.SelectedTemplate);
				var meetingTypeModel = new MeetingTypeModel(meetingType);
				MeetingModels.Add(meetingTypeModel);

				// A template that yields no meeting leaves the new type node in the tree with no
				// save and no SetFilters here.
				var meeting = meetingType.Meetings.FirstOrDefault();
				if(meeting != null)
				{
					var meetingModel = new MeetingModel(meeting);
					meetingTypeModel.SubItems.Add(meetingModel);
					CurrentMeeting = meeting;

					manager.SaveChanges();

					// The using block disposes the dialog view model after the save and filter
					// refresh.
					using(var viewModelMeeting = new MeetingViewModel(CurrentMeeting.ID))
					{
						result = ViewFactory.Instance.CreateView(viewModelMeeting, true).ShowDialog();
						if(result == true)
						{
							viewModelMeeting.SaveChanges();

							manager.RefreshMeeting(meeting);
							var meetingTypeModelTemp = meetingModel.ParentItem;
							RefreshMeetingTypes(meetingTypeModelTemp);

							CurrentMeeting = meeting;
							CurrentMeetingModel.IsExpanded = true;
						}
						else
						{
							var definitelyDelete = manager.DeleteMeetingType(meetingType);
							if(definitelyDelete)
							{
								MeetingModels.Remove(meetingTypeModel);
							}
						}
						manager.SaveChanges();
						SetFilters();
					}
				}
			}
		}

		bool AddMeetingFromLibraryCommandCanExecute
		{
			get
			{
				return AddMeetingCommandCanExecute;
			}
		}
		#endregion

		#region EditTreeItemCommand

		public ICommand EditTreeItemCommand
		{
			get;
		}

		/// <summary>
		/// Meeting nodes open the full meeting dialog; type and topic nodes get a single text
		/// prompt prefilled with the current name, and a confirmed entry renames the object and
		/// saves.
		/// </summary>
		void EditTreeItemCommandExecute()
		{
			switch(CurrentMeetingModel)
			{
				case MeetingModel _:
				EditMeetingCommandExecute();
				break;

				case MeetingTypeModel typeModel:
				var meetingType = typeModel.Item;
				var viewModelType = new GetTextViewModel(ResX.PleaseEnterMeetingTypeName, ResX.MeetingType, meetingType.Name);
				var result = ViewFactory.Instance.CreateView(viewModelType, true).ShowDialog();
				if(result == true)
				{
					meetingType.Name = viewModelType.Text;
					SaveChanges();
				}
				break;

				case MeetingTopicModel topicModel:
				var topic = topicModel.Item;
				var viewModelTopic = new GetTextViewModel(ResX.PleaseEnterTopicName, ResX.Topic, topic.Name);
				result = ViewFactory.Instance.CreateView(viewModelTopic, true).ShowDialog();
				if(result == true)
				{
					topic.Name = viewModelTopic.Text;
					SaveChanges();
				}
				break;
			}
		}

		bool EditTreeItemCommandCanExecute
		{
			get
			{
				if(CurrentMeetingModel != null)
				{
					// Type, topic and meeting nodes can only be edited with the edit right.
					if((CurrentMeetingModel is MeetingModel && EditMeetingCommandCanExecute)
						|| (CurrentMeetingModel is MeetingTopicModel && CanEdit)
						|| (CurrentMeetingModel is MeetingTypeModel && CanEdit))
					{
						return true;
					}
				}
				return false;
			}
		}
		#endregion

		#region EditMeetingCommand

		public ICommand EditMeetingCommand
		{
			get;
		}

		/// <summary>
		/// Requires a selected meeting, which EditMeetingCommandCanExecute ensures. After
		/// confirmation the branch is rebuilt only when the selected node is a meeting node; for a
		/// topic node only the meeting itself is refreshed.
		/// </summary>
		void EditMeetingCommandExecute()
		{
			var viewModel = new MeetingViewModel(CurrentMeeting.ID);
			var result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
			if(result == true)
			{
				viewModel.SaveChanges();

				manager.RefreshMeeting(CurrentMeeting);

				var model = CurrentMeetingModel as MeetingModel;
				if(model != null)
				{
					var meetingTypeModelTemp = model.ParentItem;
					RefreshMeetingTypes(meetingTypeModelTemp);
				}
				CurrentMeetingModel.IsExpanded = true;
			}
		}

		/// <summary>
		/// Clears the branch and rebuilds it with the same ordering as MeetingModels: meetings by
		/// ascending Date, each with its topics. The old node objects leave the tree, so callers
		/// that need a node afterwards look it up again through GetMeetingModel.
		/// </summary>
		void RefreshMeetingTypes(MeetingTypeModel meetingTypeModel)
		{
			meetingTypeModel.SubItems.Clear();
			foreach(var meeting in manager.GetMeetings(meetingTypeModel.Item).OrderBy(x => x.Date))
			{
				var meetingModel = new MeetingModel(meeting);
				meetingTypeModel.SubItems.Add(meetingModel);
				foreach(var topic in manager.GetTopics(meeting))
				{
					var topicModel = new MeetingTopicModel(topic);
					meetingModel.SubItems.Add(topicModel);
				}
			}
		}

		bool EditMeetingCommandCanExecute
		{
			get
			{
				return AddMeetingCommandCanExecute && CurrentMeeting != null;
			}
		}
		#endregion

		#region ContinueMeetingCommand

		public ICommand ContinueMeetingCommand
		{
			get;
		}

		/// <summary>
		/// Loads the meeting's details before the options dialog. On confirmation, pending changes
		/// are saved, the controller creates the follow-up meeting with the chosen copy options,
		/// and a node built from the new meeting's Topics is appended at the end of the type's
		/// branch rather than placed by Date.
		/// </summary>
		void ContinueMeetingCommandExecute()
		{
			manager.LoadMeetingDetails(CurrentMeeting);

			var viewModel = new ContinueMeetingOptionsViewModel();
			var result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
			if(result == true)
			{
				manager.SaveChanges();

				var newMeeting = manager.ContinueMeeting(CurrentMeeting, viewModel.CopyFinishedItems, viewModel.CopyAttendees);

				manager.SaveChanges();

				// GetMeetingModel finds the meeting node even when a topic node is selected, so
				// ParentItem gives the type node in both cases.
				var meetingModel = GetMeetingModel(CurrentMeeting, MeetingModels) as MeetingModel;
				var meetingTypeModel = meetingModel.ParentItem;

				manager.SaveChanges();

				var meetingModelNew = new MeetingModel(newMeeting);
				meetingTypeModel.SubItems.Add(meetingModelNew);
				foreach(var tempTopic in newMeeting.Topics)
				{
					var topicModel = new MeetingTopicModel(tempTopic);
					meetingModelNew.SubItems.Add(topicModel);
				}

				// Selection is requested through the node's flag; the CurrentMeetingModel setter
				// is not called here.
				meetingModelNew.IsSelected = true;
			}
		}

		/// <summary>
		/// Meetings of a general type and locked meetings cannot be continued.
		/// </summary>
		bool ContinueMeetingCommandCanExecute
		{
			get
			{
				return AddMeetingCommandCanExecute && CurrentMeeting != null && !CurrentMeeting.Locked && CurrentMeeting.MeetingType != null && !CurrentMeeting.MeetingType.IsGeneral;
			}
		}
		#endregion

		#region DeleteMeetingCommand

		public ICommand DeleteMeetingCommand
		{
			get;
		}

		/// <summary>
		/// The meeting and its type are kept in locals before any deletion so they stay fixed for
		/// the steps below. After the meeting is deleted and saved its node is removed; a
		/// non-general type with no meetings left is then offered to DeleteMeetingType, and its
		/// node goes only when that returns true. Example: deleting the only meeting of an ordinary
		/// type removes both nodes.
		/// </summary>
		void DeleteMeetingCommandExecute()
		{
			var currentMeeting = CurrentMeeting;
			var currentMeetingType = currentMeeting.MeetingType;
			var messageResult = UserNotificationService.Instance.Notify(ResX.MessageDeleteMeetingQuestion, MessageType.Question, false);
			if(messageResult == true)
			{
				var model = GetMeetingModel(currentMeeting, MeetingModels);
				// The node is found by meeting reference, and its ParentItem is the type node that
				// holds it.
				var meetingType = (model as MeetingModel).ParentItem;

				manager.DeleteMeeting(currentMeeting);
				manager.SaveChanges();

				meetingType.SubItems.Remove(model as MeetingModel);

				// Then try to delete Type
				if(!currentMeetingType.IsGeneral && currentMeetingType.Meetings.Count == 0)
				{
					if(manager.DeleteMeetingType(currentMeetingType))
					{
						manager.SaveChanges();

						model = GetMeetingModel(currentMeetingType, MeetingModels);
						MeetingModels.Remove(model);

						SetFilters();
					}
				}
			}
		}

		bool DeleteMeetingCommandCanExecute
		{
			get
			{
				return AddMeetingCommandCanExecute && CurrentMeeting != null && !CurrentMeeting.Locked;
			}
		}
		#endregion

		#region AddMeetingItemCommand

		public ICommand AddMeetingItemCommand
		{
			get;
		}

		/// <summary>
		/// Picks the starting topic for the new item: the selected topic node, else the topic of
		/// the selected item, else the meeting's topic with the lowest Sort. Example: topics with
		/// Sort 2 and 1 give the one with Sort 1; a meeting without topics gives null.
		/// </summary>
		void AddMeetingItemCommandExecute()
		{
			int? topicId = null;
			if(CurrentTopic != null)
			{
				topicId = CurrentTopic.ID;
			}
			else if(CurrentMeetingItem != null)
			{
				topicId = CurrentMeetingItem.TopicID;
			}
			else if(CurrentMeeting.Topics.Count > 0)
			{
				var topic = CurrentMeeting.Topics.OrderBy(x => x.Sort).FirstOrDefault();
				if(topic != null)
				{
					topicId = topic.ID;
				}
			}

			var viewModel = new MeetingItemViewModel(CurrentMeeting.ID, topicId);
			// The finally block disposes the dialog view model even when showing or saving throws.
			try
			{
				var result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
				if(result == true)
				{
					viewModel.SaveChanges();

					// The saved item is fetched again by ID through this screen's controller, so
					// the list holds that controller's object rather than the dialog's.
					var item = manager.GetMeetingItem(viewModel.CurrentMeetingItem.ID);
					if(item != null)
					{
						MeetingItems.Add(item);
						OnPropertyChanged(() => MeetingItems);

						// SetFilters adds the new item's people, companies and WBS item to choice
						// lists that have no selection.
						SetFilters();

						CurrentMeetingItem = item;
					}
				}
			}
			finally
			{
				viewModel?.Dispose();
			}
		}

		bool AddMeetingItemCommandCanExecute
		{
			get
			{
				return canEditItems && CurrentMeeting != null && !CurrentMeeting.Locked;
			}
		}
		#endregion

		#region DeleteMeetingItemCommand

		public ICommand DeleteMeetingItemCommand
		{
			get;
		}

		/// <summary>
		/// Each selected item is deleted and saved one at a time; the selection is copied first so
		/// the loop does not depend on SelectedMeetingItems changing while rows are removed.
		/// </summary>
		void DeleteMeetingItemCommandExecute()
		{
			var messageResult = UserNotificationService.Instance.Notify(ResX.MessageDeleteMeetingItemsQuestion, MessageType.Question, false);
			if(messageResult == true)
			{
				foreach(var meetingItem in SelectedMeetingItems.ToList())
				{
					manager.DeleteMeetingItem(meetingItem);
					manager.SaveChanges();

					MeetingItems.Remove(meetingItem);
				}
			}
		}

		bool DeleteMeetingItemCommandCanExecute
		{
			get
			{
				return canEditItems && CurrentMeeting != null && !CurrentMeeting.Locked && SelectedMeetingItems.Count > 0;
			}
		}
		#endregion

		#region EditMeetingItemCommand

		public ICommand EditMeetingItemCommand
		{
			get;
		}

		/// <summary>
		/// The dialog receives the current item's ID and the IDs of all visible rows in display
		/// order. After confirmation only those listed items are refreshed from the controller,
		/// then the view is refreshed to reapply filter, sort and grouping, and the choice lists
		/// are rebuilt.
		/// </summary>
		void EditMeetingItemCommandExecute()
		{
			var items = MeetingItems.GetView().Cast<MeetingItemBase>().ToList();
			var viewModel = new MeetingItemViewModel(CurrentMeetingItem.ID, items.ConvertAll(x => x.ID));
			var result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
			if(result == true)
			{
				viewModel.SaveChanges();

				// just refresh the listed items. Other may also have been changed but user can refresh.
				foreach(var item in items)
				{
					manager.RefreshMeetingItem(item);
				}
				MeetingItems.GetView().Refresh();

				SetFilters();
			}
		}

		bool EditMeetingItemCommandCanExecute
		{
			get
			{
				return canEditItems && CurrentMeetingItem != null;
			}
		}
		#endregion

		#region CopyMeetingItemCommand

		public ICommand CopyMeetingItemCommand
		{
			get;
		}

		void CopyMeetingItemCommandExecute()
		{
			// Remove current Meeting, ther would be no meeting items to copy
			var meetings = manager.GetMeetings(CurrentMeeting.MeetingType);
			meetings.Remove(CurrentMeeting);

			// Offers items from the other meetings of the same type; the chosen item is copied
			// into the current meeting, saved, added to the list and selected.
			var viewModel = new SelectMeetingItemViewModel(meetings);
			var result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
			if(result == true && viewModel.SelectedMeetingItem != null)
			{
				var copyMeetingItem = viewModel.SelectedMeetingItem;

				var meetingItem = manager.CopyMeetingItem(copyMeetingItem, CurrentMeeting);
				SaveChanges();

				MeetingItems.Add(meetingItem);
				OnPropertyChanged(() => MeetingItems);

				SetFilters();

				CurrentMeetingItem = meetingItem;
			}
		}

		bool CopyMeetingItemCommandCanExecute
		{
			get
			{
				return canEditItems && CurrentMeeting != null && !CurrentMeeting.Locked;
			}
		}
		#endregion

		#region EditAttachmentsCommand

		public ICommand EditAttachmentsCommand
		{
			get;
		}

		/// <summary>
		/// The attachments view model works on this screen's controller, and its changes are saved
		/// after the dialog closes whatever the dialog result.
		/// </summary>
		void EditAttachmentsCommandExecute()
		{
			using(var viewModel = new AttachmentsViewModel<Meeting, MeetingAttachment>(CurrentMeeting, manager))
			{
				ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
				viewModel.SaveChanges();
			}
		}

		bool EditAttachmentsCommandCanExecute
		{
			get
			{
				return CanEditItem && CurrentMeeting != null;
			}
		}
		#endregion

		#region AutoCreateTodoItemsCommand

		public ICommand AutoCreateTodoItemsCommand
		{
			get;
		}

		void AutoCreateTodoItemsCommandExecute()
		{
			var messageResult = UserNotificationService.Instance.Notify(ResX.MessageCreateTodoItemsQuestion, MessageType.Question, false);
			if(messageResult == true)
			{
				manager.SaveChanges();
				var result = manager.AutoCreateTodoItems(CurrentMeeting);
				manager.SaveChanges();

				UserNotificationService.Instance.Notify(string.Format(ResX.MessageCreateTodoItemsInfo, result), MessageType.Info, false);
			}
		}

		bool AutoCreateTodoItemsCommandCanExecute
		{
			get
			{
				return CanEditItem && CurrentMeeting != null;
			}
		}
		#endregion

		#region Filter

		/// <summary>
		/// Text changes go through RequestFilter, while changes to the Selected lists call DoFilter
		/// straight away.
		/// </summary>
		public string TextFilter
		{
			get
			{
				return textFilter;
			}
			set
			{
				if(textFilter != value)
				{
					textFilter = value;
					OnPropertyChanged(() => TextFilter);

					RequestFilter();
				}
			}
		}

		public ObservableCollection<Employee> FilterCreatedBy
		{
			get
			{
				if(filterCreatedBy == null)
				{
					filterCreatedBy = new ObservableCollection<Employee>();
					// A SortDescription with no property name sorts the view by the items
					// themselves, so choices are ordered independently of the order SetFilters
					// adds them.
					filterCreatedBy.GetView().SortDescriptions.Add(new SortDescription());
				}
				return filterCreatedBy;
			}
		}

		public ObservableCollection<Employee> SelectedFilterCreatedBy
		{
			get
			{
				if(selectedFilterCreatedBy == null)
				{
					selectedFilterCreatedBy = new ObservableCollection<Employee>();
					// The handler is attached once, when the list is created; every add, remove or
					// clear then runs DoFilter, which does a full pass unless suspendFilter is
					// set.
					selectedFilterCreatedBy.CollectionChanged += SelectedFilter_CollectionChanged;
				}
				return selectedFilterCreatedBy;
			}
		}

		public ObservableCollection<Company> FilterCompanies
		{
			get
			{
				if(filterCompanies == null)
				{
					filterCompanies = new ObservableCollection<Company>();
					filterCompanies.GetView().SortDescriptions.Add(new SortDescription());
				}
				return filterCompanies;
			}
		}

		public ObservableCollection<Company> SelectedFilterCompanies
		{
			get
			{
				if(selectedFilterCompanies == null)
				{
					selectedFilterCompanies = new ObservableCollection<Company>();
					selectedFilterCompanies.CollectionChanged += SelectedFilter_CollectionChanged;
				}
				return selectedFilterCompanies;
			}
		}

		public ObservableCollection<Employee> FilterResponsibles
		{
			get
			{
				if(filterResponsibles == null)
				{
					filterResponsibles = new ObservableCollection<Employee>();
					filterResponsibles.GetView().SortDescriptions.Add(new SortDescription());
				}
				return filterResponsibles;
			}
		}

		public ObservableCollection<Employee> SelectedFilterResponsibles
		{
			get
			{
				if(selectedFilterResponsibles == null)
				{
					selectedFilterResponsibles = new ObservableCollection<Employee>();
					selectedFilterResponsibles.CollectionChanged += SelectedFilter_CollectionChanged;
				}
				return selectedFilterResponsibles;
			}
		}

		public ObservableCollection<TodoDateFilter> FilterDates
		{
			get
			{
				if(filterDates == null)
				{
					filterDates = new ObservableCollection<TodoDateFilter>();
					foreach(var value in Enum.GetValues(typeof(TodoDateFilter)))
					{
						filterDates.Add((TodoDateFilter)value);
					}
					filterDates.GetView().SortDescriptions.Add(new SortDescription());
				}
				return filterDates;
			}
		}

		public ObservableCollection<TodoDateFilter> SelectedFilterDates
		{
			get
			{
				if(selectedFilterDates == null)
				{
					selectedFilterDates = new ObservableCollection<TodoDateFilter>();
					selectedFilterDates.CollectionChanged += SelectedFilter_CollectionChanged;
				}
				return selectedFilterDates;
			}
		}

		public ObservableCollection<WBSItem> FilterWBSItems
		{
			get
			{
				if(filterWBSItems == null)
				{
					filterWBSItems = new ObservableCollection<WBSItem>();
					filterWBSItems.GetView().SortDescriptions.Add(new SortDescription());
				}
				return filterWBSItems;
			}
		}

		public ObservableCollection<WBSItem> SelectedFilterWBSItems
		{
			get
			{
				if(selectedFilterWBSItems == null)
				{
					selectedFilterWBSItems = new ObservableCollection<WBSItem>();
					selectedFilterWBSItems.CollectionChanged += SelectedFilter_CollectionChanged;
				}
				return selectedFilterWBSItems;
			}
		}

		/// <summary>
		/// Any change to a Selected filter list refilters at once.
		/// </summary>
		void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			DoFilter();
		}

		/// <summary>
		/// Rebuilds the choice lists from rows the filter leaves visible, but leaves alone any list
		/// that already has a selection so the current picks stay offered. Example: with one
		/// company picked, the company list is kept while responsibles, creators and WBS items are
		/// gathered only from rows of that company. Date choices are fixed and not touched.
		/// </summary>
		public override void SetFilters()
		{
			suspendFilter = true;

			// Reading each Selected property here also creates its backing field, which the loop
			// below uses directly.
			if(SelectedFilterCompanies.Count == 0)
			{
				FilterCompanies.Clear();
			}
			if(SelectedFilterResponsibles.Count == 0)
			{
				FilterResponsibles.Clear();
			}
			if(SelectedFilterCreatedBy.Count == 0)
			{
				FilterCreatedBy.Clear();
			}
			if(SelectedFilterWBSItems.Count == 0)
			{
				FilterWBSItems.Clear();
			}

			// The view rather than the collection is read so that only rows passing Filter supply
			// choices.
			var meetingItemsView = MeetingItems.GetView();
			if(meetingItemsView != null && meetingItemsView.Count > 0)
			{
				foreach(var item in meetingItemsView.Cast<MeetingItemBase>().ToList())
				{
					foreach(var responsible in item.Responsibles)
					{
						if(selectedFilterResponsibles.Count == 0 && !FilterResponsibles.Contains(responsible))
						{
							FilterResponsibles.Add(responsible);
						}
						// Companies are gathered through the item's responsibles, skipping
						// responsibles without a company; Contains keeps each choice from being
						// added twice.
						if(selectedFilterCompanies.Count == 0 && responsible.Company != null && !FilterCompanies.Contains(responsible.Company))
						{
							FilterCompanies.Add(responsible.Company);
						}
					}

					if(selectedFilterCreatedBy.Count == 0 && !FilterCreatedBy.Contains(item.InitiatedBy))
					{
						FilterCreatedBy.Add(item.InitiatedBy);
					}

					if(SelectedFilterWBSItems.Count == 0 && item.WBSItem != null && !FilterWBSItems.Contains(item.WBSItem))
					{
						FilterWBSItems.Add(item.WBSItem);
					}
				}
			}

			suspendFilter = false;
		}

		/// <summary>
		/// Clears every pick and the text with suspendFilter set, so the clears do not each run a
		/// full filter pass, then filters once.
		/// </summary>
		public override void RemoveFilters()
		{
			suspendFilter = true;

			selectedFilterCompanies.Clear();
			selectedFilterResponsibles.Clear();
			selectedFilterCreatedBy.Clear();
			selectedFilterDates.Clear();
			SelectedFilterWBSItems.Clear();

			TextFilter = null;

			suspendFilter = false;

			DoFilter();
		}

		/// <summary>
		/// base.DoFilter runs on every call, even suspended ones. The flag is raised during the
		/// pass so the nested call from the MeetingItems getter returns early.
		/// </summary>
		protected override void DoFilter()
		{
			base.DoFilter();

			if(suspendFilter)
			{
				return;
			}

			suspendFilter = true;
			var meetingItemsView = MeetingItems.GetView();
			if(meetingItemsView != null)
			{
				meetingItemsView.Filter = Filter;

				// Topic.Sort is removed wherever it is and put back as the first sort key, while
				// Structure is added as the last key only when missing. Example: keys Headline
				// alone become Topic.Sort, Headline, Structure; a second pass leaves that
				// unchanged.
				if(meetingItemsView.SortDescriptions.Any(x => x.PropertyName == "Topic.Sort"))
				{
					meetingItemsView.SortDescriptions.RemoveAt(meetingItemsView.SortDescriptions.IndexOf(meetingItemsView.SortDescriptions.First(x => x.PropertyName == "Topic.Sort")));
				}
				meetingItemsView.SortDescriptions.Insert(0, new SortDescription("Topic.Sort", ListSortDirection.Ascending));
				if(!meetingItemsView.SortDescriptions.Any(x => x.PropertyName == "Structure"))
				{
					meetingItemsView.SortDescriptions.Add(new SortDescription("Structure", ListSortDirection.Ascending));
				}

				// Grouping is cleared first so repeated passes keep a single Topic grouping.
				meetingItemsView.GroupDescriptions.Clear();
				meetingItemsView.GroupDescriptions.Add(new PropertyGroupDescription("Topic"));

				OnPropertyChanged(() => MeetingItems);
			}
			// Visible rows may have changed, so the grid selection and current item are reset, and
			// SetFilters then rebuilds the choice lists from the rows now shown.
			suspendFilter = false;
			SelectedMeetingItems.Clear();
			CurrentMeetingItem = null;

			SetFilters();
		}

		/// <summary>
		/// Keeps a row only when it passes every active check; each check returns false as soon as
		/// it fails, and an empty selection list imposes no condition.
		/// </summary>
		bool Filter(object obj)
		{
			string text = null;
			// The filter text is lowercased before CompareText; null or whitespace-only text skips
			// the text check, and a row passes it if Description or Headline matches.
			if(textFilter != null)
			{
				text = textFilter.ToLower();
			}

			if(!(obj is MeetingItemBase))
			{
				return false;
			}

			var item = obj as MeetingItemBase;

			if(!string.IsNullOrWhiteSpace(text) && !CompareText(item.Description, text) && !CompareText(item.Headline, text))
			{
				return false;
			}

			// Topic and meeting are compared by reference, so a topic node shows only its own
			// topic's rows and a meeting or topic node only rows of that meeting.
			if(CurrentTopic != null && CurrentTopic != item.Topic)
			{
				return false;
			}

			// Once any WBS item is picked, rows without a WBS item are hidden.
			if(SelectedFilterWBSItems.Count > 0 && !SelectedFilterWBSItems.Contains(item.WBSItem))
			{
				return false;
			}

			if(CurrentMeeting != null && CurrentMeeting != item.Topic.Meeting)
			{
				return false;
			}

			// Date options combine with AND, so selecting Finished and Pending together hides every
			// item.
			if(SelectedFilterDates.Contains(TodoDateFilter.Pending) && item.IsDone)
			{
				return false;
			}

			if(SelectedFilterDates.Contains(TodoDateFilter.Finished) && !item.IsDone)
			{
				return false;
			}

			// Date options only hide open items that have a DueInDays value. With DueInDays 10,
			// DueIn1Month keeps the item while DueIn1Week and Overdur hide it. With DueInDays
			// -2, the item passes all three. Done items and items without DueInDays always pass
			// these three checks.
			if(SelectedFilterDates.Contains(TodoDateFilter.DueIn1Month) && item.DueInDays != null && !item.IsDone && item.DueInDays > 30)
			{
				return false;
			}

			if(SelectedFilterDates.Contains(TodoDateFilter.DueIn1Week) && item.DueInDays != null && !item.IsDone && item.DueInDays > 7)
			{
				return false;
			}

			if(SelectedFilterDates.Contains(TodoDateFilter.Overdur) && item.DueInDays != null && !item.IsDone && item.DueInDays > 0)
			{
				return false;
			}

			if(SelectedFilterCreatedBy.Count > 0 && !SelectedFilterCreatedBy.Contains(item.InitiatedBy))
			{
				return false;
			}

			// One matching responsible is enough, and companies are matched through each
			// responsible's Company. Example: responsibles A of company X and B of company Y pass
			// a pick of Y; rows with no responsibles fail whenever responsibles or companies are
			// picked.
			var isCompanyFilter = false;
			var isResponsibleFilter = false;
			foreach(var responsible in item.Responsibles)
			{
				if(SelectedFilterResponsibles.Contains(responsible))
				{
					isResponsibleFilter = true;
				}

				if(SelectedFilterCompanies.Contains(responsible.Company))
				{
					isCompanyFilter = true;
				}
			}

			if(SelectedFilterResponsibles.Count > 0 && !isResponsibleFilter)
			{
				return false;
			}

			if(SelectedFilterCompanies.Count > 0 && !isCompanyFilter)
			{
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Maps a column type to a grid column bound to the matching MeetingItemBase property; the
		/// three date columns format through DateConverter and centre their text, the updated-on
		/// column binds Date, and any other column type returns null.
		/// </summary>
		protected override DataGridBoundColumn GetColumn(ColumnType columnType)
		{
			DataGridBoundColumn column = null;
			switch(columnType)
			{
				case ColumnType.ID:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.ID)) };
				break;

				case ColumnType.MeetingItemStructure:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.Structure)) };
				break;

				case ColumnType.MeetingItemTopic:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.Topic)) };
				break;

				case ColumnType.MeetingItemWBSItem:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.WBSItem)) };
				break;

				case ColumnType.MeetingItemHeadline:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.Headline)) };
				break;

				case ColumnType.MeetingItemTodoUntil:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.TodoUntil)) { Converter = new DateConverter() }, ElementStyle = new Style(typeof(TextBlock)) };
				column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
				break;

				case ColumnType.MeetingItemIsDone:
				column = new DataGridCheckBoxColumnEx { Binding = new Binding(nameof(MeetingItemBase.IsDone)) };
				break;

				case ColumnType.MeetingItemDoneOn:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.DoneOn)) { Converter = new DateConverter() }, ElementStyle = new Style(typeof(TextBlock)) };
				column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
				break;

				case ColumnType.MeetingItemResponsibles:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.Responsibles)) { Converter = new EmployeeToListConverter() } };
				break;

				case ColumnType.MeetingItemInitiatedBy:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.InitiatedBy)) };
				break;

				case ColumnType.MeetingItemUpdatedOn:
				column = new DataGridTextColumnEx { Binding = new Binding(nameof(MeetingItemBase.Date)) { Converter = new DateConverter() }, ElementStyle = new Style(typeof(TextBlock)) };
				column.ElementStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
				break;
			}
			return column;
		}
		#region PrintCommand

		public ICommand PrintCommand
		{
			get;
		}

		/// <summary>
		/// Prints the selected rows when there are any, else every row the view shows in display
		/// order, and passes them with the current meeting and a letter and company filter to the
		/// report controller. The report dialog's progress events are forwarded to this view
		/// model's progress methods, and the using block disposes the dialog view model after it
		/// closes.
		/// </summary>
		void PrintCommandExecute()
		{
			List<MeetingItemBase> printItems = null;
			if(SelectedMeetingItems != null && SelectedMeetingItems.Count > 0)
			{
				printItems = new List<MeetingItemBase>(SelectedMeetingItems);
			}
			else
			{
				var meetingItemsView = MeetingItems.GetView();
				if(meetingItemsView != null)
				{
					printItems = meetingItemsView.Cast<MeetingItemBase>().ToList();
				}
			}

			var userControlFilter = new UserControlCompanyLetterFilter(manager.GetLetters(), manager.GetCompanies(CurrentProjectID));
			using(var viewModel = new ReportsViewModel(Module, CurrentProjectID, new MeetingsReportController(manager, CurrentMeeting, printItems, new IUserControlFilter[] { userControlFilter })))
			{
				viewModel.StartProgress += (sender, args) =>
				{
					OnProgressStart();
				};
				viewModel.EndProgress += (sender, args) =>
				{
					OnProgressEnd();
				};
				viewModel.Progress += (sender, args) =>
				{
					OnProgress(Convert.ToInt32(args.Progress));
				};

				ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
			}
		}

		bool PrintCommandCanExecute
		{
			get
			{
				return canPrint && CurrentMeeting != null;
			}
		}
		#endregion

		#region Ribbon

		/// <summary>
		/// Builds five ribbon groups: meeting commands, item commands, data tools, reports and
		/// filters. The Options toggle reads ShowFilterOptions once as its initial state and writes
		/// the property back when toggled; the column and filter commands are inherited.
		/// </summary>
		public override IList<CMS.ViewModels.Ribbon.GroupDefinition> GetRibbonMainTabItems()
		{
			var items = new List<CMS.ViewModels.Ribbon.GroupDefinition>();

			items.Add(new CMS.ViewModels.Ribbon.GroupDefinition(ResX.Meetings, "Meetings", new CMS.ViewModels.Ribbon.RibbonItem[]
			{
				new CMS.ViewModels.Ribbon.DropDownButtonDefinition(ResX.Add, "AddList", CMS.ViewModels.Ribbon.RibbonItemSize.Default, new List<CMS.ViewModels.Ribbon.MenuItem>()
				{
					new CMS.ViewModels.Ribbon.MenuItem(ResX.AddMeetingSeries, AddMeetingCommand, "AddMeetingType", ResX.AddMeetingSeriesTooltip)
					,new CMS.ViewModels.Ribbon.MenuItem(ResX.AddMeetingToSeries, AddMeetingToTypeCommand, "Add", ResX.AddMeetingToSeriesTooltip)
					,new CMS.ViewModels.Ribbon.MenuItem(ResX.AddMeetingFromLibrary, AddMeetingFromLibraryCommand, "AddFromLibrary", ResX.AddMeetingFromLibraryTooltip)
				}, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.AddMeeting, ResX.AddMeetingTooltip)),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Remove, DeleteMeetingCommand, "DeleteList", CMS.ViewModels.Ribbon.RibbonItemSize.Default, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.RemoveMeeting, ResX.RemoveMeetingTooltip)),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Edit, EditMeetingCommand, "EditList", CMS.ViewModels.Ribbon.RibbonItemSize.Default, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.EditMeeting, ResX.EditMeetingTooltip)),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.ContinueMeeting, ContinueMeetingCommand, "ContinueMeeting", CMS.ViewModels.Ribbon.RibbonItemSize.Default, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.ContinueMeetingText, null))
			}));

			items.Add(new CMS.ViewModels.Ribbon.GroupDefinition(ResX.MeetingItems, "MeetingItem", new CMS.ViewModels.Ribbon.RibbonItem[]
			{
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Add, AddMeetingItemCommand, "Add", CMS.ViewModels.Ribbon.RibbonItemSize.Default, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.AddMeetingItem, ResX.AddMeetingItemTooltip)),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Remove, DeleteMeetingItemCommand, "Delete", CMS.ViewModels.Ribbon.RibbonItemSize.Default, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.RemoveMeetingItem, ResX.RemoveMeetingItemTooltip)),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Edit, EditMeetingItemCommand, "Edit", CMS.ViewModels.Ribbon.RibbonItemSize.Default, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.EditMeetingItem, ResX.EditMeetingItemTooltip)),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Copy, CopyMeetingItemCommand, "Copy", CMS.ViewModels.Ribbon.RibbonItemSize.Default, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.CopyMeetingItem, ResX.CopyMeetingItemTooltip)),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.EditAttachments, EditAttachmentsCommand, "Attachments", CMS.ViewModels.Ribbon.RibbonItemSize.Default, ResX.EditAttachmentsTooltip)
			}));

			items.Add(new CMS.ViewModels.Ribbon.GroupDefinition(ResX.Data, "Database", new CMS.ViewModels.Ribbon.RibbonItem[]
			{
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.AutoCreateTodoItems, AutoCreateTodoItemsCommand, "AutoCreateTodoItems", CMS.ViewModels.Ribbon.RibbonItemSize.Default, ResX.AutoCreateTodoItemsTooltip),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.EditVisibleColumns, EditColumnsCommand, "EditColumns", CMS.ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, ResX.EditVisibleColumnsTooltip),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.ResetColumnWidths, ResetColumnWidthsCommand, "Reset", CMS.ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, ResX.ResetColumnWidthsTooltip),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Refresh, RefreshCommand, "Refresh", CMS.ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, ResX.RefreshTooltip)
			}));

			items.Add(new CMS.ViewModels.Ribbon.GroupDefinition(ResX.Print, "Printer", new CMS.ViewModels.Ribbon.RibbonItem[]
			{
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Reports, PrintCommand, "Printer", CMS.ViewModels.Ribbon.RibbonItemSize.Default, ResX.ReportsTooltip)
			}));

			items.Add(new CMS.ViewModels.Ribbon.GroupDefinition(ResX.Filters, "Filter", new CMS.ViewModels.Ribbon.RibbonItem[]
			{
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Edit, EditFiltersCommand, "EditFilter", CMS.ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.EditFilters, ResX.EditFiltersTooltip)),
				new CMS.ViewModels.Ribbon.ToggleButtonDefinition(ResX.Options, null, x => ShowFilterOptions = x, ShowFilterOptions, "FilterOptions", CMS.ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.FilterOptions, ResX.FilterOptionsTooltip)),
				new CMS.ViewModels.Ribbon.ButtonDefinition(ResX.Remove, RemoveFiltersCommand, "RemoveFilter", CMS.ViewModels.Ribbon.RibbonItemSize.MiddleOrSmaller, new CMS.ViewModels.Ribbon.TooltipDefinition(ResX.RemoveFilters, ResX.RemoveFiltersTooltip))
			}));
			return items;
		}
		#endregion

		#region Helper

		/// <summary>
		/// Depth-first search from the given nodes down through meetings to topics, returning the
		/// first node whose Item is the given object. Because item is typed object, == compares
		/// references, so a different instance of the same record is not found; null comes back
		/// when nothing matches.
		/// </summary>
		MeetingModelBase GetMeetingModel(object item, IList<MeetingModelBase> items)
		{
			foreach(var sub in items)
			{
				switch(sub)
				{
					case MeetingTypeModel _:
					if((sub as MeetingTypeModel).Item == item)
					{
						return sub;
					}

					var output = GetMeetingModel(item, new List<MeetingModelBase>((sub as MeetingTypeModel).SubItems));
					if(output != null)
					{
						return output;
					}
					break;

					case MeetingModel _:
					if((sub as MeetingModel).Item == item)
					{
						return sub;
					}

					var output2 = GetMeetingModel(item, new List<MeetingModelBase>((sub as MeetingModel).SubItems));
					if(output2 != null)
					{
						return output2;
					}
					break;

					case MeetingTopicModel _:
					if((sub as MeetingTopicModel).Item == item)
					{
						return sub;
					}
					break;
				}
			}
			return null;
		}
		#endregion
	}
}
