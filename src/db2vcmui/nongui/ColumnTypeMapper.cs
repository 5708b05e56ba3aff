using System.Xml;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.db2vcmui.nongui
{
	/// <summary>A data type by name, with its size, precision and scale.</summary>
	public class ColumnTypeMapper
	{
		/// <summary>The default type of a new object.</summary>
		public const string DefaultTypeName = "VARCHAR";

		/// <summary>The two types that take a precision and a scale instead of a length.</summary>
		public const string DecimalTypeName = "DECIMAL";
		public const string NumericTypeName = "NUMERIC";

		/// <summary>The type of the column reported for a statement whose columns are not found.</summary>
		public const string PlaceholderTypeName = "VARCHAR";

		/// <summary>The type of the column reported for a statement not described by a server.</summary>
		public const string UndescribedTypeName = "INTEGER";

		/// <summary>The types whose size is part of their text, e.g. VARCHAR(20); INTEGER has none.</summary>
		private static readonly string[] sizedTypes = { "CHAR", "CHARACTER", "VARCHAR", "GRAPHIC", "VARGRAPHIC", "BINARY", "VARBINARY", "BLOB", "CLOB", "DBCLOB" };

		private string typeName;
		private int size;
		private int precision;
		private int scale;

		public ColumnTypeMapper()
		{
		}

		/// <summary>A type of the given name, without size, precision or scale.</summary>
		public static ColumnTypeMapper Parse(string typeName)
		{
			ColumnTypeMapper type = new ColumnTypeMapper();
			type.typeName = TextUtilities.TrimToNull(typeName);
			return type;
		}

		/// <summary>
		/// Reads TYPENAME, LENGTH and SCALE of the node into this type and returns it; for the
		/// precision types LENGTH is the precision. A node without TYPENAME leaves the type as it is.
		/// </summary>
		public ColumnTypeMapper ReadXml(XmlNode node)
		{
			string name = TextUtilities.TrimToNull(TextUtilities.GetNodeText(node, "TYPENAME"));
			if (name == null)
			{
				return this;
			}
			typeName = name;
			int length = int.Parse(TextUtilities.GetNumberText(node, "LENGTH"));
			if (name.ToUpper().Equals(DecimalTypeName) || name.ToUpper().Equals(NumericTypeName))
			{
				SetPrecision(length);
				SetScale(int.Parse(TextUtilities.GetNumberText(node, "SCALE")));
			}
			else
			{
				SetSize(length);
			}
			return this;
		}

		public void SetSize(int size)
		{
			this.size = size;
		}

		/// <summary>The size.</summary>
		public int GetSize()
		{
			return size;
		}

		/// <summary>The type's name.</summary>
		public string GetTypeName()
		{
			return typeName;
		}

		public int GetPrecision()
		{
			return precision;
		}

		public int GetScale()
		{
			return scale;
		}

		/// <summary>Writes what ReadXml reads: TYPENAME, LENGTH (the precision for DECIMAL and NUMERIC) and SCALE.</summary>
		public void WriteXml(XmlTextWriter writer)
		{
			writer.WriteElementString("TYPENAME", typeName);
			bool precise = typeName != null && (typeName.ToUpper().Equals(DecimalTypeName) || typeName.ToUpper().Equals(NumericTypeName));
			writer.WriteElementString("LENGTH", XmlConvert.ToString(precise ? precision : size));
			writer.WriteElementString("SCALE", XmlConvert.ToString(scale));
		}

		public void SetPrecision(int precision)
		{
			this.precision = precision;
		}

		public void SetScale(int scale)
		{
			this.scale = scale;
		}

		/// <summary>A copy that shares nothing with this type.</summary>
		public ColumnTypeMapper Clone()
		{
			return (ColumnTypeMapper)MemberwiseClone();
		}

		/// <summary>
		/// The type as shown to the user, e.g. DECIMAL(10,2) or VARCHAR(256) with sizes, or the bare
		/// name; in lower case when asked.
		/// </summary>
		public string GetTypeText(bool withSize, bool lowerCase)
		{
			string text = typeName;
			string upper = (text ?? "").ToUpper();
			if (withSize && precision > 0 && (upper.Equals(DecimalTypeName) || upper.Equals(NumericTypeName)))
			{
				text += "(" + precision + "," + scale + ")";
			}
			else if (withSize && size > 0 && System.Array.IndexOf(sizedTypes, upper) >= 0)
			{
				text += "(" + size + ")";
			}
			return lowerCase && text != null ? text.ToLower() : text;
		}

		/// <summary>Same name (in any letter case), size, precision and scale; two nulls are equal.</summary>
		public static bool AreEqual(ColumnTypeMapper first, ColumnTypeMapper second)
		{
			if (first == null || second == null)
			{
				return first == second;
			}
			return string.Compare(first.typeName, second.typeName, true) == 0 && first.size == second.size
				&& first.precision == second.precision && first.scale == second.scale;
		}
	}
}
