/*
 * Interop types for statement positions and stepping. DebugSpan holds a start line and two
 * offsets, DebugStepMode is the step argument of IHostDebug.Continue, and DebugStepKind is a flag
 * set whose values 1, 2 and 8 can be combined.
 */
using System.Runtime.InteropServices;
using System;

namespace Devart.SytaTor.Debugger.SqlServer
{
	#region dt_common.h

	[StructLayout(LayoutKind.Sequential)]
	public struct DebugSpan
	{
		public uint StartLine;
		public uint StartOffset;
		public uint EndOffset;
	}

	#endregion

	#region dt_utils.h

	public enum DebugStepMode
	{
		StepInto = 0,
		StepOver,
		StepToReturn,
		StepGo,
		Abort
	}

	[Flags]
	public enum DebugStepKind
	{
		StepComplete = 0x00000001,
		BreakpointHit = 0x00000002,
		AsyncBreak = 0x00000008
	}

	#endregion

}
