/*
 * Document panel that links a tree and a data grid to its view model through events. Each
 * DataContext change moves the ExportFile handler from the old view model to the new one, and that
 * handler hands the event's string to the grid's Export. Tree selection is copied into
 * MeetingsViewModel, and unloading the panel calls SaveColumns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using CMS.ViewModels;
using CMS.ViewModels.Meetings;
using CMS.Views.Helpers;

namespace CMS.Views.Meetings
{
  /// <summary>
  ///   Lógica de interacción para WindowMeetings.xaml
  /// </summary>
  public partial class WindowMeetings : Controls.DocumentPanel
  {
    #region Constructors

    public WindowMeetings()
    {
      InitializeComponent();

      Unloaded += Window_Unloaded;

      DataContextChanged += Window_DataContextChanged;
    }

    #endregion

    #region Event Handlers

    private void Window_DataContextChanged(
      object sender,
      DependencyPropertyChangedEventArgs e)
    {
      // Unsubscribing the old view model first keeps it from raising exports into this panel after
      // it has been replaced.
      if (e.OldValue is IModuleViewModelBase vmOld)
      {
        vmOld.ExportFile -= VM_ExportFile;
      }

      if (e.NewValue is IModuleViewModelBase vmNew)
      {
        vmNew.ExportFile += VM_ExportFile;
      }
    }

    private void VM_ExportFile(
      object sender,
      Tools.General.ItemEventArgs<string> e)
    {
      dataGrid.Export(e.Item);
    }

    private void Window_Unloaded(
      object sender,
      RoutedEventArgs e)
    {
      (DataContext as IModuleViewModelBase)?.SaveColumns();
    }

    private void TreeView_SelectedItemChanged(
      object sender,
      RoutedPropertyChangedEventArgs<object> e)
    {
      if (DataContext is MeetingsViewModel vm)
      {
        // A selected node that is not a MeetingModelBase sets the current meeting to null.
        vm.CurrentMeetingModel = treeView.SelectedItem as MeetingModelBase;
      }
    }

    private void Button_PreviewMouseLeftButtonDown(
      object sender,
      MouseButtonEventArgs e)
    {
      // Shows the toggle button's context menu right under it on a left press rather than a right
      // click.
      if (e.ChangedButton == MouseButton.Left)
      {
        if (sender is ToggleButton button)
        {
          var ctxMen = button.ContextMenu;
          ctxMen.PlacementTarget = button;
          ctxMen.Placement = PlacementMode.Bottom;
          ctxMen.IsOpen = true;
        }
      }
    }
    #endregion
  }
}
