/*
 * Converts parameter descriptions between provider DbParameter objects (wrapped in VSParameter),
 * routine parameter columns and XML nodes, and holds the per-parameter state used along the way.
 * Direction is kept as a ParameterDirection enum name, while mode holds localized text from
 * CNLS.loadString; ToVSParameter turns the direction name back into the enum through
 * GetParameterDirection. Source version is held both as text and as a DataRowVersion, and the
 * SourceVersion setter updates the enum when the text matches a known name. UniqueNameParameter
 * adds generated names from a static counter shared by every instance, and InputParameter supplies
 * an input default mode.
 */
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace IBM.Data.Tools.BravoZa
{
    [Guid("117A1A2E-624A-41ec-8481-744731BDA548")]
    public class ParameterDefinition : IOrdinalPosition
    {
        /// <summary>
        /// Starts at Current, and the SourceVersion setter overwrites it only when the text matches
        /// one of four DataRowVersion names, so unmatched text leaves the previous enum value in
        /// place.
        /// </summary>
        private DataRowVersion sourceDataRowVersion = DataRowVersion.Current;

        /// <summary>
        /// These are enum names such as "Input" or "InputOutput", not localized text; GetDirection
        /// values are compared against them.
        /// </summary>
        public static string InputDirection = ParameterDirection.Input.ToString();

        public static string OutputDirection = ParameterDirection.Output.ToString();

        public static string InputOutputDirection = ParameterDirection.InputOutput.ToString();

        public static string ReturnValueDirection = ParameterDirection.ReturnValue.ToString();

        private static string defaultParameterName = "Param";

        public string SourceColumnName;

        private bool isNullable;

        /// <summary>
        /// Raw text as last assigned, which may match no DataRowVersion name; WriteXml writes this
        /// text, not the enum.
        /// </summary>
        private string sourceVersion;

        public bool AllowNameChange = false;

        public bool  IsFixedSize;

        public bool  IsComputed;

        public bool  IsLocked;

        public int  Ordinal = 0;

        public bool  IsInitialized = false;

        public int  Position = 0;

        public int  Precision = 0;

        /// <summary>
        /// Every constructor except the XML one calls Reset, so instances built from XML start from
        /// the field initializers and are then filled in by FromXml.
        /// </summary>
        public ParameterDefinition() : base()
        {
            Reset();
        }

        public ParameterDefinition (string name) :
            base(name)
        {
            Reset();
        }

        public ParameterDefinition (string name, string type) :
            base(name, type)
        {
            Reset();
        }

        /// <summary>
        /// Reset is not called here, so sourceVersion stays null and IsNullable false until FromXml
        /// assigns them after construction.
        /// </summary>
        public ParameterDefinition (System.Xml.XmlNode node) :
            base(node)
        {
        }

        protected override string DefaultParameterName
        {
			get
			{
				return defaultParameterName;
			}
		}

		public string SourceVersion
		{
			get
			{
				return sourceVersion;
			}
			set
			{
				// Null becomes "Current", so after any assignment SourceVersion never returns
				// null; Reset relies on this when it assigns null.
				if (value == null)
				{
					value = DataRowVersion.Current.ToString();
				}
				// string.Equals is ordinal and case-sensitive, so "current" matches no branch: the
				// text is still stored, but sourceDataRowVersion keeps its prior value.
				if (value.Equals(DataRowVersion.Current.ToString()))
				{
					sourceDataRowVersion = DataRowVersion.Current;
				}
				else if (value.Equals(DataRowVersion.Default.ToString()))
				{
					sourceDataRowVersion = DataRowVersion.Default;
				}
				else if (value.Equals(DataRowVersion.Original.ToString()))
				{
					sourceDataRowVersion = DataRowVersion.Original;
				}
				else if (value.Equals(DataRowVersion.Proposed.ToString()))
				{
					sourceDataRowVersion = DataRowVersion.Proposed;
				}
				sourceVersion = value;
			}
		}

		public DataRowVersion SourceDataRowVersion
		{
			get
			{
				return sourceDataRowVersion;
			}
			// Assigning the enum directly does not change the sourceVersion text, so the two can
			// disagree after this setter.
			set
			{
				sourceDataRowVersion = value;
			}
		}

		public string SourceColumn
		{
			get
			{
				return SourceColumnName;
			}
			set
			{
				// The column name is passed through TextUtilities.TrimToNull before it is stored.
				SourceColumnName = TextUtilities.TrimToNull(value);

			}
		}
		/// <returns>True if null is allowable; otherwise false.</returns>
		public bool IsNullable
		{
			get
			{
				return isNullable;
			}
			set
			{
				isNullable = value;
			}
		}

        /// <summary>
        /// Unmatched directions fall back to the localized input text.
        /// </summary>
        public  static string GetDirectionText(string direction)
        {
            return GetDirectionTextOrDefault(direction, true);
        }

        /// <summary>
        /// direction must be non-null because Equals is called on it. With defaultToInput false, a
        /// string matching none of the four enum names returns null instead of the input text.
        /// </summary>
        public  static string GetDirectionTextOrDefault(string direction, bool defaultToInput)
        {
            if (direction.Equals(InputDirection) == true)
            {
                return IBM.Data.Tools.Utilities.Common.CNLS.loadString("NMP_PARAM_TYPE_IN");
            }
            else if (direction.Equals(InputOutputDirection) == true)
            {
				return IBM.Data.Tools.Utilities.Common.CNLS.loadString("NMP_PARAM_TYPE_IN_OUT");
			}
            else if (direction.Equals(OutputDirection) == true)
            {
                return IBM.Data.Tools.Utilities.Common.CNLS.loadString("NMP_PARAM_TYPE_OUT");
            }
			else if (direction.Equals(ReturnValueDirection) == true)
			{
				return IBM.Data.Tools.Utilities.Common.CNLS.loadString("NMP_PARAM_TYPE_RETURN_VALUE");
			}
			else if (defaultToInput == true)
			{
				return IBM.Data.Tools.Utilities.Common.CNLS.loadString("NMP_PARAM_TYPE_IN");
			}

            return null;
        }

        /// <summary>
        /// Builds the list in provider order with one-based ordinal positions and renames duplicate
        /// names with a per-name counter. For names "A", "A", "A" the first stays "A" with count 0,
        /// the second becomes "A1" and the third "A2"; the renamed names are not added to the map,
        /// so a later parameter literally named "A1" keeps its name.
        /// </summary>
        public  static System.Collections.ArrayList BuildParameterList(VSCommand command)
        {
            ParameterDefinition parameter;
            System.Collections.ArrayList list;
            System.Data.Common.DbParameterCollection dbParameters;
            int count;
            System.Collections.SortedList names;
            int index;
            list = new System.Collections.ArrayList();
            dbParameters = command.DbCommandInst.Parameters;
            count = dbParameters.Count;
            names = new System.Collections.SortedList();
            for (index = 0; index < count; index++)
            {
                VSParameter vsParameter = new VSParameter(dbParameters[index]);
                parameter = FromVSParameter(vsParameter);
                if (names.Contains(parameter.GetName()) == false)
                {
                    names.Add(parameter.GetName(), 0);
                }
                else
                {
                    // The stored count is how many repeats of this name have been seen; it is
                    // replaced by removing and re-adding the key.
                    int n = (int)names[parameter.GetName()];
                    n++;
                    names.Remove(parameter.GetName());
                    names.Add(parameter.GetName(), n);
                    parameter.SetParamName(parameter.GetName() + n.ToString());
                }
                parameter.SetOrdinalPosition(index + 1);
                // The list already holds exactly index items here, so inserting at index appends.
                list.Insert(index, parameter);
            }
            return list;
        }

        /// <summary>
        /// Map keys are zero-based int indices while ordinal positions are one-based; unlike
        /// BuildParameterList, duplicate names are kept as they are.
        /// </summary>
        public  static System.Collections.SortedList BuildParameterMap(VSCommand command)
        {
            ParameterDefinition parameter;
            System.Collections.SortedList map;
            System.Data.Common.DbParameterCollection dbParameters;
            int count;
            int index;
            map = new System.Collections.SortedList();
            dbParameters = command.DbCommandInst.Parameters;
            count = dbParameters.Count;
            for (index = 0; index < count; index++)
            {
                VSParameter vsParameter = new VSParameter(dbParameters[index]);
                parameter = FromVSParameter(vsParameter);
                parameter.SetOrdinalPosition(index + 1);
                map.Add(index, parameter);
            }
            return map;
        }

        /// <summary>
        /// Copies every field onto a new instance. The first member is copied through its Clone()
        /// method rather than shared.
        /// </summary>
        public ParameterDefinition Clone()
        {
            // The parameterless constructor runs Reset first, and every value is then overwritten
            // from this instance.
            ParameterDefinition copy = new ParameterDefinition();
            copy.DataType = DataType.Clone();
            copy.SetParamName(GetName());

            copy.SetOrdinalPosition(GetOrdinalPosition());
            copy.IsNullable = IsNullable;
            copy.isNullable = isNullable;

            copy.SetMode(GetMode());
            copy.SourceColumn = SourceColumn;
            copy.SourceDataRowVersion = SourceDataRowVersion;
            // The setter recomputes the enum from the text; the direct field assignment below then
            // restores this instance's enum, so the copy matches even when text and enum disagree.
            copy.SourceVersion = SourceVersion;
            copy.SourceColumnName = this.SourceColumnName;
            copy.sourceVersion = this.sourceVersion;
            copy.sourceDataRowVersion = sourceDataRowVersion;
            copy.AllowNameChange = AllowNameChange;

            copy.SetFullName(GetFullName());
            copy.SetMode(GetMode());
            copy.SetValue(GetValue());

            copy.SetAllowsNulls(AllowsNulls());
            copy.SetDirection(GetDirection());

            copy.Precision = Precision;
            copy.Position = Position;
            copy.IsInitialized = IsInitialized;

            copy.IsFixedSize = IsFixedSize;
            copy.IsComputed = IsComputed;
            copy.IsLocked = IsLocked;
            copy.Ordinal = Ordinal;

            return copy;
        }

        public  static ParameterDefinition FromVSParameter(VSParameter vsParameter)
        {
            ParameterDefinition parameter = new ParameterDefinition();
            parameter.SetParamName(vsParameter.DbParameterInst.ParameterName);

            parameter.SourceColumn = vsParameter.DbParameterInst.SourceColumn;
            // A name starting with "@" is replaced by a non-blank source column, so "@p1" with
            // source column "CUST_ID" becomes "CUST_ID"; the Trim check skips columns that are
            // only whitespace.
            if (parameter.GetName() != null && parameter.GetName().StartsWith("@") == true &&
                parameter.SourceColumn != null && parameter.SourceColumn.Trim().Length > 0)
            {
                parameter.SetParamName(parameter.SourceColumn);
            }

            // The type name is the DbType enum name, which the comparisons below match against the
            // mapper's type names.
            parameter.SetTypeName(vsParameter.DbParameterInst.DbType.ToString());
            parameter.SetSize(vsParameter.DbParameterInst.Size);

            // Decimal and numeric types take precision and scale and keep the provider size; other
            // types with a size of zero or less take the precision as their size.
            if (parameter.GetTypeName().Equals(ColumnTypeMapper.DecimalTypeName) == true ||
                parameter.GetTypeName().Equals(ColumnTypeMapper.NumericTypeName) == true)
            {
                parameter.SetPrecision(vsParameter.Precision);
                parameter.SetScale(vsParameter.Scale);
            }
            else if (vsParameter.DbParameterInst.Size <= 0)
            {
                parameter.SetSize(vsParameter.Precision);
            }

            parameter.SourceVersion = vsParameter.DbParameterInst.SourceVersion.ToString();
            parameter.IsNullable = vsParameter.IsNullable;

            // Scale is set again for every type, so non-decimal parameters also carry the
            // provider's scale.
            parameter.SetScale(vsParameter.Scale);
            // The provider direction enum name is mapped to localized text (unmatched values fall
            // back to the input text) and kept as the direction that ToVSParameter reads.
            parameter.SetMode(GetDirectionText(vsParameter.DbParameterInst.Direction.ToString()));
            parameter.SetDirection(vsParameter.DbParameterInst.Direction.ToString());

            return parameter;
        }

        /// <summary>
        /// Builds a parameter from a routine column; the mode is always the localized input text,
        /// and direction is left as it is, which GetParameterDirection maps to Input when null or
        /// unmatched.
        /// </summary>
        public  static ParameterDefinition FromColumnDefinition(RoutineParameter column)
        {
            ParameterDefinition parameter = new ParameterDefinition();
            parameter.SetParamName(column.Name);

            parameter.DataType = column.Statement;
            parameter.SetSize(column.Statement.GetSize());
            parameter.AllowNameChange = column.NoNameChangedAllowed;

            if (parameter.GetTypeName().Equals(ColumnTypeMapper.DecimalTypeName) == true ||
                parameter.GetTypeName().Equals(ColumnTypeMapper.NumericTypeName) == true)
            {
                // Size is zeroed for decimal and numeric types, so ToVSParameter, which reads
                // GetSize first, falls back to this precision.
                parameter.SetPrecision(column.Statement.GetPrecision());
                parameter.SetSize(0);
            }
            parameter.SourceColumn = column.SourceName;
            parameter.IsNullable = column.IsNullable;
            parameter.SetMode(IBM.Data.Tools.Utilities.Common.CNLS.loadString("NMP_PARAM_TYPE_IN"));

            return parameter;
        }

        /// <summary>
        /// Inverse of the direction strings above; null and unmatched text, including differently
        /// cased names, give Input.
        /// </summary>
        private  static ParameterDirection GetParameterDirection(string direction)
        {
            if (direction == null)
            {
                return ParameterDirection.Input;
            }
            else if (direction.Equals(InputDirection) == true)
            {
                return ParameterDirection.Input;
            }
            else if (direction.Equals(OutputDirection) == true)
            {
                return ParameterDirection.Output;
            }
            else if (direction.Equals(InputOutputDirection) == true)
            {
                return ParameterDirection.InputOutput;
            }
            else if (direction.Equals(ReturnValueDirection) == true)
            {
                return ParameterDirection.ReturnValue;
            }

            return ParameterDirection.Input;
        }

        public  static VSParameter ToVSParameter(ParameterDefinition parameter)
        {
            string type = parameter.GetTypeName();
            int size = parameter.GetSize();
            int scale = parameter.GetScale();
            bool nullable = parameter.IsNullable;
            int precision;
            string sourceColumn;
            string direction;
            string name;
            DbType dbType;
            Object value;
            // For the two types compared here, precision comes from GetSize(), or from GetPrecision() when that is
            // zero, and size is sent as 0.
            if (type.Equals(ColumnTypeMapper.DecimalTypeName) == true ||
                type.Equals(ColumnTypeMapper.NumericTypeName) == true)
            {
                precision = parameter.GetSize();
                if (precision == 0)
                {
                    precision = parameter.GetPrecision();
                }
                size = 0;
            }
            else
            {
                precision = 0;
            }
            direction = parameter.GetDirection();
            name = parameter.GetName();
            sourceColumn = parameter.SourceColumn;
            // The provider type is always AnsiString here; the type name only decides how
            // precision and size are filled.
            dbType = DbType.AnsiString;
            value = parameter.GetValue();
            // A null value becomes DBNull.Value, so the provider receives a database null rather
            // than a missing value.
            if (value == null)
            {
                value = System.DBNull.Value;
            }

            // Precision and scale are narrowed to byte; in the default unchecked context a value
            // above 255 wraps, so 300 becomes 44.
            return new VSParameter(name, dbType, size, GetParameterDirection(direction), nullable, (byte)precision, (byte)scale, sourceColumn, parameter.SourceDataRowVersion, value);
        }

        /// <summary>
        /// Builds the base state from the node, then reads the three PARAM_ elements that WriteXml
        /// writes.
        /// </summary>
        public  static ParameterDefinition FromXml(System.Xml.XmlNode node)
        {
            ParameterDefinition parameter = new ParameterDefinition(node);
            parameter.SourceColumn = TextUtilities.NormalizeName(TextUtilities.GetNodeText(node, "PARAM_SOURCE_COLUMN"));
            // A missing element yields null, which the SourceVersion setter turns into "Current".
            parameter.SourceVersion = TextUtilities.GetNodeText(node, "PARAM_SOURCE_VERSION");
			string nullable = TextUtilities.GetNodeText(node, "PARAM_IS_NULLABLE");
			// A missing element means nullable; a present one is true only when its trimmed,
			// lower-cased text is "true", so "Yes" or "1" give false.
			if (nullable != null)
			{
				parameter.IsNullable = nullable.Trim().ToLower().Equals("true");
			}
			else
			{
				parameter.IsNullable = true;
			}
            return parameter;
        }

        /// <summary>
        /// Writes base column elements first, then the PARAM_ elements; IsNullable.ToString gives
        /// "True" or "False", which FromXml lower-cases before comparing.
        /// </summary>
        public override void WriteXml(System.Xml.XmlTextWriter writer)
        {
            writer.WriteStartElement("COLUMN");

            WriteColumnElements(writer);

            writer.WriteElementString("PARAM_SOURCE_COLUMN", TextUtilities.Unescape(SourceColumn));
            writer.WriteElementString("PARAM_IS_NULLABLE", IsNullable.ToString());
            writer.WriteElementString("PARAM_SOURCE_VERSION", SourceVersion);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Restores constructor defaults; SourceVersion ends as "Current" through its setter, and
        /// IsNullable defaults to true.
        /// </summary>
        private void Reset()
        {
            SourceColumn = null;
            IsNullable = true;

            // A null mode clears any earlier mode; derived classes set their own mode after this
            // runs.
            SetMode(null);
            SourceVersion = null;

            AllowNameChange = false;

            Precision = 0;
            Position = 0;
            IsInitialized = false;

            IsFixedSize = false;
            IsComputed = false;
            IsLocked = false;
            Ordinal = 0;
        }
    }

    /// <summary>
    /// Adds generated upper-case names from a counter shared by all instances, and an input mode
    /// with a default size.
    /// </summary>
    [Guid("44409EF9-5981-4415-B4B1-6FE11BE9EC20")]
    public class UniqueNameParameter : ParameterDefinition
    {
        private bool isDtypePromotableToAll = false;

        /// <summary>
        /// Static, so every instance in the process draws from the same sequence; only
        /// ResetNameCounter brings it back to 1.
        /// </summary>
        private static int nameCounter = 1;
		public static void ResetNameCounter()
		{
			nameCounter = 1;
		}

		public UniqueNameParameter() : base()
        {
            Initialize();
        }

        public UniqueNameParameter (string name) :
            base(name)
        {
            Initialize();
        }

        public UniqueNameParameter (string name, string type) :
            base(name, type)
        {
            Initialize();
        }

        /// <summary>
        /// Unlike the other constructors this skips Initialize, so IsDtypePromotableToAll stays at
        /// its field default of false.
        /// </summary>
        public UniqueNameParameter (System.Xml.XmlNode node) :
            base(node)
        {
            // The size comes from the node, so only the input mode is set.
            SetMode(CNLS.loadString("PARAM_TYPE_IN"));
        }

        /// <summary>
        /// Sets the localized input mode and a size of 254 through base.SetSize. This runs after the
        /// base constructor, so it overrides what Reset set.
        /// </summary>
        private void Initialize()
        {
            IsDtypePromotableToAll = false;

            SetMode(CNLS.loadString("PARAM_TYPE_IN"));
            base.SetSize(254);
        }

        public bool IsDtypePromotableToAll
        {
            get
            {
                return isDtypePromotableToAll;
            }
            set
            {
                isDtypePromotableToAll = value;
            }
        }

        /// <summary>
        /// Each call consumes a counter value. With GetNamePrefix() returning "Param" and the counter at 3 this
        /// gives "PARAM3", and the counter becomes 4.
        /// </summary>
        public override string GenerateUniqueName()
        {
            string s = GetNamePrefix() + nameCounter;
            nameCounter++;

            // ToUpper uses the current culture, so the generated name's casing can vary with the
            // culture in effect.
            return s.ToUpper();
        }
    }

    /// <summary>
    /// Sets the default mode to the localized input text; all other behaviour comes from
    /// UniqueNameParameter.
    /// </summary>
    [Guid("1960E961-FEC6-4fca-8E68-B69856F3E95B")]
    public class InputParameter : UniqueNameParameter
    {
        /// <summary>
        /// Loaded once when the type is initialized, not per instance, so a later culture change
        /// does not alter this text.
        /// </summary>
        private static string defaultParameterMode = CNLS.loadString("PARAM_TYPE_IN");

        /// <summary>
        /// Implicitly chains to the parameterless base constructor, so Initialize still runs and
        /// sets mode and size.
        /// </summary>
        public InputParameter()
        {
        }

        public InputParameter (string name) :
            base(name)
        {
        }

        public InputParameter (string name, string type) :
            base(name, type)
        {
        }

        public InputParameter (System.Xml.XmlNode node) :
            base(node)
        {
        }

        protected override string DefaultParameterMode
        {
            get
            {
                return defaultParameterMode;
            }
        }
    }
}
