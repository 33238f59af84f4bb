/*
 * Base class for upload and download view models. The constructor loads the size limits from
 * program settings, takes the file manager and attaches error and progress handlers that stay
 * until OnTransferCompleted. Subclasses implement StartTransfer, use the protected upload and
 * download helpers, set CurrentFile and TotalProgress, and must call OnTransferCompleted at the
 * end. CancelCommand sets a flag that subclasses check between files and that the progress handler
 * passes back to the file manager during a file.
 */
using CMS.Controllers.Files;
using CMS.Infrastructure.UserNotifications;
using CMS.Log;
using CMS.Log.Providers;
using CMS.Model;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;
using Convert = System.Convert;
using Size = System.Windows.Size;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace CMS.ViewModels.General;

public abstract class FileTransferViewModel : ViewModel, IFileTransferViewModel
{
    /// <summary>
    /// Limits read once at construction; the upload subclass compares maxFileSize against whole
    /// megabytes.
    /// </summary>
    protected int maxFileSize;
    protected int maxImageSize;

    private string? currentFile;

    private readonly IFileManager fileManager;
    /// <summary>
    /// The handlers are kept in fields so the same delegates can be removed in OnTransferCompleted,
    /// which an anonymous lambda alone would not allow.
    /// </summary>
    private readonly EventHandler<CMS.Tools.General.ErrorEventArgs> fileManagerError;
    private readonly EventHandler<ProgressEventArgs> fileManagerProgress;

    /// <summary>
    /// Progress is stored as whole percent, while the properties take and return double.
    /// </summary>
    private int fileProgress;
    private int totalProgress;
    protected bool cancelRequested;

    public abstract void StartTransfer();
    public abstract int TotalFiles { get; }

    public event EventHandler? TransferCompleted;

    protected FileTransferViewModel()
    {
        ApplicationSettings settings = ProgramSettingsHelper.Load();
        maxFileSize = settings.MaxFileSize;
        maxImageSize = settings.MaxImageSize;

        fileManager = FileManagerFactory.Instance.FileManager;

        // Status window notifications, until the transfer completes
        fileManager.Error += fileManagerError = (sender, args) =>
        {
            // The exception is logged before the user sees the message; the ! assumes every error
            // carries an exception.
            LogBook.Instance.Add(new ExceptionLogProvider(args.ErrorException!));
            UserNotificationService.Instance.Notify(args.Message!, MessageType.Error);
        };

        fileManager.FileProgress += fileManagerProgress = (sender, args) =>
        {
            FileProgress = args.Progress;
            // Setting Cancel on each progress report lets the file manager stop the current file
            // mid-transfer.
            args.Cancel = cancelRequested;
        };

        fileProgress = 0;
        totalProgress = 0;
        cancelRequested = false;
    }

    public string? CurrentFile
    {
        get => currentFile;
        protected set
        {
            if (currentFile != value)
            {
                // The field is written and the notification raised inside the dispatcher callback,
                // so both happen on the UI thread. Invoke blocks the caller until the callback has
                // run at Background priority. The equality check above runs on the calling thread.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                {
                    currentFile = value;
                    OnPropertyChanged(() => CurrentFile);
                }));
            }
        }
    }
    public double FileProgress
    {
        get => fileProgress;
        protected set
        {
            // Convert.ToInt32 rounds half to even, so 42.5 gives 42 and 43.5 gives 44; changes
            // within the same whole percent raise no notification.
            int intValue = Convert.ToInt32(value);
            if (fileProgress != intValue)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                {
                    fileProgress = intValue;
                    OnPropertyChanged(() => FileProgress);
                }));
            }
        }
    }
    public double TotalProgress
    {
        get => totalProgress;
        protected set
        {
            int intValue = Convert.ToInt32(value);
            if (totalProgress != intValue)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
                {
                    totalProgress = intValue;
                    OnPropertyChanged(() => TotalProgress);
                }));
            }
        }
    }
    /// <summary>
    /// Detaches both handlers before TransferCompleted is raised, so no error or progress from the
    /// file manager reaches this instance afterwards.
    /// </summary>
    protected void OnTransferCompleted()
    {
        fileManager.Error -= fileManagerError;
        fileManager.FileProgress -= fileManagerProgress;
        TransferCompleted?.Invoke(this, EventArgs.Empty);
    }

    #region CancelCommand
    private ICommand? cancelCommand;
    public ICommand CancelCommand
    {
        get
        {
            // Created on first access and reused; it stays disabled once cancel has been
            // requested.
            cancelCommand ??= new ActionCommand(
                param => CancelCommandExecute(),
                param => CancelCommandCanExecute);

            return cancelCommand;
        }
    }
    private void CancelCommandExecute()
    {
        cancelRequested = true;
    }
    private bool CancelCommandCanExecute => !cancelRequested;
    #endregion

    #region File transfer
    protected void DeleteFile(Guid id)
    {
        fileManager.Delete(id);
    }

    protected Guid UploadFile(byte[] array)
    {
        return fileManager.Upload(array);
    }
    /// <summary>
    /// FileSize is whole kilobytes by integer division, so a 1500-byte file gives 1. The result is
    /// an ImageData returned as FileData, with no image fields set.
    /// </summary>
    protected FileData UploadFile(string fileName)
    {
        FileInfo fileInfo = new FileInfo(fileName);

        Guid fileGuid = fileManager.Upload(fileName);

        FileData fileData = new ImageData
        {
            ID = fileGuid,
            FileName = fileName,
            FileSize = (int)(fileInfo.Length / 1024)
        };

        return fileData;
    }
    /// <summary>
    /// Returns null when the file does not exist or the encoded image comes back null. Otherwise it
    /// scales the image to fit a square of maxResolution keeping its aspect ratio, encodes it as
    /// JPEG and uploads the bytes. Size, pixel dimensions and DPI describe the encoded JPEG, not
    /// the original file.
    /// </summary>
    protected ImageData? UploadImageFile(string fileName, int maxResolution)
    {
        if (File.Exists(fileName))
        {
            // Load image
            using System.Drawing.Image image = System.Drawing.Image.FromFile(fileName);

            // Resize to max resolution
            using System.Drawing.Image resizedImage = CMS.Tools.Drawing.Images.ChangeSize(image, maxResolution, maxResolution, CMS.Tools.Drawing.Images.ImageResizeOptions.MaintainAspectRatio, CMS.Tools.Drawing.Images.ImageQualityOptions.Normal);

            BitmapSource source = CMS.WPF.Drawing.Images.ConvertImageToBitmapSource(resizedImage, ImageFormat.Jpeg);
            byte[] array = CMS.WPF.Drawing.Images.SaveImage(source, CMS.WPF.Drawing.Images.BitmapSourceFormat.Jpeg);

            if (array != null)
            {
                Guid fileGuid = fileManager.Upload(array);

                ImageData fileData = new()
                {
                    ID = fileGuid,
                    FileName = fileName,
                    FileSize = array.Length / 1024,
                    Width = source.PixelWidth,
                    Height = source.PixelHeight,
                    HorizontalResolution = Convert.ToInt32(source.DpiX),
                    VerticalResolution = Convert.ToInt32(source.DpiY)
                };

                return fileData;
            }
        }

        return null;
    }

    protected void DownloadFile(Guid id, string? fileName, uint? crc)
    {
        fileManager.Download(id, fileName, crc);
    }
    /// <summary>
    /// An empty ID returns null without asking the file manager.
    /// </summary>
    protected byte[]? DownloadFile(Guid id, uint? crc)
    {
        if (id == Guid.Empty)
        {
            return null;
        }

        return fileManager.Download(id, crc);
    }
    #endregion
}
