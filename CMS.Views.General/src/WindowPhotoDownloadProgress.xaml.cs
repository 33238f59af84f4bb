/*
 * Shows photo download progress, reusing WindowFileTransferProgress unchanged, including its
 * start-on-activation and close-on-completion behaviour.
 */
namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowPhotoDownloadProgress.xaml
    /// </summary>
    public class WindowPhotoDownloadProgress : WindowFileTransferProgress
    {
        public WindowPhotoDownloadProgress()
        {
        }
    }
}
