using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using CMS.Controllers.Files;
using CMS.Model;

namespace CMS.Controllers.Photos
{
    /// <summary>
    /// Writes a gallery of photos into a folder: index.html, which shows each photo with its
    /// headline, date, location and description, and the photo files, fetched from the file
    /// server, in the subfolder "photos".
    /// </summary>
    public class HtmlPhotoGallery
    {
        private readonly Project project;

        public HtmlPhotoGallery(Project project)
        {
            this.project = project;
        }

        public void Export(string folder, List<Photo> photos)
        {
            var photoFolder = Directory.CreateDirectory(Path.Combine(folder, "photos"));
            var title = WebUtility.HtmlEncode(project?.Name);
            var html = new StringBuilder();
            html.AppendLine("<!DOCTYPE html>");
            html.AppendLine($"<html><head><meta charset=\"utf-8\"><title>{title}</title>");
            html.AppendLine("<style>figure{display:inline-block;vertical-align:top;width:320px;margin:8px}img{max-width:320px;max-height:240px}</style>");
            html.AppendLine($"</head><body><h1>{title}</h1>");
            foreach (var photo in photos)
            {
                // Named by ID, so photos whose files have the same name don't overwrite each other.
                var fileName = photo.ID + Path.GetExtension(photo.FileName);
                if (photo.GUID != null)
                {
                    FileManagerFactory.Instance.FileManager.Download(photo.GUID.Value, Path.Combine(photoFolder.FullName, fileName), photo.CRC == null ? (uint?)null : (uint)photo.CRC);
                }
                var caption = string.Join(", ", new[] { photo.PhotoTaken?.ToString("d", CultureInfo.CurrentCulture), photo.Location }.Where(x => !string.IsNullOrEmpty(x)));
                html.AppendLine($"<figure><a href=\"photos/{fileName}\"><img src=\"photos/{fileName}\" alt=\"{WebUtility.HtmlEncode(photo.FileName)}\"></a>");
                html.AppendLine($"<figcaption><b>{WebUtility.HtmlEncode(photo.Headline)}</b><br>{WebUtility.HtmlEncode(caption)}<br>{WebUtility.HtmlEncode(photo.Description)}</figcaption></figure>");
            }
            html.AppendLine("</body></html>");
            File.WriteAllText(Path.Combine(folder, "index.html"), html.ToString());
        }
    }
}
