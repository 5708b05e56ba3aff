/*
 * Checks the privilege, check-constraint and server-object model classes. Tests that need a
 * database seed a TestServer and set its DataConn as the object's Parent before calling it; the
 * others work on objects built in memory.
 */
using System.Collections;
using IBM.Data.Tools.BravoZa;
using Xunit;

namespace BravoZa.Tests
{
	public class BaseTests
	{
		[Fact]
		public void GrantsGridListsServerUsersAndGroupsThenTheSettingsWithoutRepeats()
		{
			using (TestServer server = new TestServer())
			{
				// Two users (U) and one group (G) are seeded; the expected users come back sorted
				// and quoted, and the seeded group comes before DB2USERS, which no seeded row
				// names.
				server.Run("INSERT INTO SYSCAT.DBAUTH VALUES ('DB2ADMIN', 'U'), ('APPUSER', 'U'), ('STAFF', 'G')");
				Privilege grants = new Privilege();
				grants.Parent = server.DataConn;

				Assert.Equal(new[] { "\"APPUSER\"", "\"DB2ADMIN\"" }, grants.GetUsers().ToArray());
				Assert.Equal(new[] { "\"STAFF\"", "\"DB2USERS\"" }, grants.GetGroups().ToArray());
			}
		}

		[Theory]
		[InlineData("PrivilegeManagement", true)]
		[InlineData("Triggers", false)]
		public void PrivilegeSupportComesFromTheConnectionsFeatures(string features, bool supported)
		{
			// The features string given to the server decides the answer: PrivilegeManagement
			// gives true, Triggers gives false.
			using (TestServer server = new TestServer(features: features))
			{
				Privilege privilege = new Privilege();
				privilege.Parent = server.DataConn;
				Assert.Equal(supported, privilege.CheckFeatureSupported());
			}
		}

		[Fact]
		public void PrivilegeCloneHasARightsMapOfItsOwn()
		{
			Privilege original = new Privilege();
			original.AuthName = "U1";
			original.Privileges.Add("Select", "Yes");

			// Clone copies AuthName but gives the copy its own Privileges map, so setting Select
			// on the copy leaves the original at Yes.
			Privilege copy = (Privilege)original.Clone();
			copy.Privileges["Select"] = "No";

			Assert.Equal("U1", copy.AuthName);
			Assert.Equal("Yes", original.Privileges["Select"]);
		}

		[Fact]
		public void CleanupDropsPrivilegesStillToCreateAndResetsDeletedOnes()
		{
			ServerObject owner = new ServerObject();
			Privilege pending = new Privilege();
			Privilege deleted = new Privilege();
			deleted.ActionFlag = ServerObject.ACTION_FLAG.DROP.ToString();
			deleted.IsDeleted = true;
			owner.ListOfPrivileges.Add(pending);
			owner.ListOfPrivileges.Add(deleted);

			// The privilege with no action flag set is removed; the deleted one marked DROP stays,
			// with its flag reset to NONE.
			owner.CleanupPrivileges();

			Assert.Equal(new IPrivilege[] { deleted }, owner.ListOfPrivileges.ToArray());
			Assert.Equal("NONE", deleted.ActionFlag);
		}

		[Fact]
		public void CheckConstraintIsNamedInTurnAndBuildsItsClause()
		{
			CheckConstraint first = new CheckConstraint();
			CheckConstraint second = new CheckConstraint();
			// Each new constraint takes the next number after CONSTRAINT_: if the first is
			// CONSTRAINT_5, the second is CONSTRAINT_6.
			Assert.Equal(int.Parse(first.Name.Substring("CONSTRAINT_".Length)) + 1, int.Parse(second.Name.Substring("CONSTRAINT_".Length)));

			second.Expression = "  X > 0 ";
			// The trimmed expression goes into a clause that starts with CRLF and a tab; with
			// enforcement off the clause is null, and a blank expression reads back as null.
			Assert.Equal("\r\n\tCONSTRAINT " + second.Name + " CHECK (X > 0)", second.BuildConstraintSql());
			second.EnforceForInsertsAndUpdates = false;
			Assert.Null(second.BuildConstraintSql());
			second.Expression = "   ";
			Assert.Null(second.Expression);
		}

		[Fact]
		public void CheckConstraintScriptsRunOnTheServer()
		{
			using (TestServer server = new TestServer())
			{
				server.Run("CREATE TABLE S1.T (X INTEGER)");
				CheckConstraint constraint = new CheckConstraint();
				constraint.Parent = server.DataConn;

				// A script that runs returns 0, and one that fails, as on the table S1.MISSING
				// that was never created, returns a negative number.
				Assert.Equal(0, constraint.Create("INSERT INTO S1.T VALUES (1)"));
				Assert.Equal(0, constraint.Alter(new CheckConstraint(), "UPDATE S1.T SET X = 2"));
				Assert.Equal(0, constraint.Drop("DELETE FROM S1.T"));
				Assert.Equal(0L, server.Scalar("SELECT COUNT(*) FROM S1.T"));
				Assert.True(constraint.Create("ALTER TABLE S1.MISSING ADD CHECK (X > 0)") < 0);
			}
		}

		[Fact]
		public void CheckConstraintSheetsComeFromTheConstraintsProvider()
		{
			using (TestServer server = new TestServer())
			{
				CheckConstraint constraint = new CheckConstraint();
				constraint.Parent = server.DataConn;

				var fresh = constraint.CreateUIParamPropertyInst();
				Assert.Same(fresh, constraint.GetUIParamProperties());
				Assert.Same(constraint, constraint.InitializeUIParamProperties().Model);
				// Each CreateUIParamPropertyInst call makes a new sheet, and GetUIParamProperties
				// returns the latest one.
				Assert.NotSame(fresh, constraint.CreateUIParamPropertyInst());
			}
		}

		[Fact]
		public void ServerObjectsDifferByNameCommentOrSchema()
		{
			ServerObject a = new ServerObject();
			a.Name = "T";
			a.SchemaName = "S";
			ServerObject b = new ServerObject();
			b.Name = "T";
			b.SchemaName = "S";

			// IsSameObject gives false for equal name and schema, and true once the schema differs
			// or is null or the comment changes; an object of another type gives false.
			Assert.False(a.IsSameObject(b));
			b.SchemaName = "S2";
			Assert.True(a.IsSameObject(b));
			b.SchemaName = null;
			Assert.True(a.IsSameObject(b));
			b.SchemaName = "S";
			b.Comment = "changed";
			Assert.True(a.IsSameObject(b));
			Assert.False(a.IsSameObject(new XmlNodeHolder()));
		}
	}
}
