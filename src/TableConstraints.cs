/*
 * Holds a table's primary key, unique keys, foreign keys, index list and check constraints, and
 * writes the table out as a NewDataSet/TABLE XML string. GetXML and GetXmlFiltered both write the
 * same header elements: TABNAME, TBSPACE, TABSCHEMA and REMARKS. They then hand the same
 * XmlDocument and TABLE node to the section appenders (AppendColumns and the key and
 * check-constraint helpers), which add their own children in call order. Any exception in either
 * writer is traced and swallowed, so the caller gets an empty string instead of an exception. The
 * TableSpace and TableType setters turn blank input into null and run other input through
 * TextUtilities.NormalizeName.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Collections;
using System.Xml.Serialization;
using System.Xml;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using System.Collections.Generic;
using System.Xml.XPath;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui;


namespace IBM.Data.Tools.BravoZa
{
    public partial class TableConstraints : Table, ITable
    {
        public static int CopyCounter;
        /// <summary>
        /// The ITable.PrimaryKeyProp setter writes this field with a direct cast, so assigning a
        /// non-null IPrimaryKey that is not a PrimaryKeyObject throws InvalidCastException.
        /// </summary>
        public PrimaryKeyObject PrimaryKey;
        private bool isInformixConnection;
		public SortedList UniqueKeys;
		public SortedList ForeignKeys;
		/// <summary>
		/// This list is exposed through ITable.IndexListProp, not through a property named after
		/// constraints.
		/// </summary>
		public SortedList Constraints;
		public SortedList CheckConstraints;
        private int defaultKeyCounter;
		protected string TableTypeValue;
		/// <summary>
		/// This field starts at VSTable.DEFAULT_TABLESPACE, so a table whose TableSpace was never
		/// set writes that default into TBSPACE. Assigning a blank value through the setter
		/// replaces it with null.
		/// </summary>
		protected string TableSpaceValue = VSTable.DEFAULT_TABLESPACE;

		#region ITable implementation

		/// <summary>
		/// These explicit interface members are reachable only through an ITable reference. They
		/// read and replace the same public fields, so a list assigned here is the one that GetXML
		/// serializes.
		/// </summary>
		IPrimaryKey ITable.PrimaryKeyProp
		{
			get { return PrimaryKey; }
			set { PrimaryKey = (PrimaryKeyObject)value; }
		}
		SortedList ITable.UniqueKeyListProp
		{
			get { return UniqueKeys; }
			set { UniqueKeys = value; }
		}
		SortedList ITable.ForeignKeyListProp
		{
			get { return ForeignKeys; }
			set { ForeignKeys = value; }
		}
		SortedList ITable.IndexListProp
		{
			get { return Constraints; }
			set { Constraints = value; }
		}
		SortedList ITable.CheckConstraintListProp
		{
			get { return CheckConstraints; }
			set { CheckConstraints = value; }
		}
		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string TableSpace
		{
			get { return TableSpaceValue; }
			set 
			{ 
				// Null, empty and whitespace-only input all store null (for example "   " becomes
				// null), and any other value is stored normalized. A caller can therefore clear
				// the default tablespace but cannot store a blank string.
				if( value != null && value.Trim().Length > 0)
				{
					TableSpaceValue = TextUtilities.NormalizeName(value); 
				}
				else
				{
					TableSpaceValue = null;
				}
			}
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string TableType
		{
			get { return TableTypeValue; }
            set
            {
                // This uses the same blank-to-null rule as TableSpace. Unlike TableSpaceValue, the
                // backing field has no initial value, so TableType is null until it is set.
                if (value != null && value.Trim().Length > 0 )
                {
                    TableTypeValue = TextUtilities.NormalizeName(value);
                }
                else
                {
                    TableTypeValue = null;
                }
            }
		}
		#endregion ITable implementation

        /// <summary>
        /// The four lists are created here so that the interface getters and the serializers start
        /// with empty lists instead of null. Only a null assigned later through the ITable setters
        /// brings null back.
        /// </summary>
        public TableConstraints() : base()
		{
			UniqueKeys = new SortedList();
			ForeignKeys = new SortedList();
			CheckConstraints = new SortedList();
			Constraints = new SortedList();
        }


        public override string GetXML()
        {
            // This empty string is the failure result: it is still the return value when the TABLE
            // node cannot be created or when any step throws.
            string outString = "";
            XmlDocument doc = new XmlDocument();
            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceInfo);
                VsaiDB2Trace.FncEntry(425);
                XmlElement rootElt = doc.CreateElement("NewDataSet");
                doc.AppendChild(rootElt);
                XmlNode tableNode = null;

                tableNode = createAndAppendNode(doc, "TABLE", rootElt);
                // A null TABLE node ends the method with an empty string. Because this return sits
                // inside the try, it also skips the ExitIf trace at the end of the method.
                if (tableNode == null)
                {
                    return outString;
                }
                XmlNode tempNode = null;
                tempNode = createAndAppendNode(doc, "TABNAME", tableNode);
                if (tempNode != null)
                {
                    tempNode.InnerText = Name;
                }

                tempNode = null;
                tempNode = createAndAppendNode(doc, "TBSPACE", tableNode);
                if (tempNode != null)
                {
                    tempNode.InnerText = TableSpace;
                }

                tempNode = null;
                tempNode = createAndAppendNode(doc, "TABSCHEMA", tableNode);
                if (tempNode != null)
                {
                    tempNode.InnerText = SchemaName;
                }

                tempNode = null;
                tempNode = createAndAppendNode(doc, "REMARKS", tableNode);
                if (tempNode != null)
                {
                    tempNode.InnerText = Comment;
                }

                // The call order fixes the order of the children under TABLE: columns first, then
                // primary, unique and foreign keys, then check constraints. AppendColumns catches
                // its own exceptions, so a failure there is traced inside it and the later
                // sections are still written.
                AppendColumns(doc, tableNode);
                AppendPrimaryKeysXml(doc, tableNode);
                AppendUniqueKeys(doc, tableNode);
                WriteForeignKeys(doc, tableNode);
                GetCheckConstraintsXml(doc, tableNode);

                // The document is serialized only after every section has run. An exception raised
                // before this point leaves outString empty, so the caller gets "" rather than
                // partial XML.
                outString = doc.OuterXml;
            }
            catch (Exception e)
            {
                // The exception is logged to both trace channels and then dropped, and execution
                // falls through to the exit trace and the empty return.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceError, "Error in GetXML for Table");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceError, e.Message);
                VsaiDB2Trace.FncData(425, 1, "Error in GetXML for Table Columns");
                VsaiDB2Trace.FncData(425, 2, e.Message);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceInfo);
            return outString;
        }

        /// <summary>
        /// Writes the same TABLE document as GetXML, but each section is gated by a flag. Only
        /// indices 0, 1 and 4 are read: 0 gates columns, 1 gates primary, unique and foreign keys
        /// together, and 4 gates check constraints. The array needs at least five elements. A
        /// shorter or null array throws inside the try, is only traced, and the method returns an
        /// empty string.
        /// </summary>
        public string GetXmlFiltered(bool[] generateEachPropertyForRetreivingTableInfo)
        {
            string outString = "";
            XmlDocument doc = new XmlDocument();
            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceInfo);
                VsaiDB2Trace.FncEntry(424);
                XmlElement rootElt = doc.CreateElement("NewDataSet");
                doc.AppendChild(rootElt);
                XmlNode tableNode = null;

                tableNode = createAndAppendNode(doc, "TABLE", rootElt);
                if (tableNode == null)
                {
                    // As in GetXML, this early return skips the exit trace and yields an empty
                    // string.
                    return outString;
                }
                XmlNode tempNode = null;

                tempNode = createAndAppendNode(doc, "TABNAME", tableNode);
                if (tempNode != null)
                {
                    tempNode.InnerText = Name;
                }

                tempNode = null;
                tempNode = createAndAppendNode(doc, "TBSPACE", tableNode);
                if (tempNode != null)
                {
                    tempNode.InnerText = TableSpace;
                }

                tempNode = null;
                tempNode = createAndAppendNode(doc, "TABSCHEMA", tableNode);
                if (tempNode != null)
                {
                    tempNode.InnerText = SchemaName;
                }

                tempNode = null;
                tempNode = createAndAppendNode(doc, "REMARKS", tableNode);
                if (tempNode != null)
                {
                    tempNode.InnerText = Comment;
                }

                // Flags are read only after the header elements are in place, so a flag array that
                // is too short throws here. That is caught below, and the result is "" even though
                // the header was built.
                if (generateEachPropertyForRetreivingTableInfo[0])
                {
                    AppendColumns(doc, tableNode);
                }

                // Primary, unique and foreign keys share one flag and cannot be written
                // separately.
                if (generateEachPropertyForRetreivingTableInfo[1])
                {
                    AppendPrimaryKeysXml(doc, tableNode);
                    AppendUniqueKeys(doc, tableNode);
                    WriteForeignKeys(doc, tableNode);
                }

                if (generateEachPropertyForRetreivingTableInfo[4])
                {
                    GetCheckConstraintsXml(doc, tableNode);
                }

                outString = doc.OuterXml;
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceError, "Error in GetXML for Table");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceError, e.Message);
                VsaiDB2Trace.FncData(424, 1, "Error in GetXML for Table Columns");
                VsaiDB2Trace.FncData(424, 2, e.Message);
             }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceInfo);

            return outString;
        }

        /// <summary>
        /// create the XML portion for all of the columns and the SortedList which contains them
        /// </summary>
        private void AppendColumns(XmlDocument doc, XmlNode outerNode)
        {
            IEnumerator columnListKeys;
            XmlNode columnNode = null;
            ColumnDefinition2 c = null;
            XmlNode tempNode = null;
            try
            { 
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceInfo);
                VsaiDB2Trace.FncEntry(423);
                // A null or empty column list writes no COLUMNS element at all, rather than an
                // empty one. This return is inside the try, so the exit trace at the end of the
                // method is skipped.
                if (ListOfColumns == null)
                {
                    return;
                }
                if (ListOfColumns.Count == 0)
                {
                    return;
                }

                // Columns are written in the order this key enumerator yields them, and each key
                // is also written out as COLNO.
                columnListKeys = ListOfColumns.Keys.GetEnumerator();
                XmlNode columnListNode = null;
                columnListNode = createAndAppendNode(doc, "COLUMNS", outerNode);

                if (columnListNode != null)
                {
                    while (columnListKeys.MoveNext())
                    {
                        columnNode = null;
                        // The COLUMN node is requested before the entry is checked, so an entry
                        // that is not a ColumnDefinition2 can leave an empty COLUMN element in the
                        // output.
                        columnNode = createAndAppendNode(doc, "COLUMN", columnListNode);

                        // The "as" cast yields null for entries of any other type, and the loop
                        // skips them instead of throwing.
                        c = ListOfColumns[columnListKeys.Current] as ColumnDefinition2;
                        if (c == null || columnNode == null)
                        {
                            continue;
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "COLNAME", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.Name;
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "TYPESCHEMA", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.DataTypeSchema;
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "TYPENAME", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.DataType;
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "LENGTH", columnNode);
                        if (tempNode != null)
                        {
                            // Numeric and flag values are written with ToString(), so the XML
                            // carries their default text form, for example a Length of 10 becomes
                            // "10".
                            tempNode.InnerText = c.Length.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "SCALE", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.Scale.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "NULLS", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.AllowNulls.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "COLNO", columnNode);
                        if (tempNode != null)
                        {
                            // COLNO comes from the list key, not from a property of the column. A
                            // column stored under key 3 is written as "3", whatever its position
                            // in the output.
                            tempNode.InnerText = columnListKeys.Current.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "ISIDENTITY", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.IsIdentity.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "COMMENT", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.Comment;
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "DEFAULTVALUE", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.DefaultValue;
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "FORMULA", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.Formula;
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "IDENTITYINCREMENT", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.IdentityIncrement.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "IDENTITYSEED", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.IdentitySeed.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "ISBINARYDATA", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.IsBinaryData.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "ISPERSISTED", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.IsPersisted.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "NUMROWSTOPERSIST", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.NumRowsToPersist.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "PRECISION", columnNode);
                        if (tempNode != null)
                        {
                            tempNode.InnerText = c.Precision.ToString();
                        }

                        tempNode = null;
                        tempNode = createAndAppendNode(doc, "UNITS", columnNode);
                        // UNITS is the only column field that is checked for null before it is
                        // written, so a column without units gets an empty UNITS element.
                        if (tempNode != null && c.Units != null)
                        {
                            tempNode.InnerText = c.Units;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // This catch swallows the error, so GetXML and GetXmlFiltered go on to the key
                // sections with whatever COLUMN elements were added before the failure. The
                // detailed trace records the stack trace rather than the message.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceError, "Error in GetXML for Table Columns");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceError, e.Message);
                VsaiDB2Trace.FncData(423, 1, "Error in GetXML for Table Columns");
                VsaiDB2Trace.FncData(423, 2, e.StackTrace);
             }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.XML).TraceInfo);
        }

        /// <summary>
        /// Loads the object from its XML in New designer mode.
        /// </summary>
        public override void SetXml(string name)
        {
            // This overload passes the argument on unchanged and always uses
            // DesignerOpenMode.CreateLike. To load in another mode, callers must use the
            // two-argument overload directly.
            SetXml(name, Core.DesignerOpenMode.CreateLike);
        }
    }
}
