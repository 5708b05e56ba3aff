/*
 * Keeps named counters in one static dictionary. AddCounter must register a key before
 * IncrementCounter is called on it, and the first IncrementCounter call on that key returns 1.
 */
using System.Collections.Generic;

namespace IBM.Data.Tools.ModelExtension.Common
{
	/// <summary>Named counters, kept for the life of the process.</summary>
	public static class MExtensionFactory
	{
		private static readonly Dictionary<string, int> counters = new Dictionary<string, int>();

		public static void AddCounter(string key)
		{
			// Adding a key that is already registered keeps its current count.
			if (!counters.ContainsKey(key))
			{
				counters[key] = 0;
			}
		}

		public static int IncrementCounter(string key)
		{
			return ++counters[key];
		}
	}
}
