using System.Xml;
using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.Provider.Common;
using Mono.Data.Sqlite;

namespace BravoZa.Tests
{
	/// <summary>
	/// An in-memory SQLite database standing in for the DB2 server, with the schema S1 and the
	/// catalog SYSCAT attached, and the DataConn and VSConnection the designer makes for it.
	/// </summary>
	public sealed class TestServer : System.IDisposable
	{
		public readonly SqliteConnection Connection;
		public readonly DataConn DataConn;

		public TestServer(string platform = "UW", string features = "Triggers PrivilegeManagement")
		{
			Connection = new SqliteConnection("Data Source=:memory:");
			Connection.Open();
			Run("ATTACH DATABASE ':memory:' AS S1; ATTACH DATABASE ':memory:' AS SYSCAT;"
				+ "CREATE TABLE SYSCAT.DBAUTH (GRANTEE TEXT, GRANTEETYPE TEXT);"
				+ "CREATE TABLE SYSCAT.ROUTINES (ROUTINESCHEMA TEXT, ROUTINENAME TEXT, SPECIFICNAME TEXT, ROUTINETYPE TEXT, TEXT TEXT);");
			string featureXml = "";
			foreach (string feature in features.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				featureXml += "<FEATURE>" + feature + "</FEATURE>";
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<DATACONNECTION><NAME>TEST</NAME><DBPLATFORMNAME>" + platform + "</DBPLATFORMNAME>"
				+ "<SERVERVERSION>09.07.0000</SERVERVERSION><DBPLATFORMVERSION>DB_VERSION_8</DBPLATFORMVERSION>"
				+ "<CONNSTRING>Data Source=:memory:</CONNSTRING><FEATURES>" + featureXml + "</FEATURES></DATACONNECTION>");
			DataConn = new DataConn(doc.DocumentElement);
			new VSConnection(DataConn, Connection);
		}

		/// <summary>Runs SQL that makes the test's input on the server.</summary>
		public void Run(string sql)
		{
			using (SqliteCommand command = Connection.CreateCommand())
			{
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		public object Scalar(string sql)
		{
			using (SqliteCommand command = Connection.CreateCommand())
			{
				command.CommandText = sql;
				return command.ExecuteScalar();
			}
		}

		public void Dispose()
		{
			Connection.Dispose();
		}
	}
}
