/*
 * Fills this table from an XML definition whose data sits under NewDataSet/TABLE. Scalar
 * properties (name, schema, tablespace, type, comment) are read first, then columns. After that,
 * each optional section element goes whole to its own loader, with the same open mode, in a fixed
 * order. Any exception is traced under id 422 and swallowed, so a failed load can leave the table
 * partly filled. The index-writing helper only traces, and checks whether ListOfIndexes has
 * entries.
 */
using System;
using System.Diagnostics;
using System      .Text;
using System.Xml;
using System.Windows.Forms;

using IBM.Data.Tools.Utilities.Common;

using DW = System.Diagnostics.Debug;

namespace IBM.Data.Tools.BravoZa
{
    public partial class TableConstraints: Table, ITable
    {
        /// <summary>
        /// Loads the table definition from its XML form.
        /// </summary>
        /// <param name = "xml" >Xml definition of this object </param> 
        /// <param name="mode">Design.OpenMode</param> 
		public void SetXml(string xml, Core.DesignerOpenMode mode)
		{
			System.Xml.XmlDocument doc= null ;
			System .Xml.XmlNode node,primaryKeysNode,uniqueKeysNode,foreignKeysNode,constraintsNode,triggersNode,indexesNode,privilegesNode; 

			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.AddInDesigner).TraceInfo);
				VsaiDB2Trace.FncEntry(422); 

				// Null or whitespace-only input returns before any property is touched, so the
				// table keeps its current state.
				if(xml == null || xml.Trim().Length == 0)
				{
					return;
				}

				doc = new System.Xml.XmlDocument (); 
				doc.LoadXml (xml);

				// Only the name and schema lookups fall back to a lower-case tag; TBSPACE, TYPE
				// and REMARKS are matched in upper case only.
				node = doc.SelectSingleNode ("NewDataSet/TABLE/TABNAME");
				if (node == null)
				{
					node = doc.SelectSingleNode ("NewDataSet/TABLE/tabname");
				}
				if (node!=null )
				{
					Name  = node.InnerXml;
				}

				// In CreateLike mode the uniqueness step runs before formatting, so the formatter
				// sees the already-unique name.
				if(mode ==DesignerOpenMode.CreateLike)
				{
					MakeNameUnique();
				}
				// This formatting runs even when no name element was found, in which case it
				// reformats whatever Name already held.
				Name = SQLIdentifierFormatter.FormatModelIdentifier(Name);

				node = null; 
				node = doc.SelectSingleNode ("NewDataSet/TABLE/TABSCHEMA");
				if (node == null)
				{
					node = doc.SelectSingleNode ("NewDataSet/TABLE/tabschema");
				}
				if (node!=null )
				{
					SchemaName  = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);
				}

				node = null; 
				node = doc.SelectSingleNode ("NewDataSet/TABLE/TBSPACE");
				// The emptiness test uses InnerText, so an element that is blank or
				// whitespace-only leaves TableSpace unchanged.
				if (node!=null && node.InnerText.Trim().Length != 0)
				{
					TableSpace  = SQLIdentifierFormatter.FormatModelIdentifier(node.InnerXml);
				}

				node = null; 
				node = doc.SelectSingleNode ("NewDataSet/TABLE/TYPE");
				if (node!=null )
				{
					TableType  = node.InnerXml;
				}

				node = null; 
				node = doc.SelectSingleNode("NewDataSet/TABLE/REMARKS");
				if (node != null)
				{
					Comment = node.InnerXml;
				}

				// Columns are loaded before any key, constraint, trigger or index section is
				// parsed.
				LoadColumns(doc, mode);

				string primaryKeysXml = ""; 
				primaryKeysNode = doc.SelectSingleNode ("NewDataSet/TABLE/PRIMARYKEYS"); 
				if (primaryKeysNode!=null )
				{
					// OuterXml includes the section's own element, so the loader receives a
					// fragment rooted at PRIMARYKEYS rather than only its children.
					primaryKeysXml = primaryKeysNode.OuterXml; 
					LoadPrimaryKeysXml(primaryKeysXml, mode);
				}

				uniqueKeysNode = doc.SelectSingleNode ("NewDataSet/TABLE/UNIQUEKEYS"); 
				string uniqueKeysXml = ""; 
				if (uniqueKeysNode!=null )
				{
					uniqueKeysXml = uniqueKeysNode.OuterXml; 
					LoadUniqueKeys(uniqueKeysXml, mode);
				}

				foreignKeysNode = doc.SelectSingleNode ("NewDataSet/TABLE/FOREIGNKEYS"); 
				string foreignKeysXml = ""; 
				if (foreignKeysNode!=null )
				{
					foreignKeysXml = foreignKeysNode.OuterXml; 
					SetForeignKeysXml(foreignKeysXml, mode);
				}

				constraintsNode = doc.SelectSingleNode ("NewDataSet/TABLE/CONSTRAINTS"); 
				string constraintsXml = ""; 
				if (constraintsNode!=null )
				{
					constraintsXml = constraintsNode.OuterXml; 
					SetCheckConstraintsXml(constraintsXml, mode);
				}

				triggersNode = doc.SelectSingleNode ("NewDataSet/TABLE/TRIGGERS"); 
				string triggersXml= ""; 
				if (triggersNode!=null )
				{
					triggersXml = triggersNode.OuterXml; 
					// The cast throws if Parent is not a DataConn. The catch below then ends the
					// load, so the index and privilege sections are never read.
					DataConn connection = (DataConn)(this.Parent); 
					base.LoadTriggers(triggersXml,connection ,mode);
				}

				// The index section is read from an element named INDEXS, exactly as spelled here.
				indexesNode = doc.SelectSingleNode ("NewDataSet/TABLE/INDEXS"); 
				string indexesXml = ""; 
				if (indexesNode!=null )
				{
					indexesXml = indexesNode.OuterXml;
					LoadIndexes(indexesXml,mode);
				}

				privilegesNode = doc.SelectSingleNode ("NewDataSet/TABLE/PRIVILEGETABLES"); 
				string privilegesXml = ""; 
				if (privilegesNode!=null )
				{
					privilegesXml = privilegesNode.OuterXml; 
					// Privileges are the last section handled, so any earlier exception prevents
					// them from loading.
					OpenDesigner(privilegesXml,mode);
				}
			}

			catch(Exception ex)
			{
				// Failures are only traced, never rethrown, so the caller gets no signal that
				// loading stopped partway.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.AddInDesigner).TraceError, "Error in SetXML for Table"); 
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.AddInDesigner).TraceError, ex.Message); 
				VsaiDB2Trace.FncData(422, 1, "Error in SetXML for Table");
				VsaiDB2Trace.FncData(422, 2, ex .StackTrace); 
			}

			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.AddInDesigner).TraceInfo);
		}
		
	
		/// <summary>
		/// Index part of the table XML; it never reads the document or the parent node. It only
		/// traces entry and returns early when ListOfIndexes is null or empty, and any exception is
		/// traced under id 421 and not rethrown.
		/// </summary>
		private void  AppendIndexesXml(System.Xml.XmlDocument doc,System.Xml.XmlNode parentNode)
		{
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.AddInDesigner).TraceInfo);  
				VsaiDB2Trace.FncEntry(421); 

				if (ListOfIndexes == null || ListOfIndexes.Count == 0)
				{
					return;
				}
			}

			catch(Exception ex) 
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.AddInDesigner).TraceError, "Error in GetXML for Table - Indexes");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.AddInDesigner).TraceError, ex.Message); 
				VsaiDB2Trace.FncData(421, 1, "Error in GetXML for Table - Indexes");
				VsaiDB2Trace.FncData(421, 2, ex .StackTrace); 
			}

			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.AddInDesigner).TraceInfo);
		}
	}
}
