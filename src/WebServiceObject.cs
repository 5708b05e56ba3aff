/*
 * Holds a web service definition (name, namespace URI, one deploy server and a list of operations)
 * and converts it to and from XML. SetXml parses a NewDataSet/WEB_SERVICE document into the
 * fields, and GetXML writes them out under NewDataSet/WS, with SerializeOperations adding the
 * operations. IsSameObject compares two objects by their GetXML strings. GetXML needs
 * DeployServers and Operations to be filled, as SetXml fills them; otherwise it logs an error and
 * returns an empty string.
 */
using System;
using System.Collections;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using System.Xml.Serialization;
using System.Data.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.BravoZa
{
	public class WebServiceObject : Table, BravoZa.IWebSerivice
	{
		/////////<summary>
		/////////  Sequence counter for web service objects.
		/////////</summary>
		private static int sequence;
		private string namespaceUri;
		private string id;
		/// <summary>
		/// Keyed by int, and only key 0 is written by SetXml and read by GetXML.
		/// </summary>
		public System.Collections.SortedList DeployServers;
		/// <summary>
		/// Keys are zero-based ints, and each value is a two-element string array of operation
		/// name, then operation text.
		/// </summary>
		public System.Collections.SortedList Operations;
		/////////////////////////////
		/////        Properites
		/////////////////////////////
		
		[XmlIgnoreAttribute()]
		public string namespaceURI
		{
			get
			{
				return this.namespaceUri;
				
			}
			set
			{
				this.namespaceUri = value;
				
			}
		}
		[XmlIgnoreAttribute()]
		string BravoZa.IWebSerivice.Id
		{
			get
			{
				return this.id;
				
			}
			set
			{
				id = value;
				
			}
		}
		/// <summary>
		/// Exposes the same list as the public DeployServers field, so setting either one replaces
		/// what the other returns.
		/// </summary>
		System.Collections.SortedList BravoZa.IWebSerivice.ListOfDeployServers
		{
			get
			{
				return this.DeployServers;
			}
			set
			{
				this.DeployServers = value;
			}
		}
		public System.Collections.SortedList ListOfOperations
		{
			get
			{
				return this.Operations;
			}
			set
			{
				this.Operations = value;
			}
		}

		public WebServiceObject() : base()
		{
		}

		
		public WebServiceObject(Core parent) : base(parent)
		{
		}

		////////  Defination of methods

		///////<summary>
		/////// This is just an overload to the function that will accept
		/////// the XML as a paramet, it will pass through.
		///////</summary>
		public override void  SetXml(string xml)
		{
			// Passes the enum's zero value as the open mode.
			SetXml(xml, default(Core.DesignerOpenMode));
		}

		///////<summary>
		/// Loads the web service, its deploy server and its operations
		/// from the given XML.
		///</summary>
		public void  SetXml(string xml, Core.DesignerOpenMode mode)
		{
			System.Collections.SortedList sops = null;
			int i = 1;
			string[] a_strs = null;
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceInfo);
				VsaiDB2Trace.FncEntry(436);
				// Null or whitespace-only XML returns early and leaves every field unchanged.
				if (xml == null || xml.Trim().Length == 0)
				{
					return;
				}
				// The list is replaced before parsing, so if LoadXml throws, DeployServers ends up
				// empty while Operations keeps its earlier value.
				DeployServers = new System.Collections.SortedList();
				System.Xml.XmlDocument doc;
				doc = new System.Xml.XmlDocument();
				doc.LoadXml(xml);
				System.Xml.XmlNode wsnode;
				wsnode = doc.SelectSingleNode("NewDataSet/WEB_SERVICE");
				id = TextUtilities.GetNodeText(wsnode, "ID");
				Name = TextUtilities.GetNodeText(wsnode, "SVCNAME");
				namespaceUri = TextUtilities.GetNodeText(wsnode, "NAMESPACEURI");
				// The single deploy server is stored under key 0, which is the key GetXML reads
				// back.
				DeployServers.Add(0, TextUtilities.GetNodeText(wsnode, "DEPLOYEDSRVR"));
				
				System.Xml.XmlNodeList colnodes;
				// Each OPERNAME element yields one operation, paired with the element that follows
				// it.
				colnodes = doc.SelectNodes("NewDataSet/WEB_SERVICE/OPERNAME");
				System.Collections.IEnumerator colenum;
				colenum = colnodes.GetEnumerator();
				sops = new System.Collections.SortedList();
				i = 1;
				while (colenum.MoveNext())
				{
					a_strs = new string[2];
					System.Xml.XmlNode colnode = colenum.Current as System.Xml.XmlNode;
					if (colnode != null)
					{
						// For example, an OPERNAME of "getA" followed by an element holding
						// "SELECT 1" gives {"getA", "SELECT 1"}; a missing child or sibling throws
						// and aborts the whole parse.
						a_strs[0] = colnode.FirstChild.Value;
						a_strs[1] = colnode.NextSibling.FirstChild.Value;
						
						// Keys are i - 1, so the first operation gets key 0 and the second gets
						// key 1.
						sops.Add(i - 1, a_strs);
					}
					i++;
				}
				// Assigned only after every operation has parsed, so a failure midway leaves the
				// previous list in place.
				ListOfOperations = sops;
			}
			catch (System.Exception exc)
			{
				// Errors are only traced, and the caller gets no indication that loading failed.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_WEBSVC_ENG_DRV).TraceError, "Error in SetXML for WS ");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_WEBSVC_ENG_DRV).TraceError, exc.Message);
				VsaiDB2Trace.FncData(436, 1, exc.StackTrace);
			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceInfo);
		}

		///////<summary>
		/// Decrements the sequence counter for web service objects.
		///</summary>
		public virtual void  DecrementSequence()
		{
			// The counter is static, so every instance shares it.
			sequence--;
		}

		///////<summary>
		/// create the web service object in the database
		///</summary>
		///////<param name="script">script that creates the object</param>
		public override int  Create(string script)
		{
			// Parent must be a DataConn; otherwise the cast throws.
			return ((DataConn) Parent).VsConnInst.WebServiceFolderProvider.ExecuteCreateObject(this, script);
		}


		/// <summary>
		/// Alter and Drop run nothing and report 0.
		/// </summary>
		public override int  Alter(IServerCore original, string script)
		{
			return 0;
		}
		public override int  Drop(string script)
		{
			return 0;
		}

		///////<summary>
		/// This method is responsible for checking if any object
		/// has been modified and been changed from the original structure.
		/// This method is to be overriden.
		///</summary>
		///////<param name="other">this parameter is to be used as the direct
		/// object to be checked for modification.</param>
		///////<returns>True if object modified.False if not.</returns>
		public override bool  IsSameObject(Core other)
		{
			bool b_ret = false;
			try
			{
				// A true result means the objects' XML differs, that is, this object was changed;
				// a null other counts as unchanged.
				if (other == null)
				{
					b_ret = false;
				}
				else
				{
					// If other is not a WebServiceObject, nextObject is null and the call below
					// throws, which the general catch turns into false.
					WebServiceObject nextObject = other as WebServiceObject;
					string newState;
					newState = nextObject.GetXML();
					string prevState;
					prevState = GetXML();
					// Case-sensitive comparison of the two strings. Because GetXML returns "" on
					// its own errors, two objects whose GetXML both fail compare as unchanged.
					if (System.String.Compare(newState, prevState, false) != 0)
					{
						b_ret = true;
					}
					else
					{
						b_ret = false;
					}
				}
			}
			catch (VSCreateDDLException exc)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceError, exc.StackTrace);
				VsaiDB2Trace.FncData(435, 1, exc.StackTrace);
				// A DDL creation error is treated as a modification.
				b_ret = true;
			}
			catch (System.Exception exc)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceError, "Error in isDirtyMethod:" + exc.Message);
				VsaiDB2Trace.FncData(435, 2, exc.StackTrace);
				// Any other error is reported as unchanged.
				b_ret = false;
			}
			return b_ret;
		}
	

		public override string GetXML()
		{
			// Stays empty and is returned as is whenever an error occurs before the final
			// assignment.
			string retxml = "";
			System.Xml.XmlDocument doc;
			doc = new System.Xml.XmlDocument();
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceInfo);
				VsaiDB2Trace.FncEntry(434);
				System.Xml.XmlElement root;
				root = doc.CreateElement("NewDataSet");
				doc.AppendChild(root);
				System.Xml.XmlNode wsnode;
				wsnode = null;
				wsnode = createAndAppendNode(doc, "WS", root);
				if (wsnode == null)
				{
					return retxml;
				}
				System.Xml.XmlNode currentnode;
				currentnode = null;
				currentnode = createAndAppendNode(doc, "WEBSVCENAME", wsnode);
				if (currentnode != null)
				{
					currentnode.InnerText = Name;
				}
				currentnode = null;
				currentnode = createAndAppendNode(doc, "NAMESPACEURI", wsnode);
				if (currentnode != null)
				{
					currentnode.InnerText = namespaceURI;
				}
				currentnode = null;
				currentnode = createAndAppendNode(doc, "DEPLOYEDSRVR", wsnode);
				if (currentnode != null)
				{
					// Throws if DeployServers is null or lacks key 0, which makes the whole result
					// an empty string.
					currentnode.InnerText = DeployServers[0].ToString();
				}
				currentnode = null;
				currentnode = createAndAppendNode(doc, "OPERCT", wsnode);
				if (currentnode != null)
				{
					// The operation count is written before the OPERATIONS element that
					// SerializeOperations adds.
					currentnode.InnerText = Operations.Count.ToString();
				}
				currentnode = null;
				SerializeOperations(doc, wsnode);
				retxml = doc.OuterXml;
			}
			catch (System.Exception exc)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceError, "Error in GetXML for Table");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceError, exc.Message);
				VsaiDB2Trace.FncData(434, 1, exc.StackTrace);
			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceInfo);
			return retxml;
		}

		/// <summary>
		/// Adds an OPERATIONS element under the given node, with one OPERATION per entry in
		/// ascending key order, because SortedList enumerates its keys sorted. Its errors are
		/// caught here, so GetXML still returns the operations written up to the failure.
		/// </summary>
		private void SerializeOperations(System.Xml.XmlDocument doc, System.Xml.XmlNode root)
		{
			System.Xml.XmlNode opnode = null;
			string[] j;
			System.Xml.XmlNode opTextnode = null;
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceInfo);
				VsaiDB2Trace.FncEntry(433);
				System.Collections.IEnumerator enumer;
				enumer = Operations.Keys.GetEnumerator();
				System.Xml.XmlNode colparentnode;
				colparentnode = null;
				colparentnode = createAndAppendNode(doc, "OPERATIONS", root);
				if (colparentnode != null)
				{
					while (enumer.MoveNext())
					{
						opnode = null;
						opnode = createAndAppendNode(doc, "OPERATION", colparentnode);
						// Each value must be a string array with at least two elements; anything
						// else makes j null or too short and stops the loop.
						j = Operations[enumer.Current] as System.String[];
						System.Xml.XmlNode opNameNode = null;
						opNameNode = createAndAppendNode(doc, "OPERNAME", opnode);
						if (opNameNode != null)
						{
							opNameNode.InnerText = j[0];
						}
						opTextnode = null;
						opTextnode = createAndAppendNode(doc, "OPERTEXT", opnode);
						if (opTextnode != null)
						{
							opTextnode.InnerText = j[1];
						}
					}
				}
			}
			catch (System.Exception exc)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceError, "Error in GetXML for Web Service Operations");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceError, exc.Message);
				VsaiDB2Trace.FncData(433, 1, exc.StackTrace);
			}
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.COMPONENT_COMMON).TraceInfo);
		} 

		public override Core Clone()
		{
			WebServiceObject cloneobj = base.Clone() as WebServiceObject;
			// Returns null when the base clone is not a WebServiceObject.
			if (cloneobj == null)
			{
				return null;
			}
			return cloneobj;
		}


	}
}
