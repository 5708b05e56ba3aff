/*
 * Holds one SQL statement of a DB2 stored procedure being generated: its name, raw text, order,
 * return type and the cursor, handler and variable text produced from it. GenerateStatementBody
 * reads SQLStmntBody, so it must run after ReplaceParameterMarkers, or after SQLStmntBody is set
 * directly. It then turns that body into a plain statement or into a cursor declaration plus OPEN
 * code, chosen by the return type. ParseStatement and GetBoundParameters ask a connection or data
 * object for result columns and parameters. A static counter shared by all instances supplies
 * default names, and the static lookup query chosen by ChooseLookupQuery seeds the text of new
 * statements.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;

using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	/// Instances are identified by Name. Generated text is held in instance fields, and it is the
	/// static name counter and lookup query that tie separate instances together.
	/// </summary>
	[Guid("8FC0F7F2-B22A-4c42-B6DC-17570AC2B03F")]
	public class ProcedureStatement : IOrdinalPosition
	{
		public static string DefaultColumnName = "ResultSetColumnName";
		//default name of SQL
		private static string m_defaultSQLName = "DB2_SP_SQL";
		private static string m_defaultProcedureQuery = "Select PROCNAME, PROCSCHEMA from SYSCAT.PROCEDURES";
		public static string SysRoutinesQuery = "Select NAME, SCHEMA from SYSIBM.SYSROUTINES";
		public static string RoutineNameQuery = "Select ROUTINENAME, ROUTINESCHEMA from SYSIBM.SYSROUTINES";
		private static string m_defaultReturnType = CNLS.loadString("SP_SQL_RETURN_CLIENT");

		/// <summary>
		/// DetectCommandType fills SQLCommandType with one of these. Empty stands for null or blank
		/// text, and Other for text that begins with none of the four keywords.
		/// </summary>
		public enum SqlCommandKind : int
		{
			Other,
			Select,
			Delete,
			Insert,
			Update,
			Empty
		};

		public static string ReturnTypeCaller = "CALLER";
		public static string ReturnTypeClient = "CLIENT";
		public static string ReturnTypeNone = "NONE";
		/// <summary>
		/// This counter is shared by every instance, and by subclasses that override
		/// DefaultSQLName. It yields the numeric suffix of default names and only goes up until
		/// ResetCounter runs.
		/// </summary>
		private static int mySQLNumber = 1;
		/// <summary>
		/// The constructor reads this value when an object is created, so a later ChooseLookupQuery
		/// call leaves the text of existing statements unchanged.
		/// </summary>
		private static string m_querySQL = m_defaultProcedureQuery;

		private string myName;
		protected string rawStatement;
		private string myReturnTypeString;
		private int myOrder;
		private string myReturnType;
		private bool mySelectedforReturn;
		private System.Enum myCallType;
		/// <summary>
		/// This flag starts as true only in the parameterless constructor. The XmlNode constructor
		/// leaves it false, so GetBoundParameters returns null for such objects until the flag is
		/// set.
		/// </summary>
		private bool myIncrSQLTextDirty;

		private string myHoldCursorDecl;
		private string mySpecialHandlers;
		private string mySpecialVariableDecls;
		private string mySQLStmntBody;
		public bool EmitForClause;
		public bool IsDirectCall;

		public static void ResetCounter()
		{
			mySQLNumber = 1;
		}

		/// <summary>
		/// Static, so it changes the default SQL of every statement created afterwards. A query
		/// from ObjectNameBuilder.TryGetDefaultStatement takes precedence over the platform checks.
		/// </summary>
		public static void ChooseLookupQuery(DbPlatformName dbPlat)
		{
			string query;
			if(ObjectNameBuilder.TryGetDefaultStatement(dbPlat, ObjectType.DB2ProcedureDef, out query))
				m_querySQL = query;
			else if(dbPlat.Equals(DbPlatformName.DB2UDB))
				m_querySQL = RoutineNameQuery;
			else if(dbPlat.Equals(DbPlatformName.IDM))
				m_querySQL = RoutineNameQuery;
			else if(dbPlat.Equals(DbPlatformName.DB2ZOS))
				m_querySQL = SysRoutinesQuery;
			else
				m_querySQL = m_defaultProcedureQuery;
		}


		public ProcedureStatement()
		{
			// Each construction uses up one counter value, even if Name is later replaced.
			myName = NextDefaultName();
			rawStatement = DefaultSQLStatement;
			this.SelectedStatementForReturn = false;
			SQLReturnType = m_defaultReturnType;
			// Cursor, handler and variable text are cleared before any generation. AdjustRetNone
			// appends to the handler and variable fields instead of replacing them.
			ClearSpecialText();

			SQLTextDirty = true;
		}

		/// <summary>
		/// The return-none path appends to these fields with +=, so they build up over repeated
		/// generation until this method runs again.
		/// </summary>
		public void ClearSpecialText()
		{
			myHoldCursorDecl = null;
			mySpecialHandlers = null;
			mySpecialVariableDecls = null;
			return;
		}

		protected virtual string DefaultSQLStatement
		{
			get
			{
				return m_querySQL;
			}
		}

		#region IncrSQLTextDirty
		public virtual bool SQLTextDirty
		{
			get 
			{
				return myIncrSQLTextDirty;
			}
			set 
			{
				myIncrSQLTextDirty = value;
			}
		}
		#endregion IncrSQLTextDirty

		#region CallType
		public Enum SQLCommandType
		{
			get
			{
				return myCallType;
			}
			set
			{
				myCallType = value;
			}
		}
		#endregion CallType

		#region DetermineCallType
		/// <summary>
		/// This is a prefix match on the trimmed, upper-cased text. For example, "  select a from
		/// t" becomes Select, while a statement that begins with WITH or CALL becomes Other.
		/// </summary>
		public void DetectCommandType()
		{
			string stmntToUpper = this.SQLStatement ;
			if (stmntToUpper != null)
			{
				stmntToUpper = stmntToUpper.Trim().ToUpper();
			}
			if (stmntToUpper == null || stmntToUpper == "")
			{
				this.SQLCommandType =  SqlCommandKind.Empty;
				return;
			}
			if (stmntToUpper.StartsWith("SELECT"))
			{
				this.SQLCommandType =  SqlCommandKind.Select;  
				return;
			}
			if (stmntToUpper.StartsWith("DELETE"))
			{
				this.SQLCommandType =  SqlCommandKind.Delete;
				return;
			}
			if (stmntToUpper.StartsWith("INSERT"))
			{
				this.SQLCommandType =  SqlCommandKind.Insert;
				return;
			}
			if (stmntToUpper.StartsWith("UPDATE"))
			{
				this.SQLCommandType =  SqlCommandKind.Update;
				return;
			}
			this.SQLCommandType =  SqlCommandKind.Other;
		}
		#endregion DetermineCallType

		public virtual string ValidateStatement(Enum scope) 
		{
			return null;
		}

		#region Order
		public int SQLOrder
		{
			get {return myOrder; }
			set {myOrder = value; }
		}
		#endregion Order

		#region SQLStmntBody
		public string SQLStmntBody 
		{
			get {return mySQLStmntBody; }
			set {mySQLStmntBody = value; }
		}
		#endregion SQLStmntBody

		#region SQLCursorDecl
		public string SQLCursorDecl 
		{
			get {return myHoldCursorDecl; }
			set {myHoldCursorDecl = value; }
		}
		#endregion SQLCursorDecl

		#region Name
		public string Name 
		{
			get {return myName; }
			// Blank or whitespace-only names are swapped for the next default name, which moves
			// the shared counter forward.
			set 
			{		
				string holdName = null;
				if (value != null)
					holdName = value.Trim();
				if ((holdName == null) || (holdName.Length == 0))
				{
					holdName = NextDefaultName();
				}
				myName = TextUtilities.TrimToNull(holdName); 
			}
		}
		#endregion Name

		#region strip WHERE 
		/// <summary>
		/// This cuts at the first " where " (with its spaces) found anywhere, subqueries included.
		/// For example, "SELECT A FROM T WHERE B=1" becomes "SELECT A FROM T". The index is found
		/// in the trimmed text but cut from the given text, so the input must have no leading
		/// whitespace. ParseStatement's text is already trimmed.
		/// </summary>
		private string StripWhereClause(string fromClause)
		{
			if(fromClause==null)
				return fromClause;
			if(fromClause.Trim().Length == 0)
				return fromClause;
			int i = fromClause.Trim().ToLower().IndexOf(" where ");
			if(i==-1)
				return fromClause;
			else
				return fromClause.Substring(0,i);	
		}	
		#endregion strip WHERE 


		public string SQLReturnType
		{
			get {return myReturnTypeString; }
			// The localized display string is mapped to a fixed keyword in SQLRtrnType. An
			// unmatched string is still stored here, but it leaves the previous keyword in place.
			// The default comes from the same CLIENT resource key, so it maps to ReturnTypeClient.
			set
			{
				if (value == null || value == "") 
					value = m_defaultReturnType;

				if (value.Equals(CNLS.loadString("SP_SQL_RETURN_CALLER")))
					this.myReturnType = ReturnTypeCaller;
				else if (value.Equals(CNLS.loadString("SP_SQL_RETURN_CLIENT")))
					this.myReturnType = ReturnTypeClient;
				else if (value.Equals(CNLS.loadString("SP_SQL_RETURN_NONE")))
					this.myReturnType = ReturnTypeNone;

				myReturnTypeString = value;
			}
		}


		public string SQLRtrnType
		{
			get 
			{
				return this.myReturnType;
			}
		}


		public string SQLSpecialHandlers
		{
			get {return mySpecialHandlers; }
			set {mySpecialHandlers = value; }
		}

		public virtual string SQLStatement
		{
			get {return rawStatement; }
			set 
			{
				// Only one trailing ';' is removed, and only when it is the very last character:
				// "A;;" becomes "A;", and "A; " keeps its semicolon.
				if(value != null)
				{
					if (value.EndsWith(";"))
						value = value.Substring(0, value.Length - 1);
				}
				rawStatement = value; 
			}
		}


		public string SQLSpecialVariableDecls
		{
			get {return mySpecialVariableDecls; }
			set {mySpecialVariableDecls = value; }
		}

		protected virtual string DefaultSQLName
		{
			get
			{
				return m_defaultSQLName;
			}
		}

		//Returns the next default statement name
		public String NextDefaultName()
		{
			// With the base DefaultSQLName and a fresh counter, successive calls return
			// "DB2_SP_SQL1", "DB2_SP_SQL2" and so on.
			string sqlName = this.DefaultSQLName + mySQLNumber.ToString();
			mySQLNumber++;
			return sqlName;
		}

		public override string GetIdentifier()
		{
			return TextUtilities.TrimToNull(myName);
		}

		/// <summary>
		/// Returns null when the text is unchanged since the last call. If the query reports
		/// errors, parameters are instead built from the names TextUtilities.GetParameterNames finds in the
		/// statement, and the error is cleared on tables.
		/// </summary>
		public ArrayList GetBoundParameters(DataObjectBase tables, out string errors)
		{
			errors = null;
			if(!SQLTextDirty)
				return null;

			// This assumes the returned list holds ParameterDefinition objects, because the loop
			// below casts each item to that type.
			ArrayList requestedData = tables.QueryRecords(this.rawStatement, out errors, false);
			if(errors != null)
			{
				requestedData.Clear();
				tables.LastError = null;
				SortedList dataRequests = TextUtilities.GetParameterNames(rawStatement, Name);
				if(dataRequests == null)
					return requestedData;

				foreach (object dataRequest in dataRequests.Keys)
				{
					ParameterDefinition newParameter = new ParameterDefinition(dataRequest as string);
					newParameter.AllowNameChange = true;
					requestedData.Add(newParameter);
				}
			}

			foreach (ParameterDefinition myParameter in requestedData)
			{
				// Every parameter, whether queried or built from names, records this statement
				// under its current Name.
				myParameter.BoundStatements.Add(Name, this);
			}

			return requestedData;
		}

		/// <summary>
		/// Builds SQLStmntBody from SQLStatement by walking every '?' and ':' in text order. Each
		/// '?' becomes the GetName() text of the pvars entry at the current index, padded with spaces, or
		/// nothing once pvars runs out. Each ':' keeps the host variable text read from that point
		/// and uses up two pvars slots instead of one.
		/// </summary>
		public void ReplaceParameterMarkers(SortedList pvars, string tableName)
		{
			string replacement;
			int paramIndex;
			string body;
			string stmtSQL;
			string markerKind;
			UniqueNameParameter myHostVariable;
			int cursor;
			int i;

			stmtSQL = this.SQLStatement;

			// This is keyed by character position, so '?' and ':' markers come out in text order
			// whichever loop found them.
			SortedList myTable = new SortedList();

			cursor = stmtSQL.IndexOf("?");
			while (cursor !=  -1)
			{
				myTable.Add(cursor, "Q");
				cursor = stmtSQL.IndexOf("?", cursor + 1);
			}

			cursor = stmtSQL.IndexOf(":");
			while (cursor !=  -1)
			{
				myTable.Add(cursor, "C");
				cursor = stmtSQL.IndexOf(":", cursor + 1);
			}

			body = null;
			paramIndex = 0;
			IEnumerator anEnum = myTable.Keys.GetEnumerator();
			i = 0;
			replacement = null;

			while (anEnum.MoveNext()) 
			{
				cursor = (int) anEnum.Current;
				// For example, for "SELECT * FROM T WHERE A = ? AND B = ?" with entries named P1
				// and P2 under keys 0 and 1, the body becomes "SELECT * FROM T WHERE A =  P1  AND
				// B =  P2".
				markerKind = (string)myTable[cursor];

				if (paramIndex >= pvars.Count)
				{
					replacement = null;
				}
				else
				{
					// The SortedList indexer looks up by key, so pvars must be keyed by the
					// integers 0, 1, 2 and so on.
					myHostVariable = (UniqueNameParameter)pvars[paramIndex];
					replacement = " " + myHostVariable.GetName() + " ";
				}

				body += this.SQLStatement.Substring(i, cursor - i);

				if (!markerKind.Equals("Q"))
				{
					// For a ':' marker, the host variable text read at that point replaces the
					// marker. The scan then skips past that text, and one extra slot is used up,
					// so a '?' after it takes the entry two keys further on.
					replacement = DataObjectBase.ReadArgumentText(this.SQLStatement.Substring(cursor), 0);
					cursor += replacement.Length;
					paramIndex++;
				}

				body += replacement;
				i = cursor + 1;
				paramIndex++;
			}

			// paramIndex stays zero only when no marker was found. In that case body is still
			// null, so the trimmed statement is used as is.
			if (paramIndex == 0)
			{
				SQLStmntBody = this.SQLStatement.Trim();
				return;
			}

			// When the last marker is the final character, i equals Length and Substring returns
			// an empty string.
			if (i <= this.SQLStatement.Length)
				body += this.SQLStatement.Substring(i);

			SQLStmntBody = body.Trim();
			return;
		}

		#region constructor with XmlNode
		public ProcedureStatement(XmlNode element)
		{
			// Missing ORDER, SQLNAME, RETURNTYPE or SQL child elements make SelectSingleNode
			// return null here. The same four names are written by WriteXml and AppendXmlNode.
			this.SQLOrder = XmlConvert.ToInt32(element.SelectSingleNode("ORDER").InnerText.Trim());
			this.Name = TextUtilities.NormalizeName(element.SelectSingleNode("SQLNAME").InnerText);
			this.SQLReturnType = element.SelectSingleNode("RETURNTYPE").InnerText.Trim();
			// The raw field is assigned directly, so the setter's trailing-semicolon stripping
			// does not apply to loaded text.
			rawStatement = element.SelectSingleNode("SQL").InnerText.Trim();
		}
		#endregion constructor with XmlNode

		#region WriteXml(XmlTextWriter)
		public void WriteXml(XmlTextWriter xmlOut)
		{
			xmlOut.WriteStartElement("SQL_STATEMENT");
			// Unlike AppendXmlNode, this writes the unescaped form of Name.
			xmlOut.WriteElementString("SQLNAME", TextUtilities.Unescape(Name));
			xmlOut.WriteElementString("RETURNTYPE", this.SQLReturnType);
			xmlOut.WriteElementString("SQL", rawStatement);
			xmlOut.WriteElementString("ORDER", XmlConvert.ToString(this.SQLOrder));
			xmlOut.WriteEndElement();
		}
		#endregion WriteXml(XmlTextWriter)

		private void AdjustRetNone()
		{
			string endVariable = TextUtilities.Unescape(Name);
			// For a name DB2_SP_SQL1, this gives AT_DB2_SP_SQL1_END before normalization. The
			// handler sets that flag to 1 once the cursor runs out of rows.
			endVariable = "AT_" + endVariable + "_END";
			endVariable = TextUtilities.Unescape(TextUtilities.NormalizeName(endVariable));

			string code;

			code = "-- " + CNLS.loadString("CODE_GEN_NON_RTRN_COMMENT");
			code = code + "\r\nDECLARE " + endVariable + " \tINT\tDEFAULT\t0;";
			this.mySpecialVariableDecls += code;

			//Create Code for Cursor decl
			code = "DECLARE\t" + Name + " CURSOR FOR\r\n";
			code = code + "\t" + SQLStmntBody + ";";

			// Host-variable colons are turned into spaces only in the declaration. The resulting
			// SQLStmntBody holds the OPEN and CLOSE code, with the fetch loop left as comments.
			SQLCursorDecl = code.Replace(":", " ");

			code = "-- " + CNLS.loadString("CODE_GEN_NON_RTRN_CODE_CMNT1") + "\r\n";
			code = code + "DECLARE CONTINUE HANDLER FOR not found SET " + endVariable + " = 1;";
			this.mySpecialHandlers += code;

			code = "-- " + CNLS.loadString("CODE_GEN_NON_RTRN_CMNT4") + "\r\n";
			code = code + "OPEN " + Name + ";\r\n";
			code = code + "\r\n-- " + CNLS.loadString("CODE_GEN_NON_RTRN_CODE_CMNT2") + "\r\n";
			code = code + "-- FETCH " + Name + " INTO <var1> <var2> ...;\r\n";
			code = code + "-- WHILE (" + endVariable + " = 0) DO\r\n";
			code = code + "--\t" + CNLS.loadString("CODE_GEN_NON_RTRN_CODE_CMNT3") + "\r\n";
			code = code + "--\tFETCH " + Name + " INTO <var1> <var2> ...;\r\n";
			code += "-- END WHILE;\r\n\r\n";
			code = code + "CLOSE " + Name + ";\r\n";

			SQLStmntBody = code;
		}

		private void AdjustRetCaller()
		{
			string cursorDecl;
			string stmntBody;

			stmntBody = SQLStmntBody;

			//adjust accordingly for host variables
			if (stmntBody != null && stmntBody.IndexOf(":") != -1)
			{
				stmntBody = stmntBody.Replace(":", " ");
			}

			//Create Code for Cursor decl
			cursorDecl = "DECLARE " + Name + " CURSOR ";

			// EmitForClause leaves out the WITH RETURN TO CALLER clause and gives a plain cursor
			// that the procedure does not return.
			if(EmitForClause)
				cursorDecl = cursorDecl + " FOR \r\n\t" + stmntBody + ";";
			else
				cursorDecl = cursorDecl + " WITH RETURN TO CALLER FOR \r\n\t" + stmntBody + ";";

			SQLCursorDecl = cursorDecl;

			OpenCursor();
		}


		private void AdjustRetClient()
		{
			string cursorDecl;

			//Create Code for Cursor decl
			cursorDecl = "DECLARE " + Name + " CURSOR ";

			if(EmitForClause)
				cursorDecl = cursorDecl + " FOR \r\n\t" + SQLStmntBody + ";";
			else
				cursorDecl = cursorDecl + "WITH RETURN FOR \r\n\t" + SQLStmntBody + ";";

			// Here the colon replacement covers the whole declaration, including Name, whereas the
			// caller path replaces colons only in the body.
			SQLCursorDecl = cursorDecl.Replace(":", " ");

			OpenCursor();
		}


		private void OpenCursor()
		{			
			string openCode = "\r\n-- " + CNLS.loadString("CODE_GEN_OPEN_CURSOR_COMMENT") + "\r\n";
			openCode = openCode + "OPEN " + Name + ";";
			// This overwrites the body that the cursor declaration was built from. From here on,
			// SQLCursorDecl holds the query and SQLStmntBody holds only the OPEN code.
			SQLStmntBody = openCode;
		}

		public virtual string GenerateStatementBody()
		{
			string stmntBody;

			// The cursor declaration is reset for each call, but the handler and variable text
			// that AdjustRetNone appends is not.
			this.SQLCursorDecl = null;	//new statement set

			stmntBody = this.SQLStmntBody;
			if (stmntBody == null || stmntBody.Trim().Length == 0)
				return null;

			stmntBody = stmntBody.Trim();
			SQLStmntBody = stmntBody;

			// Non-SELECT text is emitted inline with colons replaced by spaces and a semicolon
			// added. SELECT text is routed by the fixed return keyword, and anything other than
			// NONE or CALLER falls through to the client form.
			if (!stmntBody.ToUpper().StartsWith("SELECT"))
				SQLStmntBody = "\r\n" + SQLStmntBody.Replace(":", " ") + ";";
			else if(this.SQLRtrnType.Equals(ReturnTypeNone))
				AdjustRetNone();
			else if(this.SQLRtrnType.Equals(ReturnTypeCaller))
				AdjustRetCaller();
			else
				AdjustRetClient();

			return this.SQLStmntBody;
		}

		#region ExecutableStatement
		public bool SelectedStatementForReturn
		{
			get {return this.mySelectedforReturn; }
			set {this.mySelectedforReturn = value; }
		}
		#endregion ExecutableStatement

		public SortedList ParseStatement(bool firstColumnOnly, DbConnectionContext connection, out bool isResolved, bool forceSelect, bool selectForValues) 
		{
			isResolved = true;

			if (!this.SelectedStatementForReturn)
				return null;

			// A null statement is taken as empty text.
			string stmtSQL = (this.SQLStatement ?? "").Trim();

			if ((stmtSQL == null || stmtSQL == "") && !firstColumnOnly)
				return null;

			// Text that begins with none of these keywords is treated as an expression. "CURRENT
			// DATE;" becomes "VALUES(CURRENT DATE)", since the semicolon just before the closing
			// parenthesis is removed. With forceSelect or selectForValues it becomes "Select
			// CURRENT DATE from SYSIBM.SYSDUMMY1".
			if (!stmtSQL.ToUpper().StartsWith("VALUES") &&
				!stmtSQL.ToUpper().StartsWith("SELECT") &&
				!stmtSQL.ToUpper().StartsWith("INSERT") &&
				!stmtSQL.ToUpper().StartsWith("UPDATE") &&
				!stmtSQL.ToUpper().StartsWith("DELETE"))
			{
				if (!forceSelect && !selectForValues)
				{
					stmtSQL = "VALUES(" + stmtSQL + ")";
					char stmtTermChar = stmtSQL[stmtSQL.Length - 2];
					if(stmtTermChar.Equals(';'))
					{
						stmtSQL = stmtSQL.Remove(stmtSQL.Length - 2, 1);	//remove the ';'
					}
				}
				else
				{
					if (stmtSQL.EndsWith(";"))
						stmtSQL = stmtSQL.Remove(stmtSQL.Length - 1);
					stmtSQL = "Select " + stmtSQL + " from SYSIBM.SYSDUMMY1";
				}
			}

			SortedList columns = new SortedList();
			int position = 0;

			stmtSQL = StripWhereClause(stmtSQL);
			// This expects a flat list that alternates a column name and a ColumnTypeMapper. The
			// loop below reads them two at a time.
			ArrayList tList = connection.ReadCatalogEntries(stmtSQL, out isResolved);

			// When no columns come back, a single placeholder pair stands in, so callers always
			// get at least one column.
			if (tList.Count == 0)
			{
				tList.Add(DefaultColumnName);
				ColumnTypeMapper defaultType = ColumnTypeMapper.Parse(ColumnTypeMapper.PlaceholderTypeName);
				defaultType.GetTypeName();
				defaultType.GetSize();
				tList.Add(defaultType);
			}

			int index = 0;
			int columnNumber = 0;

			while (index < tList.Count)
			{
				columnNumber++;
				SortedList listItem = new SortedList();
				string columnName = (string)tList[index++];
				ColumnTypeMapper columnType = (ColumnTypeMapper)tList[index++];

				// Null names and generated names beginning with "Expr" are replaced by their
				// 1-based position. For example, the second column becomes "c2".
				if (columnName == null || columnName.StartsWith("Expr"))
					columnName = "c" + columnNumber.ToString();

				listItem.Add(0, columnName);
				listItem.Add(1, columnType);
				// Each entry maps a 0-based position to a small list, with key 0 holding the name
				// and key 1 holding the type.
				columns.Add(position++, listItem);

				if (firstColumnOnly)
					return columns;
			}

			return columns;
		}

		public void AppendXmlNode(XmlDocument dom, XmlNode parentNode)
		{
			XmlNode statementNode = this.AppendElement(dom, "SQL_STATEMENT", parentNode);
			XmlNode fieldNode = AppendElement(dom, "SQLNAME", statementNode);
			fieldNode.InnerText = Name;
			fieldNode = AppendElement(dom, "RETURNTYPE", statementNode);
			fieldNode.InnerText = SQLReturnType;
			fieldNode = AppendElement(dom, "SQL", statementNode);
			fieldNode.InnerText = rawStatement;
			fieldNode = AppendElement(dom, "ORDER", statementNode);
			fieldNode.InnerText = this.SQLOrder.ToString();
		}

		private XmlNode AppendElement(XmlDocument dom, string elementName, XmlNode includedIn)
		{
			// Without a parent, the node goes under the document element, which must already
			// exist.
			XmlNode result = dom.CreateNode(XmlNodeType.Element, elementName, "");
			if (includedIn != null)
			{
				includedIn.AppendChild(result);
			}
			else
			{
				dom.DocumentElement.AppendChild(result);
			}
			return result;
		}
	}
}
