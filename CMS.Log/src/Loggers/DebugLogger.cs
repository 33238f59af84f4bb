namespace CMS.Log.Loggers
{
	/// <summary>
	/// Writes every message to the debug output.
	/// </summary>
	public class DebugLogger : LoggerBase
	{
		public override string ID => "DebugLogger";

		protected override void ProtectedAdd(string message)
		{
			System.Diagnostics.Debug.WriteLine(message);
		}

		public override void Clear()
		{
		}
	}
}
