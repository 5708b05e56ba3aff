/*
 * Tests for the stored-procedure and user-function models. Each test runs against a TestServer
 * whose SYSCAT.ROUTINES table is seeded with the routine's source text. Helpers build catalog XML
 * with parameter columns and grants, and the models load it through SetXml or the CreateLike and
 * Edit loaders. The tests then check names, parameters, bodies read back from the server,
 * privileges, signatures, comparison XML, copies and the scripts run through the providers. Static
 * counters such as nameSuffixCounter, NameCounter and versionCounter are shared across instances.
 * So each test reads the counter just before the load that uses it and derives the expected suffix
 * from that value.
 */
using System.Collections;
using System.Xml;
using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.Provider.Common;
using Xunit;

namespace BravoZa.Tests
{
	public class RoutineTests
	{
		/// <summary>
		/// The catalog text of P1. It holds single quotes, so Server doubles them before embedding
		/// it in the INSERT literal. SQLBody is later expected to equal this text exactly.
		/// </summary>
		private const string ProcSource = "CREATE PROCEDURE S1.P1 (IN ID INTEGER, OUT NAME VARCHAR(20)) BEGIN SET NAME = 'X'; END";
		/// <summary>
		/// The catalog text of F1 uses CRLF line breaks. Its second line is the text that
		/// ReturnsClause is expected to equal. It has no quotes, so Server inserts it unchanged.
		/// </summary>
		private const string FuncSource = "CREATE FUNCTION S1.F1 (X INTEGER)\r\nRETURNS INTEGER\r\nLANGUAGE SQL\r\nRETURN X * 2";

		/// <summary>
		/// Builds one PRIVILEGEROUTINE element from raw codes with no escaping. The tests show
		/// EXECUTE "Y" reading back as "Yes", "G" as "Grant", and on Informix "E" as "Grant".
		/// GRANTEETYPE "G" loads with IsUser false.
		/// </summary>
		private static string Grant(string grantee, string execute, string type)
		{
			return "<PRIVILEGEROUTINE><GRANTEE>" + grantee + "</GRANTEE><EXECUTE>" + execute + "</EXECUTE><GRANTEETYPE>" + type + "</GRANTEETYPE></PRIVILEGEROUTINE>";
		}

		/// <summary>
		/// Builds one COLUMN element. The mode codes seen in these tests are "P", which signs as
		/// IN; "O", which loads as OUT; and "B", which loads as INOUT. extra is placed inside the
		/// element after PARM_MODE, for example a DEFAULT value.
		/// </summary>
		private static string Param(string name, int ordinal, string type, int length, string mode, string extra = "")
		{
			return "<COLUMN><PARMNAME>" + name + "</PARMNAME><ORDINAL>" + ordinal + "</ORDINAL><TYPENAME>" + type + "</TYPENAME><LENGTH>" + length
				+ "</LENGTH><PARM_MODE>" + mode + "</PARM_MODE>" + extra + "</COLUMN>";
		}

		/// <summary>The designer's catalog XML of procedure S1.P1 (specific name SQL1) with two parameters and grants.</summary>
		private static string ProcXml(string resultSets = "2", string extra = "")
		{
			// resultSets is a string so that a test can pass a non-number. extra lands after
			// DEBUG_MODE, and the z/OS option tags go there. Of the four grants, S1 is the schema
			// and ADMIN the definer; the load test expects only APPUSER and STAFF to survive.
			return "<NewDataSet><SP><PROCNAME>P1</PROCNAME><PROCSCHEMA>S1</PROCSCHEMA><RESULT_SETS>" + resultSets + "</RESULT_SETS>"
				+ "<REMARKS>Lists names</REMARKS><SPECIFICNAME>SQL1</SPECIFICNAME><DEFINER>ADMIN</DEFINER><DEBUG_MODE>ALLOW</DEBUG_MODE>" + extra
				+ "<COLUMNS>" + Param("ID", 1, "INTEGER", 4, "P") + Param("NAME", 2, "VARCHAR", 20, "O") + "</COLUMNS>"
				+ "<PRIVILEGEROUTINES>" + Grant("APPUSER", "Y", "U") + Grant("STAFF", "G", "G") + Grant("S1", "Y", "U") + Grant("ADMIN", "Y", "U")
				+ "</PRIVILEGEROUTINES></SP></NewDataSet>";
		}

		/// <summary>
		/// Both columns carry ORDINAL 1. ROWTYPE P makes X a parameter and ROWTYPE R makes R the
		/// return column, so ParamList and ReturnTypeList each hold key 1. TYPE S loads as
		/// RoutineKind "Scalar".
		/// </summary>
		private const string FuncXml = "<NewDataSet><UDF><FUNCNAME>F1</FUNCNAME><FUNCSCHEMA>S1</FUNCSCHEMA><REMARKS>Doubles</REMARKS>"
			+ "<SPECIFICNAME>SQL2</SPECIFICNAME><TYPE>S</TYPE><COLUMNS>"
			+ "<COLUMN><PARMNAME>X</PARMNAME><ORDINAL>1</ORDINAL><TYPENAME>INTEGER</TYPENAME><ROWTYPE>P</ROWTYPE></COLUMN>"
			+ "<COLUMN><PARMNAME>R</PARMNAME><ORDINAL>1</ORDINAL><TYPENAME>INTEGER</TYPENAME><ROWTYPE>R</ROWTYPE></COLUMN></COLUMNS>"
			+ "<PRIVILEGEROUTINES>" + "<PRIVILEGEROUTINE><GRANTEE>APPUSER</GRANTEE><EXECUTE>Y</EXECUTE><GRANTEETYPE>U</GRANTEETYPE></PRIVILEGEROUTINE>"
			+ "</PRIVILEGEROUTINES></UDF></NewDataSet>";

		/// <summary>
		/// Every caller disposes the returned server through using. By default the platform is UW
		/// with trigger and privilege management features.
		/// </summary>
		private static TestServer Server(string platform = "UW", string features = "Triggers PrivilegeManagement")
		{
			TestServer server = new TestServer(platform, features);
			// Seeds P1 under specific name SQL1 with type P and F1 under SQL2 with type F, so the
			// models can read their bodies back.
			server.Run("INSERT INTO SYSCAT.ROUTINES VALUES ('S1', 'P1', 'SQL1', 'P', '" + ProcSource.Replace("'", "''") + "'), ('S1', 'F1', 'SQL2', 'F', '" + FuncSource + "')");
			return server;
		}

		/// <summary>
		/// A null xml falls back to the default ProcXml().
		/// </summary>
		private static StoredProcedure LoadProc(TestServer server, string xml = null)
		{
			StoredProcedure procedure = new StoredProcedure(server.DataConn);
			procedure.SetXml(xml ?? ProcXml());
			return procedure;
		}

		private static UserFunction LoadFunc(TestServer server)
		{
			UserFunction function = new UserFunction(server.DataConn);
			function.SetXml(FuncXml);
			return function;
		}

		/// <summary>
		/// Loads a single RoutineParameter2 straight from a COLUMN element. It is built on
		/// VsConnInst rather than on DataConn.
		/// </summary>
		private static RoutineParameter2 Parameter(TestServer server, string xml)
		{
			RoutineParameter2 parameter = new RoutineParameter2(server.DataConn.VsConnInst);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			parameter.LoadFromXml(doc.DocumentElement);
			return parameter;
		}

		[Fact]
		public void ProcedureLoadsFromCatalogXmlWithItsBodyFromTheServer()
		{
			using (TestServer server = Server())
			{
				StoredProcedure procedure = LoadProc(server);

				// Name, schema and specific name come back double-quoted, while the remark stays
				// as written.
				Assert.Equal(new[] { "\"P1\"", "\"S1\"", "\"SQL1\"", "Lists names" }, new[] { procedure.Name, procedure.SchemaName, procedure.SpecificName, procedure.Comment });
				Assert.Equal(2, procedure.NumResultSets);
				Assert.Equal(Routine.DebugModeOptions.ALLOW, procedure.DebugMode);
				// ParamList is keyed by the ORDINAL values.
				Assert.Equal(new object[] { 1, 2 }, new ArrayList(procedure.ParamList.Keys).ToArray());
				RoutineParameter2 name = (RoutineParameter2)procedure.ParamList[2];
				Assert.Equal(new object[] { "\"NAME\"", RoutineParameter2.ParamMode.OUT, "VARCHAR", 20 }, new object[] { name.Name, name.Mode, name.DataType, name.Length });
				// The body is the TEXT of the seeded catalog row; ProcXml carries no body at all.
				Assert.Equal(ProcSource, procedure.SQLBody);
				// The schema's and the definer's own grants are left out.
				Assert.Equal(new[] { "\"APPUSER\"", "\"STAFF\"" }, procedure.ListOfPrivileges.ConvertAll(p => ((Privilege)p).AuthName).ToArray());
				Privilege staff = (Privilege)procedure.ListOfPrivileges[1];
				Assert.Equal("Grant", staff.Privileges["Execute"]);
				Assert.False(staff.IsUser);
				Assert.Equal(ServerObject.ACTION_FLAG.NONE.ToString(), staff.ActionFlag);

				// LoadSqlBody queries the server again, so it returns the updated text instead of
				// the body loaded earlier.
				server.Run("UPDATE SYSCAT.ROUTINES SET TEXT = 'CHANGED' WHERE ROUTINENAME = 'P1'");
				Assert.Equal("CHANGED", procedure.LoadSqlBody());

				// With counter 3, for example, the CreateLike copy is named "P13" with specific
				// name "SQL13". Its privileges are flagged CREATE instead of NONE.
				int counter = StoredProcedure.nameSuffixCounter;
				StoredProcedure copy = new StoredProcedure(server.DataConn);
				copy.ApplyXml(ProcXml(), Core.DesignerOpenMode.CreateLike);
				Assert.Equal("\"P1" + counter + "\"", copy.Name);
				Assert.Equal("\"SQL1" + counter + "\"", copy.SpecificName);
				Assert.Equal(ServerObject.ACTION_FLAG.CREATE.ToString(), ((Privilege)copy.ListOfPrivileges[0]).ActionFlag);
			}
		}

		[Fact]
		public void InformixProcedureBodyIsCutOutOfItsCreateText()
		{
			using (TestServer server = new TestServer("IDS", "InformixDataTypes"))
			{
				// The stored text has a header line, a SPECIFIC line and END PROCEDURE. SQLBody
				// keeps only the trimmed lines between them. LoadSqlBody keeps the leading line
				// break, the indentation and the trailing CRLF.
				server.Run("INSERT INTO SYSCAT.ROUTINES VALUES ('S1', 'P1', 'P1', 'P', 'CREATE PROCEDURE p1() RETURNING INTEGER\r\nSPECIFIC S1.P1\r\n   LET x = 1;\r\n   RETURN x;\r\nEND PROCEDURE')");
				StoredProcedure procedure = LoadProc(server, "<NewDataSet><SP><PROCNAME>P1</PROCNAME><PROCSCHEMA>S1</PROCSCHEMA><SPECIFICNAME>P1</SPECIFICNAME>"
					+ "<PRIVILEGEROUTINES>" + Grant("APPUSER", "E", "U") + "</PRIVILEGEROUTINES></SP></NewDataSet>");

				Assert.Equal("LET x = 1;\r\n   RETURN x;", procedure.SQLBody);
				Assert.EndsWith("\r\n   LET x = 1;\r\n   RETURN x;\r\n", procedure.LoadSqlBody());
				Assert.Equal("Grant", ((Privilege)procedure.ListOfPrivileges[0]).Privileges["Execute"]);

				// P2 has no catalog row, yet loading still keeps its one grant.
				StoredProcedure missing = LoadProc(server, "<NewDataSet><SP><PROCNAME>P2</PROCNAME><PROCSCHEMA>S1</PROCSCHEMA><SPECIFICNAME>P2</SPECIFICNAME>"
					+ "<PRIVILEGEROUTINES>" + Grant("APPUSER", "Y", "U") + "</PRIVILEGEROUTINES></SP></NewDataSet>");
				Assert.Equal("\"APPUSER\"", ((Privilege)Assert.Single(missing.ListOfPrivileges)).AuthName);
			}
		}

		[Fact]
		public void FunctionLoadsFromCatalogXmlWithBodyAndReturnsClause()
		{
			using (TestServer server = Server())
			{
				UserFunction function = LoadFunc(server);

				// For a function, SpecificName stays unquoted and FormattedSpecificName adds the
				// quotes.
				Assert.Equal(new[] { "\"F1\"", "\"S1\"", "SQL2", "\"SQL2\"", "Doubles", "Scalar" },
					new[] { function.Name, function.SchemaName, function.SpecificName, function.FormattedSpecificName, function.Comment, function.RoutineKind });
				Assert.Equal("\"X\"", ((RoutineParameter2)function.ParamList[1]).Name);
				Assert.Equal("INTEGER", ((RoutineParameter2)function.ReturnTypeList[1]).DataType);
				Assert.Equal(FuncSource, function.SQLBody);
				Assert.Equal("RETURNS INTEGER", function.ReturnsClause);
				Assert.Equal("\"APPUSER\"", ((Privilege)function.ListOfPrivileges[0]).AuthName);

				// Same counter pattern as the procedure copy: counter 3 gives "F13" and "SQL23".
				int counter = UserFunction.NameCounter;
				UserFunction copy = new UserFunction(server.DataConn);
				copy.SetProcedureXml(FuncXml, Core.DesignerOpenMode.CreateLike);
				Assert.Equal("\"F1" + counter + "\"", copy.Name);
				Assert.Equal("\"SQL2" + counter + "\"", copy.FormattedSpecificName);

				// A column without a row type is left out, and an IN column is an input.
				UserFunction inColumn = new UserFunction(server.DataConn);
				// Turns X's row type into IN and prepends a column Y that has no ROWTYPE at
				// ordinal 2. Only key 1 is left in ParamList, and R remains the single return
				// column.
				inColumn.SetXml(FuncXml.Replace("<ROWTYPE>P</ROWTYPE>", "<ROWTYPE>IN</ROWTYPE>")
					.Replace("<COLUMNS>", "<COLUMNS><COLUMN><PARMNAME>Y</PARMNAME><ORDINAL>2</ORDINAL><TYPENAME>INTEGER</TYPENAME></COLUMN>"));
				Assert.Equal(new object[] { 1 }, new ArrayList(inColumn.ParamList.Keys).ToArray());
				Assert.Equal("\"R\"", ((RoutineParameter2)Assert.Single(inColumn.ReturnTypeList.Values)).Name);
				Assert.Equal(FuncSource, inColumn.SQLBody);

				counter = UserFunction.NameCounter;
				UserFunction unnamed = new UserFunction(server.DataConn);
				// Without a SPECIFICNAME the copy still gets the numbered name, but SpecificName
				// stays null rather than being suffixed.
				unnamed.SetProcedureXml(FuncXml.Replace("<SPECIFICNAME>SQL2</SPECIFICNAME>", ""), Core.DesignerOpenMode.CreateLike);
				Assert.Equal("\"F1" + counter + "\"", unnamed.Name);
				Assert.Null(unnamed.SpecificName);
			}
		}

		[Fact]
		public void FunctionXmlTakesLowerCaseTagsAndCopiesWithoutASpecificName()
		{
			using (TestServer server = Server())
			{
				UserFunction function = new UserFunction(server.DataConn);
				// Lower-case tags are read. In Edit mode the names only gain quotes.
				function.SetFunctionXml("<NewDataSet><UDF><funcname>F1</funcname><funcschema>S1</funcschema><specificname>SQL2</specificname></UDF></NewDataSet>", Core.DesignerOpenMode.Edit);
				Assert.Equal(new[] { "\"F1\"", "\"S1\"", "\"SQL2\"" }, new[] { function.Name, function.SchemaName, function.FormattedSpecificName });

				int counter = UserFunction.NameCounter;
				UserFunction copy = new UserFunction(server.DataConn);
				copy.SetFunctionXml("<NewDataSet><UDF><FUNCNAME>F1</FUNCNAME><FUNCSCHEMA>S1</FUNCSCHEMA></UDF></NewDataSet>", Core.DesignerOpenMode.CreateLike);
				Assert.Equal("\"F1" + counter + "\"", copy.Name);
				Assert.Null(copy.SpecificName);
			}
		}

		[Fact]
		public void HostFunctionTakesItsLanguageAndExternalNameFromTheUdfElement()
		{
			using (TestServer server = Server("AS400", ""))
			{
				UserFunction function = new UserFunction(server.DataConn);
				// Inserts LANGUAGE and IMPLEMENTATION before TYPE. ExternalName comes back wrapped
				// in single quotes.
				function.SetXml(FuncXml.Replace("<TYPE>", "<LANGUAGE>C</LANGUAGE><IMPLEMENTATION>MYLIB/BONUS</IMPLEMENTATION><TYPE>"));
				Assert.Equal(new[] { "C", "'MYLIB/BONUS'" }, new[] { function.Language, function.ExternalName });
			}
		}

		/// <summary>
		/// Each row gives the platform, the features, a fragment the new procedure body must
		/// contain, the ending of the new function body, and the expected default Version. Only
		/// OS390 expects "V1".
		/// </summary>
		[Theory]
		[InlineData("UW", "", "SELECT ROUTINENAME, ROUTINESCHEMA FROM SYSCAT.ROUTINES", "F1: BEGIN ATOMIC\r\n--\r\nRETURN SELECT COUNT(*) FROM SYSIBM.SYSTABLES AS TABLES;\r\nEND", null)]
		[InlineData("OS390", "", "Select NAME, SCHEMA from SYSIBM.SYSROUTINES", "RETURN ABS(-10);", "V1")]
		[InlineData("AS400", "", "Select PROCNAME, PROCSCHEMA from SYSCAT.PROCEDURES", "RETURN ABS(-10);", null)]
		[InlineData("IDS", "InformixDataTypes", "DEFINE x int;", "RETURN x;\r\n", null)]
		public void NewRoutinesGetThePlatformsDefaultBody(string platform, string features, string procedurePart, string functionEnd, string version)
		{
			using (TestServer server = new TestServer(platform, features))
			{
				StoredProcedure procedure = new StoredProcedure(server.DataConn);
				UserFunction function = new UserFunction(server.DataConn);

				Assert.Contains(procedurePart, procedure.SQLBody);
				Assert.EndsWith(functionEnd, function.SQLBody);
				// The generated function body must not repeat the RETURN keyword.
				Assert.DoesNotContain("RETURN RETURN", function.SQLBody);
				Assert.Equal(version, procedure.Version);
				// Only the IDS row passes features. There the bodies equal the generated header
				// and full source. The other platforms get a P1 block that opens cursor
				// DB2_SP_SQL1.
				if (features.Length > 0)
				{
					Assert.Equal(procedure.GetBodyHeader(), procedure.SQLBody);
					Assert.Equal(function.GetFullSource(), function.SQLBody);
				}
				else
				{
					Assert.StartsWith("P1: BEGIN", procedure.SQLBody);
					Assert.EndsWith("OPEN DB2_SP_SQL1;\r\nEND P1", procedure.SQLBody);
				}

				// AS400 specific names use the prefix PROC and the rest use PROCEDURE.
				string prefix = platform == "AS400" ? "PROC" : "PROCEDURE";
				// If first is "PROCEDURE5", the next call gives "PROCEDURE6". DecrementCounter
				// steps back one, so the following call gives "PROCEDURE6" again.
				string first = procedure.NextSpecificName();
				Assert.Equal(prefix + (int.Parse(first.Substring(prefix.Length)) + 1), procedure.NextSpecificName());
				procedure.DecrementCounter();
				Assert.Equal(prefix + (int.Parse(first.Substring(prefix.Length)) + 1), procedure.NextSpecificName());
				// versionCounter is read before NextVersionName runs, which returns V plus that
				// value plus one.
				Assert.Equal("V" + (StoredProcedure.versionCounter + 1), procedure.NextVersionName());
			}
		}

		[Fact]
		public void SignaturesAndDeclarationsComeFromTheParameters()
		{
			using (TestServer server = Server())
			{
				StoredProcedure procedure = LoadProc(server);
				VSConnection connection = server.DataConn.VsConnInst;
				string names;

				// The full signature quotes the schema, the name and each parameter, and keeps
				// VARCHAR(20). names receives the error text, which is empty when every parameter
				// name is valid.
				Assert.Equal("\"S1\".\"P1\"(IN \"ID\" INTEGER , OUT \"NAME\" VARCHAR(20) )", procedure.BuildSignature(connection, out names));
				Assert.Equal("", names);
				// SignatureForPrivilges is filled by BuildSignature. It drops the schema, the
				// modes and the parameter names, and leaves VARCHAR with empty parentheses.
				procedure.BuildSignature(connection, out names);
				Assert.Equal("\"P1\"(INTEGER, VARCHAR())", procedure.SignatureForPrivilges);
				Assert.Equal("\"S1\".\"P1\"( INTEGER, VARCHAR(20))", procedure.BuildIdsSignature(connection, out names));
				// The list-and-name overload lower-cases the types and wraps the whole signature
				// in one pair of quotes.
				Assert.Equal("\"P1(integer,varchar)\"", procedure.BuildSignature(procedure.ParamList, procedure.Name));
				// FormatSignature drops the parameter names and keeps the types.
				Assert.Equal("P(INT,CHAR)", procedure.FormatSignature("P(a INT,b CHAR)"));

				UserFunction function = LoadFunc(server);
				// Built from ReturnTypeList, which holds the R column.
				Assert.Equal("\"R\" INTEGER ", function.GetReturnTypeDecl(connection, out names));
			}
		}

		[Fact]
		public void ParameterTextFollowsItsDataTypeStyle()
		{
			using (TestServer server = Server())
			{
				VSConnection connection = server.DataConn.VsConnInst;
				// Mode code B loads as INOUT, and the DEFAULT element is carried into each
				// definition.
				RoutineParameter2 parameter = Parameter(server, Param("NAME", 1, "VARCHAR", 20, "B", "<DEFAULT>'A'</DEFAULT>"));
				string message;

				Assert.Equal(RoutineParameter2.ParamMode.INOUT, parameter.Mode);
				Assert.Equal("INOUT \"NAME\" VARCHAR(20) DEFAULT 'A'", parameter.BuildDefinition(connection, out message));
				Assert.Equal("INOUT \"NAME\" VARCHAR(20) DEFAULT 'A'", parameter.BuildFullDefinition(connection, out message));
				Assert.Equal(" VARCHAR(20)", parameter.BuildTypeClause(false, connection, out message));
				// The length is removed but the parentheses stay.
				Assert.Equal("VARCHAR()", parameter.StripTypeLength(connection));

				// With LIKE the type comes from the three Like_ parts. With the flags passed here
				// the clause is tab-separated and keeps the mode.
				parameter.DataTypeStyle = "LIKE";
				parameter.Like_OwnerName = "S1";
				parameter.Like_TableName = "T";
				parameter.Like_ColumnName = "C";
				Assert.Equal("INOUT\t\"NAME\"\t\tLIKE S1.T.C DEFAULT 'A'", parameter.BuildSqlClause(true, true, false, connection, false, out message));
				// With References_DefaultNull, the default becomes NULL in place of 'A'. These
				// flags leave the mode out.
				parameter.DataTypeStyle = "REFERENCES";
				parameter.References_DefaultNull = true;
				Assert.Equal("\"NAME\" REFERENCES TEXT DEFAULT NULL", parameter.BuildSqlClause(false, false, false, connection, false, out message));
				Assert.Equal(" REFERENCES TEXT", parameter.BuildTypeClause(false, connection, out message));
				// message is empty because none of these builds reported a problem.
				Assert.Equal("", message);
			}
		}

		[Theory]
		[InlineData("DATATYPE_LENGTH")]
		[InlineData("datatype_length")]
		public void ArrayParameterTakesItsElementLengthInEitherCase(string element)
		{
			using (TestServer server = Server())
			{
				// NAMES is the array type's name. SOURCETYPE gives DataType, ARRAY_LENGTH gives
				// ArraySize, and the element length is read from either spelling of
				// DATATYPE_LENGTH.
				RoutineParameter2 parameter = Parameter(server, "<COLUMN><PARMNAME>A</PARMNAME><ORDINAL>1</ORDINAL><TYPENAME>NAMES</TYPENAME><SOURCETYPE>VARCHAR</SOURCETYPE>"
					+ "<ARRAY_LENGTH>5</ARRAY_LENGTH><" + element + ">30</" + element + "></COLUMN>");
				string message;

				Assert.Equal(new object[] { true, 5, "VARCHAR", 30 }, new object[] { parameter.isArrayType, parameter.ArraySize, parameter.DataType, parameter.Length });
				// An array parameter is declared by its array type name only.
				Assert.Equal("IN \"A\" NAMES", parameter.BuildDefinition(server.DataConn.VsConnInst, out message));
			}
		}

		[Fact]
		public void InvalidParameterNameIsReported()
		{
			using (TestServer server = Server())
			{
				RoutineParameter2 parameter = Parameter(server, Param("ID", 1, "INTEGER", 4, "P"));
				parameter.Name = "1 BAD";
				string message;
				parameter.BuildDefinition(server.DataConn.VsConnInst, out message);
				// Each invalid name adds one message line ending in CRLF.
				Assert.Equal("The parameter name is not a valid identifier.\r\n", message);
			}
			// With DB2AddLengthSemantics added, BuildSignature collects one message line per
			// invalid parameter, so two bad names give two lines.
			using (TestServer server = Server(features: "Triggers PrivilegeManagement DB2AddLengthSemantics"))
			{
				StoredProcedure procedure = LoadProc(server);
				((RoutineParameter2)procedure.ParamList[1]).Name = "1 BAD";
				((RoutineParameter2)procedure.ParamList[2]).Name = "2 BAD";
				string names;
				procedure.BuildSignature(server.DataConn.VsConnInst, out names);
				Assert.Equal("The parameter name is not a valid identifier.\r\nThe parameter name is not a valid identifier.\r\n", names);
			}
		}

		[Fact]
		public void ComparisonXmlAndChecksReportWhatDiffers()
		{
			using (TestServer server = Server())
			{
				StoredProcedure original = LoadProc(server);
				StoredProcedure current = LoadProc(server);
				string xml = current.GetXML();

				// The written DEFINER is "S1", the schema, not the ADMIN read from the input.
				// PARM_COUNT follows the names.
				Assert.StartsWith("<NewDataSet><SP><PROCNAME>\"P1\"</PROCNAME><SPECIFICNAME>\"SQL1\"</SPECIFICNAME><PROCSCHEMA>\"S1\"</PROCSCHEMA><DEFINER>\"S1\"</DEFINER><PARM_COUNT>2</PARM_COUNT>", xml);
				Assert.Contains("<COLUMN><PARMNAME>\"NAME\"</PARMNAME><ORDINAL>2</ORDINAL>", xml);
				// With both flags false, GetXmlWithFlags writes no parameter columns.
				Assert.DoesNotContain("<COLUMNS>", current.GetXmlWithFlags(new[] { false, false }));
				// IsSameObject is false for two identical loads and, as later checks show, true
				// once a grant differs.
				Assert.False(current.IsSameObject(original));
				Assert.False(current.IsDirtyWithPrivileges(original, new[] { true, true }));

				((RoutineParameter2)current.ParamList[1]).Name = "\"KEY\"";
				Assert.True(current.IsXmlChanged(original));
				Assert.False(current.IsPrivilegeDirty(original, new[] { false, true }));
				Assert.True(current.IsDefinitionChanged(server.DataConn.VsConnInst, original));
				Assert.False(current.IsNameChanged(original));
				current.Comment = "Other";
				Assert.True(current.IsCommentChanged(original));

				StoredProcedure granted = LoadProc(server);
				((Privilege)granted.ListOfPrivileges[0]).Privileges["Execute"] = "Grant";
				Assert.True(granted.IsSameObject(original));
				Assert.False(granted.IsDirtyWithPrivileges(original, new[] { true, false }));

				UserFunction function = LoadFunc(server);
				UserFunction other = LoadFunc(server);
				Assert.Contains("<FNNAME>\"F1\"</FNNAME><RETURNS_CLAUSE>RETURNS INTEGER</RETURNS_CLAUSE><SPECIFICNAME>\"SQL2\"</SPECIFICNAME>", function.GetXML());
				Assert.False(function.IsSameObject(other));
				// Emptying the other function's ParamList still leaves IsSameXml true and IsDirty
				// false with these flags.
				other.ParamList.Clear();
				Assert.True(function.IsSameXml(other));
				Assert.False(function.IsDirty(other, new[] { false, true }));
				// With both flags false, GetXML3 omits PARM_COUNT.
				Assert.DoesNotContain("PARM_COUNT", function.GetXML3(new[] { false, false }));
			}
		}

		[Fact]
		public void GrantThatCannotBeWrittenCountsAsAChange()
		{
			using (TestServer server = Server())
			{
				StoredProcedure original = LoadProc(server);
				StoredProcedure current = LoadProc(server);
				((Privilege)current.ListOfPrivileges[0]).AuthName = " ";
				Assert.True(current.IsSameObject(original));
			}
		}

		[Fact]
		public void LoadStopsAtAResultSetCountThatIsNotANumber()
		{
			using (TestServer server = Server())
			{
				// With "many" result sets, loading stops early. The name keeps no quotes, and no
				// parameters or privileges are read.
				StoredProcedure procedure = LoadProc(server, ProcXml("many"));
				Assert.Equal("P1", procedure.Name);
				Assert.Equal(0, procedure.ParamList.Count);
				Assert.Equal(0, procedure.ListOfPrivileges.Count);
			}
		}

		[Fact]
		public void CopiesHaveTheirOwnParametersPrivilegesAndZosOptions()
		{
			using (TestServer server = Server("OS390"))
			{
				// The codes R, C and N load as "READS SQL DATA", "DEFINER" and "Native SQL". The
				// build utility is expected to be "SYSPROC.DSNTPSMP".
				StoredProcedure procedure = LoadProc(server, ProcXml(extra: "<ASUTIME>300</ASUTIME><ACTIVE>Y</ACTIVE><SQLDATAACCESS>R</SQLDATAACCESS>"
					+ "<EXTERNAL_SECURITY>C</EXTERNAL_SECURITY><WLM_ENVIRONMENT>WLMENV2</WLM_ENVIRONMENT><ORIGIN>N</ORIGIN>"));
				Os390Options options = procedure.OS290SetupObject;
				Assert.Equal(new object[] { 300, true, "READS SQL DATA", "DEFINER", "WLMENV2", "Native SQL", "SYSPROC.DSNTPSMP" },
					new object[] { options.AsuTimeLimit, options.IsActive, options.SQLDataAccess, options.OS390ExternalUtility, options.OS390WLMEnv, options.ProcedureType, options.OS390BuildUtility });

				// Copy gives independent parameters, privileges and options. The edits to the copy
				// leave the original's ID, "Yes", 300 and single build utility in place.
				StoredProcedure copy = (StoredProcedure)procedure.Copy();
				((RoutineParameter2)copy.ParamList[1]).Name = "\"KEY\"";
				((Privilege)copy.ListOfPrivileges[0]).Privileges["Execute"] = "No";
				copy.OS290SetupObject.AsuTimeLimit = 5;
				copy.OS290SetupObject.OS390BuildUtilityList.Clear();
				Assert.Equal("\"ID\"", ((RoutineParameter2)procedure.ParamList[1]).Name);
				Assert.Equal("Yes", ((Privilege)procedure.ListOfPrivileges[0]).Privileges["Execute"]);
				Assert.Equal(300, options.AsuTimeLimit);
				Assert.Equal(1, options.OS390BuildUtilityList.Count);

				Assert.Contains("<ASUTIME>300</ASUTIME>", procedure.GetXML());
				// Round trip through the non-source XML form.
				Os390Options reloaded = new Os390Options();
				reloaded.SetXml(options.ToXmlString(false));
				Assert.Equal(new object[] { 300, true, "WLMENV2" }, new object[] { reloaded.AsuTimeLimit, reloaded.IsActive, reloaded.OS390WLMEnv });

				XmlDocument source = new XmlDocument();
				// The source form of the options compares equal until IsActive changes, and null
				// never compares equal.
				source.LoadXml(options.ToXmlString(true));
				Assert.True(options.IsEqualTo(source.DocumentElement));
				options.SetSourceNode(source.DocumentElement);
				// After SetSourceNode, the written XML reports that no advanced options were
				// specified.
				Assert.Contains("<ADVANCED_OPTIONS_SPECIFIED>FALSE</ADVANCED_OPTIONS_SPECIFIED>", options.ToXmlString(false));
				options.IsActive = false;
				Assert.False(options.IsEqualTo(source.DocumentElement));
				Assert.False(options.IsEqualTo(null));

				UserFunction function = LoadFunc(server);
				UserFunction functionCopy = (UserFunction)function.Copy();
				((RoutineParameter2)functionCopy.ParamList[1]).Name = "\"Y\"";
				Assert.Equal("\"X\"", ((RoutineParameter2)function.ParamList[1]).Name);
			}
		}

		/// <summary>
		/// Exact ALLOW and 1 give ALLOW, and padded DISALLOW and 0 give DISALLOW. N gives DISABLE,
		/// while lower-case "allow" and null fall to DISALLOW.
		/// </summary>
		[Theory]
		[InlineData("ALLOW", Routine.DebugModeOptions.ALLOW)]
		[InlineData(" DISALLOW ", Routine.DebugModeOptions.DISALLOW)]
		[InlineData("N", Routine.DebugModeOptions.DISABLE)]
		[InlineData("1", Routine.DebugModeOptions.ALLOW)]
		[InlineData("0", Routine.DebugModeOptions.DISALLOW)]
		[InlineData("allow", Routine.DebugModeOptions.DISALLOW)]
		[InlineData(null, Routine.DebugModeOptions.DISALLOW)]
		public void DebugModeIsReadFromTheCatalogCode(string code, Routine.DebugModeOptions mode)
		{
			// A StoredProcedure built with no connection still parses debug mode codes.
			Assert.Equal(mode, new StoredProcedure().ParseDebugMode(code));
		}

		[Fact]
		public void ScriptsRunThroughTheRoutineProvidersAndSheetsComeFromThem()
		{
			using (TestServer server = Server())
			{
				StoredProcedure procedure = LoadProc(server);
				UserFunction function = LoadFunc(server);
				VSConnection connection = server.DataConn.VsConnInst;

				// Create, Alter and Drop run whatever script they are given and return 0 on
				// success and -1 on failure. Plain table DDL therefore counts, and sqlite_master
				// of attached S1 then holds both tables.
				Assert.Equal(0, procedure.Create("CREATE TABLE S1.T1 (X INTEGER)"));
				Assert.Equal(0, function.Alter(LoadFunc(server), "CREATE TABLE S1.T2 (X INTEGER)"));
				Assert.Equal(2L, server.Scalar("SELECT COUNT(*) FROM S1.sqlite_master"));
				Assert.Equal(0, procedure.Drop("DROP TABLE S1.T1"));
				Assert.Equal(0, function.Drop("DROP TABLE S1.T2"));
				Assert.Equal(-1, procedure.Alter(LoadProc(server), "ALTER PROCEDURE NOTHING"));
				Assert.Equal(-1, function.Create("CREATE FUNCTION ("));

				// Routines offer the single role "Execute".
				Assert.Equal(new object[] { "Execute" }, procedure.GetRoleList().ToArray());
				Assert.Equal(new object[] { "Execute" }, function.GetRoleList().ToArray());

				// InitializeUIParamProperties binds the routine as Model. The Get methods return
				// the folder provider's shared instances, while CreateUIParamPropertyInst and
				// CreateScalarReturnProperties return instances with no model.
				Assert.Same(procedure, procedure.InitializeUIParamProperties().Model);
				Assert.Same(connection.ProceduresFolderProvider.UIParamPropertiesInst, procedure.GetUIParamProperties());
				Assert.Same(connection.ProceduresFolderProvider.UIPropertiesInst, procedure.GetUIProperties());
				Assert.Null(procedure.CreateUIParamPropertyInst().Model);
				Assert.NotSame(procedure.GetUIParamProperties(), procedure.GetUiReturnTypeProperties());
				Assert.Same(function, function.InitializeUIParamProperties().Model);
				Assert.Same(connection.FuncFolderProvider.UIPropertiesInst, function.GetUIProperties());
				Assert.Null(function.CreateScalarReturnProperties().Model);
				Assert.NotSame(function.GetUIParamProperties(), function.CreateTableReturnProperties());
			}
		}
	}
}
