using System.Collections;

namespace IBM.Data.Tools.db2vdbtk
{
	/// <summary>What a catalog request carries besides its schema.</summary>
	public class CommandDescriptor
	{
		/// <summary>The routine types (P, F, ...) a routine request lists; null or empty for all.</summary>
		public readonly ArrayList Parameters;

		/// <summary>The catalog requests run their own query; the text and object name are not used by them.</summary>
		public CommandDescriptor(string commandText, string objectName, ArrayList parameters, DbCommitRollback completion)
		{
			Parameters = parameters;
		}
	}
}
