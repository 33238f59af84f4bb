using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CMS.Controllers.Files;
using CMS.Controllers.Photos;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Photos
{
	/// <summary>
	/// The photos module as its view models drive PhotosController, with a directory as the file
	/// server: upload, edit and delete, download and the gallery; then who sees internal photos and
	/// that the gallery holds every chosen photo.
	/// </summary>
	public class PhotosControllerTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();
		readonly string folder = Directory.CreateTempSubdirectory("cms-photos-").FullName;
		readonly int projectID;

		public PhotosControllerTests()
		{
			DirectoryFileServer.Use(database.Connection);
			using var context = database.CreateContext();
			projectID = context.Projects.First().ID;
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
			database.Dispose();
		}

		/// <summary>
		/// Uploads a picture file of the name as the upload dialog does, then adds its photo with
		/// the data entered there, taken on 4 May 2026 and added to that day's daily report.
		/// </summary>
		Photo Upload(PhotosController manager, string name, string subfolder = "")
		{
			var file = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, subfolder)).FullName, name);
			File.WriteAllText(file, "picture " + subfolder + name);
			var id = FileManagerFactory.Instance.FileManager.Upload(file);
			var photo = manager.AddPhoto(file, "Bewehrung geprüft", "Decke", null, "Achse 3", manager.GetEmployee(), new DateTime(2026, 5, 4, 10, 0, 0), "Decke über EG", "Abnahme", false, true);
			photo.GUID = id;
			Assert.True(manager.SaveChanges());
			return photo;
		}

		[SkippableFact]
		public void PhotosAreUploadedWithTheirDataIntoTheDailyReportOfTheirDay()
		{
			using var manager = new PhotosController(projectID, "admin");
			var first = Upload(manager, "bild1.jpg");
			var second = Upload(manager, "bild2.jpg");

			using var context = database.CreateContext();
			var report = context.DailyReports.Single(x => x.ProjectID == projectID);
			Assert.Equal(new DateTime(2026, 5, 4), report.Day);
			Assert.Equal(new[] { first.ID, second.ID }, report.Photos.Select(x => x.ID).OrderBy(x => x));
			var stored = context.Photos.Single(x => x.ID == first.ID);
			Assert.Equal(("bild1.jpg", "Decke über EG", "Achse 3", "Abnahme"), (stored.FileName, stored.Headline, stored.Location, stored.Occasion));
			Assert.NotNull(stored.PhotoTakenBy);
			Assert.True(DirectoryFileServer.Holds(stored.GUID.Value));

			// Without a date entered, a camera's photo takes its day and place from its EXIF data.
			var file = Path.Combine(folder, "kamera.jpg");
			File.WriteAllBytes(file, CameraJpeg());
			var camera = manager.AddPhoto(file, null, null, null, null, null, null, null, null, false, true);
			Assert.Equal(new DateTime(2026, 3, 2, 8, 15, 0), camera.PhotoTaken);
			Assert.Equal((-48.51, -11.58), (Math.Round(camera.GPSLatitude.Value, 6), Math.Round(camera.GPSLongitude.Value, 6)));
		}

		/// <summary>
		/// A JPEG holding only EXIF data: digitized on 2 March 2026 at 8:15, at 48° 30' 36" south
		/// and 11° 34' 48" west.
		/// </summary>
		static byte[] CameraJpeg()
		{
			var tiff = new MemoryStream();
			var w = new BinaryWriter(tiff);
			void Entry(ushort tag, ushort type, uint count, uint value) { w.Write(tag); w.Write(type); w.Write(count); w.Write(value); }
			w.Write(Encoding.ASCII.GetBytes("II")); w.Write((ushort)42); w.Write(8u);
			// IFD0 at 8 points to the EXIF IFD at 38 and the GPS IFD at 76.
			w.Write((ushort)2); Entry(0x8769, 4, 1, 38); Entry(0x8825, 4, 1, 76); w.Write(0u);
			w.Write((ushort)1); Entry(0x9004, 2, 20, 56); w.Write(0u);
			w.Write(Encoding.ASCII.GetBytes("2026:03:02 08:15:00\0"));
			w.Write((ushort)4); Entry(1, 2, 2, 'S'); Entry(2, 5, 3, 130); Entry(3, 2, 2, 'W'); Entry(4, 5, 3, 154); w.Write(0u);
			foreach (uint x in new uint[] { 48, 30, 36, 11, 34, 48 }) { w.Write(x); w.Write(1u); }
			var exif = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff.ToArray()).ToArray();
			return new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((exif.Length + 2) >> 8), (byte)(exif.Length + 2) }.Concat(exif).Concat(new byte[] { 0xFF, 0xD9 }).ToArray();
		}

		[SkippableFact]
		public void PhotosAreShownEditedAndDeletedWithTheirFiles()
		{
			using var manager = new PhotosController(projectID, "admin");
			var photo = Upload(manager, "bild.jpg");
			Assert.Contains(photo, manager.GetPhotos());
			Assert.Contains("Abnahme", manager.GetOccasions());

			// The edit dialog works on its own controller.
			using (var dialog = new PhotosController(projectID, "admin"))
			{
				var edited = dialog.GetPhoto(photo.ID);
				edited.Headline = "Decke betoniert";
				dialog.AddPhotoResponsible(edited, dialog.GetCompanies().First());
				Assert.True(dialog.SaveChanges());
			}
			manager.RefreshPhoto(photo);
			manager.LoadPhotoDetails(new List<Photo> { photo });
			Assert.Equal("Decke betoniert", photo.Headline);
			Assert.Single(photo.Responsibles);

			// A deletion that is reverted keeps the file for the next save.
			manager.DeletePhoto(photo);
			manager.RevertChanges();
			Assert.True(manager.SaveChanges());
			Assert.True(DirectoryFileServer.Holds(photo.GUID.Value));

			manager.DeletePhoto(photo);
			Assert.True(manager.SaveChanges());
			Assert.DoesNotContain(photo.ID, manager.GetPhotos().Select(x => x.ID));
			Assert.False(DirectoryFileServer.Holds(photo.GUID.Value));
		}

		[SkippableFact]
		public void InternalPhotosAreSeenOnlyOnTheSideThatEnteredThem()
		{
			using var manager = new PhotosController(projectID, "admin");
			var own = Upload(manager, "intern.jpg");
			var client = Upload(manager, "bauherr.jpg");
			own.Internal = true;
			client.Internal = true;
			client.EnteredByClient = true;
			Assert.True(manager.SaveChanges());
			Assert.Equal(new[] { own.ID }, manager.GetPhotos().Select(x => x.ID));
		}

		[SkippableFact]
		public void ChosenPhotosAreDownloadedAndAllMadeAGallery()
		{
			using var manager = new PhotosController(projectID, "admin");
			// Two photos whose files have the same name.
			var photos = new List<Photo> { Upload(manager, "bild.jpg", "a"), Upload(manager, "bild.jpg", "b"), Upload(manager, "plan.png") };
			var target = Path.Combine(folder, "download.jpg");
			manager.SavePhoto(photos[0], target);
			Assert.Equal("picture abild.jpg", File.ReadAllText(target));

			var gallery = Directory.CreateDirectory(Path.Combine(folder, "galerie")).FullName;
			manager.LoadPhotoDetails(photos);
			new HtmlPhotoGallery(manager.GetProject(projectID)).Export(gallery, photos);
			var index = File.ReadAllText(Path.Combine(gallery, "index.html"));
			var files = photos.ConvertAll(x => "photos/" + x.ID + Path.GetExtension(x.FileName));
			Assert.All(files, x => Assert.Contains("src=\"" + x + "\"", index));
			Assert.Equal(new[] { "picture abild.jpg", "picture bbild.jpg", "picture plan.png" }, files.Select(x => File.ReadAllText(Path.Combine(gallery, x))));
		}
	}
}
