namespace IBM.Data.Tools.db2vdbtk
{
	/// <summary>Names of the tables and columns of the routine requests' results.</summary>
	public enum RoutineConstant
	{
		ROUTINENAME
	}
}
