/*
 * Employee edit dialog bound to its view model through DataContext. OK commits the window's
 * binding group and closes with true only if its validation rules pass, and Cancel closes with
 * false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

using ES.Tools.Core.MVVM;

namespace CMS.Views.Addresses
{
  /// <summary>
  /// Interaction logic for WindowEmployee.xaml
  /// </summary>
  public partial class WindowEmployee : Window, ES.Tools.Core.MVVM.IView
  {
    public WindowEmployee()
    {
      InitializeComponent();

      this.Title = ResX.CMS.Employee;
    }

    public IViewModel ViewModel
    {
      get
      {
        return this.DataContext as IViewModel;
      }

      set
      {
        this.DataContext = value;
      }
    }

    private void buttonCancel_Click( object sender, RoutedEventArgs e )
    {
      this.DialogResult = false;
    }

    private void buttonOK_Click( object sender, RoutedEventArgs e )
    {
      // CommitEdit returns false when a rule fails, which keeps the window open.
      if ( BindingGroup.CommitEdit() )
      {
        this.DialogResult = true;
      }
    }

    /// <summary>
    /// Delete resets the combo box to no selection and closes its drop-down.
    /// </summary>
    private void ComboBox_KeyDown( object sender, KeyEventArgs e )
    {
      if ( e.Key == Key.Delete )
      {
        ( sender as ComboBox ).SelectedItem = null;
        ( sender as ComboBox ).IsDropDownOpen = false;
      }
    }

    /// <summary>
    /// Holding either Alt key gives a hovered text box a hand cursor and an underline; otherwise
    /// the normal text cursor returns.
    /// </summary>
    private void TextBox_MouseMove( object sender, MouseEventArgs e )
    {
      if ( Keyboard.IsKeyDown( Key.LeftAlt ) || Keyboard.IsKeyDown( Key.RightAlt ) )
      {
        ( sender as TextBox ).Cursor = Cursors.Hand;
        ( sender as TextBox ).TextDecorations = TextDecorations.Underline;
      }
      else
      {
        ( sender as TextBox ).Cursor = Cursors.IBeam;
        ( sender as TextBox ).TextDecorations = null;
      }
    }
    /// <summary>
    /// Commits and validates pending edits without closing the window.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      BindingGroup.CommitEdit();
    }
  }
}
