/*
 * Exposes an exception to LogBook as an Error-level entry with its type, source, stack trace and
 * Data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CMS.Log.Providers
{
	public class ExceptionLogProvider : ILogProvider
	{
		private readonly Exception exception;

		public ExceptionLogProvider(Exception exception)
		{
			this.exception = exception;
		}

		public Dictionary<string, object> Data
		{
			get
			{
				// Each read builds a new dictionary. Keys from the exception's Data are turned
				// into strings, and any key already present, from these three or from an earlier
				// entry, is skipped.
				var dictionary = new Dictionary<string, object>
				{
					{ "ExceptionType", exception.GetType() },
					{ "Source", exception.Source },
					{ "StackTrace", exception.StackTrace }
				};

				if (exception.Data != null)
				{
					foreach (DictionaryEntry entry in exception.Data)
					{
						if (!dictionary.ContainsKey(entry.Key.ToString()))
						{
							dictionary.Add(entry.Key.ToString(), entry.Value);
						}
					}
				}

				return dictionary;
			}
		}

		public string Message => exception.Message;

		public LogDetail DetailType => LogDetail.Error;
	}
}
