using System.Xml;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	/// A server connection of the designer. Its Node is the connection's DATACONNECTION XML
	/// (NAME, DBPLATFORMNAME, SERVERVERSION, DBPLATFORMVERSION, CONNSTRING, FEATURES/FEATURE).
	/// </summary>
	public class DataConn : XmlNodeHolder
	{
		private VSConnection vsConnection;

		public DataConn(XmlNode node)
		{
			Node = node;
			Name = TextUtilities.GetNodeText(node, "NAME");
		}

		public VSConnection VsConnInst
		{
			get { return this.vsConnection; }
			set { this.vsConnection = value; }
		}

		/// <summary>"UW", "OS390", "AS400" or "IDS".</summary>
		public string DbPlatformName
		{
			get { return TextUtilities.GetNodeText(Node, "DBPLATFORMNAME"); }
		}

		public string ServerVersion
		{
			get { return TextUtilities.GetNodeText(Node, "SERVERVERSION"); }
		}

		public string DbPlatformVersion
		{
			get { return TextUtilities.GetNodeText(Node, "DBPLATFORMVERSION"); }
		}

		public string ConnString
		{
			get { return TextUtilities.GetNodeText(Node, "CONNSTRING"); }
		}
	}
}
