/*
 * Backs a WPF image editor for one stored photo. It loads the photo record through the photos
 * controller, downloads the image bytes the first time Source is read, and keeps a list of drawn
 * annotation elements with one current selection. Tool commands switch six exclusive button flags
 * and a help text, and the selected element decides which property groups the context panel shows.
 * Save, save-copy and export all ask the view, through ImageRequested, to render the annotated
 * image into bytes in a given format. Save and save-copy upload those bytes, then repoint or
 * create the photo record in a FileUploaded handler and reload Source from the same bytes.
 */
using CMS.Model;
using System.Windows.Input;
using ES.Tools.Core.MVVM;
using System.Linq.Expressions;
using Microsoft.Win32;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows;
using CMS.WPF.Drawing;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Ink;
using System;
using CMS.Tools.General;
using CMS.Controllers.Files;
using CMS.ViewModels.Photos.ImageEditor;
using CMS.Controllers.Photos;
using CMS.ViewModels.Photos;

namespace CMS.ViewModels.Photos
{
    public class ImageEditorViewModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// Cached decoded image; null until Source is first read, and replaced directly by the save
        /// commands after an upload.
        /// </summary>
        private ImageSource source;

        /// <summary>
        /// Used to read the photo record, to add a copy and to persist record changes after an
        /// upload.
        /// </summary>
        private readonly PhotosController manager;

        /// <summary>
        /// File store taken from FileManagerFactory in the constructor; it serves downloads,
        /// uploads and deletes of image files, each keyed by a Guid.
        /// </summary>
        private readonly IFileManager fileManager;

        #endregion

        #region Constructors

        /// <summary>
        /// The photo is fetched immediately, so Source can be read right after construction; the
        /// image bytes are not downloaded until then.
        /// </summary>
        public ImageEditorViewModel(PhotosController manager, int photoID)
            : base()
        {
            this.manager = manager;

            fileManager = FileManagerFactory.Instance.FileManager;
            // Any error the file manager reports is shown to the user as a non-modal error
            // notification rather than thrown back to the command that caused it.
            fileManager.Error += new EventHandler<CMS.Tools.General.ErrorEventArgs>((sender, args) =>
                {
                    CMS.Infrastructure.UserNotifications.UserNotificationService.Instance.Notify(args.Message, CMS.Infrastructure.UserNotifications.MessageType.Error, false);
                });

            Photo = manager.GetPhoto(photoID);
        }

        #endregion

        #region Properties

        public Photo Photo { get; private set; }

        /// <summary>
        /// Lazily downloads and decodes the photo file on first access, then returns the cached
        /// image until a save replaces it.
        /// </summary>
        public ImageSource Source
        {
            get
            {
                if (source == null)
                {
                    // The file is looked up by the photo's GUID; the stored CRC, when present, is
                    // passed on as a uint, and null is passed when the photo has none. GUID must
                    // have a value or .Value throws.
                    byte[] data = fileManager.Download(Photo.GUID.Value, (Photo.CRC == null ? (uint?)null : (uint)Photo.CRC.Value));
                    source = Images.LoadImage(data);
                }
                return source;
            }
        }

        /// <summary>
        /// The six tool flags below have private setters that raise no notification themselves;
        /// setButtons changes them together and then raises PropertyChanged for each one.
        /// </summary>
        public bool SelectButtonSelected
        {
            get;
            private set;
        }

        public bool AddLineButtonSelected
        {
            get;
            private set;
        }

        public bool AddRectangleButtonSelected
        {
            get;
            private set;
        }


        public bool AddEllipseButtonSelected
        {
            get;
            private set;
        }

        public bool AddPolygonButtonSelected
        {
            get;
            private set;
        }
        public bool AddTextButtonSelected
        {
            get;
            private set;
        }

        /// <summary>
        /// True whenever an element is selected; set and announced only by setContext.
        /// </summary>
        public bool IsContextVisible
        {
            get;
            private set;
        }

        public bool ContextMenuSelected
        {
            get;
            private set;
        }

        /// <summary>
        /// The three Show flags are only recalculated while an element is selected, so they keep
        /// their last values after the selection is cleared.
        /// </summary>
        public bool ShowLineData
        {
            get;
            private set;
        }

        public bool ShowFillData
        {
            get;
            private set;
        }

        public bool ShowFontData
        {
            get;
            private set;
        }

        #endregion

        #region Events

        public event EventHandler CloseRequested;

        public event EventHandler<RequestImageEventArgs> ImageRequested;

        #endregion

        #region Commands

        private ObservableCollection<FrameworkElement> items;

        /// <summary>
        /// Created on first access; being an ObservableCollection, its adds, removes and inserts
        /// reach the view, and list order is the drawing order used by the front and back commands.
        /// </summary>
        public ObservableCollection<FrameworkElement> Items
        {
            get
            {
                if (items == null)
                {
                    items = new ObservableCollection<FrameworkElement>();
                }
                return items;
            }
        }

        private FrameworkElement selectedItem;

        /// <summary>
        /// Setting a new value raises the change and then calls setContext, so the context flags
        /// always follow the selection; assigning the current value again does nothing.
        /// </summary>
        public FrameworkElement SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged(() => SelectedItem);
                    setContext();
                }
            }
        }

        private string helpText = null;

        public string HelpText
        {
            get
            {
                return helpText;
            }
            set
            {
                if (helpText != value)
                {
                    helpText = value;
                    OnPropertyChanged(() => HelpText);
                }
            }
        }

        /// <summary>
        /// The tools the editor offers; setButtons maps each one to its button flag and help text.
        /// </summary>
        private enum DrawigTools
        {
            Select,
            Line,
            Rectangle,
            Ellipse,
            Polygon,
            Text
        }

        private ICommand selectCommand;
        public ICommand SelectCommand
        {
            get
            {
                if (selectCommand == null)
                {
                    // Every command here is created on first access and then reused, so bindings
                    // always get the same instance.
                    selectCommand = new ActionCommand((param) => selectCommandExecute(), (param) => selectCommandCanExecute);
                }
                return selectCommand;
            }
        }
        private void selectCommandExecute()
        {
            setButtons(DrawigTools.Select);
        }
        private bool selectCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        private ICommand deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new ActionCommand((param) => deleteCommandExecute(), (param) => deleteCommandCanExecute);
                }
                return deleteCommand;
            }
        }
        /// <summary>
        /// After removal, a new selection is chosen by position. With items A, B, C, deleting B
        /// (index 1) leaves two items, 1 &lt; 1 is false, so A at index 0 is selected; deleting A
        /// (index 0) gives 0 &lt; 1, so the element now at index 0, B, is selected. Deleting the
        /// last remaining item selects null.
        /// </summary>
        private void deleteCommandExecute()
        {
            int index = Items.IndexOf(SelectedItem);
            Items.Remove(SelectedItem);
            if (index < Items.Count - 1)
            {
                SelectedItem = Items[index];
            }
            else
            {
                if (Items.Count > 0)
                {
                    SelectedItem = Items[0];
                }
                else
                {
                    SelectedItem = null;
                }
            }
        }
        /// <summary>
        /// Delete is only enabled while something is selected, which the execute step relies on.
        /// </summary>
        private bool deleteCommandCanExecute
        {
            get
            {
                return SelectedItem != null;
            }
        }

        private ICommand addLineCommand;
        public ICommand AddLineCommand
        {
            get
            {
                if (addLineCommand == null)
                {
                    addLineCommand = new ActionCommand((param) => addLineCommandExecute(), (param) => addLineCommandCanExecute);
                }
                return addLineCommand;
            }
        }
        private void addLineCommandExecute()
        {
            setButtons(DrawigTools.Line);
        }
        private bool addLineCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        private ICommand addRectangleCommand;
        public ICommand AddRectangleCommand
        {
            get
            {
                if (addRectangleCommand == null)
                {
                    addRectangleCommand = new ActionCommand((param) => addRectangleCommandExecute(), (param) => addRectangleCommandCanExecute);
                }
                return addRectangleCommand;
            }
        }
        private void addRectangleCommandExecute()
        {
            setButtons(DrawigTools.Rectangle);
        }
        private bool addRectangleCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        private ICommand addEllipseCommand;
        public ICommand AddEllipseCommand
        {
            get
            {
                if (addEllipseCommand == null)
                {
                    addEllipseCommand = new ActionCommand((param) => addEllipseCommandExecute(), (param) => addEllipseCommandCanExecute);
                }
                return addEllipseCommand;
            }
        }
        private void addEllipseCommandExecute()
        {
            setButtons(DrawigTools.Ellipse);
        }
        private bool addEllipseCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        private ICommand addPolygonCommand;
        public ICommand AddPolygonCommand
        {
            get
            {
                if (addPolygonCommand == null)
                {
                    addPolygonCommand = new ActionCommand((param) => addPolygonCommandExecute(), (param) => addPolygonCommandCanExecute);
                }
                return addPolygonCommand;
            }
        }
        private void addPolygonCommandExecute()
        {
            setButtons(DrawigTools.Polygon);
        }
        private bool addPolygonCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        private ICommand addTextCommand;
        public ICommand AddTextCommand
        {
            get
            {
                if (addTextCommand == null)
                {
                    addTextCommand = new ActionCommand((param) => addTextCommandExecute(), (param) => addTextCommandCanExecute);
                }
                return addTextCommand;
            }
        }
        private void addTextCommandExecute()
        {
            setButtons(DrawigTools.Text);
        }
        private bool addTextCommandCanExecute
        {
            get
            {
                return true;
            }
        }

        private ICommand moveToFrontCommand;
        public ICommand MoveToFrontCommand
        {
            get
            {
                if (moveToFrontCommand == null)
                {
                    moveToFrontCommand = new ActionCommand((param) => moveToFrontCommandExecute(), (param) => moveToFrontCommandCanExecute);
                }
                return moveToFrontCommand;
            }
        }
        /// <summary>
        /// Removing and re-adding moves the element to the end of Items, the topmost position in
        /// drawing order. The reassignment restores the selection if it was cleared while the
        /// element was out of the list; if the field still holds it, the setter does nothing.
        /// </summary>
        private void moveToFrontCommandExecute()
        {
            FrameworkElement selectedItem = SelectedItem;
            Items.Remove(selectedItem);
            Items.Add(selectedItem);
            SelectedItem = selectedItem;
        }
        private bool moveToFrontCommandCanExecute
        {
            get
            {
                // Disabled when the selection is already last, for example index 2 of 3 items.
                return Items.Count > 0 && SelectedItem != null && Items.IndexOf(SelectedItem) < Items.Count - 1;
            }
        }

        private ICommand moveToBackCommand;
        public ICommand MoveToBackCommand
        {
            get
            {
                if (moveToBackCommand == null)
                {
                    moveToBackCommand = new ActionCommand((param) => moveToBackCommandExecute(), (param) => moveToBackCommandCanExecute);
                }
                return moveToBackCommand;
            }
        }
        /// <summary>
        /// Same as bring-to-front, but reinserts at index 0, the bottom of the drawing order.
        /// </summary>
        private void moveToBackCommandExecute()
        {
            FrameworkElement selectedItem = SelectedItem;
            Items.Remove(selectedItem);
            Items.Insert(0, selectedItem);
            SelectedItem = selectedItem;
        }
        private bool moveToBackCommandCanExecute
        {
            get
            {
                return Items.Count > 0 && SelectedItem != null && Items.IndexOf(SelectedItem) > 0;
            }
        }

        private ICommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new ActionCommand((param) => SaveCommandExecute(), (param) => SaveCommandCanExecute);
                }
                return saveCommand;
            }
        }
        /// <summary>
        /// Clears the selection first, which hides the context panel, then asks the view to render
        /// the image as JPEG. The handler is invoked without a null check; the can-execute check
        /// keeps the command disabled while no handler is attached. A null byte array from the view
        /// means nothing is uploaded or changed.
        /// </summary>
        private void SaveCommandExecute()
        {
            SelectedItem = null;
            RequestImageEventArgs args = new RequestImageEventArgs(Images.BitmapSourceFormat.JPEG);
            ImageRequested(this, args);
            if (args.ImageByteArray != null)
            {
                Guid oldGUID = Photo.GUID.Value;
                // The handler is attached only around the Upload call, so it sees the upload only
                // if FileUploaded is raised before Upload returns.
                fileManager.FileUploaded += new EventHandler<ItemEventArgs<Guid>>(FileManager_FileUploaded);
                fileManager.Upload(args.ImageByteArray);
                // The editor's image is reloaded from the rendered bytes rather than downloaded
                // again under the new GUID.
                source = Images.LoadImage(args.ImageByteArray);
                OnPropertyChanged(() => Source);
                fileManager.FileUploaded -= new EventHandler<ItemEventArgs<Guid>>(FileManager_FileUploaded);
            }
        }

        /// <summary>
        /// Points the current photo at the newly uploaded file, saves the record and only then
        /// deletes the old file; if saving throws, the delete is not reached and the old file
        /// remains.
        /// </summary>
        void FileManager_FileUploaded(object sender, ItemEventArgs<Guid> e)
        {
            Guid oldGUID = Photo.GUID.Value;
            Photo.GUID = e.Item;
            manager.SaveChanges();
            fileManager.Delete(oldGUID);
        }

        /// <summary>
        /// Save, save-copy and export are enabled only while the view has subscribed to
        /// ImageRequested.
        /// </summary>
        private bool SaveCommandCanExecute
        {
            get
            {
                return ImageRequested != null;
            }
        }

        private ICommand saveCopyCommand;
        public ICommand SaveCopyCommand
        {
            get
            {
                if (saveCopyCommand == null)
                {
                    saveCopyCommand = new ActionCommand((param) => saveCopyCommandExecute(), (param) => saveCopyCommandCanExecute);
                }
                return saveCopyCommand;
            }
        }
        /// <summary>
        /// Renders the annotated image as JPEG and uploads it as a new file; the record work
        /// happens in fileManager_FileUploaded2, which is attached only for the duration of the
        /// Upload call. The original photo and its file are left untouched.
        /// </summary>
        private void saveCopyCommandExecute()
        {
            SelectedItem = null;

            RequestImageEventArgs args = new RequestImageEventArgs(Images.BitmapSourceFormat.JPEG);
            ImageRequested(this, args);
            if (args.ImageByteArray != null)
            {
                fileManager.FileUploaded += new EventHandler<ItemEventArgs<Guid>>(fileManager_FileUploaded2);
                fileManager.Upload(args.ImageByteArray);
                fileManager.FileUploaded -= new EventHandler<ItemEventArgs<Guid>>(fileManager_FileUploaded2);

                source = Images.LoadImage(args.ImageByteArray);
                OnPropertyChanged(() => Source);
            }
        }

        /// <summary>
        /// Creates a new photo record that copies the current one's descriptive and size fields,
        /// stamps FileDate with the current time and takes the uploaded file's GUID. Photo then
        /// refers to the copy, so later saves in this editor change the copy, not the original.
        /// </summary>
        private void fileManager_FileUploaded2(object sender, ItemEventArgs<Guid> e)
        {
            CMS.Model.Photo newPhoto = manager.AddPhoto();
            newPhoto.BitDepth = Photo.BitDepth;
            newPhoto.FileDate = DateTime.Now;
            newPhoto.FileName = Photo.FileName;
            newPhoto.FileSize = Photo.FileSize;
            newPhoto.Headline = Photo.Headline;
            newPhoto.Height = Photo.Height;
            newPhoto.HorizontalResolution = Photo.HorizontalResolution;
            newPhoto.Internal = Photo.Internal;
            newPhoto.Keywords = Photo.Keywords;
            newPhoto.WBSItem = Photo.WBSItem;
            newPhoto.Location = Photo.Location;
            newPhoto.Occasion = Photo.Occasion;
            newPhoto.PhotoTaken = Photo.PhotoTaken;
            newPhoto.PhotoTakenBy = Photo.PhotoTakenBy;
            newPhoto.Project = Photo.Project;
            newPhoto.VerticalResolution = Photo.VerticalResolution;
            newPhoto.Width = Photo.Width;
            newPhoto.GUID = (Guid)e.Item;

            Photo = newPhoto;
            manager.SaveChanges();
        }

        private bool saveCopyCommandCanExecute
        {
            get
            {
                return ImageRequested != null;
            }
        }

        /// <summary>
        /// Kept after the first export so later exports reuse the same dialog instance and its
        /// settings.
        /// </summary>
        private SaveFileDialog exportDialog;

        private ICommand exportCommand;
        public ICommand ExportCommand
        {
            get
            {
                if (exportCommand == null)
                {
                    exportCommand = new ActionCommand((param) => exportCommandExecute(), (param) => exportCommandCanExecute);
                }
                return exportCommand;
            }
        }
        /// <summary>
        /// Clears the selection, lets the user pick a target file, derives the image format from
        /// its extension, asks the view to render in that format and writes the bytes straight to
        /// disk. Nothing is uploaded and the photo record is not changed.
        /// </summary>
        private void exportCommandExecute()
        {
            SelectedItem = null;

            if (exportDialog == null)
            {
                // Five filters are offered, JPEG first; AddExtension appends the chosen filter's
                // extension when the user types a name without one.
                exportDialog = new SaveFileDialog() { Filter = string.Format("{0}|*.jpg|{1}|*.png|{2}|*.bmp|{3}|*.tif|{4}|*.gif", CMS.ResX.CMS.JPEGFiles, CMS.ResX.CMS.PNGFiles, CMS.ResX.CMS.BMPFiles, CMS.ResX.CMS.TIFFFiles, CMS.ResX.CMS.GIFFiles), FilterIndex = 0, AddExtension = true };
            }
            // ShowDialog returns a nullable bool, so it is compared with true; a cancelled dialog
            // or blank name ends the command.
            if(exportDialog.ShowDialog() == true && !string.IsNullOrWhiteSpace(exportDialog.FileName))
            {
                Images.BitmapSourceFormat format = Images.BitmapSourceFormat.JPEG;

                // The extension is lowercased before matching, so "scan.TIFF" gives ".tiff" and
                // maps to TIFF. Any extension not listed, such as ".xyz", keeps the JPEG default.
                string ext = Path.GetExtension(exportDialog.FileName).ToLower();

                if (ext == ".png")
                {
                    format = Images.BitmapSourceFormat.PNG;
                }
                else
                {
                    if (ext == ".jpg" || ext == ".jpeg")
                    {
                        format = Images.BitmapSourceFormat.JPEG;
                    }
                    else
                    {
                        if (ext == ".gif")
                        {
                            format = Images.BitmapSourceFormat.GIF;
                        }
                        else
                        {
                            if (ext == ".tif" || ext == ".tiff")
                            {
                                format = Images.BitmapSourceFormat.TIFF;
                            }
                            else
                            {
                                if (ext == ".bmp")
                                {
                                    format = Images.BitmapSourceFormat.BMP;
                                }
                            }
                        }
                    }
                }

                RequestImageEventArgs args = new RequestImageEventArgs(format);
                ImageRequested(this, args);
                if (args.ImageByteArray != null)
                {
                    // Overwrites an existing file of the same name; nothing is written if the view
                    // returned no bytes.
                    File.WriteAllBytes(exportDialog.FileName, args.ImageByteArray);
                }
            }
        }
        private bool exportCommandCanExecute
        {
            get
            {
                return ImageRequested != null;
            }
        }

        private ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (closeCommand == null)
                {
                    closeCommand = new ActionCommand((param) => closeCommandExecute(), (param) => closeCommandCanExecute);
                }
                return closeCommand;
            }
        }
        /// <summary>
        /// Raises CloseRequested without a null check; the can-execute check enables Close only
        /// while a handler is attached.
        /// </summary>
        private void closeCommandExecute()
        {
            CloseRequested(this, EventArgs.Empty);
        }
        private bool closeCommandCanExecute
        {
            get
            {
                return CloseRequested != null;
            }
        }

        #endregion

        /// <summary>
        /// Resets all tool flags, sets the one for the chosen tool with its help text, raises a
        /// change for every flag, and finally clears the selection, so switching tools always
        /// deselects the current element. A null tool leaves every flag false and clears the help
        /// text.
        /// </summary>
        private void setButtons(DrawigTools? tools)
        {
            this.SelectButtonSelected = false;
            this.AddLineButtonSelected = false;
            this.AddRectangleButtonSelected = false;
            this.AddEllipseButtonSelected = false;
            this.AddPolygonButtonSelected = false;
            this.AddTextButtonSelected = false;

            // The switch covers all six enum values, so every non-null tool sets exactly one flag.
            if (tools != null)
            {
                switch (tools)
                {
                    case DrawigTools.Select:
                        SelectButtonSelected = true;
                        HelpText = ResX.CMS.AnnotationsSelectHelp;
                        break;
                    case DrawigTools.Line:
                        AddLineButtonSelected = true;
                        HelpText = ResX.CMS.AnnotationsLineHelp;
                        break;
                    case DrawigTools.Rectangle:
                        AddRectangleButtonSelected = true;
                        HelpText = ResX.CMS.AnnotationsRectangleHelp;
                        break;
                    case DrawigTools.Ellipse:
                        AddEllipseButtonSelected = true;
                        HelpText = ResX.CMS.AnnotationsSelectHelp;
                        break;
                    case DrawigTools.Polygon:
                        AddPolygonButtonSelected = true;
                        HelpText = ResX.CMS.AnnotationsPolygonHelp;
                        break;
                    case DrawigTools.Text:
                        AddTextButtonSelected = true;
                        HelpText = ResX.CMS.AnnotationsTextHelp;
                        break;
                }
            }
            else
            {
                HelpText = null;
            }
            OnPropertyChanged(() => SelectButtonSelected);
            OnPropertyChanged(() => AddLineButtonSelected);
            OnPropertyChanged(() => AddRectangleButtonSelected);
            OnPropertyChanged(() => AddEllipseButtonSelected);
            OnPropertyChanged(() => AddPolygonButtonSelected);
            OnPropertyChanged(() => AddTextButtonSelected);

            SelectedItem = null;
        }

        /// <summary>
        /// Called from the SelectedItem setter. With a selection it shows the context panel, marks
        /// the context menu as selected and sets each Show flag from the interfaces the element
        /// implements; an element implementing several of ILineDrawingElement,
        /// IFilledDrawingElement and ITextElement shows several groups. With no selection only
        /// IsContextVisible is turned off.
        /// </summary>
        private void setContext()
        {
            IsContextVisible = SelectedItem != null;
            OnPropertyChanged(() => IsContextVisible);
            if (IsContextVisible)
            {
                ContextMenuSelected = true;
                OnPropertyChanged(() => ContextMenuSelected);
                // All three flags are reset before the type checks so none is left over from the
                // previously selected element.
                ShowLineData = false;
                ShowFillData = false;
                ShowFontData = false;
                if (this.selectedItem is ILineDrawingElement)
                {
                    ShowLineData = true;
                }
                if (this.selectedItem is IFilledDrawingElement)
                {
                    ShowFillData = true;
                }
                if (this.selectedItem is ITextElement)
                {
                    ShowFontData = true;
                }
                OnPropertyChanged(() => ShowLineData);
                OnPropertyChanged(() => ShowFillData);
                OnPropertyChanged(() => ShowFontData);
            }
        }
    }
}
