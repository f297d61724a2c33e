/*
 * Stack frames of a paused SQL Server debug session. StackFrame fixes the bid, wid and
 * nesting-level identifiers and a stack pointer at construction, and keeps Routine and FrameInfo
 * settable. Subclasses decide IsDynamic. StackFrameScript is the dynamic kind and carries a block
 * of source text with its id and start line. StackFrameRoutine is the non-dynamic kind, bound to
 * the RoutineInfo it is built with.
 */
using System;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger.SqlServer
{
	internal abstract class StackFrame
	{
		private uint procid;
		private uint batchid;
		private uint nestedLevel;
		private UInt64 stackPointer;
		private RoutineInfo routine;
		private FrameInfo frameInfo;

		public StackFrame(uint procid, uint batchid, uint nestedLevel, UInt64 stackPointer)
		{
			ProcId = procid;
			BatchId = batchid;
			NestedLevel = nestedLevel;
			StackPointer = stackPointer;
		}

		public abstract bool IsDynamic { get; }

		public uint ProcId
		{
			get { return procid; }
			private set { procid = value; }
		}

		public uint BatchId
		{
			get { return batchid; }
			private set { batchid = value; }
		}

		public uint NestedLevel
		{
			get { return nestedLevel; }
			private set { nestedLevel = value; }
		}

		public UInt64 StackPointer
		{
			get { return stackPointer; }
			private set { stackPointer = value; }
		}

		/// <summary>
		/// Settable after construction. Script frames never assign it in their constructor, so it
		/// stays null for them unless a caller sets it.
		/// </summary>
		public RoutineInfo Routine
		{
			get { return routine; }
			set { routine = value; }
		}

		public FrameInfo FrameInfo
		{
			get { return frameInfo; }
			set { frameInfo = value; }
		}

		public string GetRoutineTitle()
		{
			// Labels ProcId as bid and BatchId as wid. Values 5, 2 and 1 on a script frame give
			// "bid=5, wid=2, nlvl=1, dynamic=True".
			return string.Format("bid={0}, wid={1}, nlvl={2}, dynamic={3}", ProcId, BatchId, NestedLevel, IsDynamic);
		}
	}

	internal class StackFrameScript : StackFrame
	{
		private uint blockId;
		private string block;
		private uint startLine;

		public StackFrameScript(uint procid, uint batchid, uint nestedLevel, UInt64 stackPointer, uint blockId, string block, uint startLine) :
			base(procid, batchid, nestedLevel, stackPointer)
		{
			BlockId = blockId;
			// The block text passed to the constructor is exposed through SourceCode.
			SourceCode = block;
			StartLine = startLine;
		}

		public override bool IsDynamic
		{
			get { return true; }
		}

		public uint BlockId
		{
			get { return blockId; }
			private set { blockId = value; }
		}

		public string SourceCode
		{
			get { return block; }
			private set { block = value; }
		}

		public uint StartLine
		{
			get { return startLine; }
			private set { startLine = value; }
		}
	}

	internal class StackFrameRoutine : StackFrame
	{
		public StackFrameRoutine(uint procid, uint batchid, uint nestedLevel, UInt64 stackPointer, RoutineInfo routine) :
			base(procid, batchid, nestedLevel, stackPointer)
		{
			this.Routine = routine;
		}

		public override bool IsDynamic
		{
			get { return false; }
		}
	}
}
