/*
 * Writes numbered trace lines, such as the FunctionDefinition ids, only when the VsaiDB2Trace
 * switch is at Verbose.
 */
using System.Diagnostics;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>Function-numbered trace points, written when the VsaiDB2Trace switch is verbose.</summary>
	public static class VsaiDB2Trace
	{
		public enum FunctionDefinition
		{
			Privileges_GetFeatures_ = 426,
			Privileges_GetUsers_ = 427,
			Privileges_GetGroups_ = 428,
			Privileges_Clone_ = 430
		}

		private static readonly TraceSwitch traceSwitch = new TraceSwitch("VsaiDB2Trace", "VsaiDB2Trace");

		public static void FncEntry(int functionId)
		{
			Trace.WriteLineIf(traceSwitch.TraceVerbose, "Entry " + functionId);
		}

		public static void FncData(int functionId, int probe, string text)
		{
			// For example, FncData(427, 2, "x") writes "427.2: x".
			Trace.WriteLineIf(traceSwitch.TraceVerbose, functionId + "." + probe + ": " + text);
		}
	}
}
