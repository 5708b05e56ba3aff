namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>The parts of the designer that trace; each has a switch of its own name.</summary>
	public enum VSComponent
	{
		CORE, BravoZa, IBMTraceBravoZa, DB_EXTOBJMGMT_ALL, Serialization, MetaData, Comparison, XML,
		AddInDesigner, DF, DB2_CLIFACTORIES, FS_MODEL_OBJECTS, OBJEXP, VSDbTableClone,
		VSCOMPONENTDATACONNECTION, VSCOMPONENTUDF, COMP_OFFLINEMODECONN, COMP_PRIVILEGES, VSDBDB2Core,
		CLIImp_Syntax_Validation, VS_DNETCOM, DB2Function, COMPONENT_COMMON, COMPONENT_WEBSVC_ENG_DRV
	}
}
