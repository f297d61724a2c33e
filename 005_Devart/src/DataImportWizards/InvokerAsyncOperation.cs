/*
 * Wraps a MethodInvoker delegate as an AsyncOperation whose DoWork calls that delegate. The base
 * is constructed with null and true, and the delegate is stored unchanged.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Shell.Common.AsyncOperation;
using AsyncOperation = Devart.Shell.Common.AsyncOperation.AsyncOperation;

namespace DataImportWizards
{
	internal class InvokerAsyncOperation : AsyncOperation
	{
		#region Fields

		private MethodInvoker method;

		#endregion


		#region Constructors

		public InvokerAsyncOperation(MethodInvoker method)
			: base(null, true)
		{
			this.method = method;
		}

		#endregion


		#region Methods

		protected override void DoWork()
		{
			this.method();
		}

		#endregion
	}
}
