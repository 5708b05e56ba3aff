/*
 * Tests for the helpers that assemble routine bodies. They cover ProcedureStatement numbering,
 * command detection, XML round trips, result-column resolution against a TestServer,
 * bound-parameter discovery and cursor or body generation. They also cover UdfSqlStatement
 * validation, ProcedureDefinition built from catalog XML, ParameterDefinition conversions to and
 * from ODBC parameters and XML, the static text helpers of DataObjectBase, and
 * DbConnectionContext's platform detection and catalog queries. Statement names, parameter names
 * and the default lookup query live in static state. So tests call ResetCounter, ResetNameCounter
 * or ChooseLookupQuery before building objects, and the platform test selects the AS400 query
 * again after its two statements are built.
 */
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Text;
using System.Xml;
using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcxml;
using Xunit;

namespace BravoZa.Tests
{
	public class StatementTests
	{
		/// <summary>
		/// The AMT and NOTE column types are the type texts the resolution tests expect:
		/// DECIMAL(10,2) and VARCHAR(40).
		/// </summary>
		private const string Orders = "CREATE TABLE S1.ORDERS (ID INTEGER PRIMARY KEY, AMT DECIMAL(10,2), NOTE VARCHAR(40))";

		/// <summary>
		/// Returns the document element of a freshly parsed document.
		/// </summary>
		private static XmlNode Node(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		/// <summary>
		/// Runs the write callback into a StringWriter and returns the text only after the writer
		/// is disposed, so the XML is complete.
		/// </summary>
		private static string Write(System.Action<XmlTextWriter> write)
		{
			StringWriter text = new StringWriter();
			using (XmlTextWriter writer = new XmlTextWriter(text))
			{
				write(writer);
			}
			return text.ToString();
		}

		/// <summary>
		/// A context whose model connection uses schema S1.
		/// </summary>
		private static DbConnectionContext Context(TestServer server)
		{
			return new DbConnectionContext(new ModelConnection(server.DataConn, "S1"));
		}

		/// <summary>
		/// Every helper-built statement is marked as selected for return.
		/// </summary>
		private static ProcedureStatement Statement(string sql)
		{
			ProcedureStatement statement = new ProcedureStatement();
			statement.SQLStatement = sql;
			statement.SelectedStatementForReturn = true;
			return statement;
		}

		// Default names and queries, command kinds, XML.
		[Theory]
		[InlineData(DbPlatformName.DB2UDB, "Select ROUTINENAME, ROUTINESCHEMA from SYSIBM.SYSROUTINES")]
		[InlineData(DbPlatformName.DB2ZOS, "Select NAME, SCHEMA from SYSIBM.SYSROUTINES")]
		[InlineData(DbPlatformName.AS400, "Select PROCNAME, PROCSCHEMA from SYSCAT.PROCEDURES")]
		public void NewStatementsAreNumberedAndQueryThePlatformsCatalog(DbPlatformName platform, string query)
		{
			// After the reset, the next two statements are DB2_SP_SQL1 and DB2_SP_SQL2. Their
			// default SQL is the catalog query chosen for the platform.
			ProcedureStatement.ResetCounter();
			ProcedureStatement.ChooseLookupQuery(platform);
			ProcedureStatement first = new ProcedureStatement();
			ProcedureStatement second = new ProcedureStatement();
			ProcedureStatement.ChooseLookupQuery(DbPlatformName.AS400);

			Assert.Equal("DB2_SP_SQL1", first.Name);
			Assert.Equal("DB2_SP_SQL2", second.Name);
			Assert.Equal(query, first.SQLStatement);
			Assert.Equal("CLIENT", first.SQLRtrnType);
		}

		/// <summary>
		/// Leading blanks and letter case do not matter. CALL falls under Other and a blank text is
		/// Empty.
		/// </summary>
		[Theory]
		[InlineData("  select * from t", ProcedureStatement.SqlCommandKind.Select)]
		[InlineData("DELETE FROM T", ProcedureStatement.SqlCommandKind.Delete)]
		[InlineData("insert into t values (1)", ProcedureStatement.SqlCommandKind.Insert)]
		[InlineData("update t set a = 1", ProcedureStatement.SqlCommandKind.Update)]
		[InlineData("CALL P", ProcedureStatement.SqlCommandKind.Other)]
		[InlineData(" ", ProcedureStatement.SqlCommandKind.Empty)]
		public void CommandKindComesFromTheLeadingKeyword(string sql, ProcedureStatement.SqlCommandKind kind)
		{
			ProcedureStatement statement = Statement(sql);
			statement.DetectCommandType();
			Assert.Equal(kind, statement.SQLCommandType);
		}

		[Fact]
		public void StatementXmlReadsBackWhatWriteXmlAndAppendXmlNodeWrite()
		{
			// The trailing semicolon is dropped on read, "q1" reads back upper-cased, and the
			// localized caller text is stored as the code CALLER.
			ProcedureStatement statement = Statement("SELECT * FROM T;");
			statement.Name = "q1";
			statement.SQLReturnType = CNLS.loadString("SP_SQL_RETURN_CALLER");
			statement.SQLOrder = 3;
			XmlDocument dom = new XmlDocument();
			dom.LoadXml("<SP/>");
			// With null as the second argument, the node goes under the document element. Both the
			// written and the appended forms must read back alike.
			statement.AppendXmlNode(dom, null);

			foreach (XmlNode node in new[] { Node(Write(statement.WriteXml)), dom.DocumentElement.FirstChild })
			{
				ProcedureStatement read = new ProcedureStatement(node);
				Assert.Equal("Q1", read.Name);
				Assert.Equal("SELECT * FROM T", read.SQLStatement);
				Assert.Equal(3, read.SQLOrder);
				Assert.Equal("CALLER", read.SQLRtrnType);
			}
		}

		// Result columns from the server, or the placeholders.
		[Fact]
		public void ParseStatementGivesTheServersResultColumns()
		{
			using (TestServer server = new TestServer())
			{
				server.Run(Orders);
				bool resolved;
				// Each result entry is a SortedList with the name at 0 and a ColumnTypeMapper at
				// 1. The alias TOTAL is used as the name.
				SortedList columns = Statement("SELECT ID, AMT AS TOTAL FROM S1.ORDERS WHERE ID = :ID")
					.ParseStatement(false, Context(server), out resolved, false, false);

				Assert.True(resolved);
				Assert.Equal(2, columns.Count);
				SortedList total = (SortedList)columns[1];
				Assert.Equal("TOTAL", total[0]);
				Assert.Equal("DECIMAL(10,2)", ((ColumnTypeMapper)total[1]).GetTypeText(true, false));
				Assert.Equal("ID", ((SortedList)columns[0])[0]);
			}
		}

		/// <summary>
		/// Rows cover an unknown column on a live server, a context without a connection, and null
		/// SQL. The fallbacks are ResultSetColumnName VARCHAR, or c1 INTEGER without a connection,
		/// and only the disconnected row is unresolved.
		/// </summary>
		[Theory]
		[InlineData(true, "SELECT NOPE FROM S1.ORDERS", "ResultSetColumnName", "VARCHAR", true)]
		[InlineData(false, "SELECT ID FROM S1.ORDERS", "c1", "INTEGER", false)]
		[InlineData(true, null, "ResultSetColumnName", "VARCHAR", true)]
		public void ParseStatementFallsBackToAPlaceholderColumn(bool connected, string sql, string name, string type, bool resolved)
		{
			using (TestServer server = new TestServer())
			{
				server.Run(Orders);
				DbConnectionContext context = connected ? Context(server) : new DbConnectionContext((ModelConnection)null);
				bool isResolved;
				SortedList columns = Statement(sql).ParseStatement(true, context, out isResolved, false, false);

				SortedList column = (SortedList)columns[0];
				Assert.Equal(name, column[0]);
				Assert.Equal(type, ((ColumnTypeMapper)column[1]).GetTypeText(false, false));
				Assert.Equal(resolved, isResolved);
			}
		}

		[Fact]
		public void ExpressionsAreAskedForAsValuesOrFromTheDummyTable()
		{
			using (TestServer server = new TestServer())
			{
				// Attaches an in-memory SYSIBM with SYSDUMMY1 so that bare expressions can be
				// evaluated from the dummy table.
				server.Run("ATTACH DATABASE ':memory:' AS SYSIBM; CREATE TABLE SYSIBM.SYSDUMMY1 (IBMREQD CHAR(1))");
				bool resolved;
				// With the fourth argument true, the alias SUM names the column. A bare expression
				// still yields one column, and empty SQL yields null.
				Assert.Equal("SUM", ((SortedList)Statement("1 + 2 AS SUM;").ParseStatement(false, Context(server), out resolved, true, false)[0])[0]);
				Assert.Single(Statement("1 + 2;").ParseStatement(false, Context(server), out resolved, false, false));
				Assert.Null(Statement("").ParseStatement(false, Context(server), out resolved, false, false));
			}
		}

		// Bound parameters and the SQL body.
		[Fact]
		public void BoundParametersAreTheStatementsMarkersRegisteredWithIt()
		{
			using (TestServer server = new TestServer())
			{
				server.Run(Orders);
				// The reset makes the unnamed ? marker become PARAM1.
				UniqueNameParameter.ResetNameCounter();
				ProcedureStatement statement = Statement("SELECT NOTE FROM S1.ORDERS WHERE ID = :ID AND AMT > ?");
				string errors;
				// The :ID marker keeps the name ID and ? gets the generated name. Both are IN
				// parameters, and each records the statement under its name in BoundStatements.
				// errors stays null when the server accepts the SQL.
				ArrayList parameters = statement.GetBoundParameters(new CatalogReader(Context(server)), out errors);

				Assert.Null(errors);
				Assert.Equal(2, parameters.Count);
				InputParameter id = (InputParameter)parameters[0];
				Assert.Equal("ID", id.GetName());
				Assert.Equal("PARAM1", ((InputParameter)parameters[1]).GetName());
				Assert.Equal("IN", id.GetMode());
				Assert.Same(statement, id.BoundStatements[statement.Name]);

				// The row still reads "kept" afterwards, showing that discovering the parameters
				// of an UPDATE does not execute it.
				server.Run("INSERT INTO S1.ORDERS VALUES (1, 2.5, 'kept')");
				parameters = Statement("UPDATE S1.ORDERS SET NOTE = :NOTE WHERE ID = ?").GetBoundParameters(new CatalogReader(Context(server)), out errors);
				Assert.Equal("NOTE", ((InputParameter)parameters[0]).GetName());
				Assert.Equal("kept", server.Scalar("SELECT NOTE FROM S1.ORDERS"));
			}
		}

		[Fact]
		public void BoundParametersOfAStatementTheServerRefusesComeFromItsText()
		{
			using (TestServer server = new TestServer())
			{
				// The table is missing, so errors names it while reader.LastError stays null.
				// Names are then taken from the text: HV for the host variable, and statement name
				// plus position, "Q_2", for the ? marker, with renaming allowed.
				ProcedureStatement statement = Statement("SELECT A FROM S1.MISSING WHERE A = :HV AND B = ?");
				statement.Name = "Q";
				CatalogReader reader = new CatalogReader(Context(server));
				string errors;
				ArrayList parameters = statement.GetBoundParameters(reader, out errors);

				Assert.Contains("MISSING", errors);
				Assert.Null(reader.LastError);
				Assert.Equal(new[] { "HV", "Q_2" }, new[] { ((ParameterDefinition)parameters[0]).GetName(), ((ParameterDefinition)parameters[1]).GetName() });
				Assert.True(((ParameterDefinition)parameters[0]).AllowNameChange);
			}
		}

		[Fact]
		public void MarkersAreReplacedAtTheirPlaceInTextWithLeadingBlanks()
		{
			// Leading blanks are dropped. The ? at key 0 becomes " P1 " with spaces, and :HV loses
			// its colon.
			ProcedureStatement statement = Statement("   SELECT * FROM T WHERE A = ? AND B = :HV");
			SortedList pvars = new SortedList();
			pvars.Add(0, new UniqueNameParameter("P1"));
			statement.ReplaceParameterMarkers(pvars, "T");

			Assert.Equal("SELECT * FROM T WHERE A =  P1  AND B = HV", statement.SQLStmntBody);
		}

		/// <summary>
		/// Caller and client return types add WITH RETURN TO CALLER or WITH RETURN. EmitForClause
		/// drops that clause and leaves a double space, and :X becomes " X".
		/// </summary>
		[Theory]
		[InlineData("SP_SQL_RETURN_CALLER", false, "DECLARE Q CURSOR  WITH RETURN TO CALLER FOR \r\n\tSELECT A FROM T WHERE B =  X;")]
		[InlineData("SP_SQL_RETURN_CLIENT", false, "DECLARE Q CURSOR WITH RETURN FOR \r\n\tSELECT A FROM T WHERE B =  X;")]
		[InlineData("SP_SQL_RETURN_CLIENT", true, "DECLARE Q CURSOR  FOR \r\n\tSELECT A FROM T WHERE B =  X;")]
		public void QueriesBecomeACursorOpenedForTheirReturnType(string returnType, bool plainCursor, string declaration)
		{
			ProcedureStatement statement = Statement("SELECT A FROM T WHERE B = :X");
			statement.Name = "Q";
			statement.SQLReturnType = CNLS.loadString(returnType);
			statement.EmitForClause = plainCursor;
			statement.SQLStmntBody = statement.SQLStatement;

			Assert.Equal("\r\n-- " + CNLS.loadString("CODE_GEN_OPEN_CURSOR_COMMENT") + "\r\nOPEN Q;", statement.GenerateStatementBody());
			Assert.Equal(declaration, statement.SQLCursorDecl);
		}

		[Fact]
		public void QueriesReturningNothingGetAnEndFlagAndHandlerAndOtherStatementsALine()
		{
			// For return type NONE, the generated code declares the AT_Q_END flag and a not-found
			// handler that sets it to 1. The body opens the cursor and closes it.
			ProcedureStatement statement = Statement("SELECT A FROM T");
			statement.Name = "Q";
			statement.SQLReturnType = CNLS.loadString("SP_SQL_RETURN_NONE");
			statement.SQLStmntBody = statement.SQLStatement;
			string body = statement.GenerateStatementBody();

			Assert.Contains("DECLARE AT_Q_END \tINT\tDEFAULT\t0;", statement.SQLSpecialVariableDecls);
			Assert.EndsWith("DECLARE CONTINUE HANDLER FOR not found SET AT_Q_END = 1;", statement.SQLSpecialHandlers);
			Assert.Equal("DECLARE\tQ CURSOR FOR\r\n\tSELECT A FROM T;", statement.SQLCursorDecl);
			Assert.Contains("OPEN Q;", body);
			Assert.EndsWith("CLOSE Q;\r\n", body);

			// A non-query is trimmed, its marker loses the colon, and it becomes one CRLF-led line
			// ending in a semicolon.
			statement.SQLStmntBody = " DELETE FROM T WHERE A = :X ";
			Assert.Equal("\r\nDELETE FROM T WHERE A =  X;", statement.GenerateStatementBody());
		}

		// Function statements and a procedure from catalog XML.
		[Fact]
		public void FunctionStatementsReturnNothingAndBlankTheirHostVariables()
		{
			// A new function statement defaults to a count query over SYSIBM.SYSTABLES, returns
			// NONE and is selected.
			UdfSqlStatement statement = new UdfSqlStatement();
			Assert.StartsWith("DB2_UDF_SQL", statement.Name);
			Assert.Equal("SELECT COUNT(*) FROM SYSIBM.SYSTABLES AS TABLES", statement.SQLStatement);
			Assert.Equal("NONE", statement.SQLRtrnType);
			Assert.True(statement.SelectedStatementForReturn);

			// The text is trimmed and :X becomes " X", with no semicolon added.
			statement.SQLStatement = " SELECT A FROM T WHERE B = :X ";
			Assert.Equal("SELECT A FROM T WHERE B =  X", statement.GenerateStatementBody());
		}

		/// <summary>
		/// ValidateStatement returns null when the statement is accepted, otherwise the localized
		/// message. Standard scope rejects DELETE but accepts CALL, and table-function scope
		/// rejects UPDATE and CALL with different messages.
		/// </summary>
		[Theory]
		[InlineData("SELECT A FROM T", UdfSqlStatement.ValidationScope.ScalarFunction, null)]
		[InlineData("DELETE FROM T", UdfSqlStatement.ValidationScope.Standard, "ERR_ONLY_SELECT_ALLOWED_FOR_UDF")]
		[InlineData("UPDATE T SET A = 1", UdfSqlStatement.ValidationScope.TableFunction, "ERR_ONLY_SELECT_ALLOWED_FOR_UDF_TBLS")]
		[InlineData("CALL P", UdfSqlStatement.ValidationScope.TableFunction, "ERR_INVALID_SQL_FOR_TBL_UDF")]
		[InlineData("CALL P", UdfSqlStatement.ValidationScope.Standard, null)]
		public void FunctionStatementLookupRejectsWhatAFunctionCannotRun(string sql, UdfSqlStatement.ValidationScope scope, string message)
		{
			UdfSqlStatement statement = new UdfSqlStatement();
			statement.SQLStatement = sql;
			Assert.Equal(message == null ? null : CNLS.loadString(message), statement.ValidateStatement(scope));
		}

		[Fact]
		public void ProcedureFromCatalogXmlListsItsParametersForTheRoutineBuilders()
		{
			using (TestServer server = new TestServer())
			{
				// The third column repeats the name A at ordinal 3 and has no PARM_MODE.
				XmlNode sp = Node("<SP><PROCNAME>p1</PROCNAME><PROCSCHEMA>S1</PROCSCHEMA><SPECIFICNAME>SQL1</SPECIFICNAME>"
					+ "<REMARKS>orders</REMARKS><RESULT_SETS>2</RESULT_SETS><COLUMNS>"
					+ "<COLUMN><PARMNAME>A</PARMNAME><PARM_MODE>IN</PARM_MODE><ORDINAL>1</ORDINAL><TYPENAME>INTEGER</TYPENAME></COLUMN>"
					+ "<COLUMN><PARMNAME>B</PARMNAME><PARM_MODE>OUT</PARM_MODE><ORDINAL>2</ORDINAL><TYPENAME>DECIMAL</TYPENAME><LENGTH>10</LENGTH><SCALE>2</SCALE></COLUMN>"
					+ "<COLUMN><PARMNAME>A</PARMNAME><ORDINAL>3</ORDINAL><TYPENAME>INTEGER</TYPENAME></COLUMN>"
					+ "</COLUMNS></SP>");
				ProcedureDefinition procedure = new ProcedureDefinition(sp, new ModelConnection(server.DataConn, "S1"), FormatFlags.None);

				Assert.Equal("\"p1\"", procedure.Name);
				Assert.Equal("\"SQL1\"", procedure.SpecificName);
				Assert.Equal("orders", procedure.Comment);
				Assert.Equal(2, procedure.NumResultSets);
				// Only A and B are declared, unquoted, with DECIMAL given its length and scale.
				// The third column is left out of ParamList.
				Assert.Equal("A INTEGER , B DECIMAL(10,2) ", procedure.ParamDecl);
				Assert.Equal(new object[] { 1, 2 }, new ArrayList(procedure.ParamList.Keys).ToArray());
				RoutineParameter2 b = (RoutineParameter2)procedure.ParamList[2];
				Assert.Equal(RoutineParameter2.ParamMode.OUT, b.Mode);
				Assert.Equal(10, b.Length);
			}
		}

		// Parameters to and from the provider, routine columns and XML.
		[Fact]
		public void ParameterListFromAProviderCommandNumbersRepeatedNames()
		{
			// The second parameter repeats ID with no size. The third is named @p but has source
			// column TOTAL and direction Output.
			OdbcCommand command = new OdbcCommand();
			command.Parameters.Add(new OdbcParameter("ID", OdbcType.Int) { Size = 4 });
			command.Parameters.Add(new OdbcParameter("ID", OdbcType.Int));
			command.Parameters.Add(new OdbcParameter("@p", OdbcType.Decimal) { SourceColumn = "TOTAL", Direction = ParameterDirection.Output });
			VSCommand vsCommand = new VSCommand(command);

			// The repeated ID becomes ID1 and the third takes its name from SourceColumn. Ordinals
			// run from 1.
			ArrayList list = ParameterDefinition.BuildParameterList(vsCommand);
			string[] names = new string[3];
			for (int i = 0; i < 3; i++)
			{
				names[i] = ((ParameterDefinition)list[i]).GetName();
				Assert.Equal(i + 1, ((ParameterDefinition)list[i]).GetOrdinalPosition());
			}
			Assert.Equal(new[] { "ID", "ID1", "TOTAL" }, names);
			ParameterDefinition total = (ParameterDefinition)list[2];
			Assert.Equal("DECIMAL", total.GetTypeName());
			Assert.Equal("OUT", total.GetMode());
			Assert.Equal(4, ((ParameterDefinition)list[0]).GetSize());

			// The map's keys start at 0, so map[0] has ordinal 1. Its second entry keeps the name
			// ID rather than the list's ID1.
			SortedList map = ParameterDefinition.BuildParameterMap(vsCommand);
			Assert.Equal("ID", ((ParameterDefinition)map[1]).GetName());
			Assert.Equal(1, ((ParameterDefinition)map[0]).GetOrdinalPosition());
		}

		[Fact]
		public void ProviderParameterKeepsDirectionNameAndSendsNullAsDbNull()
		{
			// Direction, name and source column survive the round trip. The provider parameter
			// comes back as AnsiString and sends DBNull.Value for its null value.
			OdbcParameter source = new OdbcParameter("P", OdbcType.Int) { Direction = ParameterDirection.InputOutput, SourceColumn = "QTY" };
			ParameterDefinition parameter = ParameterDefinition.FromVSParameter(new VSParameter(source));
			VSParameter back = ParameterDefinition.ToVSParameter(parameter);

			Assert.Equal(ParameterDirection.InputOutput, back.DbParameterInst.Direction);
			Assert.Equal("P", back.DbParameterInst.ParameterName);
			Assert.Equal("QTY", back.DbParameterInst.SourceColumn);
			Assert.Equal(DbType.AnsiString, back.DbParameterInst.DbType);
			Assert.Equal(System.DBNull.Value, back.DbParameterInst.Value);
		}

		[Fact]
		public void DecimalParameterFromARoutineColumnSendsItsPrecisionAndNoSize()
		{
			RoutineParameter column = new RoutineParameter(null, null);
			column.Name = "QTY";
			column.Statement = ColumnTypeMapper.Parse("DECIMAL");
			column.Statement.SetPrecision(9);
			column.Statement.SetScale(2);
			column.SourceName = "QUANTITY";
			column.IsNullable = false;
			// A column becomes an IN parameter, with SourceName copied as SourceColumn. Decimal
			// precision 9 and scale 2 are sent with size 0.
			ParameterDefinition parameter = ParameterDefinition.FromColumnDefinition(column);

			Assert.Equal("QTY", parameter.GetName());
			Assert.Equal("IN", parameter.GetMode());
			Assert.Equal("QUANTITY", parameter.SourceColumn);
			Assert.False(parameter.IsNullable);
			VSParameter sent = ParameterDefinition.ToVSParameter(parameter);
			Assert.Equal(9, sent.Precision);
			Assert.Equal(2, sent.Scale);
			Assert.Equal(0, sent.DbParameterInst.Size);
		}

		[Fact]
		public void ParameterXmlReadsBackWhatWriteXmlWrites()
		{
			// Name and source column read back upper-cased, and SourceVersion "Original" maps to
			// DataRowVersion.Original. A COLUMN holding only PARMNAME reads as nullable.
			ParameterDefinition parameter = new ParameterDefinition("amt", "DECIMAL");
			parameter.SetPrecision(10);
			parameter.SetScale(2);
			parameter.SourceColumn = "amount";
			parameter.IsNullable = false;
			parameter.SourceVersion = "Original";

			ParameterDefinition read = ParameterDefinition.FromXml(Node(Write(parameter.WriteXml)));
			Assert.Equal("AMT", read.GetName());
			Assert.Equal("DECIMAL", read.GetTypeName());
			Assert.Equal(10, read.GetPrecision());
			Assert.Equal(2, read.GetScale());
			Assert.Equal("AMOUNT", read.SourceColumn);
			Assert.False(read.IsNullable);
			Assert.Equal(DataRowVersion.Original, read.SourceDataRowVersion);
			Assert.True(ParameterDefinition.FromXml(Node("<COLUMN><PARMNAME>X</PARMNAME></COLUMN>")).IsNullable);
		}

		[Fact]
		public void UniqueNamesCountUpAndInputParametersStartAsIn()
		{
			// InputParameter and UniqueNameParameter draw from one counter, giving PARAM1 and then
			// PARAM2. An InputParameter starts as IN with size 254, while one loaded from XML
			// takes LENGTH 8 as its size.
			UniqueNameParameter.ResetNameCounter();
			InputParameter first = new InputParameter();
			Assert.Equal("PARAM1", first.GenerateUniqueName());
			Assert.Equal("PARAM2", new UniqueNameParameter().GenerateUniqueName());
			Assert.Equal("IN", first.GetMode());
			Assert.Equal(254, first.GetSize());

			UniqueNameParameter loaded = new UniqueNameParameter(Node("<COLUMN><PARMNAME>X</PARMNAME><TYPENAME>CHAR</TYPENAME><LENGTH>8</LENGTH></COLUMN>"));
			Assert.Equal(8, loaded.GetSize());
		}

		[Theory]
		[InlineData("Input", true, "IN")]
		[InlineData("InputOutput", true, "INOUT")]
		[InlineData("Output", true, "OUT")]
		[InlineData("ReturnValue", true, "RETURN")]
		[InlineData("Other", true, "IN")]
		[InlineData("Other", false, null)]
		public void DirectionTexts(string direction, bool defaultToInput, string text)
		{
			// Unknown directions give IN when defaultToInput is true and null otherwise.
			Assert.Equal(text, ParameterDefinition.GetDirectionTextOrDefault(direction, defaultToInput));
		}

		// The static SQL helpers.
		[Theory]
		[InlineData(" Select a from t", "SELECT")]
		[InlineData("values (1)", "SELECT")]
		[InlineData("select*from t", null)]
		[InlineData("UPDATE t set a=1", "UPDATE")]
		[InlineData("delete from t", "DELETE")]
		[InlineData("insert into t", "INSERT")]
		[InlineData("call p", null)]
		[InlineData("  ", null)]
		public void StatementKeyword(string sql, string keyword)
		{
			// Leading blanks are ignored and VALUES counts as SELECT. A keyword not followed by a
			// blank, such as select*from, gives null, as do CALL and blank text.
			Assert.Equal(keyword, DataObjectBase.GetStatementKeyword(sql));
		}

		[Theory]
		[InlineData("a=:id)", 2, "id")]
		[InlineData("a=:id", 2, "id")]
		[InlineData("f(:x, 1)", 2, "x")]
		[InlineData("a=:", 2, null)]
		public void ArgumentTextRunsToTheNextDelimiter(string sql, int pos, string text)
		{
			// pos is the index of the colon. The text after it runs to the next delimiter, and a
			// bare colon gives null.
			Assert.Equal(text, DataObjectBase.ReadArgumentText(sql, pos));
		}

		[Fact]
		public void NamedMarkersBecomeQuestionMarksAndNameTheirParameters()
		{
			SortedList keys;
			// Each :name becomes a padded " ? ". keys maps a marker's zero-based position among
			// all markers to its name, so x is at 1 and y at 2. A colon inside a quoted literal is
			// not a marker, and then keys is null.
			Assert.Equal("a=? and b= ?  and c= ? ", DataObjectBase.ReplaceParameterMarkers("a=? and b=:x and c=:y", out keys));
			Assert.Equal("x", keys[1]);
			Assert.Equal("y", keys[2]);
			Assert.Equal("t=time('12:30')", DataObjectBase.ReplaceParameterMarkers("t=time('12:30')", out keys));
			Assert.Null(keys);

			ArrayList parameters = new ArrayList { new ParameterDefinition("P0"), new ParameterDefinition("P1"), new ParameterDefinition("P2") };
			DataObjectBase.ReplaceParameterMarkers("a=? and b=:x and c=:y", out keys);
			// Only positions present in keys are renamed, so P0 keeps its name and index 2 becomes
			// y. The renamed parameters allow later name changes.
			DataObjectBase.AssignParameterNames(keys, parameters);
			Assert.Equal("P0", ((ParameterDefinition)parameters[0]).GetName());
			Assert.Equal("y", ((ParameterDefinition)parameters[2]).GetName());
			Assert.True(((ParameterDefinition)parameters[1]).AllowNameChange);
		}

		// The model schema's connection and the catalog.
		[Theory]
		[InlineData("z/OS", "DB2 v7.1.0", true, false, false, 7)]
		[InlineData("OS/400", "DB2 v8.1", false, true, false, 8)]
		[InlineData("Linux", "DB2 v9.7.0.2", false, false, true, 8)]
		[InlineData("AIX", "DB2 v7.2", false, false, true, 7)]
		[InlineData(null, "", false, false, false, 8)]
		public void ModelSchemaConnectionTellsThePlatformTheServerNames(string system, string level, bool os390, bool as400, bool luw, int version)
		{
			// The rows pair an OS name and service level with the expected platform flags and
			// version. The z/OS and AIX 7 levels give 7, while 8.1, 9.7 and an empty level give 8.
			using (TestServer server = new TestServer())
			{
				server.Run("ATTACH DATABASE ':memory:' AS SYSIBMADM; CREATE TABLE SYSIBMADM.ENV_SYS_INFO (OS_NAME TEXT);"
					+ "CREATE TABLE SYSIBMADM.ENV_INST_INFO (SERVICE_LEVEL TEXT); INSERT INTO SYSIBMADM.ENV_INST_INFO VALUES ('" + level + "')");
				if (system != null)
				{
					server.Run("INSERT INTO SYSIBMADM.ENV_SYS_INFO VALUES ('" + system + "')");
				}
				// Registering the server makes "TEST.S1" resolve. The part after the dot is the
				// model schema, and "TEST" alone gives schema TEST.
				ConnectionFactory.Add(server.DataConn);
				DbConnectionContext context = new DbConnectionContext("TEST.S1");

				Assert.NotNull(context.ModelConnInstance);
				Assert.Equal("S1", context.ModelSchemaName);
				Assert.Equal(new[] { os390, as400, luw }, new[] { context.OS390, context.AS400, context.LUW });
				Assert.Equal(version, context.DBVersionNumber);
				Assert.Equal("TEST", new DbConnectionContext("TEST").ModelSchemaName);
			}
		}

		[Fact]
		public void WithoutAConnectionThePlatformIsLuwVersion8()
		{
			bool os390, as400, luw, sql;
			// With no connection, detection reports version 8 on LUW.
			Assert.Equal(DbPlatformVersion.VERSION8, DbConnectionContext.DetectPlatformVersion(null, out os390, out as400, out luw, out sql));
			Assert.True(luw);
			using (TestServer server = new TestServer())
			{
				ConnectionFactory.Add(server.DataConn);
				// ELSEWHERE is not registered. TEST is registered but this server has no SYSIBMADM
				// tables, and both give a null connection while the version still reads 8.
				DbConnectionContext unknown = new DbConnectionContext("ELSEWHERE.S1");
				DbConnectionContext unprobed = new DbConnectionContext("TEST.S1");
				Assert.Null(unknown.ModelConnInstance);
				Assert.Null(unprobed.ModelConnInstance);
				Assert.Equal(8, unprobed.DBVersionNumber);
			}
		}

		[Fact]
		public void RoutineNamesOfASchemaComeFromTheCatalog()
		{
			using (TestServer server = new TestServer())
			{
				server.Run("INSERT INTO SYSCAT.ROUTINES (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE) VALUES ('S1', 'TAX', 'F'), ('S1', 'BILL', 'P'), ('S2', 'OTHER', 'P')");
				DbConnectionContext context = Context(server);

				// A quoted schema name is accepted and names come back sorted. A type list of "P"
				// keeps only procedures, and an unknown schema gives an empty list.
				Assert.Equal(new object[] { "BILL", "TAX" }, context.QueryRoutineNames("\"S1\"", null).ToArray());
				Assert.Equal(new object[] { "BILL" }, context.QueryRoutineNames("S1", new ArrayList { "P" }).ToArray());
				Assert.Empty(context.QueryRoutineNames("S3", null));
			}
		}

		[Fact]
		public void CatalogEntriesAreNameAndTypePairsOrTheFixedPair()
		{
			using (TestServer server = new TestServer())
			{
				server.Run(Orders);
				bool displayed;
				// The list alternates name and ColumnTypeMapper, and the trimmed query's repeated
				// NOTE becomes NOTE1.
				ArrayList entries = Context(server).ReadCatalogEntries(" SELECT ID, NOTE, NOTE FROM S1.ORDERS ", out displayed);

				Assert.True(displayed);
				Assert.Equal(new object[] { "ID", "NOTE", "NOTE1" }, new[] { entries[0], entries[2], entries[4] });
				Assert.Equal("VARCHAR(40)", ((ColumnTypeMapper)entries[3]).GetTypeText(true, false));

				// A blank query is not displayed and yields the fixed pair: a null name and
				// INTEGER.
				entries = Context(server).ReadCatalogEntries("  ", out displayed);
				Assert.False(displayed);
				Assert.Null(entries[0]);
				Assert.Equal("INTEGER", ((ColumnTypeMapper)entries[1]).GetTypeText(true, false));
			}
		}
	}
}
