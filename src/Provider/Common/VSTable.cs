using System.Data;
using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>The tables' provider: their scripts, and reading and writing a table's rows.</summary>
	public class VSTable : VSProviderObjectBase<ITable>
	{
		public static string DEFAULT_TABLESPACE = "USERSPACE1";

		public VSTable(VSConnection connection) : base(connection)
		{
		}

		/// <summary>The catalog's IDENTITY column: "Y" marks an identity column.</summary>
		public bool GetIdentityValue(string catalogValue)
		{
			return catalogValue != null && catalogValue.Trim().ToUpper() == "Y";
		}

		public DataTable ExecuteTable(string schema, string table)
		{
			return Fill("SELECT * FROM " + QualifiedName(schema, table));
		}

		public void UpdateTable(string schema, string table, DataSet data)
		{
			Update("SELECT * FROM " + QualifiedName(schema, table), data);
		}
	}
}
