/*
 * Backs a project selection dialog. It keeps its own copy of the project list and filters that
 * list's view by the text the user types. Choosing a project through the command sets
 * SelectedProject and raises CloseWindowRequested so the view can close. Recent projects are
 * offered as favorites only when at least one is given.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace CMS.ViewModels.General
{
  public class SelectProjectViewModel : ViewModel
  {
    public SelectProjectViewModel(List<Project> projects, bool multiSelect = false, List<Project> lastProjects = null)
    {
      // A copy, so filtering and sorting the view do not touch the caller's list.
      this.Projects = new List<Project>(projects);

      var view = this.Projects.GetView();
      if (view != null)
      {
        view.SortDescriptions.Add(new SortDescription());
      }

      this.MultiSelect = multiSelect;
      this.Favorites = lastProjects;
      // Favorites are shown only for a non-null, non-empty list of last projects.
      this.ShowFavorites = lastProjects != null && lastProjects.Count > 0;
    }

    public ObservableCollection<Project> SelectedProjects { get; } = new ObservableCollection<Project>();

    public List<Project> Projects { get; }

    private Project selectedProject;

    public Project SelectedProject
    {
      get
      {
        return this.selectedProject;
      }
      set
      {
        if (this.selectedProject != value)
        {
          this.selectedProject = value;
          this.OnPropertyChanged("SelectedProject");
        }
      }
    }

    public List<Project> Favorites { get; }

    public bool MultiSelect { get; }

    public bool ShowFavorites { get; }

    private ICommand selectProjectCommand;

    public ICommand SelectProjectCommand
    {
      get
      {
        if (this.selectProjectCommand == null)
        {
          // Created on first read and reused; the command parameter is the project to choose.
          this.selectProjectCommand = new ActionCommand(this.SelectProjectCommandExecute, this.SelectProjectCommandCanExecute);
        }

        return this.selectProjectCommand;
      }
    }

    private void SelectProjectCommandExecute(object obj)
    {
      // A parameter that is not a Project sets SelectedProject to null and does not close the
      // window.
      this.SelectedProject = obj as Project;
      if (this.SelectedProject != null)
      {
        this.CloseWindowRequested?.Invoke(this, EventArgs.Empty);
      }
    }

    private bool SelectProjectCommandCanExecute(object obj)
    {
      // Only projects from this dialog's own list can be chosen.
      return obj is Project && this.Projects.Contains(obj as Project);
    }

    private string textFilter = string.Empty;

    public string TextFilter
    {
      get
      {
        return this.textFilter;
      }
      set
      {
        if (this.textFilter != value)
        {
          this.textFilter = value;
          this.OnPropertyChanged("TextFilter");
          // Every text change sets the view filter again, so the list updates as the user types.
          this.FilterProjects();
        }
      }
    }

    private void FilterProjects()
    {
      var view = this.Projects.GetView();
      if (view != null)
      {
        // GetView can return null, in which case no filtering takes place.
        view.Filter = this.ProjectFilter;
      }
    }

    private bool ProjectFilter(object obj)
    {
      if (!(obj is Project))
      {
        return false;
      }

      var project = ((Project)obj);
      // Up to one character, or blank text, shows every project: "a" hides nothing, while "ab"
      // starts filtering.
      if (string.IsNullOrWhiteSpace(this.TextFilter) || this.TextFilter.Length <= 1)
      {
        return true;
      }

      // The match is a case-insensitive substring test on name, number, cost account and the names
      // of contract, status and region, in that order; the first hit wins, so "ber" matches a
      // project named "Berlin Office".
      if (project.Name != null && project.Name.ToLower().Contains(this.TextFilter.ToLower()))
      {
        return true;
      }

      if (project.ProjectNumber != null && project.ProjectNumber.ToLower().Contains(this.TextFilter.ToLower()))
      {
        return true;
      }

      if (project.CostAccount != null && project.CostAccount.ToLower().Contains(this.TextFilter.ToLower()))
      {
        return true;
      }

      if (project.Contract != null && project.Contract.Name != null && project.Contract.Name.ToLower().Contains(this.TextFilter.ToLower()))
      {
        return true;
      }

      if (project.Status != null && project.Status.Name != null && project.Status.Name.ToLower().Contains(this.TextFilter.ToLower()))
      {
        return true;
      }

      if (project.Region != null && project.Region.Name != null && project.Region.Name.ToLower().Contains(this.TextFilter.ToLower()))
      {
        return true;
      }

      return false;
    }
    /// <summary>
    /// Raised only after a project has been chosen through SelectProjectCommand.
    /// </summary>
    public event EventHandler CloseWindowRequested;
  }
}
