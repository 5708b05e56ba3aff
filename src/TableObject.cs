using System;
using System.Xml;
using System.Data;
using System.Collections;
using System.Runtime.InteropServices;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.BravoZa
{
	// <summary>
	// Identifying objects.
	// </summary>
	[Guid("879ABABE-9A3A-41e4-8370-CFD247474FC5")]
	public class TableObject : DatabaseObject
	{
		// <summary>
		// Columns in the order they were added.
		// </summary>
		public ArrayList PositionalColumns;

		// <summary>
		// Columns by name.
		// </summary>
		public SortedList ColumnsByName;

		// <summary>
		// Columns ordered by position.
		// </summary>
		public ArrayList Columns;

		// <summary>
		// Columns ordered by key sequence.
		// </summary>
		public ArrayList OrderedColumns;

        private SortedList _nameCounts = new SortedList();


		public TableObject(XmlNode xmlTable, XmlNode xmlCorrelationName) : base(xmlTable, xmlCorrelationName) { }

		// <summary>
		// Used when we want the default table.
		// </summary>
		public TableObject( DataRow dr )
		{
			Name = dr["BaseTableName"].ToString();
			SchemaName = dr["BaseSchemaName"].ToString();
		}

        // <summary>
        // Adds a column built from the given row and makes its name unique.
        // </summary>
        public TableColumn AddColumn(DataRow someColumn)
		{
            TableColumn c = new TableColumn(someColumn);

            try
            {
                // A purely numeric name from 1 to 8 is replaced with a localized default name plus
                // the suffix 1. A non-numeric name throws in the conversion, the exception is
                // swallowed, and the name is kept.
                if (System.Convert.ToInt32(c.Name) > 0 && System.Convert.ToInt32(c.Name) < 9)
                {
                    c.Name = CNLS.loadString("UDF_DEFAULT_RTNTYPE_NAME") + 1;
                }
            }
            catch
            {
            }

            // Repeated names get a running suffix: the first "A" stays "A", and later ones become
            // "A1", then "A2". A suffix already taken by a column is skipped, and the suffixed
            // name is counted too, so a later real column named "A1" becomes "A11".
            if (_nameCounts.Contains(c.Name))
            {
                int j = (int)_nameCounts[c.Name];
                j++;
                while (ColumnsByName.Contains(c.Name + j.ToString()))
                    j++;
                _nameCounts.Remove(c.Name);
                _nameCounts.Add(c.Name, j);
                c.Name = c.Name + j.ToString();
                _nameCounts.Add(c.Name, 0);
            }
            else
            {
                _nameCounts.Add(c.Name, 0);
            }

            c.SchemaName = SchemaName;
            // The position is taken before the add, so positions are zero-based and follow the
            // order of insertion.
            c.OrdinalPosition = PositionalColumns.Count;
            PositionalColumns.Add(c);
            ColumnsByName.Add(c.Name, c);
            Columns.Add(c);
            c.ParentTable = this;
            return c;
		}

        protected override void _initToEmpty_()
		{
            Kind = ObjectKind.Table;
            // Kind and the generated name follow the shared static counter. The four column lists
            // are created here because the base constructor runs this before any field is used.
            Name = DatabaseObject.TableNameKey + DatabaseObject.NameCounter++;
            AliasName = null;
            SchemaName = null;
            Columns = new ArrayList();
            ColumnsByName = new SortedList();
            OrderedColumns = new ArrayList();
            PositionalColumns = new ArrayList();
		}

        public override string FullName
		{ 
		
			get
			{
                string returnFullName;
                returnFullName = null;
                // Without a schema the full name is just Name; with one it is SCHEMA.NAME.
                if (this.SchemaName != null)
                {
                    returnFullName = SchemaName + ".";
                }
                returnFullName += Name;
                return returnFullName;
			}
		}

        public override void ClearText()
		{
            AliasName = Name;
            // Only PositionalColumns is emptied; Columns and ColumnsByName keep their entries, and
            // each of them has its text cleared.
            PositionalColumns.Clear();
            this.LocalizedText = null;
            foreach (TableColumn columnInThisTable in Columns)
			{
                columnInThisTable.ClearText();
			}
		}

        public override void ReadNames()
		{
            XmlNodeList tablecolumns;

            if (SourceNode == null)
                return;

            Name = TextUtilities.NormalizeName(TextUtilities.GetNodeText(SourceNode, "TABNAME"));
            // A blank table name makes the name null and skips loading the columns.
            if (Name == null || Name.Trim().Length == 0)
            {
                Name = null;
                return;
            }

            AliasName = Name;
            SchemaName = TextUtilities.NormalizeName(TextUtilities.GetNodeText(SourceNode, "TABSCHEMA"));
            tablecolumns = SourceNode.SelectNodes("COLUMNS/COLUMN");
            LoadColumns(tablecolumns);
        }

        public override void ReadCorrelationNames()
		{
            if (CorrelationNode == null) return;
            Name = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "NAME")));
            AliasName = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "CORRELATION_NAME")));
            SchemaName = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "SCHEMA")));
		}

        public void LoadColumns(XmlNodeList tablecolumns)
		{
			TableColumn newColumn;
            string theColumnPos;
            SortedList columnsByKeySequence = new SortedList();
            SortedList columnsByPosition = new SortedList();

            int pos = -1;
            foreach( XmlNode column in tablecolumns )
			{
				newColumn = new TableColumn(column, null);
                pos++;

				newColumn.ParentTable = this;
				// A column without COLNO takes its place in the XML as its position.
				theColumnPos = TextUtilities.GetNodeText(column, "COLNO" );

				if( theColumnPos == null || theColumnPos.Trim().Length == 0 )
					newColumn.OrdinalPosition = pos;

				// SortedList throws on duplicate keys, so two columns with the same position, or a
				// repeated name in ColumnsByName, stop the load.
				columnsByPosition.Add( newColumn.OrdinalPosition, newColumn );
				ColumnsByName.Add( newColumn.Name, newColumn );

				// A key sequence of 0 means the column is not part of the key. Sequences are
				// one-based and are stored from 0 so they can be read back by index.
				if( newColumn.KeySequence != 0 )
					columnsByKeySequence.Add( newColumn.KeySequence - 1, newColumn );
			}
			
			foreach( object somekey in columnsByPosition.Keys )
			{
				Columns.Add( columnsByPosition[somekey] );
			}

			// Looks up by key 0 through Count-1, so the key sequences must be 1..n with no gaps; a
			// gap makes that index return null.
			for(int i = 0; i < columnsByKeySequence.Count; i++ )
			{
				OrderedColumns.Add( columnsByKeySequence[ i ] );
			}
		}
	}
}
