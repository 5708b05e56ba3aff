using System.Collections;
using System.Text.RegularExpressions;
using System.Xml;

namespace IBM.Data.Tools.db2vcmui.nongui.utilities
{
	/// <summary>Reading text from the catalog XML, and the forms of identifiers.</summary>
	public static class TextUtilities
	{
		/// <summary>The text of the named child element, or null when the node or the element is missing.</summary>
		public static string GetNodeText(XmlNode node, string name)
		{
			if (node == null)
			{
				return null;
			}
			XmlNode child = node.SelectSingleNode(name);
			return child == null ? null : child.InnerText;
		}

		/// <summary>The named child of the node that the path selects.</summary>
		public static string GetVariable(XmlNode node, string path, string name)
		{
			return GetNodeText(node == null ? null : node.SelectSingleNode(path), name);
		}

		/// <summary>An optional element's text: empty when it is missing.</summary>
		public static string GetOptionalNodeText(XmlNode node, string name)
		{
			return GetNodeText(node, name) ?? "";
		}

		/// <summary>A number's text: "0" when the element is missing or blank.</summary>
		public static string GetNumberText(XmlNode node, string name)
		{
			string text = GetNodeText(node, name);
			return text == null || text.Trim().Length == 0 ? "0" : text.Trim();
		}

		/// <summary>The trimmed value; null for null or blank.</summary>
		public static string TrimToNull(string value)
		{
			return value == null || value.Trim().Length == 0 ? null : value.Trim();
		}

		/// <summary>A model identifier in its raw catalog form: the quotes dropped, doubled quotes undoubled.</summary>
		public static string Unescape(string name)
		{
			if (name != null)
			{
				name = name.Trim();
				if (name.Length > 1 && name[0] == '"' && name[name.Length - 1] == '"')
				{
					return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
				}
			}
			return name;
		}

		/// <summary>
		/// A regular expression for the qualified name schema.name(.x) as SQL text writes it: each
		/// part escaped, quoted or not, blanks allowed around the dots; null parts are left out.
		/// </summary>
		public static string QualifiedNamePattern(string schema, string name, string x)
		{
			string pattern = null;
			foreach (string part in new string[] { schema, name, x })
			{
				if (part != null)
				{
					pattern = (pattern == null ? "" : pattern + "\\s*\\.\\s*") + "\"?" + System.Text.RegularExpressions.Regex.Escape(Unescape(part)) + "\"?";
				}
			}
			return pattern;
		}

		/// <summary>
		/// An identifier in model form: an ordinary one upper-cased, any other delimited; delimited
		/// ones stay as they are.
		/// </summary>
		public static string NormalizeName(string name)
		{
			if (name == null || name.Trim().Length == 0 || name.Trim()[0] == '"')
			{
				return name == null ? null : name.Trim();
			}
			name = name.Trim();
			foreach (char ch in name)
			{
				if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '$' && ch != '#' && ch != '@')
				{
					return QuoteName(name);
				}
			}
			return char.IsDigit(name[0]) ? QuoteName(name) : name.ToUpper();
		}

		/// <summary>The delimited form of a name: in double quotes, inner quotes doubled.</summary>
		public static string QuoteName(string name)
		{
			if (name == null || (name.Length > 1 && name[0] == '"' && name[name.Length - 1] == '"'))
			{
				return name;
			}
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// The parameter names of a statement, each with its marker's ordinal: a ":NAME" marker
		/// gives NAME, a "?" the statement's name and the ordinal (STMT_2); null when there is none.
		/// </summary>
		public static SortedList GetParameterNames(string sql, string statementName)
		{
			SortedList names = new SortedList();
			int ordinal = 0;
			foreach (Match marker in Regex.Matches(sql, @"\?|:([A-Za-z_$#@][A-Za-z0-9_$#@]*)"))
			{
				ordinal++;
				string name = marker.Value == "?" ? statementName + "_" + ordinal : marker.Groups[1].Value;
				if (!names.Contains(name))
				{
					names.Add(name, ordinal);
				}
			}
			return names.Count == 0 ? null : names;
		}

		/// <summary>The text after the first '.'; the whole text when it has none.</summary>
		public static string StripQualifier(string text)
		{
			int dot = text.IndexOf('.');
			return dot < 0 ? text : text.Substring(dot + 1);
		}
	}
}
