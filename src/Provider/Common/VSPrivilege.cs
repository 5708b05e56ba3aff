/*
 * Builds GRANT and REVOKE text for one object by comparing an original and a current privilege
 * list, grantee by grantee and right by right. Each right's grid text maps to a level, and
 * AppendChange emits a revoke, a grant or both wherever the two levels differ. The object keyword
 * and rights are fixed by the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// The privileges of one kind of object (TABLE, VIEW, or routines when the keyword is null): the
	/// rights the grants grid offers, and the GRANT and REVOKE text between two privilege lists.
	/// </summary>
	public class VSPrivilege : VSProviderObjectBase<IPrivilege>
	{
		private readonly string objectKeyword;
		private readonly string[] rights;

		public VSPrivilege(VSConnection connection, string objectKeyword, params string[] rights) : base(connection)
		{
			this.objectKeyword = objectKeyword;
			this.rights = rights;
		}

		public override ArrayList GetPrivileges()
		{
			return new ArrayList(rights);
		}

		/// <summary>
		/// Current entries are matched to originals by AuthName, first match winning; a right
		/// missing from the original counts as level 0. Originals whose grantee appears nowhere in
		/// current are then revoked right by right.
		/// </summary>
		public override string GetGrantRevokeStatement(List<IPrivilege> original, List<IPrivilege> current, Core target)
		{
			// Routines pass a null keyword; the target's type then picks PROCEDURE or FUNCTION.
			string keyword = objectKeyword ?? (target is IProcedure ? "PROCEDURE" : "FUNCTION");
			string objectName = keyword + " " + (((IServerCore)target).SchemaName == null ? "" : ((IServerCore)target).SchemaName + ".") + target.Name;
			string restrict = objectKeyword == null ? " RESTRICT" : "";
			StringBuilder ddl = new StringBuilder();
			List<string> seen = new List<string>();
			foreach (Privilege now in current)
			{
				seen.Add(now.AuthName);
				Privilege was = Find(original, now.AuthName);
				// A deleted or DROP-flagged grantee counts as holding nothing now, so each right
				// it held is revoked.
				bool dropped = now.IsDeleted || now.ActionFlag == ServerObject.ACTION_FLAG.DROP.ToString();
				foreach (DictionaryEntry right in now.Privileges)
				{
					int nowLevel = dropped ? 0 : Level((string)right.Value);
					int wasLevel = was == null || !was.Privileges.ContainsKey(right.Key) ? 0 : Level((string)was.Privileges[right.Key]);
					// Grantee runs for every right before AppendChange checks for a change, so an
					// unnamed grantee throws even where levels match.
					AppendChange(ddl, (string)right.Key, objectName, Grantee(now), wasLevel, nowLevel, restrict);
				}
			}
			foreach (Privilege was in original)
			{
				if (!seen.Contains(was.AuthName))
				{
					foreach (DictionaryEntry right in was.Privileges)
					{
						AppendChange(ddl, (string)right.Key, objectName, Grantee(was), Level((string)right.Value), 0, restrict);
					}
				}
			}
			return ddl.ToString();
		}

		private static void AppendChange(StringBuilder ddl, string right, string objectName, string grantee, int wasLevel, int nowLevel, string restrict)
		{
			if (wasLevel == nowLevel)
			{
				return;
			}
			// Example: level 1 to 2 gives REVOKE X then GRANT X WITH GRANT OPTION; 2 to 1 revokes
			// then grants plainly; 0 to 1 only grants.
			if (wasLevel > 0)
			{
				ddl.Append("REVOKE ").Append(right.ToUpper()).Append(" ON ").Append(objectName).Append(" FROM ").Append(grantee).Append(restrict).Append(";\r\n");
			}
			if (nowLevel > 0)
			{
				ddl.Append("GRANT ").Append(right.ToUpper()).Append(" ON ").Append(objectName).Append(" TO ").Append(grantee).Append(nowLevel == 2 ? " WITH GRANT OPTION" : "").Append(";\r\n");
			}
		}

		private static Privilege Find(List<IPrivilege> privileges, string authName)
		{
			foreach (Privilege privilege in privileges)
			{
				if (privilege.AuthName == authName)
				{
					return privilege;
				}
			}
			return null;
		}

		/// <summary>
		/// PUBLIC stands alone; any other name is prefixed USER or GROUP according to IsUser.
		/// </summary>
		private static string Grantee(Privilege privilege)
		{
			if (privilege.AuthName == null || privilege.AuthName.Trim().Length == 0)
			{
				throw new VSCreateDDLException("A privilege has no grantee.");
			}
			if (privilege.AuthName.Trim() == "PUBLIC")
			{
				return "PUBLIC";
			}
			return (privilege.IsUser ? "USER " : "GROUP ") + privilege.AuthName;
		}

		/// <summary>0 not held, 1 held, 2 held with the grant option.</summary>
		private static int Level(string text)
		{
			// Compares with the texts CNLS.loadString gives for these keys; any other non-null
			// text throws VSCreateDDLException.
			if (text == CNLS.loadString("PRIVILEGE_GRANT"))
			{
				return 2;
			}
			if (text == CNLS.loadString("PRIVILEGE_YES"))
			{
				return 1;
			}
			if (text == null || text == CNLS.loadString("PRIVILEGE_NO"))
			{
				return 0;
			}
			throw new VSCreateDDLException("Unknown privilege value " + text + ".");
		}
	}
}
