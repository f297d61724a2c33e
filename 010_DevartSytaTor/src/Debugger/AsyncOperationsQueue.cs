/*
 * Runs named delegates one at a time, in FIFO order, on a thread-pool worker. PushOperation
 * enqueues under syncRoot and starts a worker only when none is running. RunOperation drains the
 * queue until it is empty. For each operation it raises OperationError if the delegate throws, and
 * it always raises OperationDone afterwards. WaitForOperation attaches a wait handle to the
 * running or first queued operation with a given name. That handle is set when the operation
 * finishes or when ClearOperations discards it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Devart.SytaTor.Debugger
{
	public class AsyncOperationsQueue : IDisposable
	{
		#region Operation
		private class Operation
		{
			public Operation(string name, AsyncOperationsQueueDelegate operation, object[] args)
			{
				Name = name;
				Delegate = operation;
				Arguments = args;
			}

			public string Name { get; private set; }
			public AsyncOperationsQueueDelegate Delegate { get; private set; }
			public object[] Arguments { get; private set; }
			public EventWaitHandle AsyncWaitHandle { get; set; }
			/// <summary>
			/// This is a field, not a property, so it can be passed by ref to the delegate;
			/// ClearOperations sets it on the running operation.
			/// </summary>
			public bool Cancel;
		}
		#endregion //Operation

		private Queue<Operation> queue = new Queue<Operation>();
		private readonly object syncRoot = new object();
		private Operation current;
		/// <summary>
		/// True while a worker is draining the queue. It is set and cleared only under syncRoot, so
		/// at most one worker runs at a time.
		/// </summary>
		private bool busy;
	 
		public event EventHandler<OperationDoneEventArgs> OperationDone;

		public event EventHandler<OperationErrorEventArgs> OperationError;

		public void PushOperation(string name, AsyncOperationsQueueDelegate debugOperation, params object[] args)
		{
			Guard.ArgumentNotNullOrEmpty(name, "name");
			Guard.ArgumentNotNull(debugOperation, "debugOperation");

			lock (syncRoot)
			{
				Operation operation = new Operation(name, debugOperation, args);

				queue.Enqueue(operation);

				// For example, three quick pushes start one worker; the second and third only join
				// the queue.
				if (!busy)
				{
					busy = true;
					ThreadPool.QueueUserWorkItem(new WaitCallback(RunOperation));
				}
			}
		}

		public void ClearOperations()
		{
			lock (syncRoot)
			{
				// Waiters on discarded operations are released here, because those operations will
				// never run.
				foreach (Operation o in queue)
				{
					if (o.AsyncWaitHandle != null) o.AsyncWaitHandle.Set();
				}
				queue.Clear();
				if (current != null) current.Cancel = true;
			}
		}

		public void WaitForOperation(string name)
		{
			WaitForOperation(name, -1);
		}

		public void WaitForOperation(string name, int timeout)
		{
			Guard.ArgumentNotNullOrEmpty(name, "name");

			Operation operation = null;

			lock (syncRoot)
			{
				if (current != null && current.Name == name)
				{
					operation = current;
				}
				else
				{
					operation = queue.FirstOrDefault(waitingOperation => waitingOperation.Name == name);
				}

				// The handle is created lazily and shared, so every waiter on this operation wakes
				// on one Set, and manual reset keeps it signalled afterwards.
				if (operation != null && operation.AsyncWaitHandle == null)
				{
					operation.AsyncWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
				}
			}

			if (operation != null)
			{
				// The wait happens outside the lock so the worker can take it to signal. The
				// WaitOne result is discarded, so a timeout returns silently.
				operation.AsyncWaitHandle.WaitOne(timeout);
			}
		}

		private void RunOperation(object stateInfo)
		{
			while (true)
			{
				lock (syncRoot)
				{
					current = null;
					if (queue.Count > 0)
					{
						current = queue.Dequeue();
					}
					else
					{
						// Clearing busy in the same lock as the empty check means a racing push
						// either has its item dequeued here or starts a new worker.
						busy = false;
						break;
					}
				}

				try
				{
					current.Delegate(current.Arguments, ref current.Cancel);
				}
				catch (Exception exception)
				{
					EventUtils.FireSync(OperationError, this, new OperationErrorEventArgs(current.Name, current.Arguments, exception));
				}

				// Keeps a reference to the operation because current is nulled before
				// OperationDone is raised.
				Operation finished = current;
				lock (syncRoot)
				{
					if (current.AsyncWaitHandle != null)
					{
						current.AsyncWaitHandle.Set();
					}
					current = null;
				}

				EventUtils.FireSync(OperationDone, this, new OperationDoneEventArgs(finished.Name, finished.Arguments));
			}
		}

		public void Dispose()
		{
			ClearOperations();
		}
	}
}
