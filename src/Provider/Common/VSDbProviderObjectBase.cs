using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// A provider of one kind of server object: its property sheets, and the commands it runs on
	/// the connection's DbConnection.
	/// </summary>
	public class VSDbProviderObjectBase
	{
		protected VSConnection connection;
		private UIPropertyClass uiParamProperties;
		private UIPropertyClass uiProperties = new UIPropertyClass();

		public VSDbProviderObjectBase(VSConnection connection)
		{
			this.connection = connection;
		}

		public UIPropertyClass UIParamPropertiesInst
		{
			get { return this.uiParamProperties; }
		}

		public UIPropertyClass UIPropertiesInst
		{
			get { return this.uiProperties; }
		}

		public void CreateUIParamPropertyInst()
		{
			this.uiParamProperties = new UIPropertyClass();
		}

		public void InitializeUIParamPropertyInst(object model)
		{
			if (this.uiParamProperties == null)
			{
				CreateUIParamPropertyInst();
			}
			this.uiParamProperties.Model = model;
		}

		/// <summary>The privilege names the grants grid offers; null where the kind has none.</summary>
		public virtual ArrayList GetPrivileges()
		{
			return null;
		}

		/// <summary>A command on the connection with its ? markers bound to the values.</summary>
		protected DbCommand CreateCommand(string sql, params object[] values)
		{
			return CreateCommand(connection.DbConnectionInst, sql, values);
		}

		internal static DbCommand CreateCommand(DbConnection dbConnection, string sql, IEnumerable values)
		{
			DbCommand command = dbConnection.CreateCommand();
			command.CommandText = sql;
			foreach (object value in values)
			{
				DbParameter parameter = command.CreateParameter();
				parameter.Value = value ?? DBNull.Value;
				command.Parameters.Add(parameter);
			}
			return command;
		}

		/// <summary>Runs a script: 0 when the server takes it, -1 when it refuses it.</summary>
		protected int ExecuteScript(string script)
		{
			try
			{
				using (DbCommand command = CreateCommand(script))
				{
					command.ExecuteNonQuery();
				}
				return 0;
			}
			catch (DbException)
			{
				return -1;
			}
		}

		/// <summary>Reads the rows of a query through a DbDataAdapter.</summary>
		protected DataTable Fill(string sql)
		{
			DbDataAdapter adapter = DbProviderFactories.GetFactory(connection.DbConnectionInst).CreateDataAdapter();
			adapter.SelectCommand = CreateCommand(sql);
			DataTable table = new DataTable();
			adapter.Fill(table);
			return table;
		}

		/// <summary>Writes the changed rows of the data set's first table back to the query's table.</summary>
		protected void Update(string sql, DataSet data)
		{
			DbProviderFactory factory = DbProviderFactories.GetFactory(connection.DbConnectionInst);
			DbDataAdapter adapter = factory.CreateDataAdapter();
			adapter.SelectCommand = CreateCommand(sql);
			DbCommandBuilder builder = factory.CreateCommandBuilder();
			builder.DataAdapter = adapter;
			adapter.Update(data.Tables[0]);
		}

		protected static string QualifiedName(string schema, string name)
		{
			return schema == null || schema.Trim().Length == 0 ? Quote(name) : Quote(schema) + "." + Quote(name);
		}

		private static string Quote(string name)
		{
			name = name.Trim();
			return name.StartsWith("\"") ? name : "\"" + name.Replace("\"", "\"\"") + "\"";
		}
	}
}
