using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Time
{
    /// <summary>
    /// Interaction logic for WindowPerformance.xaml: the times of a booking on a project.
    /// </summary>
    public partial class WindowPerformance : Window, IView
    {
        public WindowPerformance()
        {
            InitializeComponent();
            Title = ResX.CMS.EditPerformance;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The window closes only when the times pass TimePerformanceValidationRule.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if (gridPerformance.BindingGroup.CommitEdit())
                DialogResult = true;
        }
    }
}
