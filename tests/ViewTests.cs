/*
 * Exercises the view designer's model classes against the in-memory TestServer. Each test builds
 * view XML with the helpers below and loads it into a DatabaseView, DatabaseViewObject or
 * ViewObject2 parented to the server's DataConn. It then asserts on parsed properties, comparison,
 * DDL execution, row editing, property sheets and cloning. Tests that touch the server create
 * their own TestServer in a using block, so every database and its attached S1 and SYSCAT schemas
 * start empty. The check-option theory builds views with no parent or server.
 */
using System.Collections;
using System.Data;
using IBM.Data.Tools.BravoZa;
using Xunit;

namespace BravoZa.Tests
{
	public class ViewTests
	{
		/// <summary>
		/// One INSTEAD OF INSERT trigger on S1.V in the TRIGGERS layout; it is spliced into view
		/// XML ahead of the grants, so ListOfTriggers gets exactly one entry.
		/// </summary>
		private const string Trigger = "<TRIGGERS><TRIGGER><TRIGNAME>TR1</TRIGNAME><TRIGSCHEMA>S1</TRIGSCHEMA><TRIGTIME>I</TRIGTIME>"
			+ "<TRIGEVENT>I</TRIGEVENT><GRANULARITY>R</GRANULARITY><TEXT>CREATE TRIGGER S1.TR1 INSTEAD OF INSERT ON S1.V FOR EACH ROW BEGIN SELECT 1; END</TEXT></TRIGGER></TRIGGERS>";

		/// <summary>
		/// Builds a VIEW element in schema S1 with a fixed comment. A null viewCheck leaves out
		/// VIEWCHECK entirely, which the check-option theory uses to test the default. text and
		/// grants go in raw, so callers escape markup such as &amp;lt; themselves.
		/// </summary>
		private static string ViewXml(string name, string text, string viewCheck, string grants)
		{
			return "<VIEW><TABNAME>" + name + "</TABNAME><TABSCHEMA>S1</TABSCHEMA><TEXT>" + text + "</TEXT>"
				+ (viewCheck == null ? "" : "<VIEWCHECK>" + viewCheck + "</VIEWCHECK>") + "<REMARKS>Open orders</REMARKS>" + grants + "</VIEW>";
		}

		/// <summary>
		/// Wraps one grantee's rights in a PRIVILEGEVIEW element; rights is raw XML of
		/// per-privilege elements, and type may be empty, as in the grants theory.
		/// </summary>
		private static string Grant(string grantee, string type, string rights)
		{
			return "<PRIVILEGEVIEW><GRANTEE>" + grantee + "</GRANTEE><GRANTEETYPE>" + type + "</GRANTEETYPE>" + rights + "</PRIVILEGEVIEW>";
		}

		/// <summary>
		/// Three grantees: S1, the view's own schema; CLERK with Select grantable, Update yes and
		/// Control no; and the group PUBLIC. The first test expects only CLERK and PUBLIC from a
		/// DatabaseView, while DatabaseViewObject and ViewObject2 keep all three.
		/// </summary>
		private static readonly string Grants = "<PRIVILEGEVIEWS>" + Grant("S1", "U", "<SELECT>Y</SELECT>")
			+ Grant("CLERK", "U", "<SELECT>G</SELECT><UPDATE>Y</UPDATE><CONTROL>N</CONTROL>") + Grant("PUBLIC", "G", "<SELECT>Y</SELECT>") + "</PRIVILEGEVIEWS>";

		/// <summary>
		/// The DataConn parent is attached before SetXml, the order every server-backed test here
		/// follows, since grant parsing is expected to differ with the server's feature list.
		/// </summary>
		private static DatabaseView LoadView(TestServer server, string xml)
		{
			DatabaseView view = new DatabaseView();
			view.Parent = server.DataConn;
			view.SetXml(xml);
			return view;
		}

		/// <summary>
		/// Matches on AuthName as stored, with quotes for users such as "CLERK"; List.Find gives
		/// null when no grantee matches.
		/// </summary>
		private static Privilege Grantee(ServerObject owner, string name)
		{
			return (Privilege)owner.ListOfPrivileges.Find(p => ((Privilege)p).AuthName == name);
		}

		[Fact]
		public void ViewLoadsFromViewXmlAndANewCopyGetsAUniqueName()
		{
			using (TestServer server = new TestServer())
			{
				// &lt; is the XML escape, and the SQL assertion expects it decoded to < once
				// loaded.
				string xml = ViewXml("V", "CREATE VIEW S1.V AS SELECT * FROM T WHERE QTY &lt; 5", "C", Trigger + Grants);
				DatabaseView view = LoadView(server, xml);

				// Names and schemas come back as quoted identifiers, while the group PUBLIC stays
				// unquoted in the privilege list.
				Assert.Equal("\"V\"", view.Name);
				Assert.Equal("\"S1\"", view.SchemaName);
				Assert.Equal("CREATE VIEW S1.V AS SELECT * FROM T WHERE QTY < 5", view.SQL);
				Assert.Equal("Cascaded", view.Checkoption);
				Assert.Equal("Open orders", view.Comment);
				Assert.Equal("\"TR1\"", ((DB2Trigger)view.ListOfTriggers[0]).Name);
				Assert.Equal(new[] { "\"CLERK\"", "PUBLIC" }, view.ListOfPrivileges.ConvertAll(p => ((Privilege)p).AuthName).ToArray());

				// Reloading in CreateLike mode is expected to rename V to V plus digits, so the
				// copy does not collide with the original.
				view.LoadFromXml(xml, Core.DesignerOpenMode.CreateLike);
				Assert.Matches("^\"V[0-9]+\"$", view.Name);
			}
		}

		/// <summary>
		/// N and the unknown X give None, while lowercase l, Y and a missing VIEWCHECK all give
		/// Local; C gives Cascaded in the first test.
		/// </summary>
		[Theory]
		[InlineData("N", "None")]
		[InlineData("l", "Local")]
		[InlineData("Y", "Local")]
		[InlineData(null, "Local")]
		[InlineData("X", "None")]
		public void CheckOptionComesFromViewCheck(string code, string expected)
		{
			DatabaseView view = new DatabaseView(ViewXml("V", "SELECT 1", code, ""));
			Assert.Equal(expected, view.Checkoption);
		}

		[Fact]
		public void XmlSchemaObjectsLoadFromTheirLayoutsAndCopiesGetUniqueNames()
		{
			using (TestServer server = new TestServer())
			{
				DatabaseViewObject component = new DatabaseViewObject();
				component.Parent = server.DataConn;
				// The same VIEW layout loaded as an XML schema object: TEXT becomes XmlSource,
				// decoded, and all three grantees are kept.
				component.SetXml(ViewXml("XS", "&lt;xs:schema/&gt;", "L", Grants));
				Assert.Equal(new object[] { "\"XS\"", "\"S1\"", "<xs:schema/>", "Local", "Open orders", 3 },
					new object[] { component.Name, component.SchemaName, component.XmlSource, component.Checkoption, component.Comment, component.ListOfPrivileges.Count });

				// The XmlSchema layout uses OBJNAME and OBJSCHEMA instead of TABNAME and TABSCHEMA
				// and has no VIEWCHECK.
				string schemaXml = "<XmlSchema><OBJNAME>XS</OBJNAME><OBJSCHEMA>S1</OBJSCHEMA><TEXT>&lt;xs:schema/&gt;</TEXT><REMARKS>Orders</REMARKS>" + Grants + "</XmlSchema>";
				ViewObject2 schema = new ViewObject2(schemaXml);
				Assert.Equal(new object[] { "\"XS\"", "\"S1\"", "<xs:schema/>", "Orders", 3 },
					new object[] { schema.Name, schema.SchemaName, schema.XmlSource, schema.Comment, schema.ListOfPrivileges.Count });

				Assert.Matches("^\"XS[0-9]+\"$", new ViewObject2(schemaXml, Core.DesignerOpenMode.CreateLike).Name);
				Assert.Matches("^\"XS[0-9]+\"$", new DatabaseViewObject(ViewXml("XS", "x", "N", ""), Core.DesignerOpenMode.CreateLike).Name);
			}
		}

		/// <summary>
		/// Without features, SELECT G reads as Grant and Control is listed. With
		/// SQLViewDataModification the code Su is sent, the keys become Delete, Insert, Select,
		/// Update with Control gone, and Delete and Insert default to No. Keys are expected in
		/// alphabetical order both times.
		/// </summary>
		[Theory]
		[InlineData("", "Control Select Update", "No Grant Yes")]
		[InlineData("SQLViewDataModification", "Delete Insert Select Update", "No No Grant Yes")]
		public void GrantsParseIntoPrivilegesInEitherLayout(string features, string rights, string values)
		{
			using (TestServer server = new TestServer(features: features))
			{
				// CLERK's GRANTEETYPE is empty yet IsUser is expected true, while STAFF with G is
				// a group.
				string grants = "<PRIVILEGEVIEWS>" + Grant("CLERK", "", "<SELECT>" + (features == "" ? "G" : "Su") + "</SELECT><UPDATE>Y</UPDATE><CONTROL>N</CONTROL>")
					+ Grant("STAFF", "G", "<SELECT>Y</SELECT>") + "</PRIVILEGEVIEWS>";
				DatabaseView view = LoadView(server, ViewXml("V", "SELECT 1", "N", grants));

				Privilege clerk = Grantee(view, "\"CLERK\"");
				Assert.True(clerk.IsUser);
				Assert.False(clerk.IsDeleted);
				Assert.Equal("NONE", clerk.ActionFlag);
				Assert.Equal(rights.Split(' '), new ArrayList(clerk.Privileges.Keys).ToArray());
				Assert.Equal(values.Split(' '), new ArrayList(clerk.Privileges.Values).ToArray());
				Assert.False(Grantee(view, "\"STAFF\"").IsUser);

				// SetObjectName given grants XML is expected to replace the privilege list,
				// leaving only STAFF.
				view.SetObjectName("<PRIVILEGEVIEWS>" + Grant("STAFF", "G", "<SELECT>Y</SELECT>") + "</PRIVILEGEVIEWS>");
				Assert.Single(view.ListOfPrivileges);
			}
		}

		/// <summary>
		/// The same flag is expected from IsSameObject and IsDirtyCheck, so true means the views
		/// differ. Case, quoting, spacing, a missing schema and a WITH LOCAL CHECK OPTION clause
		/// matching VIEWCHECK L are not differences. A changed select list or check option is.
		/// </summary>
		[Theory]
		[InlineData("create view s1.v$1 AS SELECT A FROM T", "L", false)]
		[InlineData("CREATE VIEW \"S1\" . \"V$1\" AS SELECT A FROM T", "L", false)]
		[InlineData("CREATE VIEW V$1 AS SELECT A FROM T WITH LOCAL CHECK OPTION", "L", false)]
		[InlineData("CREATE VIEW S1.V$1 AS SELECT B FROM T", "L", true)]
		[InlineData("CREATE VIEW S1.V$1 AS SELECT A FROM T", "C", true)]
		public void ViewsDifferByCheckOptionAndSqlApartFromNameAndCheckClause(string otherSql, string otherCheck, bool differ)
		{
			using (TestServer server = new TestServer())
			{
				DatabaseView view = LoadView(server, ViewXml("V$1", "CREATE VIEW S1.V$1 AS SELECT A FROM T", "L", ""));
				DatabaseView other = LoadView(server, ViewXml("V$1", otherSql, otherCheck, ""));
				Assert.Equal(differ, view.IsSameObject(other));
				Assert.Equal(differ, view.IsDirtyCheck(other, new[] { true, true }));
			}
		}

		[Fact]
		public void ChangedTriggersAndGrantsMakeTheViewDirtyWhenChecked()
		{
			using (TestServer server = new TestServer())
			{
				DatabaseView view = LoadView(server, ViewXml("V", "SELECT 1", "N", Trigger + Grants));
				DatabaseView noTrigger = LoadView(server, ViewXml("V", "SELECT 1", "N", Grants));
				DatabaseView fewerGrants = LoadView(server, ViewXml("V", "SELECT 1", "N", Trigger));

				// Identical XML gives false, while a missing trigger or missing grants make
				// IsSameObject true.
				Assert.False(view.IsSameObject(LoadView(server, ViewXml("V", "SELECT 1", "N", Trigger + Grants))));
				Assert.True(view.IsSameObject(noTrigger));
				// With the first flag false the trigger difference is not reported, so that flag
				// governs triggers.
				Assert.False(view.IsDirtyCheck(noTrigger, new[] { false, true }));
				Assert.True(view.IsSameObject(fewerGrants));
				// With the second flag false the grants difference is not reported, so that flag
				// governs grants.
				Assert.False(view.IsDirtyCheck(fewerGrants, new[] { true, false }));
			}
		}

		[Fact]
		public void CreateAlterAndDropRunTheScriptOnTheServer()
		{
			using (TestServer server = new TestServer())
			{
				server.Run("CREATE TABLE S1.T (ID INTEGER PRIMARY KEY, NAME TEXT)");
				DatabaseView view = LoadView(server, ViewXml("V", "SELECT 1", "N", ""));

				// Create returns 0 on success and -1 when the script fails, here because S1.V
				// already exists.
				Assert.Equal(0, view.Create("CREATE VIEW S1.V AS SELECT ID, NAME FROM T"));
				Assert.Equal(-1, view.Create("CREATE VIEW S1.V AS SELECT ID FROM T"));
				// Alter runs the whole script, drop then create, given a clone as the old state;
				// sqlite_master then shows the new select list.
				Assert.Equal(0, view.Alter(view.Clone() as IServerCore, "DROP VIEW S1.V; CREATE VIEW S1.V AS SELECT ID FROM T"));
				Assert.EndsWith("AS SELECT ID FROM T", (string)server.Scalar("SELECT sql FROM S1.sqlite_master WHERE name = 'V'"));
				Assert.Equal(0, view.Drop("DROP VIEW S1.V"));
				// SQLite returns count(*) as a long, hence 0L.
				Assert.Equal(0L, server.Scalar("SELECT count(*) FROM S1.sqlite_master WHERE name = 'V'"));
				// Dropping a view that no longer exists returns -1.
				Assert.Equal(-1, view.Drop("DROP VIEW S1.V"));
			}
		}

		[Fact]
		public void ExecuteViewReadsRowsAndUpdateViewWritesThemBack()
		{
			using (TestServer server = new TestServer())
			{
				server.Run("CREATE TABLE S1.T (ID INTEGER PRIMARY KEY, NAME TEXT); INSERT INTO S1.T VALUES (1, 'a'), (2, 'b');"
					+ "CREATE VIEW S1.V AS SELECT ID, NAME FROM T");
				DatabaseView view = LoadView(server, ViewXml("V", "SELECT 1", "N", ""));

				// A null query reads the whole view, two rows; a given query is run in its place,
				// returning only ID 2.
				Assert.Equal(2, view.ExecuteView("S1.V", null).Rows.Count);
				DataTable rows = view.ExecuteView("S1.V", "SELECT ID, NAME FROM S1.T WHERE ID = 2");
				Assert.Equal("b", rows.Rows[0]["NAME"]);

				// The edited table goes in a DataSet: row 2 modified and row 3 added, and the
				// check reads S1.T expecting B and c above ID 1.
				DataSet changes = new DataSet();
				changes.Tables.Add(rows);
				rows.Rows[0]["NAME"] = "B";
				rows.Rows.Add(3, "c");
				view.UpdateView("S1.V", null, changes);
				Assert.Equal("B,c", server.Scalar("SELECT group_concat(NAME) FROM S1.T WHERE ID > 1"));

				ViewObject2 schema = new ViewObject2();
				schema.Parent = server.DataConn;
				// An empty query also reads the whole view, now three rows including the one just
				// added.
				Assert.Equal(3, schema.ExecuteView("S1.V", "").Rows.Count);
			}
		}

		[Fact]
		public void RoleListAndSheetsComeFromTheViewProviders()
		{
			using (TestServer server = new TestServer())
			{
				DatabaseView view = LoadView(server, ViewXml("V", "SELECT 1", "N", ""));
				// Five rights in alphabetical order; a view with no parent returns null.
				Assert.Equal(new[] { "Control", "Delete", "Insert", "Select", "Update" }, view.GetRoleList().ToArray());
				Assert.Null(new DatabaseView().GetRoleList());

				// The providers on VsConnInst hold shared property-sheet instances, so these
				// asserts check identity, not equality.
				var views = server.DataConn.VsConnInst.ViewsFolderProvider;
				Assert.Same(views.UIPropertiesInst, view.GetUIProperties());
				object created = view.CreateUIParamPropertyInst();
				Assert.Same(views.UIParamPropertiesInst, created);
				Assert.Same(view, view.InitializeUIParamProperties().Model);
				Assert.Same(views.UIParamPropertiesInst, view.GetUIParamProperties());

				DatabaseViewObject component = new DatabaseViewObject();
				component.Parent = server.DataConn;
				Assert.Same(server.DataConn.VsConnInst.XmlSchemaFolderProvider.UIPropertiesInst, component.GetUIProperties());
				Assert.NotNull(component.CreateUIParamPropertyInst());
				Assert.Same(component, component.InitializeUIParamProperties().Model);
				// The component's sheet is a separate instance, so initializing it left the views
				// provider's Model on the view.
				Assert.Same(view, views.UIParamPropertiesInst.Model);
			}
		}

		[Fact]
		public void CloneCopiesTheGrants()
		{
			using (TestServer server = new TestServer())
			{
				DatabaseView view = LoadView(server, ViewXml("V", "SELECT 1", "C", Grants));
				// Clone is expected to copy grants deeply: a new list and new Privilege objects,
				// so editing the copy's Select leaves the original at Grant.
				DatabaseView copy = (DatabaseView)view.Clone();

				Assert.Equal(new object[] { view.Name, view.SchemaName, view.SQL, view.Checkoption }, new object[] { copy.Name, copy.SchemaName, copy.SQL, copy.Checkoption });
				Assert.NotSame(view.ListOfPrivileges, copy.ListOfPrivileges);
				Privilege copied = Grantee(copy, "\"CLERK\"");
				Assert.NotSame(Grantee(view, "\"CLERK\""), copied);
				copied.Privileges["Select"] = "No";
				Assert.Equal("Grant", Grantee(view, "\"CLERK\"").Privileges["Select"]);
				// True here because the copy's changed Select grant now differs from the original.
				Assert.True(view.IsSameObject(copy));
			}
		}
	}
}
