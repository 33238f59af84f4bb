/*
 * Supplies a message, extra data and level for structured log entries.
 */
using System.Collections.Generic;

namespace CMS.Log
{
	public interface ILogProvider
	{
		string Message { get; }

		Dictionary<string, object> Data { get; }

		LogDetail DetailType { get; }
	}
}
