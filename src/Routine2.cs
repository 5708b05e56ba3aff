/*
 * Models a database routine described by XML. ReadNames pulls the specific name and remarks from
 * the source node, runs the PrepareLoad hook, and then LoadParameters splits the COLUMN entries
 * into ordinary parameters and row-returning entries. ReadCorrelationNames takes names from the
 * correlation node only when no alias has been set yet. Once loaded, a routine can be shown as an
 * HTML signature, compared with another routine, deep-copied, or turned into a TableObject whose
 * columns come either from its Columns list or from its own Statement type.
 */
using System;
using System.Collections;
using System.Xml;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace IBM.Data.Tools.BravoZa
{
    [System.Runtime.InteropServices.Guid("E51A98FD-F724-4ff6-86D5-A0F1D72E687B")]
    public class Routine2 : DatabaseObject
    {
		#region member variables
		public ArrayList ResultColumns;
		public ArrayList Parameters;
		public string Remarks;
		public bool IsTableFunction;
		public ArrayList Columns;
		#endregion member variables

		#region constructors
		/// <summary>
		/// Two routines match when kind, name, qualified name, parameter count and Statement type
		/// agree, and each parameter's data type matches the one at the same position in the other
		/// routine. Parameter names and Remarks are not compared. Every entry in Parameters must be
		/// a FunctionReturn, or the cast throws.
		/// </summary>
		public static bool AreEquivalent(Routine2 first, Routine2 second)
		{
			if (!first.Kind.Equals(second.Kind))
			{
				return false;
			}
			if (!first.Name.Equals(second.Name))
			{
				return false;
			}
			if (!first.FullName.Equals(second.FullName))
			{
				return false;
			}
			if (first.Parameters.Count != second.Parameters.Count)
			{
				return false;
			}
			if (!ColumnTypeMapper.AreEqual(first.Statement, second.Statement))
			{
				return false;
			}
			for (int i = 0; i < first.Parameters.Count; i++)
			{
				FunctionReturn firstParam = (FunctionReturn)first.Parameters[i];
				FunctionReturn secondParam = (FunctionReturn)second.Parameters[i];
				if (!ColumnTypeMapper.AreEqual(firstParam.DataType, secondParam.DataType))
				{
					return false;
				}
			}
			return true;
		}
		public Routine2(XmlNode sourceNode, XmlNode correlationNode) : base(sourceNode, correlationNode)
		{
		}
		#endregion constructors

		#region methods
        /// <summary>
        /// Appending ", " to a null string gives the text alone, so the loop builds "a, b, " and
        /// the trailing two characters are cut. For FullName S.F with parameters a and b the result
        /// is "&lt;b&gt;S.F&lt;/b&gt;(a, b)&lt;br/&gt;" followed by Remarks. With no parameters the
        /// null signature adds nothing, giving "()".
        /// </summary>
        public string GetSignatureHtml()
        {
            String result = "<b>" + FullName + "</b>(";
            String paramSignature = null;
            foreach (FunctionReturn column in Parameters)
            {
                paramSignature += column.GetQualifiedName() + ", ";
            }
            if (paramSignature != null)
            {
                paramSignature = paramSignature.Substring(0, paramSignature.Length - 2);
            }
            result = result + paramSignature + ")<br/>";
            result += this.Remarks;
            return result;
        }

        /// <summary>
        /// The table is named after the routine with a "_TABLE" suffix. The Columns branch numbers
        /// the columns 0, 1, 2 in list order.
        /// </summary>
        public TableObject CreateTable()
        {
            int ordinalPosition = 0;
            TableObject result = new TableObject(null, null);
            String tableName = this.Name + "_TABLE";
            result.Name = tableName;
            result.AliasName = tableName;
            result.SchemaName = this.SchemaName;
            if (this.IsTableFunction == false)
            {
                foreach (FunctionReturn param in this.Columns)
                {
                    TableColumn acolumn = param.AddToTable(result);
                    acolumn.OrdinalPosition = ordinalPosition++;
                    acolumn.ParentFunction = null;
                }
            }
            else
            {
                // In this branch the table gets a single column named after the routine, typed
                // with a clone of this routine's Statement. It is registered in all three column
                // collections.
                TableColumn newcolumn = new TableColumn();
                newcolumn.Name = this.Name;
                newcolumn.SchemaName = this.SchemaName;
                newcolumn.Statement = Statement.Clone();
                newcolumn.OrdinalPosition = 0;
                result.PositionalColumns.Add(newcolumn);
                result.ColumnsByName.Add(newcolumn.Name, newcolumn);
                result.Columns.Add(newcolumn);
                // ParentTable is set before ParentFunction, and both setters copy SchemaName into
                // the column; ParentTable also fills its quoted TableName.
                newcolumn.ParentTable = result;
                newcolumn.ParentFunction = this;
            }
            return result;
        }
        /// <summary>
        /// Returns Remarks whenever it is non-null, even if it is empty, and falls back to the
        /// qualified name only when no remarks were read.
        /// </summary>
        public override String GetFullName()
        {
            if (this.Remarks != null)
            {
                return this.Remarks;
            }
            else
            {
                return this.FullName;
            }
        }
		public override DatabaseObject Copy()
		{
			Routine2 objectCopy = new Routine2(null, null);
			objectCopy.SpecificName = this.SpecificName;
			objectCopy.SchemaName = this.SchemaName;
			objectCopy.Name = this.Name;
			objectCopy.IsDirty = this.IsDirty;
			objectCopy.Remarks = this.Remarks;
			objectCopy.AliasName = this.AliasName;
			objectCopy.Statement = this.Statement.Clone();
			objectCopy.LocalizedText = this.LocalizedText;

			objectCopy.Kind = this.Kind;

			objectCopy.IsTableFunction = this.IsTableFunction;
			objectCopy.Kind = this.Kind;

			// CloneFor is given the copy, so each cloned entry is created for the new routine
			// rather than for this one.
			objectCopy.Parameters = new ArrayList();
			foreach (FunctionReturn param in this.Parameters)
			{
				FunctionReturn paramCopy = param.CloneFor(objectCopy);
				objectCopy.Parameters.Add(paramCopy);
			}
			// ResultColumns starts empty in the copy; none of the source's result columns are
			// carried over.
			objectCopy.ResultColumns = new ArrayList();
			if (this.Columns != null)
			{
				// Clones are added to the copy's existing Columns list rather than to a fresh one,
				// so that list must already exist on the new instance.
				foreach (FunctionReturn param in this.Columns)
				{
					FunctionReturn resultRow = param.CloneFor(objectCopy);
					objectCopy.Columns.Add(resultRow);
				}
			}
			else
			{
				objectCopy.Columns = this.Columns;
			}
			return objectCopy;
		}

		protected override void _initToEmpty_()
		{
			// Gives a placeholder name from the shared counter, which then advances: a counter of
			// 3 gives "FUNCTION_3" and leaves 4.
			this.Name = "FUNCTION_" + NameCounter++;
			Parameters = new ArrayList();
			ResultColumns = new ArrayList();
			Columns = new ArrayList();
			this.Kind = ObjectKind.Routine;
		}
		/// <summary>
		/// Only ResultColumns is emptied; Parameters and Columns keep their entries.
		/// </summary>
		public override void ClearText ()
		{
			ResultColumns.Clear();
		}
		public override string FullName
		{
			get
			{
				// A schema prefix is added only when the schema has non-blank text: schema "S" and
				// name "F" give "S.F", while a schema of spaces gives just "F".
				string _FullName = null;
				if (this.SchemaName != null)
				{
					if (this.SchemaName.Trim().Length != 0)
					{
						_FullName += SchemaName + ".";
					}
				}
				_FullName += this.Name;
				return _FullName;
			}
		}

		/// <summary>
		/// Only Parameters is reset here; Columns keeps whatever it already held, and new
		/// row-returning entries are appended to it.
		/// </summary>
		public void LoadParameters ()
		{
			Parameters.Clear();
			XmlNode parameters = SourceNode.SelectSingleNode("COLUMNS");

			if (parameters != null)
			{
				//get parameter
				XmlNodeList XMLColumns = parameters.SelectNodes("COLUMN");
				int ordinalPosition = 0;
                foreach (XmlNode column in XMLColumns)
                {
                    FunctionReturn schemaColumn = new FunctionReturn (column, this);
                    if (schemaColumn.ReturnsRow == true)
                    {
                        // For a table function, the row-returning entry's type becomes this
                        // routine's Statement, so when several are present the last one wins.
                        if (this.IsTableFunction)
                        {
                            this.Statement = schemaColumn.DataType;
                        }
                        else
                        {
                            this.Columns.Add (schemaColumn);
                        }
                    }
					else
					{
						Parameters.Add(schemaColumn);
						// Ordinals count parameters only, in document order, so row-returning
						// entries leave no gaps in the numbering.
						schemaColumn.SetOrdinalPosition(ordinalPosition++);
					}
                }
			}
		}

        /// <summary>
        /// Hook that ReadNames runs after the specific name and remarks are read and before
        /// AliasName copies Name. Any Name an override sets is therefore the one the alias takes.
        /// </summary>
        protected virtual void PrepareLoad()
        {
            return;
        }

		public override void ReadNames()
		{
			if (SourceNode == null)
			{
				return;
			}
			SpecificName = TextUtilities.NormalizeName(TextUtilities.GetNodeText(SourceNode, "SPECIFICNAME"));
			Remarks = TextUtilities.GetNodeText(SourceNode, "REMARKS");
			this.PrepareLoad();
			this.AliasName = this.Name;
			// Loading parameters comes last, after the names are in place.
			this.LoadParameters();
		}
        public override void ReadCorrelationNames()
        {
            // An alias that is already set, for example by ReadNames, stops the correlation node
            // from overriding any names.
            if (this.AliasName != null)
            {
                return;
            }
            if (CorrelationNode != null)
            {
                this.Name = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "NAME")));
                this.SchemaName = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "SCHEMA")));
                this.SpecificName = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "SPECIFIC_NAME")));
                this.AliasName = TextUtilities.NormalizeName(TextUtilities.Unescape(TextUtilities.GetNodeText(CorrelationNode, "CORRELATION_NAME")));
            }
            else
            {
                this.AliasName = this.Name;
            }
        }
		#endregion methods
    }
}
