/*
 * Exposes a database privilege object that checks whether the connection supports privilege
 * management, lists the users and groups privileges can be granted to, and clones itself with a
 * copy of its privilege map. Each query reaches the connection through the parent, which must be a
 * DataConn, and uses its VsConnInst providers. User and group lists start from the provider's XML,
 * then add names from the USERSGROUPS tools setting that are not already present. Failures are
 * traced and swallowed, so callers get false or a possibly partial list instead of an exception.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace IBM.Data.Tools.BravoZa
{
	public class Privilege : ServerObject, IPrivilege
	{
		/// <summary>
		/// Map of privilege entries; Clone reads its values as strings, so a non-string value would
		/// throw there. Only the parameterless constructor creates it.
		/// </summary>
		public SortedList PrivilegeList;
		/// <summary>
		/// Set only by the constructor that takes the granting user's name.
		/// </summary>
		string _cSUserWithGrant;
		public ArrayList RoleList;
		string m_AuthName;
		private bool m_IsUser;
		private bool m_IsDeleted;


		/// <summary>
		/// Creates empty privilege and role collections so Privileges and Roles are usable at once.
		/// </summary>
		public Privilege()
		{
			PrivilegeList = new SortedList();
			RoleList = new ArrayList();
		}

		/// <summary>
		/// Stores the user name only; PrivilegeList and RoleList stay null with this constructor.
		/// </summary>
		public Privilege(string UserWithGrant)
		{
			this._cSUserWithGrant = UserWithGrant;
		}

		public string AuthName
		{
			get { return m_AuthName; }
			set { m_AuthName = value; }
		}

		public bool IsUser
		{
			get { return m_IsUser; }
			set { m_IsUser = value; }
		}

		/// <summary>
		/// Gets or replaces the same SortedList held in PrivilegeList, with no copy made.
		/// </summary>
		public SortedList Privileges
		{
			get { return PrivilegeList; }
			set	{ this.PrivilegeList = value; }
		}

		/// <summary>
		/// Gets or replaces the same ArrayList held in RoleList, with no copy made.
		/// </summary>
		public ArrayList Roles
		{
			get { return this.RoleList; }
			set { this.RoleList = value; }
		}

		public bool IsDeleted
		{
			get { return m_IsDeleted; }
			set { m_IsDeleted = value; }
		}

		
		
		/// <summary>
		/// Checks whether the Privileges are supported 
		/// </summary>
		public bool CheckFeatureSupported()
		{
			// Stays false unless the connection reports the PrivilegeManagement feature.
			bool retVal=false;
			try
			{
				// A null parent casts to null and fails the check below; a parent of another type
				// throws InvalidCastException, which the catch turns into a false result.
				DataConn dbModObj = (DataConn) base.Parent;
				if(dbModObj!=null && dbModObj.VsConnInst !=null && dbModObj.VsConnInst.ListOfFeatures != null)
				{
					retVal = dbModObj.VsConnInst.ListOfFeatures.IsFeatureSupported(IBM.Data.Tools.Provider.Common.ProviderFeature.PrivilegeManagement);
				}
			}
			catch(Exception e)
			{
				// Errors are traced, not rethrown, so an unsupported or broken connection reads as
				// false.
				IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceError, e.StackTrace);
				IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData((int)IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FunctionDefinition.Privileges_GetFeatures_,1,e.StackTrace);
			}
			return retVal;
		}

		
		public System.Collections.ArrayList GetUsers()
		{
			System.Collections.ArrayList usersList = new System.Collections.ArrayList();
			string strPrivilegeUsersXML = null;
			try
			{
				DataConn dbModObj = (DataConn)base.Parent;
				if(dbModObj!=null && dbModObj.VsConnInst !=null && dbModObj.VsConnInst.ListOfFeatures != null)
				{
					// The provider's XML describes the users that already appear in privilege
					// data.
					strPrivilegeUsersXML = dbModObj.VsConnInst.PrivilegeUserObjectProvider.GetXmlDbObject();
				}
				// With no provider XML the method returns an empty list and skips the
				// tools-setting users too.
				if(strPrivilegeUsersXML == null || strPrivilegeUsersXML.Trim().Length == 0)
				{
					return usersList;
				}

				System.Xml.XmlDocument privilegeUsersDoc = null;
				System.Xml.XmlNodeList privilegeUserNodes = null;
				System.Collections.IEnumerator privilegeUserEnum = null;
				System.Xml.XmlNode privilegeUserNode = null;
				string privilegeUser = null;

				string strAllUsersXML = null;
				System.Xml.XmlDocument allUsers = null;
				System.Xml.XmlNodeList userNodes = null;
				System.Collections.IEnumerator userEnum = null;
				System.Xml.XmlNode userNode = null;
				string userName = "";

				privilegeUsersDoc = new XmlDocument();
				// Clearing the resolver stops LoadXml from fetching external DTDs or entities
				// named in the text.
				privilegeUsersDoc.XmlResolver = null;
				privilegeUsersDoc.LoadXml(strPrivilegeUsersXML);
				// Two layouts are accepted: a NewDataSet root with PRIVILEGEUSER rows, or a
				// PRIVILEGEUSERS root, tried only when the first finds nothing.
				privilegeUserNodes = privilegeUsersDoc.SelectNodes("NewDataSet/PRIVILEGEUSER");
				if(privilegeUserNodes == null || privilegeUserNodes.Count == 0)
				{
					privilegeUserNodes = privilegeUsersDoc.SelectNodes("PRIVILEGEUSERS/PRIVILEGEUSER");
				}
	
				if(privilegeUserNodes!= null) 
				{
					privilegeUserEnum = privilegeUserNodes.GetEnumerator();
				}

				privilegeUserNode = null;
				if(privilegeUserEnum != null)
				{
					while(privilegeUserEnum.MoveNext())
					{
						System.Xml.XmlNode node = privilegeUserEnum.Current as System.Xml.XmlNode;
						privilegeUserNode = null;
						// Rows without a USER child are skipped.
						privilegeUserNode = node.SelectSingleNode("USER");
						if(privilegeUserNode != null)
						{
							// These names keep their case and are added without a duplicate check,
							// so repeated rows give repeated entries.
							privilegeUser = IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatModelIdentifier(privilegeUserNode.InnerXml);
							usersList.Add(privilegeUser);
						}
					}
				}

				// The USERSGROUPS setting holds the user list read below from
				// WINDOWSUSERSANDGROUPS/USERS/USER.
				IBM.Data.Tools.VSCache.Model.getToolsSetting("USERSGROUPS",out strAllUsersXML );
				if(strAllUsersXML != null && strAllUsersXML.Length > 0)
				{
					allUsers = new System.Xml.XmlDocument();
					allUsers.XmlResolver = null;
					allUsers.LoadXml(strAllUsersXML);
					userNodes = allUsers.SelectNodes("WINDOWSUSERSANDGROUPS/USERS/USER");
				}
				if(userNodes != null)
				{
					userEnum = userNodes.GetEnumerator();
				}

				if(userEnum != null)
				{
					while(userEnum.MoveNext())
					{
						userNode = userEnum.Current as System.Xml.XmlNode;
						userName = "";
						if(userNode != null)
						{
							// Names from the setting are uppercased before formatting, unlike the
							// provider names above.
							userName = IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatModelIdentifier(userNode.InnerXml.ToUpper());
							// Contains uses string equality, so this check is case-sensitive;
							// "ADMIN" from the setting is skipped only if "ADMIN", not "admin", is
							// already listed.
							if(!usersList.Contains(userName))
							{
								usersList.Add(userName);
							}
						}
					}
				}
			}
			catch(System.Exception e)
			{
				// An exception here still returns whatever names were added before it.
				IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceError, "Error getting users in Privilege class");
				IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceError, e.StackTrace);
				IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData((int)IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FunctionDefinition.Privileges_GetUsers_, 1, e.StackTrace);
			}
			return usersList;
		}
		
		/// <summary>
		/// Mirrors GetUsers, using the group provider, PRIVILEGEGROUP rows with a GROUP child, and
		/// WINDOWSUSERSANDGROUPS/GROUPS/GROUP from the same USERSGROUPS setting.
		/// </summary>
		public System.Collections.ArrayList GetGroups()
		{
			System.Collections.ArrayList groupsList = new System.Collections.ArrayList();
			
			try
			{
				DataConn dbModObj = (DataConn) base.Parent;
				string xmlGroups =null;
				if(dbModObj!=null && dbModObj.VsConnInst !=null && dbModObj.VsConnInst.ListOfFeatures != null)
				{
					xmlGroups = dbModObj.VsConnInst.PrivilegeGroupObjectProvider.GetXmlDbObject();
				}
				// Empty provider XML returns an empty list without reading the tools setting.
				if(xmlGroups == null || xmlGroups.Trim().Length == 0)
				{
					return groupsList;
				}

				System.Xml.XmlDocument privilegeGroupsDoc = null;
				System.Xml.XmlNodeList privilegeGroupNodes = null;
				System.Collections.IEnumerator privilegeGroupEnum = null;
				System.Xml.XmlNode privilegeGroupNode = null;
				string privilegeGroup = null;

				string strAllGroupsXML = null;
				System.Xml.XmlDocument allGroups = null;
				System.Xml.XmlNodeList groupNodes = null;
				System.Collections.IEnumerator groupEnum = null;
				System.Xml.XmlNode groupNode = null;
				string groupName = "";

				privilegeGroupsDoc = new XmlDocument();
				privilegeGroupsDoc.XmlResolver = null;
				privilegeGroupsDoc.LoadXml(xmlGroups);
				privilegeGroupNodes = privilegeGroupsDoc.SelectNodes("NewDataSet/PRIVILEGEGROUP");
				// Falls back to a PRIVILEGEGROUPS root when the NewDataSet layout yields no rows.
				if(privilegeGroupNodes == null || privilegeGroupNodes.Count == 0)
				{
					privilegeGroupNodes = privilegeGroupsDoc.SelectNodes("PRIVILEGEGROUPS/PRIVILEGEGROUP");
				}
	
				if(privilegeGroupNodes!= null) 
				{
					privilegeGroupEnum = privilegeGroupNodes.GetEnumerator();
				}

				privilegeGroupNode = null;
				if(privilegeGroupEnum != null)
				{
					while(privilegeGroupEnum.MoveNext())
					{
						System.Xml.XmlNode node = privilegeGroupEnum.Current as System.Xml.XmlNode;
						privilegeGroupNode = null;
						privilegeGroupNode = node.SelectSingleNode("GROUP");
						if(privilegeGroupNode != null)
						{
							privilegeGroup = IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatModelIdentifier(privilegeGroupNode.InnerXml);
							groupsList.Add(privilegeGroup);
						}
					}
				}

				IBM.Data.Tools.VSCache.Model.getToolsSetting("USERSGROUPS",out strAllGroupsXML );
				if(strAllGroupsXML != null && strAllGroupsXML.Length > 0)
				{
					allGroups = new System.Xml.XmlDocument();
					allGroups.XmlResolver = null;
					allGroups.LoadXml(strAllGroupsXML);
					groupNodes = allGroups.SelectNodes("WINDOWSUSERSANDGROUPS/GROUPS/GROUP");
				}
				if(groupNodes != null)
				{
					groupEnum = groupNodes.GetEnumerator();
				}

				if(groupEnum != null)
				{
					while(groupEnum.MoveNext())
					{
						groupNode = groupEnum.Current as System.Xml.XmlNode;
						groupName = "";
						if(groupNode != null)
						{
							// Uppercased and then checked with case-sensitive Contains, as in
							// GetUsers.
							groupName = IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatModelIdentifier(groupNode.InnerXml.ToUpper());
							if(!groupsList.Contains(groupName))
							{
								groupsList.Add(groupName);
							}
						}
					}
				}
			}
			catch(System.Exception e)
			{
				IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceError, "Error getting users in Privilege class");
				IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceError, e.StackTrace);
				IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData((int)IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FunctionDefinition.Privileges_GetGroups_, 1, "Error getting users in Privilege class");
				IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData((int)IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FunctionDefinition.Privileges_GetGroups_, 2, e.StackTrace);
			}
			return groupsList;
		}


		/// <summary>
		/// The XML text is passed on as the object name.
		/// </summary>
		public override void SetXml(string newXmlValue)
		{
			this.SetObjectName(newXmlValue);
		}
		/// <summary>
		/// Builds on the base clone and gives the copy a new privilege map, so later changes to
		/// either map do not affect the other.
		/// </summary>
		public override Core Clone()
		{
			IBM.Data.Tools.Utilities.Common.VSTrace.EnterIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceInfo);
			IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncEntry((int)IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FunctionDefinition.Privileges_Clone_);

			Privilege copy = base.Clone() as Privilege;
			try
			{
				// A new list replaces whatever map the base clone set.
				copy.PrivilegeList = new SortedList();
			
				System.Collections.IEnumerator item = this.PrivilegeList.Keys.GetEnumerator();
				while(item.MoveNext())
				{
					string value =(string) this.PrivilegeList[item.Current];
					// Entries with a null value are dropped, so the copy can hold fewer keys than
					// the source; for example, {A:"x", B:null} copies as {A:"x"}.
					if(value != null)
						copy.PrivilegeList.Add(item.Current,value);

				}
			}
			catch(System.Exception ex)
			{
				// A failed copy is traced and the partly filled copy is still returned.
				IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceError,"Error in the clone in the privilege object class");
				IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceError,ex.StackTrace);
				IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData((int)IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FunctionDefinition.Privileges_Clone_,1,ex.StackTrace);
			}

			IBM.Data.Tools.Utilities.Common.VSTrace.ExitIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(IBM.Data.Tools.Utilities.Common.VSComponent.CLIImp_Syntax_Validation).TraceInfo);
			return copy;
		}

	}
}
