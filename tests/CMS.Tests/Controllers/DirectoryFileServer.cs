using System;
using System.IO;
using CMS.Controllers.Files;
using CMS.DB;

namespace CMS.Tests.Controllers
{
	/// <summary>
	/// Makes a directory the file server of a connection, for tests that store files through
	/// controllers. CMSController keeps the first file manager it gets for the whole process, so
	/// all these tests share one directory.
	/// </summary>
	static class DirectoryFileServer
	{
		static readonly Lazy<string> folder = new Lazy<string>(() =>
		{
			var path = Directory.CreateTempSubdirectory("cms-files-").FullName;
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(path, true);
			return path;
		});

		public static string Folder => folder.Value;

		public static void Use(DatabaseConnection connection)
		{
			connection.FileServerType = FileServerType.Directory;
			connection.DirectoryPath = Folder;
			FileManagerFactory.Instance.Reset();
		}

		/// <summary>
		/// Whether a file is stored under the ID.
		/// </summary>
		public static bool Holds(Guid id) => File.Exists(Path.Combine(Folder, id.ToString()));
	}
}
