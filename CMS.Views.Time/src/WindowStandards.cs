/*
 * Code-behind for the options dialog, whose view model lives in the data context and whose two
 * buttons close it with a false or true result without validating.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Time
{
    /// <inheritdoc cref="Window" />
    /// <summary>
    /// Interaction logic for WindowStandards.xaml
    /// </summary>
    public partial class WindowStandards : IView
    {
        public WindowStandards()
        {
            InitializeComponent();
            Title = ResX.CMS.Options;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window when it was opened with ShowDialog.
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
