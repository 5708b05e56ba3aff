using System;
using System.IO;
using System.Xml;
using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.Provider.Common;
using Mono.Data.Sqlite;

namespace BravoZa.Example
{
	/// <summary>
	/// Does the designer's part: opens the connection that a DATACONNECTION file names, runs the SQL
	/// that makes the database given as input, makes the DataConn and its VSConnection, and prints
	/// the users and groups the grants grid offers. Given a kind and the designer's XML of an object,
	/// it loads that object as the designer does, prints what it gives back and, given a script,
	/// runs the script through the object's Create.
	/// Usage: Example connection.xml database.sql [table|view|xmlschema|procedure|function|webservice designer.xml [script.sql]]
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: Example connection.xml database.sql [kind designer.xml [script.sql]]");
				return 2;
			}
			XmlDocument connectionXml = new XmlDocument();
			connectionXml.Load(args[0]);
			DataConn dataConn = new DataConn(connectionXml.DocumentElement);
			using (SqliteConnection connection = new SqliteConnection(dataConn.ConnString))
			{
				connection.Open();
				using (SqliteCommand command = connection.CreateCommand())
				{
					command.CommandText = File.ReadAllText(args[1]);
					command.ExecuteNonQuery();
				}
				new VSConnection(dataConn, connection);

				Privilege grants = new Privilege();
				grants.Parent = dataConn;
				Console.WriteLine("Users: " + string.Join(", ", (string[])grants.GetUsers().ToArray(typeof(string))));
				Console.WriteLine("Groups: " + string.Join(", ", (string[])grants.GetGroups().ToArray(typeof(string))));
				if (args.Length < 4)
				{
					return 0;
				}

				ServerObject model = Load(args[2], File.ReadAllText(args[3]), dataConn);
				if (args.Length > 4)
				{
					Console.WriteLine("Create: " + model.Create(File.ReadAllText(args[4])));
				}
			}
			return 0;
		}

		private static ServerObject Load(string kind, string xml, DataConn dataConn)
		{
			switch (kind)
			{
				case "table":
					TableConstraints table = new TableConstraints();
					table.Parent = dataConn;
					table.SetXml(xml, Core.DesignerOpenMode.Edit);
					Console.WriteLine(table.GetXML());
					return table;
				case "view":
					DatabaseView view = new DatabaseView();
					view.Parent = dataConn;
					view.SetXml(xml);
					Console.WriteLine("View: " + view.SchemaName + "." + view.Name);
					Console.WriteLine("SQL: " + view.SQL);
					PrintGrants(view);
					return view;
				case "xmlschema":
					ViewObject2 schema = new ViewObject2();
					schema.Parent = dataConn;
					schema.SetXml(xml);
					Console.WriteLine("XML schema: " + schema.SchemaName + "." + schema.Name);
					Console.WriteLine("Text: " + ((IXmlSchema)schema).XmlSource);
					PrintGrants(schema);
					return schema;
				case "procedure":
					StoredProcedure procedure = new StoredProcedure(dataConn);
					procedure.SetXml(xml);
					Console.WriteLine(procedure.GetXML());
					return procedure;
				case "function":
					UserFunction function = new UserFunction(dataConn);
					function.SetXml(xml);
					Console.WriteLine(function.GetXML());
					return function;
				case "webservice":
					WebServiceObject service = new WebServiceObject(dataConn);
					service.SetXml(xml);
					Console.WriteLine(service.GetXML());
					return service;
				default:
					throw new ArgumentException("unknown kind " + kind);
			}
		}

		private static void PrintGrants(ServerObject model)
		{
			foreach (Privilege privilege in model.ListOfPrivileges)
			{
				Console.Write("Grant: " + privilege.AuthName);
				foreach (System.Collections.DictionaryEntry right in privilege.Privileges)
				{
					Console.Write(" " + right.Key + "=" + right.Value);
				}
				Console.WriteLine();
			}
		}
	}
}
