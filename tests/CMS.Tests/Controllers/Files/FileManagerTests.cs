/*
 * Runs the file managers that FileManagerFactory builds for the directory, FTP and web service
 * storage types. Select registers a connection named after the temporary folder, makes it current
 * and resets the factory, so the next FileManager is built from that connection.
 * StoresAndReturnsAFile runs one upload, list, checksum download and delete cycle for each type.
 * Dispose removes the connection, turns file caching back off and resets the factory again.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CMS.Controllers.Configuration.Definitions;
using CMS.Controllers.Files;
using CMS.DB;
using CMS.Model;
using CMS.Tools.Security;
using FileService;
using Xunit;

namespace CMS.Tests.Controllers.Files
{
	using Config = CMS.Controllers.Configuration.Definitions.Config;

	/// <summary>
	/// The file managers as the program gets them: FileManagerFactory makes the one that the
	/// current connection names, cached when the program settings ask for it.
	/// </summary>
	public sealed class FileManagerTests : IDisposable
	{
		static readonly byte[] content = Encoding.UTF8.GetBytes("Bautagebuch vom 14.12., Blatt 3");

		readonly string folder = Directory.CreateTempSubdirectory().FullName;

		[Fact]
		public void DirectoryManagerStoresAndReturnsAFile()
		{
			StoresAndReturnsAFile(new DatabaseConnection { FileServerType = FileServerType.Directory, DirectoryPath = folder });
		}

		[Fact]
		public void FTPManagerStoresAndReturnsAFile()
		{
			using var server = new FtpServer();
			// The connection keeps the FTP password encrypted with the factory's key texts.
			var password = new Encryption(EncryptionType.TripleDES).EncryptText("cms@example.com", "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER");

			StoresAndReturnsAFile(new DatabaseConnection { FileServerType = FileServerType.FTP, FTPServer = "127.0.0.1", FTPPort = server.Port, FTPUser = "anonymous", FTPPassword = password });
		}

		[Fact]
		public void WebServiceManagerStoresAndReturnsAFile()
		{
			// The web service is started on a free port and serves files from the temporary
			// folder.
			var port = FreePort();
			using var service = new FileServer(port, folder);

			StoresAndReturnsAFile(new DatabaseConnection { FileServerType = FileServerType.WebService, WebServiceUri = "http://127.0.0.1", WebServicePort = port });
		}

		[Fact]
		public void CancelledTransferKeepsNoFile()
		{
			var manager = Select(new DatabaseConnection { FileServerType = FileServerType.Directory, DirectoryPath = folder });
			var id = manager.Upload(content);
			// Every progress event cancels the transfer it reports.
			manager.FileProgress += (sender, e) => e.Cancel = true;

			// Once cancelled, a download yields null and an upload yields Guid.Empty without
			// leaving a file: only the first upload is listed.
			Assert.Null(manager.Download(id));
			Assert.Equal(Guid.Empty, manager.Upload(content));
			Assert.Equal(new[] { id.ToString() }, manager.GetFileList());
		}

		[Fact]
		public void CachedManagerAnswersFromTheCacheWhileTheChecksumMatches()
		{
			var store = Directory.CreateDirectory(Path.Combine(folder, "store")).FullName;
			ProgramSettingsHelper.Settings.UseFileCache = true;
			ProgramSettingsHelper.Settings.FileCachePath = Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
			var manager = Select(new DatabaseConnection { FileServerType = FileServerType.Directory, DirectoryPath = store });
			// The cached manager writes its cache info when finalized, and its folder goes below.
			GC.SuppressFinalize(manager);
			var id = manager.Upload(content);
			var changed = Encoding.UTF8.GetBytes("Bautagebuch vom 14.12., Blatt 3, korrigiert");
			// The stored file is overwritten directly, so the store and the cache now differ.
			File.WriteAllBytes(Path.Combine(store, id.ToString()), changed);

			Assert.True(manager.IsCached);
			// With the original checksum the cached bytes come back; asking for the changed
			// checksum makes the manager fetch the stored file.
			Assert.Equal(content, manager.Download(id, CRC.GetChecksum(content)));
			Assert.Equal(changed, manager.Download(id, CRC.GetChecksum(changed)));
		}

		public void Dispose()
		{
			ProgramSettingsHelper.Settings.UseFileCache = false;
			// The connection was named after this test's folder, so only it is removed.
			Config.Connections.RemoveAll(connection => connection.Name == folder);
			FileManagerFactory.Instance.Reset();
			Directory.Delete(folder, true);
		}

		internal static int FreePort()
		{
			// Port 0 lets the operating system pick a free port, which is read and released for
			// the server to use.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		IFileManager Select(DatabaseConnection connection)
		{
			// Naming the connection after the temporary folder makes it unique, so Dispose removes
			// exactly this one.
			connection.Name = folder;
			Config.Connections.Add(connection);
			Config.SetCurrentConnection(connection.Name);
			// Reset drops the manager built for the previous connection, so FileManager is built
			// from this one.
			FileManagerFactory.Instance.Reset();
			return FileManagerFactory.Instance.FileManager;
		}

		void StoresAndReturnsAFile(DatabaseConnection connection)
		{
			var manager = Select(connection);
			var crc = CRC.GetChecksum(content);

			var id = manager.Upload(content);

			Assert.Equal(connection.FileServerType, manager.FileServerType);
			Assert.Contains(id.ToString(), manager.GetFileList());
			Assert.Equal(content, manager.Download(id, crc));
			// A checksum that doesn't match makes Download return null.
			Assert.Null(manager.Download(id, crc + 1));
			Assert.True(manager.Delete(id));
			Assert.DoesNotContain(id.ToString(), manager.GetFileList());
			// After the delete a download without a checksum also yields null.
			Assert.Null(manager.Download(id));
		}
	}
}
