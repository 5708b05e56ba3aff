using System.Collections;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vtask;

namespace IBM.Data.Tools.db2vdbtk
{
	/// <summary>The catalog request for the routines of a schema.</summary>
	public class RoutineListRequest : DbOperation, IDataSetProvider
	{
		private readonly string schema;

		private readonly CommandDescriptor request;

		private readonly ArrayList dataSets = new ArrayList();

		private string commandText;

		public RoutineListRequest(string schema, CommandDescriptor request, TaskContext context, ModelConnection connection) : base(context, connection)
		{
			this.schema = schema;
			this.request = request;
		}

		/// <summary>
		/// Reads the names of the schema's routines, of the request's routine types when it lists
		/// any, into the table ROUTINENAME of a data set. Nothing here waits for a window.
		/// </summary>
		public void Execute(bool waitForWindow)
		{
			ArrayList values = new ArrayList();
			values.Add(schema == null ? null : schema.Trim().Trim('"'));
			commandText = "SELECT ROUTINENAME FROM SYSCAT.ROUTINES WHERE ROUTINESCHEMA = ?";
			if (request.Parameters != null && request.Parameters.Count > 0)
			{
				commandText += " AND ROUTINETYPE IN (?" + new string(',', request.Parameters.Count - 1).Replace(",", ", ?") + ")";
				values.AddRange(request.Parameters);
			}
			commandText += " ORDER BY ROUTINENAME";

			DataSet data = new DataSet();
			DataTable table = data.Tables.Add(RoutineConstant.ROUTINENAME.ToString());
			using (DbCommand command = CreateCommand(commandText, values))
			using (DbDataReader reader = command.ExecuteReader())
			{
				table.Load(reader);
			}
			dataSets.Add(data);
		}

		public ArrayList GetDataSets(out string sql)
		{
			sql = commandText;
			return dataSets;
		}
	}
}
