/*
 * Prints callers on the current call stack to the console as Type.Method lines.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Special.CommonClasses
{
	public sealed class Trace
	{
		private Trace()
		{
		}

		public static void TraceCallStack(int framesCount)
		{
			if (framesCount <= 0) throw new ArgumentOutOfRangeException("framesCount", framesCount, "Value should be > 0.");

			// Frame 0 is this method, so i starts at 1: framesCount 2 prints the caller and the
			// caller's caller.
			for (int i = 1; i <= framesCount; i++)
			{
				StackFrame frame = new StackFrame(i);
				MethodBase method = frame.GetMethod();
				// Past the bottom of the call stack there is no method.
				if (method == null) break;

				Console.WriteLine("{0}.{1}", method.DeclaringType.FullName, method.Name);
			}
		}
	}
}
