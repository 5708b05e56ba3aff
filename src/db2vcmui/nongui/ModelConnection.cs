using System;
using System.Data.Common;
using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.db2vcmui.nongui
{
	/// <summary>The connection of a model schema: a designer connection and the schema's name in it.</summary>
	public class ModelConnection
	{
		/// <summary>The model schema's name; null when the model names only the connection.</summary>
		public string SchemaName;

		private readonly DataConn dataConn;

		public ModelConnection(DataConn dataConn, string schemaName)
		{
			this.dataConn = dataConn;
			SchemaName = schemaName;
		}

		/// <summary>The connection's name.</summary>
		public string GetConnectionName()
		{
			return dataConn.Name;
		}

		public VSConnection VsConnInst
		{
			get { return dataConn.VsConnInst; }
		}

		public DbConnection DbConnectionInst
		{
			get { return dataConn.VsConnInst.DbConnectionInst; }
		}

		/// <summary>The platform the connection XML names (OS390, AS400, IDS, ...); LUW for any other name.</summary>
		public DbPlatformName GetPlatformName()
		{
			string platform = dataConn.DbPlatformName == null ? "" : dataConn.DbPlatformName.Trim();
			return Enum.IsDefined(typeof(DbPlatformName), platform) ? (DbPlatformName)Enum.Parse(typeof(DbPlatformName), platform) : DbPlatformName.LUW;
		}
	}
}
