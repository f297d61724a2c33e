/*
 * Shows the debugger's call stack as a DevExpress grid, one row per stack frame, and keeps it in
 * step with the call-stack and breakpoint managers taken from the service manager. The constructor
 * builds the DataTable, binds the grid to it, sets up the indicator images and the context menu,
 * fills the rows and only then subscribes to manager events; Dispose removes those subscriptions.
 * A call-stack change rebuilds every row. A current-frame change recomputes the indicators of the
 * rows below the top, and a breakpoint change recomputes only the top row. Double-click, Enter or
 * the menu open the focused frame's document and make it the current frame, and Copy puts the
 * row's name and line on the clipboard.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.SytaTor;
using Devart.SytaTor.Debugger;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Debugger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CallStackUI
{
	internal abstract class CallStackControl : ToolWindowControl, IClipboardUser
	{
		/// <summary>
		/// Flags stored in the Indicator cell. UpdateIndicator yields only None, CallerFrame,
		/// CurrentStatement, or CurrentStatement joined with exactly one breakpoint flag, and those
		/// five non-empty combinations are the ones the image combo box maps to images.
		/// </summary>
		[Flags]
		private enum RowIndicator
		{
			None = 0x0,
			CurrentStatement = 0x1,
			CallerFrame = 0x2,
			Breakpoint = 0x4,
			DisabledBreakpoint = 0x8,
			ErrorBreakpoint = 0x10
		}

		private IContainer components;

		private GridControl gridControl;

		private DataTable dataTable;

		private GridView gridView;

		/// <summary>
		/// The columns are created in InitializeComponent but get their names ("Indicator", "Name",
		/// "Line", "Frame") only in InitializeColumnNames, and the grid setup and all row access
		/// look them up by those names.
		/// </summary>
		private DataColumn indicatorColumn;

		private DataColumn nameColumn;

		private DataColumn lineColumn;

		private DataColumn frameColumn;

		private PopupMenu contextMenu;

		private BarButtonItem miGotoSource;

		private BarButtonItem miCopy;

		/// <summary>
		/// Fetched in the constructor and set to null in Dispose once the event handlers are
		/// detached.
		/// </summary>
		private ICallStackManager callStackManager;

		private IBreakpointManager breakpointManager;

		/// <summary>
		/// True only when the grid is the active child control and its focused view has at least
		/// one row; contextMenu_Popup uses it to enable the Copy item.
		/// </summary>
		public bool CanCopy
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ColumnView columnView = null;
				if (base.ActiveControl == this.gridControl)
				{
					columnView = (ColumnView)this.gridControl.FocusedView;
				}
				return columnView != null && columnView.RowCount > 0;
			}
		}

		/// <summary>
		/// Cut and Paste are never offered, which is why the matching IClipboardUser methods below
		/// are empty.
		/// </summary>
		public bool CanCut
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		public bool CanPaste
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CallStackControl()
		{
			// Both services must be set before RefreshCallStack and SubscribeEvents run at the end
			// of the constructor, because both dereference them.
			this.callStackManager = ServiceManager.GetService<ICallStackManager>();
			this.breakpointManager = ServiceManager.GetService<IBreakpointManager>();
			this.InitializeComponent();
			this.LocalizeComponent();
			// Must follow InitializeComponent, which creates the DataColumn objects this adds to
			// the table.
			this.InitializeDataTable();
			base.HelpKeyword = CommonHelpKeywords.CallStackToolWindow;
			// Names must be in place before SetupGridColumns, which populates grid columns from
			// the table and then finds them by name.
			this.InitializeColumnNames();
			this.SetupGridColumns();
			ImageCollection imageCollection;
			BarManager barManager;
			// The indicator editor is attached only when the shared image list is a DevExpress
			// ImageCollection; otherwise the Indicator column shows its raw value.
			if ((imageCollection = (ServiceManager.Images.ImageList as ImageCollection)) != null)
			{
				RepositoryItemImageComboBox repositoryItemImageComboBox = new RepositoryItemImageComboBox();
				repositoryItemImageComboBox.GlyphAlignment = HorzAlignment.Center;
				repositoryItemImageComboBox.SmallImages = imageCollection;
				// Each item maps one RowIndicator combination to an image index. The three
				// breakpoint variants also pass 710, the same number used alone for the plain
				// current-statement item.
				repositoryItemImageComboBox.Items.Add(new ImageComboBoxItem(CallStackControl.RowIndicator.CallerFrame, ServiceManager.Images.GetImageIndex(711, SkinColors.Gray)));
				repositoryItemImageComboBox.Items.Add(new ImageComboBoxItem(CallStackControl.RowIndicator.CurrentStatement, ServiceManager.Images.GetImageIndex(710, SkinColors.Gray)));
				repositoryItemImageComboBox.Items.Add(new ImageComboBoxItem(CallStackControl.RowIndicator.CurrentStatement | CallStackControl.RowIndicator.Breakpoint, ServiceManager.Images.GetImageIndex(712, 710, SkinColors.Gray)));
				repositoryItemImageComboBox.Items.Add(new ImageComboBoxItem(CallStackControl.RowIndicator.CurrentStatement | CallStackControl.RowIndicator.ErrorBreakpoint, ServiceManager.Images.GetImageIndex(715, 710, SkinColors.Gray)));
				repositoryItemImageComboBox.Items.Add(new ImageComboBoxItem(CallStackControl.RowIndicator.CurrentStatement | CallStackControl.RowIndicator.DisabledBreakpoint, ServiceManager.Images.GetImageIndex(713, 710, SkinColors.Gray)));
				this.gridControl.RepositoryItems.Add(repositoryItemImageComboBox);
				this.gridView.Columns["Indicator"].ColumnEdit = repositoryItemImageComboBox;
			}
			BarManager barManager2;
			IBarManagerProvider barManagerProvider;
			// Reuses the main window's bar manager when it offers one; otherwise creates one owned
			// by components, so it is disposed along with this control.
			if ((barManagerProvider = (ServiceManager.MainWindow as IBarManagerProvider)) == null)
			{
				barManager2 = new BarManager(this.components);
				barManager2.Form = this;
				barManager2.Images = ServiceManager.Images.ImageList;
			}
			else
			{
				barManager2 = (BarManager)barManagerProvider.BarManager;
			}
			barManager = barManager2;
			this.contextMenu.Manager = barManager;
			this.miCopy.Manager = barManager;
			this.miCopy.ImageIndex = ServiceManager.Images.GetImageIndex(6);
			this.miGotoSource.Manager = barManager;
			this.miGotoSource.ImageIndex = ServiceManager.Images.GetImageIndex(808);
			this.miCopy.ItemShortcut = new BarShortcut(Keys.Control | Keys.C);
			// The shortcut handler is hooked on the bar manager in use; barManager_ShortcutItemClick
			// filters the Copy item only, so other windows keep their shortcuts.
			barManager.ShortcutItemClick += new ShortcutItemClickEventHandler(this.barManager_ShortcutItemClick);
			this.contextMenu.AddItem(this.miGotoSource);
			this.contextMenu.AddItem(this.miCopy);
			// Rows are filled before subscribing, so the grid starts with the current stack and
			// later updates arrive through the handlers.
			this.RefreshCallStack();
			this.SubscribeEvents(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeDataTable()
		{
			this.dataTable = new DataTable();
			this.dataTable.BeginInit();
			this.dataTable.Columns.AddRange(new DataColumn[]
			{
				this.indicatorColumn,
				this.nameColumn,
				this.lineColumn,
				this.frameColumn
			});
			this.dataTable.TableName = "Errors";
			this.indicatorColumn.Caption = string.Empty;
			// Typed as object because the cell first holds a 1x1 Bitmap placeholder and later a
			// RowIndicator value.
			this.indicatorColumn.DataType = typeof(object);
			this.nameColumn.Caption = GlossaryRes.Name;
			this.lineColumn.Caption = DebuggerSR.CallStackControlLineColumn;
			// Holds the IStackFrame itself; the grid hides this column, but GetSelectedFrame and
			// UpdateIndicator read the frame back from it.
			this.frameColumn.DataType = typeof(object);
			this.dataTable.EndInit();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches from whichever bar manager the Copy item uses, which may be the shared
				// main-window manager that outlives this control.
				if (this.miCopy != null && this.miCopy.Manager != null)
					this.miCopy.Manager.ShortcutItemClick -= new ShortcutItemClickEventHandler(this.barManager_ShortcutItemClick);
				// The fields are nulled after unsubscribing, so a second Dispose call skips this
				// block instead of detaching twice.
				if (this.callStackManager != null && this.breakpointManager != null)
				{
					this.SubscribeEvents(false);
					this.callStackManager = null;
					this.breakpointManager = null;
				}
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SubscribeEvents(bool subscribe)
		{
			if (subscribe)
			{
				// All five breakpoint events go to one handler because any of them can change only
				// the top row's indicator.
				this.callStackManager.CallStackChanged += new EventHandler(this.OnCallStackChanged);
				this.callStackManager.CurrentFrameChanged += new EventHandler<FrameChangedEventArgs>(this.OnCurrentFrameChanged);
				this.breakpointManager.BreakpointAdded += new EventHandler<EventArgs<IBreakpoint>>(this.OnBreakpointChanged);
				this.breakpointManager.BreakpointRemoved += new EventHandler<EventArgs<IBreakpoint>>(this.OnBreakpointChanged);
				this.breakpointManager.EnabledChanged += new EventHandler<ObjectChangedEventArgs<IBreakpoint, bool>>(this.OnBreakpointChanged);
				this.breakpointManager.LocationChanged += new EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointLocation>>(this.OnBreakpointChanged);
				this.breakpointManager.StatusChanged += new EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointStatus>>(this.OnBreakpointChanged);
				return;
			}
			this.callStackManager.CallStackChanged -= new EventHandler(this.OnCallStackChanged);
			this.callStackManager.CurrentFrameChanged -= new EventHandler<FrameChangedEventArgs>(this.OnCurrentFrameChanged);
			this.breakpointManager.BreakpointAdded -= new EventHandler<EventArgs<IBreakpoint>>(this.OnBreakpointChanged);
			this.breakpointManager.BreakpointRemoved -= new EventHandler<EventArgs<IBreakpoint>>(this.OnBreakpointChanged);
			this.breakpointManager.EnabledChanged -= new EventHandler<ObjectChangedEventArgs<IBreakpoint, bool>>(this.OnBreakpointChanged);
			this.breakpointManager.LocationChanged -= new EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointLocation>>(this.OnBreakpointChanged);
			this.breakpointManager.StatusChanged -= new EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointStatus>>(this.OnBreakpointChanged);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Copy()
		{
			// Any failure, such as no focused row leaving a null cell value, is traced and
			// swallowed. On success the clipboard gets the name and line separated by a tab, e.g.
			// "MyProc\t12".
			try
			{
				ColumnView columnView = (ColumnView)this.gridControl.FocusedView;
				string name = columnView.GetRowCellValue(columnView.FocusedRowHandle, columnView.Columns["Name"]).ToString();
				string text = columnView.GetRowCellValue(columnView.FocusedRowHandle, columnView.Columns["Line"]).ToString();
				Clipboard.SetDataObject(name + "\t" + text, true);
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Cut()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Paste()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IStackFrame GetSelectedFrame()
		{
			// SelectedRowsCount only gates the call; the frame returned is the focused row's, or
			// null when nothing is selected.
			if (this.gridView.SelectedRowsCount > 0)
			{
				return (IStackFrame)this.gridView.GetDataRow(this.gridView.FocusedRowHandle)["Frame"];
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshCallStack()
		{
			// The table is rebuilt from scratch on every call, so rows never carry state from an
			// earlier stack.
			this.dataTable.Clear();
			// One placeholder bitmap is shared by every row's Indicator cell until UpdateIndicator
			// replaces it.
			Bitmap value = new Bitmap(1, 1);
			IList<IStackFrame> callStack = this.callStackManager.CallStack;
			if (callStack != null)
			{
				foreach (IStackFrame current in callStack)
				{
					DataRow dataRow = this.dataTable.NewRow();
					dataRow.ItemArray = new object[]
					{
						value,
						current.Name,
						current.DocumentContext.StatementRange.Top + 1,
						current
					};
					// Only the top frame, matched by reference, gets its indicator here.
					// UpdateIndicator can read the Frame cell because ItemArray filled it above,
					// and it adds any breakpoint flag.
					if (current == callStack[0])
					{
						dataRow["Indicator"] = CallStackControl.RowIndicator.CurrentStatement;
						this.UpdateIndicator(dataRow);
					}
					this.dataTable.Rows.Add(dataRow);
				}
			}
			// Marks the rebuilt rows as unchanged.
			this.dataTable.AcceptChanges();
			this.gridView.FocusedRowHandle = 0;
			// Hides the focused-row highlight when the stack is empty; gridControl_MouseDown turns
			// it back on when a row is clicked.
			this.gridView.OptionsSelection.EnableAppearanceFocusedRow = (this.dataTable.Rows.Count > 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeColumnNames()
		{
			this.indicatorColumn.ColumnName = "Indicator";
			this.nameColumn.ColumnName = "Name";
			this.lineColumn.ColumnName = "Line";
			this.frameColumn.ColumnName = "Frame";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetupGridColumns()
		{
			this.gridControl.DataSource = this.dataTable;
			this.gridView.PopulateColumns(this.dataTable);
			// Frame stays in the table but is removed from the grid, so it is never displayed.
			this.gridView.Columns.Remove(this.gridView.Columns["Frame"]);
			// Widths are scaled for the screen DPI; the Indicator column is also fixed so its icon
			// cell cannot be resized.
			this.gridView.Columns["Indicator"].Width = WinUtils.Scale(24);
			this.gridView.Columns["Indicator"].OptionsColumn.FixedWidth = true;
			this.gridView.Columns["Indicator"].OptionsColumn.AllowSize = false;
			this.gridView.Columns["Name"].Caption = this.nameColumn.Caption;
			this.gridView.Columns["Name"].Width = WinUtils.Scale(350);
			this.gridView.Columns["Line"].Caption = this.lineColumn.Caption;
			this.gridView.Columns["Line"].Width = WinUtils.Scale(50);
			// Turns off filtering, cell focus, moving and sorting on every column, so rows always
			// stay in stack order.
			for (int i = 0; i < this.gridView.Columns.Count; i++)
			{
				this.gridView.Columns[i].OptionsFilter.AllowFilter = false;
				this.gridView.Columns[i].OptionsColumn.AllowFocus = false;
				this.gridView.Columns[i].OptionsColumn.AllowMove = false;
				this.gridView.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.False;
			}
			this.gridView.Columns["Indicator"].OptionsColumn.ShowCaption = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GoToSource()
		{
			IStackFrame stackFrame = this.GetSelectedFrame();
			if (stackFrame == null)
			{
				return;
			}
			// CurrentFrame is changed only when the editor opens and has a window to activate;
			// otherwise the selection has no effect on the debugger.
			IDocument document = DebugUtils.OpenEditor(stackFrame.DocumentContext.Document, stackFrame.DocumentContext.EditorFactoryId);
			if (document != null && document.Window != null)
			{
				document.Window.Activate();
				this.callStackManager.CurrentFrame = stackFrame;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.components = new Container();
			this.gridControl = new GridControl();
			this.gridView = new GridView();
			this.indicatorColumn = new DataColumn();
			this.nameColumn = new DataColumn();
			this.lineColumn = new DataColumn();
			this.frameColumn = new DataColumn();
			this.contextMenu = new PopupMenu(this.components);
			this.miGotoSource = new BarButtonItem();
			this.miCopy = new BarButtonItem();
			((ISupportInitialize)this.gridControl).BeginInit();
			((ISupportInitialize)this.gridView).BeginInit();
			((ISupportInitialize)this.contextMenu).BeginInit();
			base.SuspendLayout();
			this.gridControl.Dock = DockStyle.Fill;
			this.gridControl.Location = new Point(0, 0);
			this.gridControl.MainView = this.gridView;
			this.gridControl.Name = "gridControl";
			this.gridControl.Size = new Size(557, 257);
			this.gridControl.TabIndex = 0;
			this.gridControl.ViewCollection.AddRange(new BaseView[]
			{
				this.gridView
			});
			this.gridControl.DoubleClick += new EventHandler(this.gridControl_DoubleClick);
			this.gridControl.KeyDown += new KeyEventHandler(this.gridControl_KeyDown);
			this.gridControl.MouseDown += new MouseEventHandler(this.gridControl_MouseDown);
			this.gridControl.MouseUp += new MouseEventHandler(this.gridControl_MouseUp);
			this.gridView.FocusRectStyle = DrawFocusRectStyle.None;
			this.gridView.GridControl = this.gridControl;
			this.gridView.Name = "gridView";
			this.gridView.OptionsBehavior.Editable = false;
			this.gridView.OptionsCustomization.AllowFilter = false;
			this.gridView.OptionsCustomization.AllowGroup = false;
			this.gridView.OptionsMenu.EnableColumnMenu = false;
			this.gridView.OptionsMenu.EnableFooterMenu = false;
			this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridView.OptionsView.RowAutoHeight = true;
			this.gridView.OptionsView.ShowGroupPanel = false;
			this.gridView.OptionsView.ShowIndicator = false;
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Popup += new EventHandler(this.contextMenu_Popup);
			this.miGotoSource.Caption = "&Go To Source Code";
			this.miGotoSource.Id = -1;
			this.miGotoSource.Name = "miGotoSource";
			this.miGotoSource.ItemClick += new ItemClickEventHandler(this.miGotoSource_ItemClick);
			this.miCopy.Caption = "&Copy";
			this.miCopy.Id = -1;
			this.miCopy.Name = "miCopy";
			this.miCopy.ItemClick += new ItemClickEventHandler(this.miCopy_ItemClick);
			base.Controls.Add(this.gridControl);
			base.Name = "CallStackControl";
			base.Size = new Size(557, 257);
			((ISupportInitialize)this.gridControl).EndInit();
			((ISupportInitialize)this.gridView).EndInit();
			((ISupportInitialize)this.contextMenu).EndInit();
			base.ResumeLayout(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LocalizeComponent()
		{
			// Replaces the literal captions set in InitializeComponent with resource strings.
			this.miGotoSource.Caption = DebuggerRes.CallStackControlBase_miGotoSource_Caption;
			this.miCopy.Caption = DebuggerRes.CallStackControlBase_miCopy_Caption;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateIndicator(DataRow row)
		{
			// The indicator is recomputed from scratch each time, so stale flags from an earlier
			// state never remain.
			IStackFrame stackFrame = (IStackFrame)row["Frame"];
			IList<IStackFrame> callStack = this.callStackManager.CallStack;
			IStackFrame currentFrame = this.callStackManager.CurrentFrame;
			CallStackControl.RowIndicator indicator = CallStackControl.RowIndicator.None;
			// The top frame always gets CurrentStatement. Only the first breakpoint at its
			// statement location is checked, with disabled taking precedence over error: an
			// enabled breakpoint with Error status gives CurrentStatement | ErrorBreakpoint.
			if (stackFrame == callStack[0])
			{
				indicator |= CallStackControl.RowIndicator.CurrentStatement;
				IList<IBreakpoint> breakpoints = this.breakpointManager.GetBreakpoints(stackFrame.DocumentContext.Document, stackFrame.DocumentContext.StatementRange.Location);
				if (breakpoints != null && breakpoints.Count > 0)
				{
					IBreakpoint breakpoint = breakpoints[0];
					if (!breakpoint.Enabled)
					{
						indicator |= CallStackControl.RowIndicator.DisabledBreakpoint;
					}
					else
					{
						if (breakpoint.Status == BreakpointStatus.Error)
						{
							indicator |= CallStackControl.RowIndicator.ErrorBreakpoint;
						}
						else
						{
							indicator |= CallStackControl.RowIndicator.Breakpoint;
						}
					}
				}
			}
			else
			{
				// Any row below the top is marked only when it is the manager's current frame; all
				// others revert to None.
				if (stackFrame == currentFrame)
				{
					indicator |= CallStackControl.RowIndicator.CallerFrame;
				}
			}
			row["Indicator"] = indicator;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridControl_DoubleClick(object sender, EventArgs e)
		{
			// Acts only when the double-click lands on a row cell, not on a header or empty space.
			if (this.gridView.SelectedRowsCount > 0 && this.gridView.CalcHitInfo(this.gridControl.PointToClient(Cursor.Position)).InRowCell)
			{
				this.GoToSource();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (this.gridView.SelectedRowsCount > 0 && e.KeyCode == Keys.Return)
			{
				this.GoToSource();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridControl_MouseDown(object sender, MouseEventArgs e)
		{
			// int.MinValue is the grid's invalid row handle, so a click on a real row restores the
			// focused-row highlight.
			if (this.gridView.CalcHitInfo(this.gridControl.PointToClient(Cursor.Position)).RowHandle != int.MinValue)
			{
				this.gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gridControl_MouseUp(object sender, MouseEventArgs e)
		{
			GridHitInfo gridHitInfo = this.gridView.CalcHitInfo(this.gridControl.PointToClient(Cursor.Position));
			// The menu opens on a right-click over a row, or where the hit test reports the value
			// 15.
			if (e.Button == MouseButtons.Right && (gridHitInfo.InRow || gridHitInfo.HitTest == (GridHitTest)15))
			{
				this.contextMenu.ShowPopup(Cursor.Position);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void miCopy_ItemClick(object sender, ItemClickEventArgs e)
		{
			this.Copy();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void miGotoSource_ItemClick(object sender, ItemClickEventArgs e)
		{
			this.GoToSource();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void contextMenu_Popup(object sender, EventArgs e)
		{
			this.miCopy.Enabled = this.CanCopy;
			// Go To Source needs a selected row, since GoToSource reads the frame from the focused
			// row.
			this.miGotoSource.Enabled = (this.gridView.SelectedRowsCount > 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCallStackChanged(object sender, EventArgs e)
		{
			this.RefreshCallStack();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCurrentFrameChanged(object sender, FrameChangedEventArgs e)
		{
			// Starts at 1 because the top row's indicator does not depend on the current frame.
			// For example, moving the current frame from row 2 to row 3 clears CallerFrame on row
			// 2 and sets it on row 3.
			for (int i = 1; i < this.dataTable.Rows.Count; i++)
			{
				this.UpdateIndicator(this.dataTable.Rows[i]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBreakpointChanged(object sender, EventArgs e)
		{
			// Breakpoints affect only the top row, and the count check skips an empty stack.
			if (this.dataTable.Rows.Count > 0)
			{
				this.UpdateIndicator(this.dataTable.Rows[0]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void barManager_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e)
		{
			// The Copy shortcut is cancelled unless the grid has focus and no in-place editor is
			// open, so Ctrl+C keeps its normal meaning elsewhere.
			if (e.Item == this.miCopy)
				e.Cancel = (!this.gridControl.IsFocused || this.gridView.ActiveEditor != null);
		}
	}
}
