/*
 * Each test gets its own ListLogger, registered on the shared LogBook.Instance at Information.
 * Dispose unregisters it and sets the level back to Error, so tests do not leak loggers or levels
 * into each other. Exception providers write a message line followed by indented detail lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using CMS.Log;
using CMS.Log.Decorators;
using CMS.Log.Loggers;
using CMS.Log.Providers;
using Xunit;

namespace CMS.Tests.Log
{
	public class LogTests : IDisposable
	{
		/// <summary>
		/// Keeps each message that reaches it, in order, so the asserts can compare exact lines.
		/// </summary>
		class ListLogger : LoggerBase
		{
			public readonly List<string> Lines = new List<string>();
			public override string ID => "ListLogger";
			protected override void ProtectedAdd(string message) => Lines.Add(message);
			public override void Clear() => Lines.Clear();
		}

		readonly ListLogger logger = new ListLogger();

		public LogTests()
		{
			LogBook.Instance.RegisterLogger(logger, LogDetail.Information);
		}

		public void Dispose()
		{
			LogBook.Instance.UnregisterLogger(logger.ID);
			LogBook.Instance.LogDetail = LogDetail.Error;
		}

		[Fact]
		public void RegisteredLoggerGetsMessagesUntilUnregistered()
		{
			LogBook.Instance.Add("one", LogDetail.Error);
			LogBook.Instance.UnregisterLogger(logger.ID);
			LogBook.Instance.Add("two", LogDetail.Error);

			Assert.Equal(new[] { "one" }, logger.Lines);
		}

		[Fact]
		public void DetailLevelFiltersMessagesAndProviders()
		{
			// At Information, the level given at registration, User messages and exception
			// providers pass and SQL messages do not.
			LogBook.Instance.Add("user", LogDetail.User);
			LogBook.Instance.Add("sql", LogDetail.SQL);
			LogBook.Instance.Add(new ExceptionLogProvider(new Exception("passes at Information")));
			// Full lets SQL through, Error still passes exception providers, and None drops even
			// Error messages.
			LogBook.Instance.LogDetail = LogDetail.Full;
			LogBook.Instance.Add("sql again", LogDetail.SQL);
			LogBook.Instance.LogDetail = LogDetail.Error;
			LogBook.Instance.Add(new ExceptionLogProvider(new Exception("passes at Error")));
			LogBook.Instance.LogDetail = LogDetail.None;
			LogBook.Instance.Add("none", LogDetail.Error);

			// Indented lines are the exception providers' details and are filtered out, leaving
			// only the message lines.
			Assert.Equal(new[] { "user", "passes at Information", "sql again", "passes at Error" }, logger.Lines.FindAll(l => !l.StartsWith(" ")));
		}

		[Fact]
		public void ExceptionProviderLogsTypeSourceStackTraceAndData()
		{
			LogBook.Instance.LogDetail = LogDetail.Error;
			// The exception is thrown, not only created, so that the runtime fills in StackTrace
			// and Source.
			try
			{
				var ex = new InvalidOperationException("broken");
				ex.Data["Project"] = 7;
				// This Data entry must not replace the Source line, which is expected to name this
				// test assembly.
				ex.Data["Source"] = "not the source";
				throw ex;
			}
			catch (Exception ex)
			{
				LogBook.Instance.Add(new ExceptionLogProvider(ex));
			}

			Assert.Equal("broken", logger.Lines[0]);
			Assert.Contains("   ExceptionType: System.InvalidOperationException", logger.Lines);
			Assert.Contains("   Source: CMS.Tests", logger.Lines);
			Assert.Contains(logger.Lines, l => l.StartsWith("   StackTrace: ") && l.Contains(nameof(ExceptionProviderLogsTypeSourceStackTraceAndData)));
			Assert.Contains("   Project: 7", logger.Lines);
		}

		[Fact]
		public void FileLoggerEntriesReachItsFileUntilTheLogIsCleared()
		{
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "cms.log");
			var fileLogger = new SimpleFileLogger(file, true);
			LogBook.Instance.RegisterLogger(fileLogger);
			try
			{
				LogBook.Instance.Add("first", LogDetail.Error);
				LogBook.Instance.Add("second", LogDetail.Information);
				Assert.Equal(new[] { "first", "second" }, File.ReadAllLines(file));

				// Clearing the book empties the file, so only the later line remains.
				LogBook.Instance.Clear();
				LogBook.Instance.Add("third", LogDetail.Error);
			}
			finally
			{
				// Unregistered in finally so that a failing assert does not leave the file logger
				// on the shared book.
				LogBook.Instance.UnregisterLogger(fileLogger.ID);
			}
			fileLogger.Dispose();

			Assert.Equal(new[] { "third" }, File.ReadAllLines(file));
			// A file name without a folder is taken in the current folder.
			Assert.Equal("cms.log", new SimpleFileLogger("cms.log", false).FileName);
		}

		[Fact]
		public void DebugLoggerWritesToTheDebugOutput()
		{
			var output = new StringWriter();
			var listener = new TextWriterTraceListener(output);
			// Collects what reaches the trace listeners; it is removed in finally so later tests
			// do not write to it.
			Trace.Listeners.Add(listener);
			var debugLogger = new DebugLogger();
			LogBook.Instance.RegisterLogger(debugLogger);
			try
			{
				LogBook.Instance.Add("to the debugger", LogDetail.Error);
			}
			finally
			{
				LogBook.Instance.UnregisterLogger(debugLogger.ID);
				Trace.Listeners.Remove(listener);
			}

			Assert.Contains("to the debugger", output.ToString());
		}

		[Fact]
		public void DecoratorsFormatMessagesOnly()
		{
			// Decorators are called directly, not through LogBook, and the delegate rewrites each
			// message.
			var decorated = new DelegateBasedDecorator(logger, s => "<" + s + ">");
			decorated.Add(new ExceptionLogProvider(new Exception("m")));
			new TimeStampDecorator(logger).Add("stamped");

			Assert.Equal("<m>", logger.Lines[0]);
			Assert.Contains("  Source: ", logger.Lines);
			// Expected form is [yyyy-MM-dd HH:mm.fff] followed by the message, with no seconds;
			// Lines[^1] is the last line added.
			Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d\.\d{3}\] stamped$", logger.Lines[^1]);
		}
	}
}
