using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CMS.Tests.Controllers.Files;

namespace CMS.Tests.Controllers.Emails
{
	/// <summary>
	/// The SMTP server of the e-mail test: the one .ci/run started (its port in CMS_SMTP_PORT, the
	/// folder it delivers to in CMS_SMTP_MAILDIR), else Debian's msmtpd started here on a new
	/// folder and stopped when disposed. Each mail it takes is a file in the folder (deliver.sh).
	/// </summary>
	sealed class SmtpServer : IDisposable
	{
		const string Program = "/usr/bin/msmtpd";

		readonly Process process;

		public SmtpServer()
		{
			var port = Environment.GetEnvironmentVariable("CMS_SMTP_PORT");
			if (!string.IsNullOrEmpty(port))
			{
				Port = int.Parse(port);
				Folder = Environment.GetEnvironmentVariable("CMS_SMTP_MAILDIR");
				return;
			}
			if (!File.Exists(Program))
				throw new InvalidOperationException("The e-mail test needs Debian's msmtpd at " + Program + ": install it (apt-get install msmtp-mta), or run bash .ci/run, which installs and starts it.");

			Folder = Directory.CreateTempSubdirectory().FullName;
			Port = FileManagerTests.FreePort();
			var deliver = Path.Combine(AppContext.BaseDirectory, "Controllers", "Emails", "deliver.sh");
			process = Process.Start(Program, new[] { "--interface=127.0.0.1", "--port=" + Port, "--command=sh " + deliver + " " + Folder });
			FtpServer.WaitForListening(process, Port);
		}

		public int Port { get; }

		public string Folder { get; }

		/// <summary>
		/// The text of the mail that holds the given text; null if none came.
		/// </summary>
		public string FindMail(string text)
		{
			return Directory.GetFiles(Folder).Select(File.ReadAllText).FirstOrDefault(x => x.Contains(text));
		}

		public void Dispose()
		{
			FtpServer.Stop(process, Folder);
		}
	}
}
