using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>The procedures' provider.</summary>
	public class VSProc : VSRoutineProvider<IProcedure>
	{
		public VSProc(VSConnection connection) : base(connection, "P")
		{
		}

		/// <summary>A procedure of z/OS or AS400 is looked up with its version or routine id too; this catalog keeps one text a routine.</summary>
		public string GetRoutineSource(string schema, string specificName, string name, string versionOrId)
		{
			return GetRoutineSource(schema, specificName, name);
		}

		/// <summary>The version a new procedure starts with; only procedures of z/OS have versions.</summary>
		public string GetDefaultVersion(IProcedure procedure)
		{
			return connection.DataConn.DbPlatformName == "OS390" ? (StoredProcedure.DefaultVersionPrefix + "1").ToUpper() : null;
		}

		/// <summary>A new sheet for the procedure's return type.</summary>
		public void CreateUIRtnTypePropertyInst()
		{
			CreateUIParamPropertyInst();
		}
	}
}
