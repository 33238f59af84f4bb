#region Using Directives
using System.Windows;
using System.Windows.Controls;
using CMS.ViewModels.Acquisition;
using ES.Tools.Core.MVVM;
#endregion

namespace CMS.Views.Acquisition
{
    /// <summary>
    /// Enter project data dialog.
    /// </summary>
    public partial class WindowEnterProjectData : Window, IView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WindowEnterProjectData()
        {
            // There is no Cancel handler, so the only result this code sets is true.
            InitializeComponent();

            Title = ResX.CMS.ProjectData;
        }

        /// <summary>
        /// Set view model for data binding.
        /// </summary>
        public IViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Returns true without committing a binding group.
            DialogResult = true;
        }
    }
}
