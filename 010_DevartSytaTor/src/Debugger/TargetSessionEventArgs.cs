using System;
using System.ComponentModel;
using System.Data;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// The target session is about to run its command; the debugger service shows the command's parameters
	/// and may cancel the run.
	/// </summary>
	public class DebugTargetSessionPreparingEventArgs : CancelEventArgs
	{
		public DebugTargetSessionPreparingEventArgs(IDbCommand command)
		{
			Command = command;
		}

		public IDbCommand Command { get; private set; }
	}

	/// <summary>The target session ran its command (a copy, with its output values) for the object.</summary>
	public class DebugTargetSessionFinishedEventArgs : EventArgs
	{
		public DebugTargetSessionFinishedEventArgs(IDbCommand command, IDbObject dbObject)
		{
			Command = command;
			DbObject = dbObject;
		}

		public IDbCommand Command { get; private set; }

		public IDbObject DbObject { get; private set; }
	}

	/// <summary>
	/// Copies the values last given to a procedure's parameters into a command's parameters of the same
	/// name, and back.
	/// </summary>
	public static class ProcedureExecutor
	{
		public static void LoadParameters(IDataParameterCollection commandParameters, IDataParameterCollection procedureParameters)
		{
			Copy(procedureParameters, commandParameters);
		}

		public static void SaveParameters(IDataParameterCollection commandParameters, IDataParameterCollection procedureParameters)
		{
			Copy(commandParameters, procedureParameters);
		}

		private static void Copy(IDataParameterCollection from, IDataParameterCollection to)
		{
			if (from == null || to == null)
				return;
			foreach (IDataParameter source in from)
			{
				if (to.Contains(source.ParameterName))
					((IDataParameter)to[source.ParameterName]).Value = source.Value;
			}
		}
	}
}

namespace Devart.SytaTor.Debugger
{
	public static class PointExtensions
	{
		/// <summary>
		/// A breakpoint position the debugger refused: ValidateBreakpointPosition answers Point.Empty for a
		/// line where no statement stands.
		/// </summary>
		public static bool IsInvalidPoint(this System.Drawing.Point point)
		{
			return point.IsEmpty;
		}
	}
}
