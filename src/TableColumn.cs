/*
 * Represents a column owned by a table or a routine, built either from an ADO.NET schema-table
 * DataRow or from XML catalog nodes read by ReadNames and ReadCorrelationNames. Setting
 * ParentTable or ParentFunction copies the owner's schema, and for a table its quoted name, into
 * the column; FullName then uses these to build a dotted name. A static resolver, once registered,
 * decides the type text for every DataRow-built column created afterwards.
 */
using System;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using System.Data;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace IBM.Data.Tools.BravoZa
{
    [System.Runtime.InteropServices.Guid("8AF00FFB-4FC7-4d3c-9065-27775C7010DB")]
	public class TableColumn : DatabaseObject
	{
		#region member variables
		public int OrdinalPosition;
		public int KeySequence;
		public bool IsNullable;
		public TableObject OwningTable;
		public Routine2 OwningFunction;
		public bool IsAutoIncrement;
		public bool IsPrimaryKey;
		private string tableName;
		public bool IsUnique;
		public bool IsReadOnly;
		public int Precision;
		public int Size;
		public int Scale;
		public delegate string ProviderTypeResolver(DataRow row);

		/// <summary>
		/// Static, so one registration applies to every TableColumn built from a DataRow after it.
		/// </summary>
		private static ProviderTypeResolver providerTypeResolver;
		#endregion member variables

		#region constructors
		public TableColumn() : base()
		{
		}

		public static void SetProviderTypeResolver(ProviderTypeResolver resolver)
		{
			providerTypeResolver = resolver;
		}

		/// <summary>
		/// Flags are true only when the cell's text is "true" in any letter case, so a DBNull cell,
		/// whose text is empty, reads as false.
		/// </summary>
		public TableColumn(DataRow row) : base()
		{
			this.Name = row["ColumnName"].ToString();
			this.IsNullable = row["AllowDBNull"].ToString().ToLower().Equals("true");
			this.ParentFunction = null;
			this.IsAutoIncrement = row["IsAutoIncrement"].ToString().ToLower().Equals("true");
			this.IsPrimaryKey = row["IsKey"].ToString().ToLower().Equals("true");
			this.IsUnique = row["IsUnique"].ToString().ToLower().Equals("true");
			this.IsReadOnly = row["IsReadOnly"].ToString().ToLower().Equals("true");

			string type;
			if (providerTypeResolver != null)
			{
				type = providerTypeResolver(row);
			}
			else
			{
				type = row["ProviderType"].ToString();
			}

			Statement = ColumnTypeMapper.Parse(type);
			// When a numeric cell does not parse, for example DBNull whose text is empty, Parse
			// throws before the field assignment, so the Statement gets 0 while the field keeps
			// its earlier value. The same holds for scale and size below.
			try
			{
				Statement.SetPrecision(Precision = Int32.Parse(row["NumericPrecision"].ToString().Trim()));
			}
			catch (Exception _ex)
			{
				Statement.SetPrecision(0);
			}
			try
			{
				Statement.SetScale(Scale = Int32.Parse(row["NumericScale"].ToString().Trim()));
			}
			catch (Exception _ex)
			{
				Statement.SetScale(0);
			}
			try
			{
				Statement.SetSize(Size = Int32.Parse(row["ColumnSize"].ToString().Trim()));
			}
			catch (Exception _ex)
			{
				Statement.SetSize(0);
			}
		}
		protected override void _initToEmpty_()
		{
			// No separator is added: a counter of 7 gives "COLUMN_NAME7".
			Name = "COLUMN_NAME" + NameCounter++;
			Kind = ObjectKind.Column;
			this.IsNullable = true;
			this.ParentFunction = null;
			this.Scale = 0;
			this.Size = 0;
			this.IsAutoIncrement = false;
			this.IsPrimaryKey = false;
			this.IsUnique = false;
			this.IsReadOnly = false;
			this.Precision = 0;
		}
		public TableColumn(XmlNode sourceNode, XmlNode correlationNode) : base(sourceNode, correlationNode)
		{
		}
		#endregion constructors

		#region properties
		public TableObject ParentTable
		{
			get
			{
				return this.OwningTable;
			}
			// Assigning null only clears the owner; SchemaName and TableName keep their previous
			// values.
			set
			{
				this.OwningTable = value;
				if (value == null)
				{
					return;
				}
				this.SchemaName = value.SchemaName;
				this.TableName = value.Name;
			}
		}
		public Routine2 ParentFunction
		{
			get
			{
				return this.OwningFunction;
			}
			set
			{
				this.OwningFunction = value;
				if (value == null)
				{
					return;
				}
				// A routine owner supplies only the schema; TableName is left unchanged.
				this.SchemaName = value.SchemaName;
			}
		}

		public string TableName
		{
			get
			{
				return this.tableName;
			}
			// Values pass through QuoteName, so reads return the quoted form, not the raw text.
			set
			{
				this.tableName = TextUtilities.QuoteName(value);
			}
		}

		public override String FullName
		{
			get
			{
				String _FullName = null;
				// With a parent table the column name is quoted and appended to the table's full
				// name. Otherwise schema and table are added only when non-blank, and Name is used
				// as stored.
				if (this.ParentTable != null)
				{
					return (this.ParentTable.FullName + "." + TextUtilities.QuoteName(this.Name));
				}
				else
				{
					if (SchemaName != null)
					{
						if (SchemaName.Trim().Length > 0)
						{
							_FullName += SchemaName + ".";
						}
					}
					if (TableName != null)
					{
						if (TableName.Trim().Length > 0)
						{
							_FullName += TableName + ".";
						}
					}
					_FullName += this.Name;
				}
				return _FullName;
			}
		}
		#endregion properties

		#region methods
		public override void ClearText()
		{
			this.AliasName = this.Name;
		}

		/// <summary>
		/// When a Statement is present this returns the column's type text rather than any name.
		/// </summary>
		public override String GetFullName()
		{
			if (this.Statement != null)
			{
				return this.Statement.GetTypeText(true, false);
			}
			return this.FullName;
		}

		public override void ReadNames()
		{
			String COLNO = null, KEYSEQ = null, NULLS = null;
			if (SourceNode == null)
			{
				return;
			}
			this.Name = TextUtilities.NormalizeName((TextUtilities.GetNodeText(SourceNode, "COLNAME")));
			this.AliasName = this.Name;
			COLNO = TextUtilities.GetNodeText(SourceNode, "COLNO");
			KEYSEQ = TextUtilities.GetOptionalNodeText(SourceNode, "KEYSEQ");
			NULLS = TextUtilities.GetNodeText(SourceNode, "NULLS");
			// NULLS of "Y" makes the column nullable, any other value makes it non-nullable, and a
			// missing value leaves it nullable.
			if (NULLS != null)
			{
				this.IsNullable = NULLS.Equals("Y");
			}
			else
			{
				this.IsNullable = true;
			}
			// Any non-blank KEYSEQ other than "0" marks a key column, so "1" does and "0" or ""
			// does not. A column already marked as a key is never unmarked here.
			if (KEYSEQ != null && KEYSEQ.Trim().Length != 0 && !KEYSEQ.Equals("0"))
			{
				this.IsPrimaryKey = true;
			}
			// The parent table's schema and name take priority over the UDSCHEMA text from the
			// node.
			if (this.ParentTable != null)
			{
				this.SchemaName = ParentTable.SchemaName;
				this.TableName = ParentTable.Name;
			}
			else
			{
				this.SchemaName = TextUtilities.NormalizeName((TextUtilities.GetNodeText(SourceNode, "UDSCHEMA")));
			}
			// Unparsable or missing COLNO and KEYSEQ are ignored, leaving OrdinalPosition and
			// KeySequence at their previous values.
			try
			{
				this.OrdinalPosition = int.Parse(COLNO);
			}
			catch (Exception _ex)
			{
			}
			try
			{
				this.KeySequence = int.Parse(KEYSEQ);
			}
			catch (Exception _ex)
			{
			}
		}

		public override void ReadCorrelationNames()
		{
			// Once an alias exists, for example from ReadNames, the correlation node is not read.
			if (this.AliasName != null)
			{
				return;
			}
			if (CorrelationNode != null)
			{
				this.Name = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "NAME")));
				this.SchemaName = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "SCHEMA")));
				// The table name is normalized first and then quoted by the TableName setter.
				this.TableName = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "TABLE")));
				this.AliasName = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "CORRELATION_NAME")));
			}
			else
			{
				this.AliasName = this.Name;
			}
		}
		#endregion methods
	}
}
