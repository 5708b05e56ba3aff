/*
 * Routine models a database routine whose parameters and return types sit in SortedList maps of
 * RoutineParameter2 objects, which are walked in key order. The Build methods ask each parameter
 * to render its text for a VSConnection, join the pieces and cache the results in ParamDecl,
 * ParamDeclForPriv, RtnTypeDecl and ParamDeclForIDS. The signature properties only read these
 * cached strings, so BuildParamDecl must run before Signature or SignatureForPrivilges reflect the
 * current parameters. Replacing either map clears the matching cached text. Copy builds a copy
 * with cloned parameters and privileges.
 */
namespace IBM.Data.Tools.BravoZa
{

using System;
using System.Collections ;
using System.Xml.Serialization;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common ;
using System.Runtime.InteropServices;
[System.Runtime.InteropServices.GuidAttribute("B18C2BE0-B9F2-43c4-8C37-174AD2FBC463")]
public class Routine : ServerObject
{
	#region constants
    /// <summary>
    /// SortedList orders entries by key, so declarations follow key order rather than insertion
    /// order; values are cast to RoutineParameter2 by every method that walks this map.
    /// </summary>
    protected SortedList paramMap = new SortedList() ;  // to hold the list of parameters
    protected SortedList returnTypeMap = new SortedList() ;  // to hold the list of return types
    protected string paramDeclText;   // parameter declaration - used for DDL generation
    protected string paramDeclForPrivText;   //parameter declaration for privileges
    protected string paramDeclForIdsText;   // parameter declaration for IDS signature
    protected string sqlBodyText;   // SQL body
    protected string sqlStatementText;   // to hold SQL statement
    protected string createSqlText;
    protected string alterSqlText;
    protected string returnTypeDeclText;   // Declaration of return types
    /// <summary>
    /// A new routine starts as DISALLOW unless a caller assigns another option.
    /// </summary>
    public Routine.DebugModeOptions DebugMode = Routine.DebugModeOptions.DISALLOW;  // Debug Mode

    public enum DebugModeOptions
    {
        ALLOW,
        DISALLOW,
        DISABLE
    }

    /// <summary>
    /// These limits are static and public, so a change is seen by every Routine instance.
    /// </summary>
    public static int MaxParamCount = 10;
    public static int MaxNameLength = 18;
    public static int MaxSignatureLength = 128;
    /// <summary>
    /// Set only by BuildParamDecl when a parameter's type style matches the LIKE text; each run
    /// with parameters resets it to false first.
    /// </summary>
    private bool paramContainsLikeFlag = false ;     // does it contains LIKE predicate - only for IDS signature
    #endregion

	#region Constructors
	public Routine()
	{
        // ObjectCount is static on RoutineParameter2, so constructing any Routine resets the
        // shared counter for all parameters.
        RoutineParameter2.ObjectCount = 0 ;
	}

	public Routine(Core parent):base(parent)
	{
        RoutineParameter2.ObjectCount = 0 ;
	}
    #endregion

	#region Properties
    /// <summary>
    /// Indicates if the datasource is AS400
    /// </summary>
    [XmlElement(DataType="boolean")]
    public bool AS400Platform
    {
        // Returns false when the parent is not a DataConn or its platform name is null or blank;
        // otherwise the trimmed name must equal the enum member's name exactly, case included.
        get 
        {
            DataConn rtnconn = Parent as DataConn;
            if (rtnconn == null)
                return false;
            if (rtnconn.DbPlatformName == null)
                return false;
            if ( rtnconn.DbPlatformName.Trim().Length == 0 )
                return false ;
            return rtnconn.DbPlatformName.Trim().Equals(DbPlatformName.AS400.ToString()) ;
        }
    }

    /// <summary>
    /// Indicates of the datasource is DB2 UDB
    /// </summary>
    [XmlElement(DataType="boolean")]
    public bool LUWPlatform
    {
        get
        {
            DataConn rtnconn = Parent as DataConn;
            if (rtnconn == null)
                return false;
            if (rtnconn.DbPlatformName == null)
                return false;
            if ( rtnconn.DbPlatformName.Trim().Length == 0 )
                return false ;
            return rtnconn.DbPlatformName.Trim().Equals(DbPlatformName.UW.ToString()) ;
        }

    }

    /// <summary>
    /// The base implementation has no extra declaration and returns null; the method is virtual so
    /// derived types can supply one.
    /// </summary>
    public virtual string GetAdditionalDeclaration()
    {
        return null;
    }

    /// <summary>
    /// Indicates of the datasource is OS390
    /// </summary>
    [XmlElement(DataType="boolean")]
    public bool OS390Platform
    {
        get
        {
            DataConn rtnconn = Parent as DataConn;
            if (rtnconn == null)
                return false;
            if (rtnconn.DbPlatformName == null)
                return false;
            if ( rtnconn.DbPlatformName.Trim().Length == 0 )
                return false ;
            return rtnconn.DbPlatformName.Trim().Equals(DbPlatformName.OS390.ToString()) ;
        }
    }

    /// <summary>
    /// Get / Set alter SQLStatement of the routine
    /// </summary>
    [XmlElement(DataType="string")]
    public virtual string AlterSQLStatement 
    {
        get{return alterSqlText ; }
        set{alterSqlText=value ; }
    }

    /// <summary>
    /// Get / Set create SQLStatement of the routine
    /// </summary>
    [XmlElement(DataType="string")]
    public virtual string CreateSQLStatement 
    {
        get{return createSqlText; }
        set{createSqlText=value; }
    }

    /// <summary>
    /// Get / Set SQLBody
    /// </summary>
    [XmlElement(DataType="string")]
    public virtual string SQLBody
    {
        get{return sqlBodyText;}
        set{sqlBodyText=value;}
    }

    /// <summary>
    /// Get / Set SQLStatement of the routine
    /// </summary>
    [XmlElement(DataType="string")]
    public virtual string SQLStatement
    {
        get{return sqlStatementText;}
        set{sqlStatementText=value;}
    }

    /// <summary>
    /// Function to get the signature
    /// </summary>
    [XmlElement(DataType="string")]
    public virtual string Signature
    {
        // Reads the cached ParamDecl without rebuilding it, and string.Concat treats null parts as
        // empty: with schema "S", name "P" and a null ParamDecl the result is "S.P()". A
        // whitespace-only schema drops the prefix, while a non-blank schema is used untrimmed.
        get 
        {
            string schemaName = null;
            if (SchemaName != null)
            {
                if (SchemaName.Trim().Length != 0)
                    schemaName = SchemaName + ".";
            }
            string [] decl = null ;
            decl = new string [5] ;
            decl [0] = schemaName ;
            decl [1] = Name ;
            decl [2] = "(" ;
            decl [3] = ParamDecl ;
            decl [4] = ")" ;

            return string.Concat(decl) ;
        }
    }

    /// <summary>
    /// Does the routine contains LIKE clause - Informix
    /// </summary>
    public bool ParamContainsLike
    {
        get{ return paramContainsLikeFlag ;}
        set{paramContainsLikeFlag = value ;}
    }

    /// <summary>
    /// Unlike Signature, this rebuilds ParamDecl from the current parameters first, and names
    /// receives whatever BuildParamDecl gathers.
    /// </summary>
    public virtual string BuildSignature(VSConnection connection, out string names)
    {
        string [] decl = null;
        string schemaName = null;
        names = "";

        if (this.SchemaName != null)
        {
            if (this.SchemaName.Trim().Length != 0)
                schemaName = this.SchemaName + ".";
        }
        this.BuildParamDecl(connection,out names);
        decl = new string[5] ;
        decl [0] = schemaName ;
        decl [1] = this.Name ;
        decl [2] = "(" ;
        decl [3] = ParamDecl ;
        decl [4] = ")" ;

        return string.Concat(decl) ;
    }

    /// <summary>
    /// Rebuilds and returns RtnTypeDecl, which is null when there are no return types.
    /// </summary>
    public virtual string GetReturnTypeDecl(VSConnection connection, out string names)
    {    
        names = "";
        this.BuildReturnTypeDecl(connection,out names);
        return this.RtnTypeDecl;
    }

    /// <summary>
    /// Get the signature with only the parameter declaration for privileges
    /// </summary>
    public string SignatureForPrivilges
    {
        // Has no schema prefix; a null ParamDeclForPriv yields "Name()".
        get { return Name + "(" + ParamDeclForPriv + ")"; }
    }

    /// <summary>
    /// Specifies the parameter declaration of the routine
    /// </summary>
    [XmlElement(DataType="string")]
    public virtual string ParamDecl
    {
        get {return paramDeclText ;}
        set {paramDeclText = value ;}
    }

    /// <summary>
    /// Specifies the return type declaration of the routine
    /// </summary>
    [XmlElement(DataType="string")]
    public virtual string RtnTypeDecl
    {
        get {return returnTypeDeclText;}
        set {returnTypeDeclText = value;}
    }

    /// <summary>
    /// Specifies the parameter declaration (to avoid ambiguity) for granting privileges
    /// </summary>
    [XmlElement(DataType="string")]
    public virtual string ParamDeclForPriv
    {
        get {return paramDeclForPrivText ;}
        set {paramDeclForPrivText = value ;}
    }

    public virtual string ParamDeclForIDS
    {
        get {return paramDeclForIdsText; }
        set {paramDeclForIdsText = value ;}
    }
    /// <summary>
    /// Specifies the list of parameters.
    ///<para> Dictionary (key - paramname value - datatype) - Collection of Datatype </para>
    /// </summary>
    public virtual SortedList ParamList
    {
        get {return paramMap;}
        set 
        { 
            // Replacing the list clears ParamDecl and ParamDeclForPriv so stale text is not
            // reused; ParamDeclForIDS is not cleared here.
            this.ParamDecl = null ;
            this.ParamDeclForPriv = null ;  
            paramMap = value;
        }
    }

    /// <summary>
    /// Specifies the list of return types.
    ///<para> Dictionary (key - paramname value - datatype) - Collection of Datatype </para>
    /// </summary>
    public virtual SortedList ReturnTypeList
    {
        get {return returnTypeMap ;}
        set 
        {
            // Clears the cached return type text so it must be rebuilt for the new list.
            this.RtnTypeDecl = null ;
            returnTypeMap = value; 
        }
    }
    #endregion

    #region MethodsInterChange
    /// <summary>
    /// Parse the parameter list and build the ParamDecl and ParamDeclForPriv strings
    /// </summary>
    public void BuildParamDecl(VSConnection connection, out string names)
    {
        RoutineParameter2 thisDataType = null ; 
        IEnumerator ps = null ;
        string paramName ="";
        string typeNames = "";
        names = "";

        // On a null or empty map only ParamDecl is reset; ParamDeclForPriv and ParamContainsLike
        // keep their earlier values.
        if (paramMap == null || paramMap.Count == 0)
        {
            this.ParamDecl = null;
            return;
        }

        ps = paramMap.Keys.GetEnumerator();
        paramName = "";
        this.ParamDecl = null;
        this.ParamDeclForPriv = null;
        ParamContainsLike = false ;

        // Each parameter is rendered twice, once for DDL and once for privileges, and the
        // DB2AddLengthSemantics feature decides which builder is used for each.
        while (ps.MoveNext())
        {
            paramName = "";
            thisDataType = (RoutineParameter2) paramMap[ps.Current];
            if (connection.ListOfFeatures.IsFeatureSupported(ProviderFeature.DB2AddLengthSemantics))
            {
                // This changes the stored parameter object itself, not a copy, before its full
                // definition is built.
                thisDataType.IsBinaryData = false;
                this.ParamDecl += thisDataType.BuildFullDefinition(connection, out paramName) + " , ";
            }
            else
                this.ParamDecl += thisDataType.BuildDefinition(connection, out paramName) + " , ";

            if (connection.ListOfFeatures.IsFeatureSupported(ProviderFeature.DB2AddLengthSemantics))
            {
                // The comparison ignores case and uses the localized LIKE text, not a fixed
                // keyword.
                if (string.Compare(thisDataType.DataTypeStyle, CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_LIKE"), true) == 0)
                    ParamContainsLike = true ;
                // The type clause's names are appended, so the names of earlier parameters are kept.
                this.ParamDeclForPriv = this.ParamDeclForPriv + thisDataType.BuildTypeClause(false, connection, out typeNames) + ", ";
                names = names + typeNames;
            }
            else
                this.ParamDeclForPriv = this.ParamDeclForPriv + thisDataType.StripTypeLength(connection) + ", ";

            // Parameter names are appended with no separator between them.
            if (paramName != null && paramName.Length != 0)
                names = names + paramName;
        }

        // Removes the last two characters of the trailing " , ", so "A , B , " becomes "A , B "
        // with one space left; the privilege text drops its ", " fully, so "A, B, " becomes "A,
        // B".
        this.ParamDecl = this.ParamDecl.Substring ( 0, this.ParamDecl.Length-2) ;
        this.ParamDeclForPriv = this.ParamDeclForPriv.Substring ( 0, this.ParamDeclForPriv.Length-2) ;
    }

    // Build return type declaration 
    public void BuildReturnTypeDecl(VSConnection connection, out string names)
    {
        // Works like BuildParamDecl but over returnTypeMap and produces only RtnTypeDecl.
        IEnumerator keys = null ;
        string message = null ;
        RoutineParameter2 returnType = null;
        names = "";

        if (returnTypeMap == null || returnTypeMap.Count == 0)
        {
            this.RtnTypeDecl = null ;
            return;
        }

        keys = returnTypeMap.Keys.GetEnumerator();
        message = "";
        this.RtnTypeDecl = null ; 

        while (keys.MoveNext())
        {
            message = "";
            returnType = (RoutineParameter2) returnTypeMap[keys.Current];
            // Clears DefaultValue on each return type held in returnTypeMap before it is rendered,
            // which changes the stored object.
            returnType.DefaultValue = null ;
            if (connection.ListOfFeatures.IsFeatureSupported(ProviderFeature.DB2AddLengthSemantics))
                this.RtnTypeDecl = this.RtnTypeDecl + returnType.BuildFullDefinition(connection, out message) + " , ";
            else
                this.RtnTypeDecl = this.RtnTypeDecl + returnType.BuildDefinition(connection, out message) + " , ";

            if (message != null && message.Length != 0)
                names = names + message;
        }

        // Same trim as ParamDecl: "T1 , T2 , " becomes "T1 , T2 ".
        this.RtnTypeDecl = this.RtnTypeDecl.Substring(0, this.RtnTypeDecl.Length - 2);
    }
    
   /// <summary>
   /// Builds the IDS form of the signature from type clauses only and caches the list in
   /// ParamDeclForIDS; the DB2AddLengthSemantics feature is not consulted.
   /// </summary>
   public string BuildIdsSignature(VSConnection connection, out string names)
    {
        IEnumerator ps ;
        RoutineParameter2 thisDataType ;
        string [] decl = null;
        string schemaName = null;
        names = "";

        if (SchemaName != null)
        {
            if (SchemaName.Trim().Length != 0)
                schemaName = SchemaName + "." ; 
        }

        // With no parameters it returns "S.P()" directly and leaves ParamDeclForIDS as it was.
        if (paramMap == null || paramMap.Count == 0)
            return schemaName + Name + "()";

        ps = paramMap.Keys.GetEnumerator();
        ParamDeclForIDS = null ;

        while (ps.MoveNext())
        {
            thisDataType = (RoutineParameter2) paramMap[ps.Current] ;
            // names is an out argument here, so each parameter overwrites it and only the last
            // parameter's names remain, unlike BuildParamDecl, which appends.
            ParamDeclForIDS += thisDataType.BuildTypeClause(false, connection, out names) +","; 
        }

        // Only the final "," is removed: "A,B," becomes "A,B".
        ParamDeclForIDS = ParamDeclForIDS.Substring ( 0, ParamDeclForIDS.Length-1) ;
        decl = new string[5];
        decl[0] = schemaName ;
        decl[1] = Name ;
        decl[2] = "(" ;
        decl[3] = ParamDeclForIDS ;
        decl[4] = ")" ;
        return string.Concat(decl) ;
    }

    #endregion

    #region Public methods

   /// <summary>
   /// Starts from Clone and then gives the copy its own paramMap filled with cloned parameters
   /// under the same keys, plus a new privilege list of cloned Privilege objects; returnTypeMap is
   /// not replaced here.
   /// </summary>
   public override Core Copy()
    {
        Routine newObj = Clone() as Routine;
        try
        {
            newObj.paramMap = new SortedList() ;
            IEnumerator iter = paramMap.Keys.GetEnumerator();
            RoutineParameter2 parameter = null;
            RoutineParameter2 parameterCopy = null;
            while (iter.MoveNext())
            {
                parameter = paramMap[iter.Current] as RoutineParameter2;
                parameterCopy = parameter.Clone() as RoutineParameter2;
                newObj.paramMap.Add(iter.Current, parameterCopy);
            }

            // The copy always gets a fresh privilege list, empty when the source has none.
            newObj.ListOfPrivileges = new System.Collections.Generic.List<IPrivilege>();
            if (ListOfPrivileges != null)
            {
                for (int i = 0; i < ListOfPrivileges.Count; i++)
                {
                    Privilege buffPriv = ListOfPrivileges[i] as Privilege;
                    Privilege newPriv = (Privilege) buffPriv.Clone();
                    newObj.ListOfPrivileges.Add(newPriv);
                }
            }
        } 
        catch (Exception e) 
        { 
            VSTrace.WriteLineIf ( VSTrace.GetTraceSwitch(VSComponent.IBMTraceBravoZa).TraceError , "Error in clone of RoutinesCore" );
            VSTrace.WriteLineIf ( VSTrace.GetTraceSwitch(VSComponent.IBMTraceBravoZa).TraceError , e.Message );
            VsaiDB2Trace.FncData(0x017a,1,"Error in clone of RoutinesCore");
            VsaiDB2Trace.FncData(0x017a,2,e.StackTrace);
        }
        return newObj;
    }
    #endregion

	}
}
