namespace CMS.Log.Loggers
{
	/// <summary>
	/// Accepts and discards every message.
	/// </summary>
	public class DebugLogger : LoggerBase
	{
		public override string ID => "DebugLogger";

		protected override void ProtectedAdd(string message)
		{
		}

		public override void Clear()
		{
		}
	}
}
