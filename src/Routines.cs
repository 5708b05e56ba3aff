/*
 * Catalog objects are built from XML catalog nodes. The two routine types read their name and
 * schema in PrepareLoad and set their kind and table-function flag in _initToEmpty_.
 * FunctionReturn reads its row-returning flag against its parent's IsTableFunction, so the parent
 * routine must be loaded before its returns are built. The typed items and routine parameters take
 * their name and type from a correlation node. ForeignKey keeps referential actions and key
 * columns, and hands create, alter, drop and UI property work to the foreign key provider of the
 * owning connection.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;


using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using System.Collections.Generic;



namespace IBM.Data.Tools.BravoZa
{
	#region StoredProcedure2
	/// <summary>
	/// Object class that represents a stored procedure read from the system catalog.
	/// </summary>
    [System.Runtime.InteropServices.Guid("581099AC-F3AB-4216-8647-5114B7CF14A2")]	
    public class StoredProcedure2 : Routine2
    {
        #region Constructor
        // ============================================================
        //	Constructor & Destructor 
        // ------------------------------------------------------------
        public StoredProcedure2(XmlNode node, XmlNode details)
            : base(node, details)
        {
        }

        #endregion Constructor

        #region Private Methods
        // ============================================================
        //	Private Methods 
        // ------------------------------------------------------------

        protected override void _initToEmpty_()
        {
            // The base reset runs first, so the flag and kind set after it are the values that
            // stay for this type.
            base._initToEmpty_();

            IsTableFunction = false;
            Kind = DatabaseObject.ObjectKind.Trigger;
        }

		/// <summary>
		/// The name and schema come from the PROCNAME and PROCSCHEMA elements of the source node.
		/// The flag is cleared again here, so a loaded procedure is never marked as a table
		/// function, whatever ran before.
		/// </summary>
		protected override void PrepareLoad ()
		{
			IsTableFunction = false;
			Name = TextUtilities.GetNodeText( SourceNode, "PROCNAME" );
			SchemaName = TextUtilities.GetNodeText( SourceNode, "PROCSCHEMA" );
		}

        #endregion Private Methods
    }
	#endregion StoredProcedure2
	#region UserFunction2
	/// <summary>
	/// Object class that represents a user defined function read from the system catalog.
	/// </summary>
    [System.Runtime.InteropServices.Guid("61CF27A4-981B-4676-93E5-93FD5269FC3E")]	
    public class UserFunction2 : Routine2
    {
        #region Constructor
        // ============================================================
        //	Constructor & Destructor 
        // ------------------------------------------------------------
        public UserFunction2(XmlNode node, XmlNode details)
            : base(node, details)
        {
        }


        #endregion Constructor

        #region Overrides
        // ============================================================
        //	 Overrides Method
        // ------------------------------------------------------------

        protected override void _initToEmpty_()
        {
            base._initToEmpty_();

            // This default does not survive loading, because PrepareLoad always assigns
            // IsTableFunction from TYPE, and a missing TYPE gives false.
            IsTableFunction = true;
            Kind = DatabaseObject.ObjectKind.Parameter;
        }



		protected override void PrepareLoad ()
		{
			Name = TextUtilities.GetNodeText( SourceNode, "FUNCNAME" );
			SchemaName = TextUtilities.GetNodeText( SourceNode, "FUNCSCHEMA" );

			// Only the exact text "S" marks a table function. The compare is case-sensitive and
			// untrimmed, so "s", "S " or a missing TYPE all give false.
			string type = TextUtilities.GetNodeText( SourceNode, "TYPE" );
			if ( type != null )
				IsTableFunction = type.Equals("S");
			else
                IsTableFunction = false;
		}

        #endregion Overrides
    }
	#endregion UserFunction2
	#region FunctionReturn
	/// <summary>
	/// Return value of a routine.
	/// </summary>
    [System.Runtime.InteropServices.Guid("BFE57884-8E7D-43c1-90A6-D9A3DF548D28")]	
    public class FunctionReturn : IOrdinalPosition
    {
        #region Member Variables
        // ============================================================
        //	Member Variables 
        // ------------------------------------------------------------
        public bool ReturnsRow;
        /// <summary>
        /// The node is kept so that CloneFor can rebuild the copy from the same catalog data. It is
        /// null for returns built from a plain name.
        /// </summary>
        private XmlNode returnNode;
        public Routine2 ParentObject;
        #endregion Member Variables

        #region Constructor
        // ============================================================
        //	Constructor & Destructor 
        // ------------------------------------------------------------
        public FunctionReturn(string name, Routine2 parent)
            : base(name)
        {
            // A return built from a name keeps ReturnsRow at its default of false.
            returnNode = null;
            ParentObject = parent;
        }

        public FunctionReturn(XmlNode node, Routine2 parent)
            : base(node)
        {
            returnNode = node;
            ReturnsRow = false;

            // ReturnsRow is true for ROWTYPE "C" on a table function or ROWTYPE "R" on any other
            // routine. For example, "R" on a table function gives false. The parent's
            // IsTableFunction is read here, so the parent must be non-null and already loaded.
            string rowType = TextUtilities.GetNodeText( node, "ROWTYPE" );
            if ( rowType != null )
            {
                if ( ( rowType.Equals("C") && parent.IsTableFunction )
                    || ( rowType.Equals("R") && !parent.IsTableFunction ) )
                    ReturnsRow = true;
            }
            ParentObject = parent;
        }
        #endregion Constructor

        #region Public Methods
        // ============================================================
        //	Public Methods 
        // ------------------------------------------------------------
        public string GetQualifiedName()
        {
            // Text is chosen in priority order: the data type text first, then the base full name,
            // and only then the parent's full name joined to this name. For example, parent "S.F"
            // with name "RET" gives "S.F.RET".
            if ( DataType != null )
                return DataType.GetTypeText(true, false);

            if ( base.GetFullName() != null )
                return base.GetFullName();

            return ParentObject.FullName + "." + base.GetName();
        }

        /// <summary>
        /// The copy is rebuilt for the new parent, so a node-based rebuild first works out
        /// ReturnsRow against that parent. That value is then overwritten with this object's flag.
        /// DataType must be set, since Clone is called on it.
        /// </summary>
        public FunctionReturn CloneFor(Routine2 parent)
        {
            FunctionReturn copy;
            if ( returnNode == null )
                copy = new FunctionReturn(base.GetName(), parent);
            else
                copy = new FunctionReturn(returnNode, parent);

            copy.DataType = DataType.Clone();
            copy.ReturnsRow = ReturnsRow;
            return copy;
        }

        public TableColumn AddToTable(TableObject table)
        {
            // The column takes its name, nullability and a cloned type from this return, and links
            // back both to the table and to the routine that produced it.
            TableColumn column = new TableColumn();
            column.ParentTable = table;
            column.ParentFunction = ParentObject;
            column.Name = base.GetName();
            column.IsNullable = this.TakesNulls;
            column.Statement = DataType.Clone();

            // The column is added to the positional list, the by-name map and the plain list in
            // turn, so all three ways of reaching the table's columns include it.
            table.PositionalColumns.Add(column);
            table.ColumnsByName.Add(column.Name, column);
            table.Columns.Add(column);
            return column;
        }
        #endregion Public Methods
    }
	#endregion FunctionReturn
	#region Sequence
	/// <summary>
	/// Object class that represents a sequence.
	/// </summary>
    [System.Runtime.InteropServices.Guid("89663535-B18F-4812-9298-893FACBEE875")]	
    public class Sequence : DatabaseObject
    {

        #region Constructor
        // ============================================================
        //	Constructor & Destructor 
        // ------------------------------------------------------------

        public Sequence(XmlNode node, XmlNode details)
            : base(node, details)
        {
        }
        #endregion Constructor

        #region Protected Methods
        /// <summary>
        /// This does not call the base _initToEmpty_, so only the name and kind are reset here.
        /// </summary>
        protected override void _initToEmpty_()
        {
            Name = null;
            Kind = DatabaseObject.ObjectKind.Sequence;
		}

        #endregion Protected Methods
    }



	#endregion Sequence
	#region TypedItem
	/// <summary>
	/// Named catalog item with a value type.
	/// </summary>
    [System.Runtime.InteropServices.Guid("1195125D-F763-4373-86E4-FC1806641E56")]	
    public class TypedItem : DatabaseObject
    {
        public TypedItem(XmlNode node, XmlNode details)
            : base(node, details)
        {
        }

        protected override void _initToEmpty_()
        {
            Name = null;
            Kind = DatabaseObject.ObjectKind.Function;
        }

        public override void ReadCorrelationNames()
        {
            // Details are only read when a correlation node exists; otherwise the name and type
            // keep whatever _initToEmpty_ set.
            if ( CorrelationNode == null )
                return;

            // get name and data type from node
            Name = TextUtilities.GetNodeText( CorrelationNode, "NAME" );
            // VALUE_TYPE text goes to Parse without a null check, so Statement is always replaced
            // once a correlation node exists.
            Statement = ColumnTypeMapper.Parse( TextUtilities.GetNodeText( CorrelationNode, "VALUE_TYPE" ) );
        }
    }
	#endregion TypedItem
	#region SizedTypedItem
	/// <summary>
	/// Named catalog item with a value type, length and scale.
	/// </summary>
    [System.Runtime.InteropServices.Guid("AFCE58B5-9E39-429d-AB22-516C058B9135")]	
    public class SizedTypedItem : TypedItem
    {
        public SizedTypedItem(XmlNode node, XmlNode details)
            : base(node, details)
        {
        }

        protected override void _initToEmpty_()
        {
            Name = null;
            Kind = DatabaseObject.ObjectKind.Key;
        }

        public override void ReadCorrelationNames()
        {
            if ( CorrelationNode == null )
                return;

            Name = TextUtilities.GetNodeText( CorrelationNode, "NAME" );
            string valueType = TextUtilities.GetNodeText( CorrelationNode, "VALUE_TYPE" );
            // Without a VALUE_TYPE only the name is taken; Statement, length and scale are left as
            // they were.
            if ( valueType == null )
                return;

            // Both numbers are parsed before the type, so text that is not an integer throws here.
            // For example, DECIMAL with LENGTH 10 and SCALE 2 gives size 0, precision 10 and scale
            // 2. VARCHAR with LENGTH 20 gives size 20.
            int length = int.Parse( TextUtilities.GetNumberText( CorrelationNode, "LENGTH" ) );
            int scale = int.Parse( TextUtilities.GetNumberText( CorrelationNode, "SCALE" ) );
            Statement = ColumnTypeMapper.Parse( valueType );

            // For DECIMAL and NUMERIC the length goes to the precision setter and the scale
            // to the scale setter, and the plain length is zeroed; every other type keeps only a
            // plain length and the scale is dropped.
            if ( valueType.Equals( ColumnTypeMapper.DecimalTypeName ) || valueType.Equals( ColumnTypeMapper.NumericTypeName ) )
            {
                Statement.SetSize(0);
                Statement.SetPrecision(length);
                Statement.SetScale(scale);
            }
            else
                Statement.SetSize(length);
        }
    }
	#endregion SizedTypedItem
    
    #region RoutineParameter
	/// <summary>
	/// Object class presenting routine parameter detail information.
	/// </summary>
    [System.Runtime.InteropServices.Guid("4EB838D4-126F-4dac-8ECC-2C0D604B41CE")]	
    public class RoutineParameter : TypedItem
    {
        #region Member Variables
        // ============================================================
        //	Member Variables 
        // ------------------------------------------------------------
        public string SourceName;
        /// <summary>
        /// These fields are filled only by CopyFromColumn. ReadCorrelationNames sets just the name.
        /// </summary>
        public bool IsNullable;
        public bool IsIdentity;
        public bool IsGenerated;
        public bool IsOutput;
        public int Ordinal;
        public bool HasDefault;
        public int Length;
        public int Scale;
        #endregion Member Variables

        #region Constructor
        // ============================================================
        //	Constructor & Destructor 
        // ------------------------------------------------------------
        public RoutineParameter(XmlNode node, XmlNode details)
            : base(node, details)
        {
        }

        #endregion Constructor

        protected override void _initToEmpty_()
        {
            Name = null;
            NameLocked = false;
            SourceName = null;
            // Parameters start nullable and with an unlocked name, so a later CopyFromColumn
            // replaces the name by default.
            IsNullable = true;
            Kind = DatabaseObject.ObjectKind.Alias;
        }

        /// <summary>
        /// The type text comes first, then the column name the parameter was copied from. With
        /// neither set, null is returned.
        /// </summary>
        public override string GetFullName()
        {
            if ( Statement != null )
                return Statement.GetTypeText(true, false);

            if ( SourceName != null )
                return SourceName;

            return null;
        }

        /// <summary>
        /// Name must already be non-null, since StartsWith is called on it. For example, a column
        /// named "ID" turns an unlocked parameter name into "ID_Param".
        /// </summary>
        public void CopyFromColumn(TableColumn column)
        {
            // The name is replaced by the column name plus _Param when it carries a host-variable
            // prefix or is not locked; _initToEmpty_ sets NameLocked to false, so by
            // default the name is always replaced.
            if ( Name.StartsWith(":") || Name.StartsWith("@") || !NameLocked )
                Name = column.Name + "_Param";

            // The column's Statement must be set, since it is cloned. Each flag below is taken
            // from the column property on the same line, as it stands.
            Statement = column.Statement.Clone();
            SourceName = column.Name;
            IsNullable = column.IsNullable;
            IsOutput = column.IsReadOnly;
            IsGenerated = column.IsUnique;
            IsIdentity = column.IsPrimaryKey;
            HasDefault = column.IsAutoIncrement;
            Length = column.Size;
            Scale = column.Scale;
        }

        public override void ReadCorrelationNames()
        {
            if ( CorrelationNode == null )
                return;

            // The NAME text must be present, since Trim is called on it. Trimming comes before the
            // prefix test, so " :X" is still seen as prefixed.
            string paramName = TextUtilities.GetNodeText( CorrelationNode, "NAME" );
            paramName = paramName.Trim();

            // Only the first character is split off as the prefix. For example, ":abc" keeps ":"
            // and unescapes and normalizes "abc". The early return keeps prefixed names out of the
            // counter and plain-name paths below.
            if ( paramName.StartsWith(":") || paramName.StartsWith("@") )
            {
                string prefix = paramName.Substring(0, 1);
                paramName = paramName.Substring(1);
                Name = prefix + TextUtilities.NormalizeName( TextUtilities.Unescape( paramName ) );
                return;
            }

            // An empty or "?" name becomes PARAM_ followed by the shared counter, so generated
            // names stay unique across all objects, e.g. PARAM_7 then PARAM_8.
            if ( paramName.Length == 0 || paramName.Equals("?") )
            {
                Name = "PARAM_" + DatabaseObject.NameCounter++;
                return;
            }

            // Plain names are unescaped first and then normalized, with no prefix added.
            Name = TextUtilities.NormalizeName( TextUtilities.Unescape( paramName ) );
        }

    }
    #endregion RoutineParameter

    #region ObjectRelation
	/// <summary>
	/// Labelled relation between two objects.
	/// </summary>
    [System.Runtime.InteropServices.Guid("27A98744-4A8D-4404-A23C-ADFB013F8751")]	
    public class ObjectRelation : DatabaseObject
    {
        /// <summary>
        /// Both ends and the label are stored exactly as passed to the constructor; nothing checks
        /// them for null.
        /// </summary>
        public DatabaseObject SourceObject;
        public DatabaseObject TargetObject;
        public string Label;

        public ObjectRelation(DatabaseObject source, DatabaseObject target, string label)
        {
            SourceObject = source;
            TargetObject = target;
            Label = label;
        }

        protected override void _initToEmpty_()
        {
            base._initToEmpty_();
            Kind = DatabaseObject.ObjectKind.Index;
        }
    }
    #endregion ObjectRelation

    #region ObjectCollection
	/// <summary>
	/// Collection of objects with an owner.
	/// </summary>
    [System.Runtime.InteropServices.Guid("F639A42F-FFC4-4268-889E-73430F590F83")]	
    public class ObjectCollection : DatabaseObject
    {
        /// <summary>
        /// Both lists start empty and untyped, so readers must cast their entries. The owner stays
        /// null until a caller sets it.
        /// </summary>
        public ArrayList ItemList;
        public ArrayList ChildList;
        public DatabaseObject OwnerObject;

        public ObjectCollection()
        {
            ItemList = new ArrayList();
            ChildList = new ArrayList();
            OwnerObject = null;
        }

        protected override void _initToEmpty_()
        {
            base._initToEmpty_();
            Kind = DatabaseObject.ObjectKind.Unknown;
        }
    }
    #endregion ObjectCollection

    #region ForeignKey
	/// <summary>
	/// Foreign key of a table; create, alter and drop are passed to the provider.
	/// </summary>
    public class ForeignKey : Table, IForeignKey
    {
        /// <summary>
        /// These are the referential action texts a foreign key can carry. New keys use NoAction
        /// for both update and delete.
        /// </summary>
        public const string NoAction = "NO ACTION";
        public const string Restrict = "RESTRICT";
        public const string Cascade = "CASCADE";
        public const string SetNull = "SET NULL";
        public const string SetDefault = "SET DEFAULT";

        private const VSComponent TraceComponent = (VSComponent)8;

        protected string TableName;
        protected string SchemaName;
        protected string UpdateAction;
        protected string DeleteAction;
        /// <summary>
        /// Values are cast to string when cloned, and only non-null values are carried into a copy.
        /// </summary>
        private SortedList externalPrimaryKeys;
        protected string OriginalValue;

        public ForeignKey()
        {
            externalPrimaryKeys = new SortedList();
            DeleteAction = NoAction;
            UpdateAction = NoAction;
        }

        public string OriginalName
        {
            get { return OriginalValue; }
            set { OriginalValue = value; }
        }

        [XmlElement(DataType = "string")]
        public string ForeignKeyTableName
        {
            get { return TableName; }
            set
            {
                // This same rule applies to all four text setters. For example, "  CASCADE " is
                // stored as "CASCADE". A blank value is stored as null, not reset to NoAction.
                if ( value == null || value.Trim().Length == 0 )
                    TableName = null;
                else
                    TableName = TextUtilities.TrimToNull( value );
            }
        }

        [XmlElement(DataType = "string")]
        public string ForeignKeyTableSchema
        {
            get { return SchemaName; }
            set
            {
                if ( value == null || value.Trim().Length == 0 )
                    SchemaName = null;
                else
                    SchemaName = TextUtilities.TrimToNull( value );
            }
        }

        [XmlElement(DataType = "string")]
        public string ActionOnUpdate
        {
            get { return UpdateAction; }
            set
            {
                if ( value == null || value.Trim().Length == 0 )
                    UpdateAction = null;
                else
                    UpdateAction = TextUtilities.TrimToNull( value );
            }
        }

        [XmlElement(DataType = "string")]
        public string ActionOnDelete
        {
            get { return DeleteAction; }
            set
            {
                if ( value == null || value.Trim().Length == 0 )
                    DeleteAction = null;
                else
                    DeleteAction = TextUtilities.TrimToNull( value );
            }
        }

        /// <summary>
        /// The setter stores the given list itself, so the caller and this key share one list until
        /// Clone makes a copy.
        /// </summary>
        public virtual SortedList ExternalPrimaryKeys
        {
            get { return externalPrimaryKeys; }
            set { externalPrimaryKeys = value; }
        }

        /// <summary>
        /// Parent must be a DataConn or the cast throws. The provider's result is returned
        /// unchanged.
        /// </summary>
        public override int Create(string sqlText)
        {
            return ((DataConn)Parent).VsConnInst.ForeignKeysObjectProvider.ExecuteCreateObject(this, sqlText);
        }

        public override int Alter(IServerCore original, string sqlText)
        {
            // The original object must also be an IForeignKey, or the cast throws before the
            // provider is called.
            return ((DataConn)Parent).VsConnInst.ForeignKeysObjectProvider.ExecuteAlterObject(this, (IForeignKey)original, sqlText);
        }

        public override int Drop(string sqlText)
        {
            return ((DataConn)Parent).VsConnInst.ForeignKeysObjectProvider.ExecuteDropObject(this, sqlText);
        }

        public override UIPropertyClass GetUIParamProperties()
        {
            // The returned properties belong to the connection's provider, not to this key.
            return ((DataConn)Parent).VsConnInst.ForeignKeysObjectProvider.UIParamPropertiesInst;
        }

        public override UIPropertyClass CreateUIParamPropertyInst()
        {
            // Creation must come first; read before it, the provider would return whatever
            // instance it held before.
            VSDbProviderObjectBase provider = ((DataConn)Parent).VsConnInst.ForeignKeysObjectProvider;
            provider.CreateUIParamPropertyInst();
            return provider.UIParamPropertiesInst;
        }

        public override UIPropertyClass InitializeUIParamProperties()
        {
            VSDbProviderObjectBase provider = ((DataConn)Parent).VsConnInst.ForeignKeysObjectProvider;
            // Passing this key lets the provider fill its properties from this foreign key before
            // they are returned.
            provider.InitializeUIParamPropertyInst(this);
            return provider.UIParamPropertiesInst;
        }

        /// <summary>
        /// Column values are joined in the order columns.Keys enumerates them. For example, A and B
        /// give "A, B, ", which is trimmed and wrapped to "( A, B )". An empty or null column set
        /// gives null.
        /// </summary>
        public string BuildColumnList()
        {
            string columnList = null;
            try
            {
                if ( columns == null )
                    return null;

                foreach ( object key in columns.Keys )
                {
                    string column = (string)columns[key];
                    columnList = columnList + column + ", ";
                }

                if ( columnList != null )
                {
                    // The last two characters are dropped to remove the trailing ", " left by the
                    // loop.
                    columnList = columnList.Substring(0, columnList.Length - 2);
                    columnList = "( " + columnList + " )";
                }
            }
            catch ( Exception e )
            {
                // After a failure the error is traced, and the text built so far is returned,
                // possibly partial and without parentheses.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, e.Message);
                VsaiDB2Trace.FncData(380, 1, e.StackTrace);
            }
            return columnList;
        }

        public override Core Clone()
        {
            // Null is returned when the base clone is not a ForeignKey.
            ForeignKey copy = base.Clone() as ForeignKey;
            if ( copy == null )
                return null;

            try
            {
                // The copy gets its own new list, so later changes to either key's external keys
                // do not reach the other.
                copy.externalPrimaryKeys = new SortedList();
                foreach ( object key in externalPrimaryKeys.Keys )
                {
                    string value = (string)externalPrimaryKeys[key];
                    if ( value != null )
                        copy.externalPrimaryKeys.Add(key, value);
                }
            }
            catch ( Exception e )
            {
                // A failure mid-loop is only traced, and the copy is returned with whatever keys
                // were copied before it.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, "Error occurred during clone of ForeignKey object");
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(TraceComponent).TraceError, e.Message);
                VsaiDB2Trace.FncData(379, 1, "Error occurred during clone of ForeignKey object");
                VsaiDB2Trace.FncData(379, 2, e.StackTrace);
            }
            return copy;
        }
    }
    #endregion ForeignKey

}
