using System.Collections;

namespace IBM.Data.Tools.db2vdbtk
{
	/// <summary>A request that gives its result as data sets.</summary>
	public interface IDataSetProvider
	{
		/// <summary>The data sets read, and the SQL that read them.</summary>
		ArrayList GetDataSets(out string sql);
	}
}
