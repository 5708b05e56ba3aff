/*
 * Holds a database view as a model object built from an XML description. Both constructors and
 * SetXml go through InternalDeserializeAndSetXml, which reads the name, schema and source text,
 * then the optional remarks and a PRIVILEGEVIEWS block. SetObjectName turns that block into
 * Privilege entries whose values are localized yes, grant or no strings. CreateLike mode adds a
 * number from a static counter that all instances share, to give the copied name a new suffix. The
 * UI-property, execute and update members hand off to the ViewsFolderProvider of the parent
 * DataConn's connection instance, so Parent must be set to a DataConn first.
 */
namespace IBM.Data.Tools.BravoZa
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using IBM.Data.Tools.Property;
    using System.Runtime.InteropServices;
    using IBM.Data.Tools.Utilities.Common;
    using System.Xml;
    using System.Xml.Serialization;
    /// <summary>
    /// Model Object
    /// </summary>
    [Guid("7AD9B9CF-8657-4c04-A7F4-4B6F3F748226")]
    public class ViewObject2 : Table, IXmlSchema
    {
        /// <summary>
        /// Static, so every instance shares it and it is never reset: the first MakeNameUnique call
        /// anywhere gets 1, the next gets 2, even for a different view.
        /// </summary>
        public static int NameCounter = 1;

        /// <summary>
        /// Backing field for XmlSource; its value is passed through CleanupSpecialChars both when
        /// it is stored and when it is read.
        /// </summary>
        string _XmlSource;
        public ViewObject2()
        {
        }
        public override bool IsSameObject(Core migrationSource)
        {
            return true;
        }

        /// <summary>
        /// A null, empty or all-whitespace xml returns early and leaves the object with default
        /// property values; the exit trace is then not written.
        /// </summary>
        public ViewObject2(string xml, Core.DesignerOpenMode DesignerMode)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceInfo);

            if (xml == null || xml.Trim().Length == 0) return;

            InternalDeserializeAndSetXml(xml, DesignerMode);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceInfo);
        }
        /// <summary>
        /// Always parses in Edit mode, so a name loaded this way never gets the unique suffix.
        /// </summary>
        public override void SetXml(string XmlStr)
        {
            InternalDeserializeAndSetXml(XmlStr, Core.DesignerOpenMode.Edit);
        }
        /// <summary>
        /// LoadXml throws on malformed XML. OBJNAME, OBJSCHEMA and TEXT are read outside any try,
        /// so if one is missing, SelectSingleNode returns null and the InnerXml access throws to
        /// the caller. REMARKS and PRIVILEGEVIEWS are optional, and errors while reading them are
        /// only traced.
        /// </summary>
        private void InternalDeserializeAndSetXml(string XmlStr, Core.DesignerOpenMode DesignerMode)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceInfo);
            VsaiDB2Trace.FncEntry(438);

            XmlDocument xml = new XmlDocument();

            // Change the string that you want to load
            string strToLoad = XmlStr;

            // Load the string using the xml Documents' LoadXml method
            xml.LoadXml(strToLoad); 

            // grab the root node firstly
            xml.SelectSingleNode("XmlSchema");

            // Name and schema pass through FormatModelIdentifier before they are stored, and
            // MakeNameUnique later depends on that stored form.
            Name = SQLIdentifierFormatter.FormatModelIdentifier(xml.SelectSingleNode("XmlSchema/OBJNAME").InnerXml);
            SchemaName = SQLIdentifierFormatter.FormatModelIdentifier( xml.SelectSingleNode("XmlSchema/OBJSCHEMA").InnerXml);
            
            // Make sure we always reset the comments before reading
            Comment = "";

            // Assigning through the property, not the field, so the setter cleans the view text.
            XmlSource = xml.SelectSingleNode("XmlSchema/TEXT").InnerXml; 
            // Must run after Name is set above, because the suffix is added to the name read from
            // the XML.
            if (DesignerMode == Core.DesignerOpenMode.CreateLike)
            {
                MakeNameUnique();
            }
            try
            {
                // If REMARKS is absent, Comment keeps the empty string set just above, so old
                // remarks never carry over.
                if (xml.SelectSingleNode("XmlSchema/REMARKS") != null)
                {
                    Comment = xml.SelectSingleNode("XmlSchema/REMARKS").InnerXml;
                }
            }
            catch (Exception r)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceError, "Error in setting xml for view:" + r.Message);
                VsaiDB2Trace.FncData(438, 1, r.StackTrace);
            }
            try
            {
                XmlNode node = xml.SelectSingleNode("XmlSchema/PRIVILEGEVIEWS");
                if (node != null)
                {
                    // Passes OuterXml so the PRIVILEGEVIEWS element itself stays the root, which
                    // SetObjectName's "PRIVILEGEVIEWS/PRIVILEGEVIEW" path needs.
                    SetObjectName(node.OuterXml);
                }
            }
            catch (Exception te)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceError, "Error in setting xml for view:" + te.Message);
                VsaiDB2Trace.FncData(438, 2, te.StackTrace);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceInfo);
        }

        public void MakeNameUnique()
        {
            // Unescapes the formatted name, appends the counter, then formats again; for example,
            // with a name "V" and counter 3, the new name is built from "V3" and the counter
            // becomes 4.
            Name = SQLIdentifierFormatter.FormatModelIdentifier(IBM.Data.Tools.db2vcmui.nongui.utilities.TextUtilities.Unescape(Name) + ViewObject2.NameCounter++);
        }

        public ViewObject2(string xml)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceInfo);

            if (xml == null || xml.Trim().Length == 0) return;

            InternalDeserializeAndSetXml(xml, Core.DesignerOpenMode.Edit);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceInfo);
        }

        /// <summary>
        /// Rebuilds ListOfPrivileges from PRIVILEGEVIEWS XML, one Privilege per PRIVILEGEVIEW
        /// element. A null or blank string leaves the current list as it is. Any exception is
        /// traced and swallowed, so entries added before the failure stay in the list.
        /// </summary>
        public override void SetObjectName(string strFromParse)
        {
            IEnumerator myEnum = default(IEnumerator);
            XmlNode aNode = default(XmlNode), PrivilegeViewNode = default(XmlNode);
            XmlNodeList rootNode = default(XmlNodeList);
            Privilege aPrivilege = default(Privilege);
            SortedList ViewSortedList = default(SortedList);
            String AuthID_TYPE = "";

            try
            {
                if (strFromParse != null && strFromParse.Trim().Length != 0)
                {
                    if (ListOfPrivileges != null && ListOfPrivileges.Count > 0)
                    {
                        ListOfPrivileges.Clear();
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(strFromParse);

                    rootNode = doc.SelectNodes("PRIVILEGEVIEWS/PRIVILEGEVIEW");
                    myEnum = rootNode.GetEnumerator();
                    aNode = null;
                    while (myEnum.MoveNext())
                    {
                        PrivilegeViewNode = myEnum.Current as XmlNode;
                        if (PrivilegeViewNode == null)
                        {
                            continue;
                        }
                        aPrivilege = new Privilege();
                        // Each grantee gets its own SortedList. Keys are added in mixed case while
                        // the XML elements are looked up in upper case, and an element that is
                        // absent leaves its key out of the list.
                        ViewSortedList = new System.Collections.SortedList();
                        AuthID_TYPE = "";
                        aNode = null;

                        aNode = PrivilegeViewNode.SelectSingleNode("GRANTEE");
                        if (aNode != null)
                        {
                            aPrivilege.AuthName = SQLIdentifierFormatter.FormatModelIdentifier(aNode.InnerXml);
                        }
                        aNode = null;
                        // "Select".ToUpper() gives "SELECT", the element name actually queried;
                        // the same holds for the four lookups that follow.
                        aNode = PrivilegeViewNode.SelectSingleNode("Select".ToUpper());
                        if (aNode != null)
                        {
                            // The server flag is stored as a localized display string, not as the
                            // raw "Y"/"G" value.
                            ViewSortedList.Add("Select", ConvertFromServerValue(aNode.InnerXml));
                        }
                        aNode = null;
                        aNode = PrivilegeViewNode.SelectSingleNode("Insert".ToUpper());
                        if (aNode != null)
                        {
                            ViewSortedList.Add("Insert", ConvertFromServerValue(aNode.InnerXml));
                        }
                        aNode = null;
                        aNode = PrivilegeViewNode.SelectSingleNode("Update".ToUpper());
                        if (aNode != null)
                        {
                            ViewSortedList.Add("Update", ConvertFromServerValue(aNode.InnerXml));
                        }
                        aNode = null;
                        aNode = PrivilegeViewNode.SelectSingleNode("Delete".ToUpper());
                        if (aNode != null)
                        {
                            ViewSortedList.Add("Delete", ConvertFromServerValue(aNode.InnerXml));
                        }
                        aNode = null;
                        aNode = PrivilegeViewNode.SelectSingleNode("Control".ToUpper());
                        if (aNode != null)
                        {
                            ViewSortedList.Add("Control", ConvertFromServerValue(aNode.InnerXml));
                        }

                        aPrivilege.Privileges = ViewSortedList;

                        aNode = null;
                        aNode = PrivilegeViewNode.SelectSingleNode("GRANTEETYPE");
                        if (aNode != null)
                        {
                            AuthID_TYPE = aNode.InnerXml;
                        }
                        // The test trims and ignores case: " u " or a missing or blank GRANTEETYPE
                        // counts as a user, and any other value, such as "G" or "R", counts as not
                        // a user.
                        if (AuthID_TYPE.Trim().ToUpper().Equals("U") || AuthID_TYPE.Trim().ToUpper().Equals(""))  //user
                        {
                            aPrivilege.IsUser = true;
                        }
                        else //group, role
                        {
                            aPrivilege.IsUser = false;
                        }
                        // Entries loaded from the server start as not deleted with action NONE, so
                        // they count as unchanged until edited.
                        aPrivilege.IsDeleted = false;
                        aPrivilege.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();
                        this.ListOfPrivileges.Add(aPrivilege);

                    }


                }

            }
            catch (Exception e)
            {
                IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceError, "Error in setting xml for Privileges");
                IBM.Data.Tools.Utilities.Common.VSTrace.WriteLineIf(IBM.Data.Tools.Utilities.Common.VSTrace.GetTraceSwitch(VSComponent.VSDBDB2Core).TraceError, e.Message);
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(437, 1, e.StackTrace);
            }
        }
        /// <summary>
        /// Maps a server privilege flag to a resource string after trimming and ignoring case: "Y"
        /// gives PRIVILEGE_YES, "G" gives PRIVILEGE_GRANT, and anything else, including an empty
        /// string, gives PRIVILEGE_NO. Only null gives null.
        /// </summary>
        private String ConvertFromServerValue(String aStr)
        {
            if (aStr != null)
            {
                if (aStr.Trim().ToUpper().Equals("Y"))
                {
                    return CNLS.loadString("PRIVILEGE_YES");
                }
                else if (aStr.Trim().ToUpper().Equals("G"))
                {
                    return CNLS.loadString("PRIVILEGE_GRANT");
                }
                else
                    return CNLS.loadString("PRIVILEGE_NO");
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Returns null when there is no parent, no connection instance or no feature list. The
        /// cast throws if Parent is set but is not a DataConn.
        /// </summary>
        public override System.Collections.ArrayList GetRoleList()
        {
            DataConn parentObj = (DataConn)this.Parent;
            
            if (parentObj != null && parentObj.VsConnInst != null && parentObj.VsConnInst.ListOfFeatures != null)
            {
                return parentObj.VsConnInst.PrivilegeViewObjectProvider.GetPrivileges();
            }
            return null;
        }
        [XmlIgnore]
        public string XmlSource
		{
			get 
			{
				// Cleaning on every read means a value put straight into the field is still
				// cleaned before it is returned.
				UIUtilities.CleanupSpecialChars(ref _XmlSource);
				return _XmlSource; 
			}
			set 
			{
				_XmlSource = value;
				UIUtilities.CleanupSpecialChars(ref _XmlSource);
			}
		}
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
        /// <summary>
        /// Here and in the methods below, Parent is cast to DataConn without a check, so a missing
        /// or different parent throws; the returned property object is held by the provider, not by
        /// this view.
        /// </summary>
        public override UIPropertyClass GetUIParamProperties()
        {
            return ((DataConn)this.Parent).VsConnInst.ViewsFolderProvider.UIParamPropertiesInst;
        }
        public override UIPropertyClass GetUIProperties()
        {
            return ((DataConn)this.Parent).VsConnInst.ViewsFolderProvider.UIPropertiesInst;
        }
        /// <summary>
        /// The provider must create the instance first; only then does its UIParamPropertiesInst
        /// refer to the new object that is returned.
        /// </summary>
        public override UIPropertyClass CreateUIParamPropertyInst()
        {
            ((DataConn)this.Parent).VsConnInst.ViewsFolderProvider.CreateUIParamPropertyInst();
            return ((DataConn)this.Parent).VsConnInst.ViewsFolderProvider.UIParamPropertiesInst;
        }
        /// <summary>
        /// Passes this view so the provider can fill the parameter properties from it before
        /// returning the provider-held instance.
        /// </summary>
        public override UIPropertyClass InitializeUIParamProperties()
        {
            ((DataConn)this.Parent).VsConnInst.ViewsFolderProvider.InitializeUIParamPropertyInst(this);
            return ((DataConn)this.Parent).VsConnInst.ViewsFolderProvider.UIParamPropertiesInst;
        }
        /// <summary>
        /// Runs the given SQL through the provider for the qualified view name and returns the
        /// result as a DataTable.
        /// </summary>
        public DataTable ExecuteView(string qualifiedViewName, string executeSQLStmt)
        {
            return ((DataConn)this.Parent).VsConnInst.ViewsFolderProvider.ExecuteView(qualifiedViewName, executeSQLStmt);
        }
        /// <summary>
        /// Passes the DataSet of additions to the provider along with the view name and statement.
        /// </summary>
        public void UpdateView(string qualifiedViewName, string sqlStmt, DataSet adds)
        {
            ((DataConn)this.Parent).VsConnInst.ViewsFolderProvider.UpdateView(qualifiedViewName, sqlStmt, adds);
        }
    }
}
