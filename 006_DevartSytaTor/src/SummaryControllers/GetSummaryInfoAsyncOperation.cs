/*
 * Runs one summary request as a cancellable UI async operation. Each constructor stores the
 * request: either a ready summary object, or the connection plus main and sub object names and
 * types. DoWork passes the operation itself to the handler, which reads the request back through
 * the internal properties and returns the summary info. While it runs, the handler can report
 * nested operations it starts. The latest one that starts without a cancel request is kept, so
 * that cancelling this operation also cancels it. A failure is stored in Error for the completion
 * event.
 */
using System;
using Devart.Shell;
using System.ComponentModel;
using Devart.Shell.Common.AsyncOperation;

namespace Devart.SytaTor.SummaryControllers
{
	/// <summary>
	/// The handler gets the operation, whose properties carry the request, and a callback for
	/// registering the nested operations it starts.
	/// </summary>
	delegate ISummaryInfo GetSummaryOperationHandler(GetSummaryInfoAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler);

	class GetSummaryInfoAsyncOperation : AsyncUIOperation
	{
		private IAsyncOperation operation;
		private readonly GetSummaryOperationHandler getSummaryOperation;
		private object userState;
		private Exception error;
		private ISummaryInfo summaryInfo;
		private SummaryTypes summaryType;
		private ISummaryObject summaryObject;
		private bool forceRefresh;
		private string mainObjectFullName;
		private string mainObjectType;
		private string subObjectFullName;
		private string subObjectType;
		private IDataConnectionSupport connectionSupport;

		public GetSummaryInfoAsyncOperation(object userState, ISummaryObject summaryObject,
			SummaryTypes summaryType, bool forceRefresh, GetSummaryOperationHandler handler)
			: this(userState, summaryType, forceRefresh, handler)
		{
			this.summaryObject = summaryObject;
		}

		public GetSummaryInfoAsyncOperation(object userState, IDataConnectionSupport connectionSupport,
			string mainObjectFullName, string mainObjectType, string subObjectName, string subObjectType,
			SummaryTypes summaryType, bool forceRefresh, GetSummaryOperationHandler handler)
			: this(userState, summaryType, forceRefresh, handler)
		{
			this.mainObjectFullName = mainObjectFullName;
			this.mainObjectType = mainObjectType;
			this.subObjectFullName = subObjectName;
			this.subObjectType = subObjectType;
			this.connectionSupport = connectionSupport;
		}

		/// <summary>
		/// Sets the inherited operation name; both public constructors chain here before storing
		/// their own request data.
		/// </summary>
		private GetSummaryInfoAsyncOperation(object userState,
			SummaryTypes summaryType, bool forceRefresh, GetSummaryOperationHandler handler)
		{
			this.name = "SummaryInfoOperation";
			this.getSummaryOperation = handler;
			this.userState = userState;
			this.summaryType = summaryType;
			this.forceRefresh = forceRefresh;
		}

		internal string SubObjectFullName
		{
			get { return subObjectFullName; }
		}

		internal string SubObjectType
		{
			get { return subObjectType; }
		}

		internal string MainObjectType
		{
			get { return mainObjectType; }
		}

		internal string MainObjectFullName
		{
			get { return mainObjectFullName; }
		}

		internal IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
		}

		internal ISummaryObject SummaryObject
		{
			get { return summaryObject; }
			set { summaryObject = value; }
		}

		internal bool ForceRefresh
		{
			get { return forceRefresh; }
		}

		internal SummaryTypes SummaryType
		{
			get { return summaryType; }
		}

		internal ISummaryInfo SummaryInfo
		{
			get { return summaryInfo; }
		}

		internal object UserState
		{
			get { return this.userState; }
		}

		internal Exception Error
		{
			get { return this.error; }
		}

		protected override void OnFailed(AsyncExceptionEventArgs e)
		{
			// Once the stored error is an OperationCanceledException, later failures do not
			// replace it.
			if (!(this.error is OperationCanceledException))
				this.error = e.Exception;

			base.OnFailed(e);
		}

		protected override void DoCancel()
		{
			// Stops the nested operation captured in OnCancelOperation, if it is still running,
			// before the base cancellation.
			if ((operation != null) && !operation.IsDone)
				operation.Cancel();
			base.DoCancel();
		}

		protected override void OnDone(AsyncOperationEventArgs e)
		{
			// The base OnDone is not called; the done handler runs through the base Target's
			// Invoke, and nothing happens when no handler is attached.
			if (doneEventHandler != null)
				base.Target.Invoke(doneEventHandler, new object[] { this, e });
		}

		protected override void DoWork()
		{
			// The handler's result is kept in summaryInfo and read back through the SummaryInfo
			// property.
			summaryInfo = getSummaryOperation.Invoke(this, new OnStartInternalOperationHandler(OnStartInternalOperation));
		}

		void OnCancelOperation(object sender, CancelEventArgs e)
		{
			IAsyncOperation op = sender as IAsyncOperation;
			// Unsubscribes first, so each nested operation is handled once. If that nested
			// operation already has a cancel request, its start is cancelled; otherwise it becomes
			// the one DoCancel will cancel.
			op.StartOperation -= OnCancelOperation;
			if (op.CancelRequested)
				e.Cancel = true;
			else
				operation = op;
		}

		void OnStartInternalOperation(IAsyncOperation subOperation)
		{
			// Given to the handler so that every nested operation it starts calls
			// OnCancelOperation when it begins.
			subOperation.StartOperation += OnCancelOperation;
		}
	}
}
