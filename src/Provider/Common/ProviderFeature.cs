namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>What a server supports, as listed in the connection's FEATURES.</summary>
	public enum ProviderFeature
	{
		Triggers = 1,
		PrivilegeManagement = 2,
		DecimalDataType = 3,
		IS_ALTER_TABLE_IDNTY_DT = 4,
		SQLViewDataModification = 5,
		DB2AddLengthSemantics = 6,
		InformixDataTypes = 68
	}
}
