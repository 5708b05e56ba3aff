namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>How SQLIdentifierFormatter is to form a name.</summary>
	[System.Flags]
	public enum FormatFlags
	{
		None = 0
	}
}
