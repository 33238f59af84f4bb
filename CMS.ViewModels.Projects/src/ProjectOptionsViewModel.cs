/*
 * Backs a project options screen with four editable areas that share one `manager`: a WBS tree,
 * project letters, four letter images, and e-mail lists with their addresses. The WBS tree,
 * letters and e-mail lists are loaded lazily from `manager` on first read and cached in fields.
 * Clearing a field and raising its property change forces a reload, which
 * `CopyDataFromProjectCommandExecute` does after copying. Most commands change data through
 * `manager` and then call `SaveChanges`. The WBS tree can be reordered by drag and drop:
 * `DragOver` decides whether a move is allowed, `Drop` updates both the tree nodes and the model
 * items, and `Renumber` then writes each node's position back into `Sort`.
 */
using CMS.Controllers.Projects;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.Admin;
using CMS.ViewModels.Emails;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using GongSolutions.Wpf.DragDrop;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace CMS.ViewModels.Projects
{
  public partial class ProjectOptionsViewModel : ProjectViewModelBase<ProjectOptionsController>, IDropTarget, IValidatingViewModel
  {
    /// <summary>
    /// Passes null as the project ID to the nullable-int constructor.
    /// </summary>
    public ProjectOptionsViewModel()
      : this(null)
    {
    }

    /// <summary>
    /// Widens the ID to `int?` so this chains to the nullable constructor rather than back to
    /// itself.
    /// </summary>
    public ProjectOptionsViewModel(int projectID)
      : this((int?)projectID)
    {
    }

    #region WBS Items

    /// <summary>
    /// Cache of the top-level WBS tree nodes; null means it is not built yet.
    /// </summary>
    private System.Collections.ObjectModel.ObservableCollection<WBSTreeViewItem> wbsItems;

    /// <summary>
    /// Built on first read: each item from `GetWBSItems` becomes a top-level node in `Sort` order,
    /// and its descendants are attached by `AddSubItems`.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<WBSTreeViewItem> WBSItems
    {
      get
      {
        if (wbsItems == null)
        {
          wbsItems = new System.Collections.ObjectModel.ObservableCollection<WBSTreeViewItem>();
          foreach (WBSItem item in manager.GetWBSItems().OrderBy(x => x.Sort))
          {
            WBSTreeViewItem newItem = new WBSTreeViewItem(item);
            wbsItems.Add(newItem);
            AddSubItems(item, newItem);
          }
        }
        return wbsItems;
      }
    }

    /// <summary>
    /// Recursively mirrors the model's `Children` under `treeItem`, sorted by `Sort` at each level,
    /// and sets each node's `Parent` so later moves and deletes can find the containing list. It
    /// stops at leaves whose `Children` is null or empty.
    /// </summary>
    private void AddSubItems(WBSItem item, WBSTreeViewItem treeItem)
    {
      if (item.Children == null || !item.Children.Any())
      {
        return;
      }

      foreach (WBSItem child in item.Children.OrderBy(x => x.Sort))
      {
        WBSTreeViewItem newItem = new WBSTreeViewItem(child)
        {
          Parent = treeItem
        };
        treeItem.Children.Add(newItem);
        AddSubItems(child, newItem);
      }
    }

    /// <summary>
    /// Selection is not kept in a field; it lives in the `IsSelected` flags of the tree nodes. The
    /// getter therefore searches the whole tree on each read.
    /// </summary>
    public WBSTreeViewItem CurrentWBSItem
    {
      get
      {
        return GetSelected(WBSItems);
      }
      set
      {
        // Comparing through the getter means a value that is already selected causes neither a
        // tree walk nor a notification.
        if (CurrentWBSItem != value)
        {
          SetSelected(WBSItems, value);
          OnPropertyChanged(() => CurrentWBSItem);
        }
      }
    }

    /// <summary>
    /// Walks every node depth-first and sets `IsSelected` true only on `selection`, clearing all
    /// others. Passing null clears the whole tree.
    /// </summary>
    private void SetSelected(IList<WBSTreeViewItem> list, WBSTreeViewItem selection)
    {
      foreach (WBSTreeViewItem item in list)
      {
        item.IsSelected = item == selection;
        SetSelected(item.Children, selection);
      }
    }

    /// <summary>
    /// Depth-first search that returns the first selected node, checking each node before its
    /// subtree. It returns null when nothing is selected.
    /// </summary>
    private WBSTreeViewItem GetSelected(IList<WBSTreeViewItem> list)
    {
      foreach (WBSTreeViewItem item in list)
      {
        if (item.IsSelected)
        {
          return item;
        }
        else
        {
          WBSTreeViewItem returnValue = GetSelected(item.Children);
          if (returnValue != null)
          {
            return returnValue;
          }
        }
      }
      return null;
    }

    public ICommand AddWBSItemCommand { get; }

    /// <summary>
    /// With no selection, the new item is added at the top level; otherwise it becomes the last
    /// child of the selected node. `Renumber` and `SaveChanges` run whether or not the dialog was
    /// confirmed.
    /// </summary>
    void AddWBSItemCommandExecute()
    {
      GetTextViewModel getTextViewModel = new GetTextViewModel(ResX.CMS.AddWBSItem, ResX.CMS.WBSItem, null);
      bool? result = ViewFactory.Instance.CreateView(getTextViewModel).ShowDialog();
      if (result == true)
      {
        // A null result from `AddWBSItem` leaves the tree unchanged.
        if (CurrentWBSItem == null)
        {
          WBSItem item = manager.AddWBSItem(getTextViewModel.Text);
          if (item != null)
          {
            WBSTreeViewItem newItem = new WBSTreeViewItem(item);
            WBSItems.Add(newItem);
          }
        }
        else
        {
          WBSItem item = manager.AddWBSItem(CurrentWBSItem.Item, getTextViewModel.Text);
          if (item != null)
          {
            WBSTreeViewItem newItem = new WBSTreeViewItem(item);
            CurrentWBSItem.Children.Add(newItem);
            newItem.Parent = CurrentWBSItem;
          }
        }
      }
      // Writes tree positions into `Sort`, so an appended item gets the next index at its level.
      Renumber(WBSItems);
      manager.SaveChanges();
    }

    private bool AddWBSItemCommandCanExecute
    {
      get
      {
        // Adding needs a project but no selection, because with no selection the item goes to the
        // top level.
        return CurrentProject != null;
      }
    }

    public ICommand DeleteWBSItemCommand { get; }

    /// <summary>
    /// Offers every other WBS item as a replacement for the one being deleted. The chosen
    /// replacement, if any, is passed to `DeleteWBSItem` with the item.
    /// </summary>
    void DeleteWBSItemCommandExecute()
    {
      List<WBSItem> allItems = manager.GetAllWBSItems();
      // Removes the item and its whole subtree from the choices, so none of the items going away
      // can be picked as the replacement.
      RemoveItems(allItems, CurrentWBSItem.Item);
      GetReplacementViewModel<WBSItem> getTextViewModel = new GetReplacementViewModel<WBSItem>(ResX.CMS.WBSItem, allItems, true);
      bool? result = ViewFactory.Instance.CreateView(getTextViewModel).ShowDialog();
      if (result == true)
      {
        // Kept in a local because removing the node from the tree changes what `CurrentWBSItem`
        // returns.
        WBSTreeViewItem current = CurrentWBSItem;
        manager.DeleteWBSItem(current.Item, getTextViewModel.SelectedItem);
        // A node lives either in `WBSItems` (top level) or in its parent's `Children`, so both
        // places are checked.
        if (WBSItems.Contains(current))
        {
          WBSItems.Remove(current);
        }
        if (current.Parent != null)
        {
          if (current.Parent.Children.Contains(current))
          {
            current.Parent.Children.Remove(current);
          }
        }
        Renumber(WBSItems);
        manager.SaveChanges();
      }
    }

    /// <summary>
    /// Recurses through the model's `Children`, not the tree nodes, and removes each descendant
    /// from `items` if it is present.
    /// </summary>
    private void RemoveItems(List<WBSItem> items, WBSItem itemToRemove)
    {
      if (items.Contains(itemToRemove))
      {
        items.Remove(itemToRemove);
      }
      foreach (WBSItem item in itemToRemove.Children)
      {
        RemoveItems(items, item);
      }
    }

    private bool DeleteWBSItemCommandCanExecute
    {
      get
      {
        return CurrentWBSItem != null;
      }
    }
    public ICommand EditWBSItemCommand { get; }

    void EditWBSItemCommandExecute()
    {
      // Pre-fills the dialog with the current name. The new name is set on the tree node and saved
      // only on OK.
      GetTextViewModel getTextViewModel = new GetTextViewModel(ResX.CMS.AddWBSItem, ResX.CMS.WBSItem, CurrentWBSItem.Name);
      bool? result = ViewFactory.Instance.CreateView(getTextViewModel).ShowDialog();
      if (result == true)
      {
        CurrentWBSItem.Name = getTextViewModel.Text;
        manager.SaveChanges();
      }
    }

    private bool EditWBSItemCommandCanExecute
    {
      get
      {
        return CurrentWBSItem != null;
      }
    }

    #endregion WBS Items

    #region ProjectLetters

    /// <summary>
    /// Raised together with `CurrentProjectLetter` so that bindings on this derived flag update as
    /// well.
    /// </summary>
    public bool ProjectLetterSelected
    {
      get
      {
        return CurrentProjectLetter != null;
      }
    }

    private System.Collections.ObjectModel.ObservableCollection<ProjectLetter> projectLetters;

    public System.Collections.ObjectModel.ObservableCollection<ProjectLetter> ProjectLetters
    {
      get
      {
        if (projectLetters == null)
        {
          // Loaded once from `manager`; later adds and deletes update this collection directly.
          projectLetters = new System.Collections.ObjectModel.ObservableCollection<ProjectLetter>(manager.GetProjectLetters());
        }
        return projectLetters;
      }
    }

    private ProjectLetter currentProjectLetter;

    public ProjectLetter CurrentProjectLetter
    {
      get
      {
        return currentProjectLetter;
      }
      set
      {
        if (currentProjectLetter != value)
        {
          currentProjectLetter = value;
          OnPropertyChanged(() => CurrentProjectLetter);
          OnPropertyChanged(() => ProjectLetterSelected);
        }
      }
    }

    public ICommand AddProjectLetterCommand { get; }

    /// <summary>
    /// A new letter is added to the list and selected only if `AddProjectLetter` returns one;
    /// `SaveChanges` runs either way.
    /// </summary>
    void AddProjectLetterCommandExecute()
    {
      ProjectLetter projectLetter = manager.AddProjectLetter();
      if (projectLetter != null)
      {
        ProjectLetters.Add(projectLetter);
        CurrentProjectLetter = projectLetter;
      }
      manager.SaveChanges();
    }

    public ICommand DeleteProjectLetterCommand { get; }

    /// <summary>
    /// Deletes and saves before removing the letter from the bound list. The selection is read
    /// once, because removing it from the list can change what is selected.
    /// </summary>
    void DeleteProjectLetterCommandExecute()
    {
      ProjectLetter projectLetter = CurrentProjectLetter;
      manager.DeleteProjectLetter(projectLetter);
      manager.SaveChanges();
      ProjectLetters.Remove(projectLetter);
    }

    private bool DeleteProjectLetterCommandCanExecute
    {
      get
      {
        return CurrentProjectLetter != null;
      }
    }

    public ICommand CopyProjectLettersCommand { get; }

    /// <summary>
    /// Appends the letters returned by `CopyStandardLetters` after saving. Letters already in the
    /// list stay where they are.
    /// </summary>
    void CopyProjectLettersCommandExecute()
    {
      List<ProjectLetter> items = manager.CopyStandardLetters();
      manager.SaveChanges();
      foreach (ProjectLetter item in items)
      {
        ProjectLetters.Add(item);
      }
    }

    #endregion ProjectLetters

    /// <summary>
    /// Image fields for the four letter images. Each is refreshed from `manager` after a change or
    /// removal, and the matching Remove command is enabled only while it is non-null.
    /// </summary>
    private BitmapSource logo;

    public BitmapSource Logo
    {
      get
      {
        return logo;
      }
      set
      {
        if (logo != value)
        {
          logo = value;
          OnPropertyChanged(() => Logo);
        }
      }
    }
    private BitmapSource letterHeader;

    public BitmapSource LetterHeader
    {
      get
      {
        return letterHeader;
      }
      set
      {
        if (letterHeader != value)
        {
          letterHeader = value;
          OnPropertyChanged(() => LetterHeader);
        }
      }
    }
    private BitmapSource letterFooter;

    public BitmapSource LetterFooter
    {
      get
      {
        return letterFooter;
      }
      set
      {
        if (letterFooter != value)
        {
          letterFooter = value;
          OnPropertyChanged(() => LetterFooter);
        }
      }
    }

    private BitmapSource addressImage;

    public BitmapSource AddressImage
    {
      get
      {
        return addressImage;
      }
      set
      {
        if (addressImage != value)
        {
          addressImage = value;
          OnPropertyChanged(() => AddressImage);
        }
      }
    }

    /// <summary>
    /// Identifies this view model as the project options module.
    /// </summary>
    public override ModuleType Module
    {
      get
      {
        return ModuleType.ProjectOptions;
      }
    }

    public ICommand ChangeLogoCommand { get; }

    /// <summary>
    /// The filter uses the OpenFileDialog "description|patterns" format. After storing and saving,
    /// the displayed logo is reloaded from `manager` instead of being read from the file directly.
    /// </summary>
    void ChangeLogoCommandExecute()
    {
      OpenFileDialog dialog = new OpenFileDialog()
      {
        Title = ResX.CMS.PleaseSelectImage,
        Filter = ResX.CMS.ImageFiles + "|*.jpg;*.bmp;*.png;*.emf;*.wmf",
      };
      bool? result = dialog.ShowDialog();
      if (result == true)
      {
        manager.SetLogo(dialog.FileName);
        manager.SaveChanges();
        Logo = manager.GetLogo();
      }
    }

    public ICommand RemoveLogoCommand { get; }

    /// <summary>
    /// Reloading after clearing lets `Logo` take whatever `GetLogo` now returns, which in turn
    /// disables this command when that is null.
    /// </summary>
    void RemoveLogoCommandExecute()
    {
      manager.ClearLogo();
      manager.SaveChanges();
      Logo = manager.GetLogo();
    }

    private bool RemoveLogoCommandCanExecute
    {
      get
      {
        return Logo != null;
      }
    }

    public ICommand ChangeLetterHeaderCommand { get; }

    /// <summary>
    /// Same flow as the logo, applied to the letter header image.
    /// </summary>
    void ChangeLetterHeaderCommandExecute()
    {
      OpenFileDialog dialog = new OpenFileDialog()
      {
        Title = ResX.CMS.PleaseSelectImage,
        Filter = ResX.CMS.ImageFiles + "|*.jpg;*.bmp;*.png;*.emf;*.wmf",
      };
      bool? result = dialog.ShowDialog();
      if (result == true)
      {
        manager.SetLetterHeader(dialog.FileName);
        manager.SaveChanges();
        LetterHeader = manager.GetLetterHeader();
      }
    }

    public ICommand RemoveLetterHeaderCommand { get; }

    /// <summary>
    /// Clears, saves, then reloads so `LetterHeader` matches what is stored.
    /// </summary>
    void RemoveLetterHeaderCommandExecute()
    {
      manager.ClearLetterHeader();
      manager.SaveChanges();
      LetterHeader = manager.GetLetterHeader();
    }

    private bool RemoveLetterHeaderCommandCanExecute
    {
      get
      {
        return LetterHeader != null;
      }
    }
    public ICommand ChangeLetterFooterCommand { get; }

    /// <summary>
    /// Same flow as the logo, applied to the letter footer image.
    /// </summary>
    void ChangeLetterFooterCommandExecute()
    {
      OpenFileDialog dialog = new OpenFileDialog()
      {
        Title = ResX.CMS.PleaseSelectImage,
        Filter = ResX.CMS.ImageFiles + "|*.jpg;*.bmp;*.png;*.emf;*.wmf",
      };
      bool? result = dialog.ShowDialog();
      if (result == true)
      {
        manager.SetLetterFooter(dialog.FileName);
        manager.SaveChanges();
        LetterFooter = manager.GetLetterFooter();
      }
    }

    public ICommand RemoveLetterFooterCommand { get; }

    /// <summary>
    /// Clears, saves, then reloads so `LetterFooter` matches what is stored.
    /// </summary>
    void RemoveLetterFooterCommandExecute()
    {
      manager.ClearLetterFooter();
      manager.SaveChanges();
      LetterFooter = manager.GetLetterFooter();
    }

    private bool RemoveLetterFooterCommandCanExecute
    {
      get
      {
        return LetterFooter != null;
      }
    }

    public ICommand ChangeAddressImageCommand { get; }

    /// <summary>
    /// Same flow as the logo, applied to the address image.
    /// </summary>
    void ChangeAddressImageCommandExecute()
    {
      OpenFileDialog dialog = new OpenFileDialog()
      {
        Title = ResX.CMS.PleaseSelectImage,
        Filter = ResX.CMS.ImageFiles + "|*.jpg;*.bmp;*.png;*.emf;*.wmf",
      };
      bool? result = dialog.ShowDialog();
      if (result == true)
      {
        manager.SetAddressImage(dialog.FileName);
        manager.SaveChanges();
        AddressImage = manager.GetAddressImage();
      }
    }

    public ICommand RemoveAddressImageCommand { get; }

    /// <summary>
    /// Clears, saves, then reloads so `AddressImage` matches what is stored.
    /// </summary>
    void RemoveAddressImageCommandExecute()
    {
      manager.ClearAddressImage();
      manager.SaveChanges();
      AddressImage = manager.GetAddressImage();
    }

    private bool RemoveAddressImageCommandCanExecute
    {
      get
      {
        return AddressImage != null;
      }
    }

    #region EmailLists

    private System.Collections.ObjectModel.ObservableCollection<EmailList> emailLists;

    public System.Collections.ObjectModel.ObservableCollection<EmailList> EmailLists
    {
      get
      {
        if (emailLists == null)
        {
          // Loaded once from `manager`; reset to null only by `CopyDataFromProjectCommandExecute`.
          emailLists = new System.Collections.ObjectModel.ObservableCollection<EmailList>(manager.GetEmailLists());
        }
        return emailLists;
      }
    }

    private EmailList currentEmailList;

    public EmailList CurrentEmailList
    {
      get
      {
        return currentEmailList;
      }
      // Switching lists drops the cached address collection and raises `EmailListItems`, so the
      // next read rebuilds it from the newly selected list.
      set
      {
        if (currentEmailList != value)
        {
          currentEmailList = value;
          emailListItems = null;
          OnPropertyChanged(() => CurrentEmailList);
          OnPropertyChanged(() => EmailListItems);
        }
      }
    }

    private System.Collections.ObjectModel.ObservableCollection<EmailListItem> emailListItems;

    /// <summary>
    /// Returns null when no list is selected. Otherwise it is a cached copy of
    /// `CurrentEmailList.Items`, ordered by `Name`.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<EmailListItem> EmailListItems
    {
      get
      {
        if (CurrentEmailList == null)
        {
          return null;
        }
        if (emailListItems == null)
        {
          emailListItems = new System.Collections.ObjectModel.ObservableCollection<EmailListItem>(CurrentEmailList.Items.OrderBy(x => x.Name));
          // Later `Add` calls append to the end of the collection itself, so the ascending `Name`
          // sort description is placed on the view returned by `GetView`, alongside the initial
          // `OrderBy`.
          emailListItems.GetView().SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }
        return emailListItems;
      }
    }

    private EmailListItem currentEmailListItem;

    public EmailListItem CurrentEmailListItem
    {
      get
      {
        return currentEmailListItem;
      }
      set
      {
        if (currentEmailListItem != value)
        {
          currentEmailListItem = value;
          OnPropertyChanged(() => CurrentEmailListItem);
        }
      }
    }

    public ICommand AddEmailListCommand { get; }

    /// <summary>
    /// The new list is selected right away, which also resets `EmailListItems` to the new list's
    /// empty contents.
    /// </summary>
    void AddEmailListCommandExecute()
    {
      EmailList newItem = manager.AddEmailList();
      EmailLists.Add(newItem);
      CurrentEmailList = newItem;
      manager.SaveChanges();
    }

    public ICommand RemoveEmailListCommand { get; }

    /// <summary>
    /// Deletes and saves before removing the list from the bound collection, holding the list in a
    /// local while it is removed.
    /// </summary>
    void RemoveEmailListCommandExecute()
    {
      EmailList item = CurrentEmailList;
      manager.DeleteEmailList(item);
      manager.SaveChanges();
      EmailLists.Remove(item);
    }

    private bool RemoveEmailListCommandCanExecute
    {
      get
      {
        return CurrentEmailList != null;
      }
    }

    public ICommand EditEmailListCommand { get; }

    /// <summary>
    /// Renames the selected list in place and saves only when the dialog is confirmed.
    /// </summary>
    void EditEmailListCommandExecute()
    {
      EmailList item = CurrentEmailList;
      GetTextViewModel dialogViewModel = new GetTextViewModel(ResX.CMS.EmailLists, ResX.CMS.Name, item.Name);
      bool? result = ViewFactory.Instance.CreateView(dialogViewModel).ShowDialog();
      if (result == true)
      {
        item.Name = dialogViewModel.Text;
        manager.SaveChanges();
      }
    }

    private bool EditEmailListCommandCanExecute
    {
      get
      {
        return CurrentEmailList != null;
      }
    }

    public ICommand AddEmailAddressCommand { get; }

    /// <summary>
    /// The address is created, shown and selected before the editor dialog opens, so the dialog
    /// edits an existing item. If the dialog is not confirmed, that item is deleted and removed
    /// again. The view model's own `SaveChanges` runs in both cases.
    /// </summary>
    void AddEmailAddressCommandExecute()
    {
      EmailListItem newItem = manager.AddEmailListItem(CurrentEmailList);
      EmailListItems.Add(newItem);
      CurrentEmailListItem = newItem;
      EmailListItemViewModel viewModel = new EmailListItemViewModel(newItem);
      bool? result = ViewFactory.Instance.CreateView(viewModel).ShowDialog();
      if (result != true)
      {
        manager.DeleteEmailListItem(newItem);
        EmailListItems.Remove(newItem);
      }
      SaveChanges();
    }

    private bool AddEmailAddressCommandCanExecute
    {
      get
      {
        return CurrentEmailList != null;
      }
    }

    public ICommand DeleteEmailAddressCommand { get; }

    /// <summary>
    /// Deletes through `manager` and saves before removing the item from the displayed collection.
    /// </summary>
    void DeleteEmailAddressCommandExecute()
    {
      EmailListItem item = CurrentEmailListItem;
      manager.DeleteEmailListItem(item);
      SaveChanges();
      EmailListItems.Remove(item);
    }

    private bool DeleteEmailAddressCommandCanExecute
    {
      get
      {
        return CurrentEmailListItem != null;
      }
    }

    public ICommand EditEmailAddressCommand { get; }

    /// <summary>
    /// The dialog works on the selected item itself. On anything but OK, the item is passed to
    /// `RefreshEmailListItem` instead of being saved.
    /// </summary>
    void EditEmailAddressCommandExecute()
    {
      EmailListItemViewModel viewModel = new EmailListItemViewModel(currentEmailListItem);
      bool? result = ViewFactory.Instance.CreateView(viewModel).ShowDialog();
      if (result != true)
      {
        manager.RefreshEmailListItem(CurrentEmailListItem);
      }
      else
      {
        SaveChanges();
      }
    }

    private bool EditEmailAddressCommandCanExecute
    {
      get
      {
        return CurrentEmailListItem != null;
      }
    }

    public ICommand AddEmailAddressFromEmployeeCommand { get; }

    /// <summary>
    /// Offers the project's companies and employees. If no employee is chosen, the selected
    /// company's e-mail is added. Otherwise one address is added for each selected employee whose
    /// e-mail is not blank. The last address added becomes current, and saving happens only on OK.
    /// </summary>
    void AddEmailAddressFromEmployeeCommandExecute()
    {
      List<Company> companies = manager.GetCompanies(CurrentProject.ID);
      List<Employee> employees = manager.GetEmployees(CurrentProject.ID);
      SelectEmployeesViewModel viewModel = new SelectEmployeesViewModel(companies, employees, true, true);
      bool? result = ViewFactory.Instance.CreateView(viewModel).ShowDialog();
      if (result == true)
      {
        if (viewModel.SelectedEmployee == null)
        {
          // A blank company e-mail adds nothing, although the save below still runs.
          if (!string.IsNullOrWhiteSpace(viewModel.SelectedCompany.Email))
          {
            EmailListItem newItem = manager.AddEmailListItem(CurrentEmailList);
            newItem.EmailAddress = viewModel.SelectedCompany.Email;
            newItem.Name = viewModel.SelectedCompany.Name;
            EmailListItems.Add(newItem);
            CurrentEmailListItem = newItem;
          }
        }
        else
        {
          foreach (Employee employee in viewModel.SelectedEmployees)
          {
            if (!string.IsNullOrWhiteSpace(employee.Email))
            {
              EmailListItem newItem = manager.AddEmailListItem(CurrentEmailList);
              newItem.EmailAddress = employee.Email;
              newItem.Name = employee.Name;
              EmailListItems.Add(newItem);
              CurrentEmailListItem = newItem;
            }
          }
        }
        SaveChanges();
      }
    }

    private bool AddEmailAddressFromEmployeeCommandCanExecute
    {
      get
      {
        return CurrentEmailList != null;
      }
    }

    #endregion EmailLists

    public ICommand CopyDataFromProjectCommand { get; }

    void CopyDataFromProjectCommandExecute()
    {
      // Copies options from another chosen project. The three boolean flags are passed to
      // `CopyOptionsFromProject` unchanged. A cancelled dialog or no chosen project does nothing.
      SelectProjectViewModel projectViewModel = new SelectProjectViewModel(manager.GetProjects(), false, null);
      bool? result = ViewFactory.Instance.CreateView(projectViewModel).ShowDialog();
      if (result == true && projectViewModel.SelectedProject != null)
      {
        manager.CopyOptionsFromProject(projectViewModel.SelectedProject.ID, true, false, false);
        manager.SaveChanges();
        // Nulls each cache and raises its change so the lazy getters reload from `manager` and
        // show the copied data.
        wbsItems = null;
        OnPropertyChanged(() => WBSItems);
        projectLetters = null;
        OnPropertyChanged(() => ProjectLetters);
        emailLists = null;
        OnPropertyChanged(() => EmailLists);
      }
    }

    #region Drag Drop

    /// <summary>
    /// No state is kept on enter or leave; all checks run in `DragOver`.
    /// </summary>
    public void DragEnter(IDropInfo dropInfo)
    {
    }

    public void DragLeave(IDropInfo dropInfo)
    {
    }

    /// <summary>
    /// Only moves of a WBS node onto another WBS node are allowed. Each early return leaves
    /// `Effects` unset, so that drop position is not accepted. Returns happen for dropping onto
    /// itself, onto a spot next to itself that would not move it, onto one of its own descendants
    /// (which would create a cycle), or onto its direct parent.
    /// </summary>
    public void DragOver(IDropInfo dropInfo)
    {
      WBSTreeViewItem sourceItem = dropInfo.Data as WBSTreeViewItem;
      if (sourceItem == null)
      {
        return;
      }
      WBSTreeViewItem targetItem = dropInfo.TargetItem as WBSTreeViewItem;
      if (targetItem == null)
      {
        return;
      }
      if (DropOnSameItem(sourceItem, targetItem))
      {
        return;
      }
      if (DropBeforeOrAfterSource(sourceItem, targetItem, dropInfo))
      {
        return;
      }
      if (DropOnChild(sourceItem, targetItem))
      {
        return;
      }
      if (DropOnParent(sourceItem, targetItem))
      {
        return;
      }
      // Dropping on the centre of a node highlights it, because the source will become its child.
      // Edges show an insert line for placing the source as a sibling.
      dropInfo.DropTargetAdorner = dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.TargetItemCenter) ? DropTargetAdorners.Highlight : DropTargetAdorners.Insert;
      dropInfo.Effects = DragDropEffects.Move;
    }

    private static bool DropOnSameItem(WBSTreeViewItem source, WBSTreeViewItem target)
    {
      return source == target;
    }
    /// <summary>
    /// Detects drops that would leave a node where it already is: after its previous sibling or
    /// before its next sibling. Siblings are compared in `WBSItems` when both nodes are top level,
    /// or in their shared parent's `Children`. For example, with the source at index 3, target
    /// index 2 plus `AfterTargetItem` returns true.
    /// </summary>
    private bool DropBeforeOrAfterSource(WBSTreeViewItem source, WBSTreeViewItem target, IDropInfo dropInfo)
    {
      int sourceIndex;
      int targetIndex;
      if (source.Parent == null && target.Parent == null)
      {
        sourceIndex = WBSItems.IndexOf(source);
        targetIndex = WBSItems.IndexOf(target);
      }
      else if (source.Parent == target.Parent)
      {
        WBSTreeViewItem parent = source.Parent;
        sourceIndex = parent.Children.IndexOf(source);
        targetIndex = parent.Children.IndexOf(target);
      }
      else
      {
        return false;
      }
      // Equality, not a flag test, is used on `InsertPosition`, so a combined position such as
      // after plus centre does not count as a no-op here.
      return (targetIndex == sourceIndex - 1 && dropInfo.InsertPosition == RelativeInsertPosition.AfterTargetItem) || (targetIndex == sourceIndex + 1 && dropInfo.InsertPosition == RelativeInsertPosition.BeforeTargetItem);
    }

    /// <summary>
    /// Despite the parameter name, `parentItem` is the dragged source. The method returns true if
    /// `item` is anywhere in its subtree, searching depth-first.
    /// </summary>
    private static bool DropOnChild(WBSTreeViewItem parentItem, WBSTreeViewItem item)
    {
      if (parentItem.Children.Contains(item))
      {
        return true;
      }
      foreach (WBSTreeViewItem child in parentItem.Children)
      {
        if (DropOnChild(child, item))
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// True when the target is the source's direct parent, checked through the tree nodes only.
    /// </summary>
    private static bool DropOnParent(WBSTreeViewItem source, WBSTreeViewItem target)
    {
      return target.Children.Contains(source);
    }

    /// <summary>
    /// Detaches the source from its current container first, so the indexes used for insertion
    /// below are computed on the list without it.
    /// </summary>
    public void Drop(IDropInfo dropInfo)
    {
      WBSTreeViewItem sourceItem = dropInfo.Data as WBSTreeViewItem;
      if (sourceItem == null)
      {
        return;
      }
      WBSTreeViewItem targetItem = dropInfo.TargetItem as WBSTreeViewItem;
      if (targetItem == null)
      {
        return;
      }
      if (sourceItem.Parent == null)
      {
        WBSItems.Remove(sourceItem);
      }
      else
      {
        sourceItem.Parent.Children.Remove(sourceItem);
      }
      // A centre drop appends the source as the last child of the target, in both the tree nodes
      // and the model's `Parent`/`Children` links.
      if (dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.TargetItemCenter))
      {
        targetItem.Children.Add(sourceItem);
        sourceItem.Parent = targetItem;
        // The model item is unlinked from its old parent before relinking, so it is never listed
        // under two parents.
        if (sourceItem.Item.Parent != null)
        {
          sourceItem.Item.Parent.Children.Remove(sourceItem.Item);
        }
        sourceItem.Item.Parent = targetItem.Item;
        targetItem.Item.Children.Add(sourceItem.Item);
      }
      else
      {
        // A top-level target places the source among the top-level nodes at the chosen side, or
        // appends it if the target is not found in `WBSItems`. The model item then loses its
        // parent.
        if (targetItem.Parent == null)
        {
          if (WBSItems.Contains(targetItem))
          {
            if ((dropInfo.InsertPosition & RelativeInsertPosition.AfterTargetItem) == RelativeInsertPosition.AfterTargetItem)
            {
              WBSItems.Insert(WBSItems.IndexOf(targetItem) + 1, sourceItem);
            }
            else if ((dropInfo.InsertPosition & RelativeInsertPosition.BeforeTargetItem) == RelativeInsertPosition.BeforeTargetItem)
            {
              WBSItems.Insert(WBSItems.IndexOf(targetItem), sourceItem);
            }
          }
          else
          {
            WBSItems.Add(sourceItem);
          }
          sourceItem.Parent = null;
          if (sourceItem.Item.Parent != null)
          {
            sourceItem.Item.Parent.Children.Remove(sourceItem.Item);
          }
          sourceItem.Item.Parent = null;
        }
        else
        {
          // A nested target inserts the source next to it in the target's parent's `Children`, and
          // moves the model item under that parent's item.
          if ((dropInfo.InsertPosition & RelativeInsertPosition.AfterTargetItem) == RelativeInsertPosition.AfterTargetItem)
          {
            targetItem.Parent.Children.Insert(targetItem.Parent.Children.IndexOf(targetItem) + 1, sourceItem);
          }
          else if ((dropInfo.InsertPosition & RelativeInsertPosition.BeforeTargetItem) == RelativeInsertPosition.BeforeTargetItem)
          {
            targetItem.Parent.Children.Insert(targetItem.Parent.Children.IndexOf(targetItem), sourceItem);
          }
          if (sourceItem.Item.Parent != null)
          {
            sourceItem.Item.Parent.Children.Remove(sourceItem.Item);
          }
          sourceItem.Item.Parent = targetItem.Parent.Item;
          // Order in the model's `Children` does not matter, because `Renumber` sets `Sort` from
          // tree positions.
          targetItem.Parent.Item.Children.Add(sourceItem.Item);
        }
      }
      // Positions changed, so `Sort` is rewritten throughout the tree.
      Renumber(WBSItems);
    }

    /// <summary>
    /// Depth-first pass that sets each item's `Sort` to its index among its siblings, so numbering
    /// restarts at 0 on every level. For example, roots A and B, where B has children C and D, give
    /// A=0, B=1, C=0, D=1.
    /// </summary>
    void Renumber(System.Collections.ObjectModel.ObservableCollection<WBSTreeViewItem> list)
    {
      for (int index = 0; index < list.Count; index++)
      {
        list[index].Item.Sort = index;
        Renumber(list[index].Children);
      }
    }

    /// <summary>
    /// Fails on the first project letter with an empty or whitespace name: it selects that letter,
    /// shows a warning, and returns false. Reading `ProjectLetters` here loads the letters from
    /// `manager` if they are not loaded yet.
    /// </summary>
    public bool Validate()
    {
      if (ProjectLetters != null)
      {
        foreach (ProjectLetter projectLetter in ProjectLetters)
        {
          if (string.IsNullOrWhiteSpace(projectLetter.Name))
          {
            CurrentProjectLetter = projectLetter;
            UserNotificationService.Instance.Notify(ResX.CMS.MessageLetterNameCannotBeEmpty, MessageType.Warning, false);
            return false;
          }
        }
      }
      return true;
    }
    #endregion Drag Drop
  }
}
