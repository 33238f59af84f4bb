/*
 * An exception that, when built with a message, logs itself through the LogBook singleton as an
 * Error-level entry.
 */
using System;
using CMS.Log.Providers;

namespace CMS.Log
{
	public class LoggingException : ApplicationException
	{
		/// <summary>
		/// The parameterless constructor does not log.
		/// </summary>
		protected LoggingException()
			: base()
		{
		}

		public LoggingException(string message)
			: base(message)
		{
			WriteToLog();
		}

		public LoggingException(string message, Exception innerException)
			: base(message, innerException)
		{
			WriteToLog();
		}

		private void WriteToLog()
		{
			var provider = new ExceptionLogProvider(this);
			LogBook.Instance.Add(provider);
		}
	}
}
