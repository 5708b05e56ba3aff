using System;
using System.Collections;
using System.Data.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vtask;

namespace IBM.Data.Tools.db2vdbtk
{
	/// <summary>A request run on the server of a model connection.</summary>
	public class DbOperation
	{
		protected readonly ModelConnection connection;

		protected readonly TaskContext context;

		public DbOperation(TaskContext context, ModelConnection connection)
		{
			this.context = context;
			this.connection = connection;
		}

		/// <summary>A command on the connection with its ? markers bound to the values.</summary>
		protected DbCommand CreateCommand(string sql, IEnumerable values)
		{
			return VSDbProviderObjectBase.CreateCommand(connection.DbConnectionInst, sql, values);
		}
	}
}
