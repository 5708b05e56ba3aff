/*
 * Rebuilds the table's ForeignKeys and CheckConstraints collections from XML strings, and writes
 * the check constraints back out as XML. Both setters clear their collection before parsing. They
 * then add one model per constraint under integer keys counting from 1, so collection order
 * follows document order. The open mode sets the rest: Edit marks loaded models with the NONE
 * action flag, and CreateLike renames them. Exceptions are caught and traced rather than thrown,
 * so a failed load can leave a collection cleared or partly filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Xml;
using System.Xml.Schema;

using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.BravoZa
{
	public partial class TableConstraints : Table, ITable
	{
		/// <summary>
		/// Each FOREIGNKEY element holds one column pair, and rows that share a CONSTNAME are
		/// merged into one ForeignKey. For example, two rows named FK1 with FKCOLSEQ 1 and 2 give a
		/// single key whose ListOfColumns holds keys 0 and 1.
		/// </summary>
		public void SetForeignKeysXml(string msXMLDocument, Core.DesignerOpenMode meDesignerOpenMode)
		{
			try
			{
				// Empty or whitespace input returns before the clear, so the existing keys are
				// left as they were.
				if(msXMLDocument == null || msXMLDocument.Trim().Length == 0)
					return;

				DataConn objParent = (DataConn)Parent;
				if(ForeignKeys == null)
					return;

				// The clear comes before LoadXml, so malformed XML leaves ForeignKeys empty once
				// the catch below has run.
				ForeignKeys.Clear();

				XmlDocument doc = new XmlDocument();

				doc.LoadXml(msXMLDocument);

				XmlNodeList foreignKeyNodes =  doc.SelectNodes("FOREIGNKEYS/FOREIGNKEY");
				if(foreignKeyNodes == null)
					return;

				IEnumerator _enumForeignKeyNodes = foreignKeyNodes.GetEnumerator();
				XmlNode _NodeChild= null;
       
				// iKeyPtr numbers new keys from 1 in the order their names first appear, which
				// matches their positions in lahConstNames.
				int iKeyPtr = 1;
				string lsConstName = "";
				ArrayList lahConstNames = new ArrayList();
				// _isPresent is true for a name seen for the first time and false for a repeat.
				bool _isPresent = false;
				XmlNode otmpforeignKey=null;
				string strColName;
				string strRefColName;
				string strColSeq;
				string strRefColSeq;
				ForeignKey tmpKey=null;
				int refuintkey;
				int uintkey;
				IBM.Data.Tools.Provider.Common.VSForeignKey dfkeyDefaultProviderLevelObj = null;

				while(_enumForeignKeyNodes.MoveNext())
				{
					_isPresent = false;
					otmpforeignKey = _enumForeignKeyNodes.Current as XmlNode;
					if(otmpforeignKey == null)
						continue;

					_NodeChild = null;
					// lsConstName is not reset per row, so a row without CONSTNAME takes the
					// previous row's name and is merged into that key.
					_NodeChild = otmpforeignKey.SelectSingleNode("CONSTNAME");
					if(_NodeChild != null)
						lsConstName = _NodeChild.InnerXml;
					if(lsConstName == null || lsConstName.Length == 0)
						continue;

					// Both branches apply the same rule: a name not yet listed is recorded and
					// starts a new key.
					if(lahConstNames.Count > 0)
					{
						if (lahConstNames.Contains(lsConstName)==false)
						{
							_isPresent = true;
							lahConstNames.Add(lsConstName);
						}
						else
							_isPresent = false;
					}
					else
					{
						lahConstNames.Add(lsConstName);
						_isPresent = true;
					}

					strColName="";
					strColSeq="";
					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("FKCOLUMN_NAME");
					if(_NodeChild != null)
						strColName = SQLIdentifierFormatter.FormatModelIdentifier(_NodeChild.InnerXml);
					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("FKCOLSEQ");
					if(_NodeChild != null)
						strColSeq = _NodeChild.InnerXml;

					// The XML sequence is 1-based and the column maps are 0-based, so FKCOLSEQ 3
					// gives key 2. A missing or empty sequence gives -1, and a non-numeric one
					// throws, which ends the whole load in the catch.
					uintkey = -1;
					if(strColSeq != null && strColSeq.Length != 0)
					{
						uintkey=Convert.ToInt32(strColSeq);
						uintkey--;
					}

					strRefColName="";
					strRefColSeq="";
					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("PKCOLUMN_NAME");
					if(_NodeChild != null)
						strRefColName = SQLIdentifierFormatter.FormatModelIdentifier(_NodeChild.InnerXml);
					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("PKCOLSEQ");
					if(_NodeChild != null)
						strRefColSeq = _NodeChild.InnerXml;

					// The referenced column gets the same conversion, so PKCOLSEQ 1 becomes key 0.
					refuintkey = -1;
					if(strRefColSeq != null && strRefColSeq.Length != 0)
					{
						refuintkey = Convert.ToInt32(strRefColSeq);
						refuintkey--;
					}

					tmpKey = null;
					// A repeated name adds its column pair to the key created earlier. The keys are
					// numbered in the order of lahConstNames, so the key is found by the name it was
					// read under, even when CreateLike mode renamed it.
					if(!_isPresent)
					{
						tmpKey = ForeignKeys[lahConstNames.IndexOf(lsConstName) + 1] as ForeignKey;
						if(tmpKey == null)
							continue;

						// A pair whose sequence is already in the key is dropped, so the first row
						// for each position wins.
						if(tmpKey.ListOfColumns.ContainsKey(uintkey) ==false)
						{
							tmpKey.ListOfColumns.Add(uintkey,strColName);
						}
						if(tmpKey.ExternalPrimaryKeys.ContainsKey(refuintkey) ==false)
						{
							tmpKey.ExternalPrimaryKeys.Add(refuintkey,strRefColName);
						}
						continue;
					}

					tmpKey = new ForeignKey();
					// In Edit mode, keys loaded here get ActionFlag NONE. Other modes leave the
					// flag as the ForeignKey constructor sets it.
					if(meDesignerOpenMode == Core.DesignerOpenMode.Edit)
						tmpKey.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();

					if(meDesignerOpenMode == Core.DesignerOpenMode.CreateLike)
					{
						// When copying a table, the key is given a new default name if the table
						// is on an Informix connection or the platform is AS400 or OS390. The counter advances
						// for every new key, so generated names stay distinct.
						if(isInformixConnection || objParent.DbPlatformName.Trim().Equals("AS400") || objParent.DbPlatformName.Trim().Equals("OS390"))
						{
							// The suffix is the counter's value before the increment below.
							// defaultKeyCounter is not local to this method, so numbering
							// continues across calls instead of restarting with each load.
							lsConstName = UIUtilities.GetANewName(CNLS.loadString("DEFAULT_FKEY_NAME")) + defaultKeyCounter;
						}
						defaultKeyCounter++;
					}

					// Formatting runs after any CreateLike rename, so a generated name goes
					// through the same identifier formatting as a name read from the XML.
					tmpKey.Name = SQLIdentifierFormatter.FormatModelIdentifier(lsConstName);
					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("TABSCHEMA");
					if(_NodeChild != null)
						tmpKey.SchemaName = SQLIdentifierFormatter.FormatModelIdentifier(_NodeChild.InnerXml);
					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("REFTABNAME");
					if(_NodeChild != null)
						tmpKey.ForeignKeyTableName = SQLIdentifierFormatter.FormatModelIdentifier(_NodeChild.InnerXml);
					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("REFTABSCHEMA");
					if(_NodeChild != null)
						tmpKey.ForeignKeyTableSchema = SQLIdentifierFormatter.FormatModelIdentifier(_NodeChild.InnerXml);

					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("UPDATE_RULE");
					dfkeyDefaultProviderLevelObj = null;
					// The provider's rule converter is used when the parent connection exposes
					// one; otherwise the raw UPDATE_RULE and DELETE_RULE text is stored. A missing
					// rule element becomes an empty string.
					if(objParent != null && objParent.VsConnInst != null)
					{
						dfkeyDefaultProviderLevelObj = 
							objParent.VsConnInst.ForeignKeysObjectProvider;
					}

					if(_NodeChild==null)
					{
						tmpKey.ActionOnUpdate = "";
					}
					else
					{
						if(dfkeyDefaultProviderLevelObj!=null)
						{
							tmpKey.ActionOnUpdate = dfkeyDefaultProviderLevelObj.ConvertOnUpdateRuleToString(_NodeChild.InnerXml);
						}
						else
							tmpKey.ActionOnUpdate = _NodeChild.InnerXml;
					}

					_NodeChild = null;
					_NodeChild = otmpforeignKey.SelectSingleNode("DELETE_RULE");
					if(_NodeChild==null)
					{
						tmpKey.ActionOnDelete ="";
					}
					else
					{
						if(dfkeyDefaultProviderLevelObj!=null)
						{
							tmpKey.ActionOnDelete = dfkeyDefaultProviderLevelObj.ConvertOnDeleteRuleToString(_NodeChild.InnerXml);
						}
						else
							tmpKey.ActionOnDelete = _NodeChild.InnerXml;
					}

					//populate columns
					if(tmpKey.ListOfColumns.ContainsKey(uintkey) ==false)
					{
						tmpKey.ListOfColumns.Add(uintkey,strColName);
					}

					//populate externalPk
					if(tmpKey.ExternalPrimaryKeys.ContainsKey(refuintkey) ==false)
					{
						tmpKey.ExternalPrimaryKeys.Add(refuintkey,strRefColName);
					}

					// Only first-seen names reach this line, which keeps ForeignKeys positions
					// equal to lahConstNames indices plus one.
					ForeignKeys.Add(iKeyPtr++,tmpKey);
				}
			}
			catch(Exception Exc)
			{
				// Errors are traced on both trace channels and swallowed, so the caller gets no
				// sign that the load failed.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.OBJEXP).TraceError, "Error in setting xml for Foreign Keys");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.OBJEXP).TraceError, Exc.Message);

				VsaiDB2Trace.FncData(413, 1, "Error in setting xml for Foreign Keys");
				VsaiDB2Trace.FncData(413, 2, Exc.Message);
			}
		}

		/// <summary>
		/// Appends a CONSTRAINTS element under parentNode with one CONSTRAINT child per check
		/// constraint, skipping models whose ActionFlag equals DROP, ignoring case. TABNAME and
		/// TABSCHEMA come from this table rather than from the constraint model. Nothing is
		/// appended when the collection is null or empty.
		/// </summary>
		private void GetCheckConstraintsXml(XmlDocument xmlDoc, XmlNode parentNode)
		{
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.OBJEXP).TraceInfo);

				VsaiDB2Trace.FncEntry(412);
				if(CheckConstraints == null || CheckConstraints.Count == 0)
					return;

				XmlNode constraints = null;
				constraints = base.createAndAppendNode(xmlDoc, "CONSTRAINTS", parentNode);
				if(constraints != null)
				{
					IEnumerator itr = CheckConstraints.Keys.GetEnumerator();

					XmlNode constNode = null;
					XmlNode node = null;
					// Constraints are written in the order of the collection's Keys enumerator.
					while(itr.MoveNext())
					{
						CheckConstraint model = CheckConstraints[itr.Current] as CheckConstraint;
						if(model == null)
							continue;
						if(string.Compare(model.ActionFlag, ServerObject.ACTION_FLAG.DROP.ToString(), true) == 0)
							continue;

						constNode = base.createAndAppendNode(xmlDoc, "CONSTRAINT", constraints);
						if(constNode == null)
							continue;

						node = null;
						node = base.createAndAppendNode(xmlDoc, "CONSTNAME", constNode);
						if(node != null)
							node.InnerText = model.Name;
						node = null;
						node = base.createAndAppendNode(xmlDoc, "TABNAME", constNode);
						if(node != null)
							node.InnerText = Name;
						node = null;
						node = base.createAndAppendNode(xmlDoc, "TABSCHEMA", constNode);
						if(node != null)
							node.InnerText = SchemaName;
						node = null;
						// InnerText escapes characters such as < on write. SetCheckConstraintsXml
						// reads this field back through InnerXml and CleanupSpecialChars.
						node = base.createAndAppendNode(xmlDoc, "TEXT", constNode);
						if(node != null)
							node.InnerText = model.Expression;
						node = null;
						node = base.createAndAppendNode(xmlDoc, "REMARKS", constNode);
						if(node != null)
							node.InnerText = model.Comment;
					}
				}
			}
			catch(Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.OBJEXP).TraceError, "Error in GetXML for Check Constraints");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.OBJEXP).TraceError, ex.Message);

				VsaiDB2Trace.FncData(412, 1, "Error in GetXML for Check Constraints");
				VsaiDB2Trace.FncData(412, 2, ex.Message);
			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.OBJEXP).TraceInfo);
		}

		/// <summary>
		/// Reads the CONSTRAINTS/CONSTRAINT layout that GetCheckConstraintsXml writes, though
		/// TABNAME is not read. Unlike the foreign-key setter, nothing here merges by name: each
		/// element becomes its own model.
		/// </summary>
		public void SetCheckConstraintsXml(string xmlDocument, Core.DesignerOpenMode mode)
		{
			try
			{
				// The collection is cleared only when there is input to parse. Empty input leaves
				// it as it was, while malformed XML leaves it empty.
				if(xmlDocument != null && xmlDocument.Trim().Length != 0 && CheckConstraints != null)
				{
					CheckConstraints.Clear();
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(xmlDocument);
					XmlNodeList nodes = doc.SelectNodes("CONSTRAINTS/CONSTRAINT");
					if(nodes == null)
						return;

					int count=1;
					XmlNode node = null;
					CheckConstraint ccModel=null;

					foreach(XmlNode constraint in nodes)
					{
						ccModel = new CheckConstraint();
						if(mode == Core.DesignerOpenMode.Edit)
							ccModel.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();

						node = null;
						node = constraint.SelectSingleNode("CONSTNAME");
						// The name is read through InnerXml without the cleanup applied to TEXT
						// and REMARKS.
						if(node != null)
							ccModel.Name = node.InnerXml;
						node = null;
						node = constraint.SelectSingleNode("TABSCHEMA");
						if(node != null)
							ccModel.SchemaName = node.InnerXml;
						node = null;
						node = constraint.SelectSingleNode("TEXT");
						if(node != null)
						{
                            // InnerXml keeps entity escapes such as &lt;, so the text is passed
                            // through CleanupSpecialChars before it is stored.
                            string expression = node.InnerXml;
                            UIUtilities.CleanupSpecialChars(ref expression);
                            ccModel.Expression = expression;
						}
						node = null;
						node = constraint.SelectSingleNode("REMARKS");
						// Blank remarks are skipped, so Comment keeps whatever value a new
						// CheckConstraint starts with.
						if(node != null && node.InnerXml.Trim().Length != 0)
						{
                            string remarks = node.InnerXml;
                            UIUtilities.CleanupSpecialChars(ref remarks);
                            ccModel.Comment = remarks;
						}	

						if(mode == Core.DesignerOpenMode.CreateLike)
						{
							// The list holds only this constraint's own name, so the new name is
							// chosen against that one name and not against the other constraints
							// loaded here.
							ArrayList names = new ArrayList();
							names.Add(ccModel.Name);
							ccModel.Name = UIUtilities.GetNextNameForAlikeNames(names, ccModel.Name);
						}

						// Keys run 1, 2, 3 in document order.
						CheckConstraints.Add(count++, ccModel);
					}
				}
			}
			catch(Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.OBJEXP).TraceError, "Error in setting xml for Check Constraints");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.OBJEXP).TraceError, ex.Message);

				VsaiDB2Trace.FncData(411, 1, "Error in setting xml for Check Constraints");
				VsaiDB2Trace.FncData(411, 2, ex.Message);
			}
		}

		/// <summary>
		/// The comparison ignores case, so "y" and "Y" both give true, while null and any other
		/// text give false.
		/// </summary>
		public bool IsYesValue(string value)
		{
			if(string.Compare(value,"Y",true)==0) 
				return true;
			else 
				return false;
		}
	}
}
