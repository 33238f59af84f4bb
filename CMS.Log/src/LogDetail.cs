/*
 * Ordered levels; LogBook forwards messages ranked at or below its threshold.
 */
namespace CMS.Log
{
	public enum LogDetail
	{
		None,
		Error,
		User,
		Information,
		Normal,
		Detailed,
		Debug,
		SQL,
		Extreme,
		Full,
		Any
	}
}
