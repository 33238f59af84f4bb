/*
 * Shows photo upload progress; the empty constructor runs the base constructor, which loads the
 * shared layout and title.
 */
namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowPhotoUploadProgress.xaml
    /// </summary>
    public class WindowPhotoUploadProgress : WindowFileTransferProgress
    {
        public WindowPhotoUploadProgress()
        {
        }
    }
}
