/*
 * Module view model for screens that work inside the session's current project. It marks itself as
 * project based, uses the project's text as its tooltip and loads the project through the typed
 * ProjectController. The explicit interface events repeat the forwarding of the module base for
 * this type.
 */
using CMS.Controllers;
using CMS.Model;
using CMS.Tools.General;
using System;

namespace CMS.ViewModels.General
{
  public abstract class ProjectViewModelBase<T> : ModuleViewModelBase<T>, IProjectModuleViewModelBase where T : ProjectController
  {
    protected ProjectViewModelBase(T manager)
      : base(manager)
    {

    }

    public override bool IsProjectBased => true;

    /// <summary>
    /// Null when no project could be loaded, since the null-conditional call yields null.
    /// </summary>
    public override string Tooltip => this.CurrentProject?.ToString();

    /// <summary>
    /// Just the module base's typed controller, now typed as the ProjectController subclass.
    /// </summary>
    protected new T manager => base.manager;

    private Project currentProject;

    /// <summary>
    /// Loaded through the controller on first read and cached. The field is private and not cleared
    /// here, so a later change of CurrentProjectID does not reload it; while GetProject returns
    /// null, each read asks again.
    /// </summary>
    public Project CurrentProject
    {
      get
      {
        if (this.currentProject == null)
        {
          this.currentProject = this.manager.GetProject(this.CurrentProjectID);
        }

        return this.currentProject;
      }
    }

    public int CurrentProjectID
    {
      get
      {
        // Requires a current project ID in the session: reading this while the ID has no value
        // throws InvalidOperationException from Nullable.Value.
        return UserSession.Instance.CurrentProjectID.Value;
      }
    }

    /// <summary>
    /// Each explicit interface event forwards add and remove to the inherited event of the same
    /// name, matching the module base.
    /// </summary>
    event EventHandler IModuleViewModelBase.StartProgress
    {
      add
      {
        base.StartProgress += value;
      }
      remove
      {
        base.StartProgress -= value;
      }
    }

    event EventHandler IModuleViewModelBase.EndProgress
    {
      add
      {
        base.EndProgress += value;
      }
      remove
      {
        base.EndProgress -= value;
      }
    }

    event EventHandler<ProgressEventArgs> IModuleViewModelBase.Progress
    {
      add
      {
        base.Progress += value;
      }
      remove
      {
        base.Progress -= value;
      }
    }

    event EventHandler IModuleViewModelBase.Loading
    {
      add
      {
        base.Loading += value;
      }
      remove
      {
        base.Loading -= value;
      }
    }

    event EventHandler IModuleViewModelBase.Loaded
    {
      add
      {
        base.Loaded += value;
      }
      remove
      {
        base.Loaded -= value;
      }
    }

    event EventHandler IModuleViewModelBase.Saving
    {
      add
      {
        base.Saving += value;
      }
      remove
      {
        base.Saving -= value;
      }
    }

    event EventHandler IModuleViewModelBase.Saved
    {
      add
      {
        base.Saved += value;
      }
      remove
      {
        base.Saved -= value;
      }
    }

    event EventHandler IModuleViewModelBase.FileUploading
    {
      add
      {
        base.FileUploading += value;
      }
      remove
      {
        base.FileUploading -= value;
      }
    }

    event EventHandler IModuleViewModelBase.FileUploaded
    {
      add
      {
        base.FileUploaded += value;
      }
      remove
      {
        base.FileUploaded -= value;
      }
    }

    event EventHandler IModuleViewModelBase.FileDownloading
    {
      add
      {
        base.FileDownloading += value;
      }
      remove
      {
        base.FileDownloading -= value;
      }
    }

    event EventHandler IModuleViewModelBase.FileDownloaded
    {
      add
      {
        base.FileDownloaded += value;
      }
      remove
      {
        base.FileDownloaded -= value;
      }
    }
  }
}
