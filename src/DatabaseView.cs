/*
 * Models a database view for a designer. It loads the view's name, schema, SQL text, check option,
 * comment, triggers and privileges from an XML description, and compares itself with another
 * instance to detect changes. It also hands create, alter, drop, execution and property-panel
 * requests to the view provider reached through the parent DataConn. LoadFromXml is the central
 * loader: both XML constructors and SetXml route through it. It reads the data-modification
 * feature flag that SetObjectName later uses to choose how privileges are parsed. Provider-facing
 * methods cast Parent to DataConn and dereference its connection instance, so they need the view
 * attached to a connected DataConn.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Property;
using System.Windows.Forms;
using System.Data;

namespace IBM.Data.Tools.BravoZa
{
    /// <summary>
    /// View object that extends Table with view-only state: SQL text, check option and a
    /// view-specific privilege layout.
    /// </summary>
    [Guid("5FCAAF4B-5D47-4c45-AE3B-A6ADA0312DD2")]
    public class DatabaseView : Table, IView
    {
        /// <summary>
        /// Static counter shared by every DatabaseView. AppendNameCounter appends it to the name
        /// and then increments it. Two CreateLike loads of a view named V in a row give V1 and then
        /// V2.
        /// </summary>
        public static int NameCounter = 1;

        #region Private Members

        /// <summary>
        /// Set by LoadFromXml from the connection's feature list. SetObjectName reads it to choose
        /// between one SELECT code string and separate per-privilege elements. It stays false when
        /// no connection is available.
        /// </summary>
        private bool isDataModificationSupported = false;

        /// <summary>
        /// Backing text for SQL. The property cleans special characters in it on every set and
        /// every get.
        /// </summary>
        private string sqlText;

        /// <summary>
        /// Holds "None", "Cascaded" or "Local" when set by LoadFromXml. It defaults to "None" for a
        /// view that was never loaded.
        /// </summary>
        private string checkOptionValue = "None";
        #endregion

        //Methods
        #region Public Methods

        //isDirty() method override
        public override bool IsSameObject(Core other)
        {
            // Returns true once any difference from other is found, checked in this order: base
            // result, check option, normalized SQL body, triggers, then privileges. It returns
            // false for a null other or when no connection is available for the privilege check. A
            // VSCreateDDLException counts as a change, and any other exception counts as no
            // change.
            DatabaseView local_view = null;
            DataConn local_dataConn = null;
            string local_str = null;

            bool result = false;
            try
            {
                // A true base result ends the check, so the view-specific comparisons only run
                // when the base finds nothing.
                if (base.IsSameObject(other))
                    return true;

                if (other == null)
                    return false;

                local_view = other as DatabaseView;

                // Plain string comparison, so "Local" and "local" would count as different.
                if (Checkoption != local_view.Checkoption
                    )
                    return true;

                //compare the sql's without the CREATE VIEW <viewname> part and the check option
                if (NormalizeSql(SQL).Trim() != NormalizeSql(local_view.SQL).Trim())
                    return true;

                // HasTriggerChanges runs before the null checks below, so it may receive a null
                // connection.
                local_dataConn = (DataConn)Parent;
                if (HasTriggerChanges(other, local_dataConn))
                    return true;

                // Without a connection the provider cannot build privilege statements, so the view
                // is reported unchanged at this point.
                if (local_dataConn == null)
                    return false;
                if (local_dataConn.VsConnInst == null)
                    return false;
                // The provider builds the GRANT/REVOKE text needed to turn other's privileges into
                // this view's. Any non-blank text means the privileges differ; null is treated as
                // no change.
                local_str = local_dataConn.VsConnInst.PrivilegeViewObjectProvider.GetGrantRevokeStatement(local_view.ListOfPrivileges, ListOfPrivileges, local_view);
                if (local_str == null)
                    return false;

                if (local_str.Trim().Length > 0)
                    return true;

                return false;
            }
            catch (VSCreateDDLException e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(432, 1, e.StackTrace);
                // A failure while building DDL is treated as a change, so the caller still sees
                // the view as modified.
                result = true;
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceError, "Error in isDirtyMethod:" + ex.Message);
                VsaiDB2Trace.FncData(432, 2, ex.StackTrace);
                // Any other failure is reported as no change.
                result = false;
            }
            return result;
        }

        //isDirty(
        public bool IsDirtyCheck(Core other, bool[] flags)
        {
            // Works like IsSameObject, except that flags[0] enables the trigger comparison and
            // flags[1] enables the privilege comparison. Check option and SQL body are always
            // compared. The array needs at least two elements once the SQL comparison is passed. A
            // shorter array throws inside the try block, and the method then returns false.
            DatabaseView local_view = null;
            DataConn local_dataConn = null;
            string local_str = null;

            bool result = false;
            try
            {
                if (base.IsSameObject(other))
                    return true;

                if (other == null)
                    return false;

                local_view = other as DatabaseView;

                if (Checkoption != local_view.Checkoption)
                    return true;

                if (NormalizeSql(SQL).Trim() != NormalizeSql(local_view.SQL).Trim())
                    return true;

                local_dataConn = (DataConn)Parent;

                // With flags {false, true}, triggers are skipped but privileges are still compared
                // through the provider.
                if (flags[0] && this.HasTriggerChanges(other, local_dataConn)) return true;

                if (local_dataConn == null)
                    return false;
                if (local_dataConn.VsConnInst == null)
                    return false;

                // When flags[1] is false, the method ends with false, even if privileges differ.
                if (flags[1])
                {
                    local_str = local_dataConn.VsConnInst.PrivilegeViewObjectProvider.
                        GetGrantRevokeStatement(local_view.ListOfPrivileges, ListOfPrivileges, local_view);
                    if (local_str == null)
                        return false;

                    if (local_str.Trim().Length > 0)
                        return true;
                }

                return false;
            }
            catch (VSCreateDDLException e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(431, 1, e.StackTrace);
                result = true;
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceError, "Error in isDirtyMethod:" + ex.Message);
                VsaiDB2Trace.FncData(431, 2, ex.StackTrace);
                result = false;
            }
            return result;
        }
#endregion

        #region Public Methods

        //Constructor
        public DatabaseView()
        {
        }

        /// <summary>
        /// Null or blank XML leaves every field at its default. Otherwise the mode is passed on, so
        /// CreateLike adds a name suffix.
        /// </summary>
        public DatabaseView(string xml, Core.DesignerOpenMode mode)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceInfo);

			if (xml == null || xml.Trim().Length == 0)
				return;
			else
			    LoadFromXml(xml, mode);

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceInfo);
        }

        /// <summary>
        /// Null is ignored. Loading always uses Edit mode, so no counter suffix is added to the
        /// name.
        /// </summary>
        public override void SetXml(string xml)
        {
            if (xml != null)
                LoadFromXml(xml, Core.DesignerOpenMode.Edit);
        }
        //
		private string NormalizeSql(string statement)
		{
			// Strips the CREATE VIEW header, the view name and any check option clause, leaving
			// the query body. Example with SchemaName S and Name V, when the qualified-name
			// pattern matches S.V: "CREATE VIEW S.V AS SELECT * FROM T WITH LOCAL CHECK OPTION"
			// becomes "  AS SELECT * FROM T ", which callers then trim. Null or blank input gives
			// an empty string.
			string pattern = "";
			string SQL = "";
			if (statement == null)
				return SQL;

			if (statement.Trim().Length <= 0)
				return SQL;

			SQL = statement;
			// Text without CREATE VIEW is returned unchanged, including any check option clause it
			// holds.
			if (statement.ToUpper().IndexOf("CREATE VIEW") == -1)
				return SQL;

			pattern = "(?<=create\\s+view\\s+)" + IBM.Data.Tools.db2vcmui.nongui.utilities.TextUtilities.QualifiedNamePattern(this.SchemaName, Name, null);

			// If the pattern built from schema and name matches after CREATE VIEW, it is removed;
			// otherwise only the bare view name there is removed, so SQL written without the
			// schema qualifier still compares equal. The same name elsewhere in the text stays.
			if (System.Text.RegularExpressions.Regex.Match(SQL, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Length > 0)
				SQL = System.Text.RegularExpressions.Regex.Replace(SQL, pattern, "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			else
				SQL = System.Text.RegularExpressions.Regex.Replace(SQL, "(?<=create\\s+view\\s+)" + IBM.Data.Tools.db2vcmui.nongui.utilities.TextUtilities.QualifiedNamePattern(null, Name, null), "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// This literal matches the two words with exactly one space between them. The
			// lookbehind patterns above accept any whitespace. Every occurrence is removed,
			// case-insensitively.
			SQL = System.Text.RegularExpressions.Regex.Replace(SQL, "create view", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			// The check option is compared separately through Checkoption, so all three clause
			// forms are dropped from the text before comparison.
			SQL = System.Text.RegularExpressions.Regex.Replace(SQL, "WITH CASCADED CHECK OPTION", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			SQL = System.Text.RegularExpressions.Regex.Replace(SQL, "WITH LOCAL CHECK OPTION", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			SQL = System.Text.RegularExpressions.Regex.Replace(SQL, "WITH CHECK OPTION", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			return SQL;
		}

        /// <summary>
        /// Expects a root VIEW element. TABNAME, TABSCHEMA, TEXT and REMARKS are tried in upper
        /// case first, then lower case. VIEWCHECK, TRIGGERS and PRIVILEGEVIEWS are read only in
        /// upper case. Malformed XML makes LoadXml throw outside any try block, so the exception
        /// reaches the caller. Missing elements leave the matching properties unchanged.
        /// </summary>
        public void LoadFromXml(string xml, Core.DesignerOpenMode mode)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceInfo);

            if (xml == null)
                return;

            if (xml.Trim().Length == 0)
                return;

            DataConn dataConn;

            #region Calculate instance of DB2Features class and the objects supported
            // The feature flag must be read before the privileges section, because SetObjectName
            // branches on it. Without a connection the flag keeps its previous value.
            dataConn = (DataConn)Parent;

            //Check if the data of the view can be modified
            if (dataConn != null && dataConn.VsConnInst != null)
                isDataModificationSupported = dataConn.VsConnInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.SQLViewDataModification);
            #endregion

            XmlDocument local_document = new XmlDocument();
            string local_xml = xml;
            local_document.LoadXml(local_xml);

            XmlNode local_node = local_document.SelectSingleNode("VIEW/TABNAME");
            if (local_node == null)
                local_node = local_document.SelectSingleNode("VIEW/tabname");

            if (local_node != null)
            {
                // InnerXml returns markup, so entity escapes such as &amp; stay in the text as
                // written rather than being decoded.
                Name = SQLIdentifierFormatter.FormatModelIdentifier(local_node.InnerXml);
            }

            local_node = local_document.SelectSingleNode("VIEW/TABSCHEMA");
            if (local_node == null)
                local_node = local_document.SelectSingleNode("VIEW/tabschema");

            if (local_node != null)
            {
                SchemaName = SQLIdentifierFormatter.FormatModelIdentifier(local_node.InnerXml);
            }

            local_node = local_document.SelectSingleNode("VIEW/TEXT");
            if (local_node == null)
                local_node = local_document.SelectSingleNode("VIEW/text");

            if (local_node != null)
            {
                // Because InnerXml is used, SQL containing < or & arrives in its escaped form. The
                // SQL setter then cleans special characters.
                SQL = local_node.InnerXml;
            }

            #region ViewCheck
            local_node = local_document.SelectSingleNode("VIEW/VIEWCHECK");
            if (local_node != null)
            {
                // N maps to None, C to Cascaded, and L or Y to Local. Any other code leaves
                // Checkoption as it was. A missing VIEWCHECK element sets Local.
                switch (local_node.InnerXml.ToUpper())
                {
                    case "N":
                        Checkoption = "None";
                        break;
                    case "C":
                        Checkoption = "Cascaded";
                        break;
                    case "L":
                    case "Y":
                        Checkoption = "Local";
                        break;
                }
            }
            else
                Checkoption = "Local";
            #endregion

            // The suffix is added after TABNAME has been read, so it goes onto the loaded name.
            if (mode == Core.DesignerOpenMode.CreateLike)
                AppendNameCounter();

            #region Comments

            // Cleared first, so reloading XML without REMARKS does not keep an earlier comment.
            Comment = "";
            try
            {
                local_node = local_document.SelectSingleNode("VIEW/REMARKS");
                if (local_node == null)
                    local_node = local_document.SelectSingleNode("VIEW/remarks");
                if (local_node != null)
                {
                    Comment = local_node.InnerXml;
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceError, "Error in setting xml for view:" + e.Message);
                VsaiDB2Trace.FncData(430, 1, "Error in setting xml for view:" + e.Message);
                VsaiDB2Trace.FncData(430, 2, e.StackTrace);
            }

            #endregion

            #region ROUTINESFOLDER
            // Triggers, comments and privileges each have their own try block. A failure is
            // logged, and the later sections still load.
            try
            {
                XmlNode routinenode = local_document.SelectSingleNode("VIEW/TRIGGERS");

                string local_node1 = "";

                // if we have a non-null xml node then fill the triggers folder
                if (routinenode != null)
                {
                    // The whole TRIGGERS element, including its own tag, is passed to the base
                    // loader together with the open mode.
                    local_node1 = routinenode.OuterXml;

                    //get the dataconn instance 
                    dataConn = (DataConn)Parent;
                    base.LoadTriggers(local_node1, dataConn, mode);
                }

            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceError, "Error in setting xml for view:" + e.Message);
                VsaiDB2Trace.FncData(430, 3, e.StackTrace);
            }
            #endregion

            #region privileges

            try
            {
                local_node = local_document.SelectSingleNode("VIEW/PRIVILEGEVIEWS");
                if (local_node != null)
                {
                    // OuterXml keeps the PRIVILEGEVIEWS root, which the selector in SetObjectName
                    // expects.
                    string privileges = local_node.OuterXml;
                    this.SetObjectName(privileges);
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceError, "Error in setting xml for view:" + e.Message);
                VsaiDB2Trace.FncData(430, 4, e.StackTrace);
            }
            #endregion

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceInfo);
        }//set xml

        /// <summary>
        /// Unescapes the name, appends the shared counter, increments it, and formats the result
        /// again as an identifier. Example: Name V with NameCounter 3 becomes V3, and the counter
        /// becomes 4.
        /// </summary>
        public void AppendNameCounter()
        {
            Name = SQLIdentifierFormatter.FormatModelIdentifier(IBM.Data.Tools.db2vcmui.nongui.utilities.TextUtilities.Unescape(Name) + (NameCounter ++));
        }

        /// <summary>
        /// Same as the mode constructor, but always in Edit mode, so no name suffix is added.
        /// </summary>
        public DatabaseView(string xml)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceInfo);

			if (xml == null || xml.Trim().Length == 0)
				return;
			else
			    LoadFromXml(xml, Core.DesignerOpenMode.Edit);

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTDATACONNECTION).TraceInfo);
        }//set xml
        #endregion

        #region Functions to set Privileges

        /// <summary>
        /// This will parse the xml and set the propery privileges property
        /// </summary>
        /// <param name="privilegesXml">XML document with xml for objects</param>
        public override void SetObjectName(string privilegesXml)
        {
            // Rebuilds ListOfPrivileges with one entry per PRIVILEGEVIEW element. The grantee and
            // its privilege map are read, the grantee type sets IsUser, and ActionFlag is set to
            // NONE. A user entry whose name equals SchemaName is left out. Any exception is
            // logged, and entries added before it stay in the list.
            try
            {
                if (privilegesXml == null || privilegesXml.Trim().Length == 0)
                    return;

                // This check is to make sure that we donot append the privileges
                //every time we execute isDirty methods. The list is rebuilt from the xml

                if (ListOfPrivileges != null && ListOfPrivileges.Count != 0)
                    ListOfPrivileges.Clear();

                XmlDocument local_document = new XmlDocument();
                string local_xml = privilegesXml;
                local_document.LoadXml(local_xml);
                // Elements are selected relative to a PRIVILEGEVIEWS root. Text with a different
                // root yields no entries.
                XmlNodeList privilegelist = local_document.SelectNodes("PRIVILEGEVIEWS/PRIVILEGEVIEW");

                IEnumerator enumerator = privilegelist.GetEnumerator();
                XmlNode ownernode = null;
                while (enumerator.MoveNext())
                {
                    XmlNode privilegenode = enumerator.Current as XmlNode;
                    if (privilegenode == null)
                        continue;

                    Privilege lpriv = new Privilege();
                    SortedList localsortedlist = new SortedList();
                    string granteetype = "";

                    ownernode = privilegenode.SelectSingleNode("GRANTEE");
                    if (ownernode != null)
                    {
                        string authoriname = ownernode.InnerXml;

                        // Only the exact upper-case word PUBLIC, after trimming, is kept verbatim.
                        // Other names, including "public", go through identifier formatting.
                        if (authoriname.Trim().Equals("PUBLIC"))
                            lpriv.AuthName = authoriname;
                        else
                            lpriv.AuthName = SQLIdentifierFormatter.FormatModelIdentifier(authoriname);
                    }

                    //Add additional columns to the grid dynamically
                    if (isDataModificationSupported)
                    {
                        // In this mode the SELECT element carries one letter code for every
                        // privilege, which SetPrivilege expands into four entries.
                        ownernode = privilegenode.SelectSingleNode(("Select").ToUpper());
                        SetPrivilege(ownernode.InnerXml, ref localsortedlist);
                    }
                    else
                    {
                        // Each element is optional here. A missing element leaves no key in the
                        // map, and Control appears only in this branch.
                        ownernode = privilegenode.SelectSingleNode(("Select").ToUpper());
                        if (ownernode != null) localsortedlist.Add("Select", MapPrivileges(ownernode.InnerXml));

                        ownernode = privilegenode.SelectSingleNode(("Insert").ToUpper());
                        if (ownernode != null) localsortedlist.Add("Insert", MapPrivileges(ownernode.InnerXml));

                        ownernode = privilegenode.SelectSingleNode(("Update").ToUpper());
                        if (ownernode != null) localsortedlist.Add("Update", MapPrivileges(ownernode.InnerXml));

                        ownernode = privilegenode.SelectSingleNode(("Delete").ToUpper());
                        if (ownernode != null) localsortedlist.Add("Delete", MapPrivileges(ownernode.InnerXml));

                        ownernode = privilegenode.SelectSingleNode(("Control").ToUpper());
                        if (ownernode != null) localsortedlist.Add("Control", MapPrivileges(ownernode.InnerXml));
                    }

                    lpriv.Privileges = localsortedlist;

                    ownernode = privilegenode.SelectSingleNode("GRANTEETYPE");
                    if (ownernode != null)
                    {
                        granteetype = ownernode.InnerXml;
                    }

                    // Example: GRANTEETYPE "G" gives a non-user entry. A missing element or "u"
                    // gives a user.
                    if (granteetype.Trim().ToUpper().Equals("U") || granteetype.Trim().ToUpper().Equals(""))
                        lpriv.IsUser = true;
                    else
                        lpriv.IsUser = false;

                    //set the action flag to none...
                    lpriv.IsDeleted = false;
                    // NONE marks the entry as loaded from the server and not pending any grant or
                    // revoke.
                    lpriv.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();

                    //the schema owner is not added to the grid
                    if (lpriv.IsUser && lpriv.AuthName.Equals(SchemaName))
                        continue;

                    //Add the row to the grid
                    ListOfPrivileges.Add(lpriv);
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTUDF).TraceError, "Error in setting xml for Privileges");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTUDF).TraceError, e.Message);
                VsaiDB2Trace.FncData(428, 1, e.StackTrace);
            }
            return;
        }

        ///<summary>
        ///<param name="Return the map for privileges">map the privileges to yes/no/grant</param>
        ///</summary>
        private string MapPrivileges(string p_priv)
        {
            // Trims and upper-cases the code: Y gives the localized yes text, G the grant text,
            // and anything else, including an empty string, the no text. Null input returns null,
            // and the caller stores that as the value.
            if (p_priv == null)
                return null;

            switch (p_priv.Trim().ToUpper())
            {
                case "Y":
                    return CNLS.loadString("PRIVILEGE_YES");
                case "G":
                    return CNLS.loadString("PRIVILEGE_GRANT");
                default:
                    return CNLS.loadString("PRIVILEGE_NO");
            }
        }

        #region Set Privileges
        /// <summary>
        /// Set privileges when Parsing privileges from model builder
        /// </summary>
        /// <param name="priv"></param>
        /// <param name="localList"></param>
        private void SetPrivilege(string priv, ref SortedList localList)
        {
            // For each of Select, Insert, Update and Delete, a lower-case letter gives yes and an
            // upper-case letter gives grant; neither gives no. Lower case is checked first, so
            // "sS" gives yes. Example: "sIu" gives Select yes, Insert grant, Update yes, Delete
            // no.
            if (priv == null) return;

            if (priv.Contains("s")) localList.Add("Select", CNLS.loadString("PRIVILEGE_YES"));
            else if (priv.Contains("S")) localList.Add("Select", CNLS.loadString("PRIVILEGE_GRANT"));
            else localList.Add("Select", CNLS.loadString("PRIVILEGE_NO"));

            if (priv.Contains("i")) localList.Add("Insert", CNLS.loadString("PRIVILEGE_YES"));
            else if (priv.Contains("I")) localList.Add("Insert", CNLS.loadString("PRIVILEGE_GRANT"));
            else localList.Add("Insert", CNLS.loadString("PRIVILEGE_NO"));

            if (priv.Contains("u")) localList.Add("Update", CNLS.loadString("PRIVILEGE_YES"));
            else if (priv.Contains("U")) localList.Add("Update", CNLS.loadString("PRIVILEGE_GRANT"));
            else localList.Add("Update", CNLS.loadString("PRIVILEGE_NO"));

            if (priv.Contains("d")) localList.Add("Delete", CNLS.loadString("PRIVILEGE_YES"));
            else if (priv.Contains("D")) localList.Add("Delete", CNLS.loadString("PRIVILEGE_GRANT"));
            else localList.Add("Delete", CNLS.loadString("PRIVILEGE_NO"));
        }
#endregion
        #endregion

        #region For the DROPDOWNCOMBO (PRIVIILEGES FOR VIEW)

        /// <summary>
        /// Returns the provider's privilege list only when Parent is a DataConn with a connection
        /// instance and a feature list. Otherwise it returns null.
        /// </summary>
        public override ArrayList GetRoleList()
        {
            DataConn ldataConn;

            if (Parent != null)
            {
                ldataConn = (DataConn)Parent;

                if (ldataConn != null)
                {
                    if (ldataConn.VsConnInst != null)
                    {
                        if (ldataConn.VsConnInst.ListOfFeatures != null)
                        {
                            return ldataConn.VsConnInst.PrivilegeViewObjectProvider.GetPrivileges();
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region Methods Required for PropertyClass

        /// <summary>
        /// Excluded from XmlSerializer output. The setter accepts any string without checking it.
        /// </summary>
        [XmlIgnore]
        public string Checkoption
        {
            get
            {
                return checkOptionValue;
            }
            set
            {
                checkOptionValue = value;
            }
        }

        /// <summary>
        /// Excluded from XmlSerializer output. Cleanup runs by reference on the backing field on
        /// both set and get, so each read may also rewrite the stored text.
        /// </summary>
        [XmlIgnore]
        public string SQL
        {
            get
            {
                Utilities.Common.UIUtilities.CleanupSpecialChars(ref sqlText);
                return sqlText;
            }
            set
            {
                sqlText = value;

                Utilities.Common.UIUtilities.CleanupSpecialChars(ref sqlText);
            }
        }

        /// <summary>
        /// Passes this view and the script to the views provider and returns the provider's result.
        /// </summary>
        public override int Create(string script)
        {
            return ((DataConn)Parent).VsConnInst.ViewsFolderProvider.ExecuteCreateObject(this, script);
        }
        /// <summary>
        /// original is cast to IView, so a non-view original fails with an invalid cast before the
        /// provider is reached.
        /// </summary>
        public override int Alter(IServerCore original, string script)
        {
            return ((DataConn)Parent).VsConnInst.ViewsFolderProvider.ExecuteAlterObject(this, (IView)original, script);
        }
        /// <summary>
        /// Passes this view and the drop script to the views provider.
        /// </summary>
        public override int Drop(string script)
        {
            return ((DataConn)Parent).VsConnInst.ViewsFolderProvider.ExecuteDropObject(this, script);
        }

        ///<summary>
        ///<param name="Get the view param property instance">Returns a UIPropertyClass for views.</param>
        ///</summary>
        public override UIPropertyClass GetUIParamProperties()
        {
            // Returns the provider's shared parameter property instance, not a per-view copy.
            return ((DataConn)Parent).VsConnInst.ViewsFolderProvider.UIParamPropertiesInst;
        }

        ///<summary>
        ///<param name="Get the view property instance">Returns a UIPropertyClass for views.</param>
        ///</summary>
        public override UIPropertyClass GetUIProperties()
        {
            // Returns the provider's shared property instance.
            return ((DataConn)Parent).VsConnInst.ViewsFolderProvider.UIPropertiesInst;
        }

        ///<summary>
        ///<param name="Create property for params object">Creates a UIPropertyClass for params and 
        ///returns it for the view</param>
        ///</summary>
        public override UIPropertyClass CreateUIParamPropertyInst()
        {
            ((DataConn)Parent).VsConnInst.ViewsFolderProvider.CreateUIParamPropertyInst();
            // Creation must happen first. The returned instance is the one the preceding call just
            // created.
            return ((DataConn)Parent).VsConnInst.ViewsFolderProvider.UIParamPropertiesInst;
        }

        ///<summary>
        ///<param name="Initialize dataconn and name properties">Called on click of .. for views 
        ///UIPropertyclass. This methods intializes the lowest level object with it's name and parent chain.</param>
        ///</summary>
        public override UIPropertyClass InitializeUIParamProperties()
        {
            ((DataConn)Parent).VsConnInst.ViewsFolderProvider.InitializeUIParamPropertyInst(this);
            // Initialization passes this view so the instance receives its name and parent chain,
            // and the same provider instance is then returned.
            return ((DataConn)Parent).VsConnInst.ViewsFolderProvider.UIParamPropertiesInst;
        }

        ///<summary>
        ///<param name="Execute View with the provided params">Runs the view with a set of 
        ///user provided params</param>
        ///</summary>
        public DataTable ExecuteView(string qualifiedViewName, string sql)
        {
            // Runs the given SQL through the provider against the named view and returns the
            // resulting table.
            return ((DataConn)Parent).VsConnInst.ViewsFolderProvider.ExecuteView(qualifiedViewName, sql);
        }

	    /// <summary>
	    /// Passes the changed DataSet to the provider to write back through the named view with the
	    /// given SQL.
	    /// </summary>
	    public void UpdateView(string qualifiedViewName, string sql, DataSet data)
        {
            ((DataConn)Parent).VsConnInst.ViewsFolderProvider.UpdateView(qualifiedViewName, sql, data);
		}
		#endregion
        /// <summary>
        /// Starts from the base clone and returns null when that is not a DatabaseView. It copies
        /// name, schema, check option, SQL and comment, and clones each privilege into a new list
        /// so edits on the copy leave the original's list alone. An exception shows a message box,
        /// and the partly copied view is still returned.
        /// </summary>
        public override Core Clone()
        {
            int iIndex;
            DatabaseView copiedView = null;
            Privilege copiedPriv;
            Privilege privToCopy;

            copiedView = (base.Clone() as DatabaseView);
            if (copiedView == null)
                return null;

            try
            {
                #region Deep Copy
                copiedView.Name = Name;
                copiedView.SchemaName = SchemaName;
                copiedView.Checkoption = Checkoption;
                // Copying goes through the SQL getter and setter, so the copied text is the
                // cleaned form.
                copiedView.SQL = SQL;
                copiedView.Comment = Comment;

                // The clone always gets a new list, which stays empty when the source list is
                // null.
                copiedView.ListOfPrivileges = new List<IPrivilege>();
                if (ListOfPrivileges != null)
                {
                    for (iIndex = 0; iIndex < ListOfPrivileges.Count; iIndex++)
                    {
                        privToCopy = ListOfPrivileges[iIndex] as Privilege;
                        copiedPriv = (Privilege)privToCopy.Clone();
                        copiedView.ListOfPrivileges.Add(copiedPriv);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in Clone of View object " + ex.Message);
            }
            return copiedView;
        }
    }//class

}
