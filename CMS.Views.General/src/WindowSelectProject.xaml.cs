namespace CMS.Views.General
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    using CMS.Model;
    using CMS.ViewModels.General;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Picks a project, or several when the view model allows it (SelectedProjects); a double
    /// click picks the project and closes the dialog.
    /// </summary>
    public partial class WindowSelectProject : Window, IView
    {
        public WindowSelectProject()
        {
            InitializeComponent();
            Title = ResX.CMS.Projects;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set
            {
                DataContext = value;
                var viewModel = value as SelectProjectViewModel;
                dataGrid.SelectionMode = viewModel.MultiSelect ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
                viewModel.CloseWindowRequested += (sender, args) => DialogResult = true;
            }
        }

        /// <summary>
        /// A grid's selected items can't be bound, so they are handed to the view model here.
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = (DataContext as SelectProjectViewModel).SelectedProjects;
            foreach (Project project in e.RemovedItems)
            {
                selected.Remove(project);
            }
            foreach (Project project in e.AddedItems)
            {
                selected.Add(project);
            }
        }

        private void List_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var project = (sender as Selector).SelectedItem;
            var command = (DataContext as SelectProjectViewModel).SelectProjectCommand;
            if (command.CanExecute(project))
            {
                command.Execute(project);
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
