using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;

using IBM.Data.Tools.Utilities.Common;
using DBVC=IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vcmui.nongui.utilities;


namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	///Instances of the Os390Options class contain the advanced options for a DB_ZOS routine.
	/// </summary>	
	public class Os390Options:Core
	{
		//defaults used for new instances
		private static String s_defaultBuildUtility = null;
		/// <summary>
		/// Class-wide defaults. The constructor can overwrite them from saved preferences, so every
		/// later instance starts from the last preference values read, not from these literals.
		/// </summary>
		private static String s_defaultPreCompileOptions = "";
		private static String s_defaultBindOptions = "";
		private static String s_defaultWlmEnvironment = "WLMENV1"; //$NON-NLS-1$
		private static Boolean s_defaultStayResident = false;
		private static String s_defaultCompileOptions = "";
		public static int defaultAsuTimeLimit = 0;
		public static String externalSecurityUser = "USER";
		public static String externalSecurityDefiner = "DEFINER";
		public static String externalSecurityDb2 = "DB2";
		/// <summary>
		/// Initialised to the DB2 external security, but the constructor replaces it with the
		/// saved external security preference when one exists, and it then seeds
		/// OS390ExternalUtility (EXTERNAL_SECURITY).
		/// </summary>
		private static String s_defaultExternalUtility = externalSecurityDb2;

		private String m_sOS390RunTimeOptions = null;
		private String m_sOS390WLMEnv ;
		private String m_sOS390ExternalUtility;
		private Boolean m_fOS390StayResident = false;
	    private String m_sOS390BuildUtility = null;    
		private String m_sOS390BuildOwner;
		private String m_sPreCompileOptions;
		private String m_sOS390CompileOptions;
		private String m_sOS390PreLinkOptions;
		private String m_sLinkOptions;
		private String m_sBindOptions;
		private String m_sRunTimeOptions;
		private String m_sOS390FixedBindOptions;
		private String m_sOS390FixedCompileOptions;
		private String m_sOS390ColID;
		private String m_sOS390ExternalName;
		public String procedureType;
		public int asuTimeLimit;
		public String sqlDataAccess;
		private Boolean m_fActive;
		public static String nativeLabel = CNLS.loadString("OS390_NATIVE"); //$NON-NLS-1$
		public static String externalLabel = CNLS.loadString("OS390_EXTERNAL"); //$NON-NLS-1$
		public static String modifiesSqlLabel = CNLS.loadString("OS390_MODIFIES_SQL_DATA"); //$NON-NLS-1$
		public static String readsSqlLabel = CNLS.loadString("OS390_READS_SQL_DATA"); //$NON-NLS-1$
		public static String containsSqlLabel = CNLS.loadString("OS390_CONTAINS_SQL"); //$NON-NLS-1$
		public XmlNode sourceNode;
		private SortedList m_ldbnames;

		/// <summary>
		/// Initializes an instance of Os390Options, sets its defaults.
		/// </summary>
		public Os390Options():base()
		{
			String buildUtility;
			// Each TryGet call changes the value only when a preference is found; otherwise the
			// previous default is kept.
			if (DBVC.ObjectNameBuilder.TryGetBuildUtility(out buildUtility))
				s_defaultBuildUtility = buildUtility;
			String wlmEnvironment;
			if (DBVC.ObjectNameBuilder.TryGetWlmEnvironment(out wlmEnvironment))
				s_defaultWlmEnvironment = wlmEnvironment;
			String externalSecurity;
			if (DBVC.ObjectNameBuilder.TryGetExternalSecurity(out externalSecurity))
				s_defaultExternalUtility = externalSecurity;
			Boolean stayResident;
			if (DBVC.ObjectNameBuilder.TryGetStayResident(out stayResident))
				s_defaultStayResident = stayResident;
			String runTimeOptions;
			// When runtime options are saved, they fill both the fixed runtime options and the
			// editable runtime options. When none are saved, both the editable runtime options and
			// the fixed bind options stay null.
			if (DBVC.ObjectNameBuilder.TryGetRunTimeOptions(out runTimeOptions))
			{
				m_sRunTimeOptions = runTimeOptions;
				OS390RunTimeOptions = runTimeOptions;
			}
			else
			{
				OS390RunTimeOptions = null;
				m_sOS390FixedBindOptions = null;
			}
			if (DBVC.ObjectNameBuilder.TryGetStayResident(out stayResident))
				s_defaultStayResident = stayResident;
			String buildOwner;
			if (DBVC.ObjectNameBuilder.TryGetBuildOwner(out buildOwner))
				m_sOS390BuildOwner = buildOwner;
			String preCompileOptions;
			if (DBVC.ObjectNameBuilder.TryGetPreCompileOptions(out preCompileOptions))
				s_defaultPreCompileOptions = preCompileOptions;
			String compileOptions;
			if (DBVC.ObjectNameBuilder.TryGetCompileOptions(out compileOptions))
				s_defaultCompileOptions = compileOptions;
			String preLinkOptions;
			if (DBVC.ObjectNameBuilder.TryGetPreLinkOptions(out preLinkOptions))
				m_sOS390PreLinkOptions = preLinkOptions;
			String linkOptions;
			if (DBVC.ObjectNameBuilder.TryGetLinkOptions(out linkOptions))
				m_sLinkOptions = linkOptions;
			String bindOptions;
			if (DBVC.ObjectNameBuilder.TryGetBindOptions(out bindOptions))
				s_defaultBindOptions = bindOptions;

			// The build utility list starts with one entry keyed by the default utility, and
			// stays empty when no build utility default is known.
			m_sOS390BuildUtility = s_defaultBuildUtility;
			m_ldbnames = new SortedList();
			if (s_defaultBuildUtility != null)
				m_ldbnames.Add(s_defaultBuildUtility, s_defaultBuildUtility);
			m_sPreCompileOptions = s_defaultPreCompileOptions;
			m_sBindOptions = s_defaultBindOptions;
			m_sOS390WLMEnv = s_defaultWlmEnvironment;
			m_fOS390StayResident = s_defaultStayResident;
			m_sOS390ExternalUtility = s_defaultExternalUtility;
			asuTimeLimit = defaultAsuTimeLimit;
			sqlDataAccess = modifiesSqlLabel;
			m_sOS390FixedCompileOptions = s_defaultCompileOptions;
			m_sOS390CompileOptions = s_defaultCompileOptions;
			m_sOS390ColID = null;
			procedureType = nativeLabel;
			String collectionId = null;
			// The collection id is read last and stays null if there is no preference. The
			// OS390ColID setter makes the same fallback for null values.
			if (DBVC.ObjectNameBuilder.TryGetCollectionId(out collectionId))
				m_sOS390ColID = collectionId;
		}
		public String OS390ColID{
			get
			{
				// The getter returns the formatted identifier while the field keeps the raw value.
				// Comparisons and XML output therefore use the formatted form.
				return SQLIdentifierFormatter.FormatUserIdentifier(m_sOS390ColID);
			}
			set
			{
				// Only null is replaced by the saved collection id. An empty string from the XML
				// is stored as given.
				if(value == null)
				{
					String collectionId = null;
					if (DBVC.ObjectNameBuilder.TryGetCollectionId(out collectionId))
						value = collectionId;
				}
				m_sOS390ColID = value;
			}//set{}
		}//public String OS390ColID
		
		/// <summary>
		/// Returns the bind options not defined in the page.
		/// </summary>
		public String FixedBindOptions
		{
			get
			{
				return m_sOS390FixedBindOptions;
			}
		}

		/// <summary>
		/// Returns the stored program name that contains the routine implementation,
		/// formatted as a user identifier.
		/// </summary>
		public String OS390ExternalName
		{
			get
			{
				return SQLIdentifierFormatter.FormatUserIdentifier(m_sOS390ExternalName);
			}
			set
			{
				m_sOS390ExternalName = value;
			}
	}

			/// <summary>
		/// Returns all the compile option not defined in the page.
		/// </summary>
		public String FixedCompileOptions
		{
			get
			{
				return m_sOS390FixedCompileOptions;
			}
		}
		
		/// <summary>
		/// Returns all the runtime option not defined in the page.
		/// </summary>
		public String FixedRunTimeOptions
		{
			get
			{
				return m_sRunTimeOptions ;
			}
		}
		
		/// <summary>
		/// the clone of Os390Options
		/// </summary>
		/// <returns>the clone</returns>
		public override Core Clone()
		{
			// base.Clone gives the copy; the settings are then set again through the properties.
			// The build utility list is cloned so that the copy and the original do not share one
			// SortedList. Fixed options, SQL data access, collection id and sourceNode are not
			// reassigned here.
			Os390Options copy = base.Clone() as Os390Options;
			// Properties such as OS390ExternalName return formatted values, so the copy receives
			// the formatted form, not the raw field.
			copy.OS390RunTimeOptions = this.OS390RunTimeOptions;				
			copy.OS390WLMEnv = this.OS390WLMEnv;
			copy.OS390ExternalUtility = this.OS390ExternalUtility;
			copy.OS390StayResident = this.OS390StayResident;
			copy.OS390BuildOwner = this.OS390BuildOwner;
			copy.OS390PreCompileOptions = this.OS390PreCompileOptions; 
			copy.OS390CompileOptions = this.OS390CompileOptions; 
			copy.OS390PreLinkOptions = this.OS390PreLinkOptions;			
			copy.OS390LinkOptions   = this.OS390LinkOptions;   	
			copy.OS390BindOptions   = this.OS390BindOptions;						 	 
			copy.OS390BuildUtilityList = (SortedList)this.OS390BuildUtilityList.Clone(); 
			copy.OS390BuildUtility = this.OS390BuildUtility;
			copy.OS390ExternalName = this.OS390ExternalName;
			copy.ProcedureType = this.ProcedureType;		
			copy.AsuTimeLimit = this.AsuTimeLimit;     		
			copy.IsActive = this.IsActive;																	  			
			return copy; 
		}
		
		/// <summary>
		/// Returns OS390ProcedureType. 
		/// OS390ProcedureType represents the value that is specified for the 'Procedure type' group of the 'OS/390 details' page.
		/// </summary>
		public String ProcedureType
		{
			get
			{
				return procedureType;
			}
			set
			{
				procedureType = value;
			}
		}

		/// <summary>
		/// Returns the ASU_TIME_LIMIT.
		/// ASU_TIME_LIMIT indicates the maximum number of seconds that the routine can run in a 
		/// DB2 address space before z/OS cancels or terminates the routine abnormally.
		/// </summary>
		public int AsuTimeLimit
		{
			get
			{
				return asuTimeLimit;
			}
			set
			{
				asuTimeLimit = value;
			}
		}



		/// <summary>
		/// Returns the SQL data access setting of the routine.
		/// </summary>
		public string SQLDataAccess
		{
			get
			{
				return sqlDataAccess;
			}
			set
			{
				sqlDataAccess = value;
			}
		}		
		/// <summary>
		/// Returns the RUNTIME_OPTIONS. 
		/// RUNTIME_OPTIONS sets the runtime options for the routine.
		/// </summary>
		public String OS390RunTimeOptions
		{
			get
			{
				return m_sOS390RunTimeOptions;
			}
			set
			{
				m_sOS390RunTimeOptions= value;
			}
		}

		/// <summary>
		/// Returns the WLM_ENVIRONMENT. 
		/// WLM_ENVIRONMENT specifies the workload manager environment of the routine.
		/// </summary>
		public String OS390WLMEnv
		{
			get
			{
				return m_sOS390WLMEnv;
			}
			set
			{
					m_sOS390WLMEnv = value;
			}
		}
		/// <summary>
		/// Returns the EXTERNAL_SECURITY. 
		/// EXTERNAL_SECURITY specifies the external security value of the routine.
		/// </summary>
		public String OS390ExternalUtility
		{
			get
			{
				return m_sOS390ExternalUtility;
			}
			set
			{
				m_sOS390ExternalUtility = value;
			}
		}
		/// <summary>
		/// Returns StayResident, which represents state of the Stay Resident check box
		/// on the 'OS390 details' page.
		/// </summary>
		public Boolean OS390StayResident
		{
			get
			{
				return m_fOS390StayResident;
			}
			set
			{
				m_fOS390StayResident = value;

			}
		}
		/// <summary>
		/// returns the Os390Options.IsActive member variable
		/// </summary>
		public Boolean IsActive
		{
			get
			{
				return m_fActive;
			}
			set
			{
				m_fActive = value;
			}//set
		}//IsActive
		public String OS390BuildUtility{
			get
			{
				return m_sOS390BuildUtility;
			}
			set
			{
				m_sOS390BuildUtility =value;
			}
		}
		
		public SortedList OS390BuildUtilityList 
		{
			get
			{
				return m_ldbnames; 
			}
			set
			{
				m_ldbnames =value;
			}
		}


	   /// <summary>
		/// Returns OS390BuildOwner. 
		/// OS390BuildOwner represents the value that is specified for the 'Build owner' group of the 'OS/390 details' page.
		/// </summary>
		public String OS390BuildOwner
		{
			get
			{
				return m_sOS390BuildOwner;
			}
			set
			{
				m_sOS390BuildOwner = value;
			}
		}

		/// <summary>
		/// Returns OS390PreCompileOptions. 
		/// OS390PreCompileOptions represents the value that is specified for the 'Pre-compile options' group of the 'OS/390 details' page.
		/// </summary>
		public String OS390PreCompileOptions
		{
			get
			{
				return m_sPreCompileOptions;
			}
			set
			{
				m_sPreCompileOptions = value;
			}
		}

		/// <summary>
		/// Returns OS390CompileOptions. 
		/// OS390CompileOptions represents the value that is specified for the 'Compile options' group of the 'OS/390 details' page.
		/// </summary>
		public String OS390CompileOptions
		{
			get
			{
				return m_sOS390CompileOptions;
			}
			set
			{
				m_sOS390CompileOptions = value;
			}
		}

		/// <summary>
		/// Returns OS390PreLinkOptions. 
		/// OS390PreLinkOptions represents the value that is specified for the 'Pre-link options' group of the 'OS/390 details' page.
		/// </summary>
		public String OS390PreLinkOptions
		{
			get
			{
				return m_sOS390PreLinkOptions;
			}
			set
			{
				m_sOS390PreLinkOptions = value;
			}
		}

		/// <summary>
		/// Returns the LinkOptions.
		/// LinkOptions: represents the value that is specified for the 'Link options' group on the 'OS/390 details' page.
		///</summary>
		public String OS390LinkOptions
		{
			get
			{
				return m_sLinkOptions;
			}
			set
			{
				m_sLinkOptions = value;
			}
		}

		/// <summary>
		/// Returns the OS390BindOptions.
		/// OS390BindOptions: represents the value that is specified for the 'Bind options' group on the 'OS/390 details' page.
		///</summary>
		public String OS390BindOptions
		{
			get
			{
				return m_sBindOptions;
			}
			set
			{
				m_sBindOptions = value;
			}
		}
		
			/// <summary>
		/// returns the OS/390 Options as an xml string
		/// </summary>
		/// <param name="isHAND">if the xml is written indented</param>
		/// <returns>DOM as string</returns>
		public String ToXmlString( Boolean isHAND )
		{
			StringBuilder builder = new StringBuilder();
			// The text is read from the builder before the writer is closed. WriteOptions has
			// already written the end element, so the element is complete at that point.
			StringWriter writer = new StringWriter( builder );
			XmlTextWriter store = new XmlTextWriter( writer );
			WriteOptions( store, isHAND );
			String result = builder.ToString();
			store.Close();
			return result;
		}

		/// <summary>
		/// writes out the Os390Options
		/// </summary>
		/// <param name="a_store">the XMLTextWriter to use</param>
		/// <param name="isHand">if the xml is written indented</param>
		public void WriteXml( XmlTextWriter a_store, Boolean isHand )
		{
			WriteOptions( a_store, isHand );
		}
		


	    
	/// Loads the Os390Options from an xml string
	public override void SetXml(String pXml)
		{
		XmlNode os390Option = null;
		if (pXml != null)
			{
			// Null or blank input leaves the current settings unchanged. XML without an
			// OS390OPTIONS root is also ignored silently.
			if (pXml.Trim().Length != 0)
			{
				XmlDocument xmlDoc = new  XmlDocument();
				// With no resolver, the document loads without fetching external entities or DTDs.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(pXml);
				os390Option = xmlDoc.SelectSingleNode("OS390OPTIONS");
				if (os390Option == null)
					return;
				LoadFromNode(os390Option);
			}
			}
		}

	
		

		/// <summary>
		/// loads the Os390Options using this xml specification
		/// 	<OS390OPTIONS>
		/// 	  <RUNTIMEOPTIONS>RPTOPTS(ON)</RUNTIMEOPTIONS>
		///		  <WLM_ENVIRONMENT>WLMENV1</WLM_ENVIRONMENT>
		///		  <STAY_RESIDENT>false</STAY_RESIDENT>
		/// 	  <EXTERNAL_SECURITY>USER</EXTERNAL_SECURITY>		  
		///    </OS390OPTIONS>
		/// </summary>
		public void LoadFromNode(XmlNode a_xmlRoot)
		{		
			// Every value is overwritten from the node, even when the element is missing. Such
			// values become whatever TextUtilities returns for an absent element and do not fall
			// back to the defaults.
			OS390RunTimeOptions  = TextUtilities.GetNodeText(a_xmlRoot, "RUNTIMEOPTIONS");		
			OS390WLMEnv   = TextUtilities.GetNodeText(a_xmlRoot, "WLM_ENVIRONMENT");
            try
			{
				// A missing or non-boolean STAY_RESIDENT value is read as false instead of causing
				// the load to fail.
				OS390StayResident  = Boolean.Parse(TextUtilities.GetNodeText(a_xmlRoot, "STAY_RESIDENT"));
			}
			catch (Exception)
			{
				OS390StayResident  = false;
			}	

			OS390ExternalUtility = TextUtilities.GetNodeText(a_xmlRoot, "EXTERNAL_SECURITY");
			OS390BuildOwner = TextUtilities.GetNodeText (a_xmlRoot, "BUILD_OWNER");
			OS390PreCompileOptions = TextUtilities.GetNodeText (a_xmlRoot, "PRECOMPILE_OPTIONS");
			OS390CompileOptions = TextUtilities.GetNodeText (a_xmlRoot, "COMPILE_OPTIONS");
			OS390PreLinkOptions = TextUtilities.GetNodeText (a_xmlRoot, "PRELINK_OPTIONS");
			OS390LinkOptions = TextUtilities.GetNodeText (a_xmlRoot, "LINK_OPTIONS");
			OS390BindOptions = TextUtilities.GetNodeText (a_xmlRoot, "BIND_OPTIONS");
			OS390ColID = TextUtilities.GetNodeText (a_xmlRoot, "COLLECTION_ID");
			OS390ExternalName  = TextUtilities.GetNodeText(a_xmlRoot, "EXTERNAL_NAME");
			ProcedureType = TextUtilities.GetNodeText(a_xmlRoot, "PROCEDURE_TYPE");
			// Convert.ToInt32 returns 0 for null and throws when the text is not numeric.
			AsuTimeLimit = Convert.ToInt32(TextUtilities.GetNodeText(a_xmlRoot, "ASUTIME"));
			try
			{
				IsActive = Boolean.Parse(TextUtilities.GetNodeText(a_xmlRoot, "ACTIVE"));
			}
			catch (Exception)
			{
				IsActive = false;
			}
			SQLDataAccess = TextUtilities.GetNodeText(a_xmlRoot, "SQL_DATA_ACCESS");
			String builder = TextUtilities.GetNodeText(a_xmlRoot, "SELECTED_BUILT_UTILITY");
			// The build utility list is rebuilt to hold at most the selected utility. A blank
			// selection leaves the list empty, but it is still stored in OS390BuildUtility.
			m_ldbnames.Clear();
			if (builder != null && builder.Trim().Length != 0)
				m_ldbnames.Add(builder,builder);
			OS390BuildUtility=builder;
		}


		
		#region static

		/// <summary>
		/// Compares a strings value (aString) against another strings value (anotherString),
		/// treating blank strings as null, returning true if they are the same otherwise false.
		/// </summary>
		public static bool AreStringsEqual(String aString, String anotherString)
		{
			// Whitespace-only strings count as null. For example, "  " and null are equal, while
			// "A" and "a" are not, because Equals is case-sensitive.
			if (aString != null && aString.Trim().Length == 0)
				aString = null;
			if (anotherString != null && anotherString.Trim().Length == 0)
				anotherString = null;
			if (aString == null && anotherString == null)
				return true;
			if (aString == null || anotherString == null)
				return false;
			return aString.Equals(anotherString);
		}
		#endregion
		/// <summary>
		/// compares this type against the options held by a node
		/// </summary>
		/// <param name="a_loadedNode">the loaded node</param>
		/// <returns>boolean result of the comparison</returns>
		public bool IsEqualTo( XmlNode a_loadedNode )
		{


			// With no source node, the settings always count as different from the loaded ones.
			if ( a_loadedNode == null )
				return false;
			// The node is loaded into a new instance, so the loaded values pass through the same
			// property setters and formatting as this instance. For example, a null COLLECTION_ID
			// takes the saved default on both sides.
			Os390Options loaded = new Os390Options(); 
			loaded.LoadFromNode(a_loadedNode);
			Os390Options me = this;
			if ( !AreStringsEqual(loaded.OS390ExternalName, me.OS390ExternalName))
			{ 	 
				return false;
			}
			else if ( !AreStringsEqual(loaded.OS390LinkOptions, me.OS390LinkOptions))
			{
				return false;			
			}
			else if (loaded.OS390StayResident!=me.OS390StayResident)
			{
				return false;			
			}
			else if (!AreStringsEqual(loaded.AsuTimeLimit.ToString(), me.AsuTimeLimit.ToString()))  
			{ 
				return false;
			}			
			else if ( !AreStringsEqual(loaded.OS390RunTimeOptions, me.OS390RunTimeOptions))
			{ 
				return false;
			}
			else if ( !AreStringsEqual(loaded.OS390ColID, me.OS390ColID))
			{ 
				return false;
			}
			else if ( !AreStringsEqual(loaded.OS390PreLinkOptions, me.OS390PreLinkOptions))
			{
				return false;
			}
			else if (!AreStringsEqual(loaded.ProcedureType, me.ProcedureType))
			{
				return false;			
			}
			else if ( !AreStringsEqual(loaded.OS390ExternalUtility, me.OS390ExternalUtility))
			{ 
				return false;
			}			
			else if ( !AreStringsEqual(loaded.OS390PreCompileOptions, me.OS390PreCompileOptions))
			{ 
				return false;
			}
			else if ( !AreStringsEqual(loaded.OS390WLMEnv, me.OS390WLMEnv))
			{ 
				return false;
			}
			else if ( !AreStringsEqual(loaded.OS390BuildOwner, me.OS390BuildOwner))
			{ 
				return false;
			}
			else if ( !AreStringsEqual(loaded.OS390CompileOptions, me.OS390CompileOptions))
			{
				return false;
			}
			else if ( !AreStringsEqual(loaded.OS390BuildUtility, me.OS390BuildUtility))
			{ 
				return false;
			}
			else if ( !AreStringsEqual(loaded.OS390BindOptions, me.OS390BindOptions))
			{ 
				return false;
			}
			else if ( loaded.IsActive != me.IsActive)
			{ 
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the node the options were initially loaded from
		/// </summary>
		public void SetSourceNode(XmlNode a_node)
		{
			sourceNode = a_node;
		}

		/// <summary>
		/// writes out the Os390Options as an OS390OPTIONS element
		/// </summary>
		/// <param name="a_store">the XMLTextWriter to use</param>
		/// <param name="isHand">if the xml is written indented</param>
		private void WriteOptions( XmlTextWriter a_store, Boolean isHand )
		{
			if (isHand)
				a_store.Formatting = Formatting.Indented;
			a_store.WriteStartElement("OS390OPTIONS");
			a_store.WriteElementString("RUNTIMEOPTIONS", OS390RunTimeOptions);
			a_store.WriteElementString("WLM_ENVIRONMENT", OS390WLMEnv);
			// XmlConvert writes "true" or "false" in lowercase, which Boolean.Parse in
			// LoadFromNode accepts.
			a_store.WriteElementString("STAY_RESIDENT", XmlConvert.ToString(OS390StayResident));
			String externalSecurity = OS390ExternalUtility;
			// EXTERNAL_SECURITY is always written as an element, even when the value is null, by
			// writing an empty string.
			if (externalSecurity == null)
				externalSecurity = "";
			a_store.WriteElementString("EXTERNAL_SECURITY", externalSecurity);
			a_store.WriteElementString("EXTERNAL_NAME", OS390ExternalName);
			a_store.WriteElementString("BUILD_OWNER", OS390BuildOwner);
			a_store.WriteElementString("PRECOMPILE_OPTIONS", OS390PreCompileOptions);
			a_store.WriteElementString("COMPILE_OPTIONS", OS390CompileOptions);
			a_store.WriteElementString("PRELINK_OPTIONS", OS390PreLinkOptions);
			a_store.WriteElementString("LINK_OPTIONS", OS390LinkOptions);
			a_store.WriteElementString("BIND_OPTIONS", OS390BindOptions);
			a_store.WriteElementString("COLLECTION_ID", OS390ColID);
			a_store.WriteElementString("SELECTED_BUILT_UTILITY", OS390BuildUtility);
			a_store.WriteElementString("ASUTIME", AsuTimeLimit.ToString());
			a_store.WriteElementString("PROCEDURE_TYPE", ProcedureType);
			a_store.WriteElementString("ACTIVE", XmlConvert.ToString(IsActive));
			a_store.WriteElementString("SQL_DATA_ACCESS", SQLDataAccess);
			// This is worked out from sourceNode each time the options are written. If no source
			// node has been set, it is always TRUE.
			Boolean advancedOptionsSpecified = !IsEqualTo(sourceNode);
			// Boolean.ToString gives "True", so the element holds "TRUE" or "FALSE", unlike the
			// lowercase forms of XmlConvert above.
			a_store.WriteElementString("ADVANCED_OPTIONS_SPECIFIED", advancedOptionsSpecified.ToString().ToUpper());
			a_store.WriteEndElement();
		}
	}
}
