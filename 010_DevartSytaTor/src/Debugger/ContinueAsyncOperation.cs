/*
 * Runs a caller-supplied continue delegate as an async operation: Start stores the delegate and
 * step kind and starts the base operation, whose DoWork hands this operation and the stored step
 * kind to the delegate, doing nothing if the delegate is null.
 */
using Devart.Shell.Common.AsyncOperation;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
    public class ContinueAsyncOperation : AsyncOperation
    {
		private ContinueOperationDelegate continueOperation;
		private StepKind stepKind;

		public ContinueAsyncOperation() : base(null, true) { }

		public void Start(ContinueOperationDelegate operation, StepKind step)
		{
			this.continueOperation = operation;
			this.stepKind = step;
			base.Start(false);
		}

		protected override void DoWork()
		{
			if (this.continueOperation != null)
				this.continueOperation(this, this.stepKind);
		}
	}
}
