using Devart.Shell;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	// The delegates of the async operations queue, declared in DebugWizard.cs beside the wizard, which is left out of the
	// build (see the project file).
	public delegate void AsyncOperationsQueueDelegate(object[] args, ref bool isCancelled);
	public delegate void ContinueOperationDelegate(IAsyncOperation operation, StepKind stepKind);
	public delegate void DebugOperationDelegate(IAsyncOperation operation);
}
