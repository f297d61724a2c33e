/*
 * Extends the shell's stack frame with the asynchronous SQL operation it belongs to. That
 * operation is set once by the constructor and is read-only afterwards.
 */
using Devart.SytaTor;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger.Internal
{
	internal class SqlStackFrame : StackFrame
	{
		private IAsyncSqlOperation asyncSqlOperation;

		public SqlStackFrame(DocumentContext docContext, FrameInfo frameInfo, IAsyncSqlOperation asyncSqlOperation, int id)
			: base(docContext, frameInfo, id)
		{
			AsyncSqlOperation = asyncSqlOperation;
		}

		public IAsyncSqlOperation AsyncSqlOperation
		{
			get
			{
				return asyncSqlOperation;
			}

			private set
			{
				asyncSqlOperation = value;
			}
		}
	}
}
