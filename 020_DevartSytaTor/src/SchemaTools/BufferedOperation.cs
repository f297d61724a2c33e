/*
 * Runs a producer/consumer pipeline over two buffers made by CreateBuffer. The producer fills one
 * buffer while BufferedExecute processes the other on the task started by Execute or ExecuteAsync.
 * LockNextBuffer queues a 1024 operation and returns the free buffer once the consumer has
 * swapped; UnlockLastBuffer queues 1025, after which the consumer processes the final buffer and
 * stops. Derived classes handle data in ProcessBuffer, or per element in ProcessRecord when it
 * returns true, with OnStart and OnFinish around the loop. A consumer failure is stored and
 * rethrown to the producer on its next LockNextBuffer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
    public abstract class BufferedOperation<TElement>
    {
        private IList<TElement> lockedForReadingBuffer;
        private IList<TElement> lockedForWritingBuffer;
        private IList<TElement> invalidBuffer;
        private Exception innerException;
        /// <summary>
        /// The consumer sets this after each swap and on exit, and the producer waits on it twice
        /// in LockNextBuffer.
        /// </summary>
        private ManualResetEvent buffersReadyToWriteEvent = new ManualResetEvent(false);
        private ManualResetEvent executeAdditionalOperations = new ManualResetEvent(false);
        /// <summary>
        /// Codes from producer to consumer: 1024 is queued for each filled buffer, and 1025 ends
        /// the loop.
        /// </summary>
        private Queue<int> additionalOperationsToPerform = new Queue<int>();

        public BufferedOperation()
        {
            this.lockedForReadingBuffer = this.CreateBuffer();
            this.lockedForWritingBuffer = this.CreateBuffer();
        }

        public Task ExecutionTask
        {
            private set; get;
        }

        protected CancellationToken CancellationToken { private set; get; }

        #region Private members

        /// <summary>
        /// Cancellation is checked first. A stored consumer exception is rethrown as is when the
        /// error report service treats it as a message exception, and otherwise wrapped in
        /// TargetInvocationException.
        /// </summary>
        private void ThrowPendingException()
        {
            CancellationToken.ThrowIfCancellationRequested();
            if (this.innerException != null)
            {
                if (!ServiceManager.GetService<IErrorReportService>().IsMessageException(this, this.innerException))
                    throw new TargetInvocationException(innerException.Message, innerException);
                throw this.innerException;
            }
        }

        /// <summary>
        /// Alternates between the two buffers: null or the writing buffer gives the reading buffer,
        /// and the reading buffer gives the writing one. The consumer's first swap, from null,
        /// therefore picks the buffer the producer filled first.
        /// </summary>
        private IList<TElement> GetConverseBuffer(IList<TElement> buffer)
        {
            if (buffer != null)
                if (buffer != this.lockedForReadingBuffer)
                    return this.lockedForReadingBuffer;
                else
                {
                    return this.lockedForWritingBuffer;
                }
            return this.lockedForReadingBuffer;
        }

        protected virtual IList<TElement> CreateBuffer()
        {
            return new List<TElement>();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnFinish()
        {
        }

        private void BufferedExecute()
        {
            // This is set before OnStart so that the producer's first wait in LockNextBuffer
            // passes.
            this.buffersReadyToWriteEvent.Set();
            int operation = 0;
            try
            {
                this.OnStart();
                while (operation != 1025)
                {
                    try
                    {
                        operation = this.WaitForOperationToFinish();
                        // Swaps to the buffer the producer just handed over. This also runs for
                        // 1025, so the last buffer is processed before the loop ends. Example: A
                        // is filled, and 1024 swaps to A; B is filled, and 1025 swaps to B,
                        // processes it and exits.
                        this.invalidBuffer = this.GetConverseBuffer(this.invalidBuffer);
                        // Releases the producer to fill the other buffer while this one is
                        // processed.
                        this.buffersReadyToWriteEvent.Set();
                        CancellationToken.ThrowIfCancellationRequested();

                        if (ProcessBuffer(this.invalidBuffer))
                        {
                            foreach (TElement current in this.invalidBuffer)
                            {
                                this.ProcessRecord(current);
                                CancellationToken.ThrowIfCancellationRequested();
                            }
                        }
                    }
                    finally
                    {

                        // A canceled run leaves the buffer as is; otherwise it is cleared, so the
                        // producer gets it back empty.
                        if (!CancellationToken.IsCancellationRequested)
                        {
                            this.invalidBuffer.Clear();
                        }
                    }
                    CancellationToken.ThrowIfCancellationRequested();
                }
                return;
            }
            catch (Exception ex)
            {
                // Stored so that LockNextBuffer rethrows it on the producer's side.
                this.innerException = ex;
                throw;
            }
            finally
            {
                // Wakes a producer blocked in LockNextBuffer so that it can see the failure or the
                // end.
                this.buffersReadyToWriteEvent.Set();

                try
                {
                    this.OnFinish();
                }
                catch (Exception finishEx)
                {
                    // A failure in OnFinish is reported only if the loop itself did not fail;
                    // otherwise it is dropped and the first exception propagates.
                    if (this.innerException == null)
                    {
                        this.innerException = finishEx;
                        buffersReadyToWriteEvent.Set();
                        throw;
                    }
                }
            }
        }

        public IList<TElement> LockNextBuffer(IList<TElement> prevBuffer)
        {
            this.ThrowPendingException();

            // A finished operation cannot be reused.
            if (ExecutionTask != null && ExecutionTask.IsCompleted)
            {
                throw new InvalidOperationException("Operation finished - recreation\\reinitialization is required");
            }

            // The first call, with null, only returns the first buffer to fill. The buffer being
            // processed and empty buffers are refused.
            if (prevBuffer == null)
                return this.lockedForReadingBuffer;
            if (prevBuffer == invalidBuffer)
                throw new ArgumentException("prevBuffer");
            if (prevBuffer.Count == 0)
                throw new InvalidOperationException("do not pass empty buffers");

            // The first wait passes once the consumer has taken the previous buffer. After 1024 is
            // queued, the second wait lasts until the consumer finishes its current buffer and
            // swaps, so the producer is not handed the buffer being processed.
            this.buffersReadyToWriteEvent.WaitOne();
            CancellationToken.ThrowIfCancellationRequested();
            this.buffersReadyToWriteEvent.Reset();

            this.AddOperation(1024);
            this.buffersReadyToWriteEvent.WaitOne();
            ThrowPendingException();
            // Returns the buffer opposite to the one now being processed.
            return this.GetConverseBuffer(this.invalidBuffer);
        }

        protected virtual bool ProcessBuffer(IList<TElement> buffer)
        {
            return true;
        }

        protected virtual void ProcessRecord(TElement record)
        {
        }

        private void AddOperation(int occupiedBuffer)
        {
            this.additionalOperationsToPerform.Enqueue(occupiedBuffer);
            this.executeAdditionalOperations.Set();
        }

        public void UnlockLastBuffer()
        {
            this.AddOperation(1025);
        }

        private int WaitForOperationToFinish()
        {
            // The event is reset before the queue is checked, so a Set from AddOperation after the
            // reset still ends the wait.
            this.executeAdditionalOperations.Reset();

            if (this.additionalOperationsToPerform.Count < 1)
            {
                // Waits for a queued operation or for cancellation.
                WaitHandle.WaitAny(new WaitHandle[] { this.executeAdditionalOperations, CancellationToken.WaitHandle });
                CancellationToken.ThrowIfCancellationRequested();
            }

            return this.additionalOperationsToPerform.Dequeue();
        }

        #endregion

        #region Public members

        public Task Execute(CancellationToken cancellationToken)
        {
            this.CancellationToken = cancellationToken;
            this.ExecutionTask = new Task(delegate
            {
                BufferedExecute();
            }, cancellationToken);

            // Runs BufferedExecute on the calling thread; Wait rethrows a failure wrapped in
            // AggregateException.
            this.ExecutionTask.RunSynchronously();
            ExecutionTask.Wait();
            return this.ExecutionTask;
        }

        public Task ExecuteAsync(CancellationToken cancellationToken)
        {
            this.CancellationToken = cancellationToken;
            // Runs BufferedExecute on the thread pool while the caller feeds buffers through
            // LockNextBuffer.
            return this.ExecutionTask = Task.Run(delegate
            {
                BufferedExecute();
            }, cancellationToken);
        }

        #endregion
    }
}
