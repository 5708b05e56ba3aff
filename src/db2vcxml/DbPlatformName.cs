namespace IBM.Data.Tools.db2vcxml
{
	/// <summary>
	/// Server platforms. OS390 and AS400 are named as the connection XML names them; LUW is the
	/// default platform.
	/// </summary>
	public enum DbPlatformName
	{
		PLATFORM_LUW = 0,
		PLATFORM_LINUX = 1,
		OS390 = 2,
		AS400 = 3,
		PLATFORM_OS390 = 4,
		PLATFORM_AS400 = 5,
		IDS = 6,
		LUW = 7,
		DB2UDB = 8,
		DB2LUW = 9,
		DB2ZOS = 10,
		DB2I = 11,
		IDM = 12,
		UW = 13
	}
}
