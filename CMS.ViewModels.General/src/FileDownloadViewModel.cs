/*
 * Downloads a list of files one after another through the base class's file manager, asking before
 * it overwrites an existing local file. After each download it raises FileDownloaded and updates
 * the total progress. The loop ends when all files are done or when cancel is seen between files,
 * and it then always calls OnTransferCompleted to detach the handlers and signal the end.
 */
using CMS.Infrastructure.UserNotifications;
using CMS.Tools.General;
using System;
using System.Collections.Generic;
using System.IO;

namespace CMS.ViewModels.General;

public class FileDownloadViewModel : FileTransferViewModel
{
    protected List<FileDownloadData> files;


    public event EventHandler<ItemEventArgs<FileDownloadData>>? FileDownloaded;

    public FileDownloadViewModel(List<FileDownloadData> files)
    {
        this.files = files;
    }

    public override void StartTransfer()
    {
        // Cancel is checked only before each file; while a file is running it reaches the file
        // manager through the progress handler.
        for (int fileNumber = 0; fileNumber < files.Count; fileNumber++)
        {
            // Check for cancel request
            if (cancelRequested)
            {
                break;
            }

            // Set current file name
            CurrentFile = files[fileNumber].FileName;

            // Check if file exists
            if (File.Exists(CurrentFile))
            {
                bool? result = UserNotificationService.Instance.Notify
                (
                    string.Format(CMS.ResX.CMS.MessageOverwriteFileQuestion, CurrentFile),
                    MessageType.Question
                );

                // If don't overwrite, then start with next file
                if (result != true)
                {
                    // A skipped file leaves TotalProgress unchanged, so with 4 files and the last
                    // one skipped the total stays at 75.
                    continue;
                }
            }

            // Download file
            DownloadFile(files[fileNumber].ID, CurrentFile, files[fileNumber].CRC);
            // The event is raised once DownloadFile returns, and CurrentFile is used as the target
            // path.
            OnFileDownloaded(files[fileNumber]);

            // Set progress
            TotalProgress = (double)(fileNumber + 1) / files.Count * 100;
        }

        // Reached after a cancel break too, so the handlers are always detached.
        OnTransferCompleted();
    }

    public override int TotalFiles => files.Count;

    protected virtual void OnFileDownloaded(FileDownloadData data)
    {
        if (data != null)
        {
            FileDownloaded?.Invoke(this, new ItemEventArgs<FileDownloadData>(data));
        }
    }
}
