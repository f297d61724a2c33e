/*
 * Value structs for call-stack entries. Each entry pairs a statement span with either script
 * identifiers (bid, wid, nesting level) or routine identifiers (prid, database name and id), and
 * each frame adds a 64-bit Esp value.
 */
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Debugger.SqlServer
{
	public struct DebugScriptStatement
	{
		public DebugSpan Span;
		public bool IsDynamic;
		public uint Bid;
		public uint Wid;
		public uint Nlvl;
	}

	public struct DebugRoutineStatement
	{
		public DebugSpan Span;
		public bool IsDynamic;
		public uint Prid;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string Database;
		public uint Dbid;
	}

	public struct DebugStackFrameScript
	{
		public DebugScriptStatement ScriptStatement;
		public UInt64 Esp;
	}

	public struct DebugStackFrameRoutine
	{
		public DebugRoutineStatement RoutineStatement;
		public UInt64 Esp;
	}
}
