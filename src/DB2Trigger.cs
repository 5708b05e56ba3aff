using System;
using System.Collections;
using System.Xml;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.BravoZa
{
    /// <summary>
    /// Trigger CoreVS object.
    /// This object contains the information of the corresponding IBM DB2 Trigger object.
    /// Since this is a CoreVS object, it contains description text. It also contains a flag named 
    /// actionFlag for determining which operation ( drop , create or alter ) should be performed.
    /// </summary>
    public class DB2Trigger : ServerObject, ITrigger
    {
        public enum TRIGGER_EVENTLIST
        {
            INSERT,
            UPDATE,
            DELETE,
            SELECT
        }

        public enum TRIGGER_MODE
        {
            DB2SQL,
            DB2ROW
        }

        public const string TimeBefore = "BEFORE";
        public const string TimeAfter = "AFTER";
        public const string TimeInsteadOf = "INSTEAD OF";
        public const string ForEachRow = "FOR EACH ROW";
        public const string ForEachStatement = "FOR EACH STATEMENT";

        protected string timeValue;
        protected string eventValue;
        protected string frequencyValue;
        protected string modeValue;
        protected string textValue;
        protected string conditionValue;
        protected string codeValue;

        protected string oldRowValue;
        protected string newRowValue;
        protected string oldTableValue;
        protected string newTableValue;
        protected DateTime creationValue;

        protected string definerValue;          //DEFINER
        protected string qualifierValue;         //QUALIFIER  
        protected string schemaValue;
        protected string parentValue;
 

        /// <summary>
        /// Columns are keyed, and Clone relies on the keys when copying them. A SortedList
        /// needs keys that compare with one another and are unique.
        /// </summary>
        protected SortedList columnsValue;

        /// <summary>
        /// Default constructor for the Trigger class.
        /// A CoreVS object must instantiate its inner collectiona and 
        /// every additional member. 
        /// </summary>
        public DB2Trigger()
        {
            columnsValue = new SortedList();
        }


        /// <summary>
        /// TriggerTime returns the Trigger time expressed in the Trigger( ex. " BEFORE", "AFTER" or "INSTEAD OF" )
        /// and allows the user to set a new Trigger time.
        /// </summary>
        public string TriggerTime
        {
            get
            {
                return this.timeValue;
            }
            set
            {
                this.timeValue = value;
            }
        }

        /// <summary>
        /// TriggerEvent returns the Trigger Event expressed in the Trigger( ex. "INSERT", "UPDATE" or "DELETE" )
        /// </summary>
        public string TriggerEvent
        {
            get
            {
                return this.eventValue;
            }
            set
            {
                this.eventValue = value;
            }

        }

        /// <summary>
        /// TriggerFrequency returns the Trigger Graularity expressed in the Trigger( ex. "FOR EACH ROW", "FOR EACH  STATEMENT")
        /// and allows the user to set a new Trigger Granularity ( Trigger Frequency ). 
        /// </summary>
        public string TriggerFrequency
        {
            get
            {
                return this.frequencyValue;
            }
            set
            {
                this.frequencyValue = value;
            }
        }

        public string TriggerMode
        {
            get
            {
                return this.modeValue;
            }
            set
            {
                this.modeValue = value;
            }
        }

        /// <summary>
        /// TriggerText returns the text ( SQL procedure ) of the Trigger.
        /// </summary>
        public string TriggerText
        {
            get
            {
                return this.textValue;
            }
            set
            {
                this.textValue = value;
            }
        }

        /// <summary>
        /// TriggerCondition returns the condition of the Trigger.
        /// </summary>
        public string TriggerCondition
        {
            get
            {
                return this.conditionValue;
            }
            set
            {
                this.conditionValue = value;
            }
        }

        /// <summary>
        /// Returns the Old Row Ref.
        /// </summary>
        public string OldRowRef
        {
            get
            {
                return this.oldRowValue;
            }
            set
            {
                this.oldRowValue = value;
            }
        }

        /// <summary>
        /// Returns the NewRowRef.
        /// </summary>
        public string NewRowRef
        {
            get
            {
                return this.newRowValue;
            }
            set
            {
                this.newRowValue = value;
            }
        }

        /// <summary>
        /// Returns the OldTableRef.
        /// </summary>
        public string OldTableRef
        {
            get
            {
                return this.oldTableValue;
            }
            set
            {
                this.oldTableValue = value;

            }
        }
        /// <summary>
        /// Returns the NewTableRef.
        /// </summary>
        public string NewTableRef
        {
            get
            {
                return this.newTableValue;
            }
            set
            {
                this.newTableValue = value;
            }
        }
        /// <summary>
        /// Creation time of the Trigger.
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                return this.creationValue;
            }
            set
            {
                this.creationValue = value;
            }
        }

        /// <summary>
        /// Holds the definer of the trigger.
        /// </summary>
        public string Definer
        {
            get { return this.definerValue; }
            set { this.definerValue = value; }
        }

        /// <summary>
        /// Represents the qualifier of the meta relational object associated 
        /// with this instance.
        /// </summary>
        public string Qualifier
        {
            get { return this.qualifierValue; }
            set { this.qualifierValue = value; }
        }

        /// <summary>
        /// Represents the schema of the table of the meta relational object associated 
        /// with this instance.
        /// </summary>
        public string ParentSchemaName
        {
            get { return schemaValue; }
            set { schemaValue = value; }
        }

        /// <summary>
        /// Represents the table name of the meta relational object associated 
        /// with this instance.
        /// </summary>
        public string ParentName
        {
            get { return parentValue; }
            set { parentValue = value; }
        }

        /// <summary>
        /// Provides access to the SortedList of columns that are defined for this trigger
        /// </summary>
        public SortedList TriggerColumns
        {
            get { return columnsValue; }
            set { columnsValue = value; }
        }


        public string TriggerCode
        {
            get { return codeValue; }
            set { codeValue = value; }
        }
        /// <summary>
        /// This method decodes the XMLNode, based on the information that each data base system
        /// returns, and populate the attributes of the Trigger object, such as the trigger time, 
        /// the trigger event, the trigger frequency, etc..
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="openMode"></param>
        public void LoadFromXml(XmlNode xmlNode, Core.DesignerOpenMode openMode)
        {
            // A null node leaves every property as it was and also skips the trace exit call at
            // the end of the method.
            if( xmlNode == null )
                return;

            string strTmp = "";
            XmlNode nd;
            // Any exception, for example from Convert.ToDateTime on a malformed CREATE_TIME, is
            // traced and swallowed. Properties assigned before the failure stay set, and later
            // ones, including the Edit-mode ActionFlag reset, are skipped.
            try
            {

                //get Name 
                nd = xmlNode.SelectSingleNode("TRIGNAME");
                // The trigger name uses the NoTrim formatter, while schema, definer and qualifier
                // use the trimming variant, so significant spaces in the name are preserved.
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                    Name = Utilities.Common.SQLIdentifierFormatter.FormatModelIdentifierNoTrim(nd.InnerXml);

                //get Schema
                nd = xmlNode.SelectSingleNode("TRIGSCHEMA");
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                    SchemaName = Utilities.Common.SQLIdentifierFormatter.FormatModelIdentifier(nd.InnerXml);

                nd = xmlNode.SelectSingleNode("DEFINER");
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                    Definer = Utilities.Common.SQLIdentifierFormatter.FormatModelIdentifier(nd.InnerXml);

                //get Qualifier
                nd = xmlNode.SelectSingleNode("QUALIFIER");
                // Blank identifiers are skipped so an empty catalog field does not overwrite a
                // value already set.
                if (nd != null)
                {
                    if (nd.InnerXml.Trim().Length > 0)
                        Qualifier = Utilities.Common.SQLIdentifierFormatter.FormatModelIdentifier(nd.InnerXml);
                }
                //get TriggerTime
                nd = xmlNode.SelectSingleNode("TRIGTIME");
                if (nd != null)
                {
                    // Both the catalog code letter and the full keyword are accepted, compared
                    // case-insensitively. The stored value is the localized display string, not
                    // the raw catalog code.
                    if (nd.InnerXml.ToUpper().Equals("B") || nd.InnerXml.ToUpper().Equals("BEFORE"))
                        TriggerTime = CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_BEFORE");

                    else if (nd.InnerXml.ToUpper().Equals("A") || nd.InnerXml.ToUpper().Equals("AFTER"))
                        this.TriggerTime = CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_AFTER");

                    else if (nd.InnerXml.ToUpper().Equals("I") || nd.InnerXml.ToUpper().Equals("INSTEAD OF"))
                        this.TriggerTime = CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_INSTEADOF");
                }

                //get Event
                nd = xmlNode.SelectSingleNode("TRIGEVENT");
                if (nd != null)
                {
                    // The catalog value is not trimmed before comparison, so surrounding
                    // whitespace makes no branch match and TriggerEvent is left unchanged.
                    if (nd.InnerXml.ToUpper().Equals("I") || nd.InnerXml.ToUpper().Equals("INSERT"))
                        this.TriggerEvent = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT");
                    else if (nd.InnerXml.ToUpper().Equals("U") || nd.InnerXml.ToUpper().Equals("UPDATE"))
                        this.TriggerEvent = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE");
                    else if (nd.InnerXml.ToUpper().Equals("D") || nd.InnerXml.ToUpper().Equals("DELETE"))
                        this.TriggerEvent = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE");
                }


                //get Granularity
                nd = xmlNode.SelectSingleNode("GRANULARITY");
                if (nd != null)
                {
                    // An unrecognized granularity leaves TriggerFrequency unchanged rather than
                    // defaulting it.
                    if (nd.InnerXml.ToUpper().Equals("S") || nd.InnerXml.ToUpper().Equals("STATEMENT"))
                        this.TriggerFrequency = CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_STMT");
                    else if (nd.InnerXml.ToUpper().Equals("R") || nd.InnerXml.ToUpper().Equals("ROW"))
                        this.TriggerFrequency = CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_EACHROW"); 
                }

                nd = xmlNode.SelectSingleNode("TRIGMODE");
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                {
                    // Any non-blank mode other than "DB2ROW" (case-insensitive) is stored as
                    // DB2SQL. A missing or blank node leaves TriggerMode unchanged.
                    this.TriggerMode = TRIGGER_MODE.DB2SQL.ToString();
                    if (nd.InnerXml.ToUpper().Equals("DB2ROW"))
                        this.TriggerMode = TRIGGER_MODE.DB2ROW.ToString();
                }

                //get trigger condition
                TriggerText = "";
                nd = xmlNode.SelectSingleNode("CONDITION");
                if (nd != null)
                {
                    if (!nd.InnerXml.Trim().Equals(""))
                    {
                        // The WHEN clause is stored in TriggerText, but only for a moment: if a
                        // TEXT node exists, the block below replaces it entirely, so the condition
                        // survives only when TEXT is absent.
                        TriggerText = "When (" + nd.InnerXml + " )";
                    }
                }

                //get TriggerText
                nd = xmlNode.SelectSingleNode("TEXT");
                if (nd != null){
                    // strTmp is still empty at this point, so the += yields just the TEXT content.
                    // Later blocks assign strTmp instead of appending, so moving this block after
                    // them would glue on leftover text.
                    strTmp += nd.InnerXml;
                    UIUtilities.CleanupSpecialChars(ref strTmp);
                    TriggerText = strTmp;
                }

                //get Remarks
                nd = xmlNode.SelectSingleNode("REMARKS");
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                {
                    strTmp = nd.InnerXml;
                    UIUtilities.CleanupSpecialChars(ref strTmp);
                    Comment = strTmp;
                }

                //get Creation time
                nd = xmlNode.SelectSingleNode("CREATE_TIME");
                // Parsed with the current culture's date format. A missing node keeps the previous
                // CreationTime, which is DateTime.MinValue on a new instance.
                if (nd != null)
                    CreationTime = Convert.ToDateTime(nd.InnerXml);

                //get OldRowRef
                nd = xmlNode.SelectSingleNode("OLDROW");
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                {
                    strTmp = nd.InnerXml;
                    UIUtilities.CleanupSpecialChars(ref strTmp);
                    OldRowRef = strTmp;
                    // strTmp is cleared after each use, which matters only if a later block
                    // appends to it again.
                    strTmp = "";
                }

                //get NewRowRef
                nd = xmlNode.SelectSingleNode("NEWROW");
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                {
                    strTmp = nd.InnerXml;
                    UIUtilities.CleanupSpecialChars(ref strTmp);
                    NewRowRef = strTmp;
                    strTmp = "";
                }

                //get OldTableRef
                nd = xmlNode.SelectSingleNode("OLDTABLE");
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                {
                    strTmp = nd.InnerXml;
                    UIUtilities.CleanupSpecialChars(ref strTmp);
                    OldTableRef = strTmp;
                    strTmp = "";
                }

                //get NewTableRef
                nd = xmlNode.SelectSingleNode("NEWTABLE");
                if (nd != null && nd.InnerXml.Trim().Length > 0)
                {
                    strTmp = nd.InnerXml;
                    UIUtilities.CleanupSpecialChars(ref strTmp);
                    NewTableRef = strTmp;
                    strTmp = "";
                }

                // When the object is loaded for editing, its action flag is reset so that loading
                // alone does not queue a create, alter or drop. In other modes the flag is left as
                // it was.
                if (openMode.Equals(Core.DesignerOpenMode.Edit))
                    ActionFlag = ACTION_FLAG.NONE.ToString();
            }
            catch (Exception er)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VS_DNETCOM).TraceError, er.StackTrace);
                VsaiDB2Trace.FncData(427, 1, er.StackTrace);
            }
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VS_DNETCOM).TraceInfo);
        }

        /// <summary>
        /// Returns a copy of this trigger together with copies of its columns.
        /// </summary>
        public override Core Clone()
        {
            Core newCore = null;
            DB2Trigger clnTrigger = null;
            try
            {
                // The base clone is expected to yield a DB2Trigger; if it does not, clnTrigger is
                // null and the loop below throws, landing in the catch block.
                clnTrigger = base.Clone() as DB2Trigger;
                clnTrigger.TriggerColumns = new SortedList();
                // Deep copy too for the inner collections of this object
                // Clone columns
                System.Collections.IEnumerator triggerCols = TriggerColumns.Keys.GetEnumerator();
                while (triggerCols.MoveNext())
                {
                    Core mCore = TriggerColumns[triggerCols.Current] as Core;
                    if (mCore != null)
                    {
                        newCore = mCore.Clone();
                        clnTrigger.TriggerColumns.Add(triggerCols.Current, newCore);
                    }
                }
            }
            catch (Exception er)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VS_DNETCOM).TraceError, er.StackTrace);
                VsaiDB2Trace.FncData(426, 1, er.StackTrace);
            }
            return clnTrigger;
        }

        /// <summary>
        /// Create the Trigger in the data base.
        /// </summary>
        /// <param name="syntax">String containing the creation string.</param>
        /// <returns>>=0 if the Execution was successful, <0 if something goes wrong</returns>
        override public int Create(string syntax)
        {
            return ((DataConn)Parent).VsConnInst.TriggerObjectProvider.ExecuteCreateObject(this, syntax);
        } // Create


        /// <summary>
        /// Alter the trigger in the data base.
        /// </summary>
        /// <param name="newTrigger"> New object with the new property values.</param>
        /// <returns>>=0 if the alter was successful, <0 if something goes wrong</returns>
        override public int Alter(IServerCore newTrigger, string syntax)
        {
            // The provider's return value is passed straight through: zero or more means success,
            // negative means failure.
            return ((DataConn)Parent).VsConnInst.TriggerObjectProvider.ExecuteAlterObject(this, (ITrigger)newTrigger, syntax);
        }//Alter  


        /// <summary>
        ///  Drop the Trigger in the data base.
        /// </summary> 
        /// <returns>>=0 if the drop was successful, <0 if something goes wrong</returns>
        override public int Drop(string syntax)
        {
            return ((DataConn)Parent).VsConnInst.TriggerObjectProvider.ExecuteDropObject(this, syntax);
        } //Drop

        /// <summary>
        /// Returns the UIPropertyClass that contains the PropertyInstances of the trigger provider.
        /// </summary>
        override public UIPropertyClass GetUIParamProperties()
        {
            return ((DataConn)this.Parent).VsConnInst.TriggerObjectProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// Retrieves a list of property instances that should be used to describe trigger core
        /// objects in description panes.
        /// </summary>
        /// <returns></returns>
        public override UIPropertyClass CreateUIParamPropertyInst()
        {
            ((DataConn)this.Parent).VsConnInst.TriggerObjectProvider.CreateUIParamPropertyInst();
            // CreateUIParamPropertyInst is called first so the detail pane reads a freshly built
            // instance, not one left from an earlier edit.
            return ((DataConn)this.Parent).VsConnInst.TriggerObjectProvider.UIParamPropertiesInst;
        }

        /// <summary>
        /// returns a PropertyList that contains PropertyInstances for use with creating
        /// an editing object in Visual Studio Server Explorer.
        /// </summary>
        public override UIPropertyClass InitializeUIParamProperties()
        {
            // Initialize the param property instance with data from this trigger
            ((DataConn)this.Parent).VsConnInst.TriggerObjectProvider.
                                     InitializeUIParamPropertyInst(this);
            // The instance returned is shared by the connection's trigger provider, so it holds
            // data from whichever trigger was initialized last.
            return ((DataConn)this.Parent).VsConnInst.TriggerObjectProvider.UIParamPropertiesInst;
        }
    } // DB2Trigger
    // --------------------------------------------------------------------------
}
