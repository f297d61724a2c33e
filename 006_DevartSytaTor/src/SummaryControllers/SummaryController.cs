/*
 * Base controller that builds summary info (text, a data table and properties) for summary
 * objects, either directly or through a queue of async operations. Each async request is keyed by
 * its userState and becomes a GetSummaryInfoAsyncOperation in runingOperations. Requests run one
 * at a time: a new one starts only if the queue was empty, and AsyncOperation_Done raises
 * GetSummaryInfoCompleted and then starts the next one. The work goes through
 * GetSummaryInfoOperation and GetSummaryInfoPrivate, which call the virtual GetText, GetData,
 * GetProperties and CreateSummaryObject that derived controllers override. Icon images are cached
 * by index and dropped when the visual style changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using Devart.SytaTor.DbObjectModels;
using Devart.Shell;
using Devart.Shell.Common.AsyncOperation;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.SummaryControllers
{
	public class SummaryController: ISummaryController, IDisposable
	{
		/// <summary>
		/// Holds both queued and running requests in the order they arrived; Dispose sets it to
		/// null.
		/// </summary>
		private List<GetSummaryInfoAsyncOperation> runingOperations = new List<GetSummaryInfoAsyncOperation>();
		/// <summary>
		/// The started operation. CancelAsync cancels it directly, while queued ones that never
		/// started are just removed.
		/// </summary>
		private GetSummaryInfoAsyncOperation currentOperation;
		private ISynchronizeInvoke syncInvoke = ServiceManager.SyncInvoke;
		private bool disposed = false;
		/// <summary>
		/// Cache keyed by icon index; StyleChanged clears it so that images are fetched again from
		/// the image service.
		/// </summary>
		private Dictionary<int, System.Drawing.Image> images = new Dictionary <int, Image>(5);
		private IDisposable visualStyleSubscription;
		/// <summary>
		/// Backing delegate for GetSummaryInfoCompleted; the add and remove accessors update it
		/// with compare-and-swap.
		/// </summary>
		private EventHandler<GetSummaryInfoEventArgs> getSummaryInfoCompletedEventHandler;

		// Methods
		public SummaryController()
		{
			// The StyleChanged subscription is made once the visual style service exists; the
			// second delegate removes it again.
			visualStyleSubscription = ServiceManager.DoWhenServiceCreated<IVisualStyleService>
				(delegate(IVisualStyleService svc)
				        	{
				        		svc.StyleChanged += new EventHandler(StyleChanged);
				        	},
				 delegate(IVisualStyleService svc)
				        	{
				        		svc.StyleChanged -= new EventHandler(StyleChanged);
				        	});
		}

		private void StyleChanged(object sender, EventArgs e)
		{
			images.Clear();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			// Runs once; later calls do nothing. Clearing the list does not cancel operations that
			// have already started, and AsyncOperation_Done checks for a null list when such an
			// operation finishes after disposal.
			if (!this.disposed)
			{
				if (disposing && (this.runingOperations != null))
				{
					this.runingOperations.Clear();
					this.runingOperations = null;
				}
				this.disposed = true;
			}
		}

		public virtual object[] GetDataRow(ISummaryObject summaryObject)
		{
			return new object[] { summaryObject };
		}

		public virtual ISummaryObject GetChild(ISummaryObject summaryObject, string childName)
		{
			return null;
		}

		private ISummaryInfo GetSummaryInfoPrivate(ISummaryObject summaryObject, SummaryTypes summaryType, bool forceRefresh, GetSummaryInfoAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			// Cancellation is checked only once, before any part is fetched. After that, only the
			// parts whose flag is in summaryType are filled. For example, Text|Properties fetches
			// text and properties and leaves Data null.
			if (asyncOperation != null && asyncOperation.CancelRequested)
				throw new OperationCanceledException();

			SummaryInfo result = new SummaryInfo(summaryType);
			DbObject dbObject = summaryObject as DbObject;
			// DatabaseName is set only for a DbObject that has a database.
			if (dbObject != null && dbObject.Database != null)
				result.DatabaseName = dbObject.Database.Name;

			if ((summaryType & SummaryTypes.Text) == SummaryTypes.Text)
				result.Text = GetText(summaryObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);
			if ((summaryType & SummaryTypes.Data) == SummaryTypes.Data)
				result.Data = GetData(summaryObject, asyncOperation, onStartInternalOperationHandler);
			if ((summaryType & SummaryTypes.Properties) == SummaryTypes.Properties)
				result.Properties = GetProperties(summaryObject, forceRefresh, asyncOperation, onStartInternalOperationHandler);

			return result;
		}

		public virtual IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject summaryObject)
		{
			List<SummaryPropertyColumn> summaryProperties = new List<SummaryPropertyColumn>();
			summaryProperties.Add(new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)));

			return summaryProperties;
		}

		protected virtual string GetText(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			// These base versions throw when the object says it supports that part, so a derived
			// controller must override each part its objects support; for unsupported parts they
			// return null.
			if ((summaryObject.SupportedTypes & SummaryTypes.Text) == SummaryTypes.Text)
				throw new NotImplementedException();
			return null;
		}

		protected virtual DataTable GetData(ISummaryObject summaryObject, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			if ((summaryObject.SupportedTypes & SummaryTypes.Data) == SummaryTypes.Data)
				throw new NotImplementedException();
			return null;
		}

		protected virtual ISummaryProperties GetProperties(ISummaryObject summaryObject, bool forceRefresh, IAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			if ((summaryObject.SupportedTypes & SummaryTypes.Properties) == SummaryTypes.Properties)
				throw new NotImplementedException();
			return null;
		}

		internal ISummaryObject GetSummary(IDataConnectionSupport connectionSupport, string mainObjectFullName, string mainObjectType, string subObjectFullName, string subObjectType)
		{
			// First tries to create the object directly. If that fails and there is no sub-object
			// name, it returns null. Otherwise it creates the main object, describes it with
			// Describe(false), and tries once more.
			ISummaryObject summaryObject = CreateSummaryObject(connectionSupport, mainObjectFullName, mainObjectType, subObjectFullName, subObjectType);
			if (summaryObject != null || string.IsNullOrEmpty(subObjectFullName))
				return summaryObject;

			IDbObject mainObject = CreateSummaryObject(connectionSupport, mainObjectFullName, mainObjectType, string.Empty, string.Empty) as IDbObject;
			if (mainObject == null)
				return null;

			mainObject.Describe(false);
			return CreateSummaryObject(connectionSupport, mainObjectFullName, mainObjectType, subObjectFullName, subObjectType);
		}

		protected virtual ISummaryObject CreateSummaryObject(IDataConnectionSupport connectionSupport, string mainObjectFullName, string mainObjectType, string subObjectFullName, string subObjectType)
		{
			return null;
		}

		protected System.Drawing.Image GetImage(ISummaryObject summaryObject)
		{
			System.Drawing.Image result;
			int imageIndex = GetIconIndex(summaryObject);
			// A null image from the service is not cached, so the service is asked again next
			// time.
			if (!images.TryGetValue(imageIndex, out result))
			{
				result = ServiceManager.Images.GetImage(imageIndex, SkinColors.LightControl);
				if (result != null)
					images.Add(imageIndex, result);
			}
			return result;
		}

		/// <summary>
		/// Called from DoWork through the handler. When the request carries only names, it creates
		/// the summary object and stores it back on the operation, so the completion event can
		/// report it. It returns null if the object cannot be created.
		/// </summary>
		private ISummaryInfo GetSummaryInfoOperation(GetSummaryInfoAsyncOperation asyncOperation, OnStartInternalOperationHandler onStartInternalOperationHandler)
		{
			ISummaryObject summaryObject = asyncOperation.SummaryObject;
			if (summaryObject == null)
			{
				summaryObject = CreateSummaryObject(asyncOperation.ConnectionSupport, asyncOperation.MainObjectFullName, asyncOperation.MainObjectType, asyncOperation.SubObjectFullName, asyncOperation.SubObjectType);
				if (summaryObject != null)
					asyncOperation.SummaryObject = summaryObject;
				else
					return null;
			}

			if (summaryObject == null)
				return null;
			// A second cancellation check, made after the object may have been created and before
			// any parts are fetched.
			if (asyncOperation != null && asyncOperation.CancelRequested)
				throw new OperationCanceledException();

			return GetSummaryInfoPrivate(summaryObject, asyncOperation.SummaryType, asyncOperation.ForceRefresh, asyncOperation, onStartInternalOperationHandler);
		}
		#region ISummaryController

		// Properties
		public bool IsBusy
		{
			// Queued requests count as busy, as well as the running one.
			get { return (this.runingOperations.Count > 0); }
		}

        public event EventHandler<GetSummaryInfoEventArgs> GetSummaryInfoCompleted
        {
            add
            {
                // Combines with the current delegate and retries if another thread replaced the
                // field in the meantime, so concurrent subscriptions are not lost.
                EventHandler<GetSummaryInfoEventArgs> handler;
                EventHandler<GetSummaryInfoEventArgs> originalHandler;
                do
                {
					originalHandler = this.getSummaryInfoCompletedEventHandler;
					handler = (EventHandler<GetSummaryInfoEventArgs>)Delegate.Combine(originalHandler, value);
                } while (Interlocked.CompareExchange(ref getSummaryInfoCompletedEventHandler, handler, originalHandler) != originalHandler);
            }
            remove
            {
                EventHandler<GetSummaryInfoEventArgs> handler;
                EventHandler<GetSummaryInfoEventArgs> originalHandler;
                do
                {
					originalHandler = this.getSummaryInfoCompletedEventHandler;
					handler = (EventHandler<GetSummaryInfoEventArgs>)Delegate.Remove(originalHandler, value);
                } while (Interlocked.CompareExchange(ref getSummaryInfoCompletedEventHandler, handler, originalHandler) != originalHandler);
            }
        }

        // Methods
		public void GetSummaryInfoAsync(object userState, ISummaryObject summaryObject, SummaryTypes summaryType, bool forceRefresh)
		{
			Guard.ArgumentNotNull(userState, "userState");
			// If the same userState is already queued, the method waits for the old request when
			// it is being cancelled and throws otherwise. userState objects are compared by
			// reference.
			int ii = this.FindRunningOperation(userState);
			if (ii > -1)
			{
				GetSummaryInfoAsyncOperation oldOperation = runingOperations[ii];
				if (oldOperation.CancelRequested)
					oldOperation.WaitUntilDone();
				else
					throw new ArgumentException("Invalid argument userState. Such operation is already registered.");
			}
			GetSummaryInfoAsyncOperation op = new GetSummaryInfoAsyncOperation(userState, summaryObject, summaryType, forceRefresh, GetSummaryInfoOperation);
			op.Done += this.AsyncOperation_Done;
			this.runingOperations.Add(op);
			// Starts only when the queue was empty before; otherwise the request waits until
			// AsyncOperation_Done starts it.
			if (this.runingOperations.Count == 1)
			{
				this.currentOperation = op;
				op.Start(false);
			}
		}

		public void GetSummaryInfoAsync(object userState, IDataConnectionSupport connectionSupport, string mainObjectFullName, string mainObjectType, string subObjectName, string subObjectType, SummaryTypes summaryType, bool forceRefresh)
		{
			// Unlike the other overload, a null connection throws InvalidOperationException, and a
			// null userState throws a plain ArgumentException.
			if (connectionSupport == null)
				throw new InvalidOperationException();
			if (userState == null)
				throw new ArgumentException("Invalid argument userState.");
			int ii = this.FindRunningOperation(userState);
			if (ii > -1)
			{
				GetSummaryInfoAsyncOperation oldOperation = runingOperations[ii];
				if (oldOperation.CancelRequested)
					oldOperation.WaitUntilDone();
				else
					throw new ArgumentException("Invalid argument userState. Such operation is already registered.");
			}
			GetSummaryInfoAsyncOperation op = new GetSummaryInfoAsyncOperation(userState, connectionSupport, mainObjectFullName, mainObjectType, subObjectName, subObjectType, summaryType, forceRefresh, GetSummaryInfoOperation);
			op.Done += this.AsyncOperation_Done;
			this.runingOperations.Add(op);
			if (this.runingOperations.Count == 1)
			{
				this.currentOperation = op;
				op.Start(false);
			}
		}

		public ISummaryInfo GetSummaryInfo(ISummaryObject summaryObject, SummaryTypes summaryType, bool forceRefresh)
		{
			// Synchronous path: with no operation there are no cancellation checks and no nested
			// operations are reported.
			return GetSummaryInfoPrivate(summaryObject, summaryType, forceRefresh, null, null);
		}

		public virtual int GetIconIndex(ISummaryObject summaryObject)
		{
			return 1000;
		}

		public virtual ISummaryObject GetParent(ISummaryObject summaryObject)
		{
			return null;
		}

		public void CancelAsync(object userState)
		{
			int index = FindRunningOperation(userState);
			if (index == -1)
				return;

			GetSummaryInfoAsyncOperation op = runingOperations[index];
			// A running request is cancelled and reported later through AsyncOperation_Done. A
			// queued one that never started is removed and reported as cancelled at once, with no
			// result.
			if (op == currentOperation)
				op.Cancel();
			else
			{
				runingOperations.RemoveAt(index);
				OnGetSummaryInfoCompleted(op, true);
			}
		}

		private int FindRunningOperation(object userState)
		{
			for (int ii = 0; ii < this.runingOperations.Count; ii++)
			{
				// Object == compares references, so only the same userState instance matches.
				if (this.runingOperations[ii].UserState == userState)
					return ii;
			}
			return -1;
		}

		private void OnGetSummaryInfoCompleted(GetSummaryInfoAsyncOperation asyncOperation, bool cancel)
		{
			if (getSummaryInfoCompletedEventHandler != null)
			{
				GetSummaryInfoEventArgs args = new GetSummaryInfoEventArgs(asyncOperation.SummaryObject, asyncOperation.SummaryInfo, asyncOperation.Error, cancel, asyncOperation.UserState);
				// The handler runs on the syncInvoke thread: through BeginInvoke, without waiting,
				// when called from another thread, and directly otherwise.
				if (this.syncInvoke.InvokeRequired)
					this.syncInvoke.BeginInvoke(getSummaryInfoCompletedEventHandler, new object[] { this, args });
				else
					getSummaryInfoCompletedEventHandler.Invoke(this, args);
			}
		}

		private void AsyncOperation_Done(object sender, AsyncOperationEventArgs e)
		{
			GetSummaryInfoAsyncOperation asyncOperation = (GetSummaryInfoAsyncOperation)e.AsyncOperation;
			// Unsubscribes and reports the result. The finally block still removes the operation
			// and starts the next one, so the queue keeps moving even when a completion handler
			// throws.
			asyncOperation.Done -= this.AsyncOperation_Done;
			this.currentOperation = null;
			try
			{
				OnGetSummaryInfoCompleted(asyncOperation, asyncOperation.CancelRequested);
			}
			finally
			{
				if (this.runingOperations != null)
				{
					this.runingOperations.Remove(asyncOperation);
					if (this.runingOperations.Count > 0)
					{
						this.currentOperation = this.runingOperations[0];
						this.currentOperation.Start(false);
					}
				}
			}
		}
		#endregion
	}
}
