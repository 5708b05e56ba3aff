using System;
using System.Collections;
using System.Data;
using System.Xml;
using CNLS = IBM.Data.Tools.Utilities.Common.CNLS;
using SQLIdentifierFormatter = IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter;
using VSTrace = IBM.Data.Tools.Utilities.Common.VSTrace;
using VsaiDB2Trace = IBM.Data.Tools.Utilities.Common.VsaiDB2Trace;
using VSComponent = IBM.Data.Tools.Utilities.Common.VSComponent;
using VSDataType = IBM.Data.Tools.DataType.Common.VSDataType;
using MExtensionFactory = IBM.Data.Tools.ModelExtension.Common.MExtensionFactory;

namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	/// <c>Table</c> class defines all the properties, objects and methods 
	/// supported by the folder-object table.
	/// </summary>
	public partial class TableConstraints : Table, ITable
	{
		/// <summary>
		/// Returns true when the data type is a character type whose code page value
		/// is 0, -2 or -3, or when the code page value is "B".
		/// </summary>
		public bool IsCharTypeWithLength(string dataType, string codePage)
		{
			// Both a null and an empty code page return false before any parsing or type check.
			if ((codePage == null) || (codePage.Length == 0))
			{
				return false;
			}
			try
			{
				// This is a base-10 parse, so a value such as "B" throws and falls through to the
				// string compare below. A value outside the Int32 range fails the same way.
				Int32 val = System.Convert.ToInt32(codePage);
				// The type names are compared without regard to case. Any other data type skips
				// the code page switch and is decided only by the "B" test.
				if (string.Compare(dataType, VSDataType.SQL_TYPE_CHAR, true) == 0 ||
					string.Compare(dataType, VSDataType.SQL_TYPE_CHARACTER, true) == 0 ||
					string.Compare(dataType, VSDataType.SQL_TYPE_VARCHAR, true) == 0 ||
					string.Compare(dataType, VSDataType.SQL_TYPE_LONGVARCHAR, true) == 0 ||
					string.Compare(dataType, VSDataType.SQL_TYPE_LONGVARCHAR_NOSPACE, true) == 0)
				{
					switch (val)
					{
						case 0:{return true;}
						case -2:{return true;}
						case -3:{return true;}
					}
				}
			}
			catch{}
			// Reached for non-character types, for character types with any other code page value,
			// and when the code page is not a number (Convert throws and the catch swallows it).
			// "b" matches too, because the compare ignores case.
			return string.Compare(codePage, "B", true) == 0;
		}

		/// <summary>
		/// Set the name for the new table, when it is inside the flow generation
		/// </summary>
		public void MakeNameUnique()
		{
			DataConn dataConn = (DataConn)Parent;
			if (dataConn == null)
			{
				// With no parent connection the class-level CopyCounter supplies the suffix. Its
				// current value is appended, then it is post-incremented.
				Name += (CopyCounter++);
				return;
			}
			if (dataConn.VsConnInst == null)
			{
				Name += (CopyCounter++);
				return;
			}
			// The counter key combines the object type id with the connection's GUID, so each
			// connection keeps its own numbering for table copies.
			string tkey = ServerObject.ObjectTypeId1 + dataConn.VsConnInst.GetConnGuid();
			// AddCounter runs before IncrementCounter so that the counter exists for this key on
			// first use.
			MExtensionFactory.AddCounter(tkey);
			Name = Name + MExtensionFactory.IncrementCounter(tkey);
		}

		/// <summary>
		/// Clone the table schema.
		/// </summary>
		public override Core Clone()
		{
			TableConstraints newObj = null;
			newObj = base.Clone() as TableConstraints;
			if (newObj == null)
			{
				return null;
			}
			try
			{
				// Fresh collections are assigned so the copy shares no list with the source table.
				// Without them the loops below would add clones into the source's own lists.
				newObj.UniqueKeys = new System.Collections.SortedList();
				newObj.ForeignKeys = new System.Collections.SortedList();
				newObj.Constraints = new System.Collections.SortedList();
				newObj.CheckConstraints = new System.Collections.SortedList();
				newObj.ListOfPrivileges = new System.Collections.Generic.List<IPrivilege>();
				if (PrimaryKey!=null )
				{
					// The copied key's Parent is cleared, and the same is done for every child
					// below; the source's children keep theirs.
					//primary key
					newObj.PrimaryKey= (PrimaryKeyObject)PrimaryKey.Clone();
					newObj.PrimaryKey.Parent = null;
				}

				//clone unique keys
				System.Collections.IEnumerator myEnum = UniqueKeys.Keys.GetEnumerator();
				while(myEnum.MoveNext())
				{
					// The "as" cast yields null for an entry that is not a Core. The next line
					// then throws, and the catch ends copying of the remaining children.
					Core coreObj = UniqueKeys[myEnum.Current] as Core;
					Core uniqueKeyCopy = coreObj.Clone();
					uniqueKeyCopy.Parent = null;
					// The key is reused unchanged, so the sorted order of the copy matches the
					// source.
					newObj.UniqueKeys.Add(myEnum.Current,uniqueKeyCopy);

				}

				//clone foreign keys
				System.Collections.IEnumerator myEnum1 = ForeignKeys.Keys.GetEnumerator();
				while(myEnum1.MoveNext())
				{
					Core coreObj = ForeignKeys[myEnum1.Current] as Core;
					Core foreignKeyCopy = coreObj.Clone();
					foreignKeyCopy.Parent = null;
					newObj.ForeignKeys.Add(myEnum1.Current,foreignKeyCopy);

				}

				//clone constraints
				System.Collections.IEnumerator myEnum2 = Constraints.Keys.GetEnumerator();
				while( myEnum2.MoveNext())
				{
					Core coreObj = Constraints[myEnum2.Current] as Core;
					Core indexCopy = coreObj.Clone();
					indexCopy.Parent = null;
					newObj.Constraints.Add(myEnum2.Current,indexCopy);
				}

				//clone check constraints
				System.Collections.IEnumerator myEnum3 = CheckConstraints.Keys.GetEnumerator();
				while( myEnum3.MoveNext())
				{
					Core coreObj = CheckConstraints[myEnum3.Current] as Core;
					Core checkConstraintCopy = coreObj.Clone();
					checkConstraintCopy.Parent = null;
					newObj.CheckConstraints.Add(myEnum3.Current,checkConstraintCopy);
				}

				//clone Privileges
				if (ListOfPrivileges != null)
				{
					for(int i=0;i<ListOfPrivileges.Count;i++)
					{
						Privilege objPriv = ListOfPrivileges[i] as Privilege;
						// The "as" cast yields null for an entry that is not a Privilege, and
						// Clone then throws into the catch below.
						Privilege clonedPriveleges = (Privilege)objPriv.Clone();
						newObj.ListOfPrivileges.Add(clonedPriveleges);
					}
				}
			}
			catch(Exception e)
			{
				// Failures are only traced. The partly filled copy is still returned, so callers
				// cannot tell a full copy from a partial one.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDbTableClone).TraceError,"Error occurred during clone of Table object");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDbTableClone).TraceError,e.Message);
				VsaiDB2Trace.FncData(410, 1, "Error occurred during clone of Table object");	
				VsaiDB2Trace.FncData(410, 2, e.StackTrace);
			}
			// Null is returned only when base.Clone does not produce a TableConstraints.
			return newObj;
		}
		
		#region
		/// <summary>
		/// This method creates the given object in the database, 
		/// specified by scriptObj
		/// </summary>
		/// <param name="scriptObj">String containing the script for the object creation, 
		/// generated during flow generation scenario</param>
		/// <returns>Integer</returns>
		public override int Create(string scriptObj)
		{
			// Parent must be a DataConn with a live VsConnInst. A wrong or missing parent throws
			// here rather than returning an error code, and the same holds for the provider calls
			// below.
			return ((DataConn)Parent).VsConnInst.TablesFolderProvider.ExecuteCreateObject(
				this, scriptObj);
		}
		/// <summary>
		/// This method alters the given object in the database, specified by
		/// modelObj and scriptObj
		/// </summary>
		/// <param name="modelObj">Class containing the schema specified in the VS, including 
		/// all the differences. </param>
		/// <param name="scriptObj">A string containing the incremental alter script.</param>
		public override int Alter(IServerCore modelObj, string scriptObj)
		{
			return ((DataConn)Parent).VsConnInst.TablesFolderProvider.ExecuteAlterObject(
				this, (ITable)modelObj, scriptObj);
		}
		/// <summary>
		/// This method drops the given object from the database. 
		/// </summary>
		/// <param name="scriptObj">String containing the script for the drop statement, generated 
		/// during flow generation scenario</param>
		/// <returns>An Integer</returns>
		public override int Drop(string scriptObj)
		{
			return ((DataConn)Parent).VsConnInst.TablesFolderProvider.ExecuteDropObject(
				this, scriptObj);
		}
		/// <summary>
		/// This method returns the parameter-view <c>UIPropertyClass</c> instance used for displaying database object definition on the 
		/// VS parameter view.
		/// </summary>
		/// <returns>Instance of UIPropertyClass type</returns>
		public override IBM.Data.Tools.Property.UIPropertyClass GetUIParamProperties()
		{
			return ((DataConn)Parent).VsConnInst.TablesFolderProvider.UIParamPropertiesInst;
		}
		/// <summary>
		/// This method returns the <c>UIPropertyClass</c> instance used for displaying database object definition on the 
		/// VS property or component inspector view.
		/// </summary>
		/// <returns>Instance of UIPropertyClass type</returns>
		public override IBM.Data.Tools.Property.UIPropertyClass GetUIProperties()
		{
			return ((DataConn)Parent).VsConnInst.TablesFolderProvider.UIPropertiesInst;
		}
		/// <summary>
		/// This method returns the instance of UIPropertyClass type used for displaying
		/// database object definition information on the VS property or component 
		/// inspector view in flow generation scenarios.
		/// </summary>
		/// <returns>Instance of UIPropertyClass type</returns>
		public override IBM.Data.Tools.Property.UIPropertyClass CreateUIParamPropertyInst()
		{
			((DataConn)Parent).VsConnInst.TablesFolderProvider.CreateUIParamPropertyInst();
			// The provider instance is rebuilt first, so the returned sheet is the newly created
			// one.
			return ((DataConn)Parent).VsConnInst.TablesFolderProvider.UIParamPropertiesInst;
		}
		/// <summary>
		/// This method returns the instance of UIPropertyClass type used for displaying
		/// database object definition on the VS parameter window.
		/// </summary>
		/// <returns>Instance of UIPropertyClass type</returns>
		public override IBM.Data.Tools.Property.UIPropertyClass InitializeUIParamProperties()
		{
			((DataConn)Parent).VsConnInst.TablesFolderProvider.InitializeUIParamPropertyInst(this);
			// The provider fills its parameter sheet from this table before handing it back.
			return ((DataConn)Parent).VsConnInst.TablesFolderProvider.UIParamPropertiesInst;
		}

		public DataTable QueryTable(string schemaName, string tableName)
		{
			return ((DataConn)Parent).VsConnInst.TablesFolderProvider.ExecuteTable(schemaName,tableName);
		}

		public void UpdateTable(string schemaName, string tableName, DataSet dataSet)
		{
			((DataConn)Parent).VsConnInst.TablesFolderProvider.UpdateTable(schemaName,tableName,dataSet);
		}
        public override System.Collections.ArrayList GetRoleList()
        {
            // Null is returned when there is no parent, no connection instance, or no feature
            // list. A Parent that is not a DataConn throws at the cast.
            if (Parent != null)
                if (((IBM.Data.Tools.BravoZa.DataConn)Parent).VsConnInst != null)
                    if (((IBM.Data.Tools.BravoZa.DataConn)Parent).VsConnInst.ListOfFeatures != null)
                        return ((IBM.Data.Tools.BravoZa.DataConn)Parent).VsConnInst.PrivilegeTableObjectProvider.GetPrivileges();
            return null;
        }
        private void GetPrivilegesXml(XmlDocument xmlDoc, XmlNode parentNode)
        {
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSDbTableClone).TraceInfo);
				VsaiDB2Trace.FncEntry(409);
				// With privileges present, nothing is written to the document, and the method only
				// traces its entry and exit.
				if ((ListOfPrivileges == null) || (ListOfPrivileges.Count == 0))
				{
					return;
				}
			}
			catch (Exception exp)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDbTableClone).TraceError,"Error in GetXML for Table- Privileges");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDbTableClone).TraceError,exp.Message);
				VsaiDB2Trace.FncData(409, 1, "Error in GetXML for Table- Privileges");	
				VsaiDB2Trace.FncData(409, 2, exp.Message);
			}
			// The exit trace runs even after the early return, because it sits outside the try.
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSDbTableClone).TraceInfo);
		}
		/// <summary>
		/// This method parses given xml document and sets the privileges
		/// of the object.
		/// </summary>
		/// <param name="xml">String containing the xml describing the privileges.</param>
		/// <param name="mode">Design open mode.</param>
		public override void OpenDesigner(string xml, DesignerOpenMode mode)
		{

				
			try
			{
				if (xml != null)
				{
					if (xml.Trim().Length > 0)
					{
						if ((ListOfPrivileges != null) && (ListOfPrivileges.Count != 0))
						{
							// Privileges already held are discarded before parsing, so each call
							// replaces the list rather than merging into it.
							ListOfPrivileges.Clear();
						}

						XmlDocument xmlDoc = new XmlDocument();
						// With no resolver, external entities and DTDs in the supplied XML are not
						// fetched.
						xmlDoc.XmlResolver = null;
						xmlDoc.LoadXml(xml);
						XmlNodeList xmlNodes = xmlDoc.SelectNodes("PRIVILEGETABLES/PRIVILEGETABLE");

                        foreach (XmlNode xmlNode in xmlNodes)
                        {
                            XmlNode node = null;
                            Privilege privObj = new Privilege();
                            System.Collections.SortedList list = new System.Collections.SortedList();
                            XmlNode authNameNode;
                            string grantee = "";

                            authNameNode = xmlNode.SelectSingleNode("GRANTEE");
                            if (authNameNode != null)
                            {
                                string authName = authNameNode.InnerXml;
                                // PUBLIC is kept as written, and other names go through the
                                // identifier formatter. The test is case sensitive and applies
                                // only after trimming.
                                if (authName.Trim().Equals("PUBLIC"))
                                {
                                    privObj.AuthName = authName;
                                }
                                else
                                    privObj.AuthName = SQLIdentifierFormatter.FormatModelIdentifier(authName);
                            }

                            node = null;
                            // On this path only SELECT is read, through AddPrivilegeEntries. A
                            // PRIVILEGETABLE without a SELECT element adds no entries.
                            if (isInformixConnection)
                            {
                                node = xmlNode.SelectSingleNode("SELECT");
                                if (node != null)
                                    AddPrivilegeEntries(node.InnerXml, ref list);
                            }
                            else
                            {
                                node = null;
                                node = xmlNode.SelectSingleNode("ALTER");
                                if (node != null)
                                {
                                    // The keys are distinct, but an XML entry with two elements of
                                    // the same name still adds only one value per key, because
                                    // SelectSingleNode returns just the first.
                                    list.Add("Alter", GetPrivilegeText(node.InnerXml));
                                }
                                node = null;
                                node = xmlNode.SelectSingleNode("DELETE");
                                if (node != null)
                                {
                                    list.Add("Delete", GetPrivilegeText(node.InnerXml));
                                }
                                node = null;
                                node = xmlNode.SelectSingleNode("INDEX");
                                if (node != null)
                                {
                                    list.Add("Index", GetPrivilegeText(node.InnerXml));
                                }

                                node = null;
                                node = xmlNode.SelectSingleNode("INSERT");
                                if (node != null)
                                {
                                    list.Add("Insert", GetPrivilegeText(node.InnerXml));
                                }
                                node = null;
                                node = xmlNode.SelectSingleNode("SELECT");
                                if (node != null)
                                {
                                    list.Add("Select", GetPrivilegeText(node.InnerXml));
                                }
                                node = null;
                                node = xmlNode.SelectSingleNode("UPDATE");
                                if (node != null)
                                {
                                    list.Add("Update", GetPrivilegeText(node.InnerXml));
                                }
                                node = null;
                                node = xmlNode.SelectSingleNode("TRIGGER");
                                if (node != null)
                                {
                                    list.Add("Trigger", GetPrivilegeText(node.InnerXml));
                                }
                                node = null;
                                node = xmlNode.SelectSingleNode("REFERENCES");
                                if (node != null)
                                {
                                    list.Add("References", GetPrivilegeText(node.InnerXml));
                                }
                                node = null;
                                node = xmlNode.SelectSingleNode("CONTROL");
                                if (node != null)
                                {
                                    list.Add("Control", GetPrivilegeText(node.InnerXml));
                                }
                            }

                            // In model-only mode the privilege gets the NONE action flag.
                            // Otherwise the flag keeps the value set by the Privilege constructor.
                            if (mode == DesignerOpenMode.Edit)
                            {
                                privObj.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();
                            }
                            privObj.Privileges = list;
                            node = null;
                            node = xmlNode.SelectSingleNode("GRANTEETYPE");
                            if (node != null)
                            {
                                grantee = node.InnerXml;
                            }
                            if (grantee.Trim().ToUpper().Equals("U"))
                            {
                                privObj.IsUser = true;
                            }
                            else
                                if (grantee.Trim().ToUpper().Equals(""))
                                {
                                    privObj.IsUser = true;
                                }
                                else
                                {
                                    privObj.IsUser = false;
                                }

                            privObj.IsDeleted = false;

                            // A user grantee whose name equals the table's schema is skipped. A
                            // missing GRANTEE element leaves AuthName as set by the constructor,
                            // and if that is null this line throws for user grantees.
                            if (privObj.IsUser && privObj.AuthName.Equals(this.SchemaName))
                            {
                                continue;
                            }

                            ListOfPrivileges.Add(privObj);
                        }
					}
				}
			}
			catch (Exception exp)
			{
				// A parse error leaves ListOfPrivileges holding only the entries added before the
				// failure, since the old list was already cleared.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDbTableClone).TraceError,"Error in setting xml for Privileges");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDbTableClone).TraceError,exp.Message);
				VsaiDB2Trace.FncData(408, 1, "Error in setting xml for Privileges");	
				VsaiDB2Trace.FncData(408, 2, exp.Message);
			}
		}

        private string GetPrivilegeText(string value)
        {
            string msg = "";
            if (value == null)
            {
                // A null code returns null rather than the "no" text.
                return null;
            }
            else
                if (value.Trim().ToUpper().Equals("Y"))
                {
                    msg = CNLS.loadString("PRIVILEGE_YES");
                    return msg;
                }
                else
                    if (value.Trim().ToUpper().Equals("G"))
                    {
                        msg = CNLS.loadString("PRIVILEGE_GRANT");
                        return msg;
                    }
                    else
                    { 
                        msg = CNLS.loadString("PRIVILEGE_NO");
                        return msg;
                    }
        }
		#endregion
	}
}
