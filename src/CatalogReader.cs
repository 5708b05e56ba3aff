using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	/// Runs statements on the server of a connection context for what they tell without reading
	/// data: their result columns and their parameter markers. The server's error is kept in
	/// LastError.
	/// </summary>
	public class CatalogReader : DataObjectBase
	{
		private readonly DbConnectionContext context;

		public CatalogReader(DbConnectionContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// The statement's result columns, as the TableColumns of the table its schema rows
		/// describe; empty when the server refuses the statement.
		/// </summary>
		public override ArrayList QueryRecords(string sql, bool waitForWindow)
		{
			ArrayList columns = new ArrayList();
			try
			{
				DataTable schema = Describe(sql, 0);
				if (schema == null || schema.Rows.Count == 0)
				{
					return columns;
				}
				TableObject table = new TableObject(schema.Rows[0]);
				foreach (DataRow row in schema.Rows)
				{
					table.AddColumn(row);
				}
				columns.AddRange(table.Columns);
			}
			catch (DbException e)
			{
				LastError = e.Message;
			}
			return columns;
		}

		/// <summary>
		/// The statement's parameters, once the server has taken it: an InputParameter for each
		/// marker, named by a ":NAME" marker or else generated. When the server refuses the
		/// statement, the list is empty and msg holds the server's error.
		/// </summary>
		public override ArrayList QueryRecords(string sql, out string msg, bool waitForWindow)
		{
			SortedList names;
			string markedSql = ReplaceParameterMarkers(sql, out names);
			ArrayList parameters = new ArrayList();
			for (int marker = markedSql.IndexOf('?'); marker >= 0; marker = markedSql.IndexOf('?', marker + 1))
			{
				parameters.Add(new InputParameter(null, ColumnTypeMapper.DefaultTypeName));
			}
			msg = null;
			try
			{
				Describe(markedSql, parameters.Count);
			}
			catch (DbException e)
			{
				msg = LastError = e.Message;
				parameters.Clear();
				return parameters;
			}
			AssignParameterNames(names, parameters);
			foreach (InputParameter parameter in parameters)
			{
				if (parameter.GetName() == null)
				{
					parameter.SetParamName(parameter.GenerateUniqueName());
				}
			}
			return parameters;
		}

		/// <summary>
		/// Runs the statement schema-only with a null for each marker, in a transaction rolled back
		/// afterwards, since a server that cannot describe a statement without running it (SQLite)
		/// runs its changes. Gives the schema rows of its result columns (null for none), with
		/// ProviderType holding each column's type name, where the query model reads it.
		/// </summary>
		private DataTable Describe(string sql, int markers)
		{
			DbConnection connection = context.ModelConnInstance.DbConnectionInst;
			using (DbTransaction transaction = connection.BeginTransaction())
			using (DbCommand command = VSDbProviderObjectBase.CreateCommand(connection, sql, new object[markers]))
			{
				command.Transaction = transaction;
				try
				{
					using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
					{
						DataTable schema = reader.GetSchemaTable();
						if (schema != null)
						{
							schema.Columns.Remove("ProviderType");
							schema.Columns.Add("ProviderType", typeof(string));
							for (int i = 0; i < schema.Rows.Count; i++)
							{
								schema.Rows[i]["ProviderType"] = reader.GetDataTypeName(i);
							}
						}
						return schema;
					}
				}
				finally
				{
					transaction.Rollback();
				}
			}
		}
	}
}
