/*
 * Checks how the query-designer model builds tables, views, columns, routines, parameters and
 * foreign keys from three sources: catalog XML such as OrdersXml, reference nodes that carry a
 * CORRELATION_NAME, and the schema table a reader on the SQLite TestServer returns. Node and Names
 * turn XML text into an element and columns into their names, so tests compare plain arrays. Only
 * the schema-row and script tests need the server.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using IBM.Data.Tools.BravoZa;
using Mono.Data.Sqlite;
using Xunit;

namespace BravoZa.Tests
{
	public class QueryModelTests
	{
		/// <summary>
		/// COLNO and KEYSEQ run against the XML order (amount is COLNO 0 and KEYSEQ 1, ID is 1 and
		/// 2) and names are lower case, so sorting and upper-casing show; note text has no KEYSEQ
		/// and has a blank in its name.
		/// </summary>
		private const string OrdersXml = "<TABLE><TABNAME>orders</TABNAME><TABSCHEMA>s1</TABSCHEMA><COLUMNS>"
			+ "<COLUMN><COLNAME>ID</COLNAME><COLNO>1</COLNO><KEYSEQ>2</KEYSEQ><NULLS>N</NULLS><TYPENAME>INTEGER</TYPENAME><LENGTH>4</LENGTH></COLUMN>"
			+ "<COLUMN><COLNAME>amount</COLNAME><COLNO>0</COLNO><KEYSEQ>1</KEYSEQ><NULLS>N</NULLS><TYPENAME>DECIMAL</TYPENAME><LENGTH>10</LENGTH><SCALE>2</SCALE></COLUMN>"
			+ "<COLUMN><COLNAME>note text</COLNAME><COLNO>2</COLNO><NULLS>Y</NULLS><TYPENAME>VARCHAR</TYPENAME><LENGTH>40</LENGTH></COLUMN>"
			+ "</COLUMNS></TABLE>";

		/// <summary>
		/// The two P rows are the parameters; the unnamed C row is the return type DECIMAL(12,2).
		/// </summary>
		private const string TaxXml = "<UDF><FUNCNAME>TAX</FUNCNAME><FUNCSCHEMA>S1</FUNCSCHEMA><TYPE>S</TYPE>"
			+ "<SPECIFICNAME>sql1</SPECIFICNAME><REMARKS>Tax of an amount</REMARKS><COLUMNS>"
			+ "<COLUMN><PARMNAME>AMOUNT</PARMNAME><ROWTYPE>P</ROWTYPE><TYPENAME>DECIMAL</TYPENAME><LENGTH>10</LENGTH><SCALE>2</SCALE></COLUMN>"
			+ "<COLUMN><PARMNAME>CODE</PARMNAME><ROWTYPE>P</ROWTYPE><TYPENAME>VARCHAR</TYPENAME><LENGTH>8</LENGTH></COLUMN>"
			+ "<COLUMN><ROWTYPE>C</ROWTYPE><TYPENAME>DECIMAL</TYPENAME><LENGTH>12</LENGTH><SCALE>2</SCALE></COLUMN>"
			+ "</COLUMNS></UDF>";

		/// <summary>
		/// The one P row is the only parameter; the two R rows are result columns, and ITEM is NOT
		/// NULL.
		/// </summary>
		private const string ItemsProcXml = "<PROC><PROCNAME>ITEMS</PROCNAME><PROCSCHEMA>S1</PROCSCHEMA><COLUMNS>"
			+ "<COLUMN><PARMNAME>MINQTY</PARMNAME><ROWTYPE>P</ROWTYPE><TYPENAME>INTEGER</TYPENAME><LENGTH>4</LENGTH></COLUMN>"
			+ "<COLUMN><PARMNAME>ITEM</PARMNAME><ROWTYPE>R</ROWTYPE><TYPENAME>CHAR</TYPENAME><LENGTH>5</LENGTH><NULLS>N</NULLS></COLUMN>"
			+ "<COLUMN><PARMNAME>QTY</PARMNAME><ROWTYPE>R</ROWTYPE><TYPENAME>INTEGER</TYPENAME><LENGTH>4</LENGTH></COLUMN>"
			+ "</COLUMNS></PROC>";

		/// <summary>
		/// Returns the root element, so constructors get the object's own node rather than the
		/// document.
		/// </summary>
		private static XmlNode Node(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		/// <summary>
		/// Keeps the collection's order, so the assertions check ordering as well.
		/// </summary>
		private static string[] Names(IEnumerable columns)
		{
			ArrayList names = new ArrayList();
			foreach (DatabaseObject column in columns)
			{
				names.Add(column.Name);
			}
			return (string[])names.ToArray(typeof(string));
		}

		/// <summary>The schema table a query on the server gives, as the designer reads it.</summary>
		private static DataTable SchemaTable(TestServer server, string sql)
		{
			// KeyInfo asks the reader for key information too, so the schema table marks ID as a
			// key column.
			using (SqliteCommand command = server.Connection.CreateCommand())
			{
				command.CommandText = sql;
				using (SqliteDataReader reader = command.ExecuteReader(CommandBehavior.KeyInfo))
				{
					return reader.GetSchemaTable();
				}
			}
		}

		[Theory]
		[InlineData(DatabaseObject.ObjectKind.Table, typeof(TableObject))]
		[InlineData(DatabaseObject.ObjectKind.Column, typeof(TableColumn))]
		[InlineData(DatabaseObject.ObjectKind.Routine, typeof(Routine2))]
		[InlineData(DatabaseObject.ObjectKind.Parameter, typeof(UserFunction2))]
		[InlineData(DatabaseObject.ObjectKind.Trigger, typeof(StoredProcedure2))]
		[InlineData(DatabaseObject.ObjectKind.Function, typeof(TypedItem))]
		[InlineData(DatabaseObject.ObjectKind.Key, typeof(SizedTypedItem))]
		[InlineData(DatabaseObject.ObjectKind.Alias, typeof(RoutineParameter))]
		[InlineData(DatabaseObject.ObjectKind.View, typeof(DatabaseObject))]
		public void CreateBuildsTheObjectOfEachKindWithItsKind(DatabaseObject.ObjectKind kind, Type type)
		{
			DatabaseObject made = DatabaseObject.Create(kind, null, Node("<ITEM><NAME>x</NAME><VALUE_TYPE>INTEGER</VALUE_TYPE></ITEM>"));

			Assert.Equal(type, made.GetType());
			// Each kind builds the type paired with it; View has no type of its own, so it comes
			// back as a plain DatabaseObject whose kind is Default.
			Assert.Equal(type == typeof(DatabaseObject) ? DatabaseObject.ObjectKind.Default : kind, made.Kind);
		}

		[Fact]
		public void CreateFromCatalogXmlNormalisesNamesAndAPrefixLocksTheName()
		{
			// Catalog XML goes in the second argument; lower-case TABNAME and TABSCHEMA give
			// S1.ORDERS.
			TableObject table = (TableObject)DatabaseObject.Create(DatabaseObject.ObjectKind.Table, Node(OrdersXml), null);
			Assert.Equal("S1.ORDERS", table.FullName);

			DatabaseObject item = new DatabaseObject();
			item.Name = " @host ";
			item.Name = "OTHER";
			// After trimming, the leading @ is dropped, the rest keeps its case and the name is
			// locked, so setting OTHER has no effect.
			Assert.Equal("host", item.Name);
			Assert.True(item.NoNameChangedAllowed);
		}

		[Fact]
		public void APlainObjectKeepsItsNumberedDefaultName()
		{
			Assert.StartsWith(DatabaseObject.DefaultNamePrefix, new DatabaseObject().Name);
		}

		[Theory]
		[InlineData("\"Abc\"", "Abc", true)]
		[InlineData("Abc", "\"Abc\"", true)]
		[InlineData("\"Abc\"", "ABC", false)]
		[InlineData("abc", "ABC", true)]
		[InlineData("\"Abc\"", "\"Abc\"", true)]
		[InlineData(" ", " ", false)]
		public void NamesEqualComparesQuotedNamesExactlyAndOrdinaryOnesInAnyCase(string first, string second, bool equal)
		{
			// "Abc" in quotes matches Abc or the same quoted text but not ABC; abc matches ABC;
			// two blank names do not match.
			Assert.Equal(equal, DatabaseObject.NamesEqual(first, second));
		}

		[Fact]
		public void TableFromCatalogXmlListsColumnsByPositionNameAndKeyOrder()
		{
			TableObject table = new TableObject(Node(OrdersXml), null);

			Assert.Equal(DatabaseObject.ObjectKind.Table, table.Kind);
			Assert.Equal("ORDERS", table.AliasName);
			// Columns follow COLNO (amount 0, ID 1, note text 2), with names upper-cased or quoted
			// when they hold a blank; OrderedColumns follow KEYSEQ and leave out the column
			// without one.
			Assert.Equal(new[] { "AMOUNT", "ID", "\"note text\"" }, Names(table.Columns));
			Assert.Equal(new[] { "AMOUNT", "ID" }, Names(table.OrderedColumns));
			TableColumn amount = (TableColumn)table.ColumnsByName["AMOUNT"];
			Assert.Equal(0, amount.OrdinalPosition);
			Assert.False(amount.IsNullable);
			Assert.True(amount.IsPrimaryKey);
			Assert.Equal("DECIMAL(10,2)", amount.GetFullName());
			// With a parent table the column part of the full name is quoted; without one the
			// table part is.
			Assert.Equal("S1.ORDERS.\"AMOUNT\"", amount.FullName);
			amount.ParentTable = null;
			Assert.Equal("S1.\"ORDERS\".AMOUNT", amount.FullName);
			Assert.True(((TableColumn)table.ColumnsByName["\"note text\""]).IsNullable);
		}

		[Fact]
		public void ViewFromCatalogXmlIsAViewWithTheSameColumns()
		{
			ViewObject view = new ViewObject(Node(OrdersXml.Replace("orders", "v_orders")), null);

			Assert.Equal(DatabaseObject.ObjectKind.View, view.Kind);
			Assert.Equal("S1.V_ORDERS", view.FullName);
			Assert.Equal(new[] { "AMOUNT", "ID", "\"note text\"" }, Names(view.Columns));
		}

		[Fact]
		public void ColumnsWithoutColnoTakeTheirPlaceInTheXml()
		{
			TableObject table = new TableObject(Node("<TABLE><TABNAME>T</TABNAME><COLUMNS><COLUMN><COLNAME>B</COLNAME></COLUMN>"
				+ "<COLUMN><COLNAME>A</COLNAME></COLUMN></COLUMNS></TABLE>"), null);

			// Without COLNO the XML order B, A stands, and with no KEYSEQ no column is ordered.
			Assert.Equal(new[] { "B", "A" }, Names(table.Columns));
			Assert.Empty(table.OrderedColumns);
		}

		[Fact]
		public void TableFromSchemaRowsMakesRepeatedNamesDistinctAndReadsSizes()
		{
			using (TestServer server = new TestServer())
			{
				server.Run("CREATE TABLE S1.ITEMS (ID INTEGER PRIMARY KEY, NAME VARCHAR(20) NOT NULL, PRICE DECIMAL(8,2))");
				DataTable schema = SchemaTable(server, "SELECT ID, NAME, NAME, PRICE AS NAME1, PRICE AS PRICE1, PRICE, PRICE, 5 FROM S1.ITEMS");
				// The resolver is static, so the finally block resets it to keep other tests from
				// seeing it; here it takes the type from DataTypeName.
				TableColumn.SetProviderTypeResolver(row => row["DataTypeName"].ToString());
				try
				{
					// The first schema row names the table ITEMS; every row, the first included,
					// then adds a column.
					TableObject table = new TableObject(schema.Rows[0]);
					foreach (DataRow row in schema.Rows)
					{
						table.AddColumn(row);
					}

					Assert.Equal("ITEMS", table.Name);
					// A repeated name gets a number appended that skips names already taken: the
					// second NAME becomes NAME1, the column aliased NAME1 then becomes NAME11, and
					// the second PRICE skips PRICE1 for PRICE2; the literal 5 column becomes
					// RETURN_VALUE1.
					Assert.Equal(new[] { "ID", "NAME", "NAME1", "NAME11", "PRICE1", "PRICE", "PRICE2", "RETURN_VALUE1" }, Names(table.PositionalColumns));
					TableColumn name = (TableColumn)table.ColumnsByName["NAME"];
					Assert.Equal(DatabaseObject.ObjectKind.Column, name.Kind);
					// Ordinal positions count from 0, so NAME, the second column, is 1.
					Assert.Equal(1, name.OrdinalPosition);
					Assert.False(name.IsNullable);
					Assert.True(((TableColumn)table.ColumnsByName["ID"]).IsPrimaryKey);
					Assert.Equal("VARCHAR(20)", name.GetFullName());
				}
				finally
				{
					TableColumn.SetProviderTypeResolver(null);
				}
			}
		}

		[Fact]
		public void ColumnFromASchemaRowKeepsSizeAndScaleAndAParameterCopiesThem()
		{
			DataTable schema = new DataTable();
			foreach (string name in new[] { "ColumnName", "AllowDBNull", "IsAutoIncrement", "IsKey", "IsUnique", "IsReadOnly", "ProviderType", "NumericPrecision", "NumericScale", "ColumnSize" })
			{
				schema.Columns.Add(name);
			}
			// All values are text: precision 8, scale 2, size 16, not nullable, key and unique.
			schema.Rows.Add("PRICE", "False", "False", "True", "True", "False", "DECIMAL", "8", "2", "16");
			TableColumn column = new TableColumn(schema.Rows[0]);
			RoutineParameter parameter = new RoutineParameter(null, Node("<P><NAME>P1</NAME></P>"));

			// The parameter gets the name with _Param appended, length from ColumnSize 16 rather
			// than the precision, scale 2 and the type text DECIMAL(8,2).
			parameter.CopyFromColumn(column);

			Assert.Equal(new[] { 8, 2, 16 }, new[] { column.Precision, column.Scale, column.Size });
			Assert.Equal("PRICE_Param", parameter.Name);
			Assert.Equal("DECIMAL(8,2)", parameter.GetFullName());
			Assert.Equal(new[] { 16, 2 }, new[] { parameter.Length, parameter.Scale });
			Assert.False(parameter.IsNullable);
			Assert.True(parameter.IsIdentity);
			Assert.True(parameter.IsGenerated);
		}

		[Fact]
		public void NamesComeFromTheCorrelationNodeForTablesColumnsAndRoutines()
		{
			TableObject table = new TableObject(null, Node("<REF><NAME>orders</NAME><CORRELATION_NAME>o</CORRELATION_NAME><SCHEMA>s1</SCHEMA></REF>"));
			TableColumn column = new TableColumn(null, Node("<REF><NAME>amount</NAME><TABLE>orders</TABLE><SCHEMA>s1</SCHEMA><CORRELATION_NAME>a</CORRELATION_NAME></REF>"));
			Routine2 routine = new Routine2(null, Node("<REF><NAME>tax</NAME><SCHEMA>s1</SCHEMA><SPECIFIC_NAME>sql1</SPECIFIC_NAME><CORRELATION_NAME>t</CORRELATION_NAME></REF>"));

			// The reference node gives name and schema, upper-cased, and CORRELATION_NAME becomes
			// the alias; no catalog XML is passed.
			Assert.Equal(new[] { "ORDERS", "O", "S1" }, new[] { table.Name, table.AliasName, table.SchemaName });
			// The column's full name joins SCHEMA and TABLE with the table part quoted; the
			// routine's specific name is upper-cased.
			Assert.Equal(new[] { "AMOUNT", "A", "S1.\"ORDERS\".AMOUNT" }, new[] { column.Name, column.AliasName, column.FullName });
			Assert.Equal(new[] { "S1.TAX", "T", "SQL1" }, new[] { routine.FullName, routine.AliasName, routine.SpecificName });
		}

		[Fact]
		public void FunctionFromCatalogXmlHasParametersReturnTypeAndSignature()
		{
			UserFunction2 tax = new UserFunction2(Node(TaxXml), null);

			Assert.Equal(DatabaseObject.ObjectKind.Parameter, tax.Kind);
			Assert.True(tax.IsTableFunction);
			Assert.Equal("SQL1", tax.SpecificName);
			// Only the two P rows become parameters and Columns stays empty; the unnamed C row is
			// the return type held by Statement.
			Assert.Equal(2, tax.Parameters.Count);
			Assert.Empty(tax.Columns);
			Assert.Equal("DECIMAL(12,2)", tax.Statement.GetTypeText(true, false));
			// The signature is the bold full name, the parameters' type texts in order, a <br/>
			// and the remarks; GetFullName here gives the remarks.
			Assert.Equal("<b>S1.TAX</b>(DECIMAL(10,2), VARCHAR(8))<br/>Tax of an amount", tax.GetSignatureHtml());
			Assert.Equal("Tax of an amount", tax.GetFullName());
		}

		[Fact]
		public void ProcedureFromCatalogXmlKeepsResultColumnsApartAndTabulatesThem()
		{
			StoredProcedure2 items = new StoredProcedure2(Node(ItemsProcXml), null);

			Assert.Equal(DatabaseObject.ObjectKind.Trigger, items.Kind);
			Assert.Equal("ITEMS", items.AliasName);
			// R rows stay out of Parameters, leaving the single P row; with no REMARKS the
			// signature ends at <br/>.
			Assert.Equal(1, items.Parameters.Count);
			Assert.Equal("<b>S1.ITEMS</b>(INTEGER)<br/>", items.GetSignatureHtml());
			Assert.Equal("S1.ITEMS", items.GetFullName());

			// The table is named after the procedure with _TABLE appended and holds the R rows in
			// order: ITEM is CHAR(5), NOT NULL and in ITEMS_TABLE with no parent function, and QTY
			// sits at ordinal 1.
			TableObject result = items.CreateTable();
			Assert.Equal("S1.ITEMS_TABLE", result.FullName);
			Assert.Equal(new[] { "ITEM", "QTY" }, Names(result.Columns));
			TableColumn item = (TableColumn)result.ColumnsByName["ITEM"];
			Assert.Equal(new[] { "CHAR(5)", "ITEMS_TABLE" }, new[] { item.GetFullName(), item.ParentTable.Name });
			Assert.False(item.IsNullable);
			Assert.Null(item.ParentFunction);
			Assert.Equal(1, ((TableColumn)result.Columns[1]).OrdinalPosition);
		}

		[Fact]
		public void ScalarFunctionTabulatesAsOneColumnOfItsReturnType()
		{
			UserFunction2 tax = new UserFunction2(Node(TaxXml), null);

			// A scalar function's table holds one column, named after the function, typed by its
			// return type and linked back to it.
			TableObject result = tax.CreateTable();

			TableColumn only = (TableColumn)Assert.Single(result.Columns);
			Assert.Equal(new[] { "TAX", "DECIMAL(12,2)" }, new[] { only.Name, only.GetFullName() });
			Assert.Same(tax, only.ParentFunction);
		}

		[Fact]
		public void CopyIsAnEquivalentRoutineSharingNoParameterOrType()
		{
			UserFunction2 tax = new UserFunction2(Node(TaxXml), null);

			// The copy is equivalent to the original, with the same specific name and remarks, and
			// its parameters name the copy as parent.
			Routine2 copy = (Routine2)tax.Copy();

			Assert.True(Routine2.AreEquivalent(tax, copy));
			Assert.Equal(new[] { "SQL1", "Tax of an amount" }, new[] { copy.SpecificName, copy.Remarks });
			Assert.Same(copy, ((FunctionReturn)copy.Parameters[0]).ParentObject);
			((IBM.Data.Tools.db2vcmui.nongui.ColumnDefinition)copy.Parameters[1]).DataType.SetSize(9);
			// Setting the copy's second parameter to size 9 and its return scale to 3 leaves the
			// original at VARCHAR(8) and DECIMAL(12,2), and the two stop being equivalent.
			copy.Statement.SetScale(3);
			Assert.Equal("VARCHAR(8)", ((FunctionReturn)tax.Parameters[1]).GetQualifiedName());
			Assert.Equal("DECIMAL(12,2)", tax.Statement.GetTypeText(true, false));
			Assert.False(Routine2.AreEquivalent(tax, copy));
		}

		[Theory]
		[InlineData("<TYPENAME>VARCHAR</TYPENAME><LENGTH>9</LENGTH>", false)]
		[InlineData("<TYPENAME>CHAR</TYPENAME><LENGTH>8</LENGTH>", false)]
		[InlineData("<TYPENAME>VARCHAR</TYPENAME><LENGTH>8</LENGTH>", true)]
		public void OverloadsAreEquivalentOnlyWithTheSameParameterTypes(string secondType, bool equivalent)
		{
			UserFunction2 tax = new UserFunction2(Node(TaxXml), null);
			// Only CODE's type changes: VARCHAR(9) differs in length, CHAR(8) in type name, and
			// VARCHAR(8) leaves the function as it was.
			UserFunction2 other = new UserFunction2(Node(TaxXml.Replace("<TYPENAME>VARCHAR</TYPENAME><LENGTH>8</LENGTH>", secondType)), null);

			Assert.Equal(equivalent, Routine2.AreEquivalent(tax, other));
		}

		[Fact]
		public void FunctionReturnWithoutTypeIsQualifiedByItsRoutineAndJoinsATable()
		{
			UserFunction2 tax = new UserFunction2(Node(TaxXml), null);
			FunctionReturn amount = (FunctionReturn)tax.Parameters[0];
			TableObject table = new TableObject(null, null);

			// The column takes the parameter's name and type, is registered by name and links to
			// the parameter's function.
			TableColumn column = amount.AddToTable(table);
			FunctionReturn copy = amount.CloneFor(tax);

			// A FunctionReturn made from a name alone has no type, so its qualified name is the
			// routine's full name plus its own, S1.TAX.RATE; one with a type gives the type text.
			Assert.Equal("S1.TAX.RATE", new FunctionReturn("RATE", tax).GetQualifiedName());
			Assert.Equal(new[] { "AMOUNT", "DECIMAL(10,2)" }, new[] { column.Name, column.GetFullName() });
			Assert.Same(column, table.ColumnsByName["AMOUNT"]);
			Assert.Same(tax, column.ParentFunction);
			Assert.Equal("DECIMAL(10,2)", copy.GetQualifiedName());
			Assert.False(copy.ReturnsRow);
		}

		[Theory]
		[InlineData("<NAME>Total</NAME><VALUE_TYPE>INTEGER</VALUE_TYPE>", "Total", "INTEGER")]
		[InlineData("<NAME>PRICE</NAME><VALUE_TYPE>DECIMAL</VALUE_TYPE><LENGTH>7</LENGTH><SCALE>2</SCALE>", "PRICE", "DECIMAL(7,2)")]
		[InlineData("<NAME>CODE</NAME><VALUE_TYPE>VARCHAR</VALUE_TYPE><LENGTH>12</LENGTH><SCALE>3</SCALE>", "CODE", "VARCHAR(12)")]
		[InlineData("<NAME>CODE</NAME>", "CODE", "VARCHAR(256)")]
		public void SizedTypedItemReadsNameTypeLengthAndScale(string detail, string name, string type)
		{
			// The name stays as written, so Total is not upper-cased; scale shows for DECIMAL,
			// VARCHAR(12) leaves out SCALE 3, and with no VALUE_TYPE the item is VARCHAR(256).
			SizedTypedItem item = new SizedTypedItem(null, Node("<D>" + detail + "</D>"));

			Assert.Equal(DatabaseObject.ObjectKind.Key, item.Kind);
			Assert.Equal(name, item.Name);
			Assert.Equal(type, item.Statement.GetTypeText(true, false));
		}

		[Fact]
		public void TypedItemReadsNameAndType()
		{
			TypedItem item = new TypedItem(null, Node("<D><NAME>N</NAME><VALUE_TYPE>DATE</VALUE_TYPE></D>"));

			Assert.Equal(new[] { "N", "DATE" }, new[] { item.Name, item.Statement.GetTypeText(true, false) });
		}

		[Theory]
		[InlineData(" amount ", "AMOUNT", false)]
		[InlineData("\"my parm\"", "\"my parm\"", false)]
		[InlineData(":host", "HOST", true)]
		public void RoutineParameterTakesTheNodesName(string name, string expected, bool locked)
		{
			// An ordinary name is trimmed and upper-cased, a delimited one kept; a leading colon
			// is dropped and locks the name.
			RoutineParameter parameter = new RoutineParameter(null, Node("<D><NAME>" + name + "</NAME></D>"));

			Assert.Equal(new object[] { expected, locked }, new object[] { parameter.Name, parameter.NoNameChangedAllowed });
		}

		[Theory]
		[InlineData("?")]
		[InlineData("")]
		public void RoutineParameterWithoutANameGetsANumberedOne(string name)
		{
			RoutineParameter parameter = new RoutineParameter(null, Node("<D><NAME>" + name + "</NAME></D>"));

			// A ? marker or an empty name gets a generated name starting with PARAM_.
			Assert.StartsWith("PARAM_", parameter.Name);
		}

		private static ForeignKey OrdersKey()
		{
			ForeignKey key = new ForeignKey();
			key.Name = "FK_ORDERS";
			key.ForeignKeyTableName = "CUSTOMERS";
			key.ForeignKeyTableSchema = "S1";
			key.ActionOnDelete = ForeignKey.Cascade;
			// Columns go in under keys 2 then 1, so the list has to sort by key; ID is the one
			// referenced key column.
			key.ListOfColumns.Add(2, "REGION");
			key.ListOfColumns.Add(1, "CUST_ID");
			key.ExternalPrimaryKeys.Add(1, "ID");
			return key;
		}

		[Fact]
		public void ForeignKeyListsItsColumnsAndClonesItsReferencedKeys()
		{
			ForeignKey key = OrdersKey();

			ForeignKey copy = (ForeignKey)key.Clone();
			copy.ExternalPrimaryKeys.Add(2, "REGION");

			// The column list sorts by key, giving ( CUST_ID, REGION ); with no columns it is
			// null.
			Assert.Equal("( CUST_ID, REGION )", key.BuildColumnList());
			Assert.Null(new ForeignKey().BuildColumnList());
			// The clone keeps name, table, schema and actions, with ActionOnUpdate NO ACTION as
			// never set, and has its own key map, so adding to it leaves the original at one
			// entry.
			Assert.Equal(new[] { "FK_ORDERS", "CUSTOMERS", "S1", "CASCADE", "NO ACTION" },
				new[] { copy.Name, copy.ForeignKeyTableName, copy.ForeignKeyTableSchema, copy.ActionOnDelete, copy.ActionOnUpdate });
			Assert.Equal("( CUST_ID, REGION )", copy.BuildColumnList());
			Assert.Equal(1, key.ExternalPrimaryKeys.Count);
		}

		[Fact]
		public void ForeignKeyScriptsRunOnTheServerAndItsSheetDescribesIt()
		{
			using (TestServer server = new TestServer())
			{
				server.Run("CREATE TABLE S1.CUSTOMERS (ID INTEGER PRIMARY KEY)");
				ForeignKey key = OrdersKey();
				key.Parent = server.DataConn;

				// Each script that runs returns 0; creating ORDERS a second time fails with -1
				// because it exists, and after the drop S1 lists no ORDERS.
				Assert.Equal(0, key.Create("CREATE TABLE S1.ORDERS (CUST_ID INTEGER REFERENCES CUSTOMERS (ID) ON DELETE CASCADE)"));
				Assert.Equal(0, key.Alter(key.Clone() as IServerCore, "ALTER TABLE S1.ORDERS ADD COLUMN REGION TEXT"));
				Assert.Equal(-1, key.Create("CREATE TABLE S1.ORDERS (X INTEGER)"));
				Assert.Equal(0, key.Drop("DROP TABLE S1.ORDERS"));
				Assert.Equal(0L, server.Scalar("SELECT COUNT(*) FROM S1.sqlite_master WHERE name = 'ORDERS'"));

				// Initializing sets the key as the sheet's Model and returns the sheet
				// GetUIParamProperties holds, while CreateUIParamPropertyInst gives a new sheet
				// with no model.
				Assert.Same(key, key.InitializeUIParamProperties().Model);
				Assert.Same(key.GetUIParamProperties(), key.InitializeUIParamProperties());
				Assert.Null(key.CreateUIParamPropertyInst().Model);
			}
		}
	}
}
