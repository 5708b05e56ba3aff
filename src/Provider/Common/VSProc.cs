using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.Property;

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
	}
}
