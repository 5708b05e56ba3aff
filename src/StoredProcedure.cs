/*
 * Models a stored procedure for a designer. ApplyXml, reached through SetXml, fills its
 * properties, parameters, OS390 options, privileges and SQL body from catalog xml and from routine
 * source that the connection's procedure provider fetches, then trims that source down to the
 * body. GetXML and GetXmlWithFlags write the properties back to xml, and the dirty checks compare
 * those xml strings, the comments, the signatures and the grant/revoke output of two instances.
 * Create, Alter, Drop and the UI property methods hand their work to the same provider through
 * Parent, which has to be a DataConn for the casts to succeed. Static counters, shared by every
 * instance, produce default names, copy suffixes and version names.
 */
namespace IBM.Data.Tools.BravoZa
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    using IBM.Data.Tools.db2vcmui.nongui.utilities;
    using IBM.Data.Tools.db2vcxml;
    using IBM.Data.Tools.db2vmdlx;
    using IBM.Data.Tools.DataType.Common;
    using IBM.Data.Tools.Property;
    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.Utilities.Common;

    /// <summary>
    /// Holds the designer state of one stored procedure. Most members reach the server through
    /// ((DataConn)Parent).VsConnInst, so the object must be parented to a DataConn before those
    /// members run. The protected fields below are plain storage behind the properties, and
    /// ApplyXml fills most of them.
    /// </summary>
    public class StoredProcedure : Routine, IProcedure
    {
        /// <summary>
        /// Name prefix of a stored procedure that is defined in the GUI.
        /// </summary>
        public static string DefaultSpName             = CNLS.loadString( "DEFAULT_SP_NAME" );

        /// <summary>
        /// Name prefix of a stored procedure that is defined in the GUI on AS400.
        /// </summary>
        public static string DefaultAs400SpecName      = CNLS.loadString( "AS400_DEFAULT_SPEC_NAME" );

        /// <summary>
        /// Default version prefix of a stored procedure.
        /// </summary>
        public static string DefaultVersionPrefix      = CNLS.loadString( "DEFAULT_VERSION" );

        /// <summary>
        /// Routine Modifier for VARIANT stored procedures.
        /// </summary>
        public static string RoutineModifierVariant    = CNLS.loadString( "ROUTINE_MODIFIER_VARIANT" );

        /// <summary>
        /// Routine Modifier for NOT VARIANT stored procedures.
        /// </summary>
        public static string RoutineModifierNotVariant = CNLS.loadString( "ROUTINE_MODIFIER_NOTVARIANT" );

        /// <summary>
        /// To Create the SP names for New SP Creation.
        /// </summary>
        private static int nameSuffix                  = 0;

        /// <summary>
        /// Suffix that is appended to Name and SpecificName to avoid conflicts
        /// </summary>
        public static int nameSuffixCounter            = 1;

        /// <summary>
        /// Suffix that is appended to the default version name.
        /// </summary>
        public static int versionCounter               = 1;

        /// <summary>
        /// Selects the trace switch that TraceError, EnterTrace and ExitTrace all consult.
        /// </summary>
        private const VSComponent TraceComponent       = (VSComponent)13;
        /// <summary>
        /// Feature flag tested in ApplyXml and in GetAdditionalDeclaration; ApplyXml keeps its
        /// result in supportsFeature.
        /// </summary>
        private const ProviderFeature FeatureId68      = (ProviderFeature)68;
        /// <summary>
        /// Feature flag that SetProcedureType tests to choose between the native and the external
        /// procedure label.
        /// </summary>
        private const ProviderFeature FeatureId47      = (ProviderFeature)47;

        /// <summary>
        /// Only ApplyXml sets this, so it is false until a load runs. It decides how the source
        /// text is fetched and trimmed, how SPECIFICSCHEMA is formatted, how EXECUTE privileges are
        /// decoded and how ISBINARYDATA is written.
        /// </summary>
        public bool                       supportsFeature;
        public bool                       isLoaded;
        public InvocationMenus            InvocationMenu;
        /// <summary>
        /// Only InitializeObject creates this, and only on the OS390 platform; otherwise it stays
        /// null unless the setter assigns it. ApplyXml, LoadOs390Options, RenameForCopy and
        /// AppendOs390Options check it for null before use.
        /// </summary>
        private Os390Options              os390SetupObject;
        /// <summary>
        /// The SpecificName setter stores null here in place of blank text.
        /// </summary>
        protected string                  specificName;
        protected string                  specificSchema;
        protected string                  version;
        protected string                  moduleName;
        protected string                  dialect;
        protected string                  definer;
        protected string                  routineModifier;
        protected string                  listingFileName;
        protected string                  referencing;
        protected string                  signatureForIds;
        protected string                  procId;
        /// <summary>
        /// ApplyXml sets this as its last step. IsPrivilegeDirty treats a target whose mode is
        /// CreateLike as dirty.
        /// </summary>
        protected DesignerOpenMode        spMode;
        /// <summary>
        /// Defaults to one result set, and ApplyXml overwrites it from RESULT_SETS.
        /// </summary>
        protected int                     numResultSets = 1;

        public enum InvocationMenus
        {
            DEFAULT,
            ADD_VERSION,
            OPEN_DEF_ACTIVE,
            OPEN_DEF_VERSION,
            DROP_ACTIVE,
            DROP_VERSION
        }

        /// <summary>
        /// Runs InitializeObject without seeding the body or the version, so SQLBody and Version
        /// keep whatever the base constructor left.
        /// </summary>
        public StoredProcedure()
            : base()
        {
            InitializeObject();
        }//eof ctor

        /// <summary>
        /// Seeds a new procedure in this order: one result set, the OS390 options when the platform
        /// needs them, a default body from GetAdditionalDeclaration, and a default version from
        /// ComputeDefaultVersion, which passes this object to the provider.
        /// </summary>
        public StoredProcedure( Core vsConnInst )
            : base( vsConnInst )
        {
            numResultSets   = 1;

            InitializeObject();

            SQLBody         = GetAdditionalDeclaration();
            Version         = ComputeDefaultVersion();
        }//eof ctor

        /// <summary>
        /// Writes the message only when the switch has error tracing on. EnterTrace and ExitTrace
        /// below check the info level the same way and bracket the bodies of the xml methods.
        /// </summary>
        private static void TraceError( string message )
        {
            VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( TraceComponent ).TraceError, message );
        }

        private static void EnterTrace()
        {
            VSTrace.EnterIf( VSTrace.GetTraceSwitch( TraceComponent ).TraceInfo );
        }

        private static void ExitTrace()
        {
            VSTrace.ExitIf( VSTrace.GetTraceSwitch( TraceComponent ).TraceInfo );
        }

        /// <summary>
        /// Exposes DebugMode through the interface by casting the enum value to int.
        /// </summary>
        int IProcedure.IntDebugMode
        {
            get
            {
                return (int)DebugMode;
            }
        }

        /// <summary>
        /// Always loads in Edit mode. Privileges therefore get the NONE action flag, and the names
        /// are not changed for a copy.
        /// </summary>
        public override void SetXml( string aXml )
        {
            ApplyXml( aXml, DesignerOpenMode.Edit );
        }

        /// <summary>
        /// Reads the source of the routine from the server and trims it to its body.
        /// </summary>
        public string LoadSqlBody()
        {
            VSProc   procProvider = null;
            string   sourceText   = null;
            string   sqlBody      = null;
            int      start        = 0;
            // Parent must be a DataConn. Otherwise the as-cast gives null and the comparison below
            // throws NullReferenceException.
            DataConn dataConn     = Parent as DataConn;

            // The connection core is shared, and its DataConn can be a different one. When the
            // connection strings differ, the core connection is closed, rebound to this
            // procedure's DataConn and reopened before the source is read. Any failure while doing
            // this is ignored, and the read goes on over whatever connection remains.
            if (!dataConn.ConnString.Equals(dataConn.VsConnInst.DataConn.ConnString))
            {
                try
                {
                    dataConn.VsConnInst.DbConnectionInst.Close();
                    dataConn.VsConnInst.DataConn = dataConn;
                    dataConn.VsConnInst.DbConnectionInst.ConnectionString = dataConn.VsConnInst.DataConn.ConnString;
                    dataConn.VsConnInst.DbConnectionInst.Open();
                }
                catch
                {
                }
            }//eif

            procProvider = dataConn.VsConnInst.ProceduresFolderProvider;
            sourceText   = "";

            // Source is fetched one of three ways. With the feature and no ProcID, it is fetched
            // by schema and name and then trimmed. With no Version but a ProcID, it is fetched by
            // ProcID. Otherwise it is fetched by specific name and Version, where Version can be
            // null.
            if (supportsFeature && string.IsNullOrEmpty(ProcID))
            {
                sourceText = procProvider.GetRoutineSource(SchemaName, Name);
                // Keeps the text from the first ')' onward, which drops the header up to the end
                // of the parameter list while keeping the parenthesis itself. A ')' at index 0 is
                // not cut, because the test is start > 0.
                start      = sourceText.IndexOf(")");
                if (start > 0)
                {
                    sourceText = sourceText.Substring(start);
                }//eif

                // Quotes are stripped and the name is uppercased so the SPECIFIC clause can be
                // found. 9 is the length of "SPECIFIC ". Example: for name P1 found at index 20,
                // start becomes 20 + 9 + 2 = 31, which is just after "SPECIFIC P1".
                string procName = Name.Replace("\"", "").ToUpper();
                start           = sourceText.IndexOf("SPECIFIC " + procName);
                if (start > 0)
                {
                    start      = start + 9 + procName.Length;
                    sourceText = sourceText.Substring(start);
                }//eif

                // Replace removes every occurrence of END PROCEDURE, not only a trailing one.
                sourceText = sourceText.Replace("END PROCEDURE", "");
            }
            else if (Version == null && ProcID != null && ProcID.Length > 0)
            {
                sourceText = procProvider.GetRoutineSource(SchemaName, SpecificName, Name, ProcID);
            }
            else
            {
                sourceText = procProvider.GetRoutineSource(SchemaName, SpecificName, Name, Version);
            }//eif

            // Null or empty source returns null, not an empty string.
            if (sourceText == null || sourceText.Length == 0)
            {
                return sqlBody;
            }//eif

            // The provider may return the path of a file that holds the source instead of the text
            // itself. An existing path is read. A read failure is traced and leaves the result
            // null.
            if (File.Exists(sourceText))
            {
                try
                {
                    sqlBody = File.ReadAllText(sourceText);
                }
                catch (IOException ioe)
                {
                    TraceError("Error in SetXML for SP - Cannot read SQL Body ");
                    TraceError(ioe.Message);
                    VsaiDB2Trace.FncData(405, 1, "Error in SetXML for SP - Cannot read SQL Body ");
                    VsaiDB2Trace.FncData(405, 2, ioe.StackTrace);
                }//eof catch
            }
            else
            {
                sqlBody = sourceText;
            }//eif

            return sqlBody;
        }

        /// <summary>
        /// Sets the properties of the procedure from its xml and reads its body from the server.
        /// </summary>
        /// <param name="aXml">xml of the procedure</param>
        /// <param name="openMode">mode in which the designer is opened</param>
        public void ApplyXml( string aXml, DesignerOpenMode openMode )
        {
            // Everything runs inside one try. Any exception is traced and swallowed, which leaves
            // the properties set so far in place and skips the later steps, including Sp_Mode.
            try
            {
                EnterTrace();
                VsaiDB2Trace.FncEntry(404);

                // Null or blank xml leaves the object unchanged.
                if (aXml == null || aXml.Trim().Length == 0)
                {
                    return;
                }//eif

                // Direct cast: a Parent of another type throws InvalidCastException, and the catch
                // below absorbs it. A null Parent passes through to the checks that follow.
                DataConn dataConn = (DataConn)Parent;

                // supportsFeature has to be decided before the fields below are read, because it
                // chooses how SPECIFICSCHEMA is formatted and how the source is fetched. Without a
                // usable connection it keeps its earlier value.
                if (dataConn != null && dataConn.VsConnInst != null && dataConn.VsConnInst.ListOfFeatures != null)
                {
                    supportsFeature = dataConn.VsConnInst.ListOfFeatures.IsFeatureSupported(FeatureId68);
                }//eif

                // The body is cleared first, so an empty source read leaves SQLBody empty instead
                // of holding the previous procedure's text.
                SQLBody                = "";
                XmlDocument xmldocument = new XmlDocument();
                // With no resolver, LoadXml does not fetch the external DTDs or entities that the
                // xml refers to.
                xmldocument.XmlResolver = null;
                xmldocument.LoadXml(aXml);
                // Two layouts are accepted: a NewDataSet/SP record, or a document whose root
                // element is VERSION.
                XmlNode xmlNode        = xmldocument.SelectSingleNode("NewDataSet/SP");
                if (xmlNode == null)
                {
                    xmlNode            = xmldocument.SelectSingleNode("VERSION");
                }//eif

                //Common to All platform.
                Name                   = TextUtilities.GetNodeText(xmlNode, "PROCNAME");
                SchemaName             = SQLIdentifierFormatter.FormatModelIdentifier(TextUtilities.GetNodeText(xmlNode, "PROCSCHEMA"));
                // RESULT_SETS is read through GetNumberText and then parsed with Int32.Parse. Text
                // that Parse rejects throws, and the load ends in the catch.
                NumResultSets          = Int32.Parse(TextUtilities.GetNumberText(xmlNode, "RESULT_SETS"));
                Comment                = TextUtilities.GetNodeText(xmlNode, "REMARKS");
                SpecificName           = TextUtilities.GetNodeText(xmlNode, "SPECIFICNAME");

                // The SpecificSchema setter also runs FormatUserIdentifier on every value assigned
                // here. Without the feature, the model formatting is applied later, after the
                // names are formatted.
                if (supportsFeature)
                {
                    SpecificSchema     = SQLIdentifierFormatter.FormatModelIdentifier(TextUtilities.GetNodeText(xmlNode, "SPECIFICSCHEMA"));
                }
                else
                {
                    SpecificSchema     = TextUtilities.GetNodeText(xmlNode, "SPECIFICSCHEMA");
                }//eif

                Version                = TextUtilities.GetNodeText(xmlNode, "VERSION");
                ModuleName             = TextUtilities.GetNodeText(xmlNode, "MODULENAME");
                Dialect                = TextUtilities.GetNodeText(xmlNode, "DIALECT");
                Definer                = TextUtilities.GetNodeText(xmlNode, "DEFINER");
                RoutineModifier        = TextUtilities.GetNodeText(xmlNode, "ROUTINE_MODIFIER");

                // ROUTINE_MODIFIER arrives as a code. "0" becomes the NOT VARIANT text, "1"
                // becomes the VARIANT text, and any other value becomes an empty string. A null
                // value stays null.
                if (RoutineModifier != null)
                {
                    if (RoutineModifier.Equals("0"))
                    {
                        RoutineModifier = RoutineModifierNotVariant;
                    }
                    else if (RoutineModifier.Equals("1"))
                    {
                        RoutineModifier = RoutineModifierVariant;
                    }
                    else
                    {
                        RoutineModifier = "";
                    }//eif
                }//eif

                ListingFileName        = TextUtilities.GetNodeText(xmlNode, "LISTING_FILE_NAME");
                Referencing            = TextUtilities.GetNodeText(xmlNode, "REFERENCING");
                // FormatSignature reduces both values to name(type,...). Null text comes back as
                // "", which the ProcID.Length checks further down treat as no id.
                SignatureForIDS        = FormatSignature(TextUtilities.GetNodeText(xmlNode, "SIGNATURE"));
                ProcID                 = FormatSignature(TextUtilities.GetNodeText(xmlNode, "PROCID"));

                // Names are formatted only after every raw field has been read. The direct field
                // assignment after this stores the same value the setter already holds.
                Name                   = SQLIdentifierFormatter.FormatModelIdentifier(Name);
                SpecificName           = SQLIdentifierFormatter.FormatModelIdentifier(SpecificName);
                this.specificName      = SpecificName;

                if (!supportsFeature)
                {
                    SpecificSchema     = SQLIdentifierFormatter.FormatModelIdentifier(SpecificSchema);
                }//eif

                // Without a connection core the load stops here. The header fields are set, but
                // the parameters, body, privileges and mode are not.
                if (dataConn == null || dataConn.VsConnInst == null)
                {
                    TraceError("Cannot set procedure's xml, since dataConnection is null");
                    VsaiDB2Trace.FncData(404, 1, "Cannot set procedure's xml, since dataConnection is null");
                    return;
                }//eif

                // Parameters are keyed by Sequence in a SortedList, so ParamList iterates in
                // sequence order. When a Sequence repeats, the first parameter is kept and the
                // later ones are dropped.
                XmlNodeList listOfParam    = xmlNode.SelectNodes( "COLUMNS/COLUMN" );
                SortedList sortedColMap    = new SortedList();

                foreach (XmlNode param in listOfParam)
                {
                    RoutineParameter2 parmCore   = new RoutineParameter2( dataConn.VsConnInst );

                    parmCore.LoadFromXml( param );

                    List<string> listDataType    = dataConn.VsConnInst.GetSupportedDataTypes();

                    // A data type that the connection does not list is formatted as a model
                    // identifier. The three types named here are the exception: compared ignoring
                    // case, they keep their text unchanged.
                    if (!listDataType.Contains( parmCore.DataType )
                        && string.Compare( parmCore.DataType, VSDataType.SQL_TYPE_LONGVARCHAR, true ) != 0
                        && string.Compare( parmCore.DataType, VSDataType.SQL_TYPE_CHARACTER, true ) != 0
                        && string.Compare( parmCore.DataType, VSDataType.SQL_TYPE_LONGVARGRAPHIC, true ) != 0)
                    {
                        parmCore.DataType        = SQLIdentifierFormatter.FormatModelIdentifier( parmCore.DataType );
                    }//eif

                    if (!sortedColMap.ContainsKey( parmCore.Sequence ))
                    {
                        sortedColMap.Add( parmCore.Sequence, parmCore );
                    }//eif
                }//eof foreach

                // Replaces the whole parameter list; no earlier parameters are merged in.
                ParamList      = sortedColMap;

                // OS390 options are read only when InitializeObject created an options object.
                if (OS290SetupObject != null)
                {
                    LoadOs390Options(xmlNode);
                }//eif

                VSProc procProvider    = dataConn.VsConnInst.ProceduresFolderProvider;
                string sourceText      = "";
                string debugMode       = "";
                // An ORIGIN of "N", in any case, takes the first branch: the source is fetched by
                // specific name and Version, and the debug mode comes from DEBUG_MODE.
                string origin          = TextUtilities.GetNodeText(xmlNode, "ORIGIN");

                if (string.Compare(origin, "N", true) == 0)
                {
                    sourceText         = procProvider.GetRoutineSource(SchemaName, SpecificName, Name, Version);
                    debugMode          = TextUtilities.GetNodeText(xmlNode, "DEBUG_MODE");
                    DebugMode          = ParseDebugMode(debugMode);
                }
                else
                {
                    // With the feature, the fetched source includes the full header, so it is cut
                    // down step by step. The cuts go past the parameter list, past any
                    // REFERENCING, VARIANT and LISTING clauses and the SPECIFIC name, and stop
                    // before END PROCEDURE.
                    if (supportsFeature)
                    {
                        // A ProcID selects the routine directly, with Name passed in both name
                        // positions. Otherwise the signature that BuildSignature makes from
                        // ParamList identifies the routine.
                        if (ProcID != null && ProcID.Length > 0)
                        {
                            sourceText = procProvider.GetRoutineSource(SchemaName, Name, Name, ProcID);
                        }
                        else
                        {
                            sourceText = procProvider.GetRoutineSource(SchemaName, BuildSignature(ParamList, Name));
                        }//eif

                        // Drops the header through the first ')', then drops a ';' that directly
                        // follows it.
                        int posOfIndex = sourceText.IndexOf(")");
                        if (posOfIndex > 0)
                        {
                            sourceText = sourceText.Substring(posOfIndex + 1).Trim();
                            if (sourceText.Trim().IndexOf(";") == 0)
                            {
                                sourceText = sourceText.Substring(1).Trim();
                            }//eif
                        }//eif

                        // Example: from "REFERENCING OLD AS o FOR t1 BEGIN", forPos is 20, so the
                        // first slice is "REFERENCING OLD AS o FOR " and the remainder is "t1
                        // BEGIN". The next space is at 2, which adds "t1", so Referencing becomes
                        // "REFERENCING OLD AS o FOR t1" and "BEGIN" is left. Text before
                        // REFERENCING is discarded. Positions are found in an uppercased copy and
                        // applied to the original.
                        posOfIndex = sourceText.Trim().ToUpper().IndexOf("REFERENCING OLD AS");
                        if (posOfIndex > -1)
                        {
                            sourceText          = sourceText.Substring(posOfIndex).Trim();
                            int forPos          = sourceText.Trim().ToUpper().IndexOf(" FOR ");
                            string referencingText = sourceText.Substring(0, forPos + 5);
                            sourceText          = sourceText.Substring(forPos + 4).Trim();
                            forPos              = sourceText.Trim().ToUpper().IndexOf(" ");
                            referencingText    += sourceText.Substring(0, forPos).Trim();
                            sourceText          = sourceText.Substring(forPos).Trim();
                            Referencing         = referencingText;
                        }//eif

                        // The VARIANT clauses are only removed, along with everything before and
                        // just after them. RoutineModifier has already been set from the xml.
                        posOfIndex = sourceText.Trim().ToUpper().IndexOf("WITH (VARIANT)");
                        if (posOfIndex > -1)
                        {
                            sourceText = sourceText.Substring(posOfIndex + 15).Trim();
                        }//eif

                        posOfIndex = sourceText.Trim().ToUpper().IndexOf("WITH (NOT VARIANT)");
                        if (posOfIndex > -1)
                        {
                            sourceText = sourceText.Substring(posOfIndex + 19).Trim();
                        }//eif

                        // The LISTING clause text goes into ListingFileName, and the clause is cut
                        // off together with everything after it. Example: if what follows the
                        // clause is "'a.lst'", IndexOf gives 0 and LastIndexOf gives 6, so
                        // Substring(1, 5) yields a.lst.
                        posOfIndex = sourceText.Trim().ToUpper().IndexOf("WITH LISTING IN");
                        if (posOfIndex > -1)
                        {
                            string listing  = sourceText.Substring(posOfIndex + 15).Trim();
                            ListingFileName = listing.Substring(listing.IndexOf("'") + 1, listing.LastIndexOf("'") - 1).Trim();
                            sourceText      = sourceText.Substring(0, posOfIndex).Trim();
                        }//eif

                        // The SPECIFIC clause is searched in five spellings: the bare uppercased
                        // name, the uppercased unquoted schema.name, schema.name as stored, the
                        // schema with an unquoted name, and an unquoted schema with the name. Each
                        // match past index 0 cuts the source just after it, 9 being the length of
                        // "SPECIFIC ".
                        string procName    = Name.Replace("\"", "").ToUpper();
                        string procSchema  = SchemaName.Replace("\"", "").ToUpper();

                        posOfIndex = sourceText.IndexOf("SPECIFIC " + procName);
                        if (posOfIndex > 0)
                        {
                            posOfIndex = posOfIndex + 9 + procName.Length;
                            sourceText = sourceText.Substring(posOfIndex);
                        }//eif

                        string specfSchemaAndName = procSchema + "." + procName;
                        posOfIndex = sourceText.ToUpper().IndexOf("SPECIFIC " + specfSchemaAndName);
                        if (posOfIndex > 0)
                        {
                            posOfIndex = posOfIndex + 9 + specfSchemaAndName.Length;
                            sourceText = sourceText.Substring(posOfIndex);
                        }//eif

                        specfSchemaAndName = SchemaName + "." + Name;
                        posOfIndex = sourceText.IndexOf("SPECIFIC " + specfSchemaAndName);
                        if (posOfIndex > 0)
                        {
                            posOfIndex = posOfIndex + 9 + specfSchemaAndName.Length;
                            sourceText = sourceText.Substring(posOfIndex);
                        }//eif

                        specfSchemaAndName = SchemaName + "." + Name.Replace("\"", "");
                        posOfIndex = sourceText.ToUpper().IndexOf("SPECIFIC " + specfSchemaAndName.ToUpper());
                        if (posOfIndex > 0)
                        {
                            posOfIndex = posOfIndex + 9 + specfSchemaAndName.Length;
                            sourceText = sourceText.Substring(posOfIndex);
                        }//eif

                        specfSchemaAndName = SchemaName.Replace("\"", "") + "." + Name;
                        posOfIndex = sourceText.ToUpper().IndexOf("SPECIFIC " + specfSchemaAndName.ToUpper());
                        if (posOfIndex > 0)
                        {
                            posOfIndex = posOfIndex + 9 + specfSchemaAndName.Length;
                            sourceText = sourceText.Substring(posOfIndex);
                        }//eif

                        // Keeps only the text before the first END PROCEDURE.
                        if (sourceText.Trim().IndexOf("END PROCEDURE") > -1)
                        {
                            int endPos = sourceText.IndexOf("END PROCEDURE");
                            sourceText = sourceText.Substring(0, endPos).Trim();
                        }//eif
                    }
                    else
                    {
                        // Without the feature, a module name qualifies the schema as
                        // schema.module, with quotes in the schema turned into spaces and trimmed
                        // from the ends. The source is then fetched by specific name and name.
                        string moduleSchema;

                        if (ModuleName != null && ModuleName.Trim().Length > 0)
                        {
                            moduleSchema = SchemaName.Replace("\"", " ").Trim() + "." + ModuleName;
                        }
                        else
                        {
                            moduleSchema = SchemaName;
                        }//eif

                        sourceText = procProvider.GetRoutineSource(moduleSchema, SpecificName, Name);
                    }//eif

                    // In this branch, an ORIGIN node present with any value other than N makes the
                    // debug mode come from DEBUG_MODE_EXT. A missing ORIGIN falls back to
                    // DEBUG_MODE.
                    if (origin != null)
                    {
                        debugMode = TextUtilities.GetNodeText(xmlNode, "DEBUG_MODE_EXT");
                    }
                    else
                    {
                        debugMode = TextUtilities.GetNodeText(xmlNode, "DEBUG_MODE");
                    }//eif

                    DebugMode = ParseDebugMode(debugMode);
                }//eif

                // The source may be a file path. When ReadAllText cannot treat the text as a
                // readable file it throws, and the catch keeps the text itself as the body.
                if (sourceText != null && sourceText.Length != 0)
                {
                    string sqlBody = null;

                    try
                    {
                        sqlBody = File.ReadAllText(sourceText);
                    }
                    catch
                    {
                        sqlBody = sourceText;
                    }//eof catch

                    SQLBody = sqlBody;
                }//eif

                // Privileges are read only from the NewDataSet layout; a VERSION document has
                // nothing at this absolute path.
                XmlNode privilegeNode = xmldocument.SelectSingleNode("NewDataSet/SP/PRIVILEGEROUTINES");

                if (privilegeNode != null)
                {
                    OpenDesigner(privilegeNode.OuterXml, openMode);
                }//eif

                // A CreateLike load is renamed through RenameForCopy only after everything else
                // has been loaded.
                if (openMode == DesignerOpenMode.CreateLike)
                {
                    RenameForCopy();
                }//eif

                // Recorded last, so the mode stays unchanged whenever an earlier step throws.
                Sp_Mode = openMode;
            }
            catch ( Exception ex )
            {
                TraceError("Error in SetXML for SP ");
                TraceError(ex.Message);

                VsaiDB2Trace.FncData(404, 4, "Error in SetXML for SP ");
                VsaiDB2Trace.FncData(404, 5, ex.Message);
            }

            ExitTrace();
        } //eof ApplyXml()

        /// <summary>
        /// Sets the OS390 options of the procedure from the given xml node.
        /// </summary>
        private void LoadOs390Options( XmlNode optionsNode )
        {
            // Each option below is overwritten only when its node is present. A missing node
            // leaves the value that InitializeObject set.
            if (OS290SetupObject == null)
            {
                return;
            }//eif

            string collId = TextUtilities.GetNodeText(optionsNode, "COLLID");
            // COLLID is applied only when the options object already holds a non-null collection
            // id. In that case a missing node clears the id to an empty string.
            if (OS290SetupObject.OS390ColID != null)
            {
                if (collId != null)
                {
                    OS290SetupObject.OS390ColID = collId;
                }
                else
                {
                    OS290SetupObject.OS390ColID = "";
                }//eif
            }//eif

            // Uses the same ORIGIN code as ApplyXml: "N" in any case means native, and any other
            // value that is present means external.
            string origin = TextUtilities.GetNodeText(optionsNode, "ORIGIN");
            if (origin != null)
            {
                if (string.Compare(origin, "N", true) == 0)
                {
                    OS290SetupObject.ProcedureType = Os390Options.nativeLabel;
                }
                else
                {
                    OS290SetupObject.ProcedureType = Os390Options.externalLabel;
                }//eif
            }//eif

            string asuTime = TextUtilities.GetNodeText(optionsNode, "ASUTIME");
            if (asuTime != null)
            {
                // Convert.ToInt32 throws on non-numeric text. The remaining options are then not
                // read, and the exception reaches ApplyXml's catch.
                OS290SetupObject.AsuTimeLimit = Convert.ToInt32(asuTime);
            }//eif

            string wlmEnvironment = TextUtilities.GetNodeText(optionsNode, "WLM_ENVIRONMENT");
            if (wlmEnvironment != null)
            {
                OS290SetupObject.OS390WLMEnv = wlmEnvironment;
            }//eif

            string dataAccess = TextUtilities.GetNodeText(optionsNode, "SQLDATAACCESS");
            if (dataAccess != null)
            {
                // These codes are case-sensitive, unlike the flags below: M, R or C. Any other
                // letter leaves the setting unchanged.
                if (dataAccess.Equals("M"))
                {
                    OS290SetupObject.SQLDataAccess = Os390Options.modifiesSqlLabel;
                }
                else if (dataAccess.Equals("R"))
                {
                    OS290SetupObject.SQLDataAccess = Os390Options.readsSqlLabel;
                }
                else if (dataAccess.Equals("C"))
                {
                    OS290SetupObject.SQLDataAccess = Os390Options.containsSqlLabel;
                }//eif
            }//eif

            string active = TextUtilities.GetNodeText(optionsNode, "ACTIVE");
            if (active != null)
            {
                // Y in any case sets true; any other value that is present sets false.
                OS290SetupObject.IsActive = string.Compare(active, "Y", true) == 0;
            }//eif

            string security = TextUtilities.GetNodeText(optionsNode, "EXTERNAL_SECURITY");
            if (security != null)
            {
                // D, U and C select the security setting, ignoring case. Any other value leaves it
                // unchanged.
                if (string.Compare(security, "D", true) == 0)
                {
                    OS290SetupObject.OS390ExternalUtility = Os390Options.externalSecurityDb2;
                }
                else if (string.Compare(security, "U", true) == 0)
                {
                    OS290SetupObject.OS390ExternalUtility = Os390Options.externalSecurityUser;
                }
                else if (string.Compare(security, "C", true) == 0)
                {
                    OS290SetupObject.OS390ExternalUtility = Os390Options.externalSecurityDefiner;
                }//eif
            }//eif

            string stayResident = TextUtilities.GetNodeText(optionsNode, "STAYRESIDENT");
            if (stayResident != null)
            {
                OS290SetupObject.OS390StayResident = string.Compare(stayResident, "Y", true) == 0;
            }//eif

            string runOptions = TextUtilities.GetNodeText(optionsNode, "RUNOPTS");
            if (runOptions != null)
            {
                OS290SetupObject.OS390RunTimeOptions = runOptions;
            }//eif

            string implementation = TextUtilities.GetNodeText(optionsNode, "IMPLEMENTATION");
            if (implementation != null)
            {
                OS290SetupObject.OS390ExternalName = implementation;
            }//eif

            string bindOptions = TextUtilities.GetNodeText(optionsNode, "BIND_OPTS");
            if (bindOptions != null)
            {
                OS290SetupObject.OS390BindOptions = bindOptions;
            }//eif

            string buildOwner = TextUtilities.GetNodeText(optionsNode, "BUILDOWNER");
            if (buildOwner != null)
            {
                // The build owner is the only option that gets trimmed.
                OS290SetupObject.OS390BuildOwner = buildOwner.Trim();
            }//eif

            string buildName = TextUtilities.GetNodeText(optionsNode, "BUILDNAME");
            if (buildName != null)
            {
                OS290SetupObject.OS390BuildUtility = buildName;
            }//eif

            string compileOptions = TextUtilities.GetNodeText(optionsNode, "COMPILE_OPTS");
            if (compileOptions != null)
            {
                OS290SetupObject.OS390CompileOptions = compileOptions;
            }//eif

            string linkOptions = TextUtilities.GetNodeText(optionsNode, "LINK_OPTS");
            if (linkOptions != null)
            {
                OS290SetupObject.OS390LinkOptions = linkOptions;
            }//eif

            string preCompileOptions = TextUtilities.GetNodeText(optionsNode, "PRECOMPILE_OPTS");
            if (preCompileOptions != null)
            {
                OS290SetupObject.OS390PreCompileOptions = preCompileOptions;
            }//eif

            string preLinkOptions = TextUtilities.GetNodeText(optionsNode, "PRELINK_OPTS");
            if (preLinkOptions != null)
            {
                OS290SetupObject.OS390PreLinkOptions = preLinkOptions;
            }//eif
        }//eof LoadOs390Options

        /// <summary>
        /// Maps debug-mode text to DebugModeOptions. After trimming, the matches are
        /// case-sensitive: ALLOW, DISALLOW, and N for DISABLE. Any other text is read as an
        /// integer, where 1 means ALLOW and any other number DISALLOW. Non-numeric text such as
        /// "allow" makes Convert.ToInt32 throw and falls back to DISALLOW, and so do null and empty
        /// text.
        /// </summary>
        public DebugModeOptions ParseDebugMode( string strDbgOption )
        {
            DebugModeOptions debugMode;

            if (strDbgOption == null || strDbgOption.Length == 0)
            {
                return DebugModeOptions.DISALLOW;
            }//eif

            try
            {
                strDbgOption = strDbgOption.Trim();

                if (string.Compare(strDbgOption, "ALLOW", false) == 0)
                {
                    debugMode = DebugModeOptions.ALLOW;
                }
                else if (string.Compare(strDbgOption, "DISALLOW", false) == 0)
                {
                    debugMode = DebugModeOptions.DISALLOW;
                }
                else if (string.Compare(strDbgOption, "N", false) == 0)
                {
                    debugMode = DebugModeOptions.DISABLE;
                }
                else if (Convert.ToInt32(strDbgOption) == 1)
                {
                    debugMode = DebugModeOptions.ALLOW;
                }
                else
                {
                    debugMode = DebugModeOptions.DISALLOW;
                }//eif
            }
            catch
            {
                debugMode = DebugModeOptions.DISALLOW;
            }

            return debugMode;
        }//eof ParseDebugMode

        /// <summary>
        /// Strips quotes, appends the next copy suffix to both names and formats them again.
        /// Example: with nameSuffixCounter at 1, MYPROC becomes MYPROC1 and the counter moves on to
        /// 2. The counter is static, so the suffixes keep growing across every procedure that is
        /// copied.
        /// </summary>
        public void RenameForCopy()
        {
            int newNameCounter  = nameSuffixCounter++;
            Name                = Name.Replace("\"", "") + newNameCounter;
            SpecificName        = SpecificName.Replace("\"", "") + newNameCounter;
            Name                = SQLIdentifierFormatter.FormatModelIdentifier(Name);
            SpecificName        = SQLIdentifierFormatter.FormatModelIdentifier(SpecificName);

            // An existing external name is reset to an empty string; a null one stays null.
            if (OS290SetupObject == null || OS290SetupObject.OS390ExternalName == null)
            {
                return;
            }//eif

            OS290SetupObject.OS390ExternalName = "";
        }//eof RenameForCopy()

        /// <summary>
        /// Sets the routine privileges from their xml.
        /// </summary>
        public override void OpenDesigner( string privilegesXml, DesignerOpenMode openMode )
        {
            try
            {
                if (privilegesXml == null || privilegesXml.Trim().Length == 0)
                {
                    return;
                }//eif

                // The list is cleared only for non-blank xml, so blank input keeps the current
                // privileges. Otherwise the list is rebuilt from scratch.
                if (ListOfPrivileges != null && ListOfPrivileges.Count != 0)
                {
                    ListOfPrivileges.Clear();
                }//eif

                XmlDocument xmlDoc          = new XmlDocument();
                xmlDoc.XmlResolver          = null;
                xmlDoc.LoadXml(privilegesXml);
                XmlNodeList privilegeNodes  = xmlDoc.SelectNodes("PRIVILEGEROUTINES/PRIVILEGEROUTINE");
                IEnumerator privilegeEnum   = privilegeNodes.GetEnumerator();

                while (privilegeEnum.MoveNext())
                {
                    XmlNode privilegeNode   = privilegeEnum.Current as XmlNode;
                    if (privilegeNode == null)
                    {
                        continue;
                    }//eif

                    Privilege privilege     = new Privilege();
                    SortedList privileges   = new SortedList();
                    string granteeType      = "";
                    XmlNode node            = privilegeNode.SelectSingleNode("GRANTEE");

                    if (node != null)
                    {
                        // PUBLIC is kept verbatim. Any other grantee is formatted as a model
                        // identifier, the same formatting the definer comparison below applies.
                        string grantee      = node.InnerXml;
                        if (grantee.Trim().Equals("PUBLIC"))
                        {
                            privilege.AuthName = grantee;
                        }
                        else
                        {
                            privilege.AuthName = SQLIdentifierFormatter.FormatModelIdentifier(grantee);
                        }//eif
                    }//eif

                    node = privilegeNode.SelectSingleNode("EXECUTE");
                    if (node != null)
                    {
                        // Execute values are decoded one of two ways. With the feature,
                        // AddExecutePrivilege looks at letters: a lowercase e, checked first,
                        // means yes, an uppercase E means grant, and anything else means no.
                        // Without it, GetPrivilegeText maps Y to yes, N to no and anything else to
                        // grant.
                        if (supportsFeature)
                        {
                            AddExecutePrivilege(node.InnerXml, ref privileges);
                        }
                        else
                        {
                            privileges.Add("Execute", GetPrivilegeText(node.InnerXml));
                        }//eif
                    }//eif

                    privilege.Privileges    = privileges;

                    node = privilegeNode.SelectSingleNode("GRANTEETYPE");
                    if (node != null)
                    {
                        granteeType         = node.InnerXml;
                    }//eif

                    // A missing or empty GRANTEETYPE counts as a user, the same as U.
                    string type             = granteeType.Trim().ToUpper();
                    privilege.IsUser        = type.Equals("U") || type.Equals("");
                    privilege.IsDeleted     = false;

                    // Only Edit mode marks loaded entries with the NONE action; other modes leave
                    // the default flag of the new Privilege.
                    if (openMode == DesignerOpenMode.Edit)
                    {
                        privilege.ActionFlag = ServerObject.ACTION_FLAG.NONE.ToString();
                    }//eif

                    // User entries whose name equals SchemaName, by a case-sensitive Equals, are
                    // not listed, and neither is the entry matching the formatted Definer.
                    if (privilege.IsUser && privilege.AuthName.Equals(SchemaName))
                    {
                        continue;
                    }//eif

                    bool addPrivilege       = true;
                    if (Definer != null && SQLIdentifierFormatter.FormatModelIdentifier(Definer.Trim()).Equals(privilege.AuthName.Trim()))
                    {
                        addPrivilege        = false;
                    }//eif

                    if (addPrivilege)
                    {
                        ListOfPrivileges.Add(privilege);
                    }//eif
                }//eof while
            }
            catch (Exception exc)
            {
                // A failure stops the loop, and the entries added before it stay in the list.
                TraceError("Error in setting xml for Privileges");
                TraceError(exc.Message);
                VsaiDB2Trace.FncData(403, 1, "Error in setting xml for Privileges");
                VsaiDB2Trace.FncData(403, 2, exc.StackTrace);
            }
        }//eof OpenDesigner

        /// <summary>
        /// Null returns null. Y and N, in any case, map to the yes and no texts. Any other value,
        /// empty text included, maps to the grant text.
        /// </summary>
        private string GetPrivilegeText( string privilegeValue )
        {
            if (privilegeValue == null)
            {
                return null;
            }//eif

            if (privilegeValue.Trim().ToUpper().Equals("Y"))
            {
                return CNLS.loadString("PRIVILEGE_YES");
            }//eif

            if (privilegeValue.Trim().ToUpper().Equals("N"))
            {
                return CNLS.loadString("PRIVILEGE_NO");
            }//eif

            return CNLS.loadString("PRIVILEGE_GRANT");
        }

        /// <summary>
        /// Adds exactly one Execute key. SortedList.Add would throw on a second one, but
        /// OpenDesigner passes a fresh list for each privilege. A null value leaves the list empty.
        /// </summary>
        private void AddExecutePrivilege( string privilegeValue, ref SortedList privileges )
        {
            if (privilegeValue == null)
            {
                return;
            }//eif

            if (privilegeValue.Contains("e"))
            {
                privileges.Add("Execute", CNLS.loadString("PRIVILEGE_YES"));
            }
            else if (privilegeValue.Contains("E"))
            {
                privileges.Add("Execute", CNLS.loadString("PRIVILEGE_GRANT"));
            }
            else
            {
                privileges.Add("Execute", CNLS.loadString("PRIVILEGE_NO"));
            }//eif
        }

        /// <summary>
        /// Returns null when there is no connection core or feature list. Otherwise it returns the
        /// provider's privilege list as it is.
        /// </summary>
        public override ArrayList GetRoleList()
        {
            DataConn dataConn = (DataConn)Parent;

            if (dataConn == null || dataConn.VsConnInst == null || dataConn.VsConnInst.ListOfFeatures == null)
            {
                return null;
            }//eif

            return dataConn.VsConnInst.PrivilegeRoutineObjectProvider.GetPrivileges();
        }

        /// <summary>
        /// Builds the default body of a new procedure: a P1 block that declares a cursor WITH
        /// RETURN over a catalog query and opens it, which leaves one result set. Connections with
        /// the feature get GetBodyHeader instead, which has no cursor.
        /// </summary>
        public override string GetAdditionalDeclaration()
        {
            string   query    = null;
            DataConn dataConn = Parent as DataConn;

            if (dataConn == null)
            {
                query = GetCatalogQuery();
            }
            else
            {
                // Whenever a DataConn parent exists, this path needs its VsConnInst and
                // ListOfFeatures to be set.
                if (dataConn.VsConnInst.ListOfFeatures.IsFeatureSupported(FeatureId68))
                {
                    return GetBodyHeader();
                }//eif

                if (dataConn.DbPlatformName == null || dataConn.DbPlatformName.Trim().Length == 0)
                {
                    query = GetCatalogQuery();
                }
                else
                {
                    // The platform defaults to LUW unless the connection's platform name
                    // matches OS390 or AS400 by enum name.
                    DbPlatformName platform = DbPlatformName.LUW;

                    if (dataConn.DbPlatformName.Trim().Equals(DbPlatformName.OS390.ToString()))
                    {
                        platform = DbPlatformName.OS390;
                    }
                    else if (dataConn.DbPlatformName.Trim().Equals(DbPlatformName.AS400.ToString()))
                    {
                        platform = DbPlatformName.AS400;
                    }//eif

                    // Uses the platform's default statement when ObjectNameBuilder has one for
                    // procedures, and the catalog query otherwise.
                    if (!ObjectNameBuilder.TryGetDefaultStatement(platform, ObjectType.Procedure, out query))
                    {
                        query = GetCatalogQuery();
                    }//eif
                }//eif
            }//eif

            // The query is inserted after the cursor declaration and a tab, and is followed by
            // ';', the OPEN statement and END P1. Lines end in CRLF.
            return "P1: BEGIN\r\n"
                 + "------------------------------------------------------------------------\r\n"
                 + "-- SQL Stored Procedure \r\n"
                 + "------------------------------------------------------------------------\r\n"
                 + "-- Declare cursors\r\n"
                 + "DECLARE DB2_SP_SQL1 CURSOR WITH RETURN FOR \r\n\t"
                 + query
                 + ";\r\n-- Cursor left open for client application.\r\n\tOPEN DB2_SP_SQL1;\r\nEND P1";
        }

        /// <summary>
        /// OS390Platform is checked before AS400Platform, so if both are true the first query wins.
        /// Otherwise the LUW catalog query is returned.
        /// </summary>
        private string GetCatalogQuery()
        {
            if (OS390Platform)
            {
                return "Select NAME, SCHEMA from SYSIBM.SYSROUTINES";
            }//eif

            if (AS400Platform)
            {
                return "Select PROCNAME, PROCSCHEMA from SYSCAT.PROCEDURES";
            }//eif

            return "Select ROUTINENAME, ROUTINESCHEMA from SYSIBM.SYSROUTINES";
        }

        /// <summary>
        /// Sample statements that GetBodyHeader appends after its comment lines.
        /// </summary>
        private string GetTestProcedureDDL()
        {
            return "DEFINE x int;\r\nselect tabid into x from systables where tabname = 'systables';\r\n";
        }//eof GetTestProcedureDDL()

        /// <summary>
        /// Returns commented placeholders followed by the sample statements from
        /// GetTestProcedureDDL. GetAdditionalDeclaration returns this as the body for connections
        /// with the feature.
        /// </summary>
        public string GetBodyHeader()
        {
            return "------------------------------------------------------------------------\r\n"
                 + "-- SQL Stored Procedure \r\n"
                 + "------------------------------------------------------------------------\r\n"
                 + "-- ON EXCEPTION <Statement> \r\n"
                 + "-- EXECUTE FUNCTION <Statement> \r\n"
                 + "-- EXECUTE PROCEDURE <Statement> \r\n\t"
                 + GetTestProcedureDDL()
                 + "\r\n";
        }//eof GetBodyHeader()

        /// <summary>
        /// Removes the parameter names from the signature, keeping only their types.
        /// </summary>
        public string FormatSignature( string signature )
        {
            string retVal = "";

            // Null returns an empty string, and ApplyXml stores that in SignatureForIDS and
            // ProcID.
            if (signature == null)
            {
                return retVal;
            }//eif

            // Text without '(' is returned unchanged.
            int posOpenParen = signature.IndexOf( "(" );
            if (posOpenParen == -1)
            {
                return signature;
            }//eif

            string strTemp      = signature.Substring( 0, posOpenParen + 1 );
            retVal              = retVal + strTemp;
            signature           = signature.Substring( strTemp.Length );

            char[] aDel         = new char[ 1 ];
            aDel[ 0 ]           = ',';

            // Each comma-separated piece loses everything up to its first space. Example: "proc1(x
            // integer,y varchar(10))" becomes "proc1(integer,varchar(10))". A comma inside a type
            // such as decimal(5,2) also splits the text, and a piece with no space is kept whole,
            // so that type comes back unchanged.
            string[] aParam     = signature.Split( aDel );

            for (int i = 0; i < aParam.Length; i++)
            {
                int pos = aParam[i].IndexOf(" ");
                if (pos > -1)
                {
                    aParam[i] = aParam[i].Substring(pos + 1);
                }//eif

                retVal = retVal + aParam[i] + ",";
            }//eof for

            // Removes the comma that the loop adds after the last piece. retVal is never empty at
            // this point, because the prefix up to '(' was copied first.
            retVal = retVal.Remove(retVal.Length - 1);
            return retVal;
        }//eof FormatSignature()

        public Os390Options OS290SetupObject
        {
            get
            {
                return os390SetupObject;
            }
            set
            {
                os390SetupObject = value;
            }
        }

        /// <summary>
        /// Creates OS390 options only on the OS390 platform. They come from the OS390OPTIONS node
        /// of the connection's xml when it has one, and otherwise from the resolver, looked up by
        /// the connection's DBCONNNAME. Each new options object gets its procedure type from
        /// SetProcedureType before any source node is applied.
        /// </summary>
        private void InitializeObject()
        {
            if (!OS390Platform)
            {
                return;
            }//eif

            // On this platform Parent must be a DataConn with a core; the as-cast gives null
            // otherwise.
            DataConn dataConn   = Parent as DataConn;
            string connXml      = dataConn.VsConnInst.GetXml();

            if (connXml == null)
            {
                return;
            }//eif

            XmlDocument xmlDoc  = new XmlDocument();
            xmlDoc.XmlResolver  = null;
            xmlDoc.LoadXml( connXml );
            XmlNode connNode    = xmlDoc.SelectSingleNode( "DATACONNECTION" );

            if (connNode == null)
            {
                return;
            }//eif

            XmlNode optionsNode = connNode.SelectSingleNode( "OS390OPTIONS" );
            // The options object exists from here on even when no options source is found, so
            // later code sees its defaults.
            os390SetupObject    = new Os390Options();
            SetProcedureType();

            if (optionsNode != null)
            {
                os390SetupObject.SetSourceNode( optionsNode );
                return;
            }//eif

            // Any failure in the resolver path is swallowed, which keeps the default object
            // created above.
            try
            {
                string dbConnName               = TextUtilities.GetVariable( connNode, ".", "DBCONNNAME" );
                ConnectionResolver resolver     = ConnectionResolver.GetResolver( null );
                string options                  = resolver.GetOs390Options( dbConnName );

                if (options == null)
                {
                    return;
                }//eif

                XmlDocument dom                 = new XmlDocument();
                dom.XmlResolver                 = null;
                dom.LoadXml( options );

                XmlNode node                    = dom.SelectSingleNode( "/OS390OPTIONS" );
                // The resolver path replaces the object created above with a new one.
                os390SetupObject                = new Os390Options();
                SetProcedureType();

                if (node != null)
                {
                    os390SetupObject.SetSourceNode( node );
                }//eif
            }//eof try
            catch ( Exception )
            {
                return;
            }
        }//eof InitializeObject

        /// <summary>
        /// Routine Identification, If UDB doesnt alllow update on ID column, we need to set the values
        /// </summary>
        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string SpecificName
        {
            // Blank or whitespace values are stored as null, so a present specific name is never
            // blank.
            set
            {
                if( value != null && value.Trim().Length != 0 )
                    specificName = value;
                else
                    specificName = null;
            }
            get
            {
                return specificName;
            }
        }//eof

        [System.Xml.Serialization.XmlElement(DataType ="string")]
        public string SpecificSchema
        {
            get
            {
                return specificSchema;
            }//eof

            set
            {
                // Every assignment goes through FormatUserIdentifier, including values that
                // ApplyXml has already formatted.
                specificSchema     = SQLIdentifierFormatter.FormatUserIdentifier( value );
            }//eof
        }

        public DesignerOpenMode Sp_Mode
        {
            get
            {
                return spMode;
            }//eof

            set
            {
                spMode = value;
            }//eof
        }

        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string RoutineModifier
        {
            get
            {
                return routineModifier;
            }//eof

            set
            {
                routineModifier = value;
            }//eof
        }//eof RoutineModifier

        [System.Xml.Serialization.XmlElement(DataType = "string")]
        public string ModuleName
        {
            get
            {
                return moduleName;
            }//eof

            set
            {
                moduleName = value;
            }//eof
        }

        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string Dialect
        {
            get
            {
                return dialect;
            }//eof

            set
            {
                dialect = value;
            }//eof
        }

        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string Definer
        {
            get
            {
                return definer;
            }//eof

            set
            {
                definer = value;
            }//eof
        }

        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string ListingFileName
        {
            get
            {
                return listingFileName;
            }//eof

            set
            {
                listingFileName = value;
            }//eof
        }

        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string Referencing
        {
            get
            {
                return referencing;
            }//eof

            set
            {
                referencing = value;
            }//eof
        }

        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string ProcID
        {
            get
            {
                return procId;
            }//eof

            set
            {
                procId = value;
            }//eof
        }

        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string SignatureForIDS
        {
            get
            {
                return signatureForIds;
            }//eof

            set
            {
                signatureForIds = value;
            }//eof
        }

        [System.Xml.Serialization.XmlElement(DataType="string")]
        public string Version
        {
            get
            {
                return version;
            }//eof

            set
            {
                // Blank versions become null. LoadSqlBody takes the ProcID lookup only when
                // Version is null.
                if (value != null && value.Trim().Length != 0)
                    version = value;
                else
                    version = null;
            }//eof
        }//eof

        [System.Xml.Serialization.XmlElement(DataType="int")]
        public virtual int NumResultSets
        {
            get
            {
                return numResultSets;
            }//eof

            set
            {
                numResultSets = value;
            }//eof
        }//eof

        /// <summary>
        /// Steps the shared name counter back by one, which undoes one NextSpecificName call.
        /// </summary>
        public virtual void DecrementCounter()
        {
            nameSuffix          = nameSuffix - 1;
        }

        /// <summary>
        /// Increments the shared counter before using it and uppercases the result. Example: with
        /// nameSuffix at 0, the first call returns DefaultSpName plus 1, or DefaultAs400SpecName
        /// plus 1 on that platform.
        /// </summary>
        public virtual string NextSpecificName()
        {
            string retVal   = "";
            string prefix   = DefaultSpName;

            nameSuffix      = nameSuffix + 1;

            if( AS400Platform )
            {
                prefix  = DefaultAs400SpecName;
            }//eif

            retVal          = prefix + nameSuffix;

            return retVal.ToUpper();
        }

        /// <summary>
        /// With versionCounter starting at 1, the first call returns the prefix plus 2, uppercased.
        /// The counter is shared by all instances.
        /// </summary>
        public virtual string NextVersionName()
        {
            versionCounter       = versionCounter + 1;
            string retVal        = DefaultVersionPrefix + versionCounter;

            return retVal.ToUpper();
        }

        /// <summary>
        /// With a connection, the provider chooses the default version for this procedure. Without
        /// one, the result is the prefix plus 1, uppercased.
        /// </summary>
        public virtual string ComputeDefaultVersion()
        {
            DataConn dataConn   = (DataConn)Parent;

            if (dataConn != null)
            {
                VSProc procedureHandler = dataConn.VsConnInst.ProceduresFolderProvider;
                return procedureHandler.GetDefaultVersion(this);
            }//eif

            string retVal   = DefaultVersionPrefix + "1";

            return retVal.ToUpper();
        }//eof ComputeDefaultVersion()

        /// <summary>
        /// Create, Alter and Drop pass this object and the script to the procedures provider and
        /// return its result. Parent must be a DataConn; Alter also casts the original to
        /// IProcedure.
        /// </summary>
        public override int Create( string script )
        {
            return ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.ExecuteCreateObject(this, script);
        }//eof CreateObject()

        public override int Alter( IServerCore original, string script )
        {
            return ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.ExecuteAlterObject( this, (IProcedure)original, script );
        }//eof AlterObject()

        public override int Drop( string script )
        {
            return ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.ExecuteDropObject( this, script );
        }//eof DropObject()

        /// <summary>
        /// The UI property accessors all go through the same provider. The Create and Initialize
        /// variants rebuild the provider's instance first and then return UIParamPropertiesInst.
        /// </summary>
        public override UIPropertyClass GetUIParamProperties()
        {
            return ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.UIParamPropertiesInst;
        }

        public override UIPropertyClass GetUIProperties()
        {
            return ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.UIPropertiesInst;
        }//eof getUIProperties()

        public override UIPropertyClass CreateUIParamPropertyInst()
        {
            ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.CreateUIParamPropertyInst();

            return ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.UIParamPropertiesInst;
        }//eof getUIUpdProperties()

        /// <summary>
        /// Asks the provider to build its return-type property instance, then returns the
        /// provider's UIParamPropertiesInst.
        /// </summary>
        public UIPropertyClass GetUiReturnTypeProperties()
        {
            ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.CreateUIRtnTypePropertyInst();

            return ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.UIParamPropertiesInst;
        }//eof

        public override UIPropertyClass InitializeUIParamProperties()
        {
            ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.InitializeUIParamPropertyInst( this );

            return ((DataConn)Parent).VsConnInst.ProceduresFolderProvider.UIParamPropertiesInst;
        }//eof getUICreateRtnProperties

        /// <summary> 
        /// Full name of the stored procedure, including its module name
        /// </summary> 
        public string FullName
        {
            get
            {
                // Example: schema S, module M, specific name SQL1 and name P give S.M.SQL1.P, or
                // S.SQL1.P without a module. A null or blank schema with no module adds no leading
                // dot.
                string fullSpName = SchemaName;

                if (ModuleName != null && ModuleName.Trim().Length > 0)
                {
                    fullSpName = fullSpName + "." + ModuleName;
                }//eif

                if (fullSpName != null && fullSpName.Trim().Length != 0)
                {
                    fullSpName += ".";
                }//eif

                return fullSpName + SpecificName + "." + Name;
            }//eof
        }//eof FullName

        /// <summary>
        /// Returns true when the base check is true, when the GetXML output or the comment differs
        /// from aTarget's, or when the provider builds a non-empty grant/revoke statement from the
        /// two privilege lists. A null target gives false, and so does a missing connection core
        /// once the xml and comment match.
        /// </summary>
        public override bool IsSameObject( Core aTarget )
        {
            bool            retVal;
            StoredProcedure aSP;
            DataConn        dataConn;
            string          routinePrivileges;

            try
            {
                if (base.IsSameObject(aTarget))
                {
                    retVal = true;
                }
                else if (aTarget == null)
                {
                    retVal = false;
                }
                else
                {
                    // A target that is not a StoredProcedure makes aSP null. IsXmlChanged then
                    // returns false, IsCommentChanged throws, and the general catch turns that
                    // into false.
                    aSP = aTarget as StoredProcedure;

                    if (IsXmlChanged(aSP) || IsCommentChanged(aSP))
                    {
                        retVal = true;
                    }
                    else
                    {
                        dataConn = (DataConn)Parent;

                        if (dataConn == null || dataConn.VsConnInst == null)
                        {
                            retVal = false;
                        }
                        else
                        {
                            routinePrivileges = dataConn.VsConnInst.PrivilegeRoutineObjectProvider.GetGrantRevokeStatement( aSP.ListOfPrivileges, ListOfPrivileges, aSP );

                            retVal = routinePrivileges != null && routinePrivileges.Trim().Length != 0;
                        }//eif
                    }//eif
                }//eif
            }//eof try
            catch ( VSCreateDDLException VSCreateDDLExc )
            {
                // A DDL build failure counts as changed; any other exception counts as unchanged.
                TraceError(VSCreateDDLExc.StackTrace);

                VsaiDB2Trace.FncData( 402, 1, VSCreateDDLExc.StackTrace );

                retVal      = true;
            }
            catch ( Exception exc ) 
            {
                TraceError("Error in isDirtyMethod:" + exc.Message);

                VsaiDB2Trace.FncData( 402, 2, "Error in isDirtyMethod:" + exc.Message );

                retVal      = false;
            }//eof

            return retVal;
        }//eof IsSameObject()

        public bool IsXmlChanged( StoredProcedure aTarget )
        {
            if (aTarget == null)
            {
                return false;
            }//eif

            string tgtXML       = aTarget.GetXML();
            string srcXML       = GetXML();

            // This is an ordinal, case-sensitive comparison of the full xml. Privileges are not
            // part of GetXML, so they are compared separately by the caller.
            return string.Compare( tgtXML, srcXML, false ) != 0;
        }//eof IsXmlChanged

        /// <summary>
        /// Compares the flagged xml of both objects. When the two match, a target opened with
        /// CreateLike still counts as dirty. A null target is never dirty.
        /// </summary>
        public bool IsPrivilegeDirty( StoredProcedure aTarget, bool[] openAdvanced )
        {
            if (aTarget == null)
            {
                return false;
            }//eif

            string xmlAsTgt    = aTarget.GetXmlWithFlags( openAdvanced );
            string xmlAsSrc    = GetXmlWithFlags( openAdvanced );

            if (string.Compare(xmlAsTgt, xmlAsSrc, false) != 0)
            {
                return true;
            }//eif

            return aTarget.Sp_Mode == DesignerOpenMode.CreateLike;
        }//eof IsPrivilegeDirty()

        /// <summary>
        /// Both comparisons ignore case, so MyProc and MYPROC count as the same name.
        /// </summary>
        public bool IsNameChanged( StoredProcedure aTarget )
        {
            if (aTarget == null)
            {
                return false;
            }//eif

            if (string.Compare(Name, aTarget.Name, true) != 0)
            {
                return true;
            }//eif

            return string.Compare(SchemaName, aTarget.SchemaName, true) != 0;
        }//eof IsNameChanged

        /// <summary>
        /// Any non-empty execute text from either BuildSignature call counts as a change before the
        /// signatures are compared. The signatures are then compared ignoring case.
        /// </summary>
        public bool IsDefinitionChanged( VSConnection conn, StoredProcedure aTarget )
        {
            if (aTarget == null)
            {
                return false;
            }//eif

            string executeSrc      = "";
            string executeTgt      = "";

            string signatureSrc    = BuildSignature( conn, out executeSrc );
            string signatureTgt    = aTarget.BuildSignature( conn, out executeTgt );

            if (executeSrc.Length != 0 || executeTgt.Length != 0)
            {
                return true;
            }//eif

            return string.Compare( signatureSrc, signatureTgt, true ) != 0;
        }//eof IsDefinitionChanged

        /// <summary>
        /// Uses the same decision order as IsSameObject, but compares GetXmlWithFlags output.
        /// openAdvanced[0] decides whether parameters take part in the xml comparison, and
        /// openAdvanced[1] decides whether the grant/revoke check runs.
        /// </summary>
        public bool IsDirtyWithPrivileges( Core aTarget, bool[] openAdvanced )
        {
            bool            retVal;
            StoredProcedure aSP;
            DataConn        dataConn;
            string          routinePrivileges;

            try
            {
                if (base.IsSameObject(aTarget))
                {
                    retVal = true;
                }
                else if (aTarget == null)
                {
                    retVal = false;
                }
                else
                {
                    aSP = aTarget as StoredProcedure;

                    if (IsPrivilegeDirty(aSP, openAdvanced) || IsCommentChanged(aSP))
                    {
                        retVal = true;
                    }
                    else
                    {
                        dataConn = (DataConn)Parent;

                        // Once this line is reached, openAdvanced needs at least two entries. A
                        // shorter array throws, and the general catch returns false.
                        if (dataConn == null || dataConn.VsConnInst == null || !openAdvanced[1])
                        {
                            retVal = false;
                        }
                        else
                        {
                            routinePrivileges = dataConn.VsConnInst.PrivilegeRoutineObjectProvider.GetGrantRevokeStatement( aSP.ListOfPrivileges, ListOfPrivileges, aSP );

                            retVal = routinePrivileges != null && routinePrivileges.Trim().Length != 0;
                        }//eif
                    }//eif
                }//eif
            }//eof try
            catch ( VSCreateDDLException VSCreateDDLExc )
            {
                TraceError( VSCreateDDLExc.StackTrace );

                VsaiDB2Trace.FncData( 401, 1, VSCreateDDLExc.StackTrace );

                retVal = true;
            }
            catch ( Exception exc )
            {
                TraceError( "Error in isDirtyMethod:" + exc.Message );

                VsaiDB2Trace.FncData( 401, 2, "Error in isDirtyMethod:" + exc.Message );

                retVal = false;
            }//eof catch

            return retVal;
        }//eof IsDirtyWithPrivileges()

        /// <summary>
        /// Hands the target's comment first and this object's second to
        /// UIUtilities.IsPropertyChanged. aTarget must not be null.
        /// </summary>
        public bool IsCommentChanged( StoredProcedure aTarget )
        {
            return UIUtilities.IsPropertyChanged( aTarget.Comment, Comment );
        }//eof

        /// <summary>
        /// Creates the element under parentNode and sets its text. The element is added even when
        /// the text is null.
        /// </summary>
        private void AppendTextNode( XmlDocument doc, XmlNode parentNode, string nodeName, string text )
        {
            XmlNode node = createAndAppendNode( doc, nodeName, parentNode );

            if (node != null)
            {
                node.InnerText = text;
            }//eif
        }

        /// <summary>
        /// Imports the root of the options' own xml as a child of the document root, beside SP and
        /// not inside it. Nothing is added when there are no options or their xml is empty.
        /// </summary>
        private void AppendOs390Options( XmlDocument doc )
        {
            if (OS290SetupObject == null)
            {
                return;
            }//eif

            string optionsXml = OS290SetupObject.ToXmlString(false);

            if (optionsXml == null || optionsXml.Length == 0)
            {
                return;
            }//eif

            XmlDocument tempXmlDoc = new XmlDocument();
            tempXmlDoc.LoadXml(optionsXml);

            if (tempXmlDoc.DocumentElement == null)
            {
                return;
            }//eif

            XmlNode importedNode = doc.ImportNode(tempXmlDoc.DocumentElement, true);

            if (importedNode != null)
            {
                doc.DocumentElement.AppendChild(importedNode);
            }//eif
        }

        /// <summary>
        /// Serializes the state that IsXmlChanged compares: the header fields under NewDataSet/SP,
        /// the parameters under COLUMNS, then the OS390 options. Privileges, Comment and the SQL
        /// body are not written.
        /// </summary>
        public override string GetXML()
        {
            string      returnVal   = "";
            XmlDocument doc         = new XmlDocument();

            try
            {
                EnterTrace();
                VsaiDB2Trace.FncEntry(400);

                XmlElement nodeDoc  = doc.CreateElement( "NewDataSet" );
                doc.AppendChild( nodeDoc );
                XmlNode nsSp        = createAndAppendNode( doc, "SP", nodeDoc );

                if (nsSp == null)
                {
                    return returnVal;
                }//eif

                AppendTextNode( doc, nsSp, "PROCNAME", Name );
                AppendTextNode( doc, nsSp, "SPECIFICNAME", SpecificName );
                AppendTextNode( doc, nsSp, "PROCSCHEMA", SchemaName );
                // DEFINER is written from SchemaName, not from the Definer property.
                AppendTextNode( doc, nsSp, "DEFINER", SchemaName );
                // ParamList must not be null here. A null list throws, and the method returns an
                // empty string.
                AppendTextNode( doc, nsSp, "PARM_COUNT", ParamList.Count.ToString() );
                AppendTextNode( doc, nsSp, "LANGUAGE", "SQL" );
                AppendTextNode( doc, nsSp, "RESULT_SETS", NumResultSets.ToString() );
                // PROGRAM_TYPE holds the name of the DebugMode enum value.
                AppendTextNode( doc, nsSp, "PROGRAM_TYPE", DebugMode.ToString() );
                AppendTextNode( doc, nsSp, "SPECIFICSCHEMA", SpecificSchema );
                AppendTextNode( doc, nsSp, "VERSION", Version );
                AppendTextNode( doc, nsSp, "ROUTINE_MODIFIER", RoutineModifier );
                AppendTextNode( doc, nsSp, "LISTING_FILE_NAME", ListingFileName );
                AppendTextNode( doc, nsSp, "REFERENCING", Referencing );

                AppendParameterNodes( doc, nsSp );

                AppendOs390Options( doc );

                // On any failure the result stays empty, so two objects that both fail compare as
                // equal in IsXmlChanged.
                returnVal = doc.OuterXml;
            }//eof try
            catch ( Exception exc ) 
            {
                TraceError("Error in GetXML for Table");
                TraceError(exc.Message);

                VsaiDB2Trace.FncData( 400, 1, "Error in GetXML for Table" );
                VsaiDB2Trace.FncData( 400, 2, exc.StackTrace );
            }

            ExitTrace();
            return returnVal;
        }//eof GetXML()

        /// <summary>
        /// Builds the xml of the procedure, with the parameters only when the advanced options are open.
        /// </summary>
        /// <returns>Xml string representing the contents of the object</returns>
        public string GetXmlWithFlags( bool[] openAdvanced )
        {
            string      returnVal   = "";
            XmlDocument doc         = new XmlDocument();

            try
            {
                EnterTrace();
                VsaiDB2Trace.FncEntry(399);

                XmlElement nodeDoc  = doc.CreateElement( "NewDataSet" );
                doc.AppendChild( nodeDoc );
                XmlNode nsSp        = createAndAppendNode( doc, "SP", nodeDoc );

                if (nsSp == null)
                {
                    return returnVal;
                }//eif

                AppendTextNode( doc, nsSp, "PROCNAME", Name );
                AppendTextNode( doc, nsSp, "SPECIFICNAME", SpecificName );
                AppendTextNode( doc, nsSp, "PROCSCHEMA", SchemaName );
                AppendTextNode( doc, nsSp, "DEFINER", SchemaName );

                // openAdvanced[0] decides whether PARM_COUNT and COLUMNS are written, so parameter
                // edits count only when it is true. An array with no entries throws, and the
                // result is an empty string.
                if (openAdvanced[0])
                {
                    AppendTextNode( doc, nsSp, "PARM_COUNT", ParamList.Count.ToString() );
                }//eif

                AppendTextNode( doc, nsSp, "LANGUAGE", "SQL" );
                AppendTextNode( doc, nsSp, "RESULT_SETS", NumResultSets.ToString() );
                AppendTextNode( doc, nsSp, "PROGRAM_TYPE", DebugMode.ToString() );
                AppendTextNode( doc, nsSp, "SPECIFICSCHEMA", SpecificSchema );
                AppendTextNode( doc, nsSp, "VERSION", Version );
                AppendTextNode( doc, nsSp, "ROUTINE_MODIFIER", RoutineModifier );
                AppendTextNode( doc, nsSp, "LISTING_FILE_NAME", ListingFileName );
                AppendTextNode( doc, nsSp, "REFERENCING", Referencing );

                if (openAdvanced[0])
                {
                    AppendParameterNodes( doc, nsSp );
                }//eif

                AppendOs390Options( doc );

                returnVal = doc.OuterXml;
            }//eof try
            catch ( Exception exc )
            {
                TraceError("Error in GetXML for Table");
                TraceError(exc.Message);

                VsaiDB2Trace.FncData( 399, 1, "Error in GetXML for Table" );
                VsaiDB2Trace.FncData( 399, 2, exc.StackTrace );
            }

            ExitTrace();
            return returnVal;
        }//eof GetXmlWithFlags()

        /// <summary>
        /// Writes one COLUMN per ParamList entry, in key order, with ORDINAL taken from the key
        /// rather than from the parameter.
        /// </summary>
        private void AppendParameterNodes( XmlDocument xmldocument, XmlNode parentNode )
        {
            try
            {
                EnterTrace();
                VsaiDB2Trace.FncEntry(398);

                if (ParamList == null || ParamList.Count == 0)
                {
                    ExitTrace();
                    return;
                }//eif

                IEnumerator keyEnum    = ParamList.Keys.GetEnumerator();
                XmlNode columnsNode    = createAndAppendNode( xmldocument, "COLUMNS", parentNode );

                while (columnsNode != null && keyEnum.MoveNext())
                {
                    XmlNode columnNode            = createAndAppendNode( xmldocument, "COLUMN", columnsNode );
                    RoutineParameter2 parameter   = ParamList[keyEnum.Current] as RoutineParameter2;

                    // An entry that is not a RoutineParameter2 still leaves an empty COLUMN
                    // behind, because the node is created before this check.
                    if (parameter == null || columnNode == null)
                    {
                        continue;
                    }//eif

                    AppendTextNode( xmldocument, columnNode, "PARMNAME", parameter.Name );
                    AppendTextNode( xmldocument, columnNode, "ORDINAL", keyEnum.Current.ToString() );
                    AppendTextNode( xmldocument, columnNode, "UDSCHEMA", parameter.DataTypeSchema );
                    AppendTextNode( xmldocument, columnNode, "TYPENAME", parameter.DataType );
                    AppendTextNode( xmldocument, columnNode, "LENGTH", parameter.Length.ToString() );
                    AppendTextNode( xmldocument, columnNode, "SCALE", parameter.Scale.ToString() );
                    AppendTextNode( xmldocument, columnNode, "PARM_MODE", parameter.Mode.ToString() );
                    AppendTextNode( xmldocument, columnNode, "COMMENT", parameter.Comment );
                    AppendTextNode( xmldocument, columnNode, "PRECISION", parameter.Precision.ToString() );

                    // UNITS is always created, and gets text only when Units is set.
                    XmlNode unitsNode = createAndAppendNode( xmldocument, "UNITS", columnNode );
                    if (unitsNode != null && parameter.Units != null)
                    {
                        unitsNode.InnerText = parameter.Units;
                    }//eif

                    XmlNode binaryNode = createAndAppendNode( xmldocument, "ISBINARYDATA", columnNode );
                    if (binaryNode != null)
                    {
                        // With the feature, a parameter whose type is exactly "VARCHAR" (the match
                        // is case-sensitive) is marked binary. Every other parameter reports its
                        // own IsBinaryData.
                        if (supportsFeature && parameter.DataType.Equals("VARCHAR"))
                        {
                            binaryNode.InnerText = "True";
                        }
                        else
                        {
                            binaryNode.InnerText = parameter.IsBinaryData.ToString();
                        }//eif
                    }//eif
                }//eof while
            }//eof try
            catch ( Exception exc )
            {
                TraceError("Error in GetXML for Table Columns");
                TraceError(exc.Message);

                VsaiDB2Trace.FncData( 398, 1, "Error in GetXML for Table Columns" );
                VsaiDB2Trace.FncData( 398, 2, exc.StackTrace );
            }//eof catch

            ExitTrace();
        }//eof AppendParameterNodes()

        private void AppendPrivilegeNodes( XmlDocument xmldocument, XmlNode parentNode )
        {
            try
            {
                EnterTrace();
                VsaiDB2Trace.FncEntry(397);

                if (ListOfPrivileges == null || ListOfPrivileges.Count == 0)
                {
                    return;
                }//eif
            }//eof try
            catch ( Exception exc ) 
            {
                TraceError("Error in GetXML for Table- Privileges");
                TraceError(exc.Message);

                VsaiDB2Trace.FncData( 397, 1, "Error in GetXML for Table- Privileges" );
                VsaiDB2Trace.FncData( 397, 2, exc.StackTrace );
            }

            ExitTrace();
        }

        /// <summary>
        /// Copies through base.Clone, then gives the copy its own clone of the OS390 options. When
        /// there are no options, the Clone call throws, the failure is traced, and the copy is
        /// still returned.
        /// </summary>
        public override Core Clone()
        {
            StoredProcedure    _clone = base.Clone() as StoredProcedure;

            if (_clone == null)
            {
                return null;
            }//eif

            try
            {
                _clone.OS290SetupObject = OS290SetupObject.Clone() as Os390Options;
            }//eof try
            catch ( Exception exc )
            {
                TraceError("Error occurred during clone of SP object");
                TraceError(exc.Message);

                VsaiDB2Trace.FncData( 396, 1, "Error occurred during clone of SP object" );
                VsaiDB2Trace.FncData( 396, 2, exc.StackTrace );
            }//eof catch

            return _clone;
        }//eof Clone

        /// <summary>
        /// Needs OS290SetupObject to be set first; InitializeObject calls this right after creating
        /// each options object. Without a connection core the type is left unchanged.
        /// </summary>
        private void SetProcedureType()
        {
            DataConn dataConn      = (DataConn)Parent;

            if (dataConn == null || dataConn.VsConnInst == null)
            {
                return;
            }//eif

            if (dataConn.VsConnInst.ListOfFeatures.IsFeatureSupported(FeatureId47))
            {
                OS290SetupObject.ProcedureType  = Os390Options.nativeLabel;
            }
            else
            {
                OS290SetupObject.ProcedureType  = Os390Options.externalLabel;
            }//eif
        }//eof SetProcedureType

        /// <summary>
        /// Builds a quoted name(type,...) string from the parameters to look up routine source.
        /// Entries are read by key 1 through Count, so the keys must be exactly those sequence
        /// numbers. Example: name P with an integer IN parameter and a varchar OUT parameter on an
        /// IDS connection gives "P(integer,out varchar)", quotes included. Without parameters,
        /// procName is returned as given, neither unescaped nor quoted.
        /// </summary>
        public string BuildSignature( SortedList paramList, string procName )
        {
            if (paramList.Count == 0)
            {
                return procName;
            }//eif

            string procedureName    = TextUtilities.Unescape( procName );

            procedureName += "(";

            int               index     = 1;
            RoutineParameter2 parameter = null;

            while ( index <= paramList.Count )
            {
                parameter = (RoutineParameter2)paramList[index];

                // Modes appear only when the connection's platform name equals IDS. There, out and
                // inout are written before the type, and in is omitted.
                if (parameter.VsConnInst.DataConn.DbPlatformName.Equals("IDS"))
                {
                    string mode = parameter.Mode.ToString().ToLower();

                    if (mode.Equals("out") || mode.Equals("inout"))
                    {
                        procedureName += mode + " ";
                    }//eif
                }//eif

                procedureName += parameter.DataType.ToLower() + ",";
                index++;
            }//eof while

            // Removes the comma after the last type before closing the list.
            procedureName = procedureName.Remove(procedureName.Length - 1);
            procedureName += ")";

            procedureName = "\"" + procedureName + "\"";
            return procedureName;
        }//eof BuildSignature
    }//eof
}
