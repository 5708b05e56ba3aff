using System;
using System.Xml;
using System.Runtime.InteropServices;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;



namespace IBM.Data.Tools.BravoZa
{
	// <summary>
	// Base class for identified objects.
	// </summary>
	[Guid("C2CFCA8D-F94E-4c7f-8FA8-479E29AEA559")]
	public class DatabaseObject
    {
        public string LocalizedText;
        // <summary>
        // Suffix used for parameter markers.
        // </summary>
        public const string ParamSuffix = "_Param";

        public const string ColumnNameKey = "COLUMN_NAME";

        public const string TableNameKey = "TABLE_NAME";

        public const string ViewNameKey = "VIEW_NAME";

        // <summary>
        // Default values assigned to objects.
        // </summary>
        public const string DefaultNamePrefix = "SomeUniqueName";
        
        // <summary>
        // The object name.
        // </summary>
        private string _name;

        // <summary>
        // The schema name.
        // </summary>
        private string _schema;

        private string _aliasName;
        private string _specificName;
        
        // <summary>
        // Defines the kind of object this is.
        // </summary>
        public ObjectKind Kind;

        public ColumnTypeMapper Statement;
        public XmlNode SourceNode;
        public XmlNode CorrelationNode;

        public bool IsDirty;

        // <summary>
        // The next number to try to make a unique name with.
        // </summary>
        protected static Int32 NameCounter;

        protected bool NameLocked;


        public virtual bool NoNameChangedAllowed
		{
			get 
			{ 
                return NameLocked;
			}
			set 
			{ 
                NameLocked = value;
			}
		}


        // <summary>
        // Primary method for getting an object based on its xml.
        // </summary>
        public static DatabaseObject Create(ObjectKind kind, XmlNode xmlNode, XmlNode xmlView)
		{
            // The mapping from kind to class is not one-to-one by name: for example Parameter
            // builds a UserFunction2 and Alias builds a RoutineParameter. Kinds not listed fall
            // through to a plain DatabaseObject.
            if (kind == ObjectKind.Table)
                return new TableObject(xmlNode, xmlView);
            if (kind == ObjectKind.Column)
                return new TableColumn(xmlNode, xmlView);
            if (kind == ObjectKind.Parameter)
                return new UserFunction2(xmlNode, xmlView);
            if (kind == ObjectKind.Trigger)
                return new StoredProcedure2(xmlNode, xmlView);
            if (kind == ObjectKind.Function)
                return new TypedItem(xmlNode, xmlView);
            if (kind == ObjectKind.Key)
                return new SizedTypedItem(xmlNode, xmlView);
            if (kind == ObjectKind.Alias)
                return new RoutineParameter(xmlNode, xmlView);
            if (kind == ObjectKind.Routine)
                return new Routine2(xmlNode, xmlView);

            return new DatabaseObject(xmlNode, xmlView);
		}

        // <summary>
        // Defines the different kinds of objects available.
        // </summary>
        public enum ObjectKind
		{
			Table = 0,
			Column = 1,
			Routine = 2,
			Index = 3,
			Alias = 4,
			Function = 5,
			Key = 6,
			Default = 7,
			Trigger = 8,
			Parameter = 9,
			Sequence = 10,
			View = 11,
			Synonym = 12,
			Unknown = 13,
		}

        public static bool NamesEqual(string someName, string someOtherName)
		{
            // Null or blank names never match anything, not even each other.
            if (someName == null || someName.Trim().Length == 0)
                return false;
            if (someOtherName == null || someOtherName.Trim().Length == 0)
                return false;

            someName = someName.Trim();
            someOtherName = someOtherName.Trim();

            // A quoted name is compared case-sensitively. Only one side is unquoted before
            // comparing; if both are quoted, the quotes stay on both and are compared literally.
            // For "Abc" against Abc the quotes are removed and the result is true, but against ABC
            // it is false.
            if (someName.StartsWith("\""))
            {
                if (!someOtherName.StartsWith("\""))
                    someName = someName.Substring(1, someName.Length - 2);
                return ( someName.Equals(someOtherName) );
            }

            if (someOtherName.StartsWith("\""))
            {
                someOtherName = someOtherName.Substring(1, someOtherName.Length - 2);
                return ( someOtherName.Equals(someName) );
            }

            // Unquoted names compare without regard to case: abc equals ABC.
            return ( someName.ToUpper().Equals(someOtherName.ToUpper()) );
		}

        // <summary>
        // Constructors.
        // </summary>
        public DatabaseObject()
		{
			// The counter is static and shared by every object kind, so each default name gets a
			// new number, for example SomeUniqueName0 and then SomeUniqueName1. It is given after
			// the initialisation, and only when the derived defaults left no name.
			_initStructure(null, null);
			if (Name == null)
				Name = DefaultNamePrefix + NameCounter++;
		}

        public virtual string GetFullName()
		{
            return this.FullName;
		}

        public DatabaseObject(XmlNode node, XmlNode nodeCorrelationName)
        {
            this._initStructure(node, nodeCorrelationName);
        }

        // <summary>
        // Initialization for derived classes.
        // </summary>
        protected virtual void _initToEmpty_()
		{
		}

        public virtual DatabaseObject Copy()
		{
            return null;
        }

        // <summary>
        // Initialization of object state.
        // </summary>
        private void _initStructure(XmlNode nodeObject, XmlNode nodeCorrelationName)
		{
			// Unlocks the name first so the resets below and the derived initialisation can assign
			// it.
			NoNameChangedAllowed = false;
			IsDirty = false;
			SourceNode = nodeObject;
			CorrelationNode = nodeCorrelationName;

			Name = null;
			AliasName = null;
			SpecificName = null;
			Kind = ObjectKind.Default;

			// Runs the derived defaults before any XML is read, so names parsed from the source
			// node override those defaults.
			_initToEmpty_();

			// With a source node, state comes from the XML. Without one, a default statement is
			// built and the correlation node is applied instead.
			if( SourceNode != null )
			{
				Statement = new ColumnTypeMapper();
				ParseXml( SourceNode );
				ReadNames();
                return;
			}

			Statement = ColumnTypeMapper.Parse( ColumnTypeMapper.DefaultTypeName );
			Statement.SetSize( 256 );
			ReadCorrelationNames();
		}

        // <summary>
        // Used to load the strings of text using the properties file.
        // </summary>
        public void LoadLocalizedText(string key, string[] args)
		{
            LocalizedText = CNLS.loadString( key, args );
		}

        public string Name
		{
			get 
			{ 
                return _name;
			}
			set 
			{
                // Once locked, every later assignment is ignored, including null.
                if (NoNameChangedAllowed)
                    return;

                _name = TextUtilities.TrimToNull( value );
                if (_name == null)
                    return;

                // A leading ':' or '@' marks a marker-style name. The prefix is stripped and the
                // name is locked, so ":X" is stored as "X" and cannot be renamed afterwards.
                if (_name.StartsWith(":") || _name.StartsWith("@"))
                {
                    NoNameChangedAllowed = true;
                    _name = _name.Substring(1);
                }
			}
		}

        /// <value>
        /// <para>
        /// Pertains to a specific SchemaName in DB2.
        /// </para>
        /// </value>
        public string SchemaName
		{
			get 
			{
                return _schema;
			}
			set 
			{ 
                _schema = TextUtilities.TrimToNull( value );
			}
		}


        public virtual string FullName
		{
			get
			{
                return Name;
			}
		}

        public string AliasName
		{
			set
			{
				// Null does not clear the alias; it copies the current Name, which may itself be
				// null.
				if( value == null )
				{
                    _aliasName = Name;
				}
				else
				{
                    _aliasName = TextUtilities.TrimToNull( value );
				}
			}
			get 
			{ 
                return _aliasName;
			}
		}
        
        public string SpecificName
		{
			set
			{
                _specificName = TextUtilities.TrimToNull(value);
			}
			get 
			{ 
                return _specificName;
			}
		}

        public virtual void SetStatement(string statement)
		{
			Statement = ColumnTypeMapper.Parse( statement );
		}

        // <summary>
        // Used to set parts of this from the xml user input.
        // </summary>
        public virtual void ParseXml(XmlNode nodeObject)
		{
            Statement = Statement.ReadXml(nodeObject);
        }

        public virtual void ReadNames()
		{
		}

        public virtual void ReadCorrelationNames()
		{
        }

        // <summary>
        // Clears the localized text.
        // </summary>
        public virtual void ClearText()
		{
            LocalizedText = null;
		}
	}
}
