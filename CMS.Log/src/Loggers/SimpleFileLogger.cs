/*
 * Appends log messages to a text file. The constructor creates the directory if needed and, if
 * asked, deletes an older file. Each Add queues the message in a list, and Flush writes the queue
 * under a lock. File errors are swallowed, and a null FileName makes Clear and Flush do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CMS.Log.Loggers
{
	/// <summary>
	/// Messages are buffered in memory and reach the file when Flush appends them, which each Add does.
	/// </summary>
	public class SimpleFileLogger : LoggerBase
	{
		public override string ID => "SimpleFileLogger";
		
		private readonly object locker = new object();
		private readonly List<string> _messages = new List<string>();

		public SimpleFileLogger(string fileName, bool overwriteOldFile)
		{
			FileName = fileName;

			var directoryInfo = new DirectoryInfo(Path.GetDirectoryName(Path.GetFullPath(FileName)));
			if (!directoryInfo.Exists)
			{
				try
				{
					directoryInfo.Create();
				}
				catch (Exception)
				{
					// If the directory cannot be created, FileName is set to null, which turns off
					// file output.
					FileName = null;
				}
			}

			if (overwriteOldFile && !string.IsNullOrWhiteSpace(FileName) && File.Exists(FileName))
			{
				try
				{
					File.Delete(FileName);
				}
				catch (Exception)
				{
				}
			}
		}

		public string FileName { get; }

		protected override void ProtectedAdd(string message)
		{
			_messages.Add(message);
			Flush();
		}

		public override void Clear()
		{
			if (string.IsNullOrWhiteSpace(FileName))
			{
				return;
			}

			lock (locker)
			{
				try
				{
					var fileInfo = new FileInfo(FileName);
					if (fileInfo.Exists)
					{
						fileInfo.Delete();
					}
					// Creates a new empty file so that later appends start from nothing.
					fileInfo.Create().Dispose();
				}
				catch (Exception)
				{
				}
			}
		}

		public override void Flush()
		{
			if (string.IsNullOrWhiteSpace(FileName))
			{
				return;
			}

			lock (locker)
			{
				try
				{
					using (StreamWriter logFile = File.AppendText(FileName))
					{
						foreach (var message in _messages)
						{
							logFile.WriteLine(message);
						}
						// The queue is cleared only after every message is written, so if writing
						// throws, the messages stay queued for the next Flush.
						_messages.Clear();
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
