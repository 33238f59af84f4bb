/*
 * Manages a project's photos through the shared data context and file store inherited from
 * ProjectController. Its queries show every non-internal photo plus internal ones whose client
 * flag matches the user's client right. New photos are filled from caller values, EXIF tags and
 * file dates, and can be attached to a daily report. Photo content lives in the file store under a
 * GUID with an optional CRC: rotating uploads a new file and queues the old one in FilesToDelete,
 * and deleting queues the file and removes the photo's responsibles first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Data.Entity;
using CMS.Controllers.Files;
using CMS.Model;
using ExifLib;
using ResX = CMS.ResX;
using CMS.WPF.Drawing;

namespace CMS.Controllers.Photos
{
    public class PhotosController : ProjectController
    {
        #region Public functions
        public PhotosController(CMS.Controllers.Configuration.ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public PhotosController(int projectID, string userName) : base(projectID, userName)
        {
        }

        public bool CanEdit()
        {
            return HasRight(Rights.EditPhotos);
        }

        public bool CanEditAsClient()
        {
            return HasRight(Rights.EditPhotosAsClient);
        }

        public bool CanDownload()
        {
            return HasRight(Rights.DownloadPhotos);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.PrintPhotos);
        }

        public List<Photo> GetPhotos()
        {
            bool userIsClient = CanEditAsClient();
            // A photo is visible when it is not internal, or when its EnteredByClient flag equals
            // whether this user holds the client right: a client sees internal photos entered by
            // clients, and any other user sees internal photos entered by non-clients. Results
            // come newest first by PhotoTaken.
            var result = (from Photo x in context.Photos where x.ProjectID == projectID && (x.Internal == false || (x.EnteredByClient == userIsClient)) orderby x.PhotoTaken descending select x);
            return Executor.GetList(result);
        }

        private byte[] GetPhotoFile(Photo photo)
        {
            // Yields null when there is no photo or no stored file GUID. Otherwise the nullable
            // CRC goes to DownloadFile as a uint, or as null when none is stored.
            if (photo != null)
            {
                if (photo.GUID != null)
                {
                    return DownloadFile(photo.GUID.Value, photo.CRC == null ? (uint?)null : (uint)photo.CRC);
                }
            }
            return null;
        }

        public void LoadPhotoDetails(List<Photo> items)
        {
            // A null or empty list makes no query.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            // The IDs let a single query match all given photos, with their Responsibles included.
            var ids = items.ConvertAll(x => x.ID);
            var query = (from Photo x in context.Photos.Include(i => i.Responsibles) where ids.Contains(x.ID) select x);
            var result = Executor.GetList(query);
        }

        public void SavePhotos(List<Photo> photos, string path)
        {
            // Events stay off for the whole batch and are turned back on after the loop, because
            // each photo's failure is caught and reported inside it.
            eventsEnabled = false;
            for (int i = 0; i < photos.Count; i++)
            {
                var phot = photos[i];
                try
                {
                    // Only the file-name part of the stored name is kept and placed under the
                    // target folder, replacing any existing file. A photo without a GUID gets no
                    // file, though an existing file of that name is still deleted.
                    var fname = path + "\\" + System.IO.Path.GetFileName(phot.FileName);
                    if (File.Exists(fname))
                    {
                        File.Delete(fname);
                    }
                    if (phot.GUID != null)
                    {
                        DownloadFile(phot.GUID.Value, fname, phot.CRC == null ? (uint?)null : (uint)phot.CRC);
                    }
                }
                catch (Exception ex)
                {
                    OnDataError(ex);
                }
            }
            eventsEnabled = true;
        }

        public BitmapSource RotatePhoto(Photo item, int degrees)
        {
            // A missing photo, missing GUID or undecodable file ends here with null and nothing
            // changed.
            var image = Images.LoadImage(GetPhotoFile(item));
            if (image == null)
            {
                return null;
            }
            // The rotated image is re-encoded as JPEG and uploaded as a new file; a null upload
            // result leaves the photo unchanged and returns null.
            image = Images.RotateBitmap(image, degrees);
            var arr = Images.SaveImage(image, Images.BitmapSourceFormat.Jpeg);
            var fd = UploadFile(arr);            
            if (fd != null)
            {
                // The new file is tracked as uploaded and the old one queued for deletion before
                // the photo points at the new GUID and CRC.
                UploadedFiles.Add(fd.ID);
                FilesToDelete.Add(item.GUID.Value);
                item.GUID = fd.ID;
                item.CRC = fd.CRC;
                // Width and height, and the two resolutions, are swapped for any angle given.
                var i = (int?)item.Width;
                item.Width = item.Height;
                item.Height = i;
                i = item.HorizontalResolution;
                item.HorizontalResolution = item.VerticalResolution;
                item.VerticalResolution = i;
                // Size is kept in whole kilobytes by integer division, e.g. 250,000 bytes gives
                // 244.
                item.FileSize = arr.Length / 1024;
                return image;
            }
            return null;
        }

        public Photo AddPhoto()
        {
            // The new photo is bound to this controller's project and added to the context;
            // nothing is saved here.
            Photo newItem = new Photo()
            {
                ProjectID = projectID
            };
            context.Photos.Add(newItem);
            return newItem;
        }

        public Photo AddPhoto(string fileName, string description, string keywords, WBSItem wbs, string location, Employee photoTakenBy, DateTime? photoTaken, string header, string occasion, bool isInternal, bool addToDailyReports)
        {
            // A missing file is reported through OnDataError and no photo is created.
            if (!File.Exists(fileName))
            {
                OnDataError(new FileNotFoundException(string.Format(ResX.CMS.FileNotFound, fileName)));
                return null;
            }
            var newItem = AddPhoto();
            if (photoTakenBy != null)
            {
                // The employee and WBS item are looked up again by ID through GetEmployee and
                // GetWBSItem rather than assigned from the arguments.
                newItem.PhotoTakenBy = GetEmployee(photoTakenBy.ID);
            }
            newItem.FileName = Path.GetFileName(fileName);
            var fi = new FileInfo(fileName);
            newItem.FileDate = fi.CreationTime;
            newItem.Description = description;
            newItem.Keywords = keywords;
            newItem.EnteredByClient = CanEditAsClient();
            newItem.Internal = isInternal;
            if (wbs != null)
            {
                newItem.WBSItem = GetWBSItem(wbs.ID);
            }
            newItem.Location = location;
            newItem.Headline = header;
            // A blank occasion leaves the field unset.
            if (!string.IsNullOrWhiteSpace(occasion))
            {
                newItem.Occasion = occasion;
            }
            // EXIF values fill empty fields first. PhotoTaken then comes from the explicit
            // argument if given, else the EXIF digitized time, else the file's creation time, else
            // the current time.
            ReadExifData(newItem, fileName);
            if (photoTaken != null)
            {
                newItem.PhotoTaken = photoTaken.Value;
            }
            else
            {
                try
                {
                    if (newItem.PhotoTaken == null && fi.CreationTime != DateTime.MinValue)
                    {
                        newItem.PhotoTaken = fi.CreationTime;
                    }
                }
                catch (Exception ex)
                {
                    OnDataError(ex);
                }
            }
            if (newItem.PhotoTaken == null)
            {
                newItem.PhotoTaken = DateTime.Now;
            }
            // The photo joins the project's daily report for the calendar day it was taken,
            // compared with the time part dropped on both sides; if no report exists for that day,
            // a new one is created.
            if (addToDailyReports)
            {
                if (newItem.PhotoTaken != null)
                {
                    var d = (from DailyReport x in context.DailyReports where x.ProjectID == ProjectID && (DbFunctions.TruncateTime(x.Day) == DbFunctions.TruncateTime(newItem.PhotoTaken.Value)) select x);
                    var dr = Executor.GetFirstOrDefault(d);
                    if (dr == null)
                    {
                        dr = new DailyReport() { Day = newItem.PhotoTaken.Value.Date, ProjectID = ProjectID };
                        context.DailyReports.Add(dr);
                    }
                    dr.Photos.Add(newItem);
                }
            }
            return newItem;
        }

        private static void ReadExifData(Photo newItem, string fileName)
        {
            try
            {
                // Each tag is copied only when the field is still empty, so values already on the
                // photo are kept.
                using (var reader = new ExifReader(fileName))
                {
                    var d = DateTime.Now;
                    if (newItem.PhotoTaken == null && reader.GetTagValue(ExifTags.DateTimeDigitized, out d))
                    {
                        newItem.PhotoTaken = d;
                    }
                    string s;
                    if (string.IsNullOrWhiteSpace(newItem.Artist) && reader.GetTagValue(ExifTags.Artist, out s))
                    {
                        newItem.Artist = s;
                    }
                    if (string.IsNullOrWhiteSpace(newItem.Make) && reader.GetTagValue(ExifTags.Make, out s))
                    {
                        newItem.Make = s;
                    }
                    if (string.IsNullOrWhiteSpace(newItem.Model) && reader.GetTagValue(ExifTags.Model, out s))
                    {
                        newItem.Model = s;
                    }
                    if (string.IsNullOrWhiteSpace(newItem.ImageDescription) && reader.GetTagValue(ExifTags.ImageDescription, out s))
                    {
                        newItem.ImageDescription = s;
                    }
                    if (string.IsNullOrWhiteSpace(newItem.Compression) && reader.GetTagValue(ExifTags.Compression, out s))
                    {
                        newItem.Compression = s;
                    }
                    ushort ushortValue;
                    // The ISO rating is read as a ushort and stored as an int.
                    if (newItem.ISO == null && reader.GetTagValue(ExifTags.ISOSpeedRatings, out ushortValue))
                    {
                        newItem.ISO = (int)ushortValue;
                    }
                    double dbl;
                    if (newItem.ExposureTime == null && reader.GetTagValue(ExifTags.ExposureTime, out dbl))
                    {
                        newItem.ExposureTime = dbl ;
                    }
                    if (newItem.FNumber == null && reader.GetTagValue(ExifTags.FNumber, out dbl))
                    {
                        newItem.FNumber = dbl;
                    }
                    double[] latitude;
                    if (newItem.GPSLatitude == null && reader.GetTagValue(ExifTags.GPSLatitude, out latitude))
                    {
                        // EXIF stores latitude as degrees, minutes and seconds; this folds them
                        // into decimal degrees, e.g. 48, 30, 36 gives 48 + 0.5 + 0.01 = 48.51. A
                        // southern hemisphere reference makes the value negative.
                        newItem.GPSLatitude = latitude[0] + latitude[1] / 60 + latitude[2] / 3600;
                        if (reader.GetTagValue(ExifTags.GPSLatitudeRef, out s) && s != null && s.StartsWith("S"))
                        {
                            newItem.GPSLatitude = -newItem.GPSLatitude;
                        }
                    }
                    double[] longitude;
                    if (newItem.GPSLongitude == null && reader.GetTagValue(ExifTags.GPSLongitude, out longitude))
                    {
                        // Same degrees, minutes and seconds conversion as latitude; a western
                        // reference makes the result negative.
                        newItem.GPSLongitude = longitude[0] + longitude[1] / 60 + longitude[2] / 3600;
                        if (reader.GetTagValue(ExifTags.GPSLongitudeRef, out s) && s != null && s.StartsWith("W"))
                        {
                            newItem.GPSLongitude = -newItem.GPSLongitude;
                        }
                    }
                    // Focal length is read the same way as exposure time and f-number.
                    if (newItem.FocalLength == null && reader.GetTagValue(ExifTags.FocalLength, out dbl))
                    {
                        newItem.FocalLength = dbl;
                    }
                }
            }
            catch (Exception)
            {
                // does not contain enough data or other data errors
            }
        }

        public void DeletePhoto(Photo item)
        {
            // The stored file is queued for deletion rather than removed at once.
            if (item.GUID != null)
            {
                FilesToDelete.Add(item.GUID.Value);
            }
            // ToList takes a copy, so each responsible can be deleted while the photo's own
            // collection changes.
            item.Responsibles.ToList().ForEach(x => DeletePhotoResponsible(x));
            this.DeleteItem(item, context.Photos);
        }

        public List<PhotoResponsible> GetPhotoResponsibles(Photo photo)
        {
            // Matches responsibles by the photo's ID in the database, not from the loaded
            // collection.
            var result = (from PhotoResponsible x in context.PhotoResponsibles where x.Photo.ID == photo.ID select x);
            return Executor.GetList(result);
        }

        public PhotoResponsible AddPhotoResponsible(Photo photo, Company company)
        {
            // The new entry is added through the photo's Responsibles collection rather than the
            // context set.
            var item = new PhotoResponsible()
            {
                Company = company
            };
            photo.Responsibles.Add(item);
            return item;
        }

        public void DeletePhotoResponsible(PhotoResponsible item)
        {
            this.DeleteItem(item, context.PhotoResponsibles);
        }

        public void RemovePhotoResponsible(Photo photo, Company company)
        {
            // Only the first entry matching both photo and company is removed; if none exists,
            // nothing happens.
            var query = (from PhotoResponsible x in context.PhotoResponsibles where (x.Photo.ID == photo.ID && x.CompanyID == company.ID) select x);
            var existing = Executor.GetFirstOrDefault(query);
            if (existing != null)
            {
                DeletePhotoResponsible(existing);
            }
        }

        public List<string> GetOccasions()
        {
            bool userIsClient = CanEditAsClient();
            // Uses the same visibility filter as GetPhotos, then returns each distinct occasion
            // once, including null if any visible photo has no occasion.
            var x = (from Photo i in context.Photos where i.ProjectID == projectID && (i.Internal == false || (i.EnteredByClient == userIsClient)) select i.Occasion).Distinct();
            return Executor.GetList(x);
        }
        #endregion
    }
}
