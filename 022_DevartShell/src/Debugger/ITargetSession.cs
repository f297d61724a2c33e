/*
 * Target side of a debug run. It sets up, prepares execution with a bool result, hands out an
 * untyped session id, executes, and shuts down through Closing and Close, both with a terminate
 * flag. Events report preparation, which can be cancelled through CancelEventArgs, expressions
 * before and after they run, completed batches, finishing and errors.
 */
using System;
using System.ComponentModel;
using Devart.Shell.Core.Interfaces.Services.Debugger;

namespace Devart.Shell.Debugger
{
    public interface ITargetSession
    {
        void Initialize();

        bool PrepareExecution();

        object GetSessionId();

        void Execute();

        void Closing(bool terminate);

        void Close(bool terminate);

        event EventHandler<CancelEventArgs> PreparingExecution;

        event EventHandler<ExecutionPreparedEventArgs> ExecutionPrepared;

        event EventHandler<ExpressionExecuteEventArgs> ExpressionExecuting;

        event EventHandler<BatchExecutedEventArgs> BatchExecutionCompleted;

        event EventHandler<ExpressionExecuteEventArgs> ExpressionExecuted;

        event EventHandler Finished;

        event EventHandler<DebugErrorEventArgs> Error;
    }
}
