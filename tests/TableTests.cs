/*
 * Exercises the table designer model. XML fragments for columns, keys, triggers, indexes and
 * privileges are loaded into Table and TableConstraints objects through a TestServer connection.
 * The assertions pin how the codes in each row turn into display values, quoted names, action
 * flags and script clauses. Most tests go through Load, so the TestServer's platform and feature
 * settings shape what the parse yields. Other tests send Create, Alter and Drop scripts to the
 * server, expecting 0 on success and -1 on failure, and check the outcome with Scalar queries. The
 * clone, CopyFrom and serializer tests check that copies get objects of their own.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using Xunit;

namespace BravoZa.Tests
{
	public class TableTests
	{
		/// <summary>
		/// Four columns: ID is an identity column with start, increment and cache, DEPT has a
		/// default, PAY is nullable with a remark, and BONUS carries a generated expression in
		/// TEXT. COLNO is zero based, which is why the tests read PAY as ListOfColumns[2].
		/// </summary>
		private const string Columns = "<COLUMNS>"
			+ "<COLUMN><COLNAME>ID</COLNAME><TYPENAME>INTEGER</TYPENAME><LENGTH>4</LENGTH><NULLS>N</NULLS><COLNO>0</COLNO><IDENTITY>Y</IDENTITY><START>100</START><INCREMENT>5</INCREMENT><CACHE>20</CACHE></COLUMN>"
			+ "<COLUMN><COLNAME>DEPT</COLNAME><TYPENAME>CHARACTER</TYPENAME><LENGTH>3</LENGTH><NULLS>N</NULLS><COLNO>1</COLNO><DEFAULT>'A00'</DEFAULT></COLUMN>"
			+ "<COLUMN><COLNAME>PAY</COLNAME><TYPENAME>DECIMAL</TYPENAME><LENGTH>9</LENGTH><SCALE>2</SCALE><NULLS>Y</NULLS><COLNO>2</COLNO><REMARKS>Monthly</REMARKS></COLUMN>"
			+ "<COLUMN><COLNAME>BONUS</COLNAME><TYPENAME>DECIMAL</TYPENAME><LENGTH>9</LENGTH><SCALE>2</SCALE><NULLS>Y</NULLS><COLNO>3</COLNO><TEXT>AS (PAY / 10)</TEXT></COLUMN>"
			+ "</COLUMNS>";

		/// <summary>
		/// Each key is spread over one row per column, ordered by COLSEQ. The tests expect PK_EMP,
		/// UK_PAY and FK_DEPT each to fold into a single object with two columns. UPDATE_RULE A and
		/// DELETE_RULE C are expected to read back as NO ACTION and CASCADE. The check text is
		/// XML-escaped and must come back as PAY &gt;= 0.
		/// </summary>
		private const string Keys = "<PRIMARYKEYS>"
			+ "<PRIMARYKEY><CONSTNAME>PK_EMP</CONSTNAME><COLNAME>ID</COLNAME><COLSEQ>1</COLSEQ><TYPENAME>INTEGER</TYPENAME><DEFINER>DB2INST1</DEFINER></PRIMARYKEY>"
			+ "<PRIMARYKEY><CONSTNAME>PK_EMP</CONSTNAME><COLNAME>DEPT</COLNAME><COLSEQ>2</COLSEQ><TYPENAME>CHARACTER</TYPENAME></PRIMARYKEY></PRIMARYKEYS>"
			+ "<UNIQUEKEYS><UNIQUEKEY><CONSTNAME>UK_PAY</CONSTNAME><TYPENAME>DECIMAL</TYPENAME><COLNAME>PAY</COLNAME><COLSEQ>1</COLSEQ></UNIQUEKEY>"
			+ "<UNIQUEKEY><CONSTNAME>UK_PAY</CONSTNAME><TYPENAME>DECIMAL</TYPENAME><COLNAME>BONUS</COLNAME><COLSEQ>2</COLSEQ></UNIQUEKEY></UNIQUEKEYS>"
			+ "<FOREIGNKEYS><FOREIGNKEY><CONSTNAME>FK_DEPT</CONSTNAME><FKCOLUMN_NAME>DEPT</FKCOLUMN_NAME><FKCOLSEQ>1</FKCOLSEQ><PKCOLUMN_NAME>DEPTNO</PKCOLUMN_NAME><PKCOLSEQ>1</PKCOLSEQ><TABSCHEMA>S1</TABSCHEMA><REFTABNAME>DEPT</REFTABNAME><REFTABSCHEMA>S1</REFTABSCHEMA><UPDATE_RULE>A</UPDATE_RULE><DELETE_RULE>C</DELETE_RULE></FOREIGNKEY>"
			+ "<FOREIGNKEY><CONSTNAME>FK_DEPT</CONSTNAME><FKCOLUMN_NAME>ID</FKCOLUMN_NAME><FKCOLSEQ>2</FKCOLSEQ><PKCOLUMN_NAME>MGR</PKCOLUMN_NAME><PKCOLSEQ>2</PKCOLSEQ></FOREIGNKEY></FOREIGNKEYS>"
			+ "<CONSTRAINTS><CONSTRAINT><CONSTNAME>PAY_OK</CONSTNAME><TABSCHEMA>S1</TABSCHEMA><TEXT>PAY &gt;= 0</TEXT><REMARKS>no debts</REMARKS></CONSTRAINT></CONSTRAINTS>";

		/// <summary>
		/// TR1 uses the single-letter codes B, U and S, which the tests expect as BEFORE, UPDATE
		/// and FOR EACH STATEMENT. TR2 spells its values out and has an escaped body that must load
		/// as CREATE TRIGGER TR2 &lt;body&gt;.
		/// </summary>
		private const string Triggers = "<TRIGGERS><TRIGGER><TRIGNAME>TR1</TRIGNAME><TRIGSCHEMA>S1</TRIGSCHEMA><TRIGTIME>B</TRIGTIME><TRIGEVENT>U</TRIGEVENT><GRANULARITY>S</GRANULARITY>"
			+ "<TRIGMODE>DB2ROW</TRIGMODE><CONDITION>PAY = 0</CONDITION><OLDROW>O</OLDROW><NEWROW>N</NEWROW><NEWTABLE>NT</NEWTABLE><REMARKS>audit</REMARKS></TRIGGER>"
			+ "<TRIGGER><TRIGNAME>TR2</TRIGNAME><TRIGTIME>AFTER</TRIGTIME><TRIGEVENT>INSERT</TRIGEVENT><GRANULARITY>ROW</GRANULARITY><TEXT>CREATE TRIGGER TR2 &lt;body&gt;</TEXT></TRIGGER></TRIGGERS>";

		/// <summary>
		/// Both rows belong to IX1 and are listed with COLSEQ 2 before COLSEQ 1. SetXml is expected
		/// to order the columns by sequence, giving DEPT(Asc) before PAY(Desc).
		/// </summary>
		private const string Indexes = "<INDEXS>"
			+ "<INDEX><INDEXTYPE>REG</INDEXTYPE><INDNAME>IX1</INDNAME><INDSCHEMA>S1</INDSCHEMA><TABNAME>EMP</TABNAME><UNIQUERULE>D</UNIQUERULE><REVERSE_SCANS>Y</REVERSE_SCANS><PCTFREE>10</PCTFREE><COLNAME>PAY</COLNAME><COLSEQ>2</COLSEQ><COLORDER>D</COLORDER><TYPENAME>DECIMAL</TYPENAME></INDEX>"
			+ "<INDEX><INDEXTYPE>REG</INDEXTYPE><INDNAME>IX1</INDNAME><INDSCHEMA>S1</INDSCHEMA><TABNAME>EMP</TABNAME><UNIQUERULE>D</UNIQUERULE><COLNAME>DEPT</COLNAME><COLSEQ>1</COLSEQ><COLORDER>A</COLORDER><TYPENAME>CHARACTER</TYPENAME></INDEX>"
			+ "</INDEXS>";

		/// <summary>
		/// One grantee with the letters Y, G and N, expected to read back as Yes, Grant and No for
		/// Insert, Select and Update.
		/// </summary>
		private const string Privileges = "<PRIVILEGETABLES><PRIVILEGETABLE><GRANTEE>APPUSER</GRANTEE><GRANTEETYPE>U</GRANTEETYPE><INSERT>Y</INSERT><SELECT>G</SELECT><UPDATE>N</UPDATE></PRIVILEGETABLE></PRIVILEGETABLES>";

		/// <summary>
		/// Wraps any mix of fragments in a single TABLE row with a fixed header: name EMP, schema
		/// S1, tablespace TS1, type T and remarks Staff. Tests pass subsets, such as only the
		/// columns, to isolate one part of the parse.
		/// </summary>
		private static string TableXml(string parts)
		{
			return "<NewDataSet><TABLE><TABNAME>EMP</TABNAME><TABSCHEMA>S1</TABSCHEMA><TBSPACE>TS1</TBSPACE><TYPE>T</TYPE><REMARKS>Staff</REMARKS>" + parts + "</TABLE></NewDataSet>";
		}

		/// <summary>
		/// Declared after the constants it concatenates, so those strings are set when this static
		/// initializer runs.
		/// </summary>
		private static readonly string FullXml = TableXml(Columns + Keys + Triggers + Indexes + Privileges);

		/// <summary>
		/// Parent is set before SetXml so the connection is in place during the parse. The tests
		/// show its platform and features change the outcome, for example AS400 renaming keys or
		/// Informix reading privileges from letters.
		/// </summary>
		private static TableConstraints Load(TestServer server, string xml, Core.DesignerOpenMode mode)
		{
			TableConstraints table = new TableConstraints();
			table.Parent = server.DataConn;
			table.SetXml(xml, mode);
			return table;
		}

		/// <summary>
		/// TriggerText holds the loaded definition and TriggerCode a second text. HasTriggerChanges
		/// compares TriggerCode with the original, and ResolveTriggerText may take it over. Pass
		/// null for a trigger whose code was never set.
		/// </summary>
		private static DB2Trigger Trigger(string name, string flag, string text, string code)
		{
			DB2Trigger trigger = new DB2Trigger();
			trigger.Name = name;
			trigger.ActionFlag = flag;
			trigger.TriggerText = text;
			trigger.TriggerCode = code;
			return trigger;
		}

		/// <summary>
		/// GetString returns the column's clause and reports validation messages through its out
		/// parameter. Asserting an empty message makes any caller fail on a column that does not
		/// validate.
		/// </summary>
		private static string Clause(ColumnDefinition2 column, TestServer server)
		{
			string errors;
			string clause = column.GetString(server.DataConn.VsConnInst, out errors);
			Assert.Equal("", errors);
			return clause;
		}

		/// <summary>
		/// Three rows yield two indexes because rows sharing INDNAME IX1 merge. The schema, flags
		/// and percentages come from IX1's first row, since its second row carries only column
		/// data.
		/// </summary>
		[Fact]
		public void LoadIndexesGivesOneIndexPerNameWithItsColumnTable()
		{
			Table table = new Table();
			table.LoadIndexes("<NewDataSet>"
				+ "<INDEX><INDEXTYPE>CLUS</INDEXTYPE><INDNAME>IX1</INDNAME><INDSCHEMA>S1</INDSCHEMA><UNIQUERULE>U</UNIQUERULE><REVERSE_SCANS>N</REVERSE_SCANS><PCTFREE>10</PCTFREE><MINPCTUSED>5</MINPCTUSED><REMARKS>by name</REMARKS><COLNAME>A</COLNAME><TYPENAME>INTEGER</TYPENAME><COLORDER>A</COLORDER></INDEX>"
				+ "<INDEX><INDEXTYPE>CLUS</INDEXTYPE><INDNAME>IX1</INDNAME><COLNAME>B</COLNAME><TYPENAME>VARCHAR</TYPENAME><COLORDER>D</COLORDER></INDEX>"
				+ "<INDEX><INDEXTYPE>XVIL</INDEXTYPE><INDNAME>IX2</INDNAME><UNIQUERULE>D</UNIQUERULE><REVERSE_SCANS>Y</REVERSE_SCANS><PATTERN>/a/b</PATTERN><COLNAME>DOC</COLNAME><TYPENAME>XML</TYPENAME></INDEX>"
				+ "</NewDataSet>");

			Assert.Equal(2, table.ListOfIndexes.Count);
			IndexDefinition first = (IndexDefinition)table.ListOfIndexes[0];
			IndexDefinition second = (IndexDefinition)table.ListOfIndexes[1];
			// CLUS maps to Relational Index with Cluster set, UNIQUERULE U gives IsUnique,
			// REVERSE_SCANS N gives false, and MINPCTUSED lands in MINPCTREE. With no open mode
			// the flag is NONE.
			Assert.Equal(new object[] { "IX1", "S1", "Relational Index", true, true, false, "10", "5", "by name", "NONE" },
				new object[] { first.Name, first.SchemaName, first.IndexType, first.Cluster, first.IsUnique, first.AllowReverseScan, first.PCTFREE, first.MINPCTREE, first.Comment, first.ActionFlag });
			// Along this path column names are quoted and COLORDER D is spelled Descending. SetXml
			// instead yields the short form Desc, as BuildColumnsList shows further down.
			Assert.Equal(new object[] { "\"B\"", "VARCHAR", "Descending" }, first.ColumnsList.Rows[1].ItemArray);
			// XVIL maps to XML Index, UNIQUERULE D means not unique, and PATTERN feeds XMLPattern.
			Assert.Equal(new object[] { "IX2", "XML Index", false, true, "/a/b" },
				new object[] { second.Name, second.IndexType, second.IsUnique, second.AllowReverseScan, second.XMLPattern });
		}

		[Fact]
		public void LoadTriggersReadsTheTriggerRowsAndFlagsThemNoneInEditMode()
		{
			using (TestServer server = new TestServer())
			{
				Table table = new Table();
				// ParentName of each loaded trigger is copied from this name, so it is set before
				// loading.
				table.Name = "\"EMP\"";
				table.LoadTriggers(Triggers, server.DataConn, Core.DesignerOpenMode.Edit);

				Assert.Equal(2, table.ListOfTriggers.Count);
				DB2Trigger first = (DB2Trigger)table.ListOfTriggers[0];
				// Name and schema get quoted, and the condition becomes When (PAY = 0 ) with a
				// space before the closing parenthesis. Edit mode flags the trigger NONE.
				Assert.Equal(new object[] { "\"TR1\"", "\"S1\"", "BEFORE", "UPDATE", "FOR EACH STATEMENT", "DB2ROW", "When (PAY = 0 )", "O", "N", "NT", "audit", "NONE", "\"EMP\"" },
					new object[] { first.Name, first.SchemaName, first.TriggerTime, first.TriggerEvent, first.TriggerFrequency, first.TriggerMode, first.TriggerText,
						first.OldRowRef, first.NewRowRef, first.NewTableRef, first.Comment, first.ActionFlag, first.ParentName });
				DB2Trigger second = (DB2Trigger)table.ListOfTriggers[1];
				Assert.Equal(new object[] { "AFTER", "INSERT", "FOR EACH ROW", "CREATE TRIGGER TR2 <body>" },
					new object[] { second.TriggerTime, second.TriggerEvent, second.TriggerFrequency, second.TriggerText });
			}
		}

		/// <summary>
		/// Only the PrivilegeManagement feature is enabled. In Edit mode the list ends empty,
		/// placeholder included. In CreateLike both triggers load in place of the placeholder and
		/// are flagged CREATE.
		/// </summary>
		[Theory]
		[InlineData("PrivilegeManagement", Core.DesignerOpenMode.Edit, 0, null)]
		[InlineData("PrivilegeManagement", Core.DesignerOpenMode.CreateLike, 2, "CREATE")]
		public void EditModeNeedsTheTriggerFeatureAndOnlyEditModeClearsTheFlag(string features, Core.DesignerOpenMode mode, int count, string flag)
		{
			using (TestServer server = new TestServer(features: features))
			{
				Table table = new Table();
				// The placeholder shows that LoadTriggers replaces the list content rather than
				// appending to it: the counts 0 and 2 never include it.
				table.ListOfTriggers.Add(new DB2Trigger());
				table.LoadTriggers(Triggers, server.DataConn, mode);

				Assert.Equal(count, table.ListOfTriggers.Count);
				if (count > 0)
				{
					Assert.Equal(flag, ((DB2Trigger)table.ListOfTriggers[0]).ActionFlag);
				}
			}
		}

		[Fact]
		public void TablesDifferInTriggersThroughTheAlterTextAndInIndexesThroughTheirFlags()
		{
			using (TestServer server = new TestServer())
			{
				Table original = new Table();
				Table current = new Table();
				original.ListOfTriggers.Add(Trigger("\"T1\"", "NONE", "CREATE TRIGGER T1 X", null));
				current.ListOfTriggers.Add(Trigger("\"T1\"", "NONE", "CREATE TRIGGER T1 X", null));
				// Matching names, flags and texts with null code count as unchanged, whether or
				// not a connection is passed.
				Assert.False(current.HasTriggerChanges(original, server.DataConn));
				Assert.False(current.HasTriggerChanges(original, null));

				((DB2Trigger)current.ListOfTriggers[0]).TriggerCode = "CREATE TRIGGER T1 Y";
				// A TriggerCode that differs from the original's text is enough to count as a
				// change.
				Assert.True(current.HasTriggerChanges(original, server.DataConn));
				current.ListOfTriggers.Clear();
				// An emptied list against a one-trigger original is also a change.
				Assert.True(current.HasTriggerChanges(original, server.DataConn));

				IndexDefinition index = new IndexDefinition();
				index.ActionFlag = "NONE";
				current.ListOfIndexes = new List<IIndex> { index };
				original.ListOfIndexes = new List<IIndex>();
				// With a NONE flag the index counts as unchanged even though the original has no
				// indexes. Index changes go by flags, not by comparing the lists.
				Assert.False(current.HasIndexChanges(original, server.DataConn));
				index.ActionFlag = "CREATE";
				Assert.True(current.HasIndexChanges(original, server.DataConn));
			}
		}

		/// <summary>
		/// A traced example: A (DROP) is removed, and B (CREATE, code new) becomes NONE with text
		/// new. C (REORDER, code a single space) keeps text c and becomes NONE. D (ALTER, code
		/// changed) keeps flag ALTER and text d.
		/// </summary>
		[Fact]
		public void ResolveTriggerTextDropsDroppedTriggersAndSettlesTheOthers()
		{
			Table table = new Table();
			table.ListOfTriggers.Add(Trigger("A", "DROP", "a", null));
			table.ListOfTriggers.Add(Trigger("B", "CREATE", "old", "new"));
			table.ListOfTriggers.Add(Trigger("C", "REORDER", "c", " "));
			table.ListOfTriggers.Add(Trigger("D", "ALTER", "d", "changed"));

			table.ResolveTriggerText();

			List<string> result = table.ListOfTriggers.ConvertAll(t => ((DB2Trigger)t).Name + ":" + ((DB2Trigger)t).ActionFlag + ":" + ((DB2Trigger)t).TriggerText);
			Assert.Equal(new[] { "B:NONE:new", "C:NONE:c", "D:ALTER:d" }, result);
		}

		[Fact]
		public void TableCloneCopiesColumnsAndTriggersIntoListsOfTheirOwn()
		{
			using (TestServer server = new TestServer())
			{
				Table table = new Table();
				table.Parent = server.DataConn;
				ColumnDefinition2 column = new ColumnDefinition2(server.DataConn.VsConnInst);
				column.Name = "A";
				// ListOfColumns is keyed and mixes ColumnDefinition2 objects with plain strings.
				// Key 0 holds a column, key 1 a string.
				table.ListOfColumns.Add(0, column);
				table.ListOfColumns.Add(1, "B");
				DB2Trigger trigger = Trigger("T", "NONE", "text", null);
				// The trigger refers to the same column object as the table, so the clone must
				// break both links.
				trigger.TriggerColumns.Add(1, column);
				table.ListOfTriggers.Add(trigger);

				Table copy = (Table)table.Clone();
				DB2Trigger copiedTrigger = (DB2Trigger)copy.ListOfTriggers[0];
				// Adding to the copy's TriggerColumns must leave the original trigger's single
				// entry untouched, as the Single assertion checks.
				copiedTrigger.TriggerColumns.Add(2, new ColumnDefinition2(server.DataConn.VsConnInst));

				Assert.NotSame(column, copy.ListOfColumns[0]);
				Assert.Equal("A", ((Core)copy.ListOfColumns[0]).Name);
				// The string entry keeps its value in the copy.
				Assert.Equal("B", copy.ListOfColumns[1]);
				Assert.NotSame(trigger, copiedTrigger);
				Assert.NotSame(column, copiedTrigger.TriggerColumns[1]);
				Assert.Single(trigger.TriggerColumns);
				// Only the column object contributes a name. The string "B" does not appear, and
				// unquoted names stay unquoted.
				Assert.Equal("A", table.GetColumnNames());
				Assert.False(table.AS400Platform || table.OS390Platform);

				IndexDefinition index = new IndexDefinition();
				// CopyFrom carries Name, PCTFREE and Cluster over, and Owner arrives as
				// SchemaName.
				index.CopyFrom(new IndexDefinition { Name = "IX", Owner = "S1", PCTFREE = "10", Cluster = true });
				Assert.Equal(new object[] { "IX", "S1", "10", true }, new object[] { index.Name, index.SchemaName, index.PCTFREE, index.Cluster });
			}
		}

		/// <summary>
		/// The TestServer platform argument sets each flag. The default server, used elsewhere,
		/// sets neither.
		/// </summary>
		[Theory]
		[InlineData("AS400", true, false)]
		[InlineData("OS390", false, true)]
		public void PlatformComesFromTheConnectionXml(string platform, bool as400, bool os390)
		{
			using (TestServer server = new TestServer(platform))
			{
				Table table = new Table();
				table.Parent = server.DataConn;
				Assert.Equal(as400, table.AS400Platform);
				Assert.Equal(os390, table.OS390Platform);
			}
		}

		[Fact]
		public void IndexKeyAndTriggerScriptsRunOnTheServer()
		{
			using (TestServer server = new TestServer())
			{
				// The server runs SQLite, so scripts use SQLite syntax and created objects show up
				// in S1.sqlite_master.
				server.Run("CREATE TABLE S1.T (A INTEGER, B INTEGER)");
				IndexDefinition index = new IndexDefinition();
				PrimaryKeyObject primaryKey = new PrimaryKeyObject();
				UniqueKeyObject uniqueKey = new UniqueKeyObject();
				DB2Trigger trigger = new DB2Trigger();
				foreach (ServerObject item in new ServerObject[] { index, primaryKey, uniqueKey, trigger })
				{
					item.Parent = server.DataConn;
				}

				Assert.Equal(0, index.Create("CREATE INDEX S1.IX ON T (A)"));
				Assert.Equal(0, primaryKey.Create("CREATE UNIQUE INDEX S1.PK ON T (A)"));
				Assert.Equal(0, uniqueKey.Create("CREATE UNIQUE INDEX S1.UK ON T (B)"));
				Assert.Equal(0, trigger.Create("CREATE TRIGGER S1.TR AFTER INSERT ON T BEGIN SELECT 1; END"));
				// COUNT(*) comes back from SQLite as a 64-bit integer, hence 4L. One row each for
				// the index, both key indexes and the trigger.
				Assert.Equal(4L, server.Scalar("SELECT COUNT(*) FROM S1.sqlite_master WHERE name IN ('IX', 'PK', 'UK', 'TR')"));

				// Both statements of the script run: IX is dropped and IX2 created, which is why
				// dropping IX2 succeeds below.
				Assert.Equal(0, index.Alter(new IndexDefinition(), "DROP INDEX S1.IX; CREATE INDEX S1.IX2 ON T (B)"));
				Assert.Equal(0, primaryKey.Alter(new PrimaryKeyObject(), "SELECT 1"));
				// Dropping an index that does not exist fails with -1. So does creating TR a
				// second time.
				Assert.Equal(-1, uniqueKey.Alter(new UniqueKeyObject(), "DROP INDEX S1.NONE"));
				Assert.Equal(-1, trigger.Alter(new DB2Trigger(), "CREATE TRIGGER S1.TR AFTER INSERT ON T BEGIN SELECT 1; END"));
				Assert.Equal(0, index.Drop("DROP INDEX S1.IX2"));
				Assert.Equal(0, primaryKey.Drop("DROP INDEX S1.PK"));
				Assert.Equal(0, uniqueKey.Drop("DROP INDEX S1.UK"));
				Assert.Equal(0, trigger.Drop("DROP TRIGGER S1.TR"));
				// A second drop of the same trigger fails because it is already gone.
				Assert.Equal(-1, trigger.Drop("DROP TRIGGER S1.TR"));
				Assert.Equal(0L, server.Scalar("SELECT COUNT(*) FROM S1.sqlite_master WHERE type <> 'table'"));
				// A blank or empty script returns -1 from Create, Alter and Drop alike.
				Assert.Equal(new[] { -1, -1, -1 }, new[] { index.Create(" "), index.Alter(index, ""), index.Drop("") });
			}
		}

		[Fact]
		public void KeysOfAConnectionSaveAndLoadThroughTheXmlSerializer()
		{
			using (TestServer server = new TestServer())
			{
				PrimaryKeyObject primaryKey = new PrimaryKeyObject();
				primaryKey.IsUnique = false;
				UniqueKeyObject uniqueKey = new UniqueKeyObject();
				uniqueKey.IsUnique = false;
				// Both key types derive from Table, so one loop can serialize each through an
				// XmlSerializer built for its runtime type.
				foreach (Table key in new Table[] { primaryKey, uniqueKey })
				{
					key.Parent = server.DataConn;
					key.Name = "K1";
					XmlSerializer serializer = new XmlSerializer(key.GetType());
					StringWriter saved = new StringWriter();
					serializer.Serialize(saved, key);

					Table loaded = (Table)serializer.Deserialize(new StringReader(saved.ToString()));
					bool isUnique = loaded is PrimaryKeyObject ? ((PrimaryKeyObject)loaded).IsUnique : ((UniqueKeyObject)loaded).IsUnique;
					// The loaded copy keeps the name and IsUnique false. It also carries
					// ActionFlag CREATE, which the test never sets.
					Assert.Equal(new object[] { "K1", "CREATE", false }, new object[] { loaded.Name, loaded.ActionFlag, isUnique });
				}
			}
		}

		[Fact]
		public void SheetSlotsReturnTheProvidersSheet()
		{
			using (TestServer server = new TestServer())
			{
				VSConnection connection = server.DataConn.VsConnInst;
				// The items and providers arrays are parallel: item i must get the sheet of
				// provider i, and TableConstraints maps to the tables folder provider.
				ServerObject[] items = { new IndexDefinition(), new PrimaryKeyObject(), new UniqueKeyObject(), new DB2Trigger(), new TableConstraints() };
				VSDbProviderObjectBase[] providers = { connection.IndexObjectProvider, connection.PrimaryKeysObjectProvider, connection.UniqueKeysObjectProvider, connection.TriggerObjectProvider, connection.TablesFolderProvider };
				for (int i = 0; i < items.Length; i++)
				{
					items[i].Parent = server.DataConn;
					UIPropertyClass created = items[i].CreateUIParamPropertyInst();
					Assert.Same(providers[i].UIParamPropertiesInst, created);
					Assert.Same(providers[i].UIParamPropertiesInst, items[i].GetUIParamProperties());
					// The index is left out of the Model check. For every other item the
					// initialized sheet points back at the item.
					if (!(items[i] is IndexDefinition))
					{
						Assert.Same(items[i], items[i].InitializeUIParamProperties().Model);
					}
				}
				Assert.Same(connection.TablesFolderProvider.UIPropertiesInst, items[4].GetUIProperties());
			}
		}

		[Fact]
		public void BuildColumnsListJoinsNameAndOrderOfEachRow()
		{
			DataTable columns = new DataTable();
			columns.Columns.Add("Name");
			columns.Columns.Add("Type");
			columns.Columns.Add("Order");
			columns.Rows.Add("ID", "INTEGER", "ASC");
			columns.Rows.Add("NAME", "VARCHAR", "DESC");
			IndexDefinition index = new IndexDefinition();

			// Each row gives Name(Order), with the Type column skipped and commas between entries.
			Assert.Equal("ID(ASC),NAME(DESC)", index.BuildColumnsList(columns));
			// DataTable.Clone copies the schema without rows. An empty table and a null table both
			// give an empty string.
			Assert.Equal("", index.BuildColumnsList(columns.Clone()));
			Assert.Equal("", index.BuildColumnsList(null));
		}

		[Fact]
		public void ColumnDeclarationFollowsTheTypeAndCloneCopiesTheBinding()
		{
			using (TestServer server = new TestServer())
			{
				VSConnection connection = server.DataConn.VsConnInst;
				ColumnDefinition column = new ColumnDefinition(connection);
				column.Binding.Type = "VARCHAR";
				column.Length = 20;
				column.DataTypeSchema = "\"SYSIBM\"";
				// AllowNulls is false by default, so passing true appends NOT NULL. The SYSIBM
				// schema is not written as a prefix.
				Assert.Equal("VARCHAR(20) NOT NULL", column.BuildColumnDeclaration(connection, true));
				Assert.Equal("VARCHAR(20)", column.BuildColumnDeclaration(connection, false));
				// With no connection the declaration is empty.
				Assert.Equal("", column.BuildColumnDeclaration(null, true));

				// The clone has a Binding of its own: changing its Length leaves the original at
				// 20.
				ColumnDefinition copy = (ColumnDefinition)column.Clone();
				copy.Length = 50;
				Assert.Equal(20, column.Length);
				Assert.Equal("VARCHAR(50)", copy.BuildColumnDeclaration(connection, false));
				copy.IsBinaryData = true;
				// IsBinaryData adds FOR BIT DATA after the length.
				Assert.Equal("VARCHAR(50) FOR BIT DATA", copy.BuildColumnDeclaration(connection, false));
			}
		}

		/// <summary>
		/// On UW, TIMESTAMP gets its precision written at 09.07.0000 but not at 09.05.0000, and the
		/// OS390 and AS400 rows write none. DECIMAL shows precision and scale. A non-SYSIBM schema
		/// prefixes the quoted type, and the precision of TIMESTAMP WITH TIME ZONE goes before
		/// WITH.
		/// </summary>
		[Theory]
		[InlineData("UW", "09.07.0000", "TIMESTAMP", 6, 0, null, "TIMESTAMP(6)")]
		[InlineData("UW", "09.05.0000", "TIMESTAMP", 6, 0, null, "TIMESTAMP")]
		[InlineData("OS390", "09.01.0000", "TIMESTAMP", 12, 0, null, "TIMESTAMP")]
		[InlineData("AS400", "07.01.0000", "TIMESTAMP", 6, 0, null, "TIMESTAMP")]
		[InlineData("UW", "09.05.0000", "DECIMAL", 9, 2, null, "DECIMAL(9,2)")]
		[InlineData("UW", "09.05.0000", "\"MONEY\"", 0, 0, "\"S1\"", "\"S1\".\"MONEY\"")]
		[InlineData("UW", "09.05.0000", "TIMESTAMP WITH TIME ZONE", 6, 0, null, "TIMESTAMP(6) WITH TIME ZONE")]
		public void DeclarationDependsOnPlatformVersionAndSchema(string platform, string version, string type, int precision, int scale, string schema, string expected)
		{
			using (TestServer server = new TestServer(platform))
			{
				// The version is overwritten in the connection node after the server is built, and
				// the declaration reflects it.
				server.DataConn.Node["SERVERVERSION"].InnerText = version;
				ColumnDefinition column = new ColumnDefinition(server.DataConn.VsConnInst);
				column.Binding.Type = type;
				column.Precision = precision;
				column.Scale = scale;
				column.DataTypeSchema = schema;
				// With AllowNulls true no null clause is written, even though the second argument
				// asks for one.
				column.AllowNulls = true;
				Assert.Equal(expected, column.BuildColumnDeclaration(server.DataConn.VsConnInst, true));
			}
		}

		[Fact]
		public void SetXmlLoadsTheWholeTableFlaggedNoneForAnExistingObject()
		{
			using (TestServer server = new TestServer())
			{
				TableConstraints table = Load(server, FullXml, Core.DesignerOpenMode.Edit);

				// Name, schema and tablespace come back quoted, while type and remarks stay as
				// read.
				Assert.Equal(new object[] { "\"EMP\"", "\"S1\"", "\"TS1\"", "T", "Staff" }, new object[] { table.Name, table.SchemaName, table.TableSpace, table.TableType, table.Comment });
				Assert.Equal("\"ID\", \"DEPT\", \"PAY\", \"BONUS\"", table.GetColumnNames());
				ColumnDefinition2 pay = (ColumnDefinition2)table.ListOfColumns[2];
				// PAY's LENGTH of 9 feeds both Length and Precision. Edit mode flags each part
				// NONE.
				Assert.Equal(new object[] { 9, 9, 2, "Monthly", "NONE" }, new object[] { pay.Length, pay.Precision, pay.Scale, pay.Comment, pay.ActionFlag });

				// The primary key's schema comes from DEFINER and stays unquoted. Its two rows
				// give a two-column key.
				Assert.Equal(new object[] { "\"PK_EMP\"", "DB2INST1", "NONE", 2 }, new object[] { table.PrimaryKey.Name, table.PrimaryKey.SchemaName, table.PrimaryKey.ActionFlag, table.PrimaryKey.ListOfColumns.Count });
				// UniqueKeys, ForeignKeys and CheckConstraints are keyed from 1.
				UniqueKeyObject unique = (UniqueKeyObject)table.UniqueKeys[1];
				Assert.Equal(new object[] { "\"UK_PAY\"", 2, "NONE" }, new object[] { unique.Name, unique.ListOfColumns.Count, unique.ActionFlag });
				ForeignKey foreign = (ForeignKey)table.ForeignKeys[1];
				// ForeignKeyTableName comes from REFTABNAME, and ListOfColumns and
				// ExternalPrimaryKeys from the FK and PK column names. ExternalPrimaryKeys[1] is
				// the second row's MGR.
				Assert.Equal(new object[] { "\"FK_DEPT\"", "\"DEPT\"", "NO ACTION", "CASCADE", "\"ID\"", "\"MGR\"" },
					new object[] { foreign.Name, foreign.ForeignKeyTableName, foreign.ActionOnUpdate, foreign.ActionOnDelete, foreign.ListOfColumns[1], foreign.ExternalPrimaryKeys[1] });
				CheckConstraint check = (CheckConstraint)table.CheckConstraints[1];
				// The check's name stays unquoted and its escaped text is decoded.
				Assert.Equal(new object[] { "PAY_OK", "PAY >= 0", "no debts", "NONE" }, new object[] { check.Name, check.Expression, check.Comment, check.ActionFlag });

				Assert.Equal(new object[] { 2, "\"EMP\"", "NONE" }, new object[] { table.ListOfTriggers.Count, ((DB2Trigger)table.ListOfTriggers[0]).ParentName, ((DB2Trigger)table.ListOfTriggers[0]).ActionFlag });
				IndexDefinition index = (IndexDefinition)table.ListOfIndexes[0];
				// Each index is also registered in Constraints under its quoted name, as the same
				// instance.
				Assert.Same(index, table.Constraints["\"IX1\""]);
				Assert.Equal(new object[] { "Relational Index", false, true, "10", "NONE", "\"DEPT\"(Asc),\"PAY\"(Desc)" },
					new object[] { index.IndexType, index.IsUnique, index.AllowReverseScan, index.PCTFREE, index.ActionFlag, index.BuildColumnsList(index.ColumnsList) });

				Privilege privilege = (Privilege)Assert.Single(table.ListOfPrivileges);
				// GRANTEETYPE U sets IsUser, and the grantee name is quoted.
				Assert.Equal(new object[] { "\"APPUSER\"", true, "NONE", "Yes", "Grant", "No" },
					new object[] { privilege.AuthName, privilege.IsUser, privilege.ActionFlag, privilege.Privileges["Insert"], privilege.Privileges["Select"], privilege.Privileges["Update"] });
			}
		}

		[Fact]
		public void SetXmlInCopyModeMakesTheNameUniqueAndLeavesThePartsToCreate()
		{
			using (TestServer server = new TestServer())
			{
				TableConstraints table = Load(server, FullXml, Core.DesignerOpenMode.CreateLike);

				// CreateLike appends a number inside the quotes. A second load gives EMP2, so the
				// counter carries over between loads.
				Assert.Equal("\"EMP1\"", table.Name);
				Assert.Equal("\"EMP2\"", Load(server, FullXml, Core.DesignerOpenMode.CreateLike).Name);
				Assert.Equal("CREATE", table.PrimaryKey.ActionFlag);
				Assert.Equal("CREATE", ((ColumnDefinition2)table.ListOfColumns[0]).ActionFlag);
				Assert.Equal("CREATE", ((Privilege)table.ListOfPrivileges[0]).ActionFlag);
				// CreateLike keeps no indexes: the list is null, not empty.
				Assert.Null(table.ListOfIndexes);
			}
		}

		/// <summary>
		/// Neither feature changes the key names in Edit mode. CreateLike on AS400 renames the keys
		/// to PK_0 and UK_1, and every case keeps both columns under keys 1 and 2.
		/// </summary>
		[Theory]
		[InlineData("DecimalDataType", "UW", Core.DesignerOpenMode.Edit, "\"PK_EMP\"", "\"UK_PAY\"")]
		[InlineData("IS_ALTER_TABLE_IDNTY_DT", "UW", Core.DesignerOpenMode.Edit, "\"PK_EMP\"", "\"UK_PAY\"")]
		[InlineData("", "AS400", Core.DesignerOpenMode.CreateLike, "\"PK_0\"", "\"UK_1\"")]
		public void KeysKeepEveryColumnInOrderWhateverTheFeaturesOrRenaming(string features, string platform, Core.DesignerOpenMode mode, string primaryName, string uniqueName)
		{
			using (TestServer server = new TestServer(platform, features))
			{
				TableConstraints table = Load(server, FullXml, mode);

				Assert.Equal(primaryName, table.PrimaryKey.Name);
				Assert.Equal(new object[] { 1, 2 }, new ArrayList(table.PrimaryKey.ListOfColumns.Keys).ToArray());
				Assert.Equal("\"DEPT\"", ((Core)table.PrimaryKey.ListOfColumns[2]).Name);
				UniqueKeyObject unique = (UniqueKeyObject)table.UniqueKeys[1];
				Assert.Equal(uniqueName, unique.Name);
				Assert.Equal("\"BONUS\"", ((Core)unique.ListOfColumns[2]).Name);
				Assert.Equal(2, ((ForeignKey)table.ForeignKeys[1]).ListOfColumns.Count);
			}
		}

		[Fact]
		public void ASecondLoadReplacesColumnsAndIndexes()
		{
			using (TestServer server = new TestServer())
			{
				TableConstraints table = Load(server, FullXml, Core.DesignerOpenMode.Edit);
				// The second load swaps BONUS for EXTRA and marks the index clustered, to show
				// what replaces what.
				table.SetXml(TableXml(Columns.Replace("BONUS", "EXTRA") + Indexes.Replace("<INDEXTYPE>REG", "<INDEXTYPE>CLUS")), Core.DesignerOpenMode.Edit);

				Assert.Equal("\"ID\", \"DEPT\", \"PAY\", \"EXTRA\"", table.GetColumnNames());
				Assert.True(((IndexDefinition)Assert.Single(table.ListOfIndexes)).Cluster);
				// Constraints holds one entry after two loads, so the first load's index entry is
				// not kept alongside the new one.
				Assert.Single(table.Constraints);
			}
		}

		[Fact]
		public void LowerCaseIndexRowsFindTheirColumns()
		{
			using (TestServer server = new TestServer())
			{
				// Lower-case element names are read like upper-case ones.
				TableConstraints table = Load(server, TableXml("<INDEXS><INDEX><indextype>XVIL</indextype><indname>XI</indname><colname>DOC</colname></INDEX>"
					+ "<INDEX><indextype>REG</indextype><indname>IX2</indname><uniquerule>U</uniquerule>"
					+ "<colname>A</colname><colseq>1</colseq><colorder>A</colorder><typename>INTEGER</typename></INDEX></INDEXS>"), Core.DesignerOpenMode.Edit);

				Assert.Equal(2, table.ListOfIndexes.Count);
				// The XVIL row has no column list, and its Column comes back unquoted.
				Assert.Equal("DOC", ((IndexDefinition)table.ListOfIndexes[0]).Column);
				IndexDefinition index = (IndexDefinition)table.ListOfIndexes[1];
				Assert.True(index.IsUnique);
				Assert.Equal("\"A\"(Asc)", index.BuildColumnsList(index.ColumnsList));
			}
		}

		[Fact]
		public void InformixPrivilegesComeFromTheSelectLetters()
		{
			using (TestServer server = new TestServer(features: "InformixDataTypes"))
			{
				TableConstraints table = Load(server, TableXml(Columns + "<PRIVILEGETABLES><PRIVILEGETABLE><GRANTEE>U1</GRANTEE><SELECT>sIu</SELECT></PRIVILEGETABLE></PRIVILEGETABLES>"), Core.DesignerOpenMode.Edit);

				SortedList rights = ((Privilege)Assert.Single(table.ListOfPrivileges)).Privileges;
				Assert.Equal(new object[] { "Yes", "Grant", "Yes", "No", "No" }, new object[] { rights["Select"], rights["Insert"], rights["Update"], rights["Delete"], rights["Alter"] });
			}
		}

		[Fact]
		public void GetXmlWritesTheTableAndLeavesOutWhatIsToBeDropped()
		{
			using (TestServer server = new TestServer())
			{
				TableConstraints table = Load(server, FullXml, Core.DesignerOpenMode.Edit);
				string xml = table.GetXML();
				// Elements are written in the order TABNAME, TBSPACE, TABSCHEMA, REMARKS, then
				// COLUMNS, with names quoted.
				Assert.Contains("<TABNAME>\"EMP\"</TABNAME><TBSPACE>\"TS1\"</TBSPACE><TABSCHEMA>\"S1\"</TABSCHEMA><REMARKS>Staff</REMARKS><COLUMNS><COLUMN><COLNAME>\"ID\"</COLNAME>", xml);
				Assert.Contains("<COLUMNS><COLUMN><TYPENAME>INTEGER</TYPENAME><COLNAME>\"ID\"</COLNAME><COLSEQ>1</COLSEQ></COLUMN>", xml);
				// Key columns are joined with a space after each name, trailing space included.
				Assert.Contains("<FK_COLNAMES>\"DEPT\" \"ID\" </FK_COLNAMES><PK_COLNAMES>\"DEPTNO\" \"MGR\" </PK_COLNAMES>", xml);

				((ServerObject)table.UniqueKeys[1]).ActionFlag = "DROP";
				((ServerObject)table.CheckConstraints[1]).ActionFlag = "DROP";
				// Setting a unique key or check to DROP removes it from the written XML.
				Assert.DoesNotContain("UNIQUEKEY>", table.GetXML());
				Assert.DoesNotContain("<CONSTRAINT>", table.GetXML());

				// In the mask, entry 1 keeps the primary keys while entry 0 being false drops the
				// columns.
				string filtered = table.GetXmlFiltered(new[] { false, true, false, false, false });
				Assert.DoesNotContain("<COLUMNS><COLUMN><COLNAME>", filtered);
				Assert.Contains("<PRIMARYKEYS>", filtered);
				// A one-entry mask yields an empty string even with its entry true.
				Assert.Equal("", table.GetXmlFiltered(new[] { true }));
			}
		}

		[Fact]
		public void TablesDifferInXmlIndexesTriggersOrPrivileges()
		{
			using (TestServer server = new TestServer())
			{
				TableConstraints original = Load(server, FullXml, Core.DesignerOpenMode.Edit);
				TableConstraints current = Load(server, FullXml, Core.DesignerOpenMode.Edit);
				// Entry 5 of the mask governs triggers and entry 6 privileges, as the noTriggers
				// case and the later mask show.
				bool[] all = { true, true, true, true, true, true, true };
				bool[] noTriggers = { true, true, true, true, true, false, true };
				// Two identical loads give false from IsSameObject. Each change below turns it
				// true.
				Assert.False(current.IsSameObject(original));
				Assert.False(current.IsDirty(original, all));

				((DB2Trigger)current.ListOfTriggers[1]).TriggerCode = "CREATE TRIGGER TR2 other";
				Assert.True(current.IsSameObject(original));
				// With the trigger entry cleared, the changed trigger code no longer makes the
				// table dirty.
				Assert.False(current.IsDirty(original, noTriggers));

				current = Load(server, FullXml, Core.DesignerOpenMode.Edit);
				((Privilege)current.ListOfPrivileges[0]).Privileges["Update"] = "Yes";
				Assert.True(current.IsSameObject(original));
				Assert.False(current.IsDirty(original, new[] { true, true, true, true, true, true, false }));

				current = Load(server, FullXml, Core.DesignerOpenMode.Edit);
				((IndexDefinition)current.ListOfIndexes[0]).ActionFlag = "ALTER";
				// An index flagged ALTER makes the table dirty.
				Assert.True(current.IsDirty(original, all));

				((Privilege)current.ListOfPrivileges[0]).Privileges["Update"] = "Maybe";
				Assert.True(current.IsSameObject(original));

				current = Load(server, FullXml, Core.DesignerOpenMode.Edit);
				current.Comment = "Other";
				Assert.True(current.IsSameObject(original));
				// Against an empty Table the result is false.
				Assert.False(current.IsSameObject(new Table()));
			}
		}

		[Fact]
		public void CloneGivesKeysConstraintsAndPrivilegesOfItsOwn()
		{
			using (TestServer server = new TestServer())
			{
				TableConstraints table = Load(server, FullXml, Core.DesignerOpenMode.Edit);
				// Parents are set on the children so the clone's effect on them can be checked.
				Core[] children = { table.PrimaryKey, (Core)table.UniqueKeys[1], (Core)table.ForeignKeys[1], (Core)table.Constraints["\"IX1\""], (Core)table.CheckConstraints[1] };
				foreach (Core child in children)
				{
					child.Parent = server.DataConn;
				}
				TableConstraints copy = (TableConstraints)table.Clone();
				foreach (Core child in children)
				{
					Assert.Same(server.DataConn, child.Parent);
				}
				// The children keep their Parent, while the copied primary key starts without one.
				Assert.Null(copy.PrimaryKey.Parent);

				Assert.NotSame(table.PrimaryKey, copy.PrimaryKey);
				Assert.Equal(table.PrimaryKey.Name, copy.PrimaryKey.Name);
				Assert.NotSame(table.UniqueKeys[1], copy.UniqueKeys[1]);
				Assert.NotSame(table.ForeignKeys, copy.ForeignKeys);
				Assert.NotSame(table.CheckConstraints[1], copy.CheckConstraints[1]);
				Assert.NotSame(table.Constraints["\"IX1\""], copy.Constraints["\"IX1\""]);
				Assert.NotSame(table.ListOfPrivileges[0], copy.ListOfPrivileges[0]);
				Assert.NotSame(table.ListOfColumns[0], copy.ListOfColumns[0]);
				Assert.False(copy.IsSameObject(table));

				copy.MakeNameUnique();
				// With a Parent set, the first call appends 1 after the closing quote: "EMP"
				// becomes "EMP"1.
				Assert.Equal("\"EMP\"1", copy.Name);
				copy.Parent = null;
				// Without a Parent the name gets the current CopyCounter appended. The counter is
				// read first so the expected name can be built.
				int next = TableConstraints.CopyCounter;
				copy.MakeNameUnique();
				Assert.Equal("\"EMP\"1" + next, copy.Name);
			}
		}

		[Fact]
		public void TableScriptsRowsAndPrivilegesGoThroughTheServer()
		{
			using (TestServer server = new TestServer())
			{
				TableConstraints table = Load(server, FullXml, Core.DesignerOpenMode.Edit);

				Assert.Equal(0, table.Create("CREATE TABLE S1.EMP (ID INTEGER PRIMARY KEY, DEPT CHAR(3))"));
				Assert.Equal(0, table.Alter(Load(server, FullXml, Core.DesignerOpenMode.Edit), "ALTER TABLE S1.EMP ADD COLUMN PAY DECIMAL(9,2)"));
				// Creating a table that already exists returns -1.
				Assert.Equal(-1, table.Create("CREATE TABLE S1.EMP (ID INTEGER)"));
				server.Run("INSERT INTO S1.EMP VALUES (1, 'A00', 10)");

				DataTable rows = table.QueryTable("S1", "EMP");
				// SQLite rows come back as long, string and decimal, matching the column types.
				Assert.Equal(new object[] { 1L, "A00", 10m }, rows.Rows[0].ItemArray);
				DataSet changes = new DataSet();
				changes.Tables.Add(rows);
				rows.Rows[0]["DEPT"] = "B01";
				rows.Rows.Add(2L, "C02", 20m);
				// UpdateTable writes both the modified row and the added row, giving B01 and C02
				// in ID order.
				table.UpdateTable("S1", "EMP", changes);
				Assert.Equal("B01,C02", server.Scalar("SELECT GROUP_CONCAT(DEPT) FROM (SELECT DEPT FROM S1.EMP ORDER BY ID)"));

				Assert.Equal(0, table.Drop("DROP TABLE S1.EMP"));
				Assert.Equal(-1, table.Drop("DROP TABLE S1.EMP"));

				// The role list holds eight names in alphabetical order.
				Assert.Equal(new object[] { "Alter", "Control", "Delete", "Index", "Insert", "References", "Select", "Update" }, table.GetRoleList().ToArray());
				// OpenDesigner replaces the privilege list rather than adding to it: only OTHER
				// remains.
				table.OpenDesigner(Privileges.Replace("APPUSER", "OTHER"), Core.DesignerOpenMode.Edit);
				Assert.Equal("\"OTHER\"", ((Privilege)Assert.Single(table.ListOfPrivileges)).AuthName);
				table.Parent = null;
				// Without a Parent there is no role list.
				Assert.Null(table.GetRoleList());
			}
		}

		[Fact]
		public void ColumnClauseGivesTypeNullsDefaultAndGeneratedOptions()
		{
			using (TestServer server = new TestServer())
			{
				TableConstraints table = Load(server, TableXml(Columns), Core.DesignerOpenMode.Edit);
				string[] clauses = new string[4];
				for (int i = 0; i < 4; i++)
				{
					clauses[i] = Clause((ColumnDefinition2)table.ListOfColumns[i], server);
				}

				// ID gets an identity clause, DEPT gets WITH DEFAULT, PAY ends in a trailing space
				// with no null clause, and BONUS turns its TEXT into GENERATED ALWAYS.
				Assert.Equal(new[] {
					"\"ID\" INTEGER NOT NULL GENERATED ALWAYS AS IDENTITY (START WITH 100, INCREMENT BY 5, CACHE 20)",
					"\"DEPT\" CHARACTER(3) NOT NULL WITH DEFAULT 'A00'",
					"\"PAY\" DECIMAL(9,2) ",
					"\"BONUS\" DECIMAL(9,2) GENERATED ALWAYS AS (PAY / 10)" }, clauses);
				ColumnDefinition2 id = (ColumnDefinition2)table.ListOfColumns[0];
				id.GenValues = true;
				id.IsPersisted = false;
				// GenValues turns ALWAYS into BY DEFAULT, and IsPersisted false turns CACHE 20
				// into NO CACHE.
				Assert.Equal("GENERATED BY DEFAULT AS IDENTITY (START WITH 100, INCREMENT BY 5, NO CACHE )", id.BuildColumnOptions());

				string errors;
				id.Name = "";
				id.GetString(server.DataConn.VsConnInst, out errors);
				// Each message ends with CRLF.
				Assert.Equal("The column name is not a valid identifier.\r\n", errors);
				// Y is read regardless of case.
				Assert.True(table.IsYesValue("y"));
				Assert.False(table.IsYesValue("N"));
			}
		}

		[Fact]
		public void InformixColumnsSayDefaultAndPutNotNullLast()
		{
			using (TestServer server = new TestServer(features: "InformixDataTypes"))
			{
				TableConstraints table = Load(server, TableXml(Columns), Core.DesignerOpenMode.Edit);
				ColumnDefinition2 dept = (ColumnDefinition2)table.ListOfColumns[1];
				// Under InformixDataTypes the word DEFAULT is written plainly and NOT NULL comes
				// last.
				Assert.Equal("\"DEPT\" CHARACTER(3) DEFAULT 'A00' NOT NULL", Clause(dept, server));

				dept.Name = "BAD NAME!";
				dept.DataType = "DATETIME";
				string errors;
				dept.GetString(server.DataConn.VsConnInst, out errors);
				// Both messages are reported in this order, name first, each followed by CRLF.
				Assert.Equal(CNLS.loadString("USER_ERROR_COLUMN_NAME") + "\r\n" + CNLS.loadString("USER_ERROR_COLUMN_DATATYPE_DATETIME_INTERVAL") + "\r\n", errors);
			}
		}

		/// <summary>
		/// CHAR with code page 1208 or an empty code page is false, and so is INTEGER. Each of the
		/// other cases is true.
		/// </summary>
		[Theory]
		[InlineData("VARCHAR", "0", true)]
		[InlineData("character", "-2", true)]
		[InlineData("LONG VARCHAR", "-3", true)]
		[InlineData("CHAR", "1208", false)]
		[InlineData("INTEGER", "0", false)]
		[InlineData("BLOB", "b", true)]
		[InlineData("CHAR", "", false)]
		public void CharTypesWithoutCodePageAreBitData(string type, string codePage, bool expected)
		{
			Assert.Equal(expected, new TableConstraints().IsCharTypeWithLength(type, codePage));
		}
	}
}
