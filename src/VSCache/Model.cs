using System;
using System.IO;
using System.Xml;

namespace IBM.Data.Tools.VSCache
{
	/// <summary>
	/// The designer's saved tool settings: the elements of BravoZa.settings.xml, shipped beside
	/// the library.
	/// </summary>
	public static class Model
	{
		private static XmlDocument settings;

		/// <summary>Gives the inner XML of the setting, or null when it is not set.</summary>
		public static bool getToolsSetting(string key, out string value)
		{
			if (settings == null)
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Model).Assembly.CodeBase).LocalPath), "BravoZa.settings.xml"));
				settings = doc;
			}
			XmlNode node = settings.DocumentElement.SelectSingleNode(key);
			value = node == null ? null : node.InnerXml;
			return node != null;
		}
	}
}
