using System.Text.RegularExpressions;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// Converts names between the catalog's raw form, the model's delimited form ("NAME") and
	/// the form a user types (quotes only where the name needs them).
	/// </summary>
	public static class SQLIdentifierFormatter
	{
		private static readonly Regex OrdinaryIdentifier = new Regex(@"^[A-Z_$#@][A-Z0-9_$#@]*$");

		public static string FormatModelIdentifier(string name)
		{
			return name == null ? null : FormatModelIdentifierNoTrim(name.Trim());
		}

		/// <summary>The flags ask for nothing beyond the model form yet.</summary>
		public static string FormatModelIdentifier(string name, FormatFlags flags)
		{
			return FormatModelIdentifier(name);
		}

		public static string FormatModelIdentifierNoTrim(string name)
		{
			return Delimit(name, '"');
		}

		public static string FormatModelIdentifierWithSingleQuote(string value)
		{
			return value == null ? null : Delimit(value.Trim(), '\'');
		}

		/// <summary>Drops the model's quotes from a name that does not need them.</summary>
		public static string FormatUserIdentifier(string name)
		{
			if (name != null && name.Length > 2 && name[0] == '"' && name[name.Length - 1] == '"')
			{
				string inner = name.Substring(1, name.Length - 2);
				if (OrdinaryIdentifier.IsMatch(inner))
				{
					return inner;
				}
			}
			return name;
		}

		private static string Delimit(string text, char quote)
		{
			if (text == null || text.Length == 0 || (text.Length > 1 && text[0] == quote && text[text.Length - 1] == quote))
			{
				return text;
			}
			string q = quote.ToString();
			return q + text.Replace(q, q + q) + q;
		}
	}
}
