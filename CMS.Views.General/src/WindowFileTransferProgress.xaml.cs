/*
 * Starts a file transfer the first time the window is activated and closes the window when the
 * assigned view model reports completion. When there is only one file, the overall progress is
 * hidden; the assigned value must implement IFileTransferViewModel.
 */
namespace CMS.Views.General
{
    using System;
    using System.Windows;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowFileTransferProgress.xaml
    /// </summary>
    public partial class WindowFileTransferProgress : Window, IView
    {
        public WindowFileTransferProgress()
        {
            InitializeComponent();
            Title = ResX.CMS.FileTransfer;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set
            {
                DataContext = value;
                // The handler removes itself, so the transfer starts once, after the window is
                // shown, and not again on later reactivations.
                Activated += WindowFileUpload_Activated;
                (value as IFileTransferViewModel).TransferCompleted += (sender, args) =>
                {
                    Close();
                };
                // With a single file, the total bar and its text add nothing, so only the per-file
                // bar remains, enlarged to a height of 20.
                if ((value as IFileTransferViewModel).TotalFiles == 1)
                {
                    this.progressBarTotalProgress.Visibility = Visibility.Collapsed;
                    this.progressBarText.Visibility = Visibility.Collapsed;
                    this.progressBarFileProgress.Height = 20;
                }
            }
        }

        private void WindowFileUpload_Activated(object sender, EventArgs e)
        {
            Activated -= WindowFileUpload_Activated;
            (DataContext as IFileTransferViewModel).StartTransfer();
        }
    }
}
