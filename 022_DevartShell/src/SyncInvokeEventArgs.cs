namespace Devart.Shell
{
	using System;
	using System.Threading;

	/// <summary>
	/// Event argument for <see cref="ISyncInvokeControl.SyncInvoke"/> event.
	/// </summary>
	public class SyncInvokeEventArgs : EventArgs, IDisposable
	{

		private Thread callingThread;
		private Delegate del;
		private object[] parameters;

		/// <summary>
		/// The parameters array is stored by reference, so later changes by the caller are seen by
		/// the handler.
		/// </summary>
		public SyncInvokeEventArgs(Thread callingThread, Delegate @delegate, object[] parameters)
		{
			this.callingThread = callingThread;
			this.del = @delegate;
			this.parameters = parameters;
		}

		/// <summary>
		/// Thread, where the invoking object is living.
		/// </summary>
		public Thread CallingThread
		{
			get { return callingThread; }
		}

		/// <summary>
		/// Delegate that should be executed in the remote thread.
		/// </summary>
		public Delegate Delegate
		{
			get { return del; }
		}
		
		/// <summary>
		/// Parameters for the delegate.
		/// </summary>
		public object[] Parameters
		{
			get { return parameters; }
		}

		#region IDisposable Members

		/// <summary>
		/// Clears the data.
		/// </summary>
		public void Dispose()
		{
			// After Dispose all three properties return null, so read them before disposing.
			callingThread = null;
			del = null;
			parameters = null;
		}

		#endregion

	}

	/// <summary>
	/// Event argument for <see cref="ISyncInvokeControl.SyncInvokeComplete"/> event.
	/// </summary>
	public class SyncInvokeCompleteEventArgs : SyncInvokeEventArgs
	{
		private Exception exception;

		/// <summary>
		/// Passing a null exception marks a call that completed without error.
		/// </summary>
		public SyncInvokeCompleteEventArgs(Thread callingThread, Delegate @delegate, object[] parameters, Exception ex)
			: base(callingThread, @delegate, parameters)
		{
			this.exception = ex;
		}
		
		/// <summary>
		/// Exception that occured during the execution.
		/// </summary>
		public Exception Exception
		{
			get { return exception; }
		}
	}
}
