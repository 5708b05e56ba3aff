/*
 * Two classes model a user-defined function's SQL body and a routine definition read from XML.
 * UdfSqlStatement keeps a static default statement, which ChooseLookupQuery sets per platform, so
 * that choice applies to every instance. Its SQLStatement setter fills both the raw text and the
 * working body, which GenerateStatementBody then normalizes and ValidateStatement checks by
 * command kind and scope. ProcedureDefinition stores its XML root, connection and format flags,
 * then loads names, remarks, result-set count and one parameter per distinct column.
 */
using System;
using System.Collections;
using System.Xml;
using System.Runtime.InteropServices;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.BravoZa
{
	[Guid("C198E71C-6ECD-4acb-AF6D-79E51AFE0A6E")]
	public class UdfSqlStatement : ProcedureStatement
	{
		static string defaultSqlName;
        public static string CountStatement;
        public static string TablesStatement;
        public static string FallbackStatement;
        public static string AlternateStatement;
        static string defaultSqlStatement;

        /// <summary>
        /// A statement from ObjectNameBuilder wins; otherwise DB2LUW and DB2ZOS get CountStatement,
        /// DB2I gets FallbackStatement and any other platform gets AlternateStatement, each read as
        /// it stands at call time.
        /// </summary>
        public static void ChooseLookupQuery(DbPlatformName pPlatform)
		{
			string query;

			if(ObjectNameBuilder.TryGetDefaultStatement(pPlatform, ObjectType.UDFTABLE, out query))
			{
				defaultSqlStatement = query;
			}
			else if(pPlatform.Equals(DbPlatformName.DB2LUW) || pPlatform.Equals(DbPlatformName.DB2ZOS))
				defaultSqlStatement = CountStatement;
			else if(pPlatform.Equals(DbPlatformName.DB2I))
				defaultSqlStatement = FallbackStatement;
			else
				defaultSqlStatement = AlternateStatement;
		}//ChooseLookupQuery

		public UdfSqlStatement()
		:base()
		{
			base.SQLOrder = 1;
			base.SelectedStatementForReturn = true;
			base.SQLReturnType = CNLS.loadString("SP_SQL_RETURN_NONE");
		}//UdfSqlStatement

		/// <summary>
		/// Unlike the parameterless constructor, this one sets neither SQLOrder nor SQLReturnType.
		/// </summary>
		public UdfSqlStatement(System.Xml.XmlNode node)
			: base(node)
		{ 	
			base.SelectedStatementForReturn = true;
		}

		protected override string DefaultSQLStatement
		{
			get{return defaultSqlStatement;}
		}

		protected override string DefaultSQLName
		{
			get{return defaultSqlName;}
		}

		/// <summary>
		/// The getter returns the raw text, so later changes GenerateStatementBody makes to
		/// SQLStmntBody do not show here.
		/// </summary>
		public override string SQLStatement
		{
			get{return rawStatement;}
			set
			{
				rawStatement = value;
				SQLStmntBody = value;
			}
		}

		/// <summary>
		/// Null or whitespace-only bodies return null and leave SQLStmntBody as it was. Otherwise
		/// the body is trimmed and every colon becomes a space, so " SELECT :x FROM T " becomes
		/// "SELECT  x FROM T" and is stored back. A second call gives the same result.
		/// </summary>
		public override string GenerateStatementBody()
		{
			SQLCursorDecl = null;
			string body = SQLStmntBody;


			if(body == null || body.Trim().Length == 0)
			{
				return null;
			}
			else
			{
				body = body.Trim();
				body = body.Replace(":"," ");
				SQLStmntBody = body;	
				return body;
			}
		}//GenerateStatementBody

		/// <summary>
		/// Returns null when the statement is acceptable. DetectCommandType runs first so
		/// SQLCommandType reflects the current text.
		/// </summary>
		public override string ValidateStatement(System.Enum scope)
		{
			string errMsg = null;
			DetectCommandType();
			if(SQLCommandType.Equals(SqlCommandKind.Empty))
			{
				errMsg = null;
			}
			else if(SQLCommandType.Equals(SqlCommandKind.Select))
			{
				errMsg = null;
			}
			else if(SQLCommandType.Equals(SqlCommandKind.Delete) || 
			    SQLCommandType.Equals(SqlCommandKind.Insert) ||
			    SQLCommandType.Equals(SqlCommandKind.Update))
			{
				// Delete, Insert and Update are always rejected, with a message chosen by scope.
				// Other non-select kinds are rejected only for TableFunction. Empty and Select
				// always pass.
				if(scope.Equals(ValidationScope.TableFunction))
				{
					errMsg = CNLS.loadString("ERR_ONLY_SELECT_ALLOWED_FOR_UDF_TBLS");
				}
				else
				{
					errMsg = CNLS.loadString("ERR_ONLY_SELECT_ALLOWED_FOR_UDF");
				}
			}
			else
			{
				// Outside TableFunction scope these other kinds pass with a null message.
				if(scope.Equals(ValidationScope.TableFunction))
				{
					errMsg = CNLS.loadString("ERR_INVALID_SQL_FOR_TBL_UDF");
				}
			}//if	
			return errMsg;
		}//ValidateStatement

		/// <summary>
		/// defaultSqlStatement starts as CountStatement until ChooseLookupQuery replaces it.
		/// </summary>
		static UdfSqlStatement()
		{
			defaultSqlName = "DB2_UDF_SQL";
            CountStatement = "SELECT COUNT(*) FROM SYSIBM.SYSTABLES AS TABLES";
            TablesStatement = "SELECT NAME, CREATOR, TYPE, CTIME FROM SYSIBM.SYSTABLES";
			FallbackStatement = "ABS(-10)";
			AlternateStatement = "ABS(-10)";
            defaultSqlStatement = CountStatement;
        }//UdfSqlStatement

		/// <summary>
		/// Passed to ValidateStatement as System.Enum. Only TableFunction is compared there, so
		/// Standard and ScalarFunction behave alike.
		/// </summary>
		public enum ValidationScope : int
		{
			Standard = 0,
			TableFunction = 1,
			ScalarFunction = 2,
		}
	}//UdfSqlStatement
}

namespace IBM.Data.Tools.BravoZa
{
    [Guid("54031927-70B9-4ba8-BE5E-0BA29FB78B5E")]
    public class ProcedureDefinition : StoredProcedure
    {
        XmlNode m_rootNode;
		ModelConnection m_mdlUtils;
        db2vcxml.DbPlatformName m_PlatFormName;

        FormatFlags mv_formatFlags;
        

        public ObjectType ObjectKind = ObjectType.TABLE_FUNCTION;
		public ArrayList Columns	= new ArrayList();
  
        #region Constructors
        public ProcedureDefinition()
        {
        }
		
		/// <summary>
		/// The fields are set before PopulateEssentials because it reads all three. The
		/// parameterless constructor loads nothing.
		/// </summary>
		public ProcedureDefinition(XmlNode rootNode, ModelConnection mdlUtils, FormatFlags formatFlags)
        {
            m_rootNode = rootNode;
			m_mdlUtils= mdlUtils;
            mv_formatFlags = formatFlags;
            PopulateEssentials();
        }
        #endregion
        #region Populate

        void PopulateEssentials()
        {
			// The platform name is set before LoadFromXml runs.
			PlatFormName = m_mdlUtils.GetPlatformName();
			LoadFromXml(m_rootNode);
        }
         public db2vcxml.DbPlatformName PlatFormName
        {
            get
            {
                return m_PlatFormName;
            }
            set
            {
                m_PlatFormName = value;
            }
        }

        protected virtual void LoadFromXml(XmlNode pRootNode)
        {
			// A new ParamList also clears ParamDecl, which the loop below appends to, so a second
			// load starts afresh.
			ParamList = new SortedList();
			Name = SQLIdentifierFormatter.FormatModelIdentifier(TextUtilities.GetNodeText(pRootNode, "PROCNAME"),mv_formatFlags); 
			SchemaName = SQLIdentifierFormatter.FormatModelIdentifier(TextUtilities.GetNodeText(pRootNode, "PROCSCHEMA"),mv_formatFlags); 
            SpecificName = SQLIdentifierFormatter.FormatModelIdentifier(TextUtilities.GetNodeText(pRootNode, "SPECIFICNAME"),mv_formatFlags); 
            this.Comment = TextUtilities.GetNodeText(pRootNode, "REMARKS");

			string txtNumRSets = TextUtilities.GetNodeText(pRootNode, "RESULT_SETS");

			// A missing or non-numeric RESULT_SETS value is swallowed, so NumResultSets keeps its
			// previous value.
			try
			{
				NumResultSets = int.Parse(txtNumRSets);
			}
			catch(Exception)
			{
			}
			
			// Populate Parameter information
			XmlNode xmlNodeColumns = pRootNode.SelectSingleNode("COLUMNS");
            // With no COLUMNS node the method returns before ParamDecl is trimmed or defaulted.
            if (null == xmlNodeColumns)
                return;

            XmlNodeList columnsList = xmlNodeColumns.SelectNodes("COLUMN");
            int argCount = 0;

            SortedList orderList = new SortedList();

            foreach (XmlNode xmlNode in columnsList)
            {
                ParameterDefinition sparam = new ParameterDefinition(xmlNode);
				// Duplicate names are skipped, so the first column wins. argCount is not advanced,
				// so ordinals stay contiguous.
				if(orderList.Contains(sparam.Name))
					continue;

				orderList.Add(sparam.Name,sparam);

				// ParamList holds the routine parameters as the routine builders read them, keyed
				// by their one-based ordinal.
				RoutineParameter2 parameter = new RoutineParameter2(m_mdlUtils.VsConnInst);
				parameter.LoadFromXml(xmlNode);
				ParamList.Add(++argCount, parameter);
                sparam.SetOrdinalPosition(argCount);
                //Populate ParamDecl
                ParamDecl += (sparam.GetSQL(true,false)) + " , ";                
            }

            // This holds when no column was appended, so callers get an empty string.
            if (ParamDecl == null)
            {
                ParamDecl = "";
                return;
            }

            // This drops the last two characters, the comma and its trailing space, of the final
            // separator. Two parameters "A INT , B INT , " become "A INT , B INT " with one
            // trailing space.
            ParamDecl = ParamDecl.Substring(0, ParamDecl.Length - 2);
            }

        /// <summary>
        /// SPName is another name for Name, so setting either changes both.
        /// </summary>
        public string SPName
        {
            get
            {
                return Name;
            }

            set
            {
                Name = value;
            }
        }
        #endregion
    }//ProcedureDefinition
}
