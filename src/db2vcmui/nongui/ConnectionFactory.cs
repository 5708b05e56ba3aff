using System.Collections;
using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.db2vcmui.nongui
{
	/// <summary>
	/// The connections of the model schemas. The host adds each designer connection it opens; a
	/// model schema is named "CONNECTION.SCHEMA", or "CONNECTION" alone.
	/// </summary>
	public static class ConnectionFactory
	{
		private static readonly Hashtable connections = Hashtable.Synchronized(new Hashtable());

		public static void Add(DataConn dataConn)
		{
			connections[dataConn.Name] = dataConn;
		}

		/// <summary>The connection of the model schema; null when its connection was not added.</summary>
		public static ModelConnection GetModelConnection(string modelSchemaName)
		{
			int dot = modelSchemaName.IndexOf('.');
			DataConn dataConn = (DataConn)connections[dot < 0 ? modelSchemaName : modelSchemaName.Substring(0, dot)];
			if (dataConn == null)
			{
				return null;
			}
			return new ModelConnection(dataConn, dot < 0 ? null : modelSchemaName.Substring(dot + 1));
		}
	}
}
