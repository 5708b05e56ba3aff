/*
 * Turns an XML list of index catalog rows under INDEXS/INDEX into IndexDefinition objects and
 * registers each one in Constraints and in ListOfIndexes. Each INDEX element is one row, and an
 * index with several columns spans several rows. Only the first of a run of adjacent rows with the
 * same name builds an index. All rows carrying that name are then fetched again by XPath to build
 * its ordered column list. Most element names are tried in uppercase first and then in lowercase.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.BravoZa {

  public partial class TableConstraints : Table, ITable {

    /// <summary>
    /// Constraints is cleared only once the XML is known to hold at least one INDEX row, so an
    /// early return keeps the current contents.
    /// </summary>
    public void LoadIndexes(string indexXml, DesignerOpenMode openMode) {
      try {
        // CreateLike returns before anything is parsed or cleared.
        if( openMode == DesignerOpenMode.CreateLike ) {
          return ;
        }
        // Null or whitespace-only input also leaves Constraints and ListOfIndexes as they were.
        if (indexXml == null || indexXml.Trim().Length == 0) {
          return;
        }
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(indexXml);
        XmlNodeList list = xmlDocument.SelectNodes("INDEXS/INDEX");
        if( list == null || list.Count == 0 )
          return;
        // Both collections are rebuilt from scratch here, and Constraints is keyed by the
        // formatted index name.
        Constraints.Clear();
        ListOfIndexes = new List<IIndex>();

        IndexDefinition index = null;
        XmlNode node = null;
        // Holds the unformatted name of the last row that got past the index-type check, and
        // starts empty.
        String indexName = "";
        foreach( XmlNode nd in list ) {
          object indexType;
          node = null;
          node = nd.SelectSingleNode("INDEXTYPE");
          if( node == null ) {
            indexType = nd.SelectSingleNode("indextype");
          } else {
            indexType = node;
          }
          // A row with no index type element is dropped before the name comparison, so it never
          // updates indexName.
          if( indexType == null )
            continue;

          index = new IndexDefinition();
          // In Edit mode loaded indexes get ACTION_FLAG.NONE, and other modes keep the
          // IndexDefinition default.
          if( openMode == DesignerOpenMode.Edit ) {
            index.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();
          }
          node = null;
          node = nd.SelectSingleNode("INDNAME");
          if (node == null) {
            node = nd.SelectSingleNode("indname");
          }
          if (node != null) {
            index.Name = node.InnerXml;
          }
          // rows of the same index follow each other; only the first one is read
          if( indexName == index.Name )
            continue;
          // The name is compared before formatting, and only against the previous row. A name that
          // comes back after a different one is parsed again, but the ContainsKey test at the end
          // drops it.
          indexName = index.Name;

          node = null;
          node = nd.SelectSingleNode("INDSCHEMA");
          if (node == null) {
            node = nd.SelectSingleNode("indschema");
          }
          if (node != null) {
            // Owner and SchemaName both get the row's formatted schema, while TableSchemaName
            // below comes from this table's own SchemaName.
            index.Owner = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);
            index.SchemaName = index.Owner;
          }

          node = null;
          node = nd.SelectSingleNode("TABNAME");
          if (node == null) {
            node = nd.SelectSingleNode("tabname");
          }
          if (node != null) {
            index.TableName = node.InnerXml;
          }

          // Formatting happens only after the duplicate check, and the formatted name becomes the
          // Constraints key.
          index.Name = SQLIdentifierFormatter.FormatModelIdentifier(index.Name);
          index.TableName = SQLIdentifierFormatter.FormatModelIdentifier(index.TableName);
          index.TableSchemaName = SchemaName;
          node = null;
          // These two elements are read only in uppercase, and MINPCTUSED is stored into
          // MINPCTREE.
          if( nd.SelectSingleNode("PCTFREE") != null )
            index.PCTFREE = nd.SelectSingleNode("PCTFREE").InnerXml;
          if( nd.SelectSingleNode("MINPCTUSED") != null )
            index.MINPCTREE = nd.SelectSingleNode("MINPCTUSED").InnerXml;

          String reverseScans = null;
          node = null;
          node = nd.SelectSingleNode("REVERSE_SCANS");
          if( node != null )
          {
            reverseScans = node.InnerXml;
            // A "Y" sets AllowReverseScan to true and an "N" sets it to false. Any other value
            // leaves the property unchanged.
            if (reverseScans.Trim().ToUpper() == "Y" )
              index.AllowReverseScan = true;
            if( reverseScans.Trim().ToUpper() == "N" )
              index.AllowReverseScan = false;
          }

          node = null;
          node = nd.SelectSingleNode("USER_DEFINED");
          if (node == null)
          {
            node = nd.SelectSingleNode("user_defined");
          }
          if (node != null)
          {
            // "1" marks the index as not system generated, while any other text, including empty,
            // marks it as system generated; a missing element keeps the default.
            String strNode = node.InnerXml;
            if (strNode == "1")
              index.SystemGenerated = false;
            else
              index.SystemGenerated = true;
          }

          // Any error reading these elements is swallowed so the rest of the row still loads.
          // BTSIndex and Operator are set only when bts is exactly "bts".
          try
          {
            node = nd.SelectSingleNode("bts");
            if (node != null)
            {
              String btsValue = node.InnerXml;
              if (btsValue == "bts")
              {
                index.BTSIndex = true;
                node = nd.SelectSingleNode("OpClass");
                if (node != null)
                  index.Operator = node.InnerXml;
              }
            }
          }
          catch
          {
          }

          String indType = null;
          node = null;
          // The type code is mapped to a display type. REG and b give a non-clustered relational
          // index, CLUS gives a clustered one and XVIL gives an XML index. The "b" test is
          // case-sensitive, while the others ignore case.
          node = nd.SelectSingleNode("INDEXTYPE");
          if (node == null)
          {
            node = nd.SelectSingleNode("indextype");
          }
          if (node != null)
          {
            indType = node.InnerXml;
            if (indType.Trim().ToUpper() == "REG")
            {
              indType = "Relational Index";
              index.IndexType = indType;
              index.Cluster = false;
            }
            if (indType.Trim() == "b")
            {
              indType = "Relational Index";
              index.IndexType = indType;
              index.Cluster = false;
            }
            else if (indType.Trim().ToUpper() == "CLUS")
            {
              indType = "Relational Index";
              index.IndexType = indType;
              index.Cluster = true;
            }
            else if (indType.Trim().ToUpper() == "XVIL")
            {
              indType = "XML Index";
              index.IndexType = indType;
            }
            else if (nd.SelectSingleNode("PATTERN") != null && nd.SelectSingleNode("PATTERN").InnerXml.Length > 0)
            {
              indType = "XML Index";
              index.IndexType = indType;
            }
            else if (nd.SelectSingleNode("TYPENAME") != null && nd.SelectSingleNode("TYPENAME").InnerXml.ToUpper() != "XML")
            {
              indType = "Relational Index";
              index.IndexType = indType;
              index.Cluster = false;
            }
            else if (nd.SelectSingleNode("typename") != null && nd.SelectSingleNode("typename").InnerXml.ToUpper() != "XML")
            {
              indType = "Relational Index";
              index.IndexType = indType;
              index.Cluster = false;
            }
            else if (indType == "" && nd.SelectSingleNode("TYPENAME") != null && nd.SelectSingleNode("TYPENAME").InnerXml.ToUpper() == "XML")
            {
              indType = "XML Index";
              index.IndexType = indType;
            }
          }

          // When present, CLUSTERING overrides the Cluster value set from the type code: "Y" in
          // any case gives true, and anything else gives false.
          if( nd.SelectSingleNode("CLUSTERING") != null ) {
            if( nd.SelectSingleNode("CLUSTERING").InnerXml.ToUpper() == "Y") {
              index.Cluster = true;
            } else {
              index.Cluster = false;
            }
          }
          if( nd.SelectSingleNode("PATTERN") != null )
            index.XMLPattern = nd.SelectSingleNode("PATTERN").InnerXml;
          if( nd.SelectSingleNode("DATATYPE") != null )
            index.DataType = nd.SelectSingleNode("DATATYPE").InnerXml;

          String uniqueRule = null;
          node = null;
          node = nd.SelectSingleNode("UNIQUERULE");
          if (node == null) {
            node = nd.SelectSingleNode("uniquerule");
          }
          // "U", "P" and "0" count as unique, and any other value does not; a missing element
          // leaves IsUnique at its default.
          if( node != null ) {
            uniqueRule = node.InnerXml;
            if (uniqueRule.Trim().ToUpper() == "U")
              index.IsUnique = true;
            else if (uniqueRule.Trim().ToUpper() == "P")
              index.IsUnique = true;
            else if (uniqueRule.Trim().ToUpper() == "0")
              index.IsUnique = true;
            else
              index.IsUnique = false;
          }

          if( nd.SelectSingleNode("REMARKS") != null )
            index.Comment = nd.SelectSingleNode("REMARKS").InnerXml;

          // Collects every row of this index by name. Double quotes in the formatted name are
          // removed so the XPath string literal stays well formed; a name containing "MyIdx" in
          // quotes becomes INDNAME="MyIdx".
          String quote = "\"";
          XmlNodeList indexRows = null;
          if( index.Name.IndexOf( "\"") < 0 )
            indexRows = xmlDocument.SelectNodes("INDEXS/INDEX[INDNAME=" + quote + index.Name + quote + "]" );
          else 
            indexRows = xmlDocument.SelectNodes("INDEXS/INDEX[INDNAME=" + quote + index.Name.Replace("\"","") + quote + "]" );
          // Fallback for lowercase element names.
          if( indexRows == null || indexRows.Count == 0 )
            indexRows = xmlDocument.SelectNodes("INDEXS/INDEX[indname=" + quote + index.Name.Replace("\"","") + quote + "]" );

          // When no type was recognised, IndexType stays null, so no columns are loaded but the
          // index is still registered.
          if( index.IndexType != null ) {
            if( index.IndexType.ToUpper() == "XML INDEX" ) {
              // An XML index keeps only the column name of its first row, the one read here; it
              // has no ordered column list.
              XmlNode colname = nd.SelectSingleNode("COLNAME");
              if (colname == null)
                colname = nd.SelectSingleNode("colname");
              if (colname != null)
                index.Column = colname.InnerXml;
            } else {
              // Relational indexes get a three-column table of name, data type and order, with
              // headers loaded through CNLS. The table is attached to ColumnsList before it is
              // filled.
              IEnumerator ndEnum = indexRows.GetEnumerator();
              DataTable indexColumns = new DataTable();
              indexColumns.Columns.Add(CNLS.loadString("COL_SEL_WGT_NAME"), typeof(String) );
              indexColumns.Columns.Add(CNLS.loadString("COL_SEL_WGT_DATATYPE"), typeof(String) );
              indexColumns.Columns.Add(CNLS.loadString("COL_SEL_WGT_ORDER"), typeof(String) );
              index.ColumnsList = indexColumns;
              // Keying by COLSEQ orders the columns by sequence whatever the row order, so rows
              // with COLSEQ 2 then 1 list column 1 first. Rows without COLSEQ are left out. A
              // repeated or non-integer COLSEQ throws and ends the whole load through the outer
              // catch.
              SortedList<int, XmlNode> columnOffset = new SortedList<int, XmlNode>();
              while( ndEnum.MoveNext() ) {
                XmlNode nodeChild = ndEnum.Current as XmlNode;
                XmlNode colseq = nodeChild.SelectSingleNode( "COLSEQ");
                if( colseq == null ) {
                  colseq = nodeChild.SelectSingleNode("colseq");
                }
                if( colseq != null )
                  columnOffset.Add(int.Parse(colseq.InnerText), nodeChild);
              }
              using (IEnumerator<KeyValuePair<int, XmlNode>> enumerator = columnOffset.GetEnumerator())
              {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<int, XmlNode> entry = enumerator.Current;
                    object[] dataRow = new object[3];
                    XmlNode columnRow = entry.Value;
                    XmlNode colname = columnRow.SelectSingleNode("COLNAME");
                    if (colname == null)
                    {
                        colname = columnRow.SelectSingleNode("colname");
                    }
                    if (colname != null)
                    {
                        // A row without a column name leaves the name cell null.
                        dataRow[0] = SQLIdentifierFormatter.FormatModelIdentifier(colname.InnerXml);
                    }
                    String sortOrder = null;
                    XmlNode colorder = columnRow.SelectSingleNode("COLORDER");
                    if (colorder == null)
                    {
                        colorder = columnRow.SelectSingleNode("colorder");
                    }
                    // A maps to Asc and D maps to Desc, and any other value leaves the order cell
                    // null.
                    if (colorder != null)
                    {
                        sortOrder = colorder.InnerXml;
                        if (sortOrder.Trim().ToUpper() == "A")
                        {
                            dataRow[2] = "Asc";
                        }
                        else if (sortOrder.Trim().ToUpper() == "D")
                        {
                            dataRow[2] = "Desc";
                        }
                    }
                    XmlNode typename = columnRow.SelectSingleNode("TYPENAME");
                    if (typename == null)
                    {
                        typename = columnRow.SelectSingleNode("typename");
                    }
                    // With no TYPENAME the data type is taken from the operator name by substring.
                    // For example "bts_varchar_ops" contains "_VARCHAR_" and gives VARCHAR, and no
                    // match leaves the cell null.
                    if (typename != null)
                    {
                        dataRow[1] = typename.InnerXml;
                    }
                    else
                    {
                        if (index.Operator.ToUpper().IndexOf("_VARCHAR_") >= 0)
                            dataRow[1] = "VARCHAR";
                        else if (index.Operator.ToUpper().IndexOf("_CHAR_") >= 0)
                            dataRow[1] = "CHAR";
                        else if (index.Operator.ToUpper().IndexOf("_BLOB_") >= 0)
                            dataRow[1] = "BLOB";
                        else if (index.Operator.ToUpper().IndexOf("_CLOB_") >= 0)
                            dataRow[1] = "CLOB";
                        else if (index.Operator.ToUpper().IndexOf("_NCHAR_") >= 0)
                            dataRow[1] = "NCHAR";
                        else if (index.Operator.ToUpper().IndexOf("_NVARCHAR_") >= 0)
                            dataRow[1] = "NVARCHAR";
                        else if (index.Operator.ToUpper().IndexOf("_LVARCHAR_") >= 0)
                            dataRow[1] = "LVARCHAR";
                    }
                    // With the name column unique, a repeated column name throws on Rows.Add. The
                    // empty catch drops that row but keeps the rows already added.
                    indexColumns.Columns[0].Unique = true;
                    try
                    {
                        indexColumns.Rows.Add(dataRow);
                    }
                    catch
                    {
                    }
                }
              }
            }
          }

          if( ListOfIndexes == null )
            ListOfIndexes = new List<IIndex>();

          // A nameless index or a name already in Constraints is skipped, so the first definition
          // for a name wins.
          if( index.Name != null && !Constraints.ContainsKey(index.Name) ) {
            Constraints.Add(index.Name, index);
            ListOfIndexes.Add(index);
          }
        }
      }
      catch (System.Exception ex)
      {
        // An exception stops the processing of all remaining rows without rethrowing. Indexes
        // added before it stay in both collections, and the message and stack trace go to the two
        // trace channels.
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DF).TraceError, "Error in setting xml for Indexes");
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DF).TraceError, ex.Message);
        VsaiDB2Trace.FncData(420, 1, "Error in setting xml for Indexes");
        VsaiDB2Trace.FncData(420, 2, ex.StackTrace);
      }
    }
  }
}
