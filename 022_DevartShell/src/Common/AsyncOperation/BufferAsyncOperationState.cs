/*
 * States a buffered asynchronous operation can be in; None is the default value 0.
 */
namespace Devart.Shell.Common.AsyncOperation;

public enum BufferAsyncOperationState
{
    None,
    Running,
    Completed,
    Failed
}
