/*
 * Dialog for editing a QC template. The view model is the DataContext and must implement
 * IValidatingViewModel, because OK closes the window only after validation succeeds. Pressing
 * Delete in a combo box clears its choice.
 */
using CMS.ViewModels;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Input;
using CMS.ResX;
using Controls = System.Windows.Controls;

namespace CMS.Views.QC
{
  /// <summary>
  /// Interaction logic for WindowAddQCTemplate.xaml
  /// </summary>
  public partial class WindowAddQCTemplate : Window, IView
  {
    public WindowAddQCTemplate ()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.QCTemplate;
    }

    public IViewModel ViewModel
    {
      get { return DataContext as IViewModel; }
      set { DataContext = value; }
    }

    private void buttonCancel_Click( object sender , RoutedEventArgs e )
    {
      DialogResult = false;
    }

    private void buttonOK_Click( object sender , RoutedEventArgs e )
    {
      // A failed Validate leaves DialogResult unset, so the dialog stays open for correction.
      if ( ( DataContext as IValidatingViewModel ).Validate() )
      {
        DialogResult = true;
      }
    }

    private void ComboBox_KeyDown( object sender, KeyEventArgs e )
    {
      // Setting SelectedItem to null empties the combo box, and closing the drop-down stops a list
      // left open from reselecting an entry.
      if( e.Key == Key.Delete )
      {
        ( sender as System.Windows.Controls.ComboBox ).SelectedItem = null;
        ( sender as System.Windows.Controls.ComboBox ).IsDropDownOpen = false;
      }
    }
  }
}
