using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// Debugger runtime information.
	/// </summary>
	public class DebugRuntimeInfo : IDebugRuntimeInfo
	{
		/// <summary>
		/// All four fields are plain values with no validation; whoever reports a debug break is
		/// expected to fill them in.
		/// </summary>
		private int interpreterDepth;
		private ProgramInfo programInfo;
		private BreakReason reason;
		private int stackDepth;

		/// <summary>
		/// IInterpreter nested call count. 
		/// </summary>
		public int InterpreterDepth
		{
			get
			{
				return interpreterDepth;
			}

			set
			{
				interpreterDepth = value;
			}
		}

		/// <summary>
		/// Program info.
		/// </summary>
		public ProgramInfo ProgramInfo
		{
			get
			{
				return programInfo;
			}

			set
			{
				programInfo = value;
			}
		}

		/// <summary>
		/// Debug break reason.
		/// </summary>
		public BreakReason Reason
		{
			get
			{
				return reason;
			}

			set
			{
				reason = value;
			}
		}

		/// <summary>
		/// Call stack depth.
		/// </summary>
		public int StackDepth
		{
			get
			{
				return stackDepth;
			}

			set
			{
				stackDepth = value;
			}
		}
	}
}
