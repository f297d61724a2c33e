/*
 * Restores grid focus and selection, decides whether rows may be added or deleted, and clears
 * results after asking to save pending edits. It also handles the embedded navigator's buttons,
 * keeps the grid and overlay labels sized, builds the paginal/read-only warning hint, and sets up
 * the row-number column and toolbar. ClearResults runs CheckChanges (or CancelChanges when
 * silent), which uses IsModified, AskSaveChanges and ApplyPendingChanges. A Cancel answer or a
 * failed post throws OperationCanceledException before any teardown starts. FocusView reads the
 * saved focus fields and then resets them with ResetRowFocusParameters.
 */
using Devart.SytaTor.Data;
using Devart.SytaTor.Data.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using Devart.Common;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor
{
	public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
	{
		// The focused column and expanded group row that SaveLayout keeps for FocusView.
		private string focusedColumnFieldName;
		/// <summary>
		/// int.MinValue here means no group row was saved, the value ResetRowFocusParameters
		/// restores.
		/// </summary>
		private int focusedGroupRowValue;

		/// <summary>
		/// Applies the saved row handle, column and group row to the current main view, then resets
		/// them. A savedFocusedRowHandle of int.MinValue means nothing was saved, so the restore
		/// block is skipped.
		/// </summary>
		private void FocusView()
		{
			ColumnView mainView = this.GridControl.MainView as ColumnView;
			if (mainView == null)
				return;

			if (this.savedFocusedRowHandle != int.MinValue)
			{
				// In the grid view the handle is always reapplied; in other views only when no
				// group row was saved.
				if (mainView == this.LVDataGridView || this.focusedGroupRowValue == int.MinValue)
					mainView.FocusedRowHandle = this.savedFocusedRowHandle;

				// The column is restored only if a column with the saved field name still exists
				// in the view.
				if (mainView.Columns != null && mainView.Columns[this.focusedColumnFieldName] != null)
					mainView.FocusedColumn = mainView.Columns[this.focusedColumnFieldName];

				// The grid view uses cell selection, so it selects the focused cell; other views
				// select the whole saved row.
				if (this.GridControl.MainView == this.LVDataGridView)
					this.LVDataGridView.SelectCell(this.LVDataGridView.FocusedRowHandle, this.LVDataGridView.FocusedColumn);
				else
					mainView.SelectRow(this.savedFocusedRowHandle);

				// Expands the saved row only when it is still a group row in the grid view.
				if (this.LVDataGridView.IsGroupRow(this.focusedGroupRowValue))
					this.LVDataGridView.ExpandGroupRow(this.focusedGroupRowValue);
			}
			// Scrolls the saved row into view; -1 and handles at or past the row count are
			// skipped.
			if (this.savedFocusedRowHandle != -1 && this.savedFocusedRowHandle < mainView.RowCount )
			{
				if (mainView == this.LVDataGridView)
					this.LVDataGridView.MakeRowVisible(this.savedFocusedRowHandle, true);
				else if (mainView == this.CVDataGridView)
					this.CVDataGridView.MakeRowVisible(this.savedFocusedRowHandle, true);
			}
			// After the reset, neither view is left without a selection: the card view selects its
			// focused row, and the grid view selects the first visible cell of row 0 if it has
			// rows and columns.
			ResetRowFocusParameters();
			if (this.GridControl.MainView == this.CVDataGridView && this.CVDataGridView.SelectedRowsCount == 0)
				this.CVDataGridView.SelectRow(this.CVDataGridView.FocusedRowHandle);

			if (this.GridControl.MainView == this.LVDataGridView && this.LVDataGridView.VisibleColumns.Count > 0 && this.LVDataGridView.RowCount > 0 && this.LVDataGridView.GetSelectedCells().Length == 0)
				this.LVDataGridView.SelectCell(0, this.LVDataGridView.VisibleColumns[0]);
		}

		/// <summary>
		/// Returns every saved-focus field to its "nothing saved" marker: int.MinValue for the
		/// handle and group row, an empty column name. It also drops the found cells and the
		/// toFocusRow request.
		/// </summary>
		private void ResetRowFocusParameters() 
		{
			toFocusRow = false;

			focusedColumnFieldName = String.Empty;
			focusedGroupRowValue = int.MinValue;
			savedFocusedRowHandle = int.MinValue;

			if(foundCells != null)
				foundCells = null;
		}

		/// <summary>
		/// False while refreshing, without a connection or table, for SQL result set views, or when
		/// IsTableInGroupingContent reports the table as not editable on its own.
		/// </summary>
		public bool CanAddNewRow
		{
			get 
			{
				if (this.IsRefreshing || this.connectionSupport == null || this.dataTable == null || IsSQLResultsetView() || IsTableInGroupingContent())
					return false;

				return true;
			}
		}

		/// <summary>
		/// Needs the same table and connection as adding, plus a focused ColumnView whose focused
		/// row can still be deleted.
		/// </summary>
		public bool CanDeleteRow
		{
			get 
			{
				if (this.connectionSupport == null || this.dataTable == null || this.IsRefreshing)
					return false;

				ColumnView mainView = this.GridControl.FocusedView as ColumnView;

				if (mainView == null)
					return false;

				DataRow dataRow = mainView.GetDataRow(mainView.FocusedRowHandle);

				// A focused row is deletable if it is not a DataRow but GetRow still returns an
				// object, or if it is a DataRow not already marked Deleted; result set views and
				// grouping content then veto it.
				if ((dataRow == null && mainView.GetRow(mainView.FocusedRowHandle) != null) || (dataRow != null && (dataRow.RowState != DataRowState.Deleted)))
				{
					if (!IsSQLResultsetView())
						return !IsTableInGroupingContent();
					else
						return false;
				}
				else
					return false;
			}
		}

		/// <summary>
		/// True only when the wrapper exists, is active, and its current query differs from the
		/// original query.
		/// </summary>
		public bool IsServerSideActive
		{
			get
			{
				return this.gridWrapper != null && this.gridWrapper.Active && this.gridWrapper.OriginalQuery != this.gridWrapper.Query;
			}
		}

		/// <summary>
		/// With the ExtendedDataEditor feature, true when notGroupingContent is null or has more
		/// than one key. Otherwise true when the first table name extracted from queryColumns is
		/// empty, and false when there are no query columns.
		/// </summary>
		private bool IsTableInGroupingContent() 
		{
			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
				return this.notGroupingContent == null || this.notGroupingContent.Keys.Count > 1;
			else if(this.queryColumns != null)
				return string.IsNullOrEmpty(DataViewControl.ExtractTableName(this.queryColumns)[0]);
			else
				return false;
		}

		/// <summary>
		/// Nulls the table, resets mode and turns paginal mode on, then removes every column from
		/// the main view.
		/// </summary>
		private void ClearNavigator() 
		{
			this.dataTable = null;

			SetMode();
			SetPaginalMode(true);

			((ColumnView)this.GridControl.MainView).Columns.Clear();
		}

		/// <summary>
		/// True while the active editor holds an unposted change or the new-item row is being
		/// edited; otherwise the controller's current-row modified flag decides.
		/// </summary>
		public bool IsModified
		{
			get
			{
				BaseGridController controller = (BaseGridController)this.GridControl.FocusedView.DataController;
				if (((this.GridControl.FocusedView.ActiveEditor == null)
					|| !this.GridControl.FocusedView.ActiveEditor.IsModified)
					&& !controller.IsNewItemRowEditing)
					return controller.IsCurrentRowModified;
				return true;
			}
		}

		/// <summary>
		/// Does nothing without a table; otherwise cancels through the navigator's CancelEdit
		/// button and then cancels the focused view's pending row update.
		/// </summary>
		public void CancelChanges()
		{
			if (this.dataTable != null)
			{
				this.DoButtonClick(NavigatorButtonType.CancelEdit);
				((ColumnView)this.GridControl.FocusedView).CancelUpdateCurrentRow();
			}
		}

		/// <summary>
		/// Besides clearing results, removes Error List entries filed under the executor's moniker.
		/// </summary>
		public void Clear(bool silent = false)
		{
			this.ClearResults(silent);

			if(this.sqlExecutor != null)
				ServiceManager.ErrorList.RemoveErrors(this.sqlExecutor.Moniker);
		}

		/// <summary>
		/// With silent, pending edits are discarded without a prompt. Otherwise CheckChanges may
		/// ask, and may throw OperationCanceledException, which leaves the grid and table untouched
		/// because it happens before BeginInit.
		/// </summary>
		public void ClearResults(bool silent = false)
		{
			this.OnClearing();

			if (silent) 
				this.CancelChanges();
			else 
				this.CheckChanges();

			// EndInit sits in finally so the grid leaves init mode even if a teardown step throws.
			this.gridControl.BeginInit();
			try
			{
				this.notificatorTooltipController.HideHint();
			
				if (this.EditTable != null)
					this.AbortFetch(false);

				this.DoButtonClick(NavigatorButtonType.CancelEdit);

				if (this.gridWrapper != null)
				{
					// Unsubscribes before dropping the reference so the old wrapper no longer
					// raises QueryChanged into this control.
					this.gridWrapper.QueryChanged -= TableGridWrapper_QueryChanged;
					this.gridWrapper = null;
				}

				if (this.dataTable != null)
				{
					this.gridControl.Tag = null;
					this.dataSourceObject = null;

					// A query still running is cancelled before its table is detached and cleared.
					if(this.sqlExecutor != null && !this.SqlExecutor.IsDone)
						this.SqlExecutor.Cancel();

					// The grid is unbound before ClearTable empties the table, and ClearNavigator
					// then nulls the table and removes the columns.
					this.gridControl.DataSource = null;
					this.ClearTable(this.dataTable);
					this.dataTable = null;

					ClearNavigator();

					((ColumnView)this.GridControl.MainView).ActiveFilterCriteria = null;
				}

				// The filter combo only exists in the extended editor, so it is emptied and
				// disabled only when that feature is on.
				if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
				{
					this.filterConditionsComboBox.Items.Clear();
					this.filterConditionsBarEditItem.EditValue = null;
					this.filterConditionsBarEditItem.Enabled = false;
				}
			}
			finally 
			{
				this.gridControl.EndInit();
			}
			// Refreshes toolbar and navigator state after the grid has left init mode.
			this.UpdateControls();
		}

		/// <summary>
		/// Posts the active editor and the current row, turning any failure into
		/// OperationCanceledException. The temporary handler throws from InvalidValueException, and
		/// a false result from either post also throws.
		/// </summary>
		public void ApplyPendingChanges()
		{
			InvalidValueExceptionEventHandler errorHandler = new InvalidValueExceptionEventHandler((sender, args) => { throw new OperationCanceledException(); });
			this.GridControl.FocusedView.InvalidValueException += errorHandler;
			try
			{
				if (!this.GridControl.FocusedView.PostEditor() || !this.GridControl.FocusedView.UpdateCurrentRow())
					throw new OperationCanceledException();
			}
			finally
			{
				// Removed in finally so later edits get the view's normal invalid-value handling.
				this.GridControl.FocusedView.InvalidValueException -= errorHandler;
			}
		}

		public void CheckChanges()
		{
			BaseGridController controller = (BaseGridController)this.GridControl.FocusedView.DataController;
			if (this.GridControl.FocusedView.ActiveEditor != null && !this.GridControl.FocusedView.ActiveEditor.IsModified)
				this.GridControl.FocusedView.PostEditor();
			// Yes posts the edits, No discards them; Cancel never reaches here because
			// AskSaveChanges throws for it.
			if (this.IsModified)
			{
				DialogResult result = AskSaveChanges();
				switch (result)
				{
					case DialogResult.Yes:
						this.ApplyPendingChanges();
						break;
					case DialogResult.No:
						this.CancelChanges();
						break;
				}
			}
		}

		/// <summary>
		/// Shows a Yes/No/Cancel prompt, prefixed with the executor's moniker and a blank line when
		/// it has one.
		/// </summary>
		private DialogResult AskSaveChanges()
		{
			string message = DataEditorSR.DataViewControl_SaveCachedChanges;
			if(this.sqlExecutor != null && !string.IsNullOrEmpty(this.sqlExecutor.Moniker))
				message = this.sqlExecutor.Moniker + Environment.NewLine + Environment.NewLine + message;

			int result = ServiceManager.Messages.ShowMessage(this, message, ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.CancelButton }, 2, 2, MessageIcon.Question);
			// Button indices map in order: 0 Yes, 1 No, 2 Cancel, which throws
			// OperationCanceledException; any other result counts as No.
			switch (result)
			{
				case 0:
					return DialogResult.Yes;
				case 1:
					return DialogResult.No;
				case 2:
					throw new OperationCanceledException();
				default:
					return DialogResult.No;
			}
		}

		private static void ShowPopupMenu(Point point)
		{
			ServiceManager.CommandBars.ShowPopup("DataViewPopupMenu", point, null);
		}

		/// <summary>
		/// Keeps the navigator's Append and Remove buttons in step with CanAddNewRow and
		/// CanDeleteRow.
		/// </summary>
		private void SetNavigatorColumns()
		{
			this.gridControl.EmbeddedNavigator.Buttons.Append.Enabled = this.CanAddNewRow;
			this.gridControl.EmbeddedNavigator.Buttons.Remove.Enabled = this.CanDeleteRow;
		}

		private void SqlExecutorExecuteFinished(object sender, EventArgs e)
		{
			this.gridControl.Cursor = Cursors.Default;
		}

		private void SqlExecutorExecuteStarted(object sender, EventArgs e)
		{
			this.gridControl.Cursor = Cursors.WaitCursor;
		}

		/// <summary>
		/// Forwards the grid's request with its delayed action to LastRow, with false as the second
		/// argument.
		/// </summary>
		private void GridControl_LastRowRequested(object sender, LastRowRequestedEventArgs e)
		{
			this.LastRow(e.DelayedAction, false);
		}

		private void NavigatorButtonsClick(object sender, NavigatorButtonClickEventArgs e)
		{
			// Marking the click handled stops the navigator's own processing, so each button's
			// action is performed explicitly below.
			e.Handled = true;
			
			ColumnView view = this.GridControl.FocusedView as ColumnView;
			if (view == null)
				return;
			if (e.Button == this.gridControl.EmbeddedNavigator.Buttons.Remove)
			{
				// Keyboard focus is saved here and restored after the confirmation box and the
				// delete.
				IntPtr focus = UnsafeNativeMethods.GetFocus();
				DataRow dataRow = null;
				// A data row is picked up only when exactly one row is selected; with several
				// selected it stays null.
				if (view.SelectedRowsCount == 1)
					dataRow = view.GetDataRow(view.FocusedRowHandle);
				// A detached row is a new, unsaved row, so it is dropped without asking; any other
				// delete needs confirmation.
				if ((dataRow != null && dataRow.RowState == DataRowState.Detached) ||
						ServiceManager.Messages.AskQuestion(null, DataEditorSR.AskRowsDelete))
				{
					try
					{
						try
						{
							// Detached row: cancel the pending insert and move to the last visible
							// row. Multi-selection or a non-DataRow: delete the selected rows,
							// then cancel any pending edit. Otherwise delete the focused row.
							if (dataRow != null && dataRow.RowState == DataRowState.Detached)
							{
								this.gridControl.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
								view.MoveLastVisible();
							}
							else if (view.SelectedRowsCount > 0 && dataRow == null)
							{
								view.DeleteSelectedRows();
								this.gridControl.EmbeddedNavigator.Buttons.CancelEdit.DoClick();
							}
							else 
							{
								view.DeleteRow(view.FocusedRowHandle);
							}
						}
						catch (DBConcurrencyException)
						{
							ServiceManager.Messages.ShowError(null, DbErrorsRes.DeleteCommandFailed);
						}
						catch (InvalidOperationException ex)
						{
							// An InvalidOperationException mentioning SelectCommand gets the "no
							// key info" message. Any other one is wrapped in MessageException and
							// shown by the outer catch.
							if (ex.Message.IndexOf("SelectCommand", StringComparison.Ordinal) != -1)
								ServiceManager.Messages.ShowError(null, DbErrorsRes.DeleteCommandFailedNoKeyInfo);
							else
								throw new MessageException(ex.Message, ex);
						}
					}
					catch (Exception ex)
					{
						ServiceManager.Messages.ShowError(this, ExceptionUtils.GetJoinedMessage(ex));
					}
				}
				UnsafeNativeMethods.SetFocus(focus);
			}
			else if (e.Button == this.gridControl.EmbeddedNavigator.Buttons.Append)
			{
				// Marks the appending state and passes the real Append click to LastRow as its
				// delayed action instead of clicking it directly.
				this.currentState = State.Appending;
				this.LastRow(new MethodInvoker(() => e.Button.DoClick()), true);
			}
			else
			{
				e.Button.DoClick();
			}

			// UpdateControls runs only once the window handle exists.
			if (this.IsHandleCreated)
				this.UpdateControls();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Location.X serves as both margin and tolerance. With Location (4, 30) and a client
			// height of 400, the grid is resized to 366 only when its height differs from 370 by
			// more than 4.
			if (Math.Abs(this.gridControl.Height - (this.ClientSize.Height - this.gridControl.Location.Y)) > this.gridControl.Location.X)
			{
				this.gridControl.Height = this.ClientSize.Height - this.gridControl.Location.Y - this.gridControl.Location.X;
			}
			// Same idea for width: with Location.X 4 and a client width of 600, the width becomes
			// 592 unless it is already within 4 of 600.
			if (Math.Abs(this.gridControl.Width - this.ClientSize.Width) > this.gridControl.Location.X)
			{
				this.gridControl.Width = this.ClientSize.Width - this.gridControl.Location.X*2;
			}
			PositionMessageControl(this.fetchingProgressIndicator);
			PositionMessageControl(this.serverSideActiveLabel);
		}

		/// <summary>
		/// Puts the control at half the control's height and centres it horizontally, but never
		/// above or left of the grid. With Height 400, Width 600, a 200-wide control and the grid
		/// at (4, 30), it lands at Left 200, Top 200.
		/// </summary>
		private void PositionMessageControl(System.Windows.Forms.Control control)
		{
			int halfHeight = this.Height/2;
			if (halfHeight > this.gridControl.Top)
			{
				control.Top = halfHeight;
			}
			else
			{
				control.Top = this.gridControl.Top;
			}
			int halfWidth = this.Width/2 - control.Width/2;
			if (halfWidth > this.gridControl.Left)
			{
				control.Left = halfWidth;
			}
			else
			{
				control.Left = this.gridControl.Left;
			}
		}

		/// <summary>
		/// Builds the state tags behind the warning hint. With ignoreExceptions, the one-shot flags
		/// are bypassed: ReadOnlyMode is reported for a read-only expression, and PaginalMode
		/// whenever paging is on and the view holds a full page or is past the first page.
		/// </summary>
		private IList<string> GetControlState(bool ignoreExceptions)
		{
			var result = new List<string>();
			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				var expression = (string)this.filterConditionsBarEditItem.EditValue;
				if (expression == DataEditorSR.ReadOnly)
				{
					if (readOnlyState || ignoreExceptions)
						result.Add("ReadOnlyMode");
				}
				else if (IsTableInGroupingContent())
				{
					result.Add("TableInJoin");
				}
				else if (readOnlyState)
				{
					result.Add("ReadOnlyMode");
				}
			}
			// For example, with PageLength 1000 and 1000 rows on the first page, PaginalMode is
			// reported when ignoring the flag.
			if (hasSizeState || (ignoreExceptions && hasSizeProperty && (this.GridControl.MainView.RowCount >= this.PageLength || this.gridControl.CurrentPageOffset > 0)))
				result.Add("PaginalMode");
			return result;
		}

		/// <summary>
		/// Title and message pair for the paginal section, chosen by whether paging is switched on.
		/// </summary>
		private KeyValuePair<string, string> GetHintContent()
		{
			return new KeyValuePair<string, string>(this.hasSizeProperty ? DataEditorSR.DataViewControl_PaginalModeOnTitle : DataEditorSR.DataViewControl_PaginalModeOffTitle, this.hasSizeProperty ? DataEditorSR.DataViewControl_PaginalModeOnMessage : DataEditorSR.DataViewControl_PaginalModeOffMessage);
		}

		private void ShowHint(bool ignoreWindowActive)
		{
			// States are read before readOnlyState and hasSizeState are cleared, so each flag
			// triggers at most one automatic hint.
			IList<string> states = GetControlState(ignoreWindowActive);
			this.readOnlyState = false;
			this.hasSizeState = false;
			if (states.Count == 0)
			{
				// With no flagged states, the warning icon still stays if the unflagged check
				// finds a state, so the user can open the hint manually.
				if (GetControlState(true).Count == 0)
					(this.GridControl.EmbeddedNavigator as DataGridNavigator).WarningImage = null;
				else
					(this.GridControl.EmbeddedNavigator as DataGridNavigator).WarningImage = this.historyLimitIcon;
				return;
			}
			else
				(this.GridControl.EmbeddedNavigator as DataGridNavigator).WarningImage = this.historyLimitIcon;

			bool autoShowHints = ((bool)ServiceManager.Options.GetValue("DataEditor", "AutoShowHints"));

			// Automatic hints require the AutoShowHints option. They also show only when the
			// control is on screen and the main window or its own form is in the foreground.
			if (ignoreWindowActive == false && autoShowHints == false)
				return;
			IntPtr foregroundWindow = Devart.Common.UnsafeNativeMethods.GetForegroundWindow();
			if (!this.IsOnScreen || 
				(foregroundWindow != ServiceManager.MainWindow.Handle
				&& (FindForm() == null || FindForm().Handle != foregroundWindow)))
				return;

			ToolTipTitleItem titleItem = null;
			ToolTipItem paginalModeItem = null;
			if (states.Contains("PaginalMode"))
			{
				KeyValuePair<string, string> hintContent = GetHintContent();
				titleItem = new ToolTipTitleItem {Text = hintContent.Key};
				paginalModeItem = new ToolTipItem {Image = this.GetHintIcon(), Text = hintContent.Value};
			}
			var separatorItem = new ToolTipSeparatorItem();
			ToolTipTitleItem toolTipItem2 = null;
			ToolTipItem toolTipItem3 = null;
			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				if (states.Contains("TableInJoin"))
				{
					KeyValuePair<string, string> hintContent2 = GetNotGroupingContentHintContent();
					toolTipItem2 = new ToolTipTitleItem {Text = hintContent2.Key};
					toolTipItem3 = new ToolTipItem {Text = hintContent2.Value, Image = this.GetHintIcon()};
				}
				else if (states.Contains("ReadOnlyMode"))
				{
					KeyValuePair<string, string> hintContent3 = GetDisableExpressionHintContent();
					toolTipItem2 = new ToolTipTitleItem {Text = hintContent3.Key};
					toolTipItem3 = new ToolTipItem {Text = hintContent3.Value, Image = this.GetHintIcon()};
				}
			}
			// The paginal section comes first, and the separator is added only when both it and
			// the extended section are present.
			var superToolTip = new SuperToolTip();
			if (titleItem != null)
			{
				superToolTip.Items.Add(titleItem);
				superToolTip.Items.Add(paginalModeItem);
				if (toolTipItem2 != null)
					superToolTip.Items.Add(separatorItem);
			}
			if (toolTipItem2 != null)
			{
				superToolTip.Items.Add(toolTipItem2);
				superToolTip.Items.Add(toolTipItem3);
			}
			// The turn-off link is added only while automatic hints are on.
			if (autoShowHints)
			{
				var toolTipLink = new ToolTipItem {AllowHtmlText = DefaultBoolean.True, Text = "<href>" + DataEditorSR.BaloonTurnOffBaloons + "</href>"};
				superToolTip.Items.AddSeparator();
				superToolTip.Items.Add(toolTipLink);
			}
			var showEventArgs = new ToolTipControllerShowEventArgs
			{
				ToolTipType = ToolTipType.SuperTip,
				SuperTip = superToolTip,
				SelectedControl = this.GridControl.EmbeddedNavigator as DataGridNavigator,
				ToolTipLocation = ToolTipLocation.RightCenter,
				ShowBeak = true
			};
			// The hint pops down after 3000 ms unless the pointer stays on it.
			this.notificatorTooltipController.AutoPopDelay = 3000;
			this.notificatorTooltipController.KeepWhileHovered = true;
			this.notificatorTooltipController.ShowHint(showEventArgs, (this.GridControl.EmbeddedNavigator as DataGridNavigator).WarningImageControl);			
		}

		/// <summary>
		/// Reuses the column with the fixed GUID name or inserts one at position 0, so repeated
		/// calls never add a second row-number column. It is read-only, unfocusable, unsortable and
		/// unfilterable, and its cells are painted like the header panel.
		/// </summary>
		private void InitializeRowIndicatorColumn()
		{
			ColumnView mainView = (ColumnView)this.GridControl.MainView;
			this.editorColumn = mainView.Columns.ColumnByName("{17ECA200-FCD7-4e61-8082-C85F16EDCB60}");

			if (this.editorColumn == null)
				this.editorColumn = mainView.Columns.Insert(0);

			this.editorColumn.Name = "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}";
			this.editorColumn.Caption = DataEditorSR.RowNumberColumnCaption;
			this.editorColumn.ToolTip = DataEditorSR.RowNumberColumnTooltip;
			this.editorColumn.VisibleIndex = 0;
			this.editorColumn.Visible = IsRowNumberColumnVisibleByDefault();
			this.editorColumn.OptionsFilter.AllowAutoFilter = false;
			this.editorColumn.OptionsFilter.AllowFilter = false;
			this.editorColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

			this.editorColumn.OptionsColumn.AllowEdit = false;
			this.editorColumn.OptionsColumn.AllowFocus = false;
			this.editorColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
			this.editorColumn.OptionsColumn.AllowMerge = DefaultBoolean.False;
			this.editorColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
			this.editorColumn.OptionsColumn.ShowInCustomizationForm = false;
			this.editorColumn.AppearanceCell.Assign(this.LVDataGridView.ViewInfo.PaintAppearance.HeaderPanel);
			this.editorColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
			this.editorColumn.Width = 40;

			// Rebuilds the hidden list from scratch: when supported, every grid column whose
			// EditTable column has the IsTechnical extended property is hidden and recorded.
			this.hiddenColumnNames.Clear();

			if (this.IsTechnicalColumnHiddenSupported())
			{
				foreach (GridColumn column in mainView.Columns)
				{
					if (!String.IsNullOrEmpty(column.FieldName) && this.EditTable.Columns.Contains(column.FieldName))
					{
						if(this.EditTable.Columns[column.FieldName].ExtendedProperties.ContainsKey("IsTechnical")) 
						{
							column.Visible = false;
							this.hiddenColumnNames.Add(column.FieldName);
						}
					}
				}
			}
		}

		protected override void InitializeToolbar()
		{
			base.InitializeToolbar();

			this.BindButton(this.refreshCommand, "RefreshData", "DataEditor", true, true);
			this.BindButton(this.refreshCancelCommand, "StopRefreshData", "DataEditor", true, true);
			this.BindButton(this.paginalModeCommand, "PaginalMode", "DataEditor", true, true);
			this.BindButton(this.firstPageCommand, "FirstPage", "DataEditor", true, true);
			this.BindButton(this.prevPageCommand, "PrevPage", "DataEditor", true, true);
			this.BindButton(this.nextPageCommand, "NextPage", "DataEditor", true, true);
			this.BindButton(this.lastPageCommand, "LastPage", "DataEditor", true, true);
			this.BindButton(this.gridViewModeBarButtonItem, "GridViewMode", "DataEditor", true, true);
			this.BindButton(this.miCardViewMode, "CardViewMode", "DataEditor", true, true);
			this.BindButton(this.miIncrementalSearch, "AutoSearchMode", "DataEditor", true, true);
			// Without the DataExport feature the export button is never shown instead of being
			// bound.
			if (ServiceManager.Features.IsAvailable("DataExport"))
				this.BindButton(this.exportToolBarButtonItem, "ExportData", "DataEditor", true, true);
			else
				this.exportToolBarButtonItem.Visibility = BarItemVisibility.Never;

			this.showFilterRowCommand.Hint = DataEditorSR.ShowGroupPanelCmdTooltip;
			this.showFilterRowCommand.Caption = DataEditorSR.ShowGroupPanelCmdText;
			this.showFilterRowCommand.ImageIndex = ServiceManager.Images.GetImageIndex(2218);
		}

		/// <summary>
		/// Creates an empty, tab-stop UserControl behind the other controls as the host that
		/// LockNavigatorControls enables.
		/// </summary>
		private void InitNavigatorPanel()
		{
			this.editorHost = new UserControl();
			this.Controls.Add(this.editorHost);
			this.editorHost.TabStop = true;
			this.editorHost.Location = new Point(50, 50);
			this.editorHost.SendToBack();
		}

		/// <summary>
		/// Lock and Unlock are mirror images: exactly one of the grid and editorHost is enabled
		/// after either call.
		/// </summary>
		private void LockNavigatorControls()
		{
			this.gridControl.Enabled = false;
			this.editorHost.Enabled = true;
		}
		
		private void UnlockNavigatorControls()
		{
			this.editorHost.Enabled = false;
			this.gridControl.Enabled = true;
		}
	}
}
