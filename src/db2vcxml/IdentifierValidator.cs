namespace IBM.Data.Tools.db2vcxml
{
	/// <summary>Checks the names a user gives objects, parameters and data types.</summary>
	public static class IdentifierValidator
	{
		/// <summary>
		/// True for a delimited identifier ("..." with inner quotes doubled) and for ordinary words
		/// (a letter, _, $, # or @, then those or digits), one or more separated by single spaces as
		/// in LONG VARCHAR; false for null or blank.
		/// </summary>
		public static bool IsValidIdentifier(string identifier)
		{
			if (identifier == null || identifier.Trim().Length == 0)
			{
				return false;
			}
			identifier = identifier.Trim();
			if (identifier[0] == '"')
			{
				return identifier.Length > 2 && identifier[identifier.Length - 1] == '"'
					&& identifier.Substring(1, identifier.Length - 2).Replace("\"\"", "").IndexOf('"') < 0;
			}
			foreach (string word in identifier.Split(' '))
			{
				if (word.Length == 0 || char.IsDigit(word[0]))
				{
					return false;
				}
				foreach (char ch in word)
				{
					if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '$' && ch != '#' && ch != '@')
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
