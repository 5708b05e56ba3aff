namespace IBM.Data.Tools.DataType.Common
{
	/// <summary>
	/// A data type of the connection's server: its name as the catalog writes it, the settings
	/// that size it, and its declaration. The connection's instance (VsDataTypeInst) is the
	/// factory that makes the types its columns and parameters use.
	/// </summary>
	public class VSDataType
	{
		public const string SQL_TYPE_BIGINT = "BIGINT";
		public const string SQL_TYPE_BINARY = "BINARY";
		public const string SQL_TYPE_BLOB = "BLOB";
		public const string SQL_TYPE_BOOLEAN = "BOOLEAN";
		public const string SQL_TYPE_CHAR = "CHAR";
		public const string SQL_TYPE_CHARACTER = "CHARACTER";
		public const string SQL_TYPE_CLOB = "CLOB";
		public const string SQL_TYPE_DATETIME = "DATETIME";
		public const string SQL_TYPE_DBCLOB = "DBCLOB";
		public const string SQL_TYPE_DECFLOAT = "DECFLOAT";
		public const string SQL_TYPE_DECIMAL = "DECIMAL";
		public const string SQL_TYPE_FLOAT = "FLOAT";
		public const string SQL_TYPE_INTEGER = "INTEGER";
		public const string SQL_TYPE_INTERVAL = "INTERVAL";
		public const string SQL_TYPE_LONGVARCHAR = "LONG VARCHAR";
		public const string SQL_TYPE_LONGVARCHAR_NOSPACE = "LONGVARCHAR";
		public const string SQL_TYPE_LONGVARGRAPHIC = "LONG VARGRAPHIC";
		public const string SQL_TYPE_LVARCHAR = "LVARCHAR";
		public const string SQL_TYPE_NCHAR = "NCHAR";
		public const string SQL_TYPE_NUMERIC = "NUMERIC";
		public const string SQL_TYPE_NVARCHAR = "NVARCHAR";
		public const string SQL_TYPE_SMALLINIT = "SMALLINT";
		public const string SQL_TYPE_TIMESTAMP_WITH_TIMEZONE = "TIMESTAMP WITH TIME ZONE";
		public const string SQL_TYPE_VARBINARY = "VARBINARY";
		public const string SQL_TYPE_VARCHAR = "VARCHAR";
		public const string SQL_TYPE_VARGRAPHIC = "VARGRAPHIC";

		// Types declared with a length, with precision and scale, or with a precision only.
		private static readonly string[] LengthTypes = { SQL_TYPE_CHAR, SQL_TYPE_CHARACTER, SQL_TYPE_VARCHAR, "GRAPHIC", SQL_TYPE_VARGRAPHIC, SQL_TYPE_BINARY, SQL_TYPE_VARBINARY, SQL_TYPE_BLOB, SQL_TYPE_CLOB, SQL_TYPE_DBCLOB, SQL_TYPE_NCHAR, SQL_TYPE_NVARCHAR, SQL_TYPE_LVARCHAR };
		private static readonly string[] PrecisionScaleTypes = { SQL_TYPE_DECIMAL, SQL_TYPE_NUMERIC };
		private static readonly string[] PrecisionTypes = { SQL_TYPE_FLOAT, SQL_TYPE_DECFLOAT, "TIMESTAMP" };
		private static readonly string[] BitDataTypes = { SQL_TYPE_CHAR, SQL_TYPE_CHARACTER, SQL_TYPE_VARCHAR, SQL_TYPE_LONGVARCHAR };

		public string Type;
		public string DataTypeSchema = "";
		public int Length;
		public int Precision;
		public int Scale;
		public string DefaultValue;
		public string Unit;
		public bool ForBitData;
		public int StartIndexForSerial;
		public string TimeQualifierForDateTime;
		public string StorageForTextByte;
		public int ReserveForNVarchar;

		public VSDataType(string type)
		{
			Type = type;
		}

		/// <summary>A new type of the given name, its settings at their defaults.</summary>
		public VSDataType _ClassFactory(string type)
		{
			return new VSDataType(type);
		}

		/// <summary>Copies the name and every setting of this type onto the target.</summary>
		public void CopyAllAttributes(VSDataType target)
		{
			target.Type = Type;
			target.DataTypeSchema = DataTypeSchema;
			target.Length = Length;
			target.Precision = Precision;
			target.Scale = Scale;
			target.DefaultValue = DefaultValue;
			target.Unit = Unit;
			target.ForBitData = ForBitData;
			target.StartIndexForSerial = StartIndexForSerial;
			target.TimeQualifierForDateTime = TimeQualifierForDateTime;
			target.StorageForTextByte = StorageForTextByte;
			target.ReserveForNVarchar = ReserveForNVarchar;
		}

		/// <summary>
		/// The type as a declaration gives it, such as VARCHAR(20), DECIMAL(10,2) or "S"."MONEY":
		/// sizes that are not set (0) are left out. legacyTimestamp gives TIMESTAMP without its
		/// precision, for servers older than TIMESTAMP(p). Callers pass false for reserved; it
		/// changes nothing.
		/// </summary>
		public string GetFormalDecl(bool legacyTimestamp, bool reserved)
		{
			if (Type == null)
			{
				return null;
			}
			string type = Type.Trim().ToUpper();
			string decl = DataTypeSchema != null && DataTypeSchema.Trim().Length > 0 ? DataTypeSchema.Trim() + "." + Type.Trim() : Type.Trim();
			if (System.Array.IndexOf(LengthTypes, type) >= 0 && Length > 0)
			{
				decl += "(" + Length + (type == SQL_TYPE_NVARCHAR && ReserveForNVarchar > 0 ? "," + ReserveForNVarchar : "") + ")";
			}
			else if (System.Array.IndexOf(PrecisionScaleTypes, type) >= 0 && Precision > 0)
			{
				decl += "(" + Precision + "," + Scale + ")";
			}
			else if (System.Array.IndexOf(PrecisionTypes, type) >= 0 && Precision > 0 && !(legacyTimestamp && type == "TIMESTAMP"))
			{
				decl += "(" + Precision + ")";
			}
			else if (type == SQL_TYPE_TIMESTAMP_WITH_TIMEZONE && Precision > 0)
			{
				decl = decl.Substring(0, decl.Length - " WITH TIME ZONE".Length) + "(" + Precision + ") WITH TIME ZONE";
			}
			else if ((type == SQL_TYPE_DATETIME || type == SQL_TYPE_INTERVAL) && TimeQualifierForDateTime != null && TimeQualifierForDateTime.Trim().Length > 0)
			{
				decl += " " + TimeQualifierForDateTime.Trim();
			}
			if (ForBitData && System.Array.IndexOf(BitDataTypes, type) >= 0)
			{
				decl += " FOR BIT DATA";
			}
			return decl;
		}
	}
}
