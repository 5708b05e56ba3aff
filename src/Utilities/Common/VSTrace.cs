/*
 * Traces through System.Diagnostics.Trace with one TraceSwitch per VSComponent, named after the
 * enum member, created on first request and then cached. EnterIf and ExitIf write the calling
 * method's name, read from the stack.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>Tracing through System.Diagnostics, with one TraceSwitch per component.</summary>
	public static class VSTrace
	{
		private static readonly Dictionary<VSComponent, TraceSwitch> switches = new Dictionary<VSComponent, TraceSwitch>();

		public static TraceSwitch GetTraceSwitch(VSComponent component)
		{
			// The lock keeps two concurrent first requests from creating two switches for one
			// component.
			lock (switches)
			{
				TraceSwitch traceSwitch;
				if (!switches.TryGetValue(component, out traceSwitch))
				{
					traceSwitch = new TraceSwitch(component.ToString(), component.ToString());
					switches[component] = traceSwitch;
				}
				return traceSwitch;
			}
		}

		public static void EnterIf(bool condition)
		{
			// StackFrame(1) is the caller of EnterIf, and it is built even when condition is
			// false.
			Trace.WriteLineIf(condition, "Enter " + new StackFrame(1).GetMethod().Name);
		}

		public static void ExitIf(bool condition)
		{
			Trace.WriteLineIf(condition, "Exit " + new StackFrame(1).GetMethod().Name);
		}

		public static void WriteLineIf(bool condition, string message)
		{
			Trace.WriteLineIf(condition, message);
		}
	}
}
