/*
 * Holds a table column's extra settings (primary key flag, computed formula, identity seed,
 * increment and cache) on top of the base column definition, and turns them into one column clause
 * of a SQL table definition. GetString checks the name and data type and collects error messages.
 * It asks the connection about a provider feature, then joins the name, the base declaration and
 * the text from BuildColumnOptions. The feature answer is kept in a field, so BuildColumnOptions
 * picks its DEFAULT wording from the most recent GetString call, and sees false before any such
 * call.
 */
using System;
using VSConnection = IBM.Data.Tools.Provider.Common.VSConnection;
using ProviderFeature = IBM.Data.Tools.Provider.Common.ProviderFeature;
using IdentifierValidator = IBM.Data.Tools.db2vcxml.IdentifierValidator;
using SQLIdentifierFormatter = IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter;
using VSDataType = IBM.Data.Tools.DataType.Common.VSDataType;
using TextUtilities = IBM.Data.Tools.db2vcmui.nongui.utilities.TextUtilities;
using CNLS = IBM.Data.Tools.Utilities.Common.CNLS;
using System.Xml.Serialization;

namespace IBM.Data.Tools.BravoZa
{

	public class ColumnDefinition2 : ColumnDefinition, ITableColumn
	{

		public static bool DefaultIdentity;

		public static bool DefaultPersisted;

		public static int DefaultOrder;

		public static int DefaultStep;

		public static int DefaultLimit;

		protected string formula;

		protected bool isPrimaryKey;

		protected int numRowsToPersist;

		protected int identityIncrement;

		protected int identitySeed;

		protected bool genValues;

		protected string order;

		protected bool idsEnabled;

		protected bool featureSupported;

		private string storedName;

		/// <summary>
		/// Read when each instance is built, after the static constructor has set DefaultPersisted
		/// to true, so new columns take the CACHE branch unless changed.
		/// </summary>
		protected bool isPersisted = DefaultPersisted;

		protected bool isIdentity = DefaultIdentity;

		public ColumnDefinition2(VSConnection connection) : base(connection)
		{
		}

		[XmlElement(DataType = "bool")]
		bool ITableColumn.IsPrimaryKey
		{
			get
			{
				return isPrimaryKey;
			}
			set
			{
				isPrimaryKey = value;
			}
		}

		[XmlElement(DataType = "bool")]
		public bool IsPersisted
		{
			get
			{
				return isPersisted;
			}
			set
			{
				isPersisted = value;
			}
		}

		[XmlElement(DataType = "bool")]
		public bool IdsProp1
		{
			get
			{
				return idsEnabled;
			}
			set
			{
				idsEnabled = value;
			}
		}

		[XmlElement(DataType = "bool")]
		public bool IsIdentity
		{
			get
			{
				return isIdentity;
			}
			set
			{
				isIdentity = value;
			}
		}

		[XmlElement(DataType = "int")]
		public int NumRowsToPersist
		{
			get
			{
				return numRowsToPersist;
			}
			set
			{
				numRowsToPersist = value;
			}
		}

		[XmlElement(DataType = "string")]
		public string Formula
		{
			get
			{
				return formula;
			}
			set
			{
				// Null or whitespace-only text clears the formula, so BuildColumnOptions skips the
				// GENERATED ALWAYS AS branch for it.
				if (value != null && value.Trim().Length != 0)
				{
					formula = TextUtilities.TrimToNull(value);
				}
				else
				{
					formula = null;
				}
			}
		}

		public override string GetName()
		{
			return storedName;
		}

		public override void SetName(string value)
		{
			// Non-blank names are stored untrimmed, and blank ones become null, so GetName never
			// returns an empty or whitespace name.
			if (value != null && value.Trim().Length != 0)
			{
				storedName = value;
			}
			else
			{
				storedName = null;
			}
		}

		[XmlElement(DataType = "int")]
		public int IdentityIncrement
		{
			get
			{
				return identityIncrement;
			}
			set
			{
				identityIncrement = value;
			}
		}

		[XmlElement(DataType = "int")]
		public int IdentitySeed
		{
			get
			{
				return identitySeed;
			}
			set
			{
				identitySeed = value;
			}
		}

		public string DataType
		{
			get
			{
				// Only the getter guards a missing Binding; the setter assumes one exists.
				if (Binding == null)
				{
					return "";
				}
				return SQLIdentifierFormatter.FormatUserIdentifier(Binding.Type);
			}
			set
			{
				Binding.Type = value;
			}
		}

		[XmlElement(DataType = "bool")]
		public bool GenValues
		{
			get
			{
				return genValues;
			}
			set
			{
				genValues = value;
			}
		}

		/// <summary>
		/// Options are chosen in order: default value, then formula, then identity, and null is
		/// returned when none apply. For example, an identity column with GenValues false, seed 1,
		/// increment 1, IsPersisted true and NumRowsToPersist 20 yields "GENERATED ALWAYS AS
		/// IDENTITY (START WITH 1, INCREMENT BY 1, CACHE 20)".
		/// </summary>
		public string BuildColumnOptions()
		{
			string text = null;
			if (base.DefaultValue != null && base.DefaultValue.Length != 0)
			{
				// Uses the featureSupported value left by the last GetString call.
				if (!featureSupported)
				{
					text = "WITH DEFAULT " + SQLIdentifierFormatter.FormatUserIdentifier(base.DefaultValue);
				}
				else
				{
					text = "DEFAULT " + SQLIdentifierFormatter.FormatUserIdentifier(base.DefaultValue);
				}
				return text;
			}
			if (Formula != null && Formula.Length != 0)
			{
				text = "GENERATED ALWAYS AS (" + SQLIdentifierFormatter.FormatUserIdentifier(Formula) + ")";
				return text;
			}
			if (!IsIdentity)
			{
				return null;
			}
			text = "GENERATED ";
			if (!GenValues)
			{
				text += "ALWAYS AS IDENTITY ";
			}
			else
			{
				text += "BY DEFAULT AS IDENTITY ";
			}
			text = text + "(START WITH " + IdentitySeed + ", INCREMENT BY " + IdentityIncrement;
			if (!IsPersisted)
			{
				text += ", NO CACHE ";
			}
			else
			{
				text = text + ", CACHE " + NumRowsToPersist;
			}
			text += ")";
			return text;
		}

		public string GetString(VSConnection connection, out string errors)
		{
			string text = "";
			errors = "";
			// An invalid name adds a message and blanks Name, but the clause is still built and
			// returned.
			if (!IdentifierValidator.IsValidIdentifier(Name))
			{
				errors = errors + CNLS.loadString("USER_ERROR_COLUMN_NAME") + "\r\n";
				Name = "";
			}
			if (!IdentifierValidator.IsValidIdentifier(DataType))
			{
				errors = errors + CNLS.loadString("USER_ERROR_COLUMN_DATATYPE") + "\r\n";
				DataType = "";
			}
			// With a null connection, featureSupported keeps its earlier value.
			if (connection != null)
			{
				this.featureSupported = connection.ListOfFeatures.IsFeatureSupported((ProviderFeature)68);
			}
			if (!featureSupported)
			{
				// This form passes true to BuildColumnDeclaration, never appends NOT NULL and
				// skips the datetime check; a null options result concatenates as empty text.
				text = Name + " " + BuildColumnDeclaration(connection, true) + " " + BuildColumnOptions();
				return text;
			}
			text = Name + " " + BuildColumnDeclaration(connection, false) + " " + BuildColumnOptions();
			if (!base.AllowNulls)
			{
				text += " NOT NULL";
			}
			// DataType is checked again because it may have been blanked above.
			if (!IdentifierValidator.IsValidIdentifier(DataType))
			{
				return text;
			}
			// Interval and datetime types also need a valid TimeQualifier; otherwise only a
			// message is added and the text is still returned.
			if (DataType.Trim().ToUpper().Equals(VSDataType.SQL_TYPE_INTERVAL)
				|| DataType.Trim().ToUpper().Equals(VSDataType.SQL_TYPE_DATETIME))
			{
				if (!IdentifierValidator.IsValidIdentifier(TimeQualifier))
				{
					errors = errors + CNLS.loadString("USER_ERROR_COLUMN_DATATYPE_DATETIME_INTERVAL") + "\r\n";
				}
			}
			return text;
		}

		public string Order
		{
			get
			{
				return order;
			}
			set
			{
				order = value;
			}
		}

		static ColumnDefinition2()
		{
			DefaultIdentity = false;
			DefaultPersisted = true;
			DefaultOrder = 0;
			DefaultStep = 1;
			DefaultLimit = 20;
		}
	}
}
