/*
 * Loads a table's unique keys from an XML result set and writes its foreign keys out as XML.
 * LoadUniqueKeys reads one UNIQUEKEY row per key column. It groups rows by constraint name into
 * UniqueKeyObject entries, numbered from 1 in order of first appearance, and gives each key an
 * ordered column list. WriteForeignKeys appends a FOREIGNKEYS element to a caller-supplied
 * document, with one child for each foreign key that is not marked for drop. Both methods catch
 * every exception and only trace it, so the caller gets no error, and state built before the
 * failure stays in place.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.BravoZa
{
    /// <summary>
    /// Model object for a table together with its key constraints.
    /// </summary>
    public partial class TableConstraints : Table, ITable
    {
        /// <summary>
        /// LoadUniqueKeys sets the UniqueKeys property
        /// </summary>
        /// <param name="xmlString">XML string needs to be parsed</param>
        /// <param name="openMode">Mode the designer was opened in</param>
        public void LoadUniqueKeys( string xmlString , Core.DesignerOpenMode openMode)
        {
            int count;
            XmlNodeList uniqueKeyNodes;
            IEnumerator enumerator=null;
            DataConn dataConn;
            XmlNode xmlNode;
            // Keys are stored in UniqueKeys under 1, 2, 3, ... in the order their names first
            // appear, matching their index in keyNames plus one.
            int uk_count=1;
            string keyName="";

            // Distinct constraint names in order of first appearance, used to tell a key's first
            // row from its later column rows.
            ArrayList keyNames = new ArrayList();
            bool newKey = false;

            try
            {
                XmlNode ukNode;
                String colName="", dataType="", identityGenValue="";
                XmlDocument modelDocument;
                int colPosition;
                bool isSupportedVersion;
                ColumnDefinition2 column;
                List<string> supportedDataTypes;
                UniqueKeyObject uk;

                // A null or blank string returns before UniqueKeys is cleared, so any keys already
                // loaded are left unchanged.
                if(xmlString == null)
                {
                    return;
                }

                if(xmlString.Trim().Length == 0)
                {
                    return;
                }

                count = 1;

                if(UniqueKeys == null)
                {
                    return;
                }

                // From here on UniqueKeys starts empty. An error or early return below leaves it
                // holding only the keys read so far.
                UniqueKeys.Clear();
                modelDocument=new XmlDocument();
                // With no resolver the document resolves no external DTDs or entities while
                // loading.
                modelDocument.XmlResolver = null;
                modelDocument.LoadXml(xmlString);

                modelDocument.SelectSingleNode("UNIQUEKEYS");
                // <UNIQUEKEYS>
                uniqueKeyNodes=modelDocument.SelectNodes("UNIQUEKEYS/UNIQUEKEY");

                if(uniqueKeyNodes == null)
                {
                    return;
                }

                // <UNIQUEKEYS/UNIQUEKEY>
                enumerator = uniqueKeyNodes.GetEnumerator();

                // A Parent that is not a DataConn makes this cast throw, which ends loading
                // through the catch with UniqueKeys already cleared.
                dataConn = (DataConn)Parent;

                if(dataConn == null || dataConn.VsConnInst == null)
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.FS_MODEL_OBJECTS).TraceError,"vsConn is null");
                    return;
                }

                xmlNode=null;

                // Each row describes one column of one key. For rows (UK1, A), (UK1, B), (UK2, C),
                // the loop builds key 1 named UK1 with columns A and B, then key 2 named UK2 with
                // column C.
                while(enumerator.MoveNext() )
                {
                    ukNode = enumerator.Current as XmlNode;

                    if(ukNode == null)
                    {
                        continue;
                    }

                    // Get Key Name
                    xmlNode=null;
                    xmlNode=ukNode.SelectSingleNode("CONSTNAME");

                    if(xmlNode != null)
                    {
                        keyName = xmlNode.InnerXml;
                    }

                    // An empty CONSTNAME, or a missing one before any name has been read, leaves
                    // keyName empty and the row is skipped.
                    if(keyName == null || keyName.Length == 0)
                    {
                        continue;
                    }

                    // Get Data Type
                    xmlNode=null;
                    dataType = "";
                    xmlNode=ukNode.SelectSingleNode("TYPENAME");

                    if(xmlNode != null)
                    {
                        dataType = xmlNode.InnerXml;
                    }

                    identityGenValue = "";
                    xmlNode=null;
                    xmlNode=ukNode.SelectSingleNode("IDENTITY_GENERATION");

                    if(xmlNode !=  null)
                    {
                        identityGenValue = xmlNode.InnerXml;
                    }

                    // A ROWID column generated ALWAYS is left out of the unique key. The test
                    // ignores case and surrounding spaces in both values.
                    if(identityGenValue.Trim().ToUpper().Equals("ALWAYS") && dataType.Trim().ToUpper().Equals("ROWID"))
                    {
                        continue;
                    }

                    // newKey is true only for the first row carrying a given name. Later rows with
                    // that name add columns to the key already created.
                    if(keyNames.Count > 0)
                    {
                        if(!keyNames.Contains(keyName))
                        {
                            newKey = true;
                            keyNames.Add(keyName);
                        }
                        else
                        {
                            newKey = false;
                        }
                    }
                    else
                    {
                        keyNames.Add(keyName);
                        newKey = true;
                    }

                    colName = "";
                    colPosition = -1;
                    xmlNode=null;
                    xmlNode=ukNode.SelectSingleNode("COLNAME");

                    if(xmlNode !=  null)
                    {
                        colName = SQLIdentifierFormatter.FormatModelIdentifier(xmlNode.InnerXml);
                    }

                    xmlNode=null;
                    // The feature flag is read on every row and also decides key renaming in
                    // CreateLike mode below.
                    isSupportedVersion = dataConn.VsConnInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.IS_ALTER_TABLE_IDNTY_DT);

                    // When the provider reports IS_ALTER_TABLE_IDNTY_DT, the columns of each key are
                    // numbered 1, 2, ... in the order of their rows rather than by COLSEQ.
                    // Otherwise a missing or empty COLSEQ leaves the position at -1, and a
                    // non-numeric one throws.
                    if(isSupportedVersion)
                    {
                        colPosition = newKey ? (count = 1) : ++count;
                    }
                    else
                    {
                        xmlNode=ukNode.SelectSingleNode("COLSEQ");

                        if(xmlNode != null && xmlNode.InnerXml.Length != 0)
                        {
                            colPosition=Convert.ToInt32(xmlNode.InnerXml);
                        }

                        xmlNode=null;
                    }

                    column = new ColumnDefinition2(dataConn.VsConnInst);
                    column.Name = colName;
                    // A type in the provider's supported list, or one of the three named SQL types
                    // compared without case, is kept exactly as read. Any other type name goes
                    // through FormatModelIdentifier.
                    supportedDataTypes = dataConn.VsConnInst.GetSupportedDataTypes();

                    if(supportedDataTypes.Contains(dataType))
                    {
                        column.DataType = dataType;
                    }
                    else if(String.Compare(dataType,VSDataType.SQL_TYPE_LONGVARCHAR,true) == 0)
                    {
                        column.DataType = dataType;
                    }
                    else if(String.Compare(dataType,VSDataType.SQL_TYPE_CHARACTER,true) == 0)
                    {
                        column.DataType = dataType;
                    }
                    else if(String.Compare(dataType,VSDataType.SQL_TYPE_LONGVARGRAPHIC,true) == 0)
                    {
                        column.DataType = dataType;
                    }
                    else
                    {
                        column.DataType=(SQLIdentifierFormatter.FormatModelIdentifier(dataType));
                    }

                    // Every loaded key column is marked ascending, whatever the source order was.
                    column.Order = ORDER_TYPES.Ascending.ToString();
                    uk = null;

                    if(newKey)
                    {
                        uk = new UniqueKeyObject();

                        // In Edit mode a loaded key is flagged NONE. Other modes leave the
                        // ActionFlag as UniqueKeyObject sets it.
                        if(openMode == Core.DesignerOpenMode.Edit)
                            uk.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();

                        if(openMode == Core.DesignerOpenMode.CreateLike)
                        {
                            if(isSupportedVersion || dataConn.DbPlatformName.Trim().Equals("AS400") || dataConn.DbPlatformName.Trim().Equals("OS390"))
                            {
                                // Every unique key loaded in CreateLike mode gets a generated name
                                // plus the counter, and the counter advances even when the name is
                                // kept, so suffixes reflect the key's position among all loaded
                                // keys.
                                keyName = UIUtilities.GetANewName(CNLS.loadString("DEFAULT_UKEY_NAME")) + defaultKeyCounter;
                            }
                            defaultKeyCounter++;
                        }

                        uk.Name = SQLIdentifierFormatter.FormatModelIdentifier(keyName);

                        xmlNode=null;
                        xmlNode=ukNode.SelectSingleNode("DEFINER");
                        if(xmlNode != null)
                        {
                            uk.SchemaName = xmlNode.InnerXml;
                        }

                        // ListOfColumns is keyed by position, so two columns of one key with the
                        // same position would collide, and the exception aborts loading through the
                        // catch below.
                        uk.ListOfColumns.Add(colPosition,column);
                        // uk_count advances only when a key is created, so it stays equal to
                        // keyNames.Count and the lookup below can use the index in keyNames.
                        UniqueKeys.Add(uk_count++, uk);
                    }
                    else
                    {
                        // The keys are numbered in the order of keyNames, so the key is found by the
                        // name it was read under, even when CreateLike mode renamed it.
                        uk = UniqueKeys[keyNames.IndexOf(keyName) + 1] as UniqueKeyObject;

                        if(uk != null)
                        {
                            uk.ListOfColumns.Add(colPosition,column);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Any failure is traced under id 415 and swallowed. The caller cannot tell a
                // partial load from a complete one.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.FS_MODEL_OBJECTS).TraceError,"Error in setting xml for Unique Keys");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.FS_MODEL_OBJECTS).TraceError,e.Message);

                VsaiDB2Trace.FncData(415, 1, "Error in setting xml for Unique Keys");
                VsaiDB2Trace.FncData(415, 2, e.Message);
            }
        }


        /// <summary>
        /// Appends FOREIGNKEYS under parentNode with one FOREIGNKEY element per kept key. Each
        /// element holds the name, this table's schema, the referenced table and schema, the update
        /// and delete rules, and both column lists.
        /// </summary>
        private void WriteForeignKeys(XmlDocument modelDocument, XmlNode parentNode)
        {
            XmlNode foreignKeysNode;
            XmlNode foreignKeyNode;
            IEnumerator enumerator=null;
            ForeignKey foreignKey=null;
            XmlNode xmlNode = null;
            string columns = "";
            string colName = "";
            string extColumns = "";
            string extColName = "";
            IEnumerator cols;
            IEnumerator extCols;

            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.FS_MODEL_OBJECTS).TraceInfo);

                // With no foreign keys no FOREIGNKEYS element is written at all. If every key is
                // marked for drop, an empty FOREIGNKEYS element is still appended.
                if(ForeignKeys == null || ForeignKeys.Count == 0)
                {
                    return;
                }

                // Every created node is checked for null. When one is null, its value is simply
                // not written and the remaining elements still are.
                foreignKeysNode = createAndAppendNode(modelDocument, "FOREIGNKEYS", parentNode);

                if(foreignKeysNode != null)
                {
                    // <FOREIGNKEYS></FOREIGNKEY>
                    enumerator = ForeignKeys.Keys.GetEnumerator();

                    while(enumerator.MoveNext() )
                    {
                        // Values that are not ForeignKey objects are skipped.
                        foreignKey = ForeignKeys[enumerator.Current] as ForeignKey;

                        if(foreignKey == null)
                            continue;

                        // Keys whose ActionFlag is DROP, compared without case, are left out of
                        // the output.
                        if(String.Compare(foreignKey.ActionFlag, ServerObject.ACTION_FLAG.DROP.ToString(),true)==0)
                            continue;

                        foreignKeyNode = createAndAppendNode(modelDocument,"FOREIGNKEY",foreignKeysNode);

                        if(foreignKeyNode == null)
                            continue;

                        xmlNode=null;
                        xmlNode=createAndAppendNode(modelDocument,"CONSTNAME",foreignKeyNode);
                        if(xmlNode != null)
                            xmlNode.InnerText=foreignKey.Name;

                        xmlNode=null;
                        xmlNode=createAndAppendNode(modelDocument,"TABSCHEMA",foreignKeyNode);
                        // TABSCHEMA comes from this table, not from the foreign key object.
                        if(xmlNode != null)
                            xmlNode.InnerText=this.SchemaName;

                        xmlNode=null;
                        xmlNode=createAndAppendNode(modelDocument,"REFTABNAME",foreignKeyNode);
                        if(xmlNode != null)
                            xmlNode.InnerText=foreignKey.ForeignKeyTableName;

                        xmlNode=null;
                        xmlNode=createAndAppendNode(modelDocument,"REFTABSCHEMA",foreignKeyNode);
                        if(xmlNode != null)
                            xmlNode.InnerText=foreignKey.ForeignKeyTableSchema;

                        xmlNode=null;
                        xmlNode=createAndAppendNode(modelDocument,"UPDATE_RULE",foreignKeyNode);
                        if(xmlNode != null)
                            xmlNode.InnerText = foreignKey.ActionOnUpdate;

                        xmlNode=null;
                        xmlNode=createAndAppendNode(modelDocument,"DELETE_RULE",foreignKeyNode);
                        if(xmlNode != null)
                            xmlNode.InnerText = foreignKey.ActionOnDelete;

                        //Get the columns of the foreign key
                        cols = foreignKey.ListOfColumns.Keys.GetEnumerator();
                        // Column names are joined in the enumeration order of ListOfColumns, each
                        // followed by a space, so columns X and Y give "X Y ". Values that are not
                        // strings are skipped.
                        columns = "";
                        while(cols.MoveNext())
                        {
                            colName = foreignKey.ListOfColumns[cols.Current] as String;
                            if(colName != null)
                                columns = columns + colName + " ";
                        }

                        xmlNode=null;
                        xmlNode=createAndAppendNode(modelDocument,"FK_COLNAMES",foreignKeyNode);
                        if(xmlNode != null)
                            xmlNode.InnerText = columns;

                        // The referenced key's columns are joined the same way from
                        // ExternalPrimaryKeys. A key with no referenced columns gets an empty
                        // PK_COLNAMES element.
                        extColumns = "";
                        extCols = foreignKey.ExternalPrimaryKeys.Keys.GetEnumerator();
                        while(extCols.MoveNext())
                        {
                            extColName = foreignKey.ExternalPrimaryKeys[extCols.Current] as String;
                            if(extColName != null)
                                extColumns = extColumns + extColName + " ";
                        }

                        xmlNode=null;
                        xmlNode=createAndAppendNode(modelDocument,"PK_COLNAMES",foreignKeyNode);
                        if(xmlNode != null)
                            xmlNode.InnerText = extColumns;
                    }
                }
            }
            catch(Exception e)
            {
                // A failure is traced under id 414 and swallowed. Nodes appended before it stay in
                // modelDocument, and the exit trace below still runs.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.FS_MODEL_OBJECTS).TraceError,"Error in GetXML for Table Foreign Keys");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.FS_MODEL_OBJECTS).TraceError,e.Message);

                VsaiDB2Trace.FncData(414, 1, "Error in GetXML for Table Foreign Keys");
                VsaiDB2Trace.FncData(414, 2, e.Message);
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.FS_MODEL_OBJECTS).TraceInfo);
        }

    }
}
