/*
 * Hands the reports photos together with their picture bytes, either the current photo (Single) or
 * the chosen ones (List). The PhotoModel wrappers are unwrapped to Photo entities, their details
 * are loaded, and each picture is downloaded while its row is built. A photo without a stored file
 * gets a null picture. A Single report with nothing selected raises the "no item selected" message
 * instead.
 */
using System.Collections.Generic;
using CMS.Controllers.Files;
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Photo = CMS.Model.Photo;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Photos
{
    /// <summary>
    /// Feeds photos with their pictures to the reports: the current photo or the chosen ones.
    /// </summary>
    public class PhotosReportController : ReportControllerBase
    {
        private readonly PhotosController manager;
        /// <summary>
        /// Both the current photo and the list are held as PhotoModel; only their Photo is used.
        /// </summary>
        private readonly PhotoModel currentPhoto;
        private readonly List<PhotoModel> photos;

        public PhotosReportController(PhotosController manager, PhotoModel currentPhoto, List<PhotoModel> photos, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.manager = manager;
            this.currentPhoto = currentPhoto;
            this.photos = photos;
        }

        /// <summary>for FastReport designer support only</summary>
        public PhotosReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.List, ReportDataType.Single }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            if (report.GetReportDataType() == ReportDataType.Single)
                RegisterPhoto(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.List)
                RegisterPhotos(report, fastReport);
        }

        private void RegisterPhoto(Report report, FastReport.Report fastReport)
        {
            if (currentPhoto == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // The loader takes a list, so the one Photo is wrapped.
            manager.LoadPhotoDetails(new List<Photo> { currentPhoto.Photo });
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentPhoto.Photo, GetImage(currentPhoto.Photo), report.CultureInfo));
        }

        private void RegisterPhotos(Report report, FastReport.Report fastReport)
        {
            // Unwraps the models in order; the same list is loaded and registered, so rows keep
            // the module's order.
            var list = photos.ConvertAll(x => x.Photo);
            manager.LoadPhotoDetails(list);
            // GetImage runs once per row as the row is built, so a list of n photos makes up to n
            // downloads.
            RegisterList(report, fastReport, list, x => DummyHelper.GetDummy(x, GetImage(x), report.CultureInfo), Filters);
        }

        /// <summary>
        /// The picture from the file server; null for a photo without a stored file.
        /// </summary>
        private static byte[] GetImage(Photo photo)
        {
            // No GUID means no file, so no download is made. The CRC goes along as a uint, or as
            // null when none is stored.
            return photo.GUID == null ? null : FileManagerFactory.Instance.FileManager.Download(photo.GUID.Value, photo.CRC == null ? (uint?)null : (uint)photo.CRC);
        }
    }
}
