using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

using CMS.Tools.General;
using CMS.ViewModels.Ribbon;
using CMS.ViewModels.Filters;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels
{
    /// <summary>
    /// Contract for view models hosted as modules: progress and persistence events, filter and
    /// ribbon hooks, and module metadata.
    /// </summary>
    public interface IModuleViewModelBase : IViewModel
    {

        #region events

        /// <summary>
        /// The start progress
        /// </summary>
        event EventHandler StartProgress;

        /// <summary>
        /// The end progress
        /// </summary>
        event EventHandler EndProgress;

        /// <summary>
        /// The progress
        /// </summary>
        event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// The loading
        /// </summary>
        event EventHandler Loading;

        /// <summary>
        /// The loaded
        /// </summary>
        event EventHandler Loaded;

        /// <summary>
        /// The saving
        /// </summary>
        event EventHandler Saving;

        /// <summary>
        /// The saved
        /// </summary>
        event EventHandler Saved;

        /// <summary>
        /// The file uploading
        /// </summary>
        event EventHandler FileUploading;

        /// <summary>
        /// The file uploaded
        /// </summary>
        event EventHandler FileUploaded;

        /// <summary>
        /// The file downloading
        /// </summary>
        event EventHandler FileDownloading;

        /// <summary>
        /// The file downloaded
        /// </summary>
        event EventHandler FileDownloaded;

        /// <summary>
        /// Event to export files
        /// </summary>
        event EventHandler<ItemEventArgs<string>> ExportFile;

        /// <summary>
        /// Event to start main module
        /// </summary>
        event EventHandler<ItemEventArgs<IModuleViewModelBase>> StartMainModule;

        #endregion

        #region properties

        /// <summary>
        /// Returns the underlying module type
        /// </summary>
        ModuleType Module { get; }

        /// <summary>
        /// Exports the module's list to a file the user chooses.
        /// </summary>
        ICommand ExportDataCommand { get; }

        /// <summary>
        /// Saves the columns.
        /// </summary>
        void SaveColumns();

        #endregion

        #region Public methods

        /// <summary>
        /// Gets or sets a value indicating whether the UI of this instance is initialized.
        /// </summary>
        bool IsUIInitialized { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is busy.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is busy; otherwise, <c>false</c>.
        /// </value>
        bool IsBusy { get; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the icon source.
        /// </summary>
        /// <value>
        /// The icon source.
        /// </value>
        ImageSource IconSource { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is project based.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is project based; otherwise, <c>false</c>.
        /// </value>
        bool IsProjectBased { get; }

        /// <summary>
        /// Unregisters the events
        /// </summary>
        void UnregisterEvents();

        /// <summary>
        /// Adds and activates all necessary filters.
        /// </summary>
        void SetFilters();

        /// <summary>
        /// Hides all module-related filter options.
        /// </summary>
        void RemoveFilters();

        /// <summary>
        /// Gets the ribbon main tab items.
        /// </summary>
        /// <returns></returns>
        IList<GroupDefinition> GetRibbonMainTabItems();

        #endregion
    }
}
