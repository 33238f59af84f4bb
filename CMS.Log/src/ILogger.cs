/*
 * Disposable log sink, keyed by ID, taking plain messages or providers.
 */
using System;

namespace CMS.Log
{
	public interface ILogger : IDisposable
	{
		string ID { get; }
		void Add(string message);
		void Add(ILogProvider provider);
		
		void Clear();
		void Flush();
	}
}
