/*
 * Sends each message to an MSTest TestContext; Clear does nothing.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CMS.Log.Loggers
{
	public class UnitTestLogger : LoggerBase
	{
		private readonly TestContext context;

		public override string ID => "UnitTestLogger";

		public UnitTestLogger(TestContext context)
		{
			this.context = context;
		}

		protected override void ProtectedAdd(string message)
		{
			// Passing the message as an argument keeps any braces in it from being read as format
			// items.
			context.WriteLine("{0}", message);
		}

		public override void Clear()
		{
		}
	}
}
