/*
 * Event data for AsyncOperationsQueue. The done arguments carry the operation's name and argument
 * array. The error arguments add the exception the delegate threw, so one base type serves both
 * events.
 */
using System;

namespace Devart.SytaTor.Debugger
{
	#region OperationDoneEventArgs

	public class OperationDoneEventArgs : EventArgs
	{
		public OperationDoneEventArgs(string name, object[] arguments)
		{
			Name = name;
			Arguments = arguments;
		}
		public string Name { get; private set; }
		public object[] Arguments { get; private set; }
	}

	#endregion //OperationDoneEventArgs

	#region OperationErrorEventArgs

	public class OperationErrorEventArgs : OperationDoneEventArgs
	{
		public OperationErrorEventArgs(string name, object[] arguments, Exception exception) : base(name, arguments)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }
	}

	#endregion //OperationErrorEventArgs
}
