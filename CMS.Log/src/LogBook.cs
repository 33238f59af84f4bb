/*
 * A lazily created singleton that sends each message to every registered logger, keyed by logger
 * ID. A message passes only when a logger is registered, the threshold is not None, and the
 * message's level ranks at or below the threshold, which starts at Error. For example, with the
 * threshold at Normal, Information passes and Debug is dropped.
 */
using System;
using System.Collections.Generic;

namespace CMS.Log
{
	public class LogBook
	{
		private static readonly Lazy<LogBook> _lazy = new Lazy<LogBook>(() => new LogBook());
		private readonly Dictionary<string,ILogger> loggers;

		private LogBook()
		{
			LogDetail = LogDetail.Error;
			loggers = new Dictionary<string, ILogger>();
		}

		public static LogBook Instance => _lazy.Value;

		public void RegisterLogger(ILogger logger)
		{
			// Registering a second logger with the same ID replaces the first one.
			loggers[logger.ID] = logger;
		}

		public void RegisterLogger(ILogger logger, LogDetail detail)
		{
			RegisterLogger(logger);
			// There is one threshold for all loggers, so this changes it for every registered
			// logger.
			LogDetail = detail;
		}

		public void UnregisterLogger(string id)
		{
			if (loggers.ContainsKey(id))
			{
				loggers.Remove(id);
			}
		}

		public LogDetail LogDetail { get; set; }

		public void Add(string message, LogDetail detail)
		{
			if (loggers.Count == 0 || LogDetail == LogDetail.None)
			{
				return;
			}

			if (detail <= LogDetail)
			{
				foreach (var logger in loggers.Values)
				{
					logger.Add(message);
				}
			}
		}

		public void Add(ILogProvider provider)
		{
			if (loggers.Count == 0 || LogDetail == LogDetail.None)
			{
				return;
			}

			if (LogDetail == LogDetail.None)
			{
				return;
			}

			// Providers pass as plain messages do: at or below the threshold.
			if (provider.DetailType <= LogDetail)
			{
				foreach (var logger in loggers.Values)
				{
					logger.Add(provider);
				}
			}
		}

		public void Clear()
		{
			foreach (var logger in loggers.Values)
			{
				logger.Clear();
			}
		}
	}
}
