/*
 * A table's primary key, plus sorted lists of its unique keys, foreign keys, indexes and check
 * constraints.
 */
using System.Collections;

namespace IBM.Data.Tools.BravoZa
{
	public interface ITable
	{
		IPrimaryKey PrimaryKeyProp { get; set; }
		SortedList UniqueKeyListProp { get; set; }
		SortedList ForeignKeyListProp { get; set; }
		SortedList IndexListProp { get; set; }
		SortedList CheckConstraintListProp { get; set; }
	}
}
