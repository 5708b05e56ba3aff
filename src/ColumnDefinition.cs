/*
 * Holds one column's settings and turns them into the text of a column declaration. Most type
 * details live in the DataTypeObject kept in Binding, and the IColumn properties read and write
 * straight through to Binding.DataType. BuildColumnDeclaration first copies the column's schema
 * into that data type. It then decides from the connection's platform and server version whether
 * timestamp types pass the not-null flag to GetFormalDecl, and appends NOT NULL for create
 * statements. Clone gives each copy its own Binding.
 */
using System;
using System.ComponentModel;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using System.Xml;
using System.Xml.Serialization;
using System.Resources;


namespace IBM.Data.Tools.BravoZa
{
    /// <summary>
    /// The properties from Length onward reach Binding.DataType with no null check, so Binding must
    /// be set, as the constructor does, before any of them is used.
    /// </summary>
    public class ColumnDefinition : Core, IColumn
    {
        /// <summary>
        /// Defaults to false, so a new column gets NOT NULL in create declarations until AllowNulls
        /// is set to true.
        /// </summary>
        protected bool NullsAllowed = false;
        public DataTypeObject Binding = null;
        protected string SchemaText;

        [System.Xml.Serialization.XmlElement(DataType = "int")]
        public int Sequence;
        protected String ActionFlagText = null;
        /// <summary>
        /// Keeps the connection given to the constructor; BuildColumnDeclaration works from the
        /// connection passed to it, not this one.
        /// </summary>
        private VSConnection vsConnection = null;

        public VSConnection VsConnInst
        {
            set { vsConnection = value; }
            get 
            { return vsConnection;}
        }

        public ColumnDefinition(VSConnection conn)
        {
            VsConnInst = conn;
            // Binding is built against the same connection as the column.
            Binding = new DataTypeObject(conn);
            // A new column starts with the CREATE flag, stored as the enum member's name text.
            InitializeActionFlag();
        }

        private void InitializeActionFlag()
        { ActionFlagText = ServerObject.ACTION_FLAG.CREATE.ToString(); }

        #region IColumn Members
        
        /// <summary>
        /// A plain string: the setter does not check the value against the ACTION_FLAG names.
        /// </summary>
        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string ActionFlag
        {
            set { ActionFlagText = value; }
            get { return ActionFlagText; }
        }
        [System.Xml.Serialization.XmlElement(DataType = "bool")]
        public bool AllowNulls
        {
            set { NullsAllowed = value; }
            get { return NullsAllowed; }
        }

        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string DataTypeSchema
        {
            // Null and whitespace-only input both store null, so the schema step in
            // BuildColumnDeclaration is skipped. Any other text is passed through TextUtilities.TrimToNull
            // before it is kept.
            set
            {
                if (value == null)
                {
                    SchemaText = null;
                }
                else
                {
                    if (value.Trim().Length == 0)
                    {
                        SchemaText = null;
                    }
                    else
                    {
                        SchemaText = TextUtilities.TrimToNull(value); 
                    }
                }
            }
            get { return SchemaText; }
        }

        /// <summary>
        /// For example, a non-timestamp type whose formal declaration is "INTEGER", with bIsCreate
        /// true and AllowNulls false, yields "INTEGER NOT NULL".
        /// </summary>
        public string BuildColumnDeclaration(VSConnection aVSConnInst, bool bIsCreate)
        {
            String declarationStr;
            bool bGenerateNotNullContraint;
            string defaultSchemaName = "";

            // A missing Binding, type or connection gives an empty string rather than an
            // exception.
            if (Binding == null)
            { return ""; }
            else
            {
                if (Binding.Type == null)
                { return "";}
                else
                {
                    if (aVSConnInst == null)
                    {   return "";}

                    // When DataTypeSchema is null, Binding.DataType.DataTypeSchema keeps whatever
                    // value it already had.
                    if (this.DataTypeSchema != null)
                    {
                        defaultSchemaName = aVSConnInst.GetBuiltInDataTypeSchema();
                        // A schema equal to the connection's built-in data type schema is cleared
                        // so the declaration leaves it out; any other schema, such as "MYSCHEMA",
                        // is copied across as it stands.
                        if (DataTypeSchema.Equals(defaultSchemaName))
                            { Binding.DataType.DataTypeSchema = ""; }
                        else
                            { Binding.DataType.DataTypeSchema = this.DataTypeSchema; }
                    }

                    bGenerateNotNullContraint = false;
                    // Both spellings are compared exactly and with case; any other type keeps the
                    // flag false.
                    if (Binding.Type == "TIMESTAMP" || Binding.Type == "TIMESTMP")
                    {
                        int majorVer = 0;
                        int minorVer = 0;
                        // Splits the server version string into the major and minor numbers used
                        // below.
                        UIUtilities.getDBMajorMinorVersion(aVSConnInst.DataConn.ServerVersion, out majorVer, out minorVer);
                        if (aVSConnInst.DataConn.DbPlatformName.Equals("UW"))
                        {
                            // On "UW", 8.x and 9.0 to 9.6 set the flag; 9.7 or 10.1 leave it
                            // false.
                            if (majorVer == 8 ||
                                (majorVer == 9 && minorVer < 7))
                            {
                                bGenerateNotNullContraint = true;
                            }
                        }
                        else if (aVSConnInst.DataConn.DbPlatformName.Equals("OS390"))
                        {
                            // On "OS390", only major versions below 10 set the flag.
                            if (majorVer < 10)
                            {
                                bGenerateNotNullContraint = true;
                            }
                        }
                        else if (aVSConnInst.DataConn.DbPlatformName.Equals("AS400"))
                        {
                            // On "AS400", the flag is set for timestamps whatever the version;
                            // other platform names leave it false.
                            bGenerateNotNullContraint = true;
                        }
                    }

                    declarationStr = Binding.DataType.GetFormalDecl(bGenerateNotNullContraint, false);

                    // NOT NULL is added only when building a create declaration; otherwise
                    // nullability is left out of the text.
                    if (bIsCreate)
                    { 
                        if (AllowNulls == false)
                        {
                            declarationStr += " NOT NULL";
                        }
                    }
                }
                return declarationStr;
            }
        }

        /// <summary>
        /// Length through Reserve store nothing here: each reads or writes the matching member of
        /// Binding.DataType.
        /// </summary>
        [System.Xml.Serialization.XmlElement(DataType = "int")]
        public int Length
        {
            set 
            { Binding.DataType.Length = value;}
            get 
            { return Binding.DataType.Length; }
        }
        [System.Xml.Serialization.XmlElement(DataType = "int")]
        public int Precision
        {
            set 
            { Binding.DataType.Precision = value; }
            get 
            { return Binding.DataType.Precision; }
        }
        [System.Xml.Serialization.XmlElement(DataType = "int")]
        public int Scale
        {
            set 
            { Binding.DataType.Scale = value; }
            get 
            { return Binding.DataType.Scale; }
        }

        /// <summary>
        /// Virtual, so a subclass can change how the default value is read or stored.
        /// </summary>
        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public virtual string DefaultValue
        {
            set 
            { Binding.DataType.DefaultValue = value; }
            get 
            { return Binding.DataType.DefaultValue; }
        }

        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string Units
        {
            set
            { Binding.DataType.Unit = value; }
            get
            { return Binding.DataType.Unit; }
        }

        [System.Xml.Serialization.XmlElement(DataType = "bool")]
        public bool IsBinaryData
        {
            set { Binding.DataType.ForBitData = value; }
            get { return Binding.DataType.ForBitData; }
        }

        public int StartIndex
        {
            set { Binding.DataType.StartIndexForSerial = value; }
            get { return Binding.DataType.StartIndexForSerial; }
        }

        public string TimeQualifier
        {
            set { Binding.DataType.TimeQualifierForDateTime = value; }
            get { return Binding.DataType.TimeQualifierForDateTime; }
        }
        public string Storage
        {
            set { Binding.DataType.StorageForTextByte = value; }
            get { return Binding.DataType.StorageForTextByte; }
        }
        public int Reserve
        {
            set { Binding.DataType.ReserveForNVarchar = value; }
            get { return Binding.DataType.ReserveForNVarchar; }
        }
        #endregion

        /// <summary>
        /// base.Clone() supplies the copy, and its Binding is then replaced with Binding.Clone(). A
        /// null Binding here throws.
        /// </summary>
        public override Core Clone()
        {
            ColumnDefinition colTmp = base.Clone() as ColumnDefinition;
            colTmp.Binding = (DataTypeObject)Binding.Clone();
            return colTmp;
        }

    }//class
}
