/*
 * Models a database table for a designer: its columns, triggers and indexes. Indexes and triggers
 * are read from XML strings with LoadIndexes and LoadTriggers and kept in shared lists that the
 * comparison methods later examine. HasIndexChanges and HasTriggerChanges compare this table
 * against another Core object. ResolveTriggerText settles pending trigger action flags. Clone
 * copies columns and triggers into new collections. Most methods catch exceptions and trace them,
 * leaving results partly built; LoadIndexes shows the error message in a message box instead.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Xml;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.BravoZa
{
	public class Table : ServerObject
	{

		/// <summary>
		/// Keyed column collection whose values may be Core objects or plain strings; CloneColumns
		/// handles both kinds, and GetColumnNames lists only the Core ones.
		/// </summary>
		protected System.Collections.SortedList columns = new System.Collections.SortedList();
		public static int ScaleLimit = 10;
		public static int PrecisionLimit = 18;
		public static int MaxLength = 128;
		#region MemberVariables

		protected string createSqlStatement;
		protected string alterSqlStatement;
		private List<ITrigger> listOfTriggers = new List<ITrigger>();
		/// <summary>
		/// Unlike the trigger list, this starts null; LoadIndexes creates it when it adds the first
		/// index.
		/// </summary>
		private List<IIndex> listOfIndexes;

		#endregion
		/// <summary>
		/// The trigger list, index list and column list are all marked XmlIgnore, so XmlSerializer
		/// leaves them out.
		/// </summary>
		[XmlIgnore]
		public List<ITrigger> ListOfTriggers
		{
			get
			{
				return listOfTriggers;
			}
			set
			{
				listOfTriggers = value;
			}
		}
		[XmlIgnore]
		public List<IIndex> ListOfIndexes
		{
			get
			{
				return listOfIndexes;
			}
			set
			{
				listOfIndexes = value;
			}
		}

		/// <summary>
		/// In the input, each INDEX element describes one column of one index. An IndexDefinition
		/// is built from every element, and its column table is filled from all elements with the
		/// same INDNAME. Only the first definition per name is kept, and only names seen within
		/// this call are checked. Null or blank input adds nothing.
		/// </summary>
		public void LoadIndexes(string inputXML_indexes)
		{
			try
			{

				SortedList tempIndexList = new SortedList();
				if (inputXML_indexes != null)
				{
					XmlDocument indexDoc = null;
					XmlNodeList indNodes = null;
					// Blank input leaves indNodes null, so the loop below is skipped.
					if (inputXML_indexes.Trim().Length != 0)
					{
						indexDoc = new XmlDocument();
						indexDoc.LoadXml(inputXML_indexes);
						indNodes = indexDoc.SelectNodes("//INDEX");
					}

					if (indNodes != null)
					{
						IEnumerator indNodeList = indNodes.GetEnumerator();
						IndexDefinition Ind = null;
						while (indNodeList.MoveNext())
						{

							XmlNode indNode = indNodeList.Current as XmlNode;
							if (indNode == null)
							{
								continue;
							}

							// create a index object and populate it from the xml
							Ind = new IndexDefinition();
							if (indNode.SelectSingleNode("INDSCHEMA") != null)
							{
								Ind.Owner = indNode.SelectSingleNode("INDSCHEMA").InnerXml;
								Ind.SchemaName = Ind.Owner;
							}
							// "1" marks a user-defined index; any other value counts as system
							// generated, and if the element is absent the default is kept.
							if (indNode.SelectSingleNode("USER_DEFINED") != null)
							{
								if (indNode.SelectSingleNode("USER_DEFINED").InnerXml == "1")
								{
									Ind.SystemGenerated = false;
								}
								else
								{
									Ind.SystemGenerated = true;
								}
							}
							// REG becomes a non-clustered relational index, CLUS a clustered
							// relational index and XVIL an XML index. An unknown code leaves
							// IndexType unset, and a missing element defaults to non-clustered
							// relational.
							if (indNode.SelectSingleNode("INDEXTYPE") != null)
							{
								string indexType = indNode.SelectSingleNode("INDEXTYPE").InnerXml;
								if (indexType.Trim().ToUpper() == "REG")
								{
									indexType = "Relational Index";
									Ind.IndexType = indexType;
									Ind.Cluster = false;
								}
								else if (indexType.Trim().ToUpper() == "XVIL")
								{
									indexType = "XML Index";
									Ind.IndexType = indexType;
								}
								else if (indexType.Trim().ToUpper() == "CLUS")
								{
									indexType = "Relational Index";
									Ind.IndexType = indexType;
									Ind.Cluster = true;
								}
							}
							else
							{
								Ind.IndexType = "Relational Index";
								Ind.Cluster = false;
							}

							// "P" makes the index unique and also forces SystemGenerated to true,
							// overriding USER_DEFINED read above.
							if (indNode.SelectSingleNode("UNIQUERULE") != null)
							{
								string indUnique = indNode.SelectSingleNode("UNIQUERULE").InnerXml;

								if (indUnique.Trim().ToUpper() == "U")
								{
									Ind.IsUnique = true;
								}
								else if (indUnique.Trim().ToUpper() == "P")
								{
									Ind.IsUnique = true;
									Ind.SystemGenerated = true;
								}
								else
								{
									Ind.IsUnique = false;
								}
							}
							else
							{
								Ind.IsUnique = false;
							}
							if (indNode.SelectSingleNode("INDNAME") != null)
							{
								Ind.Name = indNode.SelectSingleNode("INDNAME").InnerXml;
							}
							// Indexes read from the server start with no pending action, and
							// HasIndexChanges treats that as unchanged.
							Ind.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();
							if (indNode.SelectSingleNode("DATATYPE") != null)
							{
								Ind.DataType = indNode.SelectSingleNode("DATATYPE").InnerXml;
							}
							if (indNode.SelectSingleNode("REVERSE_SCANS") != null)
							{
								string revScan = indNode.SelectSingleNode("REVERSE_SCANS").InnerXml;

								if (revScan.Trim().ToUpper() == "Y")
								{
									Ind.AllowReverseScan = true;
								}
								else if (revScan.Trim().ToUpper() == "N")
								{
									Ind.AllowReverseScan = false;
								}
							}
							// This is read after INDEXTYPE, so a CLUSTERING value overrides the
							// Cluster setting derived from REG or CLUS.
							if (indNode.SelectSingleNode("CLUSTERING") != null)
							{
								if (indNode.SelectSingleNode("CLUSTERING").InnerXml.ToUpper() == "Y")
								{
									Ind.Cluster = true;
								}
								else
								{
									Ind.Cluster = false;
								}

							}

							if (indNode.SelectSingleNode("PATTERN") != null)
							{
								Ind.XMLPattern = indNode.SelectSingleNode("PATTERN").InnerXml;
							}
							if (indNode.SelectSingleNode("PCTFREE") != null)
							{
								Ind.PCTFREE = indNode.SelectSingleNode("PCTFREE").InnerXml;
							}
							if (indNode.SelectSingleNode("MINPCTUSED") != null)
							{
								Ind.MINPCTREE = indNode.SelectSingleNode("MINPCTUSED").InnerXml;

							}

							if (indNode.SelectSingleNode("REMARKS") != null)
							{
								Ind.Comment = indNode.SelectSingleNode("REMARKS").InnerXml;
							}

							// The name is split at single quotes into an XPath concat so quotes
							// survive. For example IX1 gives concat('IX1',''), and O'X gives
							// concat('O',"'",'X',''). The trailing empty argument keeps concat at
							// two or more arguments when there is no quote.
							string columnsxml = "//INDEX[INDNAME=concat('" + (Ind.Name ?? "").Replace("'", "',\"'\",'") + "','')]";
							// indexDoc is non-null here, because indNodes is only set after the
							// document loads.
							XmlNodeList colsNode = indexDoc.SelectNodes(columnsxml);

							if (colsNode == null || colsNode.Count == 0)
							{
								continue;
							}

							// creating temp datatable here
							IEnumerator colNodeList = colsNode.GetEnumerator();
							// Column captions come from CNLS.loadString, so readers of ColumnsList
							// must use the same resource keys to find them.
							DataTable dtCols = new DataTable();
							dtCols.Columns.Add(CNLS.loadString("COL_SEL_WGT_NAME"), typeof(System.String));
							dtCols.Columns.Add(CNLS.loadString("COL_SEL_WGT_DATATYPE"), typeof(System.String));
							dtCols.Columns.Add(CNLS.loadString("COL_SEL_WGT_ORDER"), typeof(System.String));
							// The table is attached before it is filled; the rows added below are
							// visible through Ind.ColumnsList.
							Ind.ColumnsList = dtCols;
							// iterating through all the columns for the index
							while (colNodeList.MoveNext())
							{
								// Cells stay null when COLNAME or TYPENAME is missing, or when
								// COLORDER is neither A nor D.
								object[] row = new object[3];
								XmlNode colNode = colNodeList.Current as XmlNode;
								if (colNode == null)
								{
									continue;
								}
								if (colNode.SelectSingleNode("COLNAME") != null)
								{
									row[0] = SQLIdentifierFormatter.FormatModelIdentifier(colNode.SelectSingleNode("COLNAME").InnerXml);
								}
								if (colNode.SelectSingleNode("TYPENAME") != null)
								{
									row[1] = colNode.SelectSingleNode("TYPENAME").InnerXml;

								}
								if (colNode.SelectSingleNode("COLORDER") != null)
								{
									string order = colNode.SelectSingleNode("COLORDER").InnerXml;
									if (order.Trim().ToUpper() == "A")
									{
										row[2] = CNLS.loadString("COL_SEL_WGT_ASC");
									}
									else if (order.Trim().ToUpper() == "D")
									{
										row[2] = CNLS.loadString("COL_SEL_WGT_DESC");
									}
								}
								dtCols.Rows.Add(row);

							}
							if (ListOfIndexes == null)
							{
								ListOfIndexes = new List<IIndex>();
								ListOfIndexes.Add(Ind);
								// tempIndexList is keyed by name, so an index repeated in the XML
								// keeps only its first definition. A row without INDNAME finds no
								// column rows above and is skipped.
								tempIndexList.Add(Ind.Name, Ind);
							}
							else if (!tempIndexList.ContainsKey(Ind.Name))
							{
								ListOfIndexes.Add(Ind);
								tempIndexList.Add(Ind.Name, Ind);
							}
						}
					}
				}
			}

			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Replaces the trigger list with the TRIGGER children of the root TRIGGERS element,
		/// stamping each trigger with this table's name and schema when those are set. Blank input
		/// leaves the existing list untouched. In Edit mode, a connection whose provider lacks
		/// trigger support leaves the list cleared and empty.
		/// </summary>
		public void LoadTriggers(string xmlTableTrg, DataConn dataConn, DesignerOpenMode openMode)
		{
			try
			{
				if (xmlTableTrg != null && xmlTableTrg.Trim().Length != 0)
				{
					// The list is cleared before the feature check, so an unsupported provider
					// still ends with no triggers.
					ListOfTriggers.Clear();

					if (openMode.Equals(DesignerOpenMode.Edit) && dataConn != null && dataConn.VsConnInst != null
						&& !dataConn.VsConnInst.ListOfFeatures.IsFeatureSupported(ProviderFeature.Triggers))
					{
						return;
					}

					// instantiate a trigger object and populate the same
					// triggers and pertinent tags are added to the packet from getXMLForTable
					XmlDocument triggerDoc = new XmlDocument();

					triggerDoc.LoadXml(xmlTableTrg);
					// The path is relative to the document node, so the root element itself must
					// be TRIGGERS.
					XmlNodeList tgrNodes = triggerDoc.SelectNodes("TRIGGERS/TRIGGER");
					IEnumerator nodeList = tgrNodes.GetEnumerator();
					while (nodeList.MoveNext())
					{
						XmlNode trgNode = nodeList.Current as XmlNode;
						if (trgNode == null)
						{
							continue;
						}
						DB2Trigger tableTrigger = new DB2Trigger();

						tableTrigger.LoadFromXml(trgNode, openMode);

						// Parent names are set only when non-blank, so values read by LoadFromXml
						// are otherwise kept.
						if (Name != null && Name.Trim().Length != 0)
						{
							tableTrigger.ParentName = Name;
						}
						if (SchemaName != null && SchemaName.Trim().Length != 0)
						{
							tableTrigger.ParentSchemaName = SchemaName;
						}

						ListOfTriggers.Add(tableTrigger);
					}
				}
			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CORE).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(228, 1, ex.StackTrace);
			}
		}

		public void AppendTriggerXml(XmlDocument document, XmlNode parentNode)
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Serialization).TraceInfo);
			try
			{
				if (ListOfTriggers == null || ListOfTriggers.Count == 0)
				{
					return;
				}
			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Serialization).TraceError, "Error in GetXML for Table - Triggers");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Serialization).TraceError, ex.Message);
				VsaiDB2Trace.FncData(229, 1, "Error in GetXML for Table - Triggers " + ex.Message);
			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Serialization).TraceInfo);
		}

		/// <summary>
		/// Applies pending trigger actions in the list: DROP entries are removed. CREATE and
		/// REORDER entries are reset to NONE, and their TriggerCode, when non-blank, becomes their
		/// TriggerText. Triggers with any other flag are left as they are.
		/// </summary>
		public void ResolveTriggerText()
		{
			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.MetaData).TraceInfo);
			VsaiDB2Trace.FncEntry(378);
			try
			{
				List<ITrigger> trigList;
				int trigCount, iterator;
				DB2Trigger tempTrigger;

				trigList = this.ListOfTriggers;
				trigCount = trigList.Count;
				for (iterator = 0; iterator < trigCount; iterator++)
				{
					// A non-DB2Trigger entry makes this cast null; the resulting exception is
					// caught below and ends the pass.
					tempTrigger = trigList[iterator] as DB2Trigger;
					if (tempTrigger.ActionFlag == ACTION_FLAG.DROP.ToString())
					{
						// After a removal, the next trigger shifts into this slot, so iterator and
						// trigCount step back. For example, with [A:DROP, B:CREATE], A is removed
						// at 0, iterator becomes -1 then 0, and B is processed with a count of 1.
						trigList.Remove(tempTrigger);
						iterator--;
						trigCount--;
						continue;
					}
					else if (tempTrigger.ActionFlag.Equals(ACTION_FLAG.CREATE.ToString()))
					{
						tempTrigger.ActionFlag = ACTION_FLAG.NONE.ToString();
					}
					else if (tempTrigger.ActionFlag.Equals(ACTION_FLAG.REORDER.ToString()))
					{
						tempTrigger.ActionFlag = ACTION_FLAG.NONE.ToString();
					}
					else
					{
						continue;
					}
					if (tempTrigger.TriggerCode != null && tempTrigger.TriggerCode.Trim().Length > 0)
					{
						tempTrigger.TriggerText = tempTrigger.TriggerCode;
					}
				}
			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.MetaData).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(378, 1, ex.StackTrace);
			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.MetaData).TraceInfo);
		}

		/// <summary>
		/// Iterates this table's own ListOfIndexes, not the other table's, and reports a change
		/// when any index carries an action flag other than NONE. If the other object is not a
		/// Table or has no index list, any index on this table counts as a change. A null list here
		/// raises an exception that is traced, and the method returns false.
		/// </summary>
		public bool HasIndexChanges(Core componentToBeChecked, DataConn dataConn)
		{
			#region Local Variables
			Table tableObject;
			bool returnValue = false;
			#endregion

			try
			{
				tableObject = componentToBeChecked as Table;
				if (tableObject != null && tableObject.ListOfIndexes != null)
				{
					foreach (IndexDefinition tempIndex in ListOfIndexes)
					{
						// The comparison ignores case, so flags stored in any casing match NONE.
						if (tempIndex.ActionFlag.ToUpper() != ACTION_FLAG.NONE.ToString().ToUpper())
						{
							return true;
						}

					}
					return returnValue;
				}
				if (ListOfIndexes.Count > 0)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Comparison).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(377, 1, ex.StackTrace);
			}
			return returnValue;
		}


		/// <summary>
		/// Compares the triggers of this table with the triggers of the given table.
		/// </summary>
		public bool HasTriggerChanges(Core componentToBeChecked, DataConn dataConn)
		{
			#region Local Variables

			bool returnValue = false;

			#endregion

			// Without a connection and trigger provider, these guards report no change, so trigger
			// edits are only detected when connected.
			if (componentToBeChecked == null)
				return false;

			if (dataConn == null)
				return false;

			if (dataConn.VsConnInst == null)
				return false;

			if (dataConn.VsConnInst.TriggerObjectProvider == null)
				return returnValue;

			try
			{
				Table tableObject = componentToBeChecked as Table;
				if (tableObject != null)
				{
					// Different counts count as a change outright. Equal counts are passed to the
					// provider, other table's list first, and a non-blank ALTER statement means
					// the trigger text differs.
					if (tableObject.ListOfTriggers.Count == ListOfTriggers.Count)
					{
						string alterStatement = null;
						alterStatement = dataConn.VsConnInst.TriggerObjectProvider.GenerateAlterStatement(tableObject.ListOfTriggers, ListOfTriggers);
						if (alterStatement != null && alterStatement.Trim().Length > 0) // actuall comparision of trigger text
							returnValue = true;
					}
					else
						returnValue = true;
				}
			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CORE).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(376, 1, ex.StackTrace);
			}
			return returnValue;
		}

		public Table()
		{
		}

		public Table(Core core) : base(core)
		{
		}

		#region Properties
		#region AS400Platform property
		[XmlElement(DataType = "boolean")]
		public bool AS400Platform
		{
			get
			{
				// DBPLATFORMNAME is read from the parent's XML node and compared case-sensitively
				// with the enum name. A parent that is not an XmlNodeHolder, a null node or a
				// missing value gives false.
				XmlNodeHolder rootHolder = base.Parent as XmlNodeHolder;
				if (rootHolder != null)
				{
					if (rootHolder.Node != null)
					{
						string platform = TextUtilities.GetVariable(rootHolder.Node, ".", "DBPLATFORMNAME");
						if (platform != null)
							return platform.Equals(DbPlatformName.AS400.ToString());
					}
				}
				return false;
			}
		}
		#endregion

		#region OS390Platform property
		[XmlElement(DataType = "boolean")]
		public bool OS390Platform
		{
			get
			{
				// Same lookup as AS400Platform, matched against the OS390 name.
				XmlNodeHolder rootHolder = base.Parent as XmlNodeHolder;
				if (rootHolder != null)
				{
					if (rootHolder.Node != null)
					{
						string platform = TextUtilities.GetVariable(rootHolder.Node, ".", "DBPLATFORMNAME");
						if (platform != null)
							return platform.Equals(DbPlatformName.OS390.ToString());
					}
				}
				return false;
			}
		}
		#endregion

		#region Alter SQL Statement

		[XmlElement(DataType = "string")]
		public virtual string AlterSQLStatement
		{
			get
			{
				return alterSqlStatement;
			}
			set
			{
				alterSqlStatement = value;
			}
		}
		#endregion

		#region CreateSQLStatement

		[XmlElement(DataType = "string")]
		public virtual string CreateSQLStatement
		{
			get
			{
				return createSqlStatement;
			}
			set
			{
				createSqlStatement = value;
			}
		}
		#endregion

		#region ListOfColumns
		/// <summary>
		/// Columns can be collection of different type of columns.
		/// </summary>

		[XmlIgnore]
		public virtual System.Collections.SortedList ListOfColumns
		{
			get
			{
				return columns;
			}

			set
			{
				columns = value;
			}
		}


		#endregion
		#endregion

		#region Clone
		public static void CloneTriggers(List<ITrigger> originalList, out List<ITrigger> targetList)
		{
			// The result is never null. If an exception occurs, such as a null input or an entry
			// that is not a DB2Trigger, the triggers copied so far are returned.
			List<ITrigger> triggers = new List<ITrigger>();
			try
			{
				for (int i = 0; i < originalList.Count; i++)
				{
					DB2Trigger triggerOriginal = originalList[i] as DB2Trigger;
					DB2Trigger triggerCopy = (DB2Trigger)triggerOriginal.Clone();

					triggers.Add(triggerCopy);
				}
			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CORE).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(375, 1, ex.StackTrace);
			}

			targetList = triggers;
		}


		/// <summary>
		/// copyhashtable to another
		/// </summary>
		/// <param name="originalList"></param>
		/// <param name="copiedlist"></param>
		public static void CloneColumns(SortedList originalList, out SortedList copiedlist)
		{
			// Core values are copied through their own Clone. Any other value is cast to String
			// and stored under the same key; a value that is neither throws, and the copy stops
			// with the entries made so far.
			SortedList columns = new SortedList();
			try
			{
				foreach (object key in originalList.Keys)
				{
					Core columnValue = originalList[key] as Core;
					if (columnValue != null)
					{
						Core columnValueCopy = columnValue.Clone();
						columns.Add(key, columnValueCopy);
					}
					else
					{
						String columnValueCopy = (String)originalList[key];
						columns.Add(key, columnValueCopy);
					}
				}

			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CORE).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(374, 1, ex.StackTrace);
			}

			copiedlist = columns;
		}

		/// <summary>
		/// Copies the table together with its columns and triggers
		/// </summary>
		/// <returns>returns a table object</returns>
		public override Core Clone()
		{
			// The result of base.Clone is used as a Table. Its columns and triggers are rebuilt
			// from this table's collections through the out parameters, so the empty collections
			// assigned first are replaced.
			Table table = base.Clone() as Table;
			table.columns = new SortedList();
			CloneColumns(columns, out table.columns);
			table.listOfTriggers = new List<ITrigger>();
			CloneTriggers(listOfTriggers, out table.listOfTriggers);

			return table;
		}
		#endregion

		#region GetColumnNames
		/// <summary>
		/// Joins the Name of each Core column in key order with ", ", for example "A, B" for two
		/// columns. String-valued entries are skipped, and a table with no Core columns gives an
		/// empty string.
		/// </summary>
		public string GetColumnNames()
		{

			string columnNames = "";

			try
			{
				if (columns != null)
				{
					foreach (object key in columns.Keys)
					{
						Core coreValue = columns[key] as Core;
						if (coreValue != null)
						{
							columnNames = columnNames + coreValue.Name + ", ";
						}
					}

					if (columnNames.Length != 0)
					{
						// Drops the final ", " left by the loop.
						columnNames = columnNames.Substring(0, columnNames.Length - 2);
					}
				}

			}
			catch (Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.CORE).TraceError, ex.StackTrace);
				VsaiDB2Trace.FncData(373, 1, ex.StackTrace);
			}

			return columnNames;
		}
		#endregion
	}
}
