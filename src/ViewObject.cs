/*
 * Represents a view: it reuses all of TableObject's XML parsing and column handling and only
 * changes the empty state set up before the XML is read.
 */
using System;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.BravoZa
{
	// <summary>
	// Identifying objects in DB2 views.
	// </summary>
	[Guid("6BE00110-F79B-4251-B0FC-B31B91918FA0")]
	public class ViewObject : TableObject
	{
		public ViewObject(XmlNode xmlView, XmlNode xmlCorrelationName) : base(xmlView, xmlCorrelationName) { }

        protected override void _initToEmpty_()
		{
            Kind = ObjectKind.View;
            // Base initialisation runs this before parsing, so the default name takes the shared
            // counter (e.g. VIEW_NAME4), and the column lists exist before LoadColumns fills them.
            Name = DatabaseObject.ViewNameKey + DatabaseObject.NameCounter++;
            AliasName = null;
            SchemaName = null;
            Columns = new ArrayList();
            ColumnsByName = new SortedList();
            OrderedColumns = new ArrayList();
            PositionalColumns = new ArrayList();
		}
	}
}
