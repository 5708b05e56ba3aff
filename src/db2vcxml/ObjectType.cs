namespace IBM.Data.Tools.db2vcxml
{
	/// <summary>Kinds of objects whose default statements and names the saved preferences hold.</summary>
	public enum ObjectType
	{
		Routine = 0,
		DB2ProcedureDef = 1,
		UDFTABLE = 2,
		TABLE_FUNCTION = 3,
		Table = 4,
		Procedure = 5,
		Function = 6
	}
}
