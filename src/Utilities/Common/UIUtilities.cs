using System.Collections;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>Text helpers shared by the designer's models.</summary>
	public static class UIUtilities
	{
		/// <summary>Turns the entity escapes of text read through InnerXml back into characters.</summary>
		public static void CleanupSpecialChars(ref string text)
		{
			if (text != null)
			{
				text = text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
			}
		}

		/// <summary>The base of a new default name; the caller appends its counter.</summary>
		public static string GetANewName(string baseName)
		{
			return baseName;
		}

		/// <summary>baseName followed by the first number that gives a name not in the list.</summary>
		public static string GetNextNameForAlikeNames(ArrayList existingNames, string baseName)
		{
			int suffix = 1;
			while (existingNames.Contains(baseName + suffix))
			{
				suffix++;
			}
			return baseName + suffix;
		}

		/// <summary>True when the two values differ; null and blank count as the same.</summary>
		public static bool IsPropertyChanged(string original, string current)
		{
			return !string.Equals(original == null ? "" : original.Trim(), current == null ? "" : current.Trim());
		}

		/// <summary>Reads the major and minor numbers from a version such as "09.07.0006".</summary>
		public static void getDBMajorMinorVersion(string version, out int major, out int minor)
		{
			major = 0;
			minor = 0;
			if (version != null)
			{
				string[] parts = version.Split('.');
				int.TryParse(parts[0], out major);
				if (parts.Length > 1)
				{
					int.TryParse(parts[1], out minor);
				}
			}
		}
	}
}
