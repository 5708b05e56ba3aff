using System.Data.Common;
using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>What the procedures' and the functions' providers share: a routine's source from the catalog.</summary>
	public class VSRoutineProvider<T> : VSProviderObjectBase<T>
	{
		private readonly string routineType;

		public VSRoutineProvider(VSConnection connection, string routineType) : base(connection)
		{
			this.routineType = routineType;
		}

		public string GetRoutineSource(string schema, string name)
		{
			return GetRoutineSource(schema, name, name);
		}

		/// <summary>
		/// The TEXT of the routine in SYSCAT.ROUTINES whose specific name or name matches; "" when
		/// the catalog has none. Names may come delimited.
		/// </summary>
		public string GetRoutineSource(string schema, string specificName, string name)
		{
			using (DbCommand command = CreateCommand("SELECT TEXT FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ? AND (SPECIFICNAME = ? OR ROUTINENAME = ?) AND ROUTINETYPE = ?",
				Raw(schema), Raw(specificName), Raw(name), routineType))
			{
				object text = command.ExecuteScalar();
				return text == null || text is System.DBNull ? "" : (string)text;
			}
		}

		private static string Raw(string name)
		{
			return name == null ? null : name.Trim().Trim('"');
		}
	}
}
