/*
 * Two UserFunction subclasses live here. WebServiceFunctionSettings only stores web-service
 * function settings behind properties and has no logic of its own. UdfObject turns a user-defined
 * function into XML and back. GetXML writes inherited properties into a NewDataSet/Function
 * fragment. SetXmlWithMode reads a NewDataSet/UDF document into the same properties, builds the
 * parameter list into ReturnsClause, fetches the routine source through the parent connection's
 * function folder provider, and hands any privileges XML to the designer. Both directions need
 * Parent to be a DataConn, and they share only the inherited properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Util;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.BravoZa
{
    /// <summary>
    /// Plain settings holder: every field starts as null or false and is changed only through its
    /// property, so callers must assign the dictionaries and list before reading from them.
    /// </summary>
    public class WebServiceFunctionSettings : UserFunction
    {
        private String wsdlFuncName = null;
        private String wsdlFuncOpName = null;
        /// <summary>
        /// Nothing in this class keeps the three dictionaries and ParamNames in step with each
        /// other; whoever fills them owns that consistency.
        /// </summary>
        private Dictionary<String, String> paramNameWsdlTypeList = null;
        private Dictionary<String, String> paramNameWsdlModeList = null;
        private Dictionary<String, String> paramNameDbTypeList = null;
        private List<String> paramNames = null;
        private Boolean advancedLateBinding = false;
        /// <summary>
        /// The small and large envelope flags are independent fields, and nothing here stops both
        /// from being true at once.
        /// </summary>
        private Boolean smallSOAPEnvelopeMsgLength = false;
        private Boolean largeSOAPEnvelopeMsgLength = false;

        public String WsdlName
        {
            get{ return wsdlFuncName; }
            set{ wsdlFuncName = value; }
        }

        public String OperationName
        {
            get{ return wsdlFuncOpName; }
            set{ wsdlFuncOpName = value; }
        }

        public Dictionary<String, String> ParamNameWsdlTypeList
        {
            get { return paramNameWsdlTypeList; }
            set { paramNameWsdlTypeList = value; }
        }

        public Dictionary<String, String> ParamNameWsdlModeList
        {
            get { return paramNameWsdlModeList; }
            set { paramNameWsdlModeList = value; }
        }

        public Dictionary<String, String> ParamNameDbTypeList
        {
            get { return paramNameDbTypeList; }
            set { paramNameDbTypeList = value; }
        }

        public List<String> ParamNames
        {
            get { return paramNames; }
            set { paramNames = value; }
        }

        public Boolean advancedOpLateBinding
        {
            get { return advancedLateBinding; }
            set { advancedLateBinding = value; }
        }

        public Boolean SOAPSmallEnvelopeMsgLength
        {
            get { return smallSOAPEnvelopeMsgLength; }
            set { smallSOAPEnvelopeMsgLength = value; }
        }

        public Boolean SOAPLargeEnvelopeMsgLength
        {
            get { return largeSOAPEnvelopeMsgLength; }
            set { largeSOAPEnvelopeMsgLength = value; }
        }
    }

    public class UdfObject : UserFunction
    {
        #region IDBObject Members

        /// <summary>
        /// Casts Parent to DataConn, so a Parent of another type throws InvalidCastException.
        /// CreateUIColumnPropertyInst is called first so that UIParamPropertiesInst is prepared
        /// before it is read and returned.
        /// </summary>
        public override IBM.Data.Tools.Property.UIPropertyClass CreateUIParamPropertyInst()
        {
            ((DataConn)base.Parent).VsConnInst.FuncFolderProvider.CreateUIColumnPropertyInst();
            return ((DataConn)base.Parent).VsConnInst.FuncFolderProvider.UIParamPropertiesInst;
        }



        /// <summary>
        /// Returns an XML fragment that represents the Function's Properties
        /// </summary>
        public override string GetXML()
        {

            String ret;
            XmlDocument doc = new XmlDocument();
            XmlElement udf;
            XmlNode node;
            XmlNode functionNode;
            // ret is assigned the XML only as the last step of the try block, so any failure
            // before that makes GetXML return an empty string.
            ret = "";

            try
            {
#pragma warning disable 219
                // Entry traces; they are paired with the ExitIf call near the end of the method.
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceInfo);
                VsaiDB2Trace.FncEntry(382);
#pragma warning restore 219
                // create the root dataset element.
                udf = doc.CreateElement("NewDataSet");
                doc.AppendChild(udf);

                functionNode = null;
                // If the Function node cannot be created, the method returns the empty string with
                // no child elements written.
                functionNode = createAndAppendNode(doc, "Function", udf);
                if (functionNode == null)
                {
                    return ret;
                }

                node = null;
                node = createAndAppendNode(doc, "FNNAME", functionNode);
                if (node != null)
                {
                    // Each child is filled only if its node was created, so a failed child is
                    // skipped rather than aborting the whole fragment.
                    node.InnerText = Name;
                }

                node = null;
                node = createAndAppendNode(doc, "RETURNS_CLAUSE", functionNode);
                if (node != null)
                {
                    node.InnerText = ReturnsClause;
                }

                node = null;
                node = createAndAppendNode(doc, "SPECIFICNAME", functionNode);
                if (node != null)
                {
                    node.InnerText = FormattedSpecificName;
                }

                node = null;
                node = createAndAppendNode(doc, "FUNCSCHEMA", functionNode);
                if (node != null)
                {
                    node.InnerText = SchemaName;
                }

                node = null;
                node = createAndAppendNode(doc, "DEFINER", functionNode);
                if (node != null)
                {
                    // DEFINER is filled from SchemaName, so in the output it always matches
                    // FUNCSCHEMA.
                    node.InnerText = SchemaName;
                }

                node = null;
                node = createAndAppendNode(doc, "LANGUAGE", functionNode);
                if (node != null)
                {
                    node.InnerText = Language;
                }

                node = null;
                node = createAndAppendNode(doc, "EXTERNAL_NAME", functionNode);
                if (node != null)
                {
                    node.InnerText = ExternalName;
                }

                node = null;
                // Yields for example
                // <NewDataSet><Function><FNNAME>F1</FNNAME>...</Function></NewDataSet>, with
                // elements in the order they were appended.
                ret = doc.OuterXml;
            }
            catch (Exception e)
            {
                // Every exception is logged and swallowed, and the method falls through to return
                // the empty ret.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceError, "Error in GetXML for Table");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceError, e.Message);
                VsaiDB2Trace.FncData(382, 1, "Error in GetXML for Table");
                VsaiDB2Trace.FncData(382, 2, e.StackTrace);
            }


            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceInfo);
            return ret;
        }

        public override void SetXml(string xml)
        {
            // Creation is a load in CreateLike mode; the mode is passed on to the privileges designer.
            SetXmlWithMode(xml, Core.DesignerOpenMode.CreateLike);
        }

        /// <summary>
        /// Reads a UDF XML document into this object, using openMode only when the privileges
        /// designer is opened.
        /// </summary>
        public void SetXmlWithMode(string xml, Core.DesignerOpenMode openMode)
        {
            VSFunc funcProvider;
            try
            {
#pragma warning disable 219
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceInfo);
                VsaiDB2Trace.FncEntry(381);
#pragma warning restore 219
                // Null, empty or whitespace-only input returns at once and changes nothing.
                if (xml != null && xml.Trim().Length != 0)
                {
                    // SQLBody is cleared first, so it stays empty unless routine source is found
                    // later.
                    this.SQLBody = "";
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);

                    XmlNode node;
                    string lenscale;
                    XmlNode privilegesNode;


                    node = doc.SelectSingleNode("NewDataSet/UDF");

                    this.Name = TextUtilities.GetNodeText(node, "FUNCNAME");
                    this.SchemaName = TextUtilities.GetNodeText(node, "FUNCSCHEMA");
                    this.Comment = TextUtilities.GetNodeText(node, "REMARKS");
                    this.SpecificName = TextUtilities.GetNodeText(node, "SPECIFICNAME");
                    // The implementation text is wrapped in single quotes; for example, an
                    // IMPLEMENTATION of lib!fn becomes 'lib!fn'.
                    this.ExternalName = "'" + TextUtilities.GetNodeText(node, "IMPLEMENTATION") + "'";
                    Language = TextUtilities.GetNodeText(node, "LANGUAGE");

                    // Names are formatted only after all raw values are read. SpecificName keeps
                    // the raw value used to fetch the routine source, while FormattedSpecificName
                    // is the form GetXML writes.
                    this.Name = SQLIdentifierFormatter.FormatModelIdentifier(this.Name);
                    this.FormattedSpecificName = SQLIdentifierFormatter.FormatModelIdentifier(this.SpecificName);
                    this.SchemaName = SQLIdentifierFormatter.FormatModelIdentifier(this.SchemaName);
#pragma warning disable 219
                    // Throws InvalidCastException, caught by the outer handler, when Parent is not
                    // a DataConn; a null Parent instead takes the else branch below.
                    DataConn DbConn = (DataConn)Parent;
#pragma warning restore 219

                    if (DbConn != null && DbConn.VsConnInst != null)
                    {
                        XmlNodeList functionNodeList = node.SelectNodes("COLUMNS/COLUMN");

                        string colName, dataType;
                        colName = null; dataType = null;
                        // Builds the parenthesised parameter list. For example, PARMNAME A with
                        // TYPENAME INTEGER, then B with DECIMAL, LENGTH 5 and SCALE 2, gives ("A"
                        // INTEGER, "B" DECIMAL(5,2)), provided the flags mark DECIMAL as taking
                        // both a length and a scale.
                        StringBuilder sBuild = new StringBuilder("(", 200);
                        foreach (XmlNode columnNode in functionNodeList)
                        {
                            colName = TextUtilities.GetNodeText(columnNode, "PARMNAME");
                            // The parameter name is quoted exactly as read from the XML.
                            sBuild.Append("\"");
                            sBuild.Append(colName);
                            dataType = TextUtilities.GetNodeText(columnNode, "TYPENAME");
                            sBuild.Append("\" ");
                            sBuild.Append(dataType);
                            // lenscale is empty and isLong is false, so the type is classified
                            // from its name alone.
                            lenscale = "";
                            bool isLong = false;
                            ArrayList typeDef = DataTypeUtil.GetDB2DataTypeAsParameters(dataType, lenscale, isLong);
                            // The first element of the returned list holds the type flags that
                            // InferDataTypeFromFlags decodes.
                            int typeFlags = (int)typeDef[0];
                            bool[] types = new bool[3];
                            types = DataTypeUtil.InferDataTypeFromFlags(typeFlags);

                            // types[0] means the type takes a length and a scale, and types[1]
                            // means it takes a length only. Otherwise only the type name is
                            // written, and types[2] is not consulted here.
                            if (types[0])
                            {
                                sBuild.Append("(");
                                sBuild.Append(TextUtilities.GetNodeText(columnNode, "LENGTH"));
                                sBuild.Append(",");
                                sBuild.Append(TextUtilities.GetNodeText(columnNode, "SCALE"));
                                sBuild.Append(")");
                            }

                            else if (types[1])
                            {
                                sBuild.Append("(");
                                sBuild.Append(TextUtilities.GetNodeText(columnNode, "LENGTH"));
                                sBuild.Append(")");
                            }

                            sBuild.Append(", ");

                        }

                        // Every parameter is followed by ", ", so the last two characters are
                        // removed. With no COLUMN nodes the builder holds only "(" and nothing is
                        // removed, leaving "()".
                        if (sBuild.Length >= 2)
                        {
                            sBuild.Remove(sBuild.Length - 2, 2);
                        }
                        sBuild.Append(")");
                        this.ReturnsClause = sBuild.ToString();
                        funcProvider = DbConn.VsConnInst.FuncFolderProvider;
                        string sqlBody;
                        sqlBody = "";
                        // Uses the raw SpecificName as read, but the already formatted SchemaName
                        // and Name.
                        sqlBody = funcProvider.GetRoutineSource(SchemaName, SpecificName, Name);
                        try
                        {
                            // The provider's result is first tried as a file path. If reading it
                            // throws for any reason, the result itself is used as the SQL text.
                            if (sqlBody != null && sqlBody.Length != 0)
                            {
                                string routineText = null;
                                try
                                {
                                    routineText = File.ReadAllText(sqlBody);
                                }
                                catch
                                {
                                    routineText = sqlBody;
                                }
                                // A null or empty provider result leaves SQLBody as the empty
                                // string set earlier.
                                SQLBody = routineText;
                            }
                        }
                        catch (IOException ioEx)
                        {
                            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceError, "Error in SetXML for SP - Cannot read SQL Body ");
                            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceError, ioEx.Message);
                            VsaiDB2Trace.FncData(381, 2, "Error in SetXML for SP - Cannot read SQL Body ");
                            VsaiDB2Trace.FncData(381, 3, ioEx.StackTrace);
                        }


                        // Handle Privileges
                        privilegesNode = doc.SelectSingleNode("NewDataSet/UDF/PRIVILEGEROUTINES");
                        string xmlText = "";
                        if (privilegesNode != null)
                        {
                            xmlText = privilegesNode.OuterXml;
                            // SetXml passes CreateLike here, and other callers choose their own
                            // mode.
                            OpenDesigner(xmlText, openMode);
                        }
                    }
                    else
                    {
                        // Name, schema, comment, specific name, external name and language are
                        // already set at this point, but ReturnsClause is not rebuilt and SQLBody
                        // stays empty.
                        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceError, "Cannot set procedure's xml, since dataConnection is null");
                        VsaiDB2Trace.FncData(381, 1, "Cannot set procedure's xml, since dataConnection is null");
                        return;
                    }

                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                // Any failure, for example malformed XML in LoadXml, is logged and swallowed.
                // Properties assigned before the failure keep their new values.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceError, "Error in SetXML for SP ");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceError, e.Message);
                VsaiDB2Trace.FncData(381, 4, "Error in SetXML for SP ");
                VsaiDB2Trace.FncData(381, 5, e.StackTrace);
            }


            // Reached after the try block completes or an exception is caught; the early returns
            // inside the try block leave the method before this exit trace.
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Function).TraceInfo);
        }

        #endregion
    }
}
