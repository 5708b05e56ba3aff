using System.Data;
using System.Data.Common;
using System.Data.Odbc;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>A parameter of a provider command.</summary>
	public class VSParameter
	{
		public VSParameter(DbParameter parameter)
		{
			DbParameterInst = parameter;
		}

		/// <summary>A new parameter, not yet added to a command (an ODBC parameter, the way a DB2 server is reached without its own driver).</summary>
		public VSParameter(string name, DbType dbType, int size, ParameterDirection direction, bool isNullable, byte precision, byte scale,
			string sourceColumn, DataRowVersion sourceVersion, object value) : this(new OdbcParameter())
		{
			DbParameterInst.ParameterName = name;
			DbParameterInst.DbType = dbType;
			DbParameterInst.Size = size;
			DbParameterInst.Direction = direction;
			DbParameterInst.IsNullable = isNullable;
			Precision = precision;
			Scale = scale;
			DbParameterInst.SourceColumn = sourceColumn;
			DbParameterInst.SourceVersion = sourceVersion;
			DbParameterInst.Value = value;
		}

		public DbParameter DbParameterInst { get; private set; }

		public byte Precision
		{
			get { return ((IDbDataParameter)DbParameterInst).Precision; }
			set { ((IDbDataParameter)DbParameterInst).Precision = value; }
		}

		public byte Scale
		{
			get { return ((IDbDataParameter)DbParameterInst).Scale; }
			set { ((IDbDataParameter)DbParameterInst).Scale = value; }
		}

		public bool IsNullable
		{
			get { return DbParameterInst.IsNullable; }
		}
	}
}
