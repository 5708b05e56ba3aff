/*
 * Reads the COLUMN elements under NewDataSet/TABLE/COLUMNS into ListOfColumns as ColumnDefinition2
 * objects, keyed by a running index that starts at 0. Each COLUMN's child elements are read one at
 * a time: type names are normalized, then length, precision, defaults and identity settings are
 * filled in. When the connection reports provider feature 68, ApplyColumnTypeDetails adjusts each
 * column before it is added. The parent must be a DataConn with a VsConnInst, or the method traces
 * and returns before clearing the list. Any exception is traced and swallowed, so columns added
 * before the failure stay in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using IBM.Data.Tools;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.BravoZa
{
	public partial class TableConstraints : Table, ITable
	{
		/// <summary>
		/// In Edit mode each loaded column gets ActionFlag NONE; in other modes ActionFlag keeps
		/// the value the ColumnDefinition2 constructor gives it.
		/// </summary>
		public void LoadColumns(XmlDocument document, Core.DesignerOpenMode openMode)
		{
			IEnumerator columnEnumerator = default(IEnumerator);
			DataConn dataConn = default(DataConn);
			IBM.Data.Tools.Provider.Common.VSTable tablesProvider = default(IBM.Data.Tools.Provider.Common.VSTable);
			int columnIndex = 0;
			XmlNode node = default(XmlNode);
			XmlNode columnNode = default(XmlNode);
			ColumnDefinition2 column = default(ColumnDefinition2);
			string typeName = default(string);
			List<string> supportedTypes = default(List<string>);
			bool lengthSet = default(bool);
			string generated = default(string);
			string text = default(string);
			bool precisionSet = default(bool);
			try
			{
				XmlNodeList columnNodes = document.SelectNodes("NewDataSet/TABLE/COLUMNS/COLUMN");
				if (columnNodes != null)
				{
					columnEnumerator = columnNodes.GetEnumerator();
					dataConn = (DataConn)base.Parent;
					if (dataConn != null && dataConn.VsConnInst != null)
					{
						tablesProvider = dataConn.VsConnInst.TablesFolderProvider;
					}
					else
					{
						// Returning here leaves ListOfColumns exactly as it was, because the clear
						// comes later.
						VSTrace.WriteLineIf(VSTrace.GetTraceSwitch((VSComponent)8).TraceError, "vsConn is null");
						VsaiDB2Trace.FncData(419, 1, "vsConn is null");
						return;
					}
					// Clearing makes a reload replace the earlier columns instead of appending,
					// and the keys restart at 0.
					ListOfColumns.Clear();
					columnIndex = 0;
					node = null;
					while (columnEnumerator.MoveNext())
					{
						columnNode = (columnEnumerator.Current as XmlNode);
						if (columnNode == null)
						{
							continue;
						}
						column = new ColumnDefinition2(dataConn.VsConnInst);
						// isInformixConnection is set from a provider feature for every column. When it is
						// true, ApplyColumnTypeDetails adjusts each column before it is added.
						isInformixConnection = dataConn.VsConnInst.ListOfFeatures.IsFeatureSupported((ProviderFeature)68);
						if (openMode == Core.DesignerOpenMode.Edit)
						{
							column.ActionFlag = ACTION_FLAG.NONE.ToString();
						}
						node = null;
						node = columnNode.SelectSingleNode("COLNAME");
						if (node != null)
						{
							column.Name = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);
						}
						node = null;
						node = columnNode.SelectSingleNode("TYPESCHEMA");
						if (node != null)
						{
							column.DataTypeSchema = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);
						}
						node = null;
						node = columnNode.SelectSingleNode("TYPENAME");
						// With no TYPENAME element, typeName stays empty and usually ends up as an
						// empty DataType through the fallback branch below.
						typeName = "";
						if (node != null)
						{
							typeName = node.InnerXml.Trim();
						}
						// The catalog abbreviations VARBIN and VARG are matched case-insensitively
						// and mapped to their full type names.
						if (string.Compare(typeName, "VARBIN", true) == 0)
						{
							typeName = VSDataType.SQL_TYPE_VARBINARY;
						}
						if (string.Compare(typeName.TrimEnd(new char[0]).ToUpper(), "VARG", true) == 0)
						{
							typeName = VSDataType.SQL_TYPE_VARGRAPHIC;
						}
						// DISTINCT marks a user-defined distinct type: UDSCHEMA overrides the
						// TYPESCHEMA value, and UDTYPE supplies the type name. Without UDTYPE,
						// DataType keeps its constructor value.
						if (string.Compare(typeName.Trim().ToUpper(), "DISTINCT", true) == 0)
						{
							node = null;
							node = columnNode.SelectSingleNode("UDSCHEMA");
							if (node != null)
							{
								column.DataTypeSchema = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);
							}
							node = null;
							node = columnNode.SelectSingleNode("UDTYPE");
							if (node != null)
							{
								column.DataType = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);
							}
						}
						else
						{
							supportedTypes = dataConn.VsConnInst.GetSupportedDataTypes();
							// A name is taken as is when the provider lists it or when it is one
							// of three names accepted case-insensitively even if unlisted.
							if (supportedTypes.Contains(typeName.Trim()) || string.Compare(typeName, VSDataType.SQL_TYPE_LONGVARCHAR, true) == 0 || string.Compare(typeName, VSDataType.SQL_TYPE_CHARACTER, true) == 0 || string.Compare(typeName, VSDataType.SQL_TYPE_LONGVARGRAPHIC, true) == 0)
							{
								column.DataType = typeName;
							}
							else if (typeName == "TIMESTZ")
							{
								column.DataType = VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE;
							}
							else
							{
								// TIMESTMP is expanded to TIMESTAMP, and any other unrecognized
								// name is kept unchanged.
								if (typeName.Trim().Equals("TIMESTMP"))
								{
									typeName = "TIMESTAMP";
								}
								column.DataType = typeName;
							}
						}
						lengthSet = false;
						// LOB types take their length from LENGTH2 first. If LENGTH2 is missing or
						// empty, lengthSet stays false and LENGTH is used instead.
						if (column.DataType.Trim().Equals(VSDataType.SQL_TYPE_BLOB) || column.DataType.Trim().Equals(VSDataType.SQL_TYPE_CLOB) || column.DataType.Trim().Equals(VSDataType.SQL_TYPE_DBCLOB))
						{
							node = null;
							node = columnNode.SelectSingleNode("LENGTH2");
							if (node != null && node.InnerXml.Length != 0)
							{
								int length = Convert.ToInt32(node.InnerXml);
								column.Length = length;
								lengthSet = true;
							}
						}
						if (!lengthSet)
						{
							node = null;
							node = columnNode.SelectSingleNode("LENGTH");
							if (node != null && node.InnerXml.Length != 0)
							{
								// TYPENAME is read again here, so a missing TYPENAME element
								// throws and ends the whole load through the outer catch. DECFLOAT
								// storage bytes become digits: 8 gives 16 and 16 gives 34, and any
								// other value leaves Length unset.
								if (columnNode.SelectSingleNode("TYPENAME").InnerText.ToUpper() == VSDataType.SQL_TYPE_DECFLOAT)
								{
									int storageLength = Convert.ToInt32(node.InnerXml);
									switch (storageLength)
									{
										case 8:
											column.Length = 16;
											break;
										case 16:
											column.Length = 34;
											break;
									}
								}
								else
								{
									column.Length = Convert.ToInt32(node.InnerXml);
								}
							}
						}
						node = null;
						node = columnNode.SelectSingleNode("SCALE");
						if (node != null && node.InnerXml.Length != 0)
						{
							column.Scale = Convert.ToInt32(node.InnerXml);
						}
						node = null;
						node = columnNode.SelectSingleNode("NULLS");
						if (node != null)
						{
							// IsYesValue decides which NULLS texts mean the column is nullable.
							column.AllowNulls = IsYesValue(node.InnerXml);
						}
						node = null;
						node = columnNode.SelectSingleNode("COLNO");
						if (node != null && node.InnerXml.Length != 0)
						{
							column.Sequence = Convert.ToInt32(node.InnerXml);
						}
						node = null;
						node = columnNode.SelectSingleNode("IDENTITY");
						if (node != null && tablesProvider != null)
						{
							// The tables provider interprets the IDENTITY text. The step is
							// skipped when TablesFolderProvider returned null.
							column.IsIdentity = tablesProvider.GetIdentityValue(node.InnerXml);
						}
						node = null;
						node = columnNode.SelectSingleNode("REMARKS");
						if (node != null && node.InnerXml.Trim().Length != 0)
						{
							string remarks = node.InnerXml;
							// CleanupSpecialChars rewrites remarks in place through the ref
							// parameter.
							UIUtilities.CleanupSpecialChars(ref remarks);
							column.Comment = remarks;
						}
						node = null;
						node = columnNode.SelectSingleNode("DEFAULT");
						if (node != null)
						{
							column.DefaultValue = node.InnerXml;
						}
						generated = "";
						node = null;
						node = columnNode.SelectSingleNode("GENERATED");
						if (node != null)
						{
							generated = node.InnerXml;
						}
						// When GENERATED is "1" and a default exists, the default is passed
						// through the single-quote identifier formatter.
						if (string.Compare(generated, "1", true) == 0 && column.DefaultValue != null && column.DefaultValue.Length != 0)
						{
							column.DefaultValue = SQLIdentifierFormatter.FormatModelIdentifierWithSingleQuote(column.DefaultValue);
						}
						// A generated column with no default gets one from its code: S gives
						// CURRENT SQLID and U gives USER.
						if (column.DefaultValue == null || column.DefaultValue.Length == 0)
						{
							if (string.Compare(generated, "S", true) == 0)
							{
								column.DefaultValue = "CURRENT SQLID";
							}
							if (string.Compare(generated, "U", true) == 0)
							{
								column.DefaultValue = "USER";
							}
						}
						node = null;
						node = columnNode.SelectSingleNode("TEXT");
						if (node != null)
						{
							text = node.InnerXml;
							// A formula wrapped as "AS (a+b)" becomes "a+b": four leading
							// characters and the last one are removed.
							if (text.StartsWith("AS (") && text.EndsWith(")"))
							{
								text = text.Remove(0, 4);
								text = text.Substring(0, text.Length - 1);
							}
							UIUtilities.CleanupSpecialChars(ref text);
							column.Formula = text;
						}
						node = null;
						node = columnNode.SelectSingleNode("INCREMENT");
						if (node != null && node.InnerXml.Length != 0)
						{
							column.IdentityIncrement = Convert.ToInt32(node.InnerXml);
						}
						node = null;
						node = columnNode.SelectSingleNode("START");
						if (node != null && node.InnerXml.Length != 0)
						{
							column.IdentitySeed = Convert.ToInt32(node.InnerXml);
						}
						node = null;
						node = columnNode.SelectSingleNode("ISBINARYDATA");
						if (node != null)
						{
							// IsCharTypeWithLength decides from the data type and the flag text,
							// and a raw TYPENAME of BINARY forces the flag to true.
							column.IsBinaryData = IsCharTypeWithLength(column.DataType, node.InnerXml);
							if (!column.IsBinaryData && columnNode.SelectSingleNode("TYPENAME").InnerText.ToUpper() == VSDataType.SQL_TYPE_BINARY)
							{
								column.IsBinaryData = true;
							}
						}
						node = null;
						node = columnNode.SelectSingleNode("CACHE");
						if (node != null && node.InnerXml.Length != 0)
						{
							column.NumRowsToPersist = Convert.ToInt32(node.InnerXml);
						}
						// Only identity columns with a positive CACHE are marked persisted. For
						// example, an identity column with CACHE 20 gives true and one with CACHE
						// 0 gives false.
						if (column.IsIdentity && column.NumRowsToPersist > 0)
						{
							column.IsPersisted = true;
						}
						else
						{
							column.IsPersisted = false;
						}
						node = null;
						precisionSet = false;
						node = columnNode.SelectSingleNode("PRECISION");
						if (node != null && node.InnerXml.Length != 0)
						{
							column.Precision = Convert.ToInt32(node.InnerXml);
							precisionSet = true;
						}
						else
						{
							// Without PRECISION, timestamp types carry their fractional digits in
							// SCALE, which are moved into Precision: SCALE 6 gives Precision 6 and
							// Scale 0. The empty catch keeps a missing TYPENAME from stopping the
							// load at this step.
							try
							{
								if (columnNode.SelectSingleNode("TYPENAME").InnerText.ToUpper() == "TIMESTAMP" || columnNode.SelectSingleNode("TYPENAME").InnerText.ToUpper() == "TIMESTMP")
								{
									if (column.Scale > 0)
									{
										column.Precision = column.Scale;
										precisionSet = true;
										column.Scale = 0;
									}
								}
								else if (columnNode.SelectSingleNode("TYPENAME").InnerText.ToUpper() == VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE || columnNode.SelectSingleNode("TYPENAME").InnerText.ToUpper() == "TIMESTAMPWITHTIMEZONE" || columnNode.SelectSingleNode("TYPENAME").InnerText.ToUpper() == "TIMESTZ")
								{
									if (column.Scale > 0)
									{
										column.Precision = column.Scale;
										precisionSet = true;
										column.Scale = 0;
									}
								}
							}
							catch
							{
							}
						}
						node = null;
						node = columnNode.SelectSingleNode("UNITS");
						if (node != null)
						{
							column.Units = node.InnerXml;
						}
						// Numeric types with no precision yet copy it from Length. For example,
						// DECIMAL with LENGTH 10 gets Precision 10, and DECFLOAT with storage 8
						// gets Length 16 and so Precision 16.
						if (!precisionSet && (column.DataType.Equals(VSDataType.SQL_TYPE_DECIMAL) || column.DataType.Equals(VSDataType.SQL_TYPE_FLOAT) || column.DataType.Equals(VSDataType.SQL_TYPE_NUMERIC) || column.DataType.Equals(VSDataType.SQL_TYPE_DECFLOAT)))
						{
							column.Precision = column.Length;
						}
						// This runs after all XML fields are set, so the adjustment sees the fully
						// populated column.
						if (isInformixConnection)
						{
							ApplyColumnTypeDetails(ref column);
						}
						// The key counts the added columns in document order and is independent of
						// COLNO, which goes into Sequence.
						ListOfColumns.Add(columnIndex++, column);
					}
				}
			}
			catch (Exception ex)
			{
				// On any exception the remaining COLUMN nodes are not read, and the error is only
				// traced, not rethrown.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch((VSComponent)8).TraceError, "Error in setting xml for Columns");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch((VSComponent)8).TraceError, ex.Message);
				VsaiDB2Trace.FncData(419, 2, "Error in setting xml for Columns");
				VsaiDB2Trace.FncData(419, 3, ex.Message);
			}
		}
	}
}
