/*
 * Passes a logger and a local-timestamp prefixing function to the base decorator.
 */
using System;

namespace CMS.Log.Decorators
{
	public class TimeStampDecorator: DelegateBasedDecorator
	{
		public TimeStampDecorator(ILogger logger): base(logger, (string s) => $"[{DateTime.Now:yyyy-MM-dd HH:mm.fff}] {s}")
		{
		}
	}
}
