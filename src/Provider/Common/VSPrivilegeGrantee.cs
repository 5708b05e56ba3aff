/*
 * Lists the distinct grantees of one grantee type in SYSCAT.DBAUTH as an XML string. The
 * constructor fixes the type filter and the element names. GetXmlDbObject runs one parameterized
 * query through the base class's CreateCommand and adds one row element per grantee, in grantee
 * order.
 */
using System.Data.Common;
using System.Xml;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>The users or the groups that the server's catalog (SYSCAT.DBAUTH) reports.</summary>
	public class VSPrivilegeGrantee : VSDbProviderObjectBase
	{
		private readonly string granteeType;
		private readonly string rowName;
		private readonly string itemName;

		public VSPrivilegeGrantee(VSConnection connection, string granteeType, string rowName, string itemName) : base(connection)
		{
			this.granteeType = granteeType;
			this.rowName = rowName;
			this.itemName = itemName;
		}

		/// <summary>NewDataSet/{rowName}/{itemName}, one row a grantee.</summary>
		public string GetXmlDbObject()
		{
			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.AppendChild(doc.CreateElement("NewDataSet"));
			// The grantee type is bound as a parameter, and DISTINCT keeps one row per grantee
			// name.
			using (DbCommand command = CreateCommand("SELECT DISTINCT GRANTEE FROM SYSCAT.DBAUTH WHERE GRANTEETYPE = ? ORDER BY GRANTEE", granteeType))
			using (DbDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					XmlNode row = root.AppendChild(doc.CreateElement(rowName));
					row.AppendChild(doc.CreateElement(itemName)).InnerText = reader.GetString(0).Trim();
				}
			}
			// With no grantees the result is only the empty root element.
			return doc.OuterXml;
		}
	}
}
