/*
 * Builds the table's primary key model from server XML and writes the table's unique keys back out
 * as XML for the factory classes. LoadPrimaryKeysXml walks each PRIMARYKEYS/PRIMARYKEY row and
 * groups consecutive rows that share a CONSTNAME into one PrimaryKeyObject. That object is stored
 * in PrimaryKey, with its columns keyed by sequence number. AppendUniqueKeys does the reverse for
 * UniqueKeys: it emits one UNIQUEKEY element per key, with the same CONSTNAME, DEFINER, TYPENAME,
 * COLNAME and COLSEQ element names. Both methods log and swallow any exception, so a failure
 * leaves whatever was already built in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	/// Holds the constraints of a table: the primary key and the unique keys
	/// </summary>
	public partial class TableConstraints : Table, ITable
	{
		/// <summary>
		/// Fills the Primary Key model
		/// </summary>
		/// <param name="xml"></param>
		/// <param name="openmode"></param>
		public void LoadPrimaryKeysXml(string xml, DesignerOpenMode openmode)
		{
			try
			{
				int defaultSeq = 1;
				// An empty or blank input returns before the clear below, so the existing primary
				// key columns survive unchanged.
				if (xml == null || xml.Trim().Length == 0)
				{
					return;
				}
				// Columns are cleared before parsing, so a later failure can leave PrimaryKey with
				// no columns or only some of them.
				if (PrimaryKey != null && PrimaryKey.ListOfColumns != null)
				{
					PrimaryKey.ListOfColumns.Clear();
				}

				XmlNode nd;
				XmlNode node = null;

				XmlDocument xd = new XmlDocument();
				xd.LoadXml(xml);
				// get primary keys
				XmlNodeList primaryKeycols = xd.SelectNodes("PRIMARYKEYS/PRIMARYKEY");
				if (primaryKeycols == null)
				{
					return;
				}
				IEnumerator primaryKeyEnum = primaryKeycols.GetEnumerator();
				// If Parent is not a DataConn, the cast throws, and the catch below logs the
				// error.
				DataConn dc = (DataConn) Parent;

				if (dc == null || dc.VsConnInst == null)
				{
					VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2_CLIFACTORIES).TraceError, "vsConn is null");
					return;
				}

				// constName is declared outside the loop, so a row without a CONSTNAME element
				// reuses the name read for the previous row.
				string constName = "";
				// The CONSTNAME the current key was read under, before CreateLike mode renames it.
				string keyConstName = null;
				bool newKey = false;
				while (primaryKeyEnum.MoveNext())
				{
					nd = primaryKeyEnum.Current as XmlNode;
					if (nd == null)
					{
						continue;
					}

					node = null;
					node = nd.SelectSingleNode("CONSTNAME");
					if (node != null)
					{
						constName = node.InnerXml;
					}
					if (constName == null || constName.Length == 0)
					{
						continue;
					}

					// keyConstName starts null, so the first row always starts a key. For example,
					// rows "PK1" and then "pk1" give true and then false, because the comparison
					// ignores case.
					newKey = PrimaryKey == null || string.Compare(constName, keyConstName, true) != 0;

					string colname = "";
					int colseq = -1;
					node = null;
					node = nd.SelectSingleNode("COLNAME");
					if (node != null)
					{
						colname = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);
					}

					node = null;
					// When this feature is supported COLSEQ is ignored and the columns are numbered
					// 1, 2, ... in the order of their rows.
					bool featureSupported = dc.VsConnInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.DecimalDataType);
					if (featureSupported)
					{
						colseq = defaultSeq++;
					}
					else
					{
						node = nd.SelectSingleNode("COLSEQ");
						// If COLSEQ is absent or empty, colseq stays -1. A non-numeric value makes
						// Convert.ToInt32 throw, which ends the whole load through the catch.
						if (node != null && node.InnerXml.Length != 0)
						{
							colseq = Convert.ToInt32(node.InnerXml);
						}
						node = null;
					}

					string typename = "";
					node = nd.SelectSingleNode("TYPENAME");
					if (node != null)
					{
						typename = node.InnerXml;
					}

					ColumnDefinition2 col = new ColumnDefinition2(dc.VsConnInst);
					col.Name = colname;
					List<string> supportedTypes = dc.VsConnInst.GetSupportedDataTypes();
					// A type name that is in the supported list, or that matches one of the three
					// named types ignoring case, is kept as written. Any other name goes through
					// the identifier formatter.
					if (supportedTypes.Contains(typename) ||
					    string.Compare(typename, VSDataType.SQL_TYPE_LONGVARCHAR, true) == 0 ||
					    string.Compare(typename, VSDataType.SQL_TYPE_CHARACTER, true) == 0 ||
					    string.Compare(typename, VSDataType.SQL_TYPE_LONGVARGRAPHIC, true) == 0)
					{
						col.DataType = typename;
					}
					else
					{
						col.DataType = SQLIdentifierFormatter.FormatModelIdentifier(typename);
					}

					col.Order = ORDER_TYPES.Ascending.ToString();

					PrimaryKeyObject keyModel = null;
					// A row continuing the current key only adds its column, so DEFINER and the
					// naming steps below run once per key.
					if (!newKey)
					{
						keyModel = PrimaryKey;
						if (keyModel != null)
						{
							keyModel.ListOfColumns.Add(colseq, col);
						}
						continue;
					}

					// Each new CONSTNAME builds a fresh object that replaces PrimaryKey at the end
					// of the loop, so when several key names appear, the last one read is kept.
					keyModel = new PrimaryKeyObject();
					keyConstName = constName;
					// Edit mode marks the loaded key as unchanged, so it is not treated as a new
					// object to create.
					if (openmode == DesignerOpenMode.Edit)
					{
						keyModel.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();
					}
					if (openmode == DesignerOpenMode.CreateLike)
					{
						// The server name is replaced by a generated default name plus
						// defaultKeyCounter; for example a counter of 2 appends "2". The counter
						// still advances in CreateLike mode when the name is kept.
						if (featureSupported || dc.DbPlatformName.Trim().Equals("AS400") || dc.DbPlatformName.Trim().Equals("OS390"))
						{
							constName = UIUtilities.GetANewName(CNLS.loadString("DEFAULT_PKEY_NAME")) + defaultKeyCounter;
						}
						defaultKeyCounter++;
					}
					keyModel.Name = SQLIdentifierFormatter.FormatModelIdentifier(constName);

					node = null;
					// DEFINER becomes the key's schema name only on the row that starts the key.
					node = nd.SelectSingleNode("DEFINER");
					if (node != null)
					{
						keyModel.SchemaName = node.InnerXml;
					}
					keyModel.ListOfColumns.Add(colseq, col);
					PrimaryKey = keyModel;
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2_CLIFACTORIES).TraceError, "Error in Setting xml for Primary Keys");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2_CLIFACTORIES).TraceError, e.Message);
				VsaiDB2Trace.FncData(417, 1, "Error in Setting xml for Primary Keys");
				VsaiDB2Trace.FncData(417, 2, e.Message);
			}
		}

		/// <summary>
		/// Generates the XML for passing to DBFactory Classes
		/// </summary>
		/// <param name="doc">document the nodes are created in</param>
		/// <param name="parent">node the unique keys are appended to</param>
		private void AppendUniqueKeys(XmlDocument doc, XmlNode parent)
		{
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2_CLIFACTORIES).TraceInfo);
				// A null or empty collection writes no UNIQUEKEYS element at all.
				if (UniqueKeys == null || UniqueKeys.Count == 0)
				{
					return;
				}

				XmlNode uniqKeys = null;
				uniqKeys = createAndAppendNode(doc, "UNIQUEKEYS", parent);
				if (uniqKeys != null)
				{
					XmlNode keyNode, colNodes, colNode, node;
					IEnumerator ie, colEnum;
					UniqueKeyObject ukm;
					ColumnDefinition2 colModel;

					ie = UniqueKeys.Keys.GetEnumerator();
					while (ie.MoveNext())
					{
						ukm = UniqueKeys[ie.Current] as UniqueKeyObject;
						// Null entries and keys flagged DROP, compared ignoring case, are left out
						// of the XML.
						if (ukm == null || string.Compare(ukm.ActionFlag, ServerObject.ACTION_FLAG.DROP.ToString(), true) == 0)
						{
							continue;
						}

						keyNode = createAndAppendNode(doc, "UNIQUEKEY", uniqKeys);
						if (keyNode == null)
						{
							continue;
						}

						node = createAndAppendNode(doc, "CONSTNAME", keyNode);
						if (node != null)
						{
							node.InnerText = ukm.Name;
						}
						node = createAndAppendNode(doc, "DEFINER", keyNode);
						if (node != null)
						{
							node.InnerText = ukm.SchemaName;
						}
						node = createAndAppendNode(doc, "TABNAME", keyNode);
						if (node != null)
						{
							node.InnerText = Name;
						}
						node = createAndAppendNode(doc, "TABSCHEMA", keyNode);
						if (node != null)
						{
							node.InnerText = SchemaName;
						}
						// Every emitted key is typed "U", and its table name and schema are taken
						// from this table.
						node = createAndAppendNode(doc, "TYPE", keyNode);
						if (node != null)
						{
							node.InnerText = "U";
						}

						colNodes = createAndAppendNode(doc, "COLUMNS", keyNode);
						if (colNodes == null)
						{
							return;
						}

						// COLSEQ is written from each ListOfColumns key, which mirrors how
						// LoadPrimaryKeysXml stores columns by sequence.
						colEnum = ukm.ListOfColumns.Keys.GetEnumerator();
						while (colEnum.MoveNext())
						{
							colNode = createAndAppendNode(doc, "COLUMN", colNodes);
							colModel = ukm.ListOfColumns[colEnum.Current] as ColumnDefinition2;
							// The COLUMN element is appended before this check, so a null column
							// model leaves an empty COLUMN element in the output.
							if (colModel == null || colNode == null)
							{
								continue;
							}

							node = createAndAppendNode(doc, "TYPENAME", colNode);
							if (node != null)
							{
								node.InnerText = colModel.DataType;
							}
							node = createAndAppendNode(doc, "COLNAME", colNode);
							if (node != null)
							{
								node.InnerText = colModel.Name;
							}
							node = createAndAppendNode(doc, "COLSEQ", colNode);
							if (node != null)
							{
								node.InnerText = colEnum.Current.ToString();
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Nodes appended before an exception stay in the document, so the caller can
				// receive partial unique key XML.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2_CLIFACTORIES).TraceError, "Error in GetXML for Table Unique Keys");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2_CLIFACTORIES).TraceError, e.Message);
				VsaiDB2Trace.FncData(416, 1, "Error in GetXML for Table Unique Keys");
				VsaiDB2Trace.FncData(416, 2, e.Message);
			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2_CLIFACTORIES).TraceInfo);
		}
	}
}
