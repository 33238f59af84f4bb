/*
 * Code-behind for the projects document panel, which passes state between the view model and the
 * data grid through lifecycle events. The view model is flagged once the UI has loaded, and it can
 * ask the grid to export to a file. On unload it saves the grid's columns.
 */
using System;
using System.Windows;
using CMS.ViewModels;
using CMS.ViewModels.Projects;
using CMS.Tools.General;
using CMS.Views.Controls;
using CMS.Views.Helpers;
using System.Windows.Threading;

namespace CMS.Views.Projects
{
   public partial class WindowProjects : DocumentPanel
   {
      #region Public Constructors

      public WindowProjects()
      {
         InitializeComponent();

         Loaded += Window_Loaded;
         Unloaded += Window_Unloaded;
         DataContextChanged += Window_DataContextChanged;
      }

      #endregion Public Constructors

      #region Private Methods

      private void Window_Loaded(object sender, RoutedEventArgs e)
      {
         // Loaded can fire again if the panel is re-added to the visual tree; unsubscribing limits
         // the initialization flag to the first load.
         Loaded -= Window_Loaded;

         IModuleViewModelBase vm = DataContext as IModuleViewModelBase;
         if (vm != null)
            vm.IsUIInitialized = true;
      }

      /// <summary>
      /// The ExportFile subscription moves from the old view model to the new one. As a result only
      /// the current view model triggers exports, and the old one no longer holds a reference to
      /// this panel.
      /// </summary>
      void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         if (e.OldValue is IModuleViewModelBase)
         {
            (e.OldValue as IModuleViewModelBase).ExportFile -= VM_ExportFile;
         }

         if (e.NewValue is IModuleViewModelBase)
         {
            (e.NewValue as IModuleViewModelBase).ExportFile += VM_ExportFile;

            if (e.NewValue is ProjectsViewModel)
            {
               (e.NewValue as ProjectsViewModel).CurrentProject = (e.NewValue as ProjectsViewModel).MyProject;
               // Scrolling waits until ApplicationIdle so the grid has built its rows before
               // ScrollIntoView runs.
               Dispatcher.BeginInvoke(new Action(() =>
               {
                  if ((e.NewValue as ProjectsViewModel).CurrentProject != null)
                     dataGrid.ScrollIntoView((e.NewValue as ProjectsViewModel).CurrentProject);
               }), DispatcherPriority.ApplicationIdle);
            }
         }
      }

      private void VM_ExportFile(object sender, CMS.Tools.General.ItemEventArgs<string> e)
      {
         // The string carried by the event is passed straight to the grid's Export.
         dataGrid.Export(e.Item);
      }

      /// <summary>
      /// This handler stays subscribed, so the columns are saved on every unload.
      /// </summary>
      private void Window_Unloaded(object sender, RoutedEventArgs e)
      {
         (DataContext as IModuleViewModelBase)?.SaveColumns();
      }

      #endregion Private Methods
   }
}
