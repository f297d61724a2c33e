using System;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;

namespace Devart.Shell.Common.AsyncOperation {
	/// <summary>Represents background operation.</summary>
	public abstract class AsyncOperation : IAsyncOperation {
		/// <summary>
		/// Every event that is fired through FireAsync is marshalled onto this target.
		/// </summary>
		ISynchronizeInvoke _operationTarget;

		private bool _failed;
		private bool _cancelAcknowledged;
		private bool _cancelRequested;
		private IAsyncOperation _externOperation;

		/// <summary>
		/// Indicates wheter the operation in start step ( even in cancel mode)
		/// </summary>
		protected bool inCurrentThread;

		protected Thread startThread;

		protected Thread jobThread;

		/// <summary>The name of the operation. Useful for debugging purposes.</summary>
		protected string name = string.Empty;

		/// <summary>Gets or sets the name of the operation. Useful for debugging purposes</summary>
		/// <exception cref="System.InvalidOperationException">The operation is already running</exception>
		public string Name {
			get { lock (this) { return name; } }
			set {
				lock (this) {
					if (IsDone) {
						name = value;
					} else {
						throw new InvalidOperationException();
					}
				}
			}
		}

		/// <summary>
		/// Gets value indicating wheter current thread is the thread that started the operation
		/// </summary>
		public bool IsInStartThread {
			get { return Thread.CurrentThread == startThread; }
		}

		/// <summary>
		/// Gets value indicating wheter current thread is main service operations thread
		/// </summary>
		public bool IsInJobThread {
			get { return Thread.CurrentThread == jobThread; }
		}
		
		/// <summary> Represents handler for Failed event.</summary>
		private EventHandler<AsyncExceptionEventArgs> failedEvent;
		/// <summary> Represents handler for Canceled event.</summary>
		private EventHandler<AsyncOperationEventArgs> canceledEvent;
		/// <summary> Represents handler for Completed event.</summary>
		private EventHandler<AsyncOperationEventArgs> completedEvent;
		/// <summary> Represents handler for StartOperation event.</summary>
		private EventHandler<CancelEventArgs> startEvent;

		/// <summary> Represents handler for the Done event (fired allways).</summary>
		protected EventHandler<AsyncOperationEventArgs> doneEventHandler;

		/// <summary> Represents flag for operation is running in main application thread</summary>
		protected bool inMainThread = false;

		/// <summary>
		/// Indicates if job is completed. Do not set directly!
		/// </summary>
		private bool _hasCompleted;

		/// <summary>
		/// Indicates if job is running. Do not set directly!
		/// </summary>
		private bool _isDone;
		private bool _isWaitable;


		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncOperation"/> class.
		/// </summary>
		/// <param name="target">The target.</param>
		/// <param name="isWaitable">
		/// 	<c>true</c> if operation should support <see cref="WaitUntilDone"/> method (for mt-safe
		/// usage); otherwise, <c>false</c>.</param>
		/// <remarks>Default value is <c>true</c>. So careful when creating new operations so not to
		/// leave it hanging</remarks>
		public AsyncOperation(ISynchronizeInvoke target, bool isWaitable=true) {
			// A null target falls back to the service's Target. The service must already be loaded
			// when the operation is constructed.
			if (target == null) {
				var asyncOperations = ServiceManager.GetService<IAsyncOperationService>();
				if (asyncOperations == null) {
					throw new InvalidOperationException("IAsyncOperationService is not loaded.");
				} else {
					this._operationTarget = asyncOperations.Target;
				}
			} else {
				this._operationTarget = target;
			}
			
			this._isDone = false;
			this.IsWaitable = isWaitable;
		}

		/// <summary>Gets the object used to marshal calls to the main application thread.</summary>
		protected ISynchronizeInvoke Target {
			get { return _operationTarget; }
		}


		#region IAsyncOperation Members

		public bool CancelRequested {
			get {
				lock (this) return _cancelRequested;
			}
		}

		/// Indicates if job is finnished (wheter with success or failer).
		public bool IsDone {
			// The field is inverted. _isDone is true while the operation is running, so IsDone
			// reports !_isDone. Start sets the field, and EndInProgress clears it.
			get { lock (this) return !_isDone; }
		}

		/// <summary>Indicates if job is completed (wheter with AsyncResult)</summary>
		public bool HasCompleted {
			get { lock (this) return _hasCompleted; }
		}

		/// <summary>Indicates if operation supports WaitUntilDone method</summary>
		public bool IsWaitable { get { return _isWaitable; } private set { _isWaitable = value; } }

		/// <summary>Forward operation to IAsyncOperationService.</summary>
		/// <remarks>Automatic service search</remarks>
		/// <param name="inCurrentThread">Indicates that the operation should be executed in the called thread without creating a new thread.</param>
		public void Start(bool inCurrentThread=false) {
			// The check and the set share one lock, so a second Start cannot run while the first
			// one is still in progress.
			lock (this) {
				// Check wheter we are already running
				if (_isDone) {
					// Cannot restart a running job; raise an exception
					throw new AlreadyRunningException();
				} else {
					// Indicate we are running (to protect from restart)
					this._isDone = true;
				}
			}

			try {
				this._cancelRequested = false;
				this.inCurrentThread = inCurrentThread;

				var e = new CancelEventArgs(false);
				OnStart(e);

				if (e.Cancel) {
					// A start handler that sets Cancel ends up in the catch block. That block
					// raises Canceled, clears the running flag, and rethrows to the caller.
					throw new OperationCanceledException();
				} else {
					var serivce = ServiceManager.GetService<IAsyncOperationService>();
					if (serivce == null) {
						throw new InvalidOperationException(string.Format("IAsyncOperationService is not loaded."));
					}
					serivce.RegisterOperation(this);
				}
				
			} catch (Exception ex) {
				// operation may be canceled by user in OnStart
				if (ex is OperationCanceledException) {
					Tracer.WriteInfoLine("Cancel {0} async operation", name);
					this._cancelRequested = true;
					if (canceledEvent != null) {
						canceledEvent(this, new AsyncOperationEventArgs(this));
					}
				}

				// Any failure before work begins must clear the running flag and unregister the
				// operation; otherwise it stays "running" and can never be restarted.
				EndInProgress();
				
				//Re-raise exception to inform caller that operation is canceled
				throw;
			}

			// This is set only after the start succeeded. IsInStartThread is false during OnStart.
			this.startThread = Thread.CurrentThread;

			// Work runs on the caller's thread for Invoke or Start(true); otherwise it is queued
			// as a delegate BeginInvoke on a pool thread.
			if (inMainThread || inCurrentThread) {
				DoWorkWithExceptionHandling();
			} else {
				new MethodInvoker(DoWorkWithExceptionHandling).BeginInvoke(null, null);
			}
		}

		/// <summary>Forward operation to IAsyncOperationService. Synchronously invoke background operation in main application thread</summary>
		/// <remarks>This method will be successfully executed only if <see cref="IAsyncOperationService.Target">AsyncOperations.Target</see> property setted to main application thread</remarks>
		public void Invoke() {
			// inMainThread also makes the On* methods raise events directly instead of marshalling
			// them. It is reset even when Start throws.
			inMainThread = true;

			try {
				this.Start();
			} finally {
				inMainThread = false;
			}
		}

		/// <summary>
		/// Injects the operation.
		/// </summary>
		/// <param name="op">The op.</param>
		public virtual void InjectOperation(IAsyncOperation op, Action startMethod = null) {
			_externOperation = op;

			try {
				// Redefined Start method - Injected op should never fire Start method
				if (startMethod != null) {
					startMethod.Invoke();
				} else {
					if (this.inMainThread) {
						op.Invoke();
					} else {
						((AsyncOperation)op).Start(true);
					}
				}
			} finally {
				op = null;
			}
		}

		/// <summary>Cancel the background operation. Should be only processed atempt to stop the operation.</summary>
		/// <remarks>
		/// This method is responible to inform all injected operations to stop
		/// </remarks>
		public void Cancel() {
			// Cancellation is forwarded to the injected operation first, outside the lock.
			if (_externOperation != null) {
				_externOperation.Cancel();
			}

			lock (this) {
				// Check wheter we are already running
				if (!_cancelRequested) {
					Tracer.WriteInfoLine("Cancel {0} async operation", name);
					// Indicate we are canceled (to protect from another Cancel())
					this._cancelRequested = true;
					try {
						this.DoCancel();
					} catch (Exception ex) {
						Tracer.WriteException(ex);
					}
				}
			}
		}

		/// <summary>Requests the operation cancellation and waits until fully done (for thread synchronization purposes)</summary>
		/// <returns><c>true</c> if operation successfuly canceled</returns>
		public bool CancelAndWait() {
			lock (this) {
				this.Cancel();
				
				// Check wheter we are in job thread already
				if (this.IsInJobThread) {
					// The job thread cannot wait for itself, so it returns immediately without
					// waiting.
					return !_hasCompleted;
				}
				
				while (!IsDone) {
					// Monitor.Wait releases the lock while waiting and is woken by Pulse. The 500
					// ms timeout re-checks the flag in case a pulse was missed.
					Monitor.Wait(this, 500);
				}
				
				return !_hasCompleted;
			}
		}

		/// <summary>Wait untill AsyncJob is done (for multithreading safety). Do not run from main application thread</summary>
		/// <remarks>WaitUntilDone can be called in main thread too but if background operation
		/// will invoke main thread we will get deadlock...
		/// With <see cref="Monitor.Wait(object, int)">Monitor.Wait()</see> we made this polling
		/// proccess more flexible.</remarks>
		/// <returns><c>true</c> if operation successfuly finished ("well done") just as result (it may be Cancalled or Failed) </returns>
		public bool WaitUntilDone() {
			// Check wheter we are in job thread already
			if (this.IsInJobThread) {
				// Returns without waiting on the job thread, where waiting would never end.
				return _hasCompleted;
			}

			lock (this) {
				while (!IsDone) {
					Monitor.Wait(this, 500);
				}
			}

			// return something useful to user
			return _hasCompleted;
		}

		/// <summary> Represents Started event.</summary>
		/// <remarks>This event is fired even before the operation is actually started (on creation)</remarks>
		public event EventHandler<CancelEventArgs> StartOperation {
			add { startEvent += value; }
			remove { startEvent -= value; }
		}

		/// <summary> Represents Completed event.</summary>
		public event EventHandler<AsyncOperationEventArgs> Completed {
			add { completedEvent+= value; }
			remove { completedEvent-= value; }
		}

		/// <summary> Represents Canceled event.</summary>
		public event EventHandler<AsyncOperationEventArgs> Canceled {
			add { canceledEvent+= value; }
			remove { canceledEvent-= value; }
		}

		/// <summary> Represents Done event (fired allways).</summary>
		public event EventHandler<AsyncOperationEventArgs> Done {
			add { doneEventHandler += value; }
			remove { doneEventHandler -= value; }
		}

		/// <summary> Represents Failed event.</summary>
		public event EventHandler<AsyncExceptionEventArgs> Failed {
			add { failedEvent += value; }
			remove { failedEvent-= value; }
		}

		/// <summary>
		/// Clear invocation list of operation events.
		/// </summary>
		protected void ClearInvocationListOfEvents() {
			startEvent = (EventHandler<CancelEventArgs>)Delegate.RemoveAll(startEvent, startEvent);
			doneEventHandler = (EventHandler<AsyncOperationEventArgs>)Delegate.RemoveAll(doneEventHandler, doneEventHandler);
			failedEvent = (EventHandler<AsyncExceptionEventArgs>)Delegate.RemoveAll(failedEvent, failedEvent);
			completedEvent = (EventHandler<AsyncOperationEventArgs>)Delegate.RemoveAll(completedEvent, completedEvent);
			canceledEvent = (EventHandler<AsyncOperationEventArgs>)Delegate.RemoveAll(canceledEvent, canceledEvent);
		}

		/// <summary>
		/// Raises an event StartOperation.
		/// </summary>
		/// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs"></see> that contains the event data.</param>
		protected virtual void OnStart(CancelEventArgs e) {
			// Off the target's thread the handlers are invoked synchronously on the target, so an
			// e.Cancel set by a handler is seen when Start checks it.
			if ( Target.InvokeRequired) {
				if (startEvent != null) {
					Target.Invoke(
						startEvent,
						new object[] {
							this,
							e
						});
				}
			} else {
				if (startEvent != null) {
					startEvent(
						this,
						e
					);
				}

			}
		}
		#endregion

		/// <summary>
		/// Perform the work. This method should <b>only</b> perform the task at hand; error handling, completion delegates
		/// and signalling completion of the operation are handled in the base class.
		/// </summary>
		protected abstract void DoWork();

		/// <summary>
		/// Perform the cancel action. In the default implementation we simply set the
		/// CancelRequested property. Derived classes should perform more sophisticated cancellation
		/// (for instance cancel actions) and call on the base to ensure the cancel flag is set.
		/// </summary>
		protected virtual void DoCancel() {
			this._cancelRequested = true;
		}

		/// <summary>
		/// Derived operations call this when they stop because of a cancel. It makes
		/// DoWorkWithExceptionHandling skip Completed.
		/// </summary>
		protected void AcknowledgeCancel() {
			lock (this) {
				// Pulse waiting thread from WaitUntilDone
				this._cancelAcknowledged = true;
				Monitor.Pulse(this);

				// Raise Canceled event
				if (inMainThread) {
					if (canceledEvent != null) {
						canceledEvent(this, new AsyncOperationEventArgs(this));
					}
				} else {
					FireAsync(
						canceledEvent,
						new object[] {
							this,
							new AsyncOperationEventArgs(this)
						}
					);
				}
			}
		}

		/// <summary>
		/// Helper method for async trigering and executing events/delegates
		/// </summary>
		/// <param name="dlg">The synchronous event/delegate that is being fired.</param>
		/// <param name="pList">list of parameters.</param>
		/// <returns>IAsyncResult for the async operation.</returns>
		protected IAsyncResult FireAsync(Delegate dlg, params object[] pList) {
			if (dlg != null) {
				try {
					// Marshalling failures, such as a target without a handle, are logged, and
					// null is returned instead of throwing.
					return Target.BeginInvoke(dlg, pList);
				} catch (Exception ex) {
					Tracer.WriteException(ex);
					return null;
				}
			} else {
				return null;
			}
		}

		/// <summary>
		/// Executes the specified method in main application thread.
		/// </summary>
		/// <param name="method">The method.</param>
		/// <param name="args">Method arguments.</param>
		/// <returns></returns>
		protected IAsyncResult ExecuteInMainThread(Delegate method, params object[] args) {
			if (method == null) {
				return null;
			}
			if (inMainThread) {
				// Runs synchronously here, so the caller sees the method's effects before this
				// call returns.
				method.DynamicInvoke(args);
				return null;
			}
			return FireAsync(method, args);
		}

		protected virtual void OnCompleted(AsyncOperationEventArgs e) {
			if (inMainThread) {
				if (completedEvent != null) {
					completedEvent(this,e);
				}
			} else {
				FireAsync(
					completedEvent,
					new object[] {
						this,
						e
					}
				);
			}
		}

		protected virtual void OnDone(AsyncOperationEventArgs e) {
			if (inMainThread) {
				if (doneEventHandler != null) {
					doneEventHandler(this,e);
				}
			} else {
				FireAsync(
					doneEventHandler,
					new object[] {
						this,
						e
					}
				);
			}
		}

		protected virtual void OnFailed(AsyncExceptionEventArgs e) {
			if (inMainThread) {
				if (failedEvent != null) {
					failedEvent(this,e);
				}
			} else {
				FireAsync(
					failedEvent,
					new object[] {
						this,
						e
					}
				);
			}
		}

		/// <summary>Thread run method Calls derived class method</summary>
		private void DoWorkWithExceptionHandling() {

			this.jobThread = Thread.CurrentThread;
			// Work runs under the application's culture rather than the pool thread's default.
			this.jobThread.CurrentCulture = ServiceManager.CultureInfo;


			try {
				// A cancel that arrives before work starts skips DoWork; Completed is still raised
				// because neither flag is set.
				if (!_cancelRequested) {
					// The flags are cleared per run so that a restarted operation does not inherit
					// the previous run's outcome.
					_hasCompleted = _cancelAcknowledged = _failed = false;
					DoWork();
				}
			} catch (Exception ex) {
				// Set exception in try-catch to no make an exception here (the exception handling
				// itself crashes
				try {
					// The Failed notification itself may throw, and that must not replace the
					// original exception.
					SetError(ex);
				} catch {
				}

				// re-route SystemExceptions to caller
				if (ex is SystemException) {
					// SystemExceptions are rethrown after cleanup. Other exceptions end here as
					// Failed only.
					EndInProgress();
					throw;
				}
			}
			bool done;
			lock (this) {
				// Completed is raised only when the work was neither acknowledged as canceled nor
				// failed.
				done = !_cancelAcknowledged && !_failed;
			}

			if (done)
				SetDone();

			// clear in progress flag
			EndInProgress();
		}

		/// <summary>Indicates that job is done</summary>
		private void SetDone() {
			lock (this) {
				this._hasCompleted = true;

				// Wakes a waiter so it re-checks the flag. Until EndInProgress clears the running
				// flag, the loop waits again.
				Monitor.Pulse(this);
			}

			// Fire completed event
			OnCompleted(new AsyncOperationEventArgs(this));
		}

		/// <summary>Indicates that error occured</summary>
		private void SetError(Exception ex) {
			lock (this) {
				this._failed = true;

				Monitor.Pulse(this);

				// Fire exception
				OnFailed(new AsyncExceptionEventArgs(this, ex));
			}
		}

		/// <summary>Finalize and cleanup MT-staff. Should be called after completion and anywhere else when neccessary</summary>
		private void EndInProgress() {
			lock (this) {
				this._isDone = false;

				// Notify that the job is done
				Monitor.Pulse(this);
			}

			// Done is raised on every path: success, failure or cancel. It is raised after the
			// running flag has been cleared, so a Done handler may restart the operation.
			OnDone(new AsyncOperationEventArgs(this));
			lock (this) {
				this.startThread = null;
				this.jobThread = null;

			}
			// The check lets cleanup succeed even when the service was never loaded or has already
			// been unloaded.
			if (ServiceManager.IsServiceLoaded<IAsyncOperationService>()) {
				ServiceManager.AsyncOperations.UnregisterOperation(this);
			}
		}

	}
}
