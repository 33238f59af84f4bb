/*
 * Credential dialog whose password box is synchronised by hand with a GetCredentialsViewModel.
 * Assigning ViewModel copies the model's password into the box, then listens for edits and writes
 * each change back to the model.
 */
using CMS.ViewModels.QC;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.QC
{
  /// <summary>
  /// Interaction logic for WindowGetCredentials.xaml
  /// </summary>
  public partial class WindowGetCredentials : Window, IView
  {
    public WindowGetCredentials ()
    {
      InitializeComponent();

      Title = CMS.ResX.CMS.QCItem;
    }

    public IViewModel ViewModel
    {
      get { return DataContext as IViewModel; }
      set
      {
        // The handler is detached first so that seeding the box below does not fire
        // PasswordChanged and write the value back to the model.
        passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
        DataContext = value;
        passwordBox.Password = ( DataContext as GetCredentialsViewModel ).Password;
        // The listener is reattached only when a view model is present for changes to flow into.
        if ( DataContext != null )
        {
          passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
        }
      }
    }

    private void PasswordBox_PasswordChanged( object sender , RoutedEventArgs e )
    {
      ( DataContext as GetCredentialsViewModel ).Password = passwordBox.Password;
    }

    private void buttonCancel_Click( object sender , RoutedEventArgs e )
    {
      DialogResult = false;
    }

    private void buttonOK_Click( object sender , RoutedEventArgs e )
    {
      DialogResult = true;
    }
  }
}
