/*
 * A debugger stack frame that also holds the asynchronous SQL operation passed in as its parent,
 * and hands it back to callers on request.
 */
using Devart.Shell.Debugger;
using Devart.SytaTor;
using Devart.SytaTor.Debugger;


namespace SqlDebugFrames
{
    class AsyncSqlStackFrame : Devart.SytaTor.Debugger.StackFrame
    {
        private IAsyncSqlOperation operation;

        #region Constructors
        /// <summary>
        /// The other arguments go to the base frame, and the operation is stored as given, without
        /// a null check.
        /// </summary>
        public AsyncSqlStackFrame(DocumentContext documentContext, FrameInfo item, IAsyncSqlOperation parent, int depth) :
            base(documentContext, item, depth)
        {
            this.operation = parent;
        }
        #endregion
        public IAsyncSqlOperation GetOperation()
        {
            return this.operation;
        }
    }
}
