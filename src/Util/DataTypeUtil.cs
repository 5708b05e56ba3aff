using System.Collections;

namespace IBM.Data.Tools.Util
{
	/// <summary>What the DB2 data types take in their declaration.</summary>
	public static class DataTypeUtil
	{
		/// <summary>The type takes a length and a scale, as DECIMAL(10,2).</summary>
		private const int LengthAndScale = 1;
		/// <summary>The type takes a length, as VARCHAR(20).</summary>
		private const int Length = 2;

		/// <summary>
		/// Element [0] is the boxed flags of the type (LengthAndScale, Length or 0). A LONG form
		/// (isLong) takes no length.
		/// </summary>
		public static ArrayList GetDB2DataTypeAsParameters(string type, string lenScale, bool isLong)
		{
			int flags = 0;
			string name = type == null ? "" : type.Trim().ToUpper();
			if (isLong)
			{
				flags = 0;
			}
			else if (name == "DECIMAL" || name == "DEC" || name == "NUMERIC")
			{
				flags = LengthAndScale;
			}
			else if (name == "CHAR" || name == "CHARACTER" || name == "VARCHAR" || name == "GRAPHIC" || name == "VARGRAPHIC"
				|| name == "CLOB" || name == "BLOB" || name == "DBCLOB" || name == "BINARY" || name == "VARBINARY")
			{
				flags = Length;
			}
			ArrayList parameters = new ArrayList();
			parameters.Add(flags);
			return parameters;
		}

		/// <summary>[0] the type takes a length and a scale, [1] a length only, [2] neither.</summary>
		public static bool[] InferDataTypeFromFlags(int flags)
		{
			return new bool[] { (flags & LengthAndScale) != 0, (flags & Length) != 0, flags == 0 };
		}
	}
}
