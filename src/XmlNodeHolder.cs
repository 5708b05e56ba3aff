using System;
using System.Runtime.InteropServices;
using System.Xml;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	/// COM identity of this node wrapper; its XmlNode field is public and may be null.
	/// </summary>
	[Guid("BEF2CDB7-F0DD-4064-BDFD-42A54F3C5515")]
	public class XmlNodeHolder : Core
	{
		// <summary>
		// The XML node corresponding to this object.
		// </summary>
		public XmlNode Node;

		public XmlNodeHolder()
		{
		}
	}
}
