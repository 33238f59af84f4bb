/*
 * Code-behind for the photo upload window: besides the IView members that bind the view model as
 * DataContext, it takes image files dropped onto a list view and appends their paths to the
 * UploadPhotosViewModel's PhotosToUpload. Delete on a combo box clears its selection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CMS.ViewModels.Photos;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Photos
{
    public partial class WindowUploadPhotos : Window, IView
    {
        public WindowUploadPhotos()
        {
            InitializeComponent();
            Title = ResX.CMS.UploadPhotos;
        }

        #region IView

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        bool? IView.ShowDialog() => ShowDialog();

        Window IView.Owner
        {
            get => Owner;
            set => Owner = value;
        }

        void IView.Show() => Show();
        void IView.Hide() => Hide();
        void IView.Close() => Close();
        bool IView.Topmost
        {
            get => Topmost;
            set => Topmost = value;
        }

        #endregion

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }

        private void ListView_Drop(object sender, DragEventArgs e)
        {
            // The extension is lower-cased before the check, so "IMG.JPG" gives ".jpg" and passes.
            // "notes.txt" is skipped, as is a name with no extension, which gives "".
            var imageExtensions = new List<string>
            {
                ".jpg", ".jpeg", ".bmp", ".png"
            };
            foreach (string path in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                // File.Exists is false for folders, so a dropped directory is ignored and never
                // added as a photo.
                if (File.Exists(path) &&
                    imageExtensions.Contains(Path.GetExtension(path)?.ToLowerInvariant()
                        )
                    )
                {
                    ((this.DataContext as UploadPhotosViewModel)!).PhotosToUpload.Add(path);
                }
            }
        }

        private void ListView_DragEnter(object sender, DragEventArgs e)
        {
            // Setting Effects to None shows the no-drop cursor when the data carries no file list
            // or the drag began on the list view itself.
            if (!e.Data.GetDataPresent(DataFormats.FileDrop, false) ||
                sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
        }
    }
}
