/*
 * Normalizes column metadata and writes the table's primary key as XML. ApplyColumnTypeDetails
 * edits a ColumnDefinition2 in place through its ref parameter: it decodes a packed
 * DATETIME/INTERVAL qualifier from Length, splits an NVARCHAR length into Reserve and Length, then
 * quotes or trims the default value. AppendPrimaryKeysXml adds a PRIMARYKEYS/PRIMARYKEY subtree
 * under the given parent using createAndAppendNode, with one COLUMN element per entry in the key's
 * column list.
 */
using System;
using System.Xml;
using System.Collections;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.DataType.Common;
namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	/// This class is used to represent an  object.
	/// </summary>
	public partial class TableConstraints : Table, ITable
	{
		/// <summary>
		/// Steps run in a fixed order: qualifier, then NVARCHAR split, then default value. The
		/// method returns early when DefaultValue is null, so the first two steps still apply.
		/// DataType must be non-null because every branch trims it.
		/// </summary>
		private void ApplyColumnTypeDetails ( ref ColumnDefinition2 column )
		{
			if ( column.DataType.Trim().Equals( VSDataType.SQL_TYPE_DATETIME ) ||
				column.DataType.Trim().Equals( VSDataType.SQL_TYPE_INTERVAL ) )
			{
				string qualifier = "";
				int encoded = Convert.ToInt32( column.Length );
				// Shift binds tighter than &, so the start code is bits 4 to 7 and the end code is
				// the low 4 bits. For example, 74 gives start 4 (DAY) and end 10 (SECOND),
				// producing "DAY TO SECOND".
				int startCode = encoded >> 4 & 15;
				int endCode = encoded & 15;
				string startQualifier = "";
				string endQualifier = "";

				// A start code with no matching case leaves startQualifier empty, so the check
				// below sets TimeQualifier to an empty string.
				switch ( startCode )
				{
					case 0:
						startQualifier = "YEAR";
						break;
					case 2:
						startQualifier = "MONTH";
						break;
					case 4:
						startQualifier = "DAY";
						break;
					case 6:
						startQualifier = "HOUR";
						break;
					case 8:
						startQualifier = "MINUTE";
						break;
					case 10:
						startQualifier = "SECOND";
						break;
				}

				// Only end codes 11 to 15 map to FRACTION precisions, so a fraction can end a
				// qualifier but never start one.
				switch ( endCode )
				{
					case 0:
						endQualifier = "YEAR";
						break;
					case 2:
						endQualifier = "MONTH";
						break;
					case 4:
						endQualifier = "DAY";
						break;
					case 6:
						endQualifier = "HOUR";
						break;
					case 8:
						endQualifier = "MINUTE";
						break;
					case 10:
						endQualifier = "SECOND";
						break;
					case 11:
						endQualifier = "FRACTION(1)";
						break;
					case 12:
						endQualifier = "FRACTION(2)";
						break;
					case 13:
						endQualifier = "FRACTION(3)";
						break;
					case 14:
						endQualifier = "FRACTION(4)";
						break;
					case 15:
						endQualifier = "FRACTION(5)";
						break;
				}

				if ( ( startQualifier != null ) && ( startQualifier.Trim().Length != 0 ) )
				{
					qualifier = string.Concat( startQualifier, " TO ", endQualifier );
				}

				column.TimeQualifier = qualifier;
			}

			if ( column.DataType.Trim().Equals( VSDataType.SQL_TYPE_NVARCHAR ) )
			{
				int length = Convert.ToInt32( column.Length );
				// A negative value is a 16-bit quantity read as signed, and adding 65536 restores
				// its unsigned value.
				if ( length < 0 )
				{
					length += 65536;
				}

				// The high byte goes to Reserve and the low byte stays as Length. For example,
				// 2660 gives Reserve 10 and Length 100.
				column.Reserve = length / 256;
				column.Length = length - length / 256 * 256;
			}

			if ( column.DefaultValue == null )
				return;

			string defaultValue = column.DefaultValue.Trim();

			if ( column.DataType.Trim().Equals( VSDataType.SQL_TYPE_CHAR ) ||
				column.DataType.Trim().Equals( VSDataType.SQL_TYPE_NCHAR ) ||
				column.DataType.Trim().Equals( VSDataType.SQL_TYPE_NVARCHAR ) ||
				column.DataType.Trim().Equals( VSDataType.SQL_TYPE_VARCHAR ) ||
				column.DataType.Trim().Equals( VSDataType.SQL_TYPE_BOOLEAN ) ||
				column.DataType.Trim().Equals( VSDataType.SQL_TYPE_LVARCHAR ) )
			{
				// Character-like and boolean defaults are wrapped in single quotes unless they are
				// one of these bare keywords.
				if ( defaultValue != "CURRENT" && defaultValue != "NULL" &&
					defaultValue != "DBSERVERNAME" && defaultValue != "TODAY" &&
					defaultValue != "USER" )
				{
					defaultValue = string.Concat( "'", defaultValue, "'" );
				}
			}
			else
			{
				// Any other type keeps only the text after the first space. For example, "abc 42"
				// becomes "42", and a value without a space is left unchanged.
				int spaceIndex = defaultValue.IndexOf( " " );
				if ( spaceIndex != -1 )
				{
					defaultValue = defaultValue.Substring( spaceIndex ).Trim();
				}
			}

			column.DefaultValue = defaultValue;
		}

		private void AppendPrimaryKeysXml ( XmlDocument in_xml_doc, XmlNode in_parent ) 
		{
			XmlNode primaryKeysNode = null, childNode = null, colc;
			IEnumerator iterator;
			ColumnDefinition2 dbCol;
			
			try
			{
				VSTrace.EnterIf( VSTrace.GetTraceSwitch(VSComponent.BravoZa).TraceInfo );

				// Nothing is written when there is no key or it has no columns.
				if ( ( this.PrimaryKey == null ) ||
					( this.PrimaryKey.ListOfColumns == null ) || 
					( this.PrimaryKey.ListOfColumns.Count == 0 ) ) 
					return;

				primaryKeysNode = createAndAppendNode ( in_xml_doc, "PRIMARYKEYS", in_parent );

				if ( primaryKeysNode != null ) 
				{
					childNode = createAndAppendNode ( in_xml_doc, "PRIMARYKEY", primaryKeysNode );

					if ( childNode == null )
						return;

					colc = createAndAppendNode ( in_xml_doc, "CONSTNAME", childNode );
					colc.InnerText = this.PrimaryKey.Name;

					colc = createAndAppendNode ( in_xml_doc, "DEFINER", childNode );
					colc.InnerText = this.PrimaryKey.SchemaName;

					colc = createAndAppendNode ( in_xml_doc, "TABNAME", childNode );
					colc.InnerText = this.Name;

					colc = createAndAppendNode ( in_xml_doc, "TABSCHEMA", childNode );
					colc.InnerText = this.SchemaName;

					colc = createAndAppendNode ( in_xml_doc, "TYPE", childNode );
					colc.InnerText = "P";

					XmlNode cols;

					cols = createAndAppendNode ( in_xml_doc, "COLUMNS", childNode );

					if ( cols == null )
						return;

					// Each key of ListOfColumns is written as COLSEQ, and the elements follow the
					// collection's enumeration order.
					iterator = this.PrimaryKey.ListOfColumns.Keys.GetEnumerator();

					while ( iterator.MoveNext() )
					{
						// The COLUMN element is appended before the value check, so an entry that
						// is not a ColumnDefinition2 still leaves an empty COLUMN element.
						childNode = createAndAppendNode ( in_xml_doc, "COLUMN", cols );

						dbCol = this.PrimaryKey.ListOfColumns[iterator.Current] as ColumnDefinition2;

						if ( ( dbCol == null ) || ( childNode == null ) )
							continue;

						colc = createAndAppendNode ( in_xml_doc, "TYPENAME", childNode );
						colc.InnerText = dbCol.DataType;

						colc = createAndAppendNode ( in_xml_doc, "COLNAME", childNode );
						colc.InnerText = dbCol.Name;

						colc = createAndAppendNode ( in_xml_doc, "COLSEQ", childNode );
						colc.InnerText = iterator.Current.ToString();
					}
				}
			}
			catch ( Exception e )
			{
				// Any exception is written to both trace outputs and swallowed, and nodes already
				// appended stay in the document.
				VSTrace.WriteLineIf( VSTrace.GetTraceSwitch(VSComponent.BravoZa).TraceError, "Error in GetXML for Table Primary Keys" );
				VSTrace.WriteLineIf( VSTrace.GetTraceSwitch(VSComponent.BravoZa).TraceError, e.Message );
				VsaiDB2Trace.FncData(418 , 1 , "Error in GetXML for Table Primary Keys" );
				VsaiDB2Trace.FncData(418 , 2 , e.Message );
			}

			VSTrace.ExitIf( VSTrace.GetTraceSwitch(VSComponent.BravoZa).TraceInfo );
		}

	}// end class
}// end namespace
