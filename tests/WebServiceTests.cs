/*
 * Exercises WebServiceObject and UdfObject through their XML round trips. Each test loads an
 * object with SetXml from an XML constant, then checks one or more of: the rewritten XML from
 * GetXML, change detection with IsSameObject, and cloning. Tests that use a TestServer connection
 * also check deployment and server lookups, disposing the server through using. The UDF constant
 * holds a {0} placeholder that string.Format fills with parameter columns, so one template covers
 * both the three-parameter and the no-parameter cases.
 */
using IBM.Data.Tools.BravoZa;
using Xunit;

namespace BravoZa.Tests
{
	public class WebServiceTests
	{
		/// <summary>
		/// The two OPERNAME/OPERTEXT pairs sit side by side with no wrapper; the expected output
		/// groups them in order into OPERATION elements with OPERCT 2.
		/// </summary>
		private const string Service = "<NewDataSet><WEB_SERVICE><ID>7</ID><SVCNAME>OrderService</SVCNAME><NAMESPACEURI>urn:orders</NAMESPACEURI>"
			+ "<DEPLOYEDSRVR>srv1</DEPLOYEDSRVR><OPERNAME>getOrder</OPERNAME><OPERTEXT>SELECT * FROM S1.ORDERS</OPERTEXT>"
			+ "<OPERNAME>putOrder</OPERNAME><OPERTEXT>INSERT INTO S1.ORDERS VALUES (?)</OPERTEXT></WEB_SERVICE></NewDataSet>";

		private const string Udf = "<NewDataSet><UDF><FUNCNAME>AREA</FUNCNAME><FUNCSCHEMA>S1</FUNCSCHEMA><REMARKS>Area of a plot</REMARKS>"
			+ "<SPECIFICNAME>SQL01</SPECIFICNAME><IMPLEMENTATION>geo!area</IMPLEMENTATION><LANGUAGE>SQL</LANGUAGE><COLUMNS>{0}</COLUMNS>"
			+ "<PRIVILEGEROUTINES><PRIVILEGEROUTINE><GRANTEE>CLERK</GRANTEE><EXECUTE>Y</EXECUTE></PRIVILEGEROUTINE></PRIVILEGEROUTINES></UDF></NewDataSet>";

		/// <summary>
		/// INTEGER stays bare in the returns clause, DECIMAL with length 10 and scale 2 becomes
		/// DECIMAL(10,2), and VARCHAR with length 20 becomes VARCHAR(20).
		/// </summary>
		private const string Params = "<COLUMN><PARMNAME>P1</PARMNAME><TYPENAME>INTEGER</TYPENAME><LENGTH>4</LENGTH><SCALE>0</SCALE></COLUMN>"
			+ "<COLUMN><PARMNAME>P2</PARMNAME><TYPENAME>DECIMAL</TYPENAME><LENGTH>10</LENGTH><SCALE>2</SCALE></COLUMN>"
			+ "<COLUMN><PARMNAME>P3</PARMNAME><TYPENAME>VARCHAR</TYPENAME><LENGTH>20</LENGTH><SCALE>0</SCALE></COLUMN>";

		private static WebServiceObject Load(string xml)
		{
			WebServiceObject service = new WebServiceObject();
			service.SetXml(xml);
			return service;
		}

		[Fact]
		public void WebServiceLoadsWritesComparesAndClones()
		{
			WebServiceObject service = Load(Service);

			Assert.Equal("7", ((IWebSerivice)service).Id);
			Assert.Equal("<NewDataSet><WS><WEBSVCENAME>OrderService</WEBSVCENAME><NAMESPACEURI>urn:orders</NAMESPACEURI><DEPLOYEDSRVR>srv1</DEPLOYEDSRVR>"
				+ "<OPERCT>2</OPERCT><OPERATIONS><OPERATION><OPERNAME>getOrder</OPERNAME><OPERTEXT>SELECT * FROM S1.ORDERS</OPERTEXT></OPERATION>"
				+ "<OPERATION><OPERNAME>putOrder</OPERNAME><OPERTEXT>INSERT INTO S1.ORDERS VALUES (?)</OPERTEXT></OPERATION></OPERATIONS></WS></NewDataSet>",
				service.GetXML());

			// IsSameObject reports a difference: identical XML gives false, while a changed deploy
			// server or operation name gives true.
			Assert.False(service.IsSameObject(Load(Service)));
			Assert.True(service.IsSameObject(Load(Service.Replace("srv1", "srv2"))));
			Assert.True(service.IsSameObject(Load(Service.Replace("putOrder", "addOrder"))));

			WebServiceObject copy = (WebServiceObject)service.Clone();
			Assert.NotSame(service, copy);
			Assert.Equal(service.GetXML(), copy.GetXML());
		}

		/// <summary>
		/// Null, a blank string, or an operation name without text each leave the two previously
		/// loaded operations in place.
		/// </summary>
		[Theory]
		[InlineData(null)]
		[InlineData(" ")]
		[InlineData("<NewDataSet><WEB_SERVICE><SVCNAME>Other</SVCNAME><OPERNAME>lonely</OPERNAME></WEB_SERVICE></NewDataSet>")]
		public void BlankOrBrokenXmlKeepsTheOperations(string xml)
		{
			WebServiceObject service = Load(Service);
			service.SetXml(xml);
			Assert.Equal(2, service.ListOfOperations.Count);
		}

		[Fact]
		public void ServicesWithoutADeployServerOrOfAnotherKindDoNotCompareAsChanged()
		{
			WebServiceObject service = Load(Service);
			// An object that was never loaded writes an empty string.
			Assert.Equal("", new WebServiceObject().GetXML());
			// Comparing against another kind of object or against null reports no change.
			Assert.False(service.IsSameObject(new DatabaseView()));
			Assert.False(service.IsSameObject(null));
		}

		[Fact]
		public void CreateDeploysThroughTheWebServiceProvider()
		{
			using (TestServer server = new TestServer())
			{
				WebServiceObject service = new WebServiceObject(server.DataConn);
				service.SetXml(Service);
				// The first Create returns 0 and leaves the table existing but empty; repeating
				// the same statement returns -1.
				Assert.Equal(0, service.Create("CREATE TABLE S1.ORDERS (ID INTEGER)"));
				Assert.Equal(0L, server.Scalar("SELECT count(*) FROM S1.ORDERS"));
				Assert.Equal(-1, service.Create("CREATE TABLE S1.ORDERS (ID INTEGER)"));
			}
		}

		[Fact]
		public void UdfLoadsFromServerAndWritesItsFunctionXml()
		{
			using (TestServer server = new TestServer())
			{
				// This routine row is what lets SQLBody come back as RETURN P1 * P2 once the UDF
				// is loaded with a connection.
				server.Run("INSERT INTO SYSCAT.ROUTINES VALUES ('S1', 'AREA', 'SQL01', 'F', 'RETURN P1 * P2')");
				UdfObject udf = new UdfObject();
				// Parent is set before SetXml; without it, as the last test shows, SQLBody is
				// empty, ReturnsClause is null and no privileges load.
				udf.Parent = server.DataConn;
				udf.SetXml(string.Format(Udf, Params));

				Assert.Equal("(\"P1\" INTEGER, \"P2\" DECIMAL(10,2), \"P3\" VARCHAR(20))", udf.ReturnsClause);
				Assert.Equal("RETURN P1 * P2", udf.SQLBody);
				Assert.Equal("Area of a plot", udf.Comment);
				Privilege clerk = (Privilege)udf.ListOfPrivileges[0];
				// Names come back double-quoted, the external name single-quoted, and EXECUTE Y
				// becomes Yes.
				Assert.Equal("\"CLERK\"", clerk.AuthName);
				Assert.Equal("Yes", clerk.Privileges["Execute"]);
				Assert.Equal("<NewDataSet><Function><FNNAME>\"AREA\"</FNNAME><RETURNS_CLAUSE>" + udf.ReturnsClause + "</RETURNS_CLAUSE>"
					+ "<SPECIFICNAME>\"SQL01\"</SPECIFICNAME><FUNCSCHEMA>\"S1\"</FUNCSCHEMA><DEFINER>\"S1\"</DEFINER><LANGUAGE>SQL</LANGUAGE>"
					+ "<EXTERNAL_NAME>'geo!area'</EXTERNAL_NAME></Function></NewDataSet>", udf.GetXML());

				object sheet = udf.CreateUIParamPropertyInst();
				Assert.Same(server.DataConn.VsConnInst.FuncFolderProvider.UIParamPropertiesInst, sheet);

				// With no COLUMN elements the clause is just "()".
				udf.SetXml(string.Format(Udf, ""));
				Assert.Equal("()", udf.ReturnsClause);
			}
		}

		[Fact]
		public void UdfWithoutAConnectionLoadsOnlyItsNames()
		{
			UdfObject udf = new UdfObject();
			udf.SetXml(string.Format(Udf, Params));

			// Comparing two arrays checks all seven values in a single assertion.
			Assert.Equal(new object[] { "\"AREA\"", "\"S1\"", "'geo!area'", "SQL", "", null, 0 },
				new object[] { udf.Name, udf.SchemaName, udf.ExternalName, udf.Language, udf.SQLBody, udf.ReturnsClause, udf.ListOfPrivileges.Count });
		}
	}
}
