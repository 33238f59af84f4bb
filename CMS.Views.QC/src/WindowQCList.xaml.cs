/*
 * Checklist dialog for QC lists. On load, keyboard focus goes to the name box. Setting ViewModel
 * requires a QCListViewModel and hooks its RequestEndEdit so the grid commits its edit and moves
 * focus down. Toggle buttons open their context menus on a left press, and the menu's open and
 * closed events keep the button's checked state in step.
 */
using CMS.ViewModels.QC;
using CMS.WPF;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Controls = System.Windows.Controls;
using CMS.ResX;

namespace CMS.Views.QC
{
  /// <summary>
  /// Interaction logic for WindowQCList.xaml
  /// </summary>
  public partial class WindowQCList : Window, IView
  {
    public WindowQCList ()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.Checklist;

      Loaded += ( sender, args ) =>
      {
        Keyboard.Focus( TextBoxName );
      };
    }

    public IViewModel ViewModel
    {
      get { return this.DataContext as IViewModel; }
      // The cast assumes a QCListViewModel; a handler is added on every assignment.
      set
      {
        this.DataContext = value;
        ( this.DataContext as QCListViewModel).RequestEndEdit += ( sender, args ) =>
        {
          // Committing before moving focus keeps the pending cell value in the grid before focus
          // moves down.
          Grid.CommitEdit();
          Grid.MoveFocus( new TraversalRequest( FocusNavigationDirection.Down ) );
        };
      }
    }

    private void buttonCancel_Click( object sender , RoutedEventArgs e )
    {
      DialogResult = false;
    }

    private void buttonOK_Click( object sender , RoutedEventArgs e )
    {
      DialogResult = true;
    }

    /// <summary>
    /// Opens the button's own ContextMenu below it instead of letting the press toggle the button.
    /// </summary>
    private void Button_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
      if ( sender is ToggleButton button )
      {
        ContextMenu menu = button.ContextMenu;
        if ( menu != null )
        {
          menu.PlacementTarget = button;
          menu.Placement = PlacementMode.Bottom;
          menu.IsOpen = true;
        }
      }
      // This is set even when no menu exists, so the ToggleButton never toggles itself;
      // ContextMenu_Opened and ContextMenu_Closed drive IsChecked instead.
      e.Handled = true;
    }

    private void ContextMenu_Opened( object sender, RoutedEventArgs e )
    {
      if ( sender is ContextMenu menu )
      {
        // Climbs from the menu to its nearest ToggleButton parent; if none is found, nothing
        // changes.
        if ( WPFTreeHelper.GetParent<ToggleButton>( menu ) is ToggleButton button )
        {
          button.IsChecked = true;
        }
      }
    }

    private void ContextMenu_Closed( object sender, RoutedEventArgs e )
    {
      if ( sender is ContextMenu menu )
      {
        if ( WPFTreeHelper.GetParent<ToggleButton>( menu ) is ToggleButton button )
        {
          button.IsChecked = false;
        }
      }
    }
  }
}
