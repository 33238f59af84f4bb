/*
 * Document panel for the QC module. It moves the ExportFile subscription to whichever
 * IModuleViewModelBase becomes the DataContext, and sends each export to the data grid. It saves
 * column layout on unload and reports the tree selection to QCViewModel. Clicking the tree, or
 * Ctrl-clicking a selected item, clears selection on every node in PhaseTradeTreeView.
 */
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.QC;
using CMS.Views.Helpers;
using CMS.WPF.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CMS.Views.QC
{
  /// <summary>
  /// Interaction logic for WindowQC.xaml
  /// </summary>
  public partial class WindowQC : Views.Controls.DocumentPanel
  {
    public WindowQC ()
    {
      InitializeComponent();
      Unloaded += Window_Unloaded;
      DataContextChanged += Window_DataContextChanged;
    }

    void Window_DataContextChanged( object sender , DependencyPropertyChangedEventArgs e )
    {
      // Unsubscribing the old view model stops a replaced model from still triggering exports of
      // this grid.
      if( ( e.OldValue as ViewModels.IModuleViewModelBase ) is ViewModels.IModuleViewModelBase vm )
      {
        vm.ExportFile -= VM_ExportFile;
      }

      if( ( e.NewValue as ViewModels.IModuleViewModelBase ) is ViewModels.IModuleViewModelBase vm2 )
      {
        vm2.ExportFile += VM_ExportFile;
      }
    }

    private void VM_ExportFile( object sender , ItemEventArgs<string> e )
    {
      // The event's string item is passed straight to the grid's Export as its target.
      dataGrid.Export( e.Item );
    }

    private void Window_Unloaded( object sender , RoutedEventArgs e )
    {
      ( DataContext as ViewModels.IModuleViewModelBase )?.SaveColumns();
    }

    /// <summary>
    /// Only TreeViewContainerItem&lt;IOption&gt; selections reach the view model; any other item
    /// type arrives as null.
    /// </summary>
    private void TreeView_SelectedItemChanged( object sender , RoutedPropertyChangedEventArgs<object> e )
    {
      ( DataContext as QCViewModel ).SelectedTreeItem = ( sender as TreeView ).SelectedItem as TreeViewContainerItem<IOption>;
    }

    private void TreeViewItem_MouseLeftButtonDown( object sender , MouseButtonEventArgs e )
    {
      // Only Ctrl plus a click on an already selected item clears the selection; a plain click
      // does not.
      if( Keyboard.IsKeyDown( Key.LeftCtrl )
        || Keyboard.IsKeyDown( Key.RightCtrl ) )
      {
        if( sender is TreeViewItem treeViewItem
          && treeViewItem.IsSelected )
        {
          foreach( TreeViewContainerItem<IOption> node in PhaseTradeTreeView.Items )
          {
            Deselect( node );
          }

          // Marking the event handled keeps later handlers on the route from acting on this click.
          e.Handled = true;
        }
      }
    }

    private void TreeView_MouseLeftButtonDown( object sender , MouseButtonEventArgs e )
    {
      foreach( TreeViewContainerItem<IOption> node in PhaseTradeTreeView.Items )
      {
        Deselect( node );
      }
    }

    /// <summary>
    /// Clears IsSelected on the node and then, depth first, on every descendant in Children.
    /// </summary>
    private void Deselect( TreeViewContainerItem<IOption> item )
    {
      item.IsSelected = false;
      foreach( TreeViewContainerItem<IOption> child in item.Children )
      {
        Deselect( child );
      }
    }
  }
}
