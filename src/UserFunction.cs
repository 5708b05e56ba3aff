/*
 * Models a user-defined database function for a designer. It loads the function's names,
 * parameters, return columns, source text and privileges from catalog XML, builds a starter SQL
 * body for a new function, and hands create, alter and drop work to the function folder provider
 * reached through the parent DataConn. SetProcedureXml (also behind SetXml) and SetFunctionXml
 * fill ParamList, ReturnTypeList and the name fields, then pass any PRIVILEGEROUTINES fragment to
 * OpenDesigner, which rebuilds ListOfPrivileges. GetXML and GetXML3 turn those same fields back
 * into a flat XML string. IsSameObject and IsDirty compare two instances by that string, by
 * comment and by generated grant/revoke SQL to decide whether an edit changed anything. Most
 * members assume Parent is a DataConn with a non-null VsConnInst.
 */
namespace IBM.Data.Tools.BravoZa
{
    using IBM.Data.Tools.DataType.Common;
    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.Utilities.Common;
    using IBM.Data.Tools.db2vcmui.nongui.utilities;
    using IBM.Data.Tools.db2vcxml;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// The fixed Guid attribute gives the class a stable COM identity, so anything that looks the
    /// class up by this identifier depends on it staying the same.
    /// </summary>
    [Guid("ADE4FCBF-A685-45a8-ABDB-3BDB99DCCB3A")]
    public class UserFunction : Routine, IFunction
    {
        /// <summary>
        /// These three components pick the VSTrace switch that gates a message: TraceComponent for
        /// general flow and parameter output, XmlTraceComponent for entering the XML builders, and
        /// ErrorTraceComponent for many error messages and for the exit of GetXML and GetXML3.
        /// </summary>
        private const VSComponent TraceComponent = (VSComponent)37;
        private const VSComponent XmlTraceComponent = (VSComponent)36;
        private const VSComponent ErrorTraceComponent = (VSComponent)35;
        /// <summary>
        /// GetAdditionalDeclaration checks this feature first, and when the connection supports it
        /// the starter body comes from GetFullSource instead of a RETURN statement.
        /// </summary>
        private const ProviderFeature BeginEndBlockFeature = (ProviderFeature)68;
        /// <summary>
        /// This platform is passed to ObjectNameBuilder when the connection's platform name matches
        /// neither SecondPlatformName nor ThirdPlatformName.
        /// </summary>
        private const IBM.Data.Tools.db2vcxml.DbPlatformName DefaultPlatformName = (IBM.Data.Tools.db2vcxml.DbPlatformName)7;
        /// <summary>
        /// This platform is chosen when the trimmed DbPlatformName equals this enum value's
        /// ToString() text, and the match is exact and case-sensitive; the same rule applies to
        /// ThirdPlatformName.
        /// </summary>
        private const IBM.Data.Tools.db2vcxml.DbPlatformName SecondPlatformName = (IBM.Data.Tools.db2vcxml.DbPlatformName)2;
        private const IBM.Data.Tools.db2vcxml.DbPlatformName ThirdPlatformName = (IBM.Data.Tools.db2vcxml.DbPlatformName)3;
        private const IBM.Data.Tools.db2vcxml.ObjectType FunctionObjectType = IBM.Data.Tools.db2vcxml.ObjectType.Function;
        /// <summary>
        /// OpenDesigner resets each loaded privilege's ActionFlag to NONE only in this mode, and
        /// SetXml always loads in this mode.
        /// </summary>
        private const Core.DesignerOpenMode DefaultOpenMode = Core.DesignerOpenMode.Edit;
        /// <summary>
        /// In this mode both XML loaders call MakeUniqueName after loading, which appends a counter
        /// suffix to Name and SpecificName.
        /// </summary>
        private const Core.DesignerOpenMode UniqueNameOpenMode = Core.DesignerOpenMode.CreateLike;

        /// <summary>
        /// This banner of SQL comment lines goes at the top of generated bodies;
        /// GetAdditionalDeclaration leaves it off only for the host platforms at DB_VERSION_7.
        /// </summary>
        private const string FunctionHeader = "------------------------------------------------------------------------\r\n-- User Defined Function \r\n------------------------------------------------------------------------\r\n";

        public bool IsFlagged;
        /// <summary>
        /// This holds the model-identifier form of SpecificName, set by both XML loaders and by
        /// MakeUniqueName, and it is what the comparison XML writes as SPECIFICNAME.
        /// </summary>
        public string FormattedSpecificName;
        /// <summary>
        /// On the AS400 platform this is rebuilt from the return type list; elsewhere it is cut out
        /// of the loaded source text. It is written to RETURNS_CLAUSE and so takes part in change
        /// detection.
        /// </summary>
        public string ReturnsClause;
        /// <summary>
        /// SetFunctionXml sets this to SQL, and SetProcedureXml reads it from the XML only on the
        /// AS400 platform; otherwise loading leaves it unchanged.
        /// </summary>
        public string Language;
        /// <summary>
        /// This holds the IMPLEMENTATION value wrapped in single quotes, and it is loaded only when
        /// the platform name is OS390 or AS400.
        /// </summary>
        public string ExternalName;
        public string DefinerName;
        public string ParameterCountText;
        public string ImplementationText;
        public string RemarksText;
        public string TypeText;
        public string LastStatus;
        public string LastResult;
        /// <summary>
        /// After loading this is either Table or Scalar, but the two loaders map the TYPE element
        /// to it by different rules.
        /// </summary>
        public string RoutineKind;
        /// <summary>
        /// MakeUniqueName draws its suffix from this shared counter, which starts at 1 from the
        /// static constructor and grows by one per call across all instances.
        /// </summary>
        public static int NameCounter;
        public bool IsCached;
        /// <summary>
        /// This is the backing store for SignatureForIDS.
        /// </summary>
        protected string SignatureText;
        private string specificName;
        private string commentText;
        /// <summary>
        /// This is the backing store for ModuleName; when it is non-blank, SetProcedureXml uses it
        /// to qualify the schema passed to GetRoutineSource.
        /// </summary>
        protected string ModuleNameText;

        /// <summary>
        /// This constructor leaves every field at its default and does not generate a starter body,
        /// unlike the constructor that takes a parent.
        /// </summary>
        public UserFunction()
        {
        }

        /// <summary>
        /// The starter SQL body is built during construction, so the parent's connection and
        /// platform settings must already be in place; see GetAdditionalDeclaration.
        /// </summary>
        public UserFunction(Core parent) : base(parent)
        {
            SQLBody = GetAdditionalDeclaration();
        }

        /// <summary>
        /// This holds the raw specific name as read from the XML, while FormattedSpecificName holds
        /// the formatted copy used in comparisons.
        /// </summary>
        public string SpecificName
        {
            get
            {
                return specificName;
            }
            set
            {
                specificName = value;
            }
        }

        /// <summary>
        /// GetComment and SetComment read and write the private commentText field unchanged.
        /// </summary>
        public override string GetComment()
        {
            return commentText;
        }

        public override void SetComment(string value)
        {
            commentText = value;
        }

        public string ModuleName
        {
            get
            {
                return ModuleNameText;
            }
            set
            {
                ModuleNameText = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes this as a string element named after the property.
        /// </summary>
        [XmlElement(DataType="string")]
        public string SignatureForIDS
        {
            get
            {
                return SignatureText;
            }
            set
            {
                SignatureText = value;
            }
        }

        /// <summary>
        /// Create, Alter and Drop each cast Parent to DataConn and let that connection's function
        /// folder provider run the script for this object; the int result is the provider's and is
        /// passed through unchanged.
        /// </summary>
        public override int Create(string script)
        {
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.ExecuteCreateObject(this, script);
        }

        /// <summary>
        /// original must be an IFunction, otherwise the cast throws before the provider is called.
        /// </summary>
        public override int Alter(IServerCore original, string script)
        {
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.ExecuteAlterObject(this, (IFunction)original, script);
        }

        public override int Drop(string script)
        {
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.ExecuteDropObject(this, script);
        }

        /// <summary>
        /// These getters return the provider's own property objects, so every function on the same
        /// connection gets the same instances.
        /// </summary>
        public override IBM.Data.Tools.Property.UIPropertyClass GetUIParamProperties()
        {
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.UIParamPropertiesInst;
        }

        public override IBM.Data.Tools.Property.UIPropertyClass GetUIProperties()
        {
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.UIPropertiesInst;
        }

        /// <summary>
        /// The provider rebuilds its parameter property object first, and the new object is then
        /// read back from UIParamPropertiesInst.
        /// </summary>
        public override IBM.Data.Tools.Property.UIPropertyClass CreateUIParamPropertyInst()
        {
            ((DataConn)Parent).VsConnInst.FuncFolderProvider.CreateUIParamPropertyInst();
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// This runs the scalar return-type builder and then returns UIParamPropertiesInst, the
        /// same property the parameter builders return, so the result is whatever the provider
        /// holds there after that call.
        /// </summary>
        public IBM.Data.Tools.Property.UIPropertyClass CreateScalarReturnProperties()
        {
            ((DataConn)Parent).VsConnInst.FuncFolderProvider.CreateUIScalarRtnTypePropertyInst();
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// As with the scalar form, the table return-type builder runs first and the result is read
        /// from UIParamPropertiesInst.
        /// </summary>
        public IBM.Data.Tools.Property.UIPropertyClass CreateTableReturnProperties()
        {
            ((DataConn)Parent).VsConnInst.FuncFolderProvider.CreateUITableRtnTypePropertyInst();
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// This passes this function to the provider for initialization and then returns
        /// UIParamPropertiesInst, so the loaded ParamList is what feeds those properties.
        /// </summary>
        public override IBM.Data.Tools.Property.UIPropertyClass InitializeUIParamProperties()
        {
            ((DataConn)Parent).VsConnInst.FuncFolderProvider.InitializeUIParamPropertyInst(this);
            return ((DataConn)Parent).VsConnInst.FuncFolderProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// Returns true when target counts as changed against this object. The checks run in order:
        /// a true from the base comparison, different comparison XML, a different comment, or
        /// non-blank grant/revoke SQL between the two privilege lists. A missing connection ends
        /// the check with false.
        /// </summary>
        public override bool IsSameObject(Core target)
        {
            UserFunction other;
            DataConn dataConn;
            string grantRevokeSql;
            bool result;
            try
            {
                // A true from the base comparison is returned at once and skips every later check.
                if (base.IsSameObject(target))
                {
                    return true;
                }
                if (target == null)
                {
                    return false;
                }
                other = target as UserFunction;
                // IsSameXml returns true when the two GetXML strings differ, so a changed name,
                // returns clause, schema, parameter or language ends the check here.
                if (IsSameXml(other))
                {
                    return true;
                }
                if (HasCommentChanged(other))
                {
                    return true;
                }
                // Privileges are compared last because that needs the connection's privilege
                // provider, and without a DataConn or VsConnInst the object is reported as
                // unchanged.
                dataConn = (DataConn)Parent;
                if (dataConn == null)
                {
                    return false;
                }
                if (dataConn.VsConnInst == null)
                {
                    return false;
                }
                // The provider builds grant and revoke statements from the target's privilege list
                // and this object's list, and any non-blank result means the lists differ.
                grantRevokeSql = dataConn.VsConnInst.PrivilegeRoutineObjectProvider.GetGrantRevokeStatement(other.ListOfPrivileges, base.ListOfPrivileges, other);
                if (grantRevokeSql == null)
                {
                    return false;
                }
                if (grantRevokeSql.Trim().Length == 0)
                {
                    return false;
                }
                return true;
            }
            catch (VSCreateDDLException vSCreateDDLException)
            {
                // A DDL-generation failure is reported as a change (true), while any other
                // exception reports no change (false).
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, vSCreateDDLException.StackTrace);
                VsaiDB2Trace.FncData(0x185, 1, vSCreateDDLException.StackTrace);
                result = true;
            }
            catch (Exception exception)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, string.Concat("Error in isDirtyMethod:", exception.Message));
                VsaiDB2Trace.FncData(0x185, 2, string.Concat("Error in isDirtyMethod: ", exception.Message));
                result = false;
            }
            return result;
        }

        /// <summary>
        /// This is the flag-driven form of IsSameObject. flags[0] controls whether parameters take
        /// part in the XML comparison (see GetXML3), and flags[1] controls whether privileges are
        /// checked. The array must have at least two elements, otherwise an index error is caught
        /// and the method returns false.
        /// </summary>
        public bool IsDirty(Core target, bool[] flags)
        {
            UserFunction other;
            DataConn dataConn;
            string grantRevokeSql;
            bool result;
            try
            {
                if (base.IsSameObject(target))
                {
                    return true;
                }
                if (target == null)
                {
                    return false;
                }
                other = target as UserFunction;
                // With flags[0] false, parameter count and parameter columns drop out of the
                // comparison, so an edit that touches only parameters is not seen here.
                if (IsSameXml(other, flags))
                {
                    return true;
                }
                if (HasCommentChanged(other))
                {
                    return true;
                }
                dataConn = (DataConn)Parent;
                if (dataConn == null)
                {
                    return false;
                }
                if (dataConn.VsConnInst == null)
                {
                    return false;
                }
                // Returning false here skips only the privilege comparison, because XML and
                // comment changes were already checked above.
                if (!flags[1])
                {
                    return false;
                }
                grantRevokeSql = dataConn.VsConnInst.PrivilegeRoutineObjectProvider.GetGrantRevokeStatement(other.ListOfPrivileges, base.ListOfPrivileges, other);
                if (grantRevokeSql == null)
                {
                    return false;
                }
                if (grantRevokeSql.Trim().Length == 0)
                {
                    return false;
                }
                return true;
            }
            catch (VSCreateDDLException vSCreateDDLException)
            {
                // This uses trace id 0x184 where IsSameObject uses 0x185, and the result mapping
                // is the same: a DDL failure means changed.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, vSCreateDDLException.StackTrace);
                VsaiDB2Trace.FncData(0x184, 1, vSCreateDDLException.StackTrace);
                result = true;
            }
            catch (Exception exception)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, string.Concat("Error in isDirtyMethod:", exception.Message));
                VsaiDB2Trace.FncData(0x184, 2, string.Concat("Error in isDirtyMethod: ", exception.Message));
                result = false;
            }
            return result;
        }

        /// <summary>
        /// This hands the target's comment first and this object's second to
        /// UIUtilities.IsPropertyChanged; other's Comment is read directly, so other must not be
        /// null.
        /// </summary>
        public bool HasCommentChanged(UserFunction other)
        {
            return UIUtilities.IsPropertyChanged(other.Comment, Comment);
        }

        /// <summary>
        /// IsSameXml compares two outputs of this method as whole strings, so every field written
        /// here becomes part of change detection and any field left out is ignored by it.
        /// </summary>
        public override string GetXML()
        {
            string outerXml = "";
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(XmlTraceComponent).TraceInfo);
                VsaiDB2Trace.FncEntry(0x17e);
                XmlElement xmlElement = xmlDocument.CreateElement("NewDataSet");
                xmlDocument.AppendChild(xmlElement);
                XmlNode functionNode = createAndAppendNode(xmlDocument, "Function", xmlElement);
                if (functionNode == null)
                {
                    // If the Function element cannot be created, the empty string is returned.
                    return outerXml;
                }
                XmlNode node = createAndAppendNode(xmlDocument, "FNNAME", functionNode);
                if (node != null)
                {
                    node.InnerText = Name;
                }
                node = createAndAppendNode(xmlDocument, "RETURNS_CLAUSE", functionNode);
                if (node != null)
                {
                    node.InnerText = ReturnsClause;
                }
                node = createAndAppendNode(xmlDocument, "SPECIFICNAME", functionNode);
                if (node != null)
                {
                    node.InnerText = FormattedSpecificName;
                }
                node = createAndAppendNode(xmlDocument, "FUNCSCHEMA", functionNode);
                if (node != null)
                {
                    node.InnerText = SchemaName;
                }
                node = createAndAppendNode(xmlDocument, "DEFINER", functionNode);
                if (node != null)
                {
                    // DEFINER is filled from SchemaName as well, so the DefinerName field takes no
                    // part in the comparison.
                    node.InnerText = SchemaName;
                }
                node = createAndAppendNode(xmlDocument, "PARM_COUNT", functionNode);
                if (node != null)
                {
                    // PARM_COUNT counts only the input parameters in ParamList, and return columns
                    // in ReturnTypeList are not written at all.
                    node.InnerText = base.ParamList.Count.ToString();
                }
                // Parameter columns go between PARM_COUNT and LANGUAGE, in the same place GetXML3
                // puts them.
                AppendParameterNodes(xmlDocument, functionNode);
                node = createAndAppendNode(xmlDocument, "LANGUAGE", functionNode);
                if (node != null)
                {
                    node.InnerText = Language;
                }
                node = createAndAppendNode(xmlDocument, "EXTERNAL_NAME", functionNode);
                if (node != null)
                {
                    node.InnerText = ExternalName;
                }
                outerXml = xmlDocument.OuterXml;
            }
            catch (Exception exception)
            {
                // outerXml is assigned only after the last element, so on failure any partly built
                // XML is dropped and the empty string is returned.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, "Error in GetXML for Table");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, exception.Message);
                VsaiDB2Trace.FncData(0x17e, 1, "Error in GetXML for Table");
                VsaiDB2Trace.FncData(0x17e, 2, exception.StackTrace);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceInfo);
            return outerXml;
        }

        /// <summary>
        /// Same layout as GetXML, but flags[0] decides whether PARM_COUNT and the parameter COLUMNS
        /// are included. A null or empty array throws inside the try and produces an empty string.
        /// </summary>
        public string GetXML3(bool[] flags)
        {
            string outerXml = "";
            XmlDocument dataDocument = new XmlDocument();
            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(XmlTraceComponent).TraceInfo);
                VsaiDB2Trace.FncEntry(0x183);
                XmlElement xmlElement = dataDocument.CreateElement("NewDataSet");
                dataDocument.AppendChild(xmlElement);
                XmlNode functionNode = createAndAppendNode(dataDocument, "Function", xmlElement);
                if (functionNode == null)
                {
                    return outerXml;
                }
                XmlNode node = createAndAppendNode(dataDocument, "FNNAME", functionNode);
                if (node != null)
                {
                    node.InnerText = Name;
                }
                node = createAndAppendNode(dataDocument, "RETURNS_CLAUSE", functionNode);
                if (node != null)
                {
                    node.InnerText = ReturnsClause;
                }
                node = createAndAppendNode(dataDocument, "SPECIFICNAME", functionNode);
                if (node != null)
                {
                    node.InnerText = FormattedSpecificName;
                }
                node = createAndAppendNode(dataDocument, "FUNCSCHEMA", functionNode);
                if (node != null)
                {
                    node.InnerText = SchemaName;
                }
                node = createAndAppendNode(dataDocument, "DEFINER", functionNode);
                if (node != null)
                {
                    node.InnerText = SchemaName;
                }
                // Everything before this point matches GetXML exactly, and only this block is
                // optional.
                if (flags[0])
                {
                    node = createAndAppendNode(dataDocument, "PARM_COUNT", functionNode);
                    if (node != null)
                    {
                        node.InnerText = base.ParamList.Count.ToString();
                    }
                    AppendParameterNodes(dataDocument, functionNode);
                }
                node = createAndAppendNode(dataDocument, "LANGUAGE", functionNode);
                if (node != null)
                {
                    node.InnerText = Language;
                }
                node = createAndAppendNode(dataDocument, "EXTERNAL_NAME", functionNode);
                if (node != null)
                {
                    node.InnerText = ExternalName;
                }
                outerXml = dataDocument.OuterXml;
            }
            catch (Exception exception)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, "Error in GetXML for Table");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, exception.Message);
                VsaiDB2Trace.FncData(0x183, 1, "Error in GetXML for Table");
                VsaiDB2Trace.FncData(0x183, 2, exception.StackTrace);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceInfo);
            return outerXml;
        }

        /// <summary>
        /// Writes a COLUMNS element with one COLUMN per ParamList entry; when the list is null or
        /// empty nothing is written, not even an empty COLUMNS.
        /// </summary>
        private void AppendParameterNodes(XmlDocument document, XmlNode functionNode)
        {
            IEnumerator enumerator;
            XmlNode columnsNode;
            XmlNode columnNode;
            RoutineParameter2 column;
            XmlNode node;
            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(TraceComponent).TraceInfo);
                VsaiDB2Trace.FncEntry(0x182);
                if ((base.ParamList == null) || (base.ParamList.Count == 0))
                {
                    return;
                }
                // Keys are enumerated in the list's own order, and the loaders fill it as a
                // SortedList keyed by Sequence, so columns come out in ascending key order.
                enumerator = base.ParamList.Keys.GetEnumerator();
                columnsNode = createAndAppendNode(document, "COLUMNS", functionNode);
                if (columnsNode != null)
                {
                    while (enumerator.MoveNext())
                    {
                        // The COLUMN element is appended before the entry's type is checked, so an
                        // entry that is not a RoutineParameter2 still leaves an empty COLUMN
                        // behind.
                        columnNode = createAndAppendNode(document, "COLUMN", columnsNode);
                        column = base.ParamList[enumerator.Current] as RoutineParameter2;
                        if ((column == null) || (columnNode == null))
                        {
                            continue;
                        }
                        node = createAndAppendNode(document, "PARMNAME", columnNode);
                        if (node != null)
                        {
                            node.InnerText = column.Name;
                        }
                        node = createAndAppendNode(document, "ORDINAL", columnNode);
                        if (node != null)
                        {
                            // ORDINAL is the text of the list key, not a position counted here:
                            // with keys 1 and 3 the ORDINALs are 1 and 3.
                            node.InnerText = enumerator.Current.ToString();
                        }
                        node = createAndAppendNode(document, "UDSCHEMA", columnNode);
                        if (node != null)
                        {
                            node.InnerText = column.DataTypeSchema;
                        }
                        node = createAndAppendNode(document, "TYPENAME", columnNode);
                        if (node != null)
                        {
                            node.InnerText = column.DataType;
                        }
                        node = createAndAppendNode(document, "LENGTH", columnNode);
                        if (node != null)
                        {
                            // Length, Scale, Precision and IsBinaryData are read through the
                            // parameter's ColumnDefinition view and written with ToString().
                            node.InnerText = ((ColumnDefinition)column).Length.ToString();
                        }
                        node = createAndAppendNode(document, "SCALE", columnNode);
                        if (node != null)
                        {
                            node.InnerText = ((ColumnDefinition)column).Scale.ToString();
                        }
                        node = createAndAppendNode(document, "PARM_MODE", columnNode);
                        if (node != null)
                        {
                            node.InnerText = column.Mode.ToString();
                        }
                        node = createAndAppendNode(document, "COMMENT", columnNode);
                        if (node != null)
                        {
                            node.InnerText = column.Comment;
                        }
                        node = createAndAppendNode(document, "PRECISION", columnNode);
                        if (node != null)
                        {
                            node.InnerText = ((ColumnDefinition)column).Precision.ToString();
                        }
                        node = createAndAppendNode(document, "UNITS", columnNode);
                        // A null Units leaves an empty UNITS element instead of omitting it, so
                        // every column has the same set of child elements.
                        if ((node != null) && (column.Units != null))
                        {
                            node.InnerText = column.Units;
                        }
                        node = createAndAppendNode(document, "ISBINARYDATA", columnNode);
                        if (node != null)
                        {
                            node.InnerText = ((ColumnDefinition)column).IsBinaryData.ToString();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception stops the loop, but columns already appended stay in the caller's
                // document and the caller carries on with LANGUAGE.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, "Error in GetXML for Table Columns");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, exception.Message);
                VsaiDB2Trace.FncData(0x182, 1, "Error in GetXML for Table Columns");
                VsaiDB2Trace.FncData(0x182, 2, exception.StackTrace);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(TraceComponent).TraceInfo);
        }

        /// <summary>
        /// Produces the starter SQL body for a new function. Without a DataConn parent or platform
        /// name it uses GetDefaultReturnStatement; otherwise it asks ObjectNameBuilder for a
        /// platform default. For example, on a non-host platform with the builder failing and
        /// LUWPlatform set, the result is the banner, F1: BEGIN ATOMIC, a -- line, the catalog
        /// count query with a semicolon, and END.
        /// </summary>
        public override string GetAdditionalDeclaration()
        {
            string statement = null;
            string body = "";
            DataConn parent = Parent as DataConn;
            if (parent == null)
            {
                statement = GetDefaultReturnStatement();
            }
            else
            {
                // When the connection supports this feature, the whole sample from GetFullSource
                // is returned, which skips both the RETURN statement and the wrapping below.
                if (parent.VsConnInst.ListOfFeatures.IsFeatureSupported(BeginEndBlockFeature))
                {
                    return GetFullSource();
                }
                // A null or blank platform name skips the builder entirely.
                if ((parent.DbPlatformName == null) || (parent.DbPlatformName.Trim().Length == 0))
                {
                    statement = GetDefaultReturnStatement();
                }
                else
                {
                    // This starts from the default platform and switches only on an exact match
                    // with one of the other two enum names.
                    IBM.Data.Tools.db2vcxml.DbPlatformName platformName = DefaultPlatformName;
                    if (parent.DbPlatformName.Trim().Equals(SecondPlatformName.ToString()))
                    {
                        platformName = SecondPlatformName;
                    }
                    else if (parent.DbPlatformName.Trim().Equals(ThirdPlatformName.ToString()))
                    {
                        platformName = ThirdPlatformName;
                    }
                    // The builder fills statement with the platform's default expression, which gets
                    // "RETURN " in front. If it fails, the default RETURN statement is used.
                    if (!ObjectNameBuilder.TryGetDefaultStatement(platformName, FunctionObjectType, out statement))
                    {
                        statement = GetDefaultReturnStatement();
                    }
                    else
                    {
                        statement = "RETURN " + statement;
                    }
                }
            }
            // On the two host platforms the statement is not wrapped in a compound block, and at
            // DB_VERSION_7 the banner is left off too, giving just the statement and a semicolon.
            if (OS390Platform || AS400Platform)
            {
                if (!parent.DbPlatformVersion.Equals("DB_VERSION_7"))
                {
                    body = FunctionHeader + statement + ";";
                }
                else
                {
                    body = statement + ";";
                }
            }
            else
            {
                // On every other platform the statement goes inside an F1: BEGIN ATOMIC ... END
                // block under the banner.
                body = FunctionHeader + "F1: BEGIN ATOMIC\r\n--\r\n" + statement + ";\r\nEND";
            }
            return body;
        }

        /// <summary>
        /// This builds the banner, three commented-out handler lines, then GetSampleBody and a
        /// closing semicolon; GetDefaultReturnStatement plays no part.
        /// </summary>
        public string GetFullSource()
        {
            return FunctionHeader + "-- ON EXCEPTION \r\n-- EXECUTE FUNCTION \r\n-- EXECUTE PROCEDURE \r\n" + this.GetSampleBody() + ";\r\n";
        }

        /// <summary>
        /// This fixed sample declares a variable, selects into it from systables and returns it.
        /// </summary>
        private string GetSampleBody()
        {
            return "DEFINE x int;\r\nselect tabid into x from systables where tabname = 'systables';\r\nRETURN x";
        }

        /// <summary>
        /// Only LUWPlatform yields the catalog count query; every other case, including no platform
        /// flag set, yields RETURN ABS(-10). OS390Platform is tested first, so it decides when
        /// several flags are set.
        /// </summary>
        private string GetDefaultReturnStatement()
        {
            if (OS390Platform)
            {
                return "RETURN ABS(-10)";
            }
            if (base.AS400Platform)
            {
                return "RETURN ABS(-10)";
            }
            if (LUWPlatform)
            {
                return "RETURN SELECT COUNT(*) FROM SYSIBM.SYSTABLES AS TABLES";
            }
            return "RETURN ABS(-10)";
        }

        /// <summary>
        /// Rebuilds ListOfPrivileges with one Privilege per PRIVILEGEROUTINES/PRIVILEGEROUTINE
        /// element; the XML loaders pass it the OuterXml of that element. A null or blank xml
        /// returns before the list is cleared, so the existing privileges are kept.
        /// </summary>
        public override void OpenDesigner(string xml, Core.DesignerOpenMode mode)
        {
            IEnumerator enumerator;
            XmlNode node;
            XmlNode privilegeNode;
            Privilege privilege;
            SortedList list;
            string granteeType;
            string grantee;
            try
            {
                if ((xml == null) || (xml.Trim().Length == 0))
                {
                    return;
                }
                // Clearing first means that loading twice does not duplicate entries, and it
                // happens only after the input is known to be non-blank.
                if ((base.ListOfPrivileges != null) && (base.ListOfPrivileges.Count != 0))
                {
                    base.ListOfPrivileges.Clear();
                }
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                XmlNodeList nodeList = document.SelectNodes("PRIVILEGEROUTINES/PRIVILEGEROUTINE");
                enumerator = nodeList.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    privilegeNode = enumerator.Current as XmlNode;
                    if (privilegeNode == null)
                    {
                        continue;
                    }
                    privilege = new Privilege();
                    list = new SortedList();
                    granteeType = "";
                    node = privilegeNode.SelectSingleNode("GRANTEE");
                    if (node != null)
                    {
                        grantee = node.InnerXml;
                        // A grantee that trims to PUBLIC is stored exactly as read, and any other
                        // grantee goes through FormatModelIdentifier.
                        if (grantee.Trim().Equals("PUBLIC"))
                        {
                            privilege.AuthName = grantee;
                        }
                        else
                        {
                            privilege.AuthName = SQLIdentifierFormatter.FormatModelIdentifier(grantee);
                        }
                    }
                    // The lookup uses the upper-case element name EXECUTE while the stored key
                    // stays Execute, and GetPrivilegeText turns the cell text into a localized
                    // label.
                    node = privilegeNode.SelectSingleNode("Execute".ToUpper());
                    if (node != null)
                    {
                        list.Add("Execute", GetPrivilegeText(node.InnerXml));
                    }
                    privilege.Privileges = list;
                    node = privilegeNode.SelectSingleNode("GRANTEETYPE");
                    if (node != null)
                    {
                        granteeType = node.InnerXml;
                    }
                    // A GRANTEETYPE of U in any case, or a missing or blank one, marks a user
                    // grantee; any other value, for example R, marks a non-user.
                    if (granteeType.Trim().ToUpper().Equals("U") || granteeType.Trim().ToUpper().Equals(""))
                    {
                        privilege.IsUser = true;
                    }
                    else
                    {
                        privilege.IsUser = false;
                    }
                    privilege.IsDeleted = false;
                    // ActionFlag is reset to NONE only in Edit mode; in other modes it keeps
                    // whatever a new Privilege starts with.
                    if (mode == DefaultOpenMode)
                    {
                        privilege.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();
                    }
                    base.ListOfPrivileges.Add(privilege);
                }
            }
            catch (Exception exception)
            {
                // A parse failure leaves the privileges read so far in the list, because the list
                // was cleared before the loop.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, "Error in setting xml for Privileges");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, exception.Message);
                VsaiDB2Trace.FncData(0x181, 1, "Error in setting xml for Privileges");
                VsaiDB2Trace.FncData(0x181, 2, exception.StackTrace);
            }
        }

        /// <summary>
        /// Maps a privilege cell to a localized label after trimming and upper-casing: Y gives
        /// PRIVILEGE_YES, N gives PRIVILEGE_NO, and any other text, including blank, gives
        /// PRIVILEGE_GRANT. null stays null.
        /// </summary>
        private string GetPrivilegeText(string value)
        {
            if (value == null)
            {
                return null;
            }
            if (value.Trim().ToUpper().Equals("Y"))
            {
                return CNLS.loadString("PRIVILEGE_YES");
            }
            if (value.Trim().ToUpper().Equals("N"))
            {
                return CNLS.loadString("PRIVILEGE_NO");
            }
            return CNLS.loadString("PRIVILEGE_GRANT");
        }

        /// <summary>
        /// Returns null when there is no connection or feature list, and otherwise returns the
        /// privilege provider's list.
        /// </summary>
        public override ArrayList GetRoleList()
        {
            DataConn dataConn = (DataConn)Parent;
            if ((dataConn == null) || (dataConn.VsConnInst == null) || (dataConn.VsConnInst.ListOfFeatures == null))
            {
                return null;
            }
            return dataConn.VsConnInst.PrivilegeRoutineObjectProvider.GetPrivileges();
        }

        /// <summary>
        /// This routes through SetProcedureXml in Edit mode, so the fuller loader that reads the
        /// routine source is the one used here, not SetFunctionXml.
        /// </summary>
        public override void SetXml(string xml)
        {
            SetProcedureXml(xml, DefaultOpenMode);
        }

        /// <summary>
        /// This lighter loader reads the names, type, parameters and privileges but not REMARKS,
        /// MODULENAME or the routine source, and it leaves SQLBody empty. Each name tag is tried in
        /// upper case first, then in lower case.
        /// </summary>
        public void SetFunctionXml(string xml, Core.DesignerOpenMode mode)
        {
            DataConn dataConn;
            XmlDocument document;
            XmlNode node;
            XmlNodeList nodeList;
            SortedList inputList;
            SortedList returnList;
            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(TraceComponent).TraceInfo);
                VsaiDB2Trace.FncEntry(0x180);
                if ((xml == null) || (xml.Trim().Length == 0))
                {
                    return;
                }
                // The parameter objects need VsConnInst, so without it nothing is changed; this
                // early return, like the one for blank xml, also skips MakeUniqueName.
                dataConn = (DataConn)Parent;
                if ((dataConn == null) || (dataConn.VsConnInst == null))
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, "Cannot set procedure's xml, since dataConnection is null");
                    VsaiDB2Trace.FncData(0x180, 1, "Cannot set procedure's xml, since dataConnection is null");
                    return;
                }
                // SQLBody is cleared before parsing and is not filled again in this method.
                SQLBody = "";
                document = new XmlDocument();
                document.LoadXml(xml);
                node = document.SelectSingleNode("NewDataSet/UDF/FUNCNAME");
                if (node == null)
                {
                    node = document.SelectSingleNode("NewDataSet/UDF/funcname");
                }
                if (node != null)
                {
                    Name = node.InnerXml;
                }
                node = document.SelectSingleNode("NewDataSet/UDF/FUNCSCHEMA");
                if (node == null)
                {
                    node = document.SelectSingleNode("NewDataSet/UDF/funcschema");
                }
                if (node != null)
                {
                    SchemaName = node.InnerXml;
                }
                node = document.SelectSingleNode("NewDataSet/UDF/SPECIFICNAME");
                if (node == null)
                {
                    node = document.SelectSingleNode("NewDataSet/UDF/specificname");
                }
                if (node != null)
                {
                    SpecificName = node.InnerXml;
                }
                // Language is set to SQL whatever the XML holds.
                Language = "SQL";
                // Formatting happens after all three names are read, so a missing SPECIFICNAME
                // formats whatever SpecificName held before.
                Name = SQLIdentifierFormatter.FormatModelIdentifier(Name);
                FormattedSpecificName = SQLIdentifierFormatter.FormatModelIdentifier(SpecificName);
                SchemaName = SQLIdentifierFormatter.FormatModelIdentifier(SchemaName);
                try
                {
                    // Any TYPE other than S, including blank, means Table; a missing TYPE leaves
                    // node null, and the resulting exception falls back to Scalar.
                    node = document.SelectSingleNode("NewDataSet/UDF/TYPE");
                    if (!node.InnerXml.Equals("S"))
                    {
                        RoutineKind = "Table";
                    }
                    else
                    {
                        RoutineKind = "Scalar";
                    }
                }
                catch
                {
                    RoutineKind = "Scalar";
                }
                // //COLUMN matches COLUMN elements anywhere in the document.
                nodeList = document.SelectNodes("//COLUMN");
                inputList = new SortedList();
                returnList = new SortedList();
                try
                {
                    foreach (XmlNode paramNode in nodeList)
                    {
                        // Each COLUMN node becomes a RoutineParameter2 loaded from that node.
                        RoutineParameter2 parameter = new RoutineParameter2(dataConn.VsConnInst, false);
                        parameter.LoadFromXml(paramNode);
                        List<string> supportedDataTypes = dataConn.VsConnInst.GetSupportedDataTypes();
                        // Data types outside the connection's supported list are stored in
                        // model-identifier form, except the three listed types, which are matched
                        // case-insensitively and kept as written.
                        if (!supportedDataTypes.Contains(parameter.DataType)
                            && (string.Compare(parameter.DataType, VSDataType.SQL_TYPE_LONGVARCHAR, true) != 0)
                            && (string.Compare(parameter.DataType, VSDataType.SQL_TYPE_CHARACTER, true) != 0)
                            && (string.Compare(parameter.DataType, VSDataType.SQL_TYPE_LONGVARGRAPHIC, true) != 0))
                        {
                            parameter.DataType = SQLIdentifierFormatter.FormatModelIdentifier(parameter.DataType);
                        }
                        string rowType = TextUtilities.GetNodeText(paramNode, "ROWTYPE");
                        if (rowType == null)
                        {
                            rowType = TextUtilities.GetNodeText(paramNode, "rowtype");
                        }
                        if (rowType == null)
                        {
                            continue;
                        }
                        // ROWTYPE P or IN goes to the inputs and R goes to the return columns, and
                        // any other ROWTYPE is dropped. When a Sequence repeats, the first
                        // parameter seen is kept.
                        if (rowType.Equals("P") || rowType.Equals("IN"))
                        {
                            if (!inputList.ContainsKey(parameter.Sequence))
                            {
                                inputList.Add(parameter.Sequence, parameter);
                            }
                        }
                        else if (rowType.Equals("R"))
                        {
                            if (!returnList.ContainsKey(parameter.Sequence))
                            {
                                returnList.Add(parameter.Sequence, parameter);
                            }
                        }
                    }
                }
                catch
                {
                }
                // Whatever was gathered before a failure in the loop is still assigned, and both
                // lists replace the old ones even when they are empty.
                base.ParamList = inputList;
                base.ReturnTypeList = returnList;
                // Privileges go to OpenDesigner as a standalone PRIVILEGEROUTINES fragment, which
                // matches the path that method selects.
                node = document.SelectSingleNode("NewDataSet/UDF/PRIVILEGEROUTINES");
                if (node != null)
                {
                    string outerXml = node.OuterXml;
                    this.OpenDesigner(outerXml, mode);
                }
            }
            catch (Exception exception)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, "Error in SetXML for FN ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, exception.Message);
                VsaiDB2Trace.FncData(0x180, 2, "Error in SetXML for FN ");
                VsaiDB2Trace.FncData(0x180, 3, exception.StackTrace);
            }
            // This runs after the try, so CreateLike mode still renames the function after a parse
            // exception.
            if (mode == UniqueNameOpenMode)
            {
                MakeUniqueName();
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(TraceComponent).TraceInfo);
        }

        /// <summary>
        /// This is the full loader used by SetXml. Besides names and parameters it reads REMARKS,
        /// MODULENAME and the platform-specific IMPLEMENTATION and LANGUAGE, fetches the routine
        /// source through the function provider into SQLBody, and derives ReturnsClause from it.
        /// </summary>
        public void SetProcedureXml(string xml, Core.DesignerOpenMode mode)
        {
            DataConn parent;
            XmlDocument document;
            XmlNode node;
            XmlNodeList nodeList;
            SortedList inputList;
            SortedList returnList;
            VSFunc funcProvider;
            string source;
            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(TraceComponent).TraceInfo);
                VsaiDB2Trace.FncEntry(0x17f);
                if ((xml == null) || (xml.Trim().Length == 0))
                {
                    return;
                }
                // VsConnInst is needed both for the parameter objects and for the source lookup
                // further down.
                parent = (DataConn)Parent;
                if ((parent == null) || (parent.VsConnInst == null))
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, "Cannot set procedure's xml, since dataConnection is null");
                    VsaiDB2Trace.FncData(0x17f, 1, "Cannot set procedure's xml, since dataConnection is null");
                    return;
                }
                SQLBody = "";
                document = new XmlDocument();
                document.LoadXml(xml);
                node = document.SelectSingleNode("NewDataSet/UDF/FUNCNAME");
                if (node != null)
                {
                    Name = node.InnerXml;
                }
                node = document.SelectSingleNode("NewDataSet/UDF/FUNCSCHEMA");
                if (node != null)
                {
                    SchemaName = node.InnerXml;
                }
                node = document.SelectSingleNode("NewDataSet/UDF/REMARKS");
                if (node != null)
                {
                    Comment = node.InnerXml;
                }
                node = document.SelectSingleNode("NewDataSet/UDF/SPECIFICNAME");
                if (node != null)
                {
                    SpecificName = node.InnerXml;
                }
                // These platform checks upper-case DbPlatformName first, so the comparison ignores
                // case.
                if ((parent.DbPlatformName.ToUpper() == "OS390") || (parent.DbPlatformName.ToUpper() == "AS400"))
                {
                    // A non-empty IMPLEMENTATION is wrapped in single quotes.
                    ExternalName = TextUtilities.GetVariable(document, "NewDataSet/UDF", "IMPLEMENTATION");
                    if ((ExternalName != null) && (ExternalName.Length != 0))
                    {
                        ExternalName = "'" + ExternalName + "'";
                    }
                }
                if (parent.DbPlatformName.ToUpper() == "AS400")
                {
                    // A missing LANGUAGE falls back to SQL.
                    Language = TextUtilities.GetVariable(document, "NewDataSet/UDF", "LANGUAGE");
                    if (Language == null)
                    {
                        Language = "SQL";
                    }
                }
                node = document.SelectSingleNode("NewDataSet/UDF/MODULENAME");
                if (node != null)
                {
                    ModuleName = node.InnerXml;
                }
                Name = SQLIdentifierFormatter.FormatModelIdentifier(Name);
                FormattedSpecificName = SQLIdentifierFormatter.FormatModelIdentifier(SpecificName);
                SchemaName = SQLIdentifierFormatter.FormatModelIdentifier(SchemaName);
                try
                {
                    node = document.SelectSingleNode("NewDataSet/UDF/TYPE");
                    // Only a TYPE that trims to T means Table; anything else, or no TYPE element,
                    // means Scalar. This is the opposite default to SetFunctionXml, where only S
                    // means Scalar.
                    if ((node != null) && node.InnerXml.Trim().Equals("T"))
                    {
                        RoutineKind = "Table";
                    }
                    else
                    {
                        RoutineKind = "Scalar";
                    }
                }
                catch
                {
                    RoutineKind = "Scalar";
                }
                nodeList = document.SelectNodes("//COLUMN");
                if ((node != null) && (nodeList == null))
                {
                    nodeList = node.SelectNodes("COLUMNS/COLUMN");
                }
                inputList = new SortedList();
                returnList = new SortedList();
                foreach (XmlNode paramNode in nodeList)
                {
                    RoutineParameter2 parameter = new RoutineParameter2(parent.VsConnInst, false);
                    parameter.LoadFromXml(paramNode);
                    List<string> supportedDataTypes = parent.VsConnInst.GetSupportedDataTypes();
                    if (!supportedDataTypes.Contains(parameter.DataType)
                        && (string.Compare(parameter.DataType, VSDataType.SQL_TYPE_LONGVARCHAR, true) != 0)
                        && (string.Compare(parameter.DataType, VSDataType.SQL_TYPE_CHARACTER, true) != 0)
                        && (string.Compare(parameter.DataType, VSDataType.SQL_TYPE_LONGVARGRAPHIC, true) != 0))
                    {
                        parameter.DataType = SQLIdentifierFormatter.FormatModelIdentifier(parameter.DataType);
                    }
                    string rowType = TextUtilities.GetNodeText(paramNode, "ROWTYPE");
                    if (rowType == null)
                    {
                        rowType = TextUtilities.GetNodeText(paramNode, "rowtype");
                    }
                    // Columns with no ROWTYPE are skipped. "P" or "IN" means an input, and every
                    // other value, not just "R", is treated as a return column.
                    if (rowType == null)
                    {
                        continue;
                    }
                    if (rowType.Equals("P") || rowType.Equals("IN"))
                    {
                        if (!inputList.ContainsKey(parameter.Sequence))
                        {
                            inputList.Add(parameter.Sequence, parameter);
                        }
                    }
                    else if (!returnList.ContainsKey(parameter.Sequence))
                    {
                        returnList.Add(parameter.Sequence, parameter);
                    }
                }
                // Unlike SetFunctionXml, this loop has no local catch, so a failing parameter ends
                // the rest of loading through the outer catch.
                base.ParamList = inputList;
                base.ReturnTypeList = returnList;
                funcProvider = parent.VsConnInst.FuncFolderProvider;
                source = "";
                // GetRoutineSource gets different arguments per platform: on OS390 the formatted
                // specific name and true, on AS400 Name twice, and elsewhere a schema that may be
                // module-qualified together with the formatted specific name and formatted Name.
                if (parent.DbPlatformName.ToUpper() == "OS390")
                {
                    source = funcProvider.GetRoutineSource(SchemaName, SQLIdentifierFormatter.FormatModelIdentifier(SpecificName), Name, true);
                }
                else if (parent.DbPlatformName.ToUpper() == "AS400")
                {
                    source = funcProvider.GetRoutineSource(SchemaName, Name, Name);
                }
                else
                {
                    try
                    {
                        string schema = null;
                        // With a module, quotes in the schema become spaces and are trimmed before
                        // the module name is appended: schema "S1" with module M gives the lookup
                        // schema S1.M.
                        if ((ModuleName != null) && (ModuleName.Trim().Length > 0))
                        {
                            schema = SchemaName.Replace("\"", " ").Trim() + "." + ModuleName;
                        }
                        else
                        {
                            schema = SchemaName;
                        }
                        source = funcProvider.GetRoutineSource(schema, SQLIdentifierFormatter.FormatModelIdentifier(SpecificName), SQLIdentifierFormatter.FormatModelIdentifier(Name));
                    }
                    catch
                    {
                    }
                }
                // If the lookup fails on the other platforms, source stays empty, so SQLBody stays
                // empty and ReturnsClause keeps its old value.
                try
                {
                    if ((source != null) && (source.Length != 0))
                    {
                        string body = null;
                        try
                        {
                            // The provider's result may be a file path; if reading it fails for
                            // any reason, the returned text itself is used as the body.
                            body = File.ReadAllText(source);
                        }
                        catch
                        {
                            body = source;
                        }
                        if ((parent.DbPlatformName.ToUpper() == "OS390") && (body.IndexOf("SPECIFIC") >= 0))
                        {
                            // On OS390 a line break goes in before the first SPECIFIC, so a
                            // RETURNS clause that shares a line with SPECIFIC is cut off before it
                            // by the extraction below.
                            body = body.Insert(body.IndexOf("SPECIFIC"), "\r\n");
                        }
                        SQLBody = body;
                        if (parent.DbPlatformName.ToUpper() == "AS400")
                        {
                            string declaration = "";
                            // On AS400 the clause is rebuilt from ReturnTypeList through
                            // GetReturnTypeDecl instead of being cut from the source, and the
                            // declaration text it also returns is not kept.
                            ReturnsClause = "RETURNS " + GetReturnTypeDecl(parent.VsConnInst, out declaration).Trim();
                        }
                        else
                        {
                            // Elsewhere the clause runs from the first RETURNS to the next line
                            // break or the end of the body: for CREATE FUNCTION F()\r\nRETURNS
                            // INTEGER\r\nLANGUAGE SQL it is RETURNS INTEGER.
                            int returnsStart = body.IndexOf("RETURNS");
                            if (returnsStart >= 0)
                            {
                                int returnsEnd = body.IndexOf("\r\n", returnsStart);
                                if (returnsEnd < 0)
                                {
                                    returnsEnd = body.Length;
                                }
                                ReturnsClause = body.Substring(returnsStart, returnsEnd - returnsStart).Trim();
                            }
                        }
                    }
                }
                catch (IOException exception)
                {
                    // Only an IOException is handled here, and any other exception goes to the
                    // outer handler and skips the privilege step.
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, "Error in SetXML for SP - Cannot read SQL Body ");
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(ErrorTraceComponent).TraceError, exception.Message);
                    VsaiDB2Trace.FncData(0x17f, 2, "Error in SetXML for SP - Cannot read SQL Body ");
                    VsaiDB2Trace.FncData(0x17f, 3, exception.StackTrace);
                }
                node = document.SelectSingleNode("NewDataSet/UDF/PRIVILEGEROUTINES");
                if (node != null)
                {
                    string outerXml = node.OuterXml;
                    this.OpenDesigner(outerXml, mode);
                }
            }
            catch (Exception exception)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, "Error in SetXML for FN ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, exception.Message);
                VsaiDB2Trace.FncData(0x17f, 4, "Error in SetXML for FN ");
                VsaiDB2Trace.FncData(0x17f, 5, exception.StackTrace);
            }
            if (mode == UniqueNameOpenMode)
            {
                MakeUniqueName();
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(TraceComponent).TraceInfo);
        }

        /// <summary>
        /// Returns the base copy typed as UserFunction, or null when the base produces some other
        /// type; the base Copy decides which fields are carried over.
        /// </summary>
        public override Core Copy()
        {
            UserFunction copy = base.Copy() as UserFunction;
            if (copy == null)
            {
                return null;
            }
            return copy;
        }

        /// <summary>
        /// Appends the next value of the shared counter to both names after stripping quotes, then
        /// reformats them. For example, with the counter at 3, "F" becomes F3 and the counter moves
        /// to 4. A null Name or SpecificName stays null. The counter is static and unsynchronized,
        /// and it is shared by every instance.
        /// </summary>
        public void MakeUniqueName()
        {
            int suffix = NameCounter++;
            if (Name != null)
            {
                Name = Name.Replace("\"", "") + suffix;
            }
            if (SpecificName != null)
            {
                SpecificName = SpecificName.Replace("\"", "") + suffix;
            }
            Name = SQLIdentifierFormatter.FormatModelIdentifier(Name);
            SpecificName = SQLIdentifierFormatter.FormatModelIdentifier(SpecificName);
            // FormattedSpecificName follows the new SpecificName, so GetXML shows the renamed
            // function.
            FormattedSpecificName = SpecificName;
        }

        /// <summary>
        /// Returns true when the two GetXML strings differ under a case-sensitive comparison, and
        /// false when they match or when other is null.
        /// </summary>
        public bool IsSameXml(UserFunction other)
        {
            string otherXml;
            string thisXml;
            if (other == null)
            {
                return false;
            }
            otherXml = other.GetXML();
            thisXml = GetXML();
            if (string.Compare(otherXml, thisXml, false) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works like the one-argument form, but both sides use GetXML3 with the same flags, so
        /// fields that are switched off are ignored on both sides.
        /// </summary>
        public bool IsSameXml(UserFunction other, bool[] flags)
        {
            string otherXml;
            string thisXml;
            if (other == null)
            {
                return false;
            }
            otherXml = other.GetXML3(flags);
            thisXml = GetXML3(flags);
            if (string.Compare(otherXml, thisXml, false) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The counter starts at 1, so the first MakeUniqueName call appends 1.
        /// </summary>
        static UserFunction()
        {
            NameCounter = 1;
        }
    }
}
