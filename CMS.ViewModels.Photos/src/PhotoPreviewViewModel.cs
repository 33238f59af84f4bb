/*
 * Holds one PhotoModel for a preview view. The photo is set in the constructor and cannot be
 * replaced afterwards.
 */
namespace CMS.ViewModels.Photos
{
	using ES.Tools.Core.MVVM;
	using CMS.Controllers;
	using CMS.Controllers.Photos;
	using CMS.Model;
	using CMS.Tools;

	public class PhotoPreviewViewModel : ViewModel
	{
		public PhotoPreviewViewModel(PhotoModel currentPhoto)
		{
			CurrentPhoto = currentPhoto;
		}

		public PhotoModel CurrentPhoto { get; }
	}
}
