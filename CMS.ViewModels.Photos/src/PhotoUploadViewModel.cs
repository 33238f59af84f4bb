namespace CMS.ViewModels.Photos
{
	using CMS.Controllers.Files;
	using CMS.Tools.General;
	using CMS.ViewModels.General;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Photo upload view model. Each picture is scaled down to the program's maximum image size
	/// and uploaded as JPEG; FileUploaded hands on its file and picture data.
	/// </summary>
	public class PhotoUploadViewModel : FileUploadViewModel
	{
		public new event EventHandler<ItemEventArgs<ImageData>> FileUploaded;

		public PhotoUploadViewModel(List<string> files)
			: base(files)
		{
		}

		public override void StartTransfer()
		{
			for (int fileNumber = 0; fileNumber < files.Count; fileNumber++)
			{
				if (cancelRequested)
				{
					break;
				}

				CurrentFile = files[fileNumber];

				// A file that is missing or gives no picture raises no event.
				ImageData data = UploadImageFile(CurrentFile, maxImageSize);
				if (data != null)
				{
					FileUploaded?.Invoke(this, new ItemEventArgs<ImageData>(data));
				}

				TotalProgress = (double)(fileNumber + 1) / files.Count * 100;
			}

			OnTransferCompleted();
		}
	}
}
