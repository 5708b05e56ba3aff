using System;
using System.Data;
using System.Collections;
using System.Runtime.InteropServices;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using System.Xml;
using System.Xml.Serialization;


namespace IBM.Data.Tools.BravoZa
{

    /// <summary>
    /// This class declares the representation of a view.
    /// </summary>
    [GuidAttribute("98D12071-D643-4c06-B1EF-866BC38BDD14")]
    public class DatabaseViewObject : Table , IXmlSchemaComponent
    {
        // this is used to make view names unique
        public static int NameSuffixCounter = 1;

        /// <summary>
        /// publicly expose the data in the string.
        /// protected class members are accessed via properties only
        /// </summary>
        [XmlIgnore]
        public string Checkoption
        {
            get { return checkOption; }
            set { checkOption = value; }
        }

        private string xmlSource;

        /// <summary>
        /// publicly expose the data in the string.
        /// protected class members are accessed via properties only
        /// </summary>
        [XmlIgnore]
        public string XmlSource
        {
            get 
            {
                UIUtilities.CleanupSpecialChars(ref xmlSource);
                return xmlSource; 
            }
            set 
            {
                xmlSource = value;
                UIUtilities.CleanupSpecialChars(ref xmlSource);
            }
        }

        private string checkOption = "None";

        #region constructor
        /// <summary>
        /// Initializes a new instance of the View class.
        /// </summary>
        public DatabaseViewObject()
        {
        }

        /// <summary>
        /// Compares this view with the given object.
        /// </summary>
        /// <param name="other">object to compare with</param>
        public override bool IsSameObject(Core other)
        {
            return true;
        }

        /// <summary>
        /// Initializes a new instance of the View class
        /// by using an xml string data.
        /// </summary>
        /// <param name="myxmlSrc">must be xml string</param>
        /// <param name="editSource">mode the designer is opened in</param>
        public DatabaseViewObject(string myxmlSrc, Core.DesignerOpenMode editSource)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.COMP_OFFLINEMODECONN).TraceInfo);
            if (myxmlSrc == null)
                return;  //do nothing when string is empty

            if (myxmlSrc.Trim().Length == 0) 
                return;  //do nothing when string is empty

            this.ParseXmlSource(myxmlSrc, editSource);

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.COMP_OFFLINEMODECONN).TraceInfo);
        }

        #endregion

        #region preparation
        public override void SetXml(string source)
        {
            this.ParseXmlSource(source, Core.DesignerOpenMode.Edit);
        }

        /// <summary>
        /// Reads the view definition, remarks, triggers and privileges from the xml string.
        /// </summary>
        /// <param name="xmlSrc">xml string of the view</param>
        /// <param name="editSource">mode the designer is opened in</param>
        private void ParseXmlSource(string xmlSrc, Core.DesignerOpenMode editSource)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.COMP_OFFLINEMODECONN).TraceInfo);
            VsaiDB2Trace.FncEntry(440);

            XmlDocument viewDoc = new XmlDocument();
            viewDoc.LoadXml(xmlSrc);
            // ParseXmlSource assumes TABNAME, TABSCHEMA, TEXT and VIEWCHECK are always present; if
            // any is missing, SelectSingleNode returns null and the exception escapes, unlike the
            // optional sections further down.
            Name = SQLIdentifierFormatter.FormatModelIdentifier(viewDoc.SelectSingleNode("VIEW/TABNAME").InnerXml);
            SchemaName = SQLIdentifierFormatter.FormatModelIdentifier(viewDoc.SelectSingleNode("VIEW/TABSCHEMA").InnerXml);
            Comment = "";
            XmlSource = viewDoc.SelectSingleNode("VIEW/TEXT").InnerXml;
            string viewCheck = viewDoc.SelectSingleNode("VIEW/VIEWCHECK").InnerXml;

            // Both "L" and "Y" map to Local, and any other code leaves Checkoption unchanged, so
            // it stays "None" on a fresh object. For example, "c" becomes Cascaded because the
            // value is upper-cased first.
            if (viewCheck.ToUpper() == "N")
                Checkoption = "None";
            if (viewCheck.ToUpper() == "C")
                Checkoption = "Cascaded";
            if (viewCheck.ToUpper() == "L")
                Checkoption = "Local";
            if (viewCheck.ToUpper() == "Y")
                Checkoption = "Local";

            // The rename happens after Name is read from TABNAME and before triggers and
            // privileges load. As a result, the trigger loader already sees the suffixed name in
            // CreateLike mode.
            if (editSource == Core.DesignerOpenMode.CreateLike)
                RenameWithCounter();

            // REMARKS, TRIGGERS and PRIVILEGEVIEWS are optional and each has its own try block. A
            // failure in one section is only traced and does not stop the sections after it.
            try
            {
                if (viewDoc.SelectSingleNode("VIEW/REMARKS") != null)
                    Comment = viewDoc.SelectSingleNode("VIEW/REMARKS").InnerXml;
            }
            catch (Exception remarksError)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMP_OFFLINEMODECONN).TraceError, "Error in setting xml for view:" + remarksError.Message);
                VsaiDB2Trace.FncData(440, 1, remarksError.StackTrace);
            }

            try
            {
                XmlNode triggersNode = viewDoc.SelectSingleNode("VIEW/TRIGGERS");
                string triggersXml = "";
                if (triggersNode != null)
                {
                    triggersXml = triggersNode.OuterXml;
                    // This cast throws if Parent is not a DataConn, and the catch below then drops
                    // the triggers silently.
                    DataConn conn = (DataConn)base.Parent;
                    base.LoadTriggers(triggersXml, conn, editSource);
                }
            }
            catch (Exception triggersError)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMP_OFFLINEMODECONN).TraceError, "Error in setting xml for view:" + triggersError.Message);
                VsaiDB2Trace.FncData(440, 2, triggersError.StackTrace);
            }

            try
            {
                XmlNode privilegesNode = viewDoc.SelectSingleNode("VIEW/PRIVILEGEVIEWS");
                string privilegesXml = "";
                if (privilegesNode != null)
                {
                    privilegesXml = privilegesNode.OuterXml;
                    this.SetObjectName(privilegesXml);
                }
            }
            catch (Exception privilegesError)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMP_OFFLINEMODECONN).TraceError, "Error in setting xml for view:" + privilegesError.Message);
                VsaiDB2Trace.FncData(440, 3, privilegesError.StackTrace);
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.COMP_OFFLINEMODECONN).TraceInfo);
        }

        /// <summary>
        /// Appends the running counter to the name of the view.
        /// </summary>
        public void RenameWithCounter()
        {
            // The counter is static, so all views share it, and it is never reset within the
            // process. For example, copying "V" twice gives "V1" and then "V2".
            Name = SQLIdentifierFormatter.FormatModelIdentifier(TextUtilities.Unescape(Name) + NameSuffixCounter++);
        }
      
        #endregion

        #region helpers

        /// <summary>
        /// Set the Privileges based on the xml passed.
        /// </summary>
        /// <param name="xmlstring">xml string</param>
        /// <returns>none</returns>
        public override void SetObjectName(string xmlstring)
        {
            try
            {
                if (xmlstring == null)
                    return;

                if (xmlstring.Trim().Length == 0)
                    return;

                // Existing entries are cleared so that re-reading replaces the list instead of
                // appending to it. An empty or null string returns earlier and keeps the old list.
                if (ListOfPrivileges != null && ListOfPrivileges.Count != 0)
                {
                    ListOfPrivileges.Clear();
                }

                XmlDocument privilegeDoc = new XmlDocument();
                privilegeDoc.LoadXml(xmlstring);
                // Only PRIVILEGEVIEW elements directly under a PRIVILEGEVIEWS root are read. If
                // the root has another name, the result is an empty list and no error is raised.
                XmlNodeList privilegeNodes = privilegeDoc.SelectNodes("PRIVILEGEVIEWS/PRIVILEGEVIEW");
                IEnumerator privilegeEnum = privilegeNodes.GetEnumerator();

                while (privilegeEnum.MoveNext())
                {
                    XmlNode privilegeNode = privilegeEnum.Current as XmlNode;
                    if (privilegeNode == null)
                        continue;

                    Privilege privilege = new Privilege();
                    SortedList privileges = new SortedList();
                    string granteeType = "";

                    //Assigning Grantee property
                    XmlNode node = privilegeNode.SelectSingleNode("GRANTEE");
                    if (node != null)
                        privilege.AuthName = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);

                    node = privilegeNode.SelectSingleNode("SELECT");
                    // A privilege column that is absent gets no key at all, while a present but
                    // unrecognised value becomes the "no" text. SortedList.Add throws on a
                    // duplicate key, but each key is added only once per entry.
                    if (node != null) privileges.Add("Select", GetPrivilegeText(node.InnerXml));

                    node = privilegeNode.SelectSingleNode("INSERT");
                    if (node != null) privileges.Add("Insert", GetPrivilegeText(node.InnerXml));

                    node = privilegeNode.SelectSingleNode("UPDATE");
                    if (node != null) privileges.Add("Update", GetPrivilegeText(node.InnerXml));

                    node = privilegeNode.SelectSingleNode("DELETE");
                    if (node != null) privileges.Add("Delete", GetPrivilegeText(node.InnerXml));

                    //Assigning Control property
                    node = privilegeNode.SelectSingleNode("CONTROL");
                    if (node != null) privileges.Add("Control", GetPrivilegeText(node.InnerXml));

                    privilege.Privileges = privileges;

                    node = privilegeNode.SelectSingleNode("GRANTEETYPE");
                    if (node != null)
                        granteeType = node.InnerXml;

                    // A missing or blank GRANTEETYPE counts as a user grantee. Every code other
                    // than "U" marks the grantee as not a user.
                    switch (granteeType.Trim().ToUpper())
                    {
                        case "U":
                        case "":
                            privilege.IsUser = true;
                            break;
                        default:
                            privilege.IsUser = false;
                            break;
                    }

                    privilege.IsDeleted = false;
                    // Entries read from the source start unchanged, with no pending action and not
                    // deleted.
                    privilege.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();

                    // Any exception inside the loop jumps to the catch, so the list keeps only the
                    // entries added before the failure.
                    ListOfPrivileges.Add(privilege);
                }
            }
            catch (Exception error)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMP_PRIVILEGES).TraceError, "Error in setting xml for Privileges");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMP_PRIVILEGES).TraceError, error.Message);
                VsaiDB2Trace.FncData(439, 1, error.StackTrace);
            }
        }

        /// <summary>
        /// Convert the value represented in the xml string into a permissions based value.
        /// </summary>
        /// <param name="priv">passed privilege string attribute</param>
        /// <returns>privilege string representation</returns>
        private string GetPrivilegeText(string priv)
        {
            if (priv == null)
                return null;

            // Codes are compared after trimming and upper-casing, so " g" counts as grant. Any
            // unrecognised or empty code gives the "no" text, and only a null input gives null.
            if (priv.Trim().ToUpper().Equals("Y"))
                return CNLS.loadString("PRIVILEGE_YES");

            if (priv.Trim().ToUpper().Equals("G"))
                return CNLS.loadString("PRIVILEGE_GRANT");

            return CNLS.loadString("PRIVILEGE_NO");
        }

        /// <summary>
        /// Get available list of privileges for the currently selected object
        /// from the privilege provider of the connection.
        /// </summary>
        /// <returns>list of privileges, or null when no connection is available</returns>
        public override ArrayList GetRoleList()
        {
            // Each null check returns null instead of throwing. Callers must handle null when
            // there is no connection or feature list.
            DataConn conn = (DataConn)this.Parent;
            if (conn == null)
                return null;

            if (conn.VsConnInst == null)
                return null;

            if (conn.VsConnInst.ListOfFeatures == null)
                return null;

            // The feature list is checked, but the privilege provider itself is not, so a null
            // provider still fails here.
            return ((VSDbProviderObjectBase)conn.VsConnInst.PrivilegeViewObjectProvider).GetPrivileges();
        }

        #endregion

        #region common interfaces
        public override int Create(string script)
        {
            return 0;
        }

        public override int Alter(IServerCore original, string script)
        {
            return 0;
        }

        public override int Drop(string script)
        {
            return 0;
        }

        #endregion

        #region IXmlSchemaComponent Interface Implementation
        public override UIPropertyClass GetUIParamProperties()
        {
            // Parameter properties are taken from the XmlSchemaFolderProvider, not from the views
            // provider.
            return ((VSDbProviderObjectBase)((DataConn)this.Parent).VsConnInst.XmlSchemaFolderProvider).UIParamPropertiesInst;
        }

        public override UIPropertyClass GetUIProperties()
        {
            return ((VSDbProviderObjectBase)((DataConn)Parent).VsConnInst.XmlSchemaFolderProvider).UIPropertiesInst;
        }

        /// <summary>
        /// The parameter property instance is created on the XmlSchemaFolderProvider and then
        /// returned from it. The two calls must stay in this order.
        /// </summary>
        public override UIPropertyClass CreateUIParamPropertyInst()
        {
            ((VSDbProviderObjectBase)((DataConn)Parent).VsConnInst.XmlSchemaFolderProvider).CreateUIParamPropertyInst();
            return ((VSDbProviderObjectBase)((DataConn)Parent).VsConnInst.XmlSchemaFolderProvider).UIParamPropertiesInst;
        }

        /// <summary>
        /// The XmlSchemaFolderProvider is initialised with this object before its parameter
        /// properties are returned.
        /// </summary>
        public override UIPropertyClass InitializeUIParamProperties()
        {
            ((VSDbProviderObjectBase)((DataConn)Parent).VsConnInst.XmlSchemaFolderProvider).InitializeUIParamPropertyInst(this);
            return ((VSDbProviderObjectBase)((DataConn)Parent).VsConnInst.XmlSchemaFolderProvider).UIParamPropertiesInst;
        }

        public DataTable ExecuteView(string qualifiedViewName, string sql)
        {
            // Execution goes through the parent connection's provider. This throws if the view has
            // no DataConn parent.
            return ((DataConn)this.Parent).VsConnInst.XmlSchemaFolderProvider.ExecuteView(qualifiedViewName, sql);
        }

        public void UpdateView(string qualifiedViewName, string sql, DataSet data)
        {
            ((DataConn)this.Parent).VsConnInst.XmlSchemaFolderProvider.UpdateView(qualifiedViewName, sql, data);
        }
        
        #endregion

    }
}
