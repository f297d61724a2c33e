using System;

namespace Devart.Shell
{
	/// <summary>
	/// Event arguments for asynchronous operation events.
	/// </summary>
	public class AsyncOperationEventArgs : EventArgs
	{
		private IAsyncOperation mAsyncOperation;
		private object parameter;

		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncOperationEventArgs"/> class.
		/// </summary>
		/// <param name="asyncOperation">The asynchronous operation.</param>
		public AsyncOperationEventArgs(IAsyncOperation asyncOperation)
		{
			mAsyncOperation = asyncOperation;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncOperationEventArgs"/> class.
		/// </summary>
		/// <param name="asyncOperation">The asynchronous operation.</param>
		/// <param name="parameter">The parameter of the current execution.</param>
		public AsyncOperationEventArgs(IAsyncOperation asyncOperation, Object parameter)
		{
			mAsyncOperation = asyncOperation;
			this.parameter = parameter;
		}

		/// <summary>
		/// Gets an <see cref="IAsyncOperation"/> instance that fires the event.
		/// </summary>
		/// <value>The <see cref="IAsyncOperation"/> instance.</value>
		public IAsyncOperation AsyncOperation
		{
			get{return mAsyncOperation;}
		}

		/// <summary>
		/// Gets or sets a parameter of the current execution.
		/// </summary>
		/// <value>The object which is an instance of parameter of the executing method.</value>
		public object Parameter
		{
			get { return parameter; }
			set { parameter = value; }
		}
	}
}
