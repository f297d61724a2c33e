/*
 * Runs the data editor's query and fetch cycle. SetDataTable configures SqlExecutor from the SQL
 * text, cloned select parameters and paging, then runs the query synchronously or through an
 * asynchronous delegate; the Done, Failed and StartOperation handlers restore or publish state
 * afterwards. When a filter or sort exists, the grid can be bound to a wrapper whose query changes
 * restart the refresh, and a server-side failure offers a retry. In non-paginal mode an unfinished
 * table is filled on a background task whose continuation runs on the UI context and raises
 * completion. Shared flags such as settingUpQuery, startingExecution, backgroundFilling and
 * fetchFinishedWhileBinding order these steps, and static methods register the editor's commands
 * and menus.
 */
using Devart.SytaTor.Data;
using Devart.SytaTor.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
	{
		/// <summary>
		/// Resolves the provider types map lazily and caches it in providerTypesMap. While ConnectionSupport is
		/// null it returns null and caches nothing, so a later call can still resolve once a
		/// connection is set.
		/// </summary>
		private IProviderTypesMap GetIProviderTypesMap()
		{
			if (providerTypesMap == null && ConnectionSupport != null)
				providerTypesMap = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<IProviderTypesMap>();
			return providerTypesMap;
		}

		#region Events
		/// <summary>
		/// Raised by PaginalMode's setter on a real change; the data view controls follow it.
		/// </summary>
		public event EventHandler PaginalModeChanged
		{
			add { paginalModeChanged += value; }
			remove { paginalModeChanged -= value; }
		}

		/// <summary>
		/// Lock-free add and remove: the handler list is rebuilt and swapped in with
		/// CompareExchange, retrying until no other thread changed tableTypeChanged in between. Concurrent
		/// subscribers are never lost and no lock is taken.
		/// </summary>
		internal event EventHandler TableTypeChanged
		{
			add
			{
				EventHandler current = tableTypeChanged;
				EventHandler original;
				do
				{
					original = current;
					EventHandler combined = (EventHandler)Delegate.Combine(original, value);
					current = Interlocked.CompareExchange(ref tableTypeChanged, combined, original);
				}
				while (current != original);
			}
			remove
			{
				EventHandler current = tableTypeChanged;
				EventHandler original;
				do
				{
					original = current;
					EventHandler reduced = (EventHandler)Delegate.Remove(original, value);
					current = Interlocked.CompareExchange(ref tableTypeChanged, reduced, original);
				}
				while (current != original);
			}
		}

		#endregion

		#region Public methods
        /// <summary>
        /// Stops whatever is loading. During a background fill with no grid data source, the
        /// table's fill is suspended; with a source bound, the fetch is aborted and focus moves to
        /// the last visible row. An executor that has not finished is cancelled as well.
        /// </summary>
        public void StopRefreshData()
        {
            if (backgroundFilling)
            {
                if (gridControl.DataSource == null)
                    EditTable.SuspendFill();
                else
                    AbortFetch(true);
            }
            if (sqlExecutor != null && !SqlExecutor.IsDone)
                this.SqlExecutor.Cancel();
        }

		/// <summary>
		/// Parses a page length from a string or number. Empty strings, non-numeric input and
		/// values of zero or less are rejected, so the current length is kept and false is
		/// returned. For example, "50" gives 50 and true, while "0" or "" keeps pageLength and gives
		/// false. The editor text and the saved property are rewritten even when nothing changed,
		/// so invalid text in the editor is reverted.
		/// </summary>
		public bool TrySetPageLength(object length, bool allowRefreshData)
		{
			int newLength;
			bool result = true;

			try
			{
				// An empty string is rejected here. Null converts to 0 and is then rejected by the
				// check below.
				string strLength = length as string;
				if (strLength != null && strLength.Length == 0)
					throw new FormatException();
				newLength = Convert.ToInt32(length, CultureInfo.InvariantCulture);
				if (newLength <= 0)
					throw new FormatException();
			}
			catch
			{
				newLength = pageLength;
				result = false;
			}

			if (newLength != pageLength)
			{
				pageLength = newLength;
				// Subscribers of TableTypeChanged are told that the page length changed.
				if (tableTypeChanged != null)
					tableTypeChanged(this, EventArgs.Empty);

				// Parsing rejects values of zero or less, so pageLength cannot be zero at this point
				// unless it was already zero before.
				if (pageLength == 0)
					gridControl.CurrentPageOffset = 0;
				UpdateControls();
				// A refresh happens only when the caller allows it, paging is on and the control
				// is ready. Otherwise the new length applies to the next query.
				if (allowRefreshData && PaginalMode && IsControlReady())
					StartRefreshData();
			}
			miExecuteQueryPageLength.EditValue = pageLength.ToString(CultureInfo.CurrentCulture);
			WriteSetting("PageLength", pageLength);
			return result;
		}

		#endregion Public methods

		#region Private methods

		/// <summary>
		/// Prepares the grid before the query is re-run on the server. When a filter or sort is
		/// active without grouping, both are cleared and a warning is posted from the finally
		/// block. When no columns are visible, the data is shown client-side instead and false is
		/// returned. When grouping is active, groupedOnClient is set and true is returned.
		/// </summary>
		internal bool CheckColumns()
		{
			bool showWarning = false;
			groupedOnClient = false;

			try
			{
				CheckChanges();
				FetchAllRows();
				UpdateControls();
				ColumnView view = this.GridControl.FocusedView as ColumnView;
				if (view != null)
				{
					if (LVDataGridView.GroupCount == 0)
					{
						// Filter and sort are cleared only when the grid is not yet bound to the
						// wrapper and no earlier server-side failure has set queryNotWrappable.
						if (!boundToWrapper && (HasActiveFilter || HasSorting) && !queryNotWrappable)
						{
							IList<int> visibleColumns = GetVisibleColumns();
							if (visibleColumns.Count == 0)
							{
								// With no visible columns, the grid is bound to the wrapper
								// instead, and the filter and sort stay in place.
								ShowData();
								return false;
							}

							view.ActiveFilterCriteria = null;

							view.SortInfo.Clear();
							showWarning = true;
						}
					}
					else
					{
						groupedOnClient = true;
						return true;
					}
				}
			}
			finally
			{
				// The finally block runs on the early returns too, but only the branch that
				// cleared the filter and sort sets showWarning.
				if (showWarning)
				{
					ShowWarning(DataEditorSR.WarningNoColumnNames);
				}
			}
			return true;
		}

		/// <summary>
		/// Configures SqlExecutor and runs the query. It returns at once while a previous setup or
		/// a refresh is running, or when there is neither SQL nor a table. settingUpQuery is held only for the
		/// duration of the setup.
		/// </summary>
		void SetDataTable(string relationName, bool allowRefreshData)
		{
			if (setDataTableSuppressed || settingUpQuery || this.IsRefreshing 
				|| (string.IsNullOrEmpty(relationName) && dataTable == null)
				)
				return;
			try
			{
				// sqlExecuter_Done checks reusingSchema to handle wrapper results and collected
				// errors, then resets it.
				reusingSchema = true;
				settingUpQuery = true;
				lastPageReached = false;
				// Without a refresh, CheckColumns may first clear the filter and sort or switch to
				// the wrapper. A false result abandons setup, and the finally block still clears
				// settingUpQuery.
				if (!allowRefreshData)
				{
					if (!CheckColumns())
						return;
				}
				string sql = relationName;
				// An empty relationName re-runs the last query text.
				if (string.IsNullOrEmpty(sql))
					sql = lastQueryText;
				SqlExecutor.ConnectionSupport = ConnectionSupport;
				// A database already set on the executor is kept. Otherwise it is taken from the
				// current table, if there is one.
				SqlExecutor.Database = SqlExecutor.Database ?? (dataTable != null ? dataTable.GetInfo().Database : null);
				SqlExecutor.Sql = sql;
				Devart.SytaTor.Data.IDbConnectionExtension connectionProvider = GetConnectionProvider();
				// A connection from the provider wins over the table's dedicated connection. When
				// neither exists, the result is null.
				SqlExecutor.ExternalConnection = (connectionProvider != null ? connectionProvider.GetConnection() : null) ?? (dataTable != null ? dataTable.GetInfo().DedicatedConnection : null);
				// Any fetch still running is stopped before its parameters are replaced, without
				// moving the focus.
				AbortFetch(false);

				SqlExecutor.Parameters.Clear();
				SqlExecutor.ParameterCheck = EditTable.SelectCommand.Parameters.Count > 0;
				for (int i = 0; i < EditTable.SelectCommand.Parameters.Count; i++)
				{
					// The executor gets clones of the select command's parameters, and
					// ParameterCheck is on only when there are any.
					SqlExecutor.Parameters.Add(((ICloneable)EditTable.SelectCommand.Parameters[i]).Clone());
				}
				// Key info is enforced unless a read-only table was chosen.
				SqlExecutor.SetProperty("PropertyEnforceKeyInfo", !readOnlyTableChosen);

				if (paginalMode)
				{
					SqlExecutor.PageLength = pageLength;
					// The comparison runs before assignment, so pageOffsetChanged records whether
					// this query moves to a different page.
					pageOffsetChanged = SqlExecutor.PageOffset != gridControl.CurrentPageOffset;
					SqlExecutor.PageOffset = gridControl.CurrentPageOffset;
					// totalRecordCount caps the total row count. The last page is shortened so the fetch never
					// goes past that cap. For example, with offset 90, length 20 and cap 100,
					// delta is 10 and the page length becomes 10.
					if (totalRecordCount > 0)
					{
						int delta = SqlExecutor.PageOffset + pageLength - totalRecordCount;
						if (delta > 0)
							SqlExecutor.PageLength -= delta;
					}
				}
				else
				{
					// Non-paginal mode uses page length 0 and offset 0, and pageOffsetChanged is
					// true only when the previous offset was not 0.
					SqlExecutor.PageLength = 0;
					pageOffsetChanged = SqlExecutor.PageOffset != 0;
					SqlExecutor.PageOffset = 0;
				}
				SqlExecutor.IsFragmentaryExecute = false;
				// After the cap has been applied to this page, it is reset to -1, so it caps
				// nothing further until it is set again.
				totalRecordCount = -1;
			}
			finally
			{
				// Clearing settingUpQuery here means an exception or early return does not block
				// later calls through the guard above.
				settingUpQuery = false;
			}
            
			try
			{
				// The wait control is requested only when an external connection is set but not
				// yet open.
				bool waitControlVisible = SqlExecutor.ExternalConnection != null && SqlExecutor.ExternalConnection.State != ConnectionState.Open;
				startingExecution = true;

				Action invoke = () => ExecuteQuery(waitControlVisible, allowRefreshData);
				// With a refresh the query runs synchronously. Otherwise it runs through an
				// asynchronous delegate call, and startingExecution is reset only when starting it throws.
				if (allowRefreshData)
					invoke();
				else
					invoke.BeginInvoke(null, null);
			}
			catch
			{
				// Any exception raised while starting the query is swallowed. Clearing
				// startingExecution lets the UI leave its starting state.
				startingExecution = false;
			}
		}

		/// <summary>
		/// Adds a warning tagged with the executor's moniker and an empty text span to the error
		/// list, then activates the list window if one exists.
		/// </summary>
		private void ShowWarning(string message)
		{
			ServiceManager.ErrorList.Add(new Error(this, ErrorCategory.Warning, message, sqlExecutor.Moniker, new TextSpan(0, 0, 0, 0)));
			if (ServiceManager.ErrorList.Window != null)
				ServiceManager.ErrorList.Window.Activate();
		}

		void ShowData()
		{
			boundToWrapper = true;
			// The wrapper is created once, and QueryChanged is subscribed only on creation, so the
			// handler is never attached twice. Later calls only swap in the current table.
			if (gridWrapper == null)
			{
				gridWrapper = CreateTableGridWrapper((Devart.SytaTor.Data.IDbDataTable)dataTable);
				gridWrapper.ConnectionSupport = ConnectionSupport;
				gridWrapper.QueryChanged += new EventHandler<QueryChangedEventArgs>(ViewRefreshQueryChanged);
			}
			else
				gridWrapper.DataTable = (Devart.SytaTor.Data.IDbDataTable)dataTable;
			gridWrapper.Active = true;
			// Setting the source to null first makes the next assignment a real change, even when
			// the wrapper was already bound.
			gridControl.DataSource = null;
			gridControl.DataSource = gridWrapper;
		}


		/// <summary>
		/// A DbException raised while cancelling is swallowed, but other exceptions propagate to
		/// the caller.
		/// </summary>
		public void AbortFetch(bool moveToLastVisible)
		{
			// Client-side grouping is dropped when the query cannot be changed.
			if (!QueryCanBeChanged())
				groupedOnClient = false;
			try
			{
				// Only an unfinished fetch that has a connection is stopped. A provider that can
				// kill the connection does that; otherwise the command is cancelled, the fetch is
				// cancelled and the reader is closed.
				if (FetchConnection != null && !EditTable.IsFetchFinished)
				{
					if (ConnectionSupport.SupportKillIDbConnection)
						ConnectionSupport.KillIDbConnection(FetchConnection);
					else
					{
						if (EditTable.SelectCommand != null)
							EditTable.SelectCommand.Cancel();
						EditTable.CancelFetch();
						System.Data.IDataReader reader = EditTable.GetInfo().DataReader;
						if (reader != null)
							reader.Close();
					}
				}
				// Unless the table keeps its connection, the command and the table info are
				// detached from the fetch connection.
				if (EditTable != null && !EditTable.GetInfo().KeepConnection)
				{
					EditTable.SelectCommand.Connection = null;
					dataTable.GetInfo().FetchConnection = null;				
				}

				// Moving to the last row is posted asynchronously, and only when the main view has
				// the focus.
				if (moveToLastVisible && gridControl.FocusedView == gridControl.MainView)
					ServiceManager.AsyncOperations.Target.BeginInvoke(new MethodInvoker(((ColumnView)gridControl.MainView).MoveLastVisible), null);
			}
			catch (DbException)
			{
			}
		}

		private void DataTableChanged(System.Data.DataTable replacedDataTable)
		{
			// Unbinds the grid, drops the old table's FetchFinished and RowUpdating handlers,
			// deactivates the wrapper, clears backgroundFilling and releases the old table for
			// this control.
			gridControl.DataSource = null;
			
			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
				FreeEditorManager();

			if (replacedDataTable != null)
			{
				Devart.SytaTor.Data.IDbDataTable dbDataTable = (Devart.SytaTor.Data.IDbDataTable)replacedDataTable;
				dbDataTable.FetchFinished -= Adapter_FetchFinished;
				dbDataTable.RowUpdating -= rowUpdatingHandler;
				if (gridWrapper != null)
					gridWrapper.Active = false;
				backgroundFilling = false;
				replacedDataTable.ReleaseDataTable(this);
			}
		}

		#region Events handlers
		/// <summary>
		/// Switches between paginal mode (newMode true) and whole-result mode. Pending changes are
		/// checked first, and the executor's page length follows the new mode.
		/// </summary>
		private void SetEditMode(bool newMode, bool allowRefreshData, bool forceFill)
		{
			CheckChanges();
			editModeSet = true;
			paginalMode = newMode;
			if (SqlExecutor != null)
				SqlExecutor.PageLength = paginalMode ? pageLength : 0;
			// Both modes start again at the first page, and entering paginal mode also removes
			// grouping.
			gridControl.CurrentPageOffset = 0;
			if (newMode)
				LVDataGridView.ClearGrouping();

			lastPageReached = false;

			UpdateControls();
			if (IsControlReady())
			{
				// The NoFill option skips loading data, but the toolbar is still updated.
				if ((refreshOption & DataEditorControlRefreshOption.NoFill) != DataEditorControlRefreshOption.NoFill)
				{
					if (newMode)
					{
						// A refresh that is allowed is postponed until the control is visible or
						// active. When it is neither, only refreshOption records
						// RefreshWhenVisible.
						if (allowRefreshData)
						{
							refreshOption = DataEditorControlRefreshOption.RefreshWhenVisible;
							if (IsVisibleOnScreen())
								RefreshDataPostponedWhenVisible();
							else if (IsActiveWindow())
								RefreshDataPostponedWhenActive();
						}
						else
							StartFillData(forceFill);
					}
					else if (dataTable != null)
						StartRefreshData();
				}
				UpdateToolbarState(false);
			}
			// The mode is saved even when the control is not ready.
			WriteSetting("PaginalMode", PaginalMode);
		}

		private void ViewRefreshQueryChanged(object sender, QueryChangedEventArgs e)
		{
			// Query changes are ignored while bindingData or inViewData is set. A new filter starts again at the
			// first page.
			if (bindingData || inViewData)
				return;
			if (e.FilterChanged)
				gridControl.CurrentPageOffset = 0;
			// The refresh runs with the wrapper's rebuilt query text.
			StartRefreshData(gridWrapper.Query);
		}

		private void Adapter_FetchFinished(object sender, EventArgs e)
		{
			// A non-null Tag on the progress indicator keeps it active after the fetch.
			if (fetchingProgressIndicator.Tag == null)
				fetchingProgressIndicator.Active = false;
			HideWaitMessage();
			DataTable dt = (DataTable)sender;
			gridControl.EmbeddedNavigator.TextStringFormat = DataEditorSR.NavigatorTextFormat;

			// The fetch connection is released only when the table has no dedicated connection.
			if (dt.GetInfo().DedicatedConnection == null)
				dt.ReleaseFetchConnection();

			// In non-paginal mode a finished fetch means every row is loaded.
			if (!paginalMode)
				lastPageReached = true;

			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor") && !inViewData && !IsRegularTable())
                CreateConstraints(GetVisibleColumns(), false, true);
         
			// fetchFinishedWhileBinding records whether the completion event has been deferred. When set, the event is
			// raised later by the background fill continuation.
			fetchFinishedWhileBinding = bindingData;
			if (pendingLayoutUpdate)
				ShowFetchedData();
			if (!fetchFinishedWhileBinding)
				SendEventCompleteExecution();
		}

		void SendEventCompleteExecution()
		{
			// The deferred flag is cleared before FetchFinished is raised, so the background fill
			// continuation does not raise it again for the same fetch.
			fetchFinishedWhileBinding = false;
			if (FetchFinished != null)
				FetchFinished(this, System.EventArgs.Empty);
		}

		private void StopFetchSet(object sender, EventArgs e)
		{
			// Cancels an unfinished fetch, then calls the finish handler directly, so the
			// indicator, wait message and completion event behave as after a normal finish.
			if (this.EditTable != null && !this.EditTable.IsFetchFinished)
			{
				this.EditTable.CancelFetch();
				Adapter_FetchFinished(this.EditTable, EventArgs.Empty);
			}
		}

		private void DetachSqlExecutor()
		{
			// Removing a newly built delegate works because delegate equality compares target and
			// method.
			if (sqlExecutor != null)
			{
				sqlExecutor.ShowData -= new EventHandler<ShowDataEventArgs>(ResetData);
				sqlExecutor.Done -= new EventHandler<AsyncOperationEventArgs>(sqlExecuter_Done);
				sqlExecutor.Failed -= new EventHandler<AsyncExceptionEventArgs>(sqlExecuter_Failed);
				sqlExecutor.StartOperation -= new EventHandler<CancelEventArgs>(sqlExecuter_StartOperation);
			}

			sqlExecutor = null;
		}

		private void RefreshData(MethodInvoker dataBindingsCreated, bool forceFill)
		{
			RefreshDataImp(dataBindingsCreated, forceFill, true);
		}

		private void RefreshDataImp(MethodInvoker dataBindingsCreated, bool forceFill, bool invokeFetchFinished)
		{
			// Nothing is done while a background fill runs or the grid has no data source.
			if (backgroundFilling || gridControl.DataSource == null)
				return;

			// The background fill runs only in non-paginal mode with an unfinished fetch.
			// Otherwise dataBindingsCreated is called at once.
			if (EditTable != null && !PaginalMode && !EditTable.IsFetchFinished)
			{
				LostFocusTimer.Enabled = true;

				// The grid stays unbound while the table fills.
				gridControl.DataSource = null;
				IDisposable defaultLiveView = ((DataTable)EditTable).DefaultView;

				try
				{
					// Reflection clears the table's cached defaultView and the base type's
					// listView field, so the next access builds a new view. The old view is then
					// disposed.
					typeof(DataTable).GetField("defaultView", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(EditTable, null);
					EditTable.GetType().BaseType.GetField("listView", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(EditTable, null);
					defaultLiveView.Dispose();

					if (gridWrapper != null && object.ReferenceEquals(gridWrapper.DataTable, DataTable))
						gridWrapper.RefreshList();
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}

				// The navigator shows "..." during the fill, and the finally block in the
				// continuation restores the saved format.
				string saveFormat = gridControl.EmbeddedNavigator.TextStringFormat;
				gridControl.EmbeddedNavigator.TextStringFormat = "...";
				// The table's own FetchFinished no longer reaches Adapter_FetchFinished. When
				// invokeFetchFinished is set, the continuation calls that handler explicitly.
				EditTable.FetchFinished -= Adapter_FetchFinished;
				backgroundFilling = true;
				EditTable.RowFetched += new EventHandler(tableAdapter_RowFetched);

				UpdateControls();
				aq9 = false;
				// The table is captured in a local variable, so the task fills the same table even
				// if EditTable changes meanwhile.
				Devart.SytaTor.Data.IDbDataTable table = EditTable;

				// The fill to endRow runs on a pool thread. The continuation runs on the
				// synchronization context captured here, so this must be called from the UI
				// thread. It runs even if the fill faulted.
				Task.Run(
					() => { table.Fill(endRow); }
				).ContinueWith(
					task =>
					{
						forceUpdate = true;
						// Completion is raised early when finish handling is not requested, or
						// when a finish was deferred during binding and the last page is not yet
						// reached.
						if (!invokeFetchFinished || fetchFinishedWhileBinding && !lastPageReached)
						{
							SendEventCompleteExecution();
						}
						try
						{
							gridControl.BeginUpdate();
							if (forceFill)
								StartFillData(true);

							if (tableTypeChanged != null)
								tableTypeChanged(this, System.EventArgs.Empty);

							IPropertiesObserver observer = DataTable.GetInfo().PropertiesObserver;
							// Properties, the finish handler and the bindings callback run only
							// when refreshCounter is 0. The counter is reset to 0 afterwards.
							if (refreshCounter == 0)
							{
								if (observer != null)
									observer.ApplyProperties();
								if (invokeFetchFinished)
									Adapter_FetchFinished(table, System.EventArgs.Empty);
								if (dataBindingsCreated != null)
									dataBindingsCreated();
							}

							forceUpdate = false;
							backgroundFilling = false;
							refreshCounter = 0;

							if (invokeFetchFinished)
								SendEventCompleteExecution();
						}
						finally
						{
							// Group expansion, the navigator restore and EndUpdate run even if the
							// steps above throw, so BeginUpdate is always matched.
							LVDataGridView.ExpandGroupLevel(0);
							gridControl.EmbeddedNavigator.TextStringFormat = saveFormat;
							LVDataGridView.RefreshData();
							gridControl.EndUpdate();
							gridControl.Refresh();
						}
					},
					TaskScheduler.FromCurrentSynchronizationContext());
			}
			else
			{
				if (dataBindingsCreated != null)
					dataBindingsCreated();
			}
		}

        private void sqlExecuter_Failed(object sender, AsyncExceptionEventArgs e)
        {
            if (IsDisposed || gridControl == null)
                return;

            // savedPageOffset is -1 when nothing was saved, because Done resets it. Otherwise the
            // grid returns to that offset.
            if (savedPageOffset != -1)
                gridControl.CurrentPageOffset = savedPageOffset;
            // startingExecution is left set while a new setup is running, so that setup keeps its
            // own state.
            if (!settingUpQuery)
                startingExecution = false;

            // The tag saved by the last successful Done is restored.
            gridControl.Tag = savedGridTag;

            UpdateControls();
        }

		private void sqlExecuter_Done(object sender, AsyncOperationEventArgs e)
		{
			if (IsDisposed || gridControl == null)
				return;

			savedPageOffset = -1;
			if (reusingSchema)
			{
				// This path runs only while the wrapper is bound and its server-side query is
				// still unapplied.
				if (gridControl.DataSource == gridWrapper && gridWrapper != null && gridWrapper.GetIsUnapplied())
				{
					ColumnView mv = (ColumnView)gridControl.MainView;
					if (SqlExecutor.CancelRequested)
					{
						// The wrapper is inactive while the view's filter and sort are restored
						// from its last values, and it is reactivated afterwards.
						gridWrapper.Active = false;

						mv.ActiveFilterCriteria = gridWrapper.LastFilter;
						mv.SortInfo.Clear();
						if (gridWrapper.LastSort != null)
						{
							// Each descriptor becomes a sort on the column with the same field
							// name, descending when IsDesc is set.
							foreach (DevExpress.Data.ServerModeOrderDescriptor[] descriptors in gridWrapper.LastSort)
								descriptors.ForEach(d => mv.SortInfo.Add(new GridColumnSortInfo(mv.Columns.ColumnByFieldName(d.Expression), d.IsDesc ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending)));
						}
						gridWrapper.Active = true;							
					}
					else
					{
						// The collected error descriptions are joined one per line into the
						// warning text.
						string errorMessages = "";
						if (errors != null)
							errors.ForEach(new Action<IError>(delegate(IError er) { errorMessages += er.Description + Environment.NewLine; }));						
						
						errorMessages = String.Format(CultureInfo.CurrentCulture, DataEditorSR.ServerSideFailed, errorMessages); 

						// queryNotWrappable stops CheckColumns from clearing a filter or sort again on the
						// retry.
						queryNotWrappable = true;
						gridWrapper.Active = false;
						// Button index 0 is Retry: sort and filter are cleared and the wrapper's
						// original query runs again without a refresh. The return skips the
						// cleanup below.
						if (ServiceManager.Messages.ShowMessage(this, errorMessages, null, null, new string[] { GlossaryRes.RetryButton, GlossaryRes.CancelButton }, 0, 1, MessageIcon.Warning) == 0)
						{
							mv.SortInfo.Clear();
							mv.ActiveFilterCriteria = null;
							SetDataTable(gridWrapper.OriginalQuery, false);
							return;
						}
						// On Cancel, the table is reattached and the grid binds directly to the
						// wrapper's table, and the wrapper is dropped.
						AttachDataTable(DataTable);
						gridControl.DataSource = gridWrapper.DataTable;
						gridWrapper = null;
					}
				}
				else
				{
					// Without the wrapper, any collected errors are published to the error list.
					if (errors != null && errors.Count > 0)
					{
						ServiceManager.ErrorList.Add(errors);
						if (ServiceManager.ErrorList.Window != null)
							ServiceManager.ErrorList.Window.Activate();
					}
				}
			}
            // Errors are cleared so the next run starts with an empty list.
            if (errors != null)
                errors.Clear();
            reusingSchema = false;
			
			HideWaitMessage();
			// This tag is what sqlExecuter_Failed restores after a later failure.
			savedGridTag = gridControl.Tag;
            if (!settingUpQuery)
                startingExecution = false;
			UpdateControls();
            // The timer and progress indicator stay on while a background fill continues.
            if (!this.backgroundFilling)
            {
                LostFocusTimer.Enabled = false;
                fetchingProgressIndicator.Visible = false;
            }
		}

		private void sqlExecuter_StartOperation(object sender, CancelEventArgs args)
		{
			LostFocusTimer.Enabled = true;
			UpdateControls();
		}
		#endregion

		#region IErrorProvider Members

		IError IErrorProvider.AddError(ErrorCategory category, string description, string moniker, object value)
		{
			// The list is created on the first error. value must be a TextSpan, or the cast
			// throws.
			if (errors == null)
				errors = new List<IError>(1);

			IError error = new Error(this, category, description, moniker, (TextSpan)value);
			errors.Add(error);
			return error;
		}

		bool IErrorProvider.CanNavigate(IError error)
		{
			// Errors from this editor have no navigation target.
			return false;
		}

		void IErrorProvider.NavigateToError(IError error)
		{
		}

		void IErrorProvider.OnRemoveError(IError error)
		{
		}

		#endregion
		#endregion Private methods

		#region ILobDataProvider Members

		/// <summary>
		/// Uses EditTable when it is set. Otherwise it takes the table behind the export view's
		/// DataView, and it returns null when that source is not a DataView or its table is not an
		/// IDbDataTable.
		/// </summary>
		private Devart.SytaTor.Data.IDbDataTable GetLobDataTable()
		{
			Devart.SytaTor.Data.IDbDataTable table = EditTable;
			if (table == null)
			{
				ColumnView viewToExport = gridControl.GetViewToExport();
				DataView dv = viewToExport.DataSource as DataView;
				if (dv != null)
					table = dv.Table as Devart.SytaTor.Data.IDbDataTable;
			}
			return table;
		}

		internal string FilePath
		{
			get { return filePath; }
			set { filePath = value; }
		}

		#endregion

		#region ICommandTarget members

		/// <summary>
		/// ShowDataViewer is always registered with the handler that disables it when the main
		/// window is disabled. ShowDataWindow and ExportDataMenu are registered only when their
		/// features are available.
		/// </summary>
		internal static void RegisterCommands(ICommandTarget target)
		{
			if (ServiceManager.Features.IsAvailable("DataWindow"))
			{
				target.RegisterCommandHandlers("ShowDataWindow", "DataEditor", OnHandlerExecuteShowDataWindow, null);
			}
			target.RegisterCommandHandlers("ShowDataViewer", "DataEditor", OnHandlerGetStatus_ShowDataViewer, OnHandlerGetStatusDataForm_DisableIfMainWindowDisabled);
			if (ServiceManager.Features.IsAvailable("DataExport"))
			{
                target.RegisterCommandHandlers("ExportDataMenu", "DataEditor", OnHandlerExecute_ExportResultSetAsTable, null);
            }
		}

		internal static void RegisterViewerCommands(ICommandTarget target)
		{
			// Registers the same ShowDataViewer command, but with the status handler that enables
			// it when the main window is disabled.
			target.RegisterCommandHandlers("ShowDataViewer", "DataEditor", OnHandlerGetStatus_ShowDataViewer, OnHandlerGetStatusDataForm_EnableIfMainWindowDisabled);
		}

		internal static void SetupCommands()
		{
			ICommandBarService commandBarService = ServiceManager.CommandBars;
			IUIContextsService uiContextsService = ServiceManager.GetService<IUIContextsService>();
			Register();
			// The Data menu bar is shown automatically in the "Data" UI context.
			uiContextsService.SetCommandBarAutoVisibility("MenuData", "Data");
			ICommandService cmdService = ServiceManager.Commands;
			cmdService.AddCommand("CopyCsv", "DataEditor", "DataEditor", DataEditorSR.CopyCsvCmdText, DataEditorSR.CopyCsvCmdToolTip, 4001, CommandBehaviour.None);
			cmdService.AddCommand("CopyXml", "DataEditor", "DataEditor", DataEditorSR.CopyXmlCmdText, DataEditorSR.CopyXmlCmdToolTip, 4012, CommandBehaviour.None);
			cmdService.AddCommand("CopyHtml", "DataEditor", "DataEditor", DataEditorSR.CopyHtmlCmdText, DataEditorSR.CopyHtmlCmdToolTip, 4004, CommandBehaviour.None);
			cmdService.AddCommand("CopyJson", "DataEditor", "DataEditor", DataEditorSR.CopyJsonCmdText, DataEditorSR.CopyJsonCmdToolTip, 4019, CommandBehaviour.None);

			// Each bar is created before RegisterMenuCommands fills it with commands.
			commandBarService.AddCommandBar(CommandBarType.CommandBar, "MenuData", DataEditorSR.DataMenu, "CRMainMenu", 560, false, null, null, Guid.Empty);
			RegisterMenuCommands("MenuData");

			commandBarService.AddCommandBar(CommandBarType.Popup, "DataViewPopupMenu", string.Empty, string.Empty, 0, true, string.Empty, string.Empty, Guid.Empty);
			RegisterMenuCommands("DataViewPopupMenu");

			// A ShowDataWindow command and button are added only when the DataWindow feature is
			// available, matching RegisterCommands.
			if (ServiceManager.Features.IsAvailable("DataWindow"))
			{
				cmdService.AddCommand("ShowDataWindow", "DataEditor", "View", DataEditorSR.ViewDataWindowCmdText, DataEditorSR.ViewDataWindowCmdToolTip, 910, CommandBehaviour.None);
				commandBarService.AddBarControl(CommandBarControlType.Button, "ShowDataWindow", "DataEditor", "CRViewMenu", 1510, null);
			}

			cmdService.AddCommand("ShowDataViewer", "DataEditor", "View", DataEditorSR.ViewDataViewerCmdText, DataEditorSR.ViewDataViewerCmdToolTip, 911, CommandBehaviour.None);
			commandBarService.AddBarControl(CommandBarControlType.Button, "ShowDataViewer", "DataEditor", "CRViewMenu", 1520, null);
			if (ServiceManager.Features.IsAvailable("DataExport"))
			{
				commandBarService.AddBarControl(CommandBarControlType.Button, "ExportDataMenu", "DataEditor", "CRDatabaseMenu", 2524, null);
			}
		}

		
		#endregion
	}
}
