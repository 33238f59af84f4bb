/*
 * Lets a user change chosen fields on many drawings at once, leaving every field alone unless its
 * edit flag is on. Each lookup field has a list that is built on first read: a keep-original
 * entry, then a clear entry, then the controller's items. Its edit flag removes or restores the
 * keep-original entry and resets the selection to the list's head. The text fields hold a resource
 * keep-value string while their flag is off. ApplyMultiEditValues then writes only the flagged
 * fields into each drawing.
 */
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CMS.Controllers.Drawings;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.General;

namespace CMS.ViewModels.Drawings
{
    /// <summary>
    /// View model behind the multi-edit dialog for a list of drawings, pairing each editable field
    /// with a bool flag that decides whether ApplyMultiEditValues touches it.
    /// </summary>
    public class MultiEditDrawingsViewModel : ViewModel
	{
        /// <summary>
        /// Supplies the current project in the constructor and the lookup items for every list
        /// getter, so it must be ready before any list is read.
        /// </summary>
        private readonly DrawingsController manager;
        /// <summary>
        /// Each list field stays null until its property is first read, and its paired selection
        /// field is null until then.
        /// </summary>
        private ObservableCollection<IMultiEditItem> designers;
        private IMultiEditItem selectedDesigner;
        private ObservableCollection<IMultiEditItem> drawingKinds;
        private IMultiEditItem selectedDrawingKind;
        private ObservableCollection<IMultiEditItem> drawingTypes;
        private IMultiEditItem selectedDrawingType;
        private ObservableCollection<IMultiEditItem> customAttributes;
        private IMultiEditItem selectedCustomAttribute;
        private ObservableCollection<IMultiEditItem> wbsItems;
        private IMultiEditItem selectedWBSItem;
        /// <summary>
        /// Text values for Description, Size and Scale, holding the keep-value placeholder while
        /// their flags are off.
        /// </summary>
        private string description;
        private string size;
        private string scale;
        private ObservableCollection<IMultiEditItem> designPhases;
        private IMultiEditItem selectedDesignPhase;
        private ObservableCollection<IMultiEditItem> designStates;
        private IMultiEditItem selectedDesignState;
        /// <summary>
        /// Edit flags, all false at start, so a freshly built dialog changes nothing until the user
        /// opts a field in.
        /// </summary>
        private bool editDesigner;
        private bool editDrawingKind;
        private bool editDrawingType;
        private bool editWBSItem;
        private bool editDescription;
        private bool editSize;
        private bool editScale;
        private bool editDesignPhase;
        private bool editDesignState;
        private bool editCustomAttribute;

        /// <summary>
        /// Keeps the given list itself rather than a copy, so ApplyMultiEditValues changes the
        /// caller's drawing objects.
        /// </summary>
        public MultiEditDrawingsViewModel(DrawingsController manager, List<Drawing> drawings)
        {
            this.manager = manager;
            // Reads the project once through the controller's own ProjectID, so the controller
            // must already have a project set.
            CurrentProject = manager.GetProject(manager.ProjectID);

            Drawings = drawings;

            // Writes the fields directly, bypassing the setters, so construction raises no change
            // notifications; this matches the off state that the Edit setters restore.
            description = CMS.ResX.CMS.KeepValue;
            scale = CMS.ResX.CMS.KeepValue;
            size = CMS.ResX.CMS.KeepValue;
        }

        #region Properties

        public List<Drawing> Drawings { get; private set; }

        public Project CurrentProject { get; }

        /// <summary>
        /// Read from CurrentProject on each access, with no notification of its own.
        /// </summary>
        public string WBSName { get { return CurrentProject.WBSName; } }

        /// <summary>
        /// Designer choices for the dropdown, created on first read and reused afterwards.
        /// </summary>
        public ObservableCollection<IMultiEditItem> Designers
        {
            get
            {
                if (designers == null)
                {

                    // The two special entries come first so index 0 and 1 have fixed meaning; the
                    // Edit setter relies on index 0 being the keep-original entry.
                    designers = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    // Each designer is wrapped with its FullName as the display text, so with
                    // three designers the list holds five entries.
                    manager.GetDesigners().ForEach(x => { designers.Add(new MultiEditItem<CMS.Model.Designer>(x, x.FullName)); });

                    // Going through the setter raises the change notification, and a new list
                    // always starts on the keep-original entry.
                    SelectedDesigner = designers[0];
                }

                return designers;
            }
        }

        /// <summary>
        /// The entry chosen in the designer list; ApplyMultiEditValues tests its type, not its
        /// position.
        /// </summary>
        public IMultiEditItem SelectedDesigner
        {
            get
            {
                return selectedDesigner;
            }
            set
            {
                // Compares references, so assigning the same instance again raises no
                // notification.
                if (selectedDesigner != value)
                {
                    selectedDesigner = value;
                    OnPropertyChanged(() => SelectedDesigner);
                }
            }
        }

        /// <summary>
        /// Switches the designer list between its two shapes. Example with designers d1, d2: off
        /// gives [keep-original, clear, d1, d2]; turning on removes the head, giving [clear, d1,
        /// d2] with clear selected; turning off again inserts a new keep-original entry and selects
        /// it.
        /// </summary>
        public bool EditDesigner
        {
            get
            {
                return editDesigner;
            }
            set
            {
                if (editDesigner != value)
                {
                    editDesigner = value;

                    // Reading Designers here builds the list if needed, so the head being removed
                    // or inserted is always the expected entry.
                    if (!editDesigner)
                    {
                        // A new keep-original instance is inserted, so the earlier one is not
                        // reused.
                        Designers.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        // This is only correct because the flag changes only on a real toggle, so
                        // removals and insertions strictly alternate and index 0 is always the
                        // keep-original entry here.
                        Designers.RemoveAt(0);
                    }

                    // Any earlier choice is discarded: turning editing on lands on the clear entry
                    // and turning it off lands on keep-original.
                    SelectedDesigner = Designers[0];

                    // Raised after the list and selection have changed, so listeners see a
                    // consistent state.
                    OnPropertyChanged(() => EditDesigner);
                }
            }
        }

        /// <summary>
        /// Drawing-kind choices built like Designers, from the controller's drawing kinds.
        /// </summary>
        public ObservableCollection<IMultiEditItem> DrawingKinds
        {
            get
            {
                if (drawingKinds == null)
                {

                    drawingKinds = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    manager.GetDrawingKinds().ForEach(x => { drawingKinds.Add(new MultiEditItem<CMS.Model.DrawingKind>(x, x.FullName)); });

                    SelectedDrawingKind = drawingKinds[0];
                }

                return drawingKinds;
            }
        }

        /// <summary>
        /// Chosen drawing-kind entry, with the same reference-equality check as SelectedDesigner.
        /// </summary>
        public IMultiEditItem SelectedDrawingKind
        {
            get
            {
                return selectedDrawingKind;
            }
            set
            {
                if (selectedDrawingKind != value)
                {
                    selectedDrawingKind = value;
                    OnPropertyChanged(() => SelectedDrawingKind);
                }
            }
        }

        /// <summary>
        /// Toggles the keep-original head of DrawingKinds and resets the selection exactly as
        /// EditDesigner does.
        /// </summary>
        public bool EditDrawingKind
        {
            get
            {
                return editDrawingKind;
            }
            set
            {
                if (editDrawingKind != value)
                {
                    editDrawingKind = value;

                    if (!editDrawingKind)
                    {
                        DrawingKinds.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        DrawingKinds.RemoveAt(0);
                    }

                    SelectedDrawingKind = DrawingKinds[0];

                    OnPropertyChanged(() => EditDrawingKind);
                }
            }
        }
        /// <summary>
        /// Drawing-type choices built from the controller's drawing types, with the same two
        /// special entries first.
        /// </summary>
        public ObservableCollection<IMultiEditItem> DrawingTypes
        {
            get
            {
                if (drawingTypes == null)
                {

                    drawingTypes = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    manager.GetDrawingTypes().ForEach(x => { drawingTypes.Add(new MultiEditItem<CMS.Model.DrawingType>(x, x.FullName)); });

                    SelectedDrawingType = drawingTypes[0];
                }

                return drawingTypes;
            }
        }

        /// <summary>
        /// Chosen drawing-type entry, read by ApplyMultiEditValues only while EditDrawingType is
        /// on.
        /// </summary>
        public IMultiEditItem SelectedDrawingType
        {
            get
            {
                return selectedDrawingType;
            }
            set
            {
                if (selectedDrawingType != value)
                {
                    selectedDrawingType = value;
                    OnPropertyChanged(() => SelectedDrawingType);
                }
            }
        }

        /// <summary>
        /// Toggles the keep-original head of DrawingTypes; index 0 after the change is clear when
        /// on and keep-original when off.
        /// </summary>
        public bool EditDrawingType
        {
            get
            {
                return editDrawingType;
            }
            set
            {
                if (editDrawingType != value)
                {
                    editDrawingType = value;

                    if (!editDrawingType)
                    {
                        DrawingTypes.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        DrawingTypes.RemoveAt(0);
                    }

                    SelectedDrawingType = DrawingTypes[0];

                    OnPropertyChanged(() => EditDrawingType);
                }
            }
        }

        /// <summary>
        /// Custom-attribute choices built from the controller's custom attributes, each shown by
        /// its FullName.
        /// </summary>
        public ObservableCollection<IMultiEditItem> CustomAttributes
        {
            get
            {
                if (customAttributes == null)
                {

                    customAttributes = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    manager.GetCustomAttributes().ForEach(x => { customAttributes.Add(new MultiEditItem<DrawingCustomAttribute>(x, x.FullName)); });

                    SelectedCustomAttribute = customAttributes[0];
                }

                return customAttributes;
            }
        }

        /// <summary>
        /// Chosen custom-attribute entry, with notification only on a new instance.
        /// </summary>
        public IMultiEditItem SelectedCustomAttribute
        {
            get
            {
                return selectedCustomAttribute;
            }
            set
            {
                if (selectedCustomAttribute != value)
                {
                    selectedCustomAttribute = value;
                    OnPropertyChanged(() => SelectedCustomAttribute);
                }
            }
        }

        /// <summary>
        /// Toggles the keep-original head of CustomAttributes and reselects index 0, discarding the
        /// previous choice.
        /// </summary>
        public bool EditCustomAttribute
        {
            get
            {
                return editCustomAttribute;
            }
            set
            {
                if (editCustomAttribute != value)
                {
                    editCustomAttribute = value;

                    if (!editCustomAttribute)
                    {
                        CustomAttributes.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        CustomAttributes.RemoveAt(0);
                    }

                    SelectedCustomAttribute = CustomAttributes[0];

                    OnPropertyChanged(() => EditCustomAttribute);
                }
            }
        }

        /// <summary>
        /// WBS choices built from every WBS item the controller returns, after the two special
        /// entries.
        /// </summary>
        public ObservableCollection<IMultiEditItem> WBSItems
        {
            get
            {
                if (wbsItems == null)
                {

                    wbsItems = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    manager.GetAllWBSItems().ForEach(x => { wbsItems.Add(new MultiEditItem<WBSItem>(x, x.FullName)); });

                    // Reads through the property rather than the field; since wbsItems is already
                    // assigned, that inner read just returns the list without rebuilding it.
                    SelectedWBSItem = WBSItems[0];
                }

                return wbsItems;
            }
        }

        /// <summary>
        /// Chosen WBS entry, written to the drawings' WBSItem when EditWBSItem is on.
        /// </summary>
        public IMultiEditItem SelectedWBSItem
        {
            get
            {
                return selectedWBSItem;
            }
            set
            {
                if (selectedWBSItem != value)
                {
                    selectedWBSItem = value;
                    OnPropertyChanged(() => SelectedWBSItem);
                }
            }
        }

        /// <summary>
        /// Toggles the keep-original head of WBSItems, with the same alternation that keeps index 0
        /// valid.
        /// </summary>
        public bool EditWBSItem
        {
            get
            {
                return editWBSItem;
            }
            set
            {
                if (editWBSItem != value)
                {
                    editWBSItem = value;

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

        /// <summary>
        /// Description text bound to the dialog, also reset by EditDescription.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Turning on replaces the keep-value placeholder with null so the user starts from an
        /// empty box; turning off puts the placeholder back and drops any typed text.
        /// </summary>
        public bool EditDescription
        {
            get
            {
                return editDescription;
            }
            set
            {
                if (editDescription != value)
                {
                    editDescription = value;

                    if (!editDescription)
                    {
                        Description = CMS.ResX.CMS.KeepValue;
                    }
                    else
                    {
                        // If the user leaves this null, applying writes null into each drawing's
                        // Description.
                        Description = null;
                    }

                    OnPropertyChanged(() => EditDescription);
                }
            }
        }

        /// <summary>
        /// Scale text bound to the dialog, starting as the keep-value placeholder.
        /// </summary>
        public string Scale
        {
            get
            {
                return scale;
            }
            set
            {
                if (scale != value)
                {
                    scale = value;
                    OnPropertyChanged(() => Scale);
                }
            }
        }

        /// <summary>
        /// Same on/off swap as EditDescription: null when on, the placeholder when off.
        /// </summary>
        public bool EditScale
        {
            get
            {
                return editScale;
            }
            set
            {
                if (editScale != value)
                {
                    editScale = value;

                    if (!editScale)
                    {
                        Scale = CMS.ResX.CMS.KeepValue;
                    }
                    else
                    {
                        Scale = null;
                    }

                    OnPropertyChanged(() => EditScale);
                }
            }
        }

        /// <summary>
        /// Size text bound to the dialog, starting as the keep-value placeholder.
        /// </summary>
        public string Size
        {
            get
            {
                return size;
            }
            set
            {
                if (size != value)
                {
                    size = value;
                    OnPropertyChanged(() => Size);
                }
            }
        }

        /// <summary>
        /// Same on/off swap as EditDescription for Size; an edited but untouched Size applies as
        /// null.
        /// </summary>
        public bool EditSize
        {
            get
            {
                return editSize;
            }
            set
            {
                if (editSize != value)
                {
                    editSize = value;

                    if (!editSize)
                    {
                        Size = CMS.ResX.CMS.KeepValue;
                    }
                    else
                    {
                        Size = null;
                    }

                    OnPropertyChanged(() => EditSize);
                }
            }
        }

        /// <summary>
        /// Design-phase choices built from the controller's design phases, with keep-original and
        /// clear entries first.
        /// </summary>
        public ObservableCollection<IMultiEditItem> DesignPhases
        {
            get
            {
                if (designPhases == null)
                {

                    designPhases = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    manager.GetDesignPhases().ForEach(x => { designPhases.Add(new MultiEditItem<DesignPhase>(x, x.FullName)); });

                    SelectedDesignPhase = designPhases[0];
                }

                return designPhases;
            }
        }

        /// <summary>
        /// Chosen design-phase entry, notified only when the instance changes.
        /// </summary>
        public IMultiEditItem SelectedDesignPhase
        {
            get
            {
                return selectedDesignPhase;
            }
            set
            {
                if (selectedDesignPhase != value)
                {
                    selectedDesignPhase = value;
                    OnPropertyChanged(() => SelectedDesignPhase);
                }
            }
        }

        /// <summary>
        /// Toggles the keep-original head of DesignPhases and reselects index 0.
        /// </summary>
        public bool EditDesignPhase
        {
            get
            {
                return editDesignPhase;
            }
            set
            {
                if (editDesignPhase != value)
                {
                    editDesignPhase = value;

                    if (!editDesignPhase)
                    {
                        DesignPhases.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        DesignPhases.RemoveAt(0);
                    }

                    SelectedDesignPhase = DesignPhases[0];

                    OnPropertyChanged(() => EditDesignPhase);
                }
            }
        }

        /// <summary>
        /// Design-state choices built from the controller's design states, with keep-original and
        /// clear entries first.
        /// </summary>
        public ObservableCollection<IMultiEditItem> DesignStates
        {
            get
            {
                if (designStates == null)
                {

                    designStates = new ObservableCollection<IMultiEditItem>()
                    {
                        new MultiEditOriginalValue(),
                        new MultiEditClearValue()
                    };
                    manager.GetDesignStates().ForEach(x => { designStates.Add(new MultiEditItem<DesignState>(x, x.FullName)); });

                    SelectedDesignState = designStates[0];
                }

                return designStates;
            }
        }

        /// <summary>
        /// Chosen design-state entry, notified only when the instance changes.
        /// </summary>
        public IMultiEditItem SelectedDesignState
        {
            get
            {
                return selectedDesignState;
            }
            set
            {
                if (selectedDesignState != value)
                {
                    selectedDesignState = value;
                    OnPropertyChanged(() => SelectedDesignState);
                }
            }
        }

        /// <summary>
        /// Toggles the keep-original head of DesignStates and reselects index 0.
        /// </summary>
        public bool EditDesignState
        {
            get
            {
                return editDesignState;
            }
            set
            {
                if (editDesignState != value)
                {
                    editDesignState = value;

                    if (!editDesignState)
                    {
                        DesignStates.Insert(0, new MultiEditOriginalValue());
                    }
                    else
                    {
                        DesignStates.RemoveAt(0);
                    }

                    SelectedDesignState = DesignStates[0];

                    OnPropertyChanged(() => EditDesignState);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes every flagged field into each drawing in Drawings, in place, without calling the
        /// controller. For a lookup field, the clear entry writes null, a wrapped item writes its
        /// Item, and any other selection writes nothing. Example: three drawings, EditSize on with
        /// Size "A1" and everything else off gives each drawing Size "A1" and leaves all other
        /// values as they were.
        /// </summary>
        public void ApplyMultiEditValues()
        {
            // The same chosen values go to every drawing; an empty list changes nothing.
            foreach (var drawing in Drawings)
            {
                if (EditDesigner)
                {
                    // The type test picks the case, so the entries' positions in the list do not
                    // matter here.
                    if (SelectedDesigner is MultiEditClearValue)
                    {
                        drawing.Designer = null;
                    }
                    else if (SelectedDesigner is MultiEditItem<CMS.Model.Designer>)
                    {
                        drawing.Designer = (SelectedDesigner as MultiEditItem<CMS.Model.Designer>).Item;
                    }
                }

                if (EditDrawingKind)
                {
                    if (selectedDrawingKind is MultiEditClearValue)
                    {
                        drawing.DrawingKind = null;
                    }
                    else if (SelectedDrawingKind is MultiEditItem<CMS.Model.DrawingKind>)
                    {
                        drawing.DrawingKind = (SelectedDrawingKind as MultiEditItem<CMS.Model.DrawingKind>).Item;
                    }
                }

                if (EditDrawingType)
                {
                    if (selectedDrawingType is MultiEditClearValue)
                    {
                        drawing.DrawingType = null;
                    }
                    else if (SelectedDrawingType is MultiEditItem<CMS.Model.DrawingType>)
                    {
                        drawing.DrawingType = (SelectedDrawingType as MultiEditItem<CMS.Model.DrawingType>).Item;
                    }
                }

                if (EditCustomAttribute)
                {
                    if (selectedCustomAttribute is MultiEditClearValue)
                    {
                        drawing.CustomAttribute = null;
                    }
                    else if (SelectedCustomAttribute is MultiEditItem<DrawingCustomAttribute>)
                    {
                        drawing.CustomAttribute = (SelectedCustomAttribute as MultiEditItem<DrawingCustomAttribute>).Item;
                    }
                }

                if (EditWBSItem)
                {
                    if (selectedWBSItem is MultiEditClearValue)
                    {
                        drawing.WBSItem = null;
                    }
                    else if (selectedWBSItem is MultiEditItem<WBSItem>)
                    {
                        drawing.WBSItem = (selectedWBSItem as MultiEditItem<WBSItem>).Item;
                    }
                }

                // Text fields are copied as they stand, with no placeholder check; this is why the
                // flag setters swap the placeholder out when editing turns on.
                if (EditDescription)
                {
                    drawing.Description = Description;
                }

                if (EditSize)
                {
                    drawing.Size = Size;
                }

                if (EditScale)
                {
                    drawing.Scale = Scale;
                }

                // Handled like the other lookup fields: clear writes null and a wrapped design
                // phase writes its Item.
                if (EditDesignPhase)
                {
                    if (SelectedDesignPhase is MultiEditClearValue)
                    {
                        drawing.DesignPhase = null;
                    }
                    else if (SelectedDesignPhase is MultiEditItem<DesignPhase>)
                    {
                        drawing.DesignPhase = (SelectedDesignPhase as MultiEditItem<DesignPhase>).Item;
                    }
                }

                // Last field; the design state follows the same clear-or-item rule.
                if (EditDesignState)
                {
                    if (SelectedDesignState is MultiEditClearValue)
                    {
                        drawing.DesignState = null;
                    }
                    else if (SelectedDesignState is MultiEditItem<DesignState>)
                    {
                        drawing.DesignState = (SelectedDesignState as MultiEditItem<DesignState>).Item;
                    }
                }
            }
        }
        #endregion
    }
}
