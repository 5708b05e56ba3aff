using System.Data;
using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>The views' provider: their scripts, and running a view and writing its rows back.</summary>
	public class VSView : VSProviderObjectBase<IView>
	{
		public VSView(VSConnection connection) : base(connection)
		{
		}

		/// <summary>The rows of the statement, or of the whole view when the statement is blank.</summary>
		public DataTable ExecuteView(string qualifiedViewName, string sql)
		{
			return Fill(sql == null || sql.Trim().Length == 0 ? "SELECT * FROM " + qualifiedViewName : sql);
		}

		public void UpdateView(string qualifiedViewName, string sql, DataSet data)
		{
			Update(sql == null || sql.Trim().Length == 0 ? "SELECT * FROM " + qualifiedViewName : sql, data);
		}
	}
}
