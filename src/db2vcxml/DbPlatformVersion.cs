/*
 * Server major versions; PlatformProbe gives VERSION7 for a "DB2 V7." service level, otherwise
 * VERSION8.
 */
namespace IBM.Data.Tools.db2vcxml
{
	public enum DbPlatformVersion
	{
		VERSION7 = 7,
		VERSION8 = 8
	}
}
