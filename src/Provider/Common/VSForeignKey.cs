using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>The foreign keys' provider: their scripts, and the catalog's rule codes as text.</summary>
	public class VSForeignKey : VSProviderObjectBase<IForeignKey>
	{
		public VSForeignKey(VSConnection connection) : base(connection)
		{
		}

		/// <summary>UPDATERULE: A = NO ACTION, R = RESTRICT.</summary>
		public string ConvertOnUpdateRuleToString(string rule)
		{
			return rule != null && rule.Trim() == "R" ? "RESTRICT" : "NO ACTION";
		}

		/// <summary>DELETERULE: A = NO ACTION, R = RESTRICT, C = CASCADE, N = SET NULL.</summary>
		public string ConvertOnDeleteRuleToString(string rule)
		{
			switch (rule == null ? "" : rule.Trim())
			{
				case "R": return "RESTRICT";
				case "C": return "CASCADE";
				case "N": return "SET NULL";
				default: return "NO ACTION";
			}
		}
	}
}
