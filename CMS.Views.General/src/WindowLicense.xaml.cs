/*
 * Code-behind for a license dialog: assigning ViewModel sets the DataContext and subscribes to the
 * view model's CloseWindow event, which ends the dialog with DialogResult true, while Cancel ends
 * it with false.
 */
using System;
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.General
{
    public partial class WindowLicense : IView
    {
        public WindowLicense()
        {
            InitializeComponent();
            Title = ResX.CMS.License;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set
            {
                DataContext = value;
                (value as ViewModels.General.LicenseViewModel).CloseWindow +=
                    (object sender, EventArgs args) => { DialogResult = true; };
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            DialogResult = false;
        }
    }
}
