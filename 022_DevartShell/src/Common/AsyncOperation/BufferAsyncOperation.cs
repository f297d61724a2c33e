using System;
using System.Collections.Generic;
using System.Threading;

namespace Devart.Shell.Common.AsyncOperation {
	// BufferAsyncOperationState: the fuller copy (with None) is BufferAsyncOperationState.cs.

	/// <summary>
	/// Represents asynchromous operation which peforms record buffer processing
	/// </summary>
	/// <typeparam name="TElement"></typeparam>
	public abstract class BufferAsyncOperation<TElement>: AsyncOperation {

		private IList<TElement> buffer1;
		private IList<TElement> buffer2;
		private IList<TElement> prevBuffer;
		private BufferAsyncOperationState state;

		// Asycn operation is started work with buffer (may be idle if next buffer needed).
		private ManualResetEvent eventOperationCompleted = new ManualResetEvent(false);
		// Async operation is processboth bufferd and wait for next
		private ManualResetEvent eventNextBufferQuery = new ManualResetEvent(false);
		/// <summary>
		/// Filled by client threads and drained by the worker. The queue is not locked, so enqueue
		/// and dequeue rely on the two events for ordering.
		/// </summary>
		private Queue<int> nextBufferQueryQueue = new Queue<int>();

		/// <summary>
		/// Initializes a new instance of the <see cref="BufferAsyncOperation{TElement}"/> class.
		/// </summary>
		public BufferAsyncOperation()
			: base(null, true) {
			buffer1 = CreateBuffer();
			buffer2 = CreateBuffer();
		}

		/// <summary>
		/// Gets operation state (<see cref="BufferAsyncOperationState"/> values)
		/// </summary>
		protected BufferAsyncOperationState State {
			get {
				return state;
			}
		}

		/// <summary>
		/// Gets gets data for last (empty) buffer. This operaiton should be run last to finish indexing.
		/// </summary>
		public void UnlockLastBuffer() {
			// This command value is the one that ends the DoWork loop. It is also used by DoCancel
			// to release a worker waiting in ReceiveUICommand.
			EnqueueUICommand(2 << 9 | 1);
		}

		protected override void DoCancel() {
			base.DoCancel();

			UnlockLastBuffer();
		}

		/// <summary>
		/// Locks next buffer for execution. Stops background operation while buffer is locked.
		/// Block the caller thread while acquire the lock
		/// </summary>
		/// <remarks>This method should be called from working thread only</remarks>
		/// <param name="prevBuffer">The buffer for writing and reading</param>
		/// <returns>Next buffer for asynchronous processing</returns>
		public IList<TElement> LockNextBuffer(IList<TElement> prevBuffer) {
			// check if operation is canceled
			if (CancelRequested || this.state == BufferAsyncOperationState.Failed) {
				throw new OperationCanceledException();
			}

			if (this.state == BufferAsyncOperationState.Completed) {
				throw new InvalidOperationException("Operation finished - recreation\\reinitialization is required");
			}

			// this is first invoke. LockNextBuffer(null);
			// DoWork is reging for buffer
			if (prevBuffer == null) {
				// The first call gets buffer1 without waiting, because DoWork has not consumed any
				// buffer yet.
				return buffer1;
			}

			// prevBuffer is the same that was provided in //LockNextBuffer(buffer), processBuffer(buffer)
			if (prevBuffer == this.prevBuffer) {
				// Passing back the buffer the worker is currently processing is rejected.
				throw new ArgumentException("prevBuffer");
			}
			// An empty buffer is rejected because the handoff expects each submitted buffer to
			// contain records.
			if (prevBuffer.Count == 0) {
				throw new InvalidOperationException("do not pass empty buffers");
			}

			// wait until async process allow client using buffer
			this.eventOperationCompleted.WaitOne();

			// cancel if operation was sent while waiting
			if (CancelRequested || this.state == BufferAsyncOperationState.Failed) {
				throw new OperationCanceledException();
			}
			// lock the buffer and send signal to process buffer
			this.eventOperationCompleted.Reset();
			EnqueueUICommand((2 << 9) | 0);

			// wait until async process allows to use buffer (or while error occurrs)
			this.eventOperationCompleted.WaitOne();

			// cancel if operation was sent while waiting
			if (CancelRequested || this.state == BufferAsyncOperationState.Failed) {
				throw new OperationCanceledException();
			}

			// return next buffer
			return GetNextBuffer(this.prevBuffer);
		}

		private IList<TElement> GetNextBuffer(IList<TElement> prev) {
			if (prev != null) {
				// return the buffer that is not equal to current buffer
				return this.prevBuffer != buffer1 ? buffer1 : buffer2;
			} else {
				// returns the fisrt buffer - works first time only
				return buffer1;
			}
		}

		/// <summary>
		/// Creates a new buffer. Overriden to change buffer type
		/// </summary>
		/// <returns>New element buffer</returns>
		protected virtual IList<TElement> CreateBuffer() {
			return new List<TElement>();
		}

		protected virtual void StartedAsync() { }

		protected virtual void OnFinish() { }

		/// <summary>
		/// Perform the work. This method should <b>only</b> perform the task at hand; error handling, completion delegates
		/// and signalling completion of the operation are handled in the base class.
		/// </summary>
		protected sealed override void DoWork() {
			// This Set releases the first client handoff. Every exit path Sets the event again, so
			// a blocked client wakes and sees Completed or Failed.
			this.state = BufferAsyncOperationState.Running;
			this.eventOperationCompleted.Set();
			int command = 0;
			Exception error = null;
			try {
				this.StartedAsync();
				// while the last buffer is not unlocked
				while (command != (2 << 9 | 1)) {
					try {
						// wait untill we have some buffer for process
						command = ReceiveUICommand();
						// The buffers alternate on every command, including the final one. That
						// final swap processes the last buffer the client filled.
						this.prevBuffer = GetNextBuffer(prevBuffer);

						// allow client working with the next buffer after done current (pointer is changed)
						this.eventOperationCompleted.Set();

						if (CancelRequested) { break; }

						if (ProcessBuffer(prevBuffer)) {
							foreach (TElement rec in prevBuffer) {
								ProcessRecord(rec);
								if (CancelRequested) { break; }
							}
						}
					} finally {
						// do not clear buffer item on operation canceled. this could cause exception if buffer is enumerating
						if (!CancelRequested) {
							prevBuffer.Clear();
						}
					}

					if (CancelRequested) { break; }
				}
			} catch (Exception ex) {
				error = ex;
				throw;
			} finally {
				if (error != null) {
					// Failed makes waiting clients throw OperationCanceledException. Completed
					// makes further LockNextBuffer calls throw InvalidOperationException.
					this.state = BufferAsyncOperationState.Failed;
				} else {
					this.state = BufferAsyncOperationState.Completed;
				}
				this.eventOperationCompleted.Set();
				this.OnFinish();
			}
		}

		protected virtual bool ProcessBuffer(IList<TElement> buffer) {
			// this method should be overriden
			return true;
		}


		protected virtual void ProcessRecord(TElement record) {
			// this method should be overriden
		}

		private void EnqueueUICommand(int command) {
			this.nextBufferQueryQueue.Enqueue(command);
			this.eventNextBufferQuery.Set();
		}

		private int ReceiveUICommand() {
			// Handling this code inside DoWork method only
			this.eventNextBufferQuery.Reset();
			if (this.nextBufferQueryQueue.Count < 1) {
				// wait till nextBufferQueryQueue event messages
				this.eventNextBufferQuery.WaitOne();
			}
			return this.nextBufferQueryQueue.Dequeue();
		}

	}
}
