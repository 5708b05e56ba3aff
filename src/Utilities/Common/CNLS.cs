/*
 * Looks up the library's text by key. On first use it loads the embedded strings.properties into a
 * dictionary that it keeps for the process. The second overload fills the placeholders of the
 * found text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// The library's text, read from the embedded strings.properties file (one key=value a line;
	/// {0}, {1}… in a value take the arguments).
	/// </summary>
	public static class CNLS
	{
		private static Dictionary<string, string> texts;

		public static string loadString(string key)
		{
			if (texts == null)
			{
				// The map is filled in a local and only assigned at the end, so texts stays null
				// until every line has been read.
				Dictionary<string, string> loaded = new Dictionary<string, string>();
				using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("strings.properties"))
				using (StreamReader reader = new StreamReader(stream))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						int separator = line.IndexOf('=');
						// A line needs a key before its first '='. Lines starting with # are
						// skipped, and a later duplicate key overwrites an earlier one.
						if (separator > 0 && !line.StartsWith("#"))
						{
							loaded[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n").Replace("\\t", "\t");
						}
					}
				}
				texts = loaded;
			}
			string text;
			// An unknown key comes back as itself.
			return texts.TryGetValue(key, out text) ? text : key;
		}

		public static string loadString(string key, string[] args)
		{
			return string.Format(loadString(key), args);
		}
	}
}
