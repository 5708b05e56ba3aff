using System.Xml;
using IBM.Data.Tools.VSCache;

namespace IBM.Data.Tools.db2vmdlx
{
	/// <summary>
	/// The saved options of named connections: CONNECTIONS/CONNECTION elements of the tools
	/// settings, each with its NAME and the OS390OPTIONS saved for it.
	/// </summary>
	public class ConnectionResolver
	{
		private static readonly ConnectionResolver saved = new ConnectionResolver();

		public static ConnectionResolver GetResolver(ConnectionModel model)
		{
			return saved;
		}

		/// <summary>The OS390OPTIONS XML saved for the named connection, or null.</summary>
		public string GetOs390Options(string dbConnName)
		{
			string xml;
			if (dbConnName == null || !Model.getToolsSetting("CONNECTIONS", out xml))
			{
				return null;
			}
			XmlDocumentFragment connections = new XmlDocument().CreateDocumentFragment();
			connections.InnerXml = xml;
			foreach (XmlNode connection in connections.SelectNodes("CONNECTION"))
			{
				XmlNode name = connection.SelectSingleNode("NAME");
				XmlNode options = connection.SelectSingleNode("OS390OPTIONS");
				if (name != null && options != null && name.InnerText.Trim() == dbConnName.Trim())
				{
					return options.OuterXml;
				}
			}
			return null;
		}
	}
}
