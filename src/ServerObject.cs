/*
 * Base type for objects managed on the database server. It carries the schema name, an action flag
 * held as the name of an ACTION_FLAG value, and lists of privileges and roles. Its Create, Alter,
 * Drop and UI-sheet members are defaults returning 0 or null, which subclasses such as
 * CheckConstraint override to reach their providers. CleanupPrivileges prunes the privilege list
 * by each entry's action flag.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.BravoZa
{
	[Guid("82389006-35BA-427a-8236-90A885467FE4")]
	public class ServerObject : Core, IServerCore
	{
		protected string schemaName = null;
		/// <summary>
		/// Stored as text, so a new object starts as "CREATE", and comparisons use the enum name
		/// rather than its number.
		/// </summary>
		protected string actionFlag = ACTION_FLAG.CREATE.ToString();
		private List<IPrivilege> privileges;
		private ArrayList roles;
		
		public enum ACTION_FLAG {
			ALTER = 0,
			CREATE = 1,
			DROP = 2,
			REORDER = 3,
			NONE = 4
		};
		public static string ObjectTypeId1 = "660CCF19-FB6B-41ab-8EE3-65F76B3F31BF";
		public static string ObjectTypeId2 = "D7C2005F-5BD7-4d2d-9186-225EB75A5132";
		public static string ObjectTypeId3 = "B7420DCC-8CB7-4364-8187-47840CB8E8EC";
		public static string ObjectTypeId4 = "5046E7F5-3C2E-4a2c-AB1A-ACB2B2B77D70";
		public static string ObjectTypeId5 = "68E2DA2F-D1D4-48f3-9DA5-A4660DBD9B9D";
		public static string ObjectTypeId6 = "B1ED73B1-6094-4355-9071-4E175046CA11";
		public static string ObjectTypeId7 = "F25FF209-14E3-468A-98FB-C1F4DC64AB5C";
		
		public ServerObject()
		{
			this.privileges = new List<IPrivilege>();
			this.roles = new ArrayList();
		}

		/// <summary>
		/// Fresh empty lists are made here too, so this constructor does not carry over the
		/// privileges and roles of source.
		/// </summary>
		public ServerObject(Core source): base(source)
		{
			this.privileges = new List<IPrivilege>();
			this.roles = new ArrayList();
		}

		/// <summary>
		/// The setter replaces the list outright, and a null list is tolerated by CleanupPrivileges.
		/// </summary>
		[XmlIgnore]
		public List<IPrivilege> ListOfPrivileges
		{
			set { this.privileges = value; }
			get { return this.privileges; }
		}

		public ArrayList ListOfRoles
		{
			set { this.roles = value; }
			get { return this.roles; }
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string SchemaName
		{
			set { this.schemaName = value; }
			get { return this.schemaName; }
		}

		public override bool IsSameObject(Core other)
		{
			// This returns true when the objects differ: either the base dirty check fires or the
			// schema names differ. A non-ServerObject argument counts as not differing.
			IServerCore serverObject = other as ServerObject;
			if (serverObject != null) {
				if (base.IsDirty(other)) {
					return true;
				}
				else if (!string.Equals(serverObject.SchemaName, SchemaName)) {
					return true;
				}
				else {
					return false;
				}
			}
			else {
				return false;
			}
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string ActionFlag
		{
			set { this.actionFlag = value; }
			get { return this.actionFlag; }
		}

		public virtual void OpenDesigner(string xml, Core.DesignerOpenMode mode)
		{
		}

		/// <summary>The privilege names the grants grid offers for this kind of object.</summary>
		public virtual ArrayList GetRoleList()
		{
			return null;
		}

		public virtual void SetObjectName(string privilegesXml)
		{
		}

		/// <summary>
		/// Returns 0 without doing anything unless a subclass overrides it; Alter and Drop below
		/// behave the same.
		/// </summary>
		public virtual int Create(string script)
		{
			return 0;
		}

		public virtual int Alter(IServerCore original, string script)
		{
			return 0;
		}

		public virtual int Drop(string script)
		{
			return 0;
		}

		/// <summary>The provider's current parameter sheet.</summary>
		public virtual UIPropertyClass GetUIParamProperties()
		{
			return null;
		}

		/// <summary>The provider's main sheet.</summary>
		public virtual UIPropertyClass GetUIProperties()
		{
			return null;
		}

		/// <summary>A new parameter sheet.</summary>
		public virtual UIPropertyClass CreateUIParamPropertyInst()
		{
			return null;
		}

		/// <summary>The parameter sheet bound to this object.</summary>
		public virtual UIPropertyClass InitializeUIParamProperties()
		{
			return null;
		}

		public void CleanupPrivileges()
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB_EXTOBJMGMT_ALL).TraceInfo);
			VsaiDB2Trace.FncEntry(395);
		
			try {
				List<IPrivilege> privilegeList = this.ListOfPrivileges;
				if (privilegeList != null) {
					// Walks backwards so that removing an entry does not shift the entries not yet
					// visited.
					for (int index = privilegeList.Count - 1; index >= 0; index--) {
						// The cast throws for an entry that is not a Privilege, and the next line
						// throws for a null entry or a null ActionFlag. Either way, the catch
						// below logs it and the entries at lower indices are left unprocessed.
						Privilege privilege = (Privilege)privilegeList[index];
						// Entries flagged CREATE are dropped from the list. Other entries marked
						// deleted get NONE, and the rest keep their flag.
						if (privilege.ActionFlag.Equals(ACTION_FLAG.CREATE.ToString())) {
							privilegeList.Remove(privilege);
						}
						else if (privilege.IsDeleted) {
							privilege.ActionFlag = ACTION_FLAG.NONE.ToString();
						}
					}
				}
			} 
			catch(Exception e) {
				// Exceptions are logged and swallowed, so the caller gets no error and the exit
				// trace below still runs.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB_EXTOBJMGMT_ALL).TraceError, e.StackTrace);
				VsaiDB2Trace.FncData(395, 
							1, 
							e.StackTrace);
			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB_EXTOBJMGMT_ALL).TraceInfo);
		}
	}
}
