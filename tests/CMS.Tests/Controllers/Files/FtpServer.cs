using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace CMS.Tests.Controllers.Files
{
	/// <summary>
	/// The FTP server of the FTP test: the one .ci/run started (its port in CMS_FTP_PORT), else
	/// Debian's vsftpd started here on a new folder and stopped when disposed.
	/// </summary>
	sealed class FtpServer : IDisposable
	{
		const string Program = "/usr/sbin/vsftpd";

		readonly Process process;
		readonly string folder;

		public FtpServer()
		{
			var port = Environment.GetEnvironmentVariable("CMS_FTP_PORT");
			if (!string.IsNullOrEmpty(port))
			{
				Port = int.Parse(port);
				return;
			}
			if (!File.Exists(Program))
				throw new InvalidOperationException("The FTP test needs Debian's vsftpd at " + Program + ": install it (apt-get install vsftpd), or run bash .ci/run, which installs and starts it.");

			folder = Directory.CreateTempSubdirectory().FullName;
			Port = FileManagerTests.FreePort();
			process = Process.Start(Program, new[] { Path.Combine(AppContext.BaseDirectory, "Controllers", "Files", "vsftpd.conf"), "-olisten_port=" + Port, "-oanon_root=" + folder });
			WaitForListening(process, Port);
		}

		/// <summary>
		/// Returns once the server process takes connections on the port of 127.0.0.1.
		/// </summary>
		internal static void WaitForListening(Process process, int port)
		{
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port))
						return;
				}
				catch (SocketException) when (attempt < 50 && !process.HasExited)
				{
					Thread.Sleep(100);
				}
			}
		}

		public int Port { get; }

		public void Dispose()
		{
			Stop(process, folder);
		}

		/// <summary>
		/// Stops a server process started here and deletes its folder; nothing for none.
		/// </summary>
		internal static void Stop(Process process, string folder)
		{
			if (process == null)
				return;
			process.Kill();
			process.WaitForExit();
			process.Dispose();
			Directory.Delete(folder, true);
		}
	}
}
