/*
 * Code-behind for the project options dialog. OK closes it with a true result only when the view
 * model's Validate call succeeds, and Cancel closes it with false. Tree view events keep the view
 * model's current WBS item in step with the selection.
 */
using System.Windows;
using System.Windows.Input;
using ES.Tools.Core.MVVM;

using CMS.ViewModels;
using CMS.ViewModels.Projects;
using CMS.ResX;


namespace CMS.Views.Projects
{
   /// <summary>
   /// Project options.
   /// </summary>
   public partial class WindowProjectOptions : Window, IView
   {
      #region Public Constructors

      /// <summary>
      /// The default constructor for the class WindowProjectOptions.
      /// </summary>
      public WindowProjectOptions()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.ProjectOptions;
      }

      #endregion Public Constructors

      /// <summary>
      /// The view model is stored as the DataContext, so bindings and the handlers below all read
      /// the same object.
      /// </summary>
      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      private void buttonCancel_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = false;
      }

      private void buttonOK_Click(object sender, RoutedEventArgs e)
      {
         // force validation on text boxes that don't have focus
         if ((DataContext as IValidatingViewModel).Validate())
            DialogResult = true;
      }

      private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
      {
         (DataContext as ProjectOptionsViewModel).CurrentWBSItem = (sender as System.Windows.Controls.TreeView).SelectedItem as WBSTreeViewItem;
      }

      private void TreeView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         // Releasing the left button with either Ctrl key held clears the current WBS item, so the
         // user can end up with no item chosen.
         if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
         {
            (DataContext as ProjectOptionsViewModel).CurrentWBSItem = null;
         }
      }
   }
}
