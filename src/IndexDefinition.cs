/*
 * Holds the settings of one database index as properties and passes create, alter and drop
 * statements to the index provider of the connection that owns it. Most properties store text or
 * flags exactly as given. A few normalise their input: TableSpace and IndexType store null for
 * blank text, and Owner also writes the inherited SchemaName. The column set is held either as
 * text in ColumnsText or as a DataTable in ColumnsList; when the table is present, reading Columns
 * rebuilds the text from it through BuildColumnsList. Create, Alter, Drop and both UI property
 * methods cast Parent to DataConn and reach IndexObjectProvider through its VsConnInst, so Parent
 * must be a DataConn before any of them is called, or the cast throws InvalidCastException.
 */
namespace IBM.Data.Tools.BravoZa
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.Property;
    using IBM.Data.Tools.db2vcmui.nongui.utilities;

    /// <summary>
    /// Index model with a fixed Guid for COM interop. It derives from Table, so Name, Comment,
    /// SchemaName and Parent come from the base class, and it implements IIndex so it can be handed
    /// to the provider's create, alter and drop calls.
    /// </summary>
    [Guid("519AB8E9-16A4-4e73-A45F-B8718EFE4D69")]
    public class IndexDefinition : Table, IIndex
    {
        /// <summary>
        /// Does no setup of its own, so every field starts at its declared initial value or the
        /// language default.
        /// </summary>
        public IndexDefinition()
            : base()
        {
        }

#region Properties

        /// <summary>
        /// Set through TableSpace, this field holds null rather than empty when no table space is
        /// given. Subclasses can write it directly and so bypass that rule, after which the getter
        /// returns whatever they stored.
        /// </summary>
        protected string TableSpaceName;
        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string TableSpace
        {
            get { return TableSpaceName; }
            // A null or whitespace value is stored as null rather than empty, so callers must test
            // for null. Other values pass through TextUtilities.TrimToNull before they are stored.
            set
            {
                if ((value != null) && (value.Trim().Length != 0))
                {
                    TableSpaceName = TextUtilities.TrimToNull(value);
                }
                else
                {
                    TableSpaceName = null;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as TableSpaceName: through IndexType it is either null or text
        /// that has passed TextUtilities.TrimToNull, never blank.
        /// </summary>
        protected string IndexTypeName;

        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string IndexType
        {
            get { return IndexTypeName; }
            // Same rule as TableSpace: a null or whitespace value is stored as null, and any other
            // value goes through TextUtilities.TrimToNull.
            set
            {
                if ((value != null) && (value.Trim().Length != 0))
                {
                    IndexTypeName = TextUtilities.TrimToNull(value);
                }
                else
                {
                    IndexTypeName = null;
                }
            }
        }

        protected string AuxText1;

        protected string AuxText2;

        /// <summary>
        /// DataType, Column, XMLPattern and Namespace all start empty and store whatever is
        /// assigned, null included, with no trimming or checks.
        /// </summary>
        private string _dataType = "";

        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string DataType
        {
            get
            {
                return this._dataType;
            }
            set
            {
                this._dataType = value;
            }
        }

        [System.Xml.Serialization.XmlElement(DataType = "string")]
        private string _column = "";

        public string Column
        {
            get
            {
                return this._column;
            }
            set
            {
                this._column = value;
            }
        }

        private string _xmlPattern = "";

        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string XMLPattern
        {
            get
            {
                return this._xmlPattern;
            }
            set
            {
                this._xmlPattern = value;
            }
        }

        private string _namespace = "";

        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string Namespace
        {
            get
            {
                return this._namespace;
            }
            set
            {
                this._namespace = value;
            }
        }

        /// <summary>
        /// Text form of the column set. Reading Columns overwrites it from ColumnsList whenever
        /// that table is set, so a value written here or through the Columns setter lasts only
        /// while ColumnsList is null.
        /// </summary>
        protected string ColumnsText = "";

        protected string OwnerName = "";
        public string Owner
        {
            get
            {
                return this.OwnerName;
            }
            set
            {
                // Each write to Owner also writes the inherited SchemaName, so the two hold the
                // same value after every assignment made through this setter.
                this.OwnerName = value;
                this.SchemaName = value;
            }
        }

        protected string TableNameValue = "";
        public string TableName
        {
            get
            {
                return this.TableNameValue;
            }
            set
            {
                this.TableNameValue = value;
            }
        }

        protected string TableSchemaNameValue = "";
        public string TableSchemaName
        {
            get
            {
                return this.TableSchemaNameValue;
            }
            set
            {
                this.TableSchemaNameValue = value;
            }
        }

        protected string PageSplitValue = "";
        public string PageSplit
        {
            get
            {
                return this.PageSplitValue;
            }
            set
            {
                this.PageSplitValue = value;
            }
        }

        /// <summary>
        /// These three capability flags start true, unlike the option flags further down, which
        /// start false; nothing in this class reads them.
        /// </summary>
        private bool _advancedIndex = true;
        public bool AdvancedIndex
        {
            get
            {
                return _advancedIndex;
            }
            set
            {
                _advancedIndex = value;
            }
        }

        private bool _clusterSupported = true;
        public bool ClusterSupported
        {
            get
            {
                return _clusterSupported;
            }
            set
            {
                _clusterSupported = value;
            }
        }

        private bool _pctFreeSupported = true;
        public bool PctFreeSupported
        {
            get
            {
                return _pctFreeSupported;
            }
            set
            {
                _pctFreeSupported = value;
            }
        }

        private bool _isBtsIndex = false;
        public bool BTSIndex
        {
            get
            {
                return _isBtsIndex;
            }
            set
            {
                _isBtsIndex = value;
            }
        }

        private string _operator = "";
        public string Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                _operator = value;
            }
        }

        private string _extentSpace = "";
        public string ExtentSpace
        {
            get
            {
                return _extentSpace;
            }
            set
            {
                _extentSpace = value;
            }
        }

        /// <summary>
        /// Left without an initialiser, so a new index reports IsUnique as false by the language
        /// default.
        /// </summary>
        protected bool IsUniqueFlag;
        public bool IsUnique
        {
            get
            {
                return this.IsUniqueFlag;
            }
            set
            {
                this.IsUniqueFlag = value;
            }
        }

        protected bool SystemGeneratedFlag = false;
        
        public bool SystemGenerated
        {
            get
            {
                return this.SystemGeneratedFlag;
            }

            set
            {
                this.SystemGeneratedFlag = value;
            }
        }

        /// <summary>
        /// The three free-space values are kept as text, not numbers, so they start empty and no
        /// range or format is checked when they are assigned.
        /// </summary>
        protected string PctFreeText = "";
        public string PCTFREE
        {
            get { return PctFreeText; }
            set { PctFreeText = value; }
        }

        protected string MinPctFreeText = "";
        public string MINPCTREE
        {
            get { return MinPctFreeText; }
            set { MinPctFreeText = value; }
        }

        protected string Level2PctFreeText = "";
        public string LEVEL2PCTREE
        {
            get { return Level2PctFreeText; }
            set { Level2PctFreeText = value; }
        }

        protected bool ClusterFlag = false;
        public bool Cluster
        {
            get
            {
                return this.ClusterFlag;
            }
            set
            {
                this.ClusterFlag = value;
            }
        }

        protected bool AllowReverseScanFlag = false;
        public bool AllowReverseScan
        {
            get
            {
                return this.AllowReverseScanFlag;
            }
            set
            {
                this.AllowReverseScanFlag = value;
            }
        }

        /// <summary>
        /// Holds the same DataTable reference the caller assigned, not a copy, so later edits to
        /// that table show up the next time Columns is read.
        /// </summary>
        private DataTable _columnlist;

        [Browsable(false)]
        public DataTable ColumnsList
        {
            get
            {
                return _columnlist;
            }

            set
            {
                if (value == null)
                {
                    _columnlist = null;
                }
                else
                {
                    _columnlist = value;
                }
            }
        }

        public string Columns
        {
            get
            {
                // While a table is set, the text is rebuilt on every read and written back to
                // ColumnsText, which replaces anything assigned through the setter. For example,
                // setting Columns to A(ASC) and then reading it with a one-row table (B, …, DESC)
                // gives B(DESC).
                if (ColumnsList != null)
                {
                    ColumnsText = BuildColumnsList(ColumnsList);
                }

                return ColumnsText;
            }

            set
            {
                // Null is stored as empty, so values written through this setter never make
                // Columns return null when no table is set.
                if (value == null || value == "")
                {
                    ColumnsText = "";
                }
                else
                {
                    ColumnsText = value;
                }
            }
        }

        protected bool WhereNotNullFlag = false;
        public bool WhereNotNull
        {
            get
            {
                return this.WhereNotNullFlag;
            }
            set
            {
                this.WhereNotNullFlag = value;
            }
        }

        protected bool BuildIndexLaterFlag = false;
        public bool BuildIndexLater
        {
            get
            {
                return this.BuildIndexLaterFlag;
            }
            set
            {
                this.BuildIndexLaterFlag = value;
            }
        }

        protected string BufferPoolName = "";
        public string BufferPool
        {
            get
            {
                return this.BufferPoolName;
            }
            set
            {
                this.BufferPoolName = value;
            }
        }

        /// <summary>
        /// Unlike the other text settings, MaxDatasetSize starts with the text 248 rather than
        /// empty, so a new index reports that value until a caller replaces it.
        /// </summary>
        protected string MaxDatasetSizeText = "248";
        public string MaxDatasetSize
        {
            get
            {
                return this.MaxDatasetSizeText;
            }
            set
            {
                this.MaxDatasetSizeText = value;
            }
        }

        protected bool CloseEligibleDatasetFlag = false;
        public bool CloseEligibleDataset
        {
            get
            {
                return this.CloseEligibleDatasetFlag;
            }
            set
            {
                this.CloseEligibleDatasetFlag = value;
            }
        }

        protected bool AllowCopyFlag = false;
        public bool AllowCopy
        {
            get
            {
                return this.AllowCopyFlag;
            }
            set
            {
                this.AllowCopyFlag = value;
            }
        }

        protected bool PartitionedFlag = false;
        public bool Partitioned
        {
            get
            {
                return this.PartitionedFlag;
            }
            set
            {
                this.PartitionedFlag = value;
            }
        }

        protected string DatasetManagedByName = "";
        public string DatasetManagedBy
        {
            get
            {
                return this.DatasetManagedByName;
            }
            set
            {
                this.DatasetManagedByName = value;
            }
        }

        protected string VsamCatalogNameText = "";
        public string VSAMCatalogName
        {
            get
            {
                return this.VsamCatalogNameText;
            }
            set
            {
                this.VsamCatalogNameText = "";
            }
        }

        protected string StorageGroupNameText = "";
        public string StorageGroupName
        {
            get
            {
                return this.StorageGroupNameText;
            }
            set
            {
                this.StorageGroupNameText = "";
            }
        }

        protected string PriQtyText = "";
        public string PRIQTY
        {
            get
            {
                return this.PriQtyText;
            }
            set
            {
                this.PriQtyText = "";
            }
        }

        protected string SecQtyText = "";
        public string SECQTY
        {
            get
            {
                return this.SecQtyText;
            }
            set
            {
                this.SecQtyText = "";
            }
        }

        protected bool EraseOnDropIndexFlag = false;
        public bool EraseOnDropIndex
        {
            get
            {
                return this.EraseOnDropIndexFlag;
            }
            set
            {
                this.EraseOnDropIndexFlag = value;
            }
        }

        /// <summary>
        /// Joins the rows as name(order), separated by commas. The name comes from each row's first
        /// column and the order from its third, so rows (ID, …, ASC) and (NAME, …, DESC) give
        /// ID(ASC),NAME(DESC). A null table gives empty text, and so does a table with no rows. The
        /// table needs at least three columns, or reading index 2 throws.
        /// </summary>
        public string BuildColumnsList(DataTable dtColNames)
        {
            string strCols = "";
            if (dtColNames != null)
            {
                for (int i = 0; i < dtColNames.Rows.Count; i++)
                {
                    object[] aoItemArray = dtColNames.Rows[i].ItemArray;
                    // A DBNull cell turns into empty text through ToString, so a row with no order
                    // produces a form such as ID().
                    string strColName = aoItemArray[0].ToString();
                    string strColOrder = aoItemArray[2].ToString();
                    strCols += strColName + "(" + strColOrder + "),";
                }
            }
            else
            {
                return "";
            }

            // Each row adds at least the three characters (), so the text is non-empty whenever a
            // row exists, and only then is the trailing comma cut off; with no rows the text stays
            // empty and Substring is never reached.
            if (strCols.Trim().Length > 0)
            {
                strCols = strCols.Substring(0, strCols.Length - 1);
            }

            return strCols;
        }

        protected bool DefineFlag = false;
        public bool Define
        {
            get
            {
                return this.DefineFlag;
            }
            set
            {
                this.DefineFlag = value;
            }
        }

        #region Advanced Index Options

        protected string FreePageText = "";
        public string FreePage
        {
            get
            {
                return this.FreePageText;
            }
            set
            {
                FreePageText = value;
            }
        }

        protected string GbpCacheText = "";
        public string GBPCACHE
        {
            get
            {
                return this.GbpCacheText;
            }
            set
            {
                GbpCacheText = value;
            }
        }
        #endregion

#endregion

#region Methods

        /// <summary>
        /// Copies from oObj only the properties assigned below. Others, such as TableSpace,
        /// DataType, BufferPool and the advanced options, keep their current values on this index.
        /// The DataTable behind ColumnsList is then shared by both objects, not copied. Every
        /// exception, including the one raised when oObj is null, is caught and dropped, so
        /// assignments made before the failing one stay in place and later ones are skipped.
        /// </summary>
        public void CopyFrom(IndexDefinition oObj)
        {
            try
            {
                Name = oObj.Name;
                Owner = oObj.Owner;
                PageSplit = oObj.PageSplit;
                PCTFREE = oObj.PCTFREE;
                MINPCTREE = oObj.MINPCTREE;
                LEVEL2PCTREE = oObj.LEVEL2PCTREE;
                ColumnsList = oObj.ColumnsList;
                // Reading oObj.Columns rebuilds the text from the table just shared when that
                // table is set, so the copied text matches ColumnsList. When oObj has no table,
                // its stored text is copied instead.
                Columns = oObj.Columns;
                IsUnique = oObj.IsUnique;
                IndexType = oObj.IndexType;
                TableName = oObj.TableName;
                TableSchemaName = oObj.TableSchemaName;
                IsUnique = oObj.IsUnique;
                Cluster = oObj.Cluster;
                Comment = oObj.Comment;
                PageSplit = oObj.PageSplit;
                SystemGenerated = oObj.SystemGenerated;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Blank SQL returns -1 without reaching the provider; otherwise the provider's result is
        /// returned unchanged. A null sSQL throws NullReferenceException at Trim instead of
        /// returning -1.
        /// </summary>
        public override int Create(string sSQL)
        {
            if (sSQL.Trim().Length == 0)
            {
                return -1;
            }

            return ((DataConn)Parent).VsConnInst.IndexObjectProvider.ExecuteCreateObject(this, sSQL);
        }

        /// <summary>
        /// oObject is checked before the SQL, so a null object returns -1 even when SQL is given.
        /// It is then cast to IIndex, so an object that is not an index throws
        /// InvalidCastException. Blank SQL also returns -1, and null SQL throws at Trim.
        /// </summary>
        public override int Alter(IServerCore oObject, string sSQL)
        {
            if (oObject != null)
            {
                if (sSQL.Trim().Length == 0)
                {
                    return -1;
                }

                return ((DataConn)Parent).VsConnInst.IndexObjectProvider.ExecuteAlterObject(this, (IIndex)oObject, sSQL);
            }

            return -1;
        }

        /// <summary>
        /// Uses the same guards as Create: blank SQL gives -1, null SQL throws at Trim, and any
        /// other text is passed to the provider, whose result is returned.
        /// </summary>
        public override int Drop(string sSQL)
        {
            if (sSQL.Trim().Length == 0)
            {
                return -1;
            }

            return ((DataConn)Parent).VsConnInst.IndexObjectProvider.ExecuteDropObject(this, sSQL);
        }

        /// <summary>
        /// Returns whatever instance the provider holds at the moment, without asking it to create
        /// one first. Use CreateUIParamPropertyInst when a fresh instance is needed.
        /// </summary>
        public override UIPropertyClass GetUIParamProperties()
        {
            return ((DataConn)Parent).VsConnInst.IndexObjectProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// Asks the index provider to create its property instance and returns it.
        /// </summary>
        public override UIPropertyClass CreateUIParamPropertyInst()
        {
            ((DataConn)Parent).VsConnInst.IndexObjectProvider.CreateUIParamPropertyInst();
            // The property is read only after the create call returns, so the result is whatever
            // that call left on the provider.
            return ((DataConn)Parent).VsConnInst.IndexObjectProvider.UIParamPropertiesInst;
        }
#endregion

    }
}
