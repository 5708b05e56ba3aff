using System.Collections;
using System.Xml;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.db2vcmui.nongui
{
	/// <summary>A named column or parameter with its place in a list.</summary>
	public class IOrdinalPosition : ColumnDefinition
	{
		private string name;

		/// <summary>A full name stored for the item, or null.</summary>
		protected string fullName;

		/// <summary>True when the item takes nulls.</summary>
		public bool TakesNulls;

		private int ordinalPosition;

		public IOrdinalPosition()
		{
		}

		public IOrdinalPosition(string name)
		{
			this.name = name;
			TakesNulls = true;
		}

		/// <summary>
		/// Reads a routine's COLUMN node: PARMNAME, the type (TYPENAME, LENGTH, SCALE) and NULLS
		/// (only "N" makes it not nullable).
		/// </summary>
		public IOrdinalPosition(XmlNode column)
		{
			name = TextUtilities.NormalizeName(TextUtilities.GetNodeText(column, "PARMNAME"));
			base.DataType = new ColumnTypeMapper().ReadXml(column);
			TakesNulls = !"N".Equals(TextUtilities.GetNodeText(column, "NULLS"));
		}

		/// <summary>The name.</summary>
		public string GetName()
		{
			return name;
		}

		public string GetFullName()
		{
			return fullName;
		}

		public void SetOrdinalPosition(int position)
		{
			ordinalPosition = position;
		}

		private object value;

		private string mode;

		private string direction;

		/// <summary>The statements that bind this item, by statement name.</summary>
		public IDictionary BoundStatements = new Hashtable();

		public IOrdinalPosition(string name, string type) : this(name)
		{
			base.DataType = ColumnTypeMapper.Parse(type);
		}

		/// <summary>The prefix of generated names.</summary>
		protected virtual string DefaultParameterName
		{
			get { return null; }
		}

		protected virtual string DefaultParameterMode
		{
			get { return null; }
		}

		public virtual string GenerateUniqueName()
		{
			return null;
		}

		public virtual string GetIdentifier()
		{
			return GetName();
		}

		public virtual void WriteXml(XmlTextWriter writer)
		{
		}

		/// <summary>Writes what the XmlNode constructor reads: PARMNAME, the type and NULLS.</summary>
		public void WriteColumnElements(XmlTextWriter writer)
		{
			writer.WriteElementString("PARMNAME", TextUtilities.Unescape(name));
			if (DataType != null)
			{
				DataType.WriteXml(writer);
			}
			writer.WriteElementString("NULLS", TakesNulls ? "Y" : "N");
		}

		public string Name
		{
			get { return GetName(); }
		}

		/// <summary>The declaration, e.g. "A INTEGER", with the type as ColumnTypeMapper shows it.</summary>
		public string GetSQL(bool withSize, bool lowerCase)
		{
			return DataType == null ? GetName() : GetName() + " " + DataType.GetTypeText(withSize, lowerCase);
		}

		/// <summary>The value.</summary>
		public object GetValue()
		{
			return value;
		}

		public void SetValue(object value)
		{
			this.value = value;
		}

		public int GetOrdinalPosition()
		{
			return ordinalPosition;
		}

		/// <summary>True when the item takes nulls.</summary>
		public bool AllowsNulls()
		{
			return TakesNulls;
		}

		public void SetAllowsNulls(bool nullable)
		{
			TakesNulls = nullable;
		}

		/// <summary>Sets the name.</summary>
		public void SetParamName(string name)
		{
			this.name = name;
		}

		public void SetFullName(string fullName)
		{
			this.fullName = fullName;
		}

		/// <summary>The mode as the user reads it (IN, OUT, INOUT).</summary>
		public string GetMode()
		{
			return mode;
		}

		public void SetMode(string mode)
		{
			this.mode = mode;
		}

		/// <summary>The direction by its ParameterDirection name (Input, Output, ...).</summary>
		public string GetDirection()
		{
			return direction;
		}

		public void SetDirection(string direction)
		{
			this.direction = direction;
		}

		/// <summary>The prefix of generated names.</summary>
		public string GetNamePrefix()
		{
			return DefaultParameterName;
		}

		/// <summary>The type's name; null without a type.</summary>
		public string GetTypeName()
		{
			return DataType == null ? null : DataType.GetTypeName();
		}

		/// <summary>Sets the type by its name (upper case, as DB2 names types), without size.</summary>
		public void SetTypeName(string typeName)
		{
			base.DataType = ColumnTypeMapper.Parse(typeName == null ? null : typeName.ToUpper());
		}

		/// <summary>The size.</summary>
		public int GetSize()
		{
			return DataType == null ? 0 : DataType.GetSize();
		}

		public void SetSize(int size)
		{
			Type().SetSize(size);
		}

		/// <summary>The precision.</summary>
		public int GetPrecision()
		{
			return DataType == null ? 0 : DataType.GetPrecision();
		}

		public void SetPrecision(int precision)
		{
			Type().SetPrecision(precision);
		}

		public int GetScale()
		{
			return DataType == null ? 0 : DataType.GetScale();
		}

		public void SetScale(int scale)
		{
			Type().SetScale(scale);
		}

		/// <summary>The type, made empty when there is none yet.</summary>
		private ColumnTypeMapper Type()
		{
			if (DataType == null)
			{
				base.DataType = new ColumnTypeMapper();
			}
			return DataType;
		}
	}
}
