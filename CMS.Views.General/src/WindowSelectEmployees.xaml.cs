/*
 * Setting the view model fixes the list box's selection mode from its MultiSelect flag. From then
 * on, each selection change adds and removes only the changed employees in the view model's
 * SelectedEmployees collection. OK, and a double click on a selected employee, close the dialog
 * with a true result only after the view model's validation passes. Cancel closes it with false.
 */
namespace CMS.Views.General
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using CMS.Model;
    using CMS.ViewModels;
    using CMS.ViewModels.General;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Picks a company and one of its employees, or several when the view model allows it
    /// (SelectedEmployees).
    /// </summary>
    public partial class WindowSelectEmployees : Window, IView
    {
        public WindowSelectEmployees()
        {
            InitializeComponent();
            Title = ResX.CMS.Employees;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set
            {
                DataContext = value;
                // The mode is read only when the view model is set, so a later change of
                // MultiSelect doesn't change the list box.
                listBoxEmployees.SelectionMode = (value as SelectEmployeesViewModel).MultiSelect ? SelectionMode.Extended : SelectionMode.Single;
            }
        }

        /// <summary>
        /// A list box's selected items can't be bound, so they are handed to the view model here.
        /// </summary>
        private void listBoxEmployees_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the items that changed are applied, so the collection follows the list box step
            // by step rather than being rebuilt.
            var selected = (DataContext as SelectEmployeesViewModel).SelectedEmployees;
            foreach (Employee employee in e.RemovedItems)
            {
                selected.Remove(employee);
            }
            foreach (Employee employee in e.AddedItems)
            {
                selected.Add(employee);
            }
        }

        private void listBoxEmployees_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With nothing selected a double click does nothing, and the dialog stays open.
            if (listBoxEmployees.SelectedItem != null)
            {
                // Going through the OK handler means the view model's validation applies here too.
                buttonOK_Click(sender, e);
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if ((ViewModel as IValidatingViewModel).Validate())
            {
                DialogResult = true;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
