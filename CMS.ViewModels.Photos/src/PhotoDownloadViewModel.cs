/*
 * Download view model for photos that passes its file list straight to FileDownloadViewModel.
 */
namespace CMS.ViewModels.Photos
{
	using CMS.ViewModels.General;
	using System.Collections.Generic;

	public class PhotoDownloadViewModel : FileDownloadViewModel
	{
		public PhotoDownloadViewModel(List<FileDownloadData> files)
			: base(files)
		{
		}
	}
}
