/*
 * Runs a caller-supplied DebugOperationDelegate as an AsyncOperation: Start stores the delegate
 * before calling the base Start(false), and DoWork invokes it with this operation.
 */
using Devart.Shell.Common.AsyncOperation;


namespace Devart.SytaTor.Debugger
{
	public class DebugAsyncOperation : AsyncOperation
	{
		public DebugAsyncOperation()
			: base(null, true)
		{
		}

		public void Start(DebugOperationDelegate operation)
		{
			_operation = operation;
			Start(false);
		}

		private DebugOperationDelegate _operation;

		protected override void DoWork()
		{
			if (_operation != null)
			{
				_operation.Invoke(this);
			}
		}
	}

};
