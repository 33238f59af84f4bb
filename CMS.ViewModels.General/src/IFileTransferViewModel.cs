/*
 * Gives each file in a transfer a status. Declares what a transfer view model exposes: overall and
 * per-file progress, cancellation, a start call and a completion event.
 */
using System;
using System.Windows.Input;

namespace CMS.ViewModels.General
{
  public enum FileStatus
  {
    Waiting,
    Working,
    Finished,
    Stopped,
    Error
  }

  public interface IFileTransferViewModel
  {
    double TotalProgress { get; }

    string CurrentFile { get; }

    int TotalFiles { get; }

    ICommand CancelCommand { get; }

    double FileProgress { get; }

    void StartTransfer();

    event EventHandler TransferCompleted;
  }
}
