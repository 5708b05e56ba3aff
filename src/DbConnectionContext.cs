using System;
using System.Collections;
using System.Data;
using System.Runtime.InteropServices;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vdbtk;
using IBM.Data.Tools.db2vtask;

namespace IBM.Data.Tools.BravoZa
{
    /// <summary>
    /// Holds the model connection of a database and the platform it runs on.
    /// </summary>
    [Guid ("BD13F22B-9FF9-426a-BA76-262335DEB3AD")]
    public class DbConnectionContext
    {

        #region member fields

        /// <summary>
        /// Connection to the database model.
        /// </summary>
        private ModelConnection m_modelConnInstance;

        /// <summary>
        /// boolean indicating whether it is an OS/390
        /// platform.
        /// </summary>
        private bool isOS390;

        /// <summary>
        /// boolean indicating whether it is an AS/400
        /// platform.
        /// </summary>
        private bool isAS400;

        /// <summary>
        /// boolean indicating whether it is a LUW(Linux/Unix/Windows)
        /// platform.
        /// </summary>
        private bool isLUW;

        /// <summary>
        /// boolean indicating whether it is an SQL platform.
        /// </summary>
        private bool isSQL;

        /// <summary>
        /// Reads the catalog records of the model schema.
        /// </summary>
        protected DataObjectBase catalogReader;

        /// <summary>
        /// Represents the db platform version on which the database model object is present.
        /// </summary>
        private DbPlatformVersion m_PlatformVersion;

        /// <summary>
        /// String representing the scheme name.
        /// </summary>
        private string m_ModelSchemaName;

        /// <summary>
        /// Enum representing the vendor of the db2 stored prcedure/function.
        /// </summary>
        private Enum m_vendorType;


        #endregion // member fields

        #region static methods

        /// <summary>
        /// Detects the platform on which the database model is present and
        /// returns its version. The out parameters indicate the type of the platform
        /// - os390/AS400/LUW/SQL.
        /// </summary>
        public static DbPlatformVersion DetectPlatformVersion(ModelConnection connODBCinstance, out bool isOS390, out bool isAS400,
            out bool isLUW, out bool isSQL)
        {
            DbPlatformName tmpPlatformName;
            DbOperation platformProbe;

            isOS390 = false;
            isAS400 = false;
            isLUW = false;
            isSQL = false;

            // Without a connection the platform cannot be probed; LUW at version 8 is the
            // fallback, and the other three flags stay false.
            if (connODBCinstance == null)
            {
                isLUW = true;
                return DbPlatformVersion.VERSION8;
            }

            TaskContext taskRec = TaskContext.Create();

            DbOperationFactory operationFactory = new DbOperationFactory();
            platformProbe = operationFactory.CreatePlatformProbe("", "", taskRec, connODBCinstance);

            tmpPlatformName = ((PlatformProbe)platformProbe).GetPlatformName();

            // Exactly one flag ends up true; any name not listed, including an unrecognised one,
            // counts as SQL.
            switch (tmpPlatformName)
            {
                case DbPlatformName.PLATFORM_OS390:
                    isOS390 = true;
                    break;
                case DbPlatformName.PLATFORM_AS400:
                    isAS400 = true;
                    break;
                case DbPlatformName.PLATFORM_LUW:
                // Linux is folded into LUW, so callers never see a separate Linux flag.
                case DbPlatformName.PLATFORM_LINUX:
                    isLUW = true;
                    break;
                default:
                    isSQL = true;
                    break;
            }
            // The version is a second question to the probe, apart from the platform name the
            // flags come from.
            return ((PlatformProbe)platformProbe).GetPlatformVersion();
        }



        #endregion // static methods

        #region Constructors

        /// <summary>
        /// Constructor which opens the connection of the given model schema.
        /// </summary>
        /// <param name="modelSchemaName">Model schema name.</param>
        /// <param name="connODBCinstance">Connection to use when no model schema name is given.</param>
        public DbConnectionContext(string modelSchemaName, ModelConnection connODBCinstance)
        {
            Initialize(modelSchemaName, connODBCinstance);
        }

        /// <summary>
        /// Constructor which uses the given connection.
        /// </summary>
        /// <param name="connODBCinstance">Connection to the database model.</param>
        public DbConnectionContext(ModelConnection connODBCinstance)
        {
            Initialize(null, connODBCinstance);
        }

        /// <summary>
        /// Constructor which opens the connection of the given model schema.
        /// </summary>
        /// <param name="modelSchemaName">Model schema name.</param>
        public DbConnectionContext(string modelSchemaName)
        {
            Initialize(modelSchemaName, null);
        }

        /// <summary>
        /// Sets the defaults and, when a model schema name is given, opens its connection
        /// and detects the platform version.
        /// </summary>
        /// <param name="modelSchemaName">Model schema name. Can be null if a connection is given.</param>
        /// <param name="connODBCinstance">Connection to the database model.</param>
        private void Initialize(string modelSchemaName, ModelConnection connODBCinstance)
        {
            catalogReader = new CatalogReader(this);
            m_PlatformVersion = DbPlatformVersion.VERSION8;

            //set the default vendor
            this.DBVendor = VendorKind.Db2;
            // Kept as given so it is the connection in use when no schema name is passed; a schema
            // name replaces it below.
            m_modelConnInstance = connODBCinstance;

            if (modelSchemaName != null)
            {
                try
                {
                    // When a schema name is given, the passed connection is discarded, and
                    // platform detection runs only on this path. Otherwise the flags stay false
                    // and the version stays at 8 even if a connection was given.
                    m_modelConnInstance = ConnectionFactory.GetModelConnection(modelSchemaName);
                    if (m_modelConnInstance == null)
                    {
                        // A null connection leaves the defaults set above, with the schema name
                        // unset and all platform flags false.
                        return;
                    }

                    m_ModelSchemaName = m_modelConnInstance.SchemaName;
                    // Falls back to the connection's other name when the first is null or blank.
                    if ((m_ModelSchemaName == null) || (m_ModelSchemaName.Trim().Length == 0))
                    {
                        m_ModelSchemaName = m_modelConnInstance.GetConnectionName();
                    }

                    m_PlatformVersion = DetectPlatformVersion(m_modelConnInstance, out isOS390, out isAS400,
                        out isLUW, out isSQL);
                }
                catch (Exception)
                {
                    //connection could not be made. but instance is returned.
                    m_modelConnInstance = null;
                    return;
                }
            }
        }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Property indicating the type of db vendor to which this platform is
        /// connected to.
        /// </summary>
        public Enum DBVendor
        {
            get { return m_vendorType; }
            set { m_vendorType = value; }
        }

        #endregion	//Properties

        #region Methods
        /// <summary>
        /// The private method trims the part of the string before the first
        /// occurance of the '.' character.
        /// </summary>
        /// <param name="aString">The string to trim.</param>
        /// <returns>The trimmed string.</returns>
        private string TrimModelschemaName(string aString)
        {
            return (TextUtilities.StripQualifier(aString));
        }

        /// <summary>
        /// This method wraps a given sql selection string into a statement to fetch only
        /// the first row.
        /// </summary>
        /// <param name="aString"></param>
        /// <returns></returns>
        private string GetSqlRequestForFirstRowOnly(string aString)
        {
            if (this.DBVendor.Equals(VendorKind.SqlServer))
            {
                //SELECT TOP 1
                aString = "SELECT TOP 1 " + aString.Substring(6); // "SELECT"
            }
            else if (this.DBVendor.Equals(VendorKind.Db2))
            {
                // Appended with a leading space so it follows any clause; the text must not
                // already end in a row limit or a trailing semicolon, as this suffix would then be
                // invalid.
                aString += " fetch first 1 row only optimize for 1 row ";
            }
            // For Unknown or Other vendors the statement comes back unchanged, so no row limit is
            // applied.
            return (aString);

        }

        /// <summary>
        /// This method return a arraylist with
        /// static values.
        /// </summary>
        private ArrayList GetParameterArrayList()
        {
            ArrayList parmArrayList = new ArrayList();
            // The first element is deliberately null; the second is a fixed column type value.
            parmArrayList.Add(null);
            parmArrayList.Add(ColumnTypeMapper.Parse(ColumnTypeMapper.UndescribedTypeName));
            return parmArrayList;
        }
        /// <summary>
        /// Property indicating the Logged on Connection Instance.
        /// </summary>
        public ModelConnection ModelConnInstance
        {
            get { return m_modelConnInstance; }
            set { m_modelConnInstance = value; }
        }

        /// <summary>
        /// Called to retrieve the list of routine names of a schema from the datasource.
        /// Returns null when the request could not be created or returned no result.
        /// </summary>
        public ArrayList QueryRoutineNames(string schema, ArrayList parameters)
        {
            DataTable dt;
            ArrayList routines;

            CommandDescriptor request = new CommandDescriptor(null, null, parameters, DbCommitRollback.Commit);
            TaskContext execRec = TaskContext.Create();
            DbOperationFactory db2VdbTkAccess = new DbOperationFactory();
            IBM.Data.Tools.db2vdbtk.RoutineListRequest getRecord = null;
            getRecord = db2VdbTkAccess.CreateCatalogRequest(schema, IBM.Data.Tools.db2vcxml.ObjectType.Routine, request, null, execRec, m_modelConnInstance);
            if (getRecord == null)
            {
                return null;
            }

            // Called with false before reading the data set result.
            getRecord.Execute(false);

            ArrayList retVal = null;
            string sqlCommand;

            retVal = getRecord.GetDataSets(out sqlCommand);
            // An empty result gives null, while a result with no routine name table gives an empty
            // list; callers must handle both.
            if (retVal.Count == 0)
            {
                return null;
            }

            routines = new ArrayList();
            dt = ((DataSet)retVal[0]).Tables[RoutineConstant.ROUTINENAME.ToString()];
            if (dt == null)
            {
                return routines;
            }

            foreach (DataRow dr in dt.Rows)
            {
                routines.Add(dr[RoutineConstant.ROUTINENAME.ToString()]);
            }
            return routines;
        }

        /// <summary>
        /// Reads the catalog entries of the given name. The returned arrayList holds, for each object,
        /// its name followed by its statement. Objects holding children add the name and statement of each
        /// child and then those of their owner object.
        /// </summary>
        /// <param name="name">Name of the entries to read.</param>
        /// <param name="itemDisplayed">Boolean indicating if an item has been displayed.</param>
        public ArrayList ReadCatalogEntries(string name, out bool itemDisplayed)
        {
            ArrayList records;
            ArrayList retVal;

            // Here we give a default value to the out parameter
            itemDisplayed = true;

            if (name != null)
            {
                // Trimming first means a name of spaces only counts as empty below.
                name = name.Trim();
            }

            // Blank names or a missing connection skip the catalog read and return the fixed
            // two-entry list instead of name and statement pairs; itemDisplayed is false only on
            // this path.
            if (name == null || name == "" || m_modelConnInstance == null)
            {
                itemDisplayed = false;
                return GetParameterArrayList();
            }

            records = catalogReader.QueryRecords(name, false);
            retVal = new ArrayList();

            foreach (DatabaseObject dbObject in records)
            {
                if (!dbObject.Kind.Equals(DatabaseObject.ObjectKind.Unknown))
                {
                    retVal.Add(dbObject.Name);
                    retVal.Add(dbObject.Statement);
                    continue;
                }

                // Any object whose kind is Unknown is treated as a collection; the cast throws
                // when such an object is not an ObjectCollection.
                ObjectCollection collection = (ObjectCollection)dbObject;
                // Children are added before their owner, so a caller reading name and statement
                // pairs sees the owner last within its group.
                foreach (DatabaseObject child in collection.ChildList)
                {
                    retVal.Add(child.Name);
                    retVal.Add(child.Statement);
                }

                if (collection.OwnerObject != null)
                {
                    retVal.Add(collection.OwnerObject.Name);
                    retVal.Add(collection.OwnerObject.Statement);
                }
            }

            return retVal;
        }
        #endregion // Methods

        public int DBVersionNumber
        {
            get
            {
                // Version 7 is the only value that yields something other than 8; any other
                // version, known or not, reports 8.
                if (m_PlatformVersion == DbPlatformVersion.VERSION8)
                {
                    return 8;
                }
                else if (m_PlatformVersion == DbPlatformVersion.VERSION7)
                {
                    return 7;
                }
                return 8;
            }
        }

        public string ModelSchemaName
        {
            get { return m_ModelSchemaName; }
        }

        public bool OS390
        {
            get { return isOS390; }
            set
            {
                isOS390 = value;
                // Setting OS390 clears AS400 but not LUW, so LUW can still be true alongside it.
                if (value)
                {
                    isAS400 = false;
                }
            }
        }

        public bool LUW
        {
            get { return isLUW; }
            // Unlike OS390 and AS400, setting LUW clears no other flag.
            set { isLUW = value; }
        }

        public bool AS400
        {
            get { return isAS400; }
            set
            {
                // Mirrors OS390: setting AS400 clears OS390 only; setting false changes no other
                // flag.
                isAS400 = value;
                if (value)
                {
                    isOS390 = false;
                }
            }
        }

        public delegate ColumnTypeMapper ModelEventHandler(object sender, IBM.Data.Tools.db2vcmui.eventargs.ModelEventArgs e);

        public enum VendorKind : int
        {
            /// <summary>
            /// The numeric values are fixed; Unknown is zero, so a default-valued VendorKind means
            /// no vendor.
            /// </summary>
            Unknown = 0,
            Db2 = 1,
            SqlServer = 2,
            Other = 3,
        }
    }
}
