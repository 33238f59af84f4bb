/*
 * Uploads a list of local file paths one by one. Files over the configured size limit are skipped
 * after an error notification. Each upload raises FileUploaded with the resulting file data and
 * updates the total progress. On finishing or on cancel it calls OnTransferCompleted; a null list
 * is treated as empty.
 */
using CMS.Controllers.Files;
using CMS.Infrastructure.UserNotifications;
using CMS.Tools.General;
using System;
using System.Collections.Generic;
using System.IO;

namespace CMS.ViewModels.General;

public class FileUploadViewModel : FileTransferViewModel
{
    protected List<string> files;

    public event EventHandler<ItemEventArgs<FileData>>? FileUploaded;

    public FileUploadViewModel(List<string>? files)
    {
        this.files = files ?? [];
    }

    public override void StartTransfer()
    {
        for (int fileNumber = 0; fileNumber < files.Count; fileNumber++)
        {
            // Check for cancel request
            if (cancelRequested)
            {
                break;
            }

            // Set current file name
            CurrentFile = files[fileNumber];

            // Check if file size exceeds max file size
            FileInfo fileInfo = new(CurrentFile);
            // Whole megabytes by integer division: with a limit of 10, a 10.9 MB file gives 10 and
            // passes, while an 11 MB file is skipped.
            if (fileInfo.Length / 1024 / 1024 > maxFileSize)
            {
                // Display info message
                UserNotificationService.Instance.Notify(string.Format(CMS.ResX.CMS.MessageFileSizeExceedsLimitError, CurrentFile, maxFileSize), MessageType.Error);
                // Skipped files do not advance TotalProgress.
                continue;
            }

            // Upload file
            FileData fileData = UploadFile(CurrentFile);
            OnFileUploaded(fileData);

            // Set progress
            TotalProgress = (double)(fileNumber + 1) / files.Count * 100;
        }

        OnTransferCompleted();
    }

    public override int TotalFiles => files.Count;

    protected virtual void OnFileUploaded(FileData data)
    {
        // The event is raised only when there is data and at least one subscriber.
        if ((data != null) && (FileUploaded != null))
        {
            FileUploaded(this, new ItemEventArgs<FileData>(data));
        }
    }
}
