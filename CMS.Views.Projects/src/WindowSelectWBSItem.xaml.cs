/*
 * Code-behind for the WBS item selection dialog. Tree view events keep the view model's current
 * item in step with the selection, and OK closes the dialog only after validation succeeds.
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
   /// Selection of a WBS item.
   /// </summary>
   public partial class WindowSelectWBSItem : Window, IView
   {
      public WindowSelectWBSItem()
      {
         InitializeComponent();
         Title = CMS.ResX.CMS.WBSItem;
      }

      public IViewModel ViewModel { get { return DataContext as IViewModel; } set { DataContext = value; } }

      private void buttonCancel_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = false;
      }

      /// <summary>
      /// Validating here also covers text boxes that never lost focus; on failure the dialog stays
      /// open.
      /// </summary>
      private void buttonOK_Click(object sender, RoutedEventArgs e)
      {
         // force validation on text boxes that don't have focus
         if ((DataContext as IValidatingViewModel).Validate())
            DialogResult = true;
      }

      /// <summary>
      /// A selected object that is not a WBSTreeViewItem becomes null through the as cast.
      /// </summary>
      private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
      {
         (DataContext as SelectWBSItemViewModel).CurrentWBSItem = (sender as System.Windows.Controls.TreeView).SelectedItem as WBSTreeViewItem;
      }

      private void TreeView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         // Holding either Ctrl key during a left-button release clears the current item, so no
         // item can be chosen.
         if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
         {
            (DataContext as SelectWBSItemViewModel).CurrentWBSItem = null;
         }
      }
   }
}
