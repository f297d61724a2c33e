using System;
using System.Threading;

namespace Devart.Shell
{
	/// <summary>
	/// Event arguments for exceptions raised by asynchronous operations.
	/// </summary>
	public class AsyncExceptionEventArgs : ThreadExceptionEventArgs
	{

		private IAsyncOperation mAsyncOperation;

		/// <summary>
		/// Initializes a new instance of the <see cref="AsyncExceptionEventArgs"/> class.
		/// </summary>
		/// <param name="asyncOperation">The asynchronous operation.</param>
		/// <param name="exception">The exception.</param>
		public AsyncExceptionEventArgs(IAsyncOperation asyncOperation, Exception exception)
			: base(exception)
		{
			mAsyncOperation = asyncOperation;
		}

		/// <summary>
		/// Gets an <see cref="IAsyncOperation"/> instance that fires the event.
		/// </summary>
		/// <value>The <see cref="IAsyncOperation"/> instance.</value>
		public IAsyncOperation AsyncOperation
		{
			get { return mAsyncOperation; }
		}
	}
}
