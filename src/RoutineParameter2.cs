/*
 * Models one routine parameter on top of ColumnDefinition: its mode, how its type is stated (an
 * SQL type, LIKE a column, or REFERENCES), array details and a default value. LoadFromXml fills
 * this state from a catalog XML node. It reads name, mode, ordinal, type, length, scale, precision
 * and default, each tag tried in uppercase and often lowercase. The Build methods then turn that
 * state into declaration text, adding any problem with the parameter name to an out message
 * instead of stopping. Array details are read only for the "UW" platform at server version 9.7 or
 * later, and BuildDefinition writes the array type name whenever ArraySize is positive.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.db2vcxml;
using VSDataType = IBM.Data.Tools.DataType.Common.VSDataType;


namespace IBM.Data.Tools.BravoZa
{
    /// <summary>
    /// The fixed GUID gives the class a stable identity for COM interop.
    /// </summary>
    [Guid("B41C9CF5-4412-432b-ABEC-94AD77723740")]
	public class RoutineParameter2 : ColumnDefinition, IParameter
	{
		#region Fields and Constructors
		public static int ObjectCount = 0;
		[XmlElement(DataType="ParamMode")]
		public ParamMode Mode = ParamMode.IN;
		protected string m_Like_OwnerName=null;
		protected string m_Like_TableName=null;
		protected string m_Like_ColumnName=null;
		/// <summary>
		/// The style is held as localized display text, not a code; BuildSqlClause and
		/// BuildTypeClause compare it case-insensitively against the same resource strings to
		/// choose a branch.
		/// </summary>
		protected string m_DataTypeStyle = CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL");
		protected string m_References_Type = CNLS.loadString("IDS_PARAM_REF_TEXT");
		private string m_DefaultValue=null;
		/// <summary>
		/// Only read in the REFERENCES branch of BuildSqlClause, where true appends " DEFAULT
		/// NULL".
		/// </summary>
		protected bool referencesDefaultNull = false;

        [XmlElement(DataType = "bool")]
        public bool References_DefaultNull
        {
            get { return referencesDefaultNull; }
            set { referencesDefaultNull = value; }
        }

		/// <summary>
		/// LoadFromXml fills the array fields below; a positive arraySizeValue makes
		/// BuildDefinition write arrayTypeName in place of the column declaration.
		/// </summary>
		protected bool arrayTypeFlag = false ; 
		protected bool arraySupportFlag = false ; 
		protected string ownerTypeValue = null ; 
		protected string arrayTypeName = null ; 
		protected int arraySizeValue = 0;

        [XmlElement(DataType = "bool")]
        public bool isArrayType
        {
            get { return arrayTypeFlag; }
            set { arrayTypeFlag = value; }
        }

        [XmlElement(DataType = "bool")]
        public bool isArraySupport
        {
            get { return arraySupportFlag; }
            set { arraySupportFlag = value; }
        }
        [XmlElement(DataType = "string")]
        public string OwnerType
        {
            get { return ownerTypeValue; }
            set { ownerTypeValue = value; }
        }
        [XmlElement(DataType = "string")]
        public string ArrayType
        {
            get { return arrayTypeName; }
            set { arrayTypeName = value; }
        }
        [XmlElement(DataType = "int")]
        public int ArraySize
        {
            get { return arraySizeValue; }
            set { arraySizeValue = value; }
        }
		
        [XmlElement(DataType = "string")]
        public string DataTypeStyle
        {
              get { return m_DataTypeStyle; }
              set { m_DataTypeStyle = value; }
        }

        [XmlElement(DataType = "string")]
        public string Like_OwnerName
        {
              get { return m_Like_OwnerName; }
              // Null or whitespace-only input is stored as null; any other input goes through
              // TrimToNull, so the LIKE name builder sees either null or that result.
              set { if(value!=null && value.Trim().Length>0)
                      m_Like_OwnerName=TextUtilities.TrimToNull(value);
                    else  m_Like_OwnerName=null;
                  }
        }

        [XmlElement(DataType = "string")]
        public string Like_TableName
        {
              get { return m_Like_TableName; }
              set { if(value!=null && value.Trim().Length>0)
                      m_Like_TableName=TextUtilities.TrimToNull(value);
                    else
                      m_Like_TableName=null;}
        }

        [XmlElement(DataType = "string")]
        public string Like_ColumnName
        {
              get { return m_Like_ColumnName; }
              set { if(value!=null && value.Trim().Length>0)
                     m_Like_ColumnName=TextUtilities.TrimToNull(value);
                    else
                      m_Like_ColumnName=null;}
        }

        [XmlElement(DataType = "string")]
        public string References_Type
        {
              get { return m_References_Type ; }
              set { m_References_Type=value;}
        }
        
        /// <summary>
        /// Name starts empty until a caller or LoadFromXml sets it.
        /// </summary>
        public RoutineParameter2(VSConnection vsConnectInst) : base(vsConnectInst)
        {
            Name = "";			
        }

        //whether the parameter mode is written in front of the name
        public bool IncludeParamMode = true;
        /// <summary>
        /// isIn sets IncludeParamMode, which the two short builders pass on as their isIn argument.
        /// </summary>
        public RoutineParameter2(VSConnection vsConn, bool isIn) : base(vsConn)
        {
            Name = "";			
            IncludeParamMode = isIn;
        }

        public string BuildDefinition(VSConnection conn, out string message)
        {
            // Uses single spaces (determinism false) and passes false for the null indicator flag.
            return BuildDefinition(IncludeParamMode,false,false,conn,false,out message);
        }

        public string BuildFullDefinition(VSConnection conn, out string message)
        {
            // Goes through BuildSqlClause, so the LIKE and REFERENCES styles are honoured here,
            // unlike in BuildDefinition.
            return BuildSqlClause(IncludeParamMode,false,false,conn,false,out message);
        }

        /// <summary>
        /// Blanks out the text in the first pair of parentheses of the formal type declaration. For
        /// example, "VARCHAR(20)" becomes "VARCHAR()".
        /// </summary>
        public string StripTypeLength(VSConnection conn)
        {
            int strtIndex=0, endIndex=0;
            string fText=Binding.DataType.GetFormalDecl(false, false);
            if(fText!=null && fText.Length!=0)
            {
                fText = fText.Trim();
                strtIndex=fText.IndexOf("(",0);
                endIndex=fText.IndexOf(")",0);
                // For "VARCHAR(20)", strtIndex is 7 and endIndex is 10; the gap of 3 is more than
                // 1, so the result is "VARCHAR(" + ")" + "". Text without parentheses gives -1 and
                // -1 and is left as it is, and so is text that already has "()".
                if(endIndex - strtIndex > 1)
                    fText=fText.Substring(0,strtIndex+1)+")"+fText.Substring(endIndex+1,fText.Length - (endIndex+1));
            }
            return fText;
        }

		/// <summary>
		/// Generate the declaration string of the parameter, using the array type name for array parameters.
		/// </summary>
		public string BuildDefinition(bool isIn, bool determinism, bool asPredicate, 
										VSConnection conn, bool useNullAsIND, out string message)
		{
			message = "";
			string ret = null;

			// The mode keyword is written only when isIn is set. determinism chooses tab-aligned
			// layout over single spaces, here and after the name.
			if (isIn)
			{
				ret = Mode.ToString();

				if (determinism)
					ret = ret + "\t";
				else
					ret = ret + " ";
			}

			// An invalid name does not stop the build; the error text is added to message with a
			// CRLF and the name is still written.
			if (!IdentifierValidator.IsValidIdentifier(Name))
				message = message + CNLS.loadString("USER_ERROR_PARAM_NAME") + "\r\n";

			ret = ret + Name;

			if (determinism)
				ret = ret + "\t\t";
			else
				ret = ret + " ";

			// Without a connection the result is only the mode, the name and a trailing separator,
			// e.g. "IN P1 ".
			if (conn == null)
				return ret;

			// An array parameter is declared by its array type name alone; BuildColumnDeclaration
			// is skipped.
			if (arraySizeValue > 0)
			{
				ret = ret + arrayTypeName;
			}
			else
			{
				ret = ret + BuildColumnDeclaration(conn, useNullAsIND);
			}
          
			// The default is appended in both branches, so an array parameter can also carry one.
			if (DefaultValue!=null && DefaultValue.Length!=0)
			{
				// capture the default value
				ret= ret + " DEFAULT " + DefaultValue;
			}

			return ret ;
		}

		/// <summary>
		/// Generate the declaration string of the parameter, honouring the LIKE and REFERENCES styles.
		/// </summary>
		public string BuildSqlClause(bool isIn, bool determinism, bool asPredicate, 
										VSConnection conn, bool useNullAsIND, out string message)
		{
			message = "";
			string ret = null;

			if (isIn && string.Compare(Mode.ToString(), CNLS.loadString("PARAM_TYPE_IN"), true) == 1)
			{
				ret = Mode.ToString();

				if (determinism)
					ret = ret + "\t";
				else
					ret = ret + " ";
			}

			if (!IdentifierValidator.IsValidIdentifier(Name))
				message = message + CNLS.loadString("USER_ERROR_PARAM_NAME") + "\r\n";

			ret = ret + Name;

			if (determinism)
				ret = ret + "\t\t";
			else
				ret = ret + " ";

			if (conn == null)
				return ret;

			// If the style matches none of the three resource strings, the result ends after the
			// name and separator with no type.
			if (string.Compare(DataTypeStyle , CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL") , true)==0)
			{
                ret=ret+BuildColumnDeclaration(conn, useNullAsIND);

				if (DefaultValue != null && DefaultValue.Length != 0)
					ret = ret + " DEFAULT " + DefaultValue;
			}
			else if (string.Compare(DataTypeStyle , CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_LIKE") , true)==0)
			{
				// Each non-empty part that follows replaces qname with a longer qualified form.
				// Column "C" alone gives "C", table "T" gives "T.C", and owner "S" with table "T"
				// gives "S.T.C".
				string qname = "";

				if (Like_ColumnName != null && Like_ColumnName.Length != 0)
				{
					qname = qname + Like_ColumnName;
				}

				if (Like_TableName != null && Like_TableName.Length != 0)
				{
					qname=Like_TableName+"."+Like_ColumnName;
				}

				if (Like_OwnerName != null && Like_OwnerName.Length != 0)
				{
					qname=Like_OwnerName+"."+Like_TableName+"."+Like_ColumnName;
				}

				ret = ret + "LIKE " + qname;

				if (DefaultValue != null && DefaultValue.Length != 0)
					ret = ret + " DEFAULT " + DefaultValue;
			}
			else if (string.Compare(DataTypeStyle , CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_REF") , true)==0)
			{
				// The REFERENCES form ignores DefaultValue; only References_DefaultNull can add a
				// default here.
				string refType="";

                if(References_Type != null && References_Type.Length>0)
                    refType=refType+References_Type;

                ret=ret+"REFERENCES "+refType;

				if (References_DefaultNull)
					ret = ret + " DEFAULT NULL";
			}

 			return ret ;
		}

        /// <summary>
		/// Generate the type part of the parameter declaration.
		/// </summary>
		public string BuildTypeClause(bool useTabs, VSConnection conn, out string message)
		{
			message = "";
			// ret starts null, and C# concatenation treats null as empty, so the result begins
			// with the separator alone.
			string ret = null;
			if (useTabs)
				ret = ret + "\t\t";
			else
				ret = ret + " ";

			if (conn == null)
				return ret;

			// There is no LIKE branch here, so a LIKE style yields only the separator; defaults
			// are never written by this method.
			if (string.Compare(DataTypeStyle , CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL") , true )==0)
			{
				ret=ret+BuildColumnDeclaration(conn, false);
			}
			else if (string.Compare(DataTypeStyle , CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_REF") , true)==0)
			{
				string refType="";
				if (References_Type != null && References_Type.Length != 0)
				{
					refType+=References_Type;
				}

				ret=ret+"REFERENCES "+refType;
			}
 		
 			return ret ;
		}
		#endregion Fields and Constructors

        #region Properties

        public string DataType
        {
            get 
            { 
                // Without a binding the type reads as an empty string, which LoadFromXml's Equals
                // and ToUpper checks can handle.
                if (Binding == null)
                {
                    return "";
                }
                else
                {
                    // The type is returned in formatted user-identifier form, so the VSDataType
                    // comparisons in LoadFromXml run against this formatted text.
                    return SQLIdentifierFormatter.FormatUserIdentifier(Binding.Type);
                }
            }
            set
            {
                Binding.Type = value;
            }
        }

        public override string DefaultValue
        {
            get 
            { 
                return m_DefaultValue; 
            }
            set 
            {
                // Blank input is stored as null, while other input is kept untrimmed; the builders
                // test for null or empty before writing " DEFAULT ".
                if (value!=null && value.Trim().Length > 0)
                {
                    m_DefaultValue=value;
                }
                else
	            {
                    m_DefaultValue = null;
                }
            }
        }
        #endregion Properties

		#region Methods
		/// <summary>
		/// Copies the Parameter information from the XmlNode to this instance.
		/// </summary>
		public void LoadFromXml(XmlNode xmlElement) 
		{
			XmlNode scaleNode = null;
			// Reset on each load so that a node without ARRAY_LENGTH is read as a scalar
			// parameter.
			isArrayType=false;

			// Array support needs platform "UW" (case-insensitive) and a server version of at
			// least 9.7: 9.7 and 10.1 pass, 9.5 does not. On other platforms arraySupportFlag
			// keeps its previous value.
			if (string.Compare(this.VsConnInst.DataConn.DbPlatformName,"UW",true)==0)
			{
				int majorVer = 0; int minorVer = 0;
				UIUtilities.getDBMajorMinorVersion(this.VsConnInst.DataConn.ServerVersion, out majorVer, out minorVer);

				if (majorVer > 9 || (majorVer == 9 && minorVer >= 7))
				{
					arraySupportFlag = true;

					if (TextUtilities.GetNodeText(xmlElement, "OWNERTYPE") != null)
						OwnerType = TextUtilities.GetNodeText(xmlElement, "OWNERTYPE");

					// An ARRAY_LENGTH tag, in either case, marks the parameter as an array. Its
					// text must be an integer, because Convert.ToInt32 throws otherwise.
					scaleNode = xmlElement.SelectSingleNode("ARRAY_LENGTH");
					if (scaleNode == null)
						scaleNode = xmlElement.SelectSingleNode("array_length");

					if (scaleNode != null)
					{
						ArraySize = Convert.ToInt32(scaleNode.InnerXml);
						isArrayType = true;

						string sourceType = TextUtilities.GetNodeText(xmlElement, "SOURCETYPE");
						if (sourceType == null)
							sourceType = TextUtilities.GetNodeText(xmlElement, "sourcetype");

						// For an array, SOURCETYPE gives the element type held in DataType, and
						// TYPENAME gives the array type name written by BuildDefinition.
						this.DataType = getDataType(sourceType);
						ArrayType = TextUtilities.GetNodeText(xmlElement, "TYPENAME");
						if (ArrayType == null)
							ArrayType = TextUtilities.GetNodeText(xmlElement, "typename");

						// Element length and scale come from the DATATYPE_ tags; the plain LENGTH
						// and SCALE tags are read only for scalar parameters.
						scaleNode = xmlElement.SelectSingleNode("DATATYPE_LENGTH");
						if (scaleNode == null)
							scaleNode = xmlElement.SelectSingleNode("datatype_length");
						if (scaleNode != null)
							Length = Convert.ToInt32(scaleNode.InnerXml);

						scaleNode = null;
						scaleNode = xmlElement.SelectSingleNode("DATATYPE_SCALE");
						if (scaleNode == null)
							scaleNode = xmlElement.SelectSingleNode("datatype_scale");
						if (scaleNode != null)
							Scale = Convert.ToInt32(scaleNode.InnerXml);
					}
				}
			}

            Name = TextUtilities.GetNodeText(xmlElement, "PARMNAME");
			if (Name == null)
				Name = TextUtilities.GetNodeText(xmlElement, "parmname");
			// need to clean up the delimiters in object names
			Name=SQLIdentifierFormatter.FormatModelIdentifier(Name);

			// PARM_MODE is only looked up in uppercase. "IN" or "P" maps to IN, "OUT" or "O" to
			// OUT, and any other text to INOUT; without the tag, Mode keeps its current value.
			string mode = TextUtilities.GetNodeText(xmlElement, "PARM_MODE");
			if (mode != null)
			{
				mode = mode.ToUpper();
				if (mode.Equals("IN") || mode.Equals("P"))
					Mode = ParamMode.IN;
				else if (mode.Equals("OUT") || mode.Equals("O"))
					Mode = ParamMode.OUT;
				else
					Mode = ParamMode.INOUT;
			}

			// The lowercase ORDINAL tag is tried only when the uppercase one gives 0.
			Sequence = int.Parse(TextUtilities.GetNumberText(xmlElement, "ORDINAL"));
			if (Sequence == 0)
				Sequence = int.Parse(TextUtilities.GetNumberText(xmlElement, "ordinal"));

			scaleNode = null;
			scaleNode = xmlElement.SelectSingleNode("UDSCHEMA");
			if (scaleNode != null)
				DataTypeSchema = SQLIdentifierFormatter.FormatModelIdentifier(scaleNode.InnerXml);

			scaleNode = null;
			if (!isArrayType)
			{
				string typeName = TextUtilities.GetNodeText(xmlElement, "TYPENAME");
				if (typeName == null)
					typeName = TextUtilities.GetNodeText(xmlElement, "typename");

				this.DataType = getDataType(typeName);

				scaleNode = xmlElement.SelectSingleNode("LENGTH");
				if (scaleNode == null)
					scaleNode = xmlElement.SelectSingleNode("length");
				if (scaleNode != null)
					Length = Convert.ToInt32(scaleNode.InnerXml);

				scaleNode = null;
				scaleNode = xmlElement.SelectSingleNode("SCALE");
				if (scaleNode == null)
					scaleNode = xmlElement.SelectSingleNode("scale");

				// For a timestamp with time zone, the SCALE value is stored as Precision instead
				// of Scale.
				if (this.DataType.Equals(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE) ||
					this.DataType.ToUpper().Equals("TIMESTAMPWITHTIMEZONE") ||
					this.DataType.ToUpper().Equals("TIMESTZ"))
				{
					if (scaleNode != null)
						Precision = Convert.ToInt32(scaleNode.InnerXml);
				}
				else if (scaleNode != null)
				{
					Scale = Convert.ToInt32(scaleNode.InnerXml);
				}
			}

			scaleNode = null;
			scaleNode = xmlElement.SelectSingleNode("COMMENT");
			if (scaleNode != null && scaleNode.InnerXml.Trim().Length != 0)
			{
				string comment = scaleNode.InnerXml;
				UIUtilities.CleanupSpecialChars(ref comment);
				Comment = comment;
			}

			scaleNode = null;
			scaleNode = xmlElement.SelectSingleNode("ISBINARYDATA");
			if (scaleNode != null)
				IsBinaryData = IsStringTypeWithLength(this.DataType, scaleNode.InnerXml);

			scaleNode = null;
			bool isPrecisionSet = false;
			// A non-empty PRECISION tag sets Precision for any type except REAL and DOUBLE, whose
			// precision tag is ignored.
			scaleNode = xmlElement.SelectSingleNode("PRECISION");
			if (scaleNode != null && scaleNode.InnerXml.Length != 0)
			{
				if (!this.DataType.ToUpper().Equals("REAL") && !this.DataType.ToUpper().Equals("DOUBLE"))
				{
					Precision = Convert.ToInt32(scaleNode.InnerXml);
					isPrecisionSet = true;
				}
			}
			else
			{
				// Any exception in this fallback is swallowed and leaves precision as it was.
				try
				{
					// TYPENAME and SOURCETYPE are looked up in uppercase, then lowercase, and a
					// missing one counts as no type.
					string typeName = (TextUtilities.GetNodeText(xmlElement, "TYPENAME") ?? TextUtilities.GetNodeText(xmlElement, "typename") ?? "").ToUpper();
					// the precision of a timestamp is held in its scale
					if ((typeName == "TIMESTAMP" || typeName == "TIMESTMP") && Scale > 0)
					{
						Precision = Scale;
						isPrecisionSet = true;
						Scale = 0;
					}

					// The same move applies to an array whose SOURCETYPE is TIMESTAMP.
					if (isArrayType && ArraySize > 0 &&
						(TextUtilities.GetNodeText(xmlElement, "SOURCETYPE") ?? TextUtilities.GetNodeText(xmlElement, "sourcetype") ?? "").ToUpper() == "TIMESTAMP" &&
						Scale > 0)
					{
						Precision = Scale;
						isPrecisionSet = true;
						Scale = 0;
					}
				}
				catch
				{
				}
			}

			scaleNode = null;
			scaleNode = xmlElement.SelectSingleNode("UNITS");
			if (scaleNode != null)
				Units = scaleNode.InnerXml;

			// Integer types drop any precision and scale. DECIMAL, FLOAT and NUMERIC copy
			// precision into Length and reread SCALE, because the timestamp branch above may have
			// set Scale to 0.
			if (isPrecisionSet)
			{
				if (this.DataType.Equals(VSDataType.SQL_TYPE_INTEGER) ||
					this.DataType.Equals(VSDataType.SQL_TYPE_SMALLINIT) ||
					this.DataType.Equals(VSDataType.SQL_TYPE_BIGINT))
				{
					this.Precision = 0; this.Scale = 0;
				}

				if (this.DataType.Equals(VSDataType.SQL_TYPE_DECIMAL) ||
					this.DataType.Equals(VSDataType.SQL_TYPE_FLOAT) ||
					this.DataType.Equals(VSDataType.SQL_TYPE_NUMERIC))
				{
					Length = base.Precision;
					if (!isArrayType)
						LoadScale(xmlElement);
				}
			}
			else if (this.DataType.Equals(VSDataType.SQL_TYPE_DECIMAL) ||
				this.DataType.Equals(VSDataType.SQL_TYPE_FLOAT) ||
				this.DataType.Equals(VSDataType.SQL_TYPE_NUMERIC))
			{
				// Without a precision tag the length serves as precision. For example, DECIMAL
				// with LENGTH 10 gets Precision 10, and for a scalar Scale is then reloaded from
				// SCALE.
				Precision = this.Length;
				if (!isArrayType)
					LoadScale(xmlElement);
			}

			scaleNode = null;
			scaleNode = xmlElement.SelectSingleNode("DEFAULT");
			// The blank test uses InnerXml, but the stored value is InnerText, so escaped
			// characters reach DefaultValue decoded.
			if (scaleNode!=null && scaleNode.InnerXml.Trim().Length != 0)
			{
				DefaultValue=scaleNode.InnerText;
			}
		}

		/// <summary>
		/// Reads SCALE, then lowercase scale, into Scale; non-numeric text throws.
		/// </summary>
		private void LoadScale(XmlNode xmlElement)
		{
			XmlNode scaleNode = xmlElement.SelectSingleNode("SCALE");
			if (scaleNode == null)
				scaleNode = xmlElement.SelectSingleNode("scale");
			if (scaleNode != null)
				Scale = Convert.ToInt32(scaleNode.InnerXml);
		}
	    
		/// <summary>
		/// Given the typename from XMI, determine what it should really be called.
		/// </summary>
		/// <param name="typeName"> the typename from XMI(not datatype!)</param>
		/// <returns>the datatype we should set this part to</returns>
		private string getDataType(string typeName)
		{
			// Spelled-out catalog type names are matched trimmed and case-insensitively, so
			// "character large object" gives "CLOB". Names with no match are returned unchanged
			// and untrimmed.
			string rtrnVal = typeName;

			if (typeName == null || typeName.Length == 0)
				return rtrnVal;

			if (string.Compare(typeName.Trim(), "DOUBLE-BYTE CHARACTER LARGE OBJECT", true) == 0)
				rtrnVal = "DBCLOB";
			else if (string.Compare(typeName.Trim(), "CHARACTER LARGE OBJECT", true) == 0)
				rtrnVal = "CLOB";
			else if (string.Compare(typeName.Trim(), "BINARY LARGE OBJECT", true) == 0)
				rtrnVal = "BLOB";
			else if (string.Compare(typeName.Trim(), "GRAPHIC VARYING", true) == 0)
				rtrnVal = "VARGRAPHIC";
			else if (string.Compare(typeName.Trim(), "BINARY VARYING", true) == 0)
				rtrnVal = VSDataType.SQL_TYPE_VARBINARY;
			else if (this.VsConnInst.DataConn.DbPlatformName.Equals("IDS"))
			{
				// the mode may be prefixed to the type name
				if (rtrnVal.ToLower().IndexOf("inout") == 0)
				{
					rtrnVal = rtrnVal.Replace("inout", "").Trim();
					rtrnVal = rtrnVal.Replace("INOUT", "").Trim();
				}
				else if (rtrnVal.ToLower().IndexOf("out") == 0)
				{
					rtrnVal = rtrnVal.Replace("out", "").Trim();
					rtrnVal = rtrnVal.Replace("OUT", "").Trim();
				}
			}
			return rtrnVal;
		}

		/// <summary>
		/// Indicates if the binary data flag applies: a character type with a length of 0, -2 or -3, or the value "B"
		/// </summary>
		/// <param name="dataType">datatype of the parameter</param>
		/// <param name="isBinaryData">serialized binary data value</param>
		/// <returns></returns>
		public bool IsStringTypeWithLength(string dataType, string isBinaryData)
		{
			// "CHAR" with "0", or "VARCHAR" with "-2", gives true. "INTEGER" with "0" falls
			// through to the "B" test and gives false. "b" fails the integer conversion, which is
			// caught, and then matches "B".
			if (isBinaryData == null || isBinaryData.Length == 0)
			{
				return false;
			}

			try
			{
				int length = Convert.ToInt32(isBinaryData);
				if (string.Compare(dataType, VSDataType.SQL_TYPE_CHAR, true) == 0 ||
					string.Compare(dataType, VSDataType.SQL_TYPE_CHARACTER, true) == 0 ||
					string.Compare(dataType, VSDataType.SQL_TYPE_VARCHAR, true) == 0 ||
					string.Compare(dataType, VSDataType.SQL_TYPE_LONGVARCHAR, true) == 0 ||
					string.Compare(dataType, VSDataType.SQL_TYPE_LONGVARCHAR_NOSPACE, true) == 0)
				{
					if (length == 0 || length == -2 || length == -3)
					{
						return true;
					}
				}
			}
			catch
			{
			}

			return string.Compare(isBinaryData, "B", true) == 0;
		}

		/// <summary>
		/// validates if the string value passed for nullability is equal to "Y" or "YES"
		/// </summary>
		/// <param name="value">serialized equivalent of programmatic value</param>
		/// <returns>true if value is "Y" or "YES" else false</returns>
		public bool IsYes(string value)
		{
			if (value == null || value.Length == 0)
			{
				return false;
			}
			// The comparison ignores case, so "yes" and "y" also count.
			if (string.Compare(value.ToUpper(), "Y", true) == 0 || string.Compare(value.ToUpper(), "YES", true) == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion Methods
    /// <summary>
    /// Nested in the class; the member names are written verbatim as SQL mode keywords.
    /// </summary>
    public enum ParamMode { IN, OUT, INOUT}
	}
}
