/*
 * Shows the debugger's call stack in a read-only grid tool window, one row per frame with an icon,
 * the frame name and a one-based line number. The base control copies the stack from
 * ICallStackManager into a DataTable when it is built and on every CallStackChanged. It re-marks
 * the frame rows on CurrentFrameChanged, and re-marks only the top row when IBreakpointManager
 * reports a breakpoint change. Double-click, Enter or the context menu jump to a frame's source
 * through GoToSource, which may move the manager's current frame and so comes back through
 * CurrentFrameChanged. The two empty subclasses differ only in their ToolWindow registration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Debugger;
using Devart.SytaTor;
using Devart.SytaTor.Debugger;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Debugger
{
	[ToolWindow(Id = "0504FF91-9D61-11D0-A794-00A0C9110051", ImageId = 905, Name = "CallStackCaption",
		Resource = typeof(SytaTor.DebuggerSR), Feature = "Debugger")]
	internal class CallStackControl : CallStackControlBase
	{
	}

	[ToolWindow(Id = "D06D7F8A-6ED9-495B-9827-A9EE37C562E7", ImageId = 905, Name = "CallStackCaption",
		Resource = typeof(SytaTor.DebuggerSR), Feature = "Debugger")]
	internal class CallStackControlMdi : CallStackControlBase
	{
	}

	/// <summary>
	/// Shared by both tool windows; the column objects are created in InitializeComponent, but
	/// tableMain itself is created afterwards in InitializeTable, which adds those columns to it.
	/// </summary>
	internal abstract class CallStackControlBase : ToolWindowControl, IClipboardUser
	{
		#region Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraGrid.GridControl gridControl;
		private System.Data.DataTable tableMain;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView;
		/// <summary>
		/// Indicator holds an Indicator value or a placeholder bitmap, Name and Line are displayed,
		/// and Frame keeps the row's IStackFrame object while being removed from the grid view.
		/// </summary>
		private System.Data.DataColumn columnIndicator;
		private System.Data.DataColumn columnName;
		private System.Data.DataColumn columnLine;
		private System.Data.DataColumn columnFrame;
		private DevExpress.XtraBars.PopupMenu contextMenu;
		private DevExpress.XtraBars.BarButtonItem miGotoSource;
		private DevExpress.XtraBars.BarButtonItem miCopy;
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridControl = new DevExpress.XtraGrid.GridControl();
			this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.columnIndicator = new System.Data.DataColumn();
			this.columnName = new System.Data.DataColumn();
			this.columnLine = new System.Data.DataColumn();
			this.columnFrame = new System.Data.DataColumn();
			this.contextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
			this.miGotoSource = new DevExpress.XtraBars.BarButtonItem();
			this.miCopy = new DevExpress.XtraBars.BarButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
			this.SuspendLayout();
			// 
			// gridControl
			// 
			this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl.Location = new System.Drawing.Point(0, 0);
			this.gridControl.MainView = this.gridView;
			this.gridControl.Name = "gridControl";
			this.gridControl.Size = new System.Drawing.Size(557, 257);
			this.gridControl.TabIndex = 0;
			this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
			this.gridControl.DoubleClick += new System.EventHandler(this.gridControl_DoubleClick);
			this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyDown);
			this.gridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseDown);
			this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseUp);
			// 
			// gridView
			// 
			this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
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
			// 
			// contextMenu
			// 
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
			// 
			// miGotoSource
			// 
			this.miGotoSource.Caption = "&Go To Source Code";
			this.miGotoSource.Id = -1;
			this.miGotoSource.Name = "miGotoSource";
			this.miGotoSource.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miGotoSource_ItemClick);
			// 
			// miCopy
			// 
			this.miCopy.Caption = "&Copy";
			this.miCopy.Id = -1;
			this.miCopy.Name = "miCopy";
			this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCopy_ItemClick);
			// 
			// CallStackControl
			// 
			this.Controls.Add(this.gridControl);
			this.Name = "CallStackControl";
			this.Size = new System.Drawing.Size(557, 257);
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Resolved in the constructor, used for event subscription and row marking, and set to
		/// null in Dispose.
		/// </summary>
		private ICallStackManager _callStackManager;
		private IBreakpointManager _breakpointManager;

		#region Constructors...

		public CallStackControlBase()
		{
			// Resolved first because DataRefresh and the subscription at the end of the
			// constructor dereference both services.
			_callStackManager = ServiceManager.GetService<ICallStackManager>();
			_breakpointManager = ServiceManager.GetService<IBreakpointManager>();
			InitializeComponent();
			InitializeLocalization();
			// Must follow InitializeComponent, which creates the DataColumn objects this adds to
			// the table.
			InitializeTable();

			HelpKeyword = CommonHelpKeywords.CallStackToolWindow;

			// Column names are assigned only after the columns have joined tableMain;
			// InitializeGrid and DataRefresh look columns up by these names, so this call must
			// come before them.
			InitializeColumns();
			InitializeGrid();

			ImageCollection iml = ServiceManager.Images.ImageList as ImageCollection;

			if (iml != null)
			{
				// Each item maps one Indicator value to a glyph, so a cell holding
				// Indicator.Current (1) shows that item's image.
				var repository = new RepositoryItemImageComboBox { GlyphAlignment = HorzAlignment.Center, SmallImages = iml };
				repository.Items.Add(new ImageComboBoxItem(Indicator.Target, ServiceManager.Images.GetImageIndex(711, SkinColors.Dark)));
				repository.Items.Add(new ImageComboBoxItem(Indicator.Current, ServiceManager.Images.GetImageIndex(710, SkinColors.Dark)));
				repository.Items.Add(new ImageComboBoxItem(Indicator.CurrentWithBreakpoint, ServiceManager.Images.GetImageIndex(712, 710, SkinColors.Dark)));
				repository.Items.Add(new ImageComboBoxItem(Indicator.CurrentWithInvalidBreakpoint, ServiceManager.Images.GetImageIndex(715, 710, SkinColors.Dark)));
				repository.Items.Add(new ImageComboBoxItem(Indicator.CurrentWithOffBreakpoint, ServiceManager.Images.GetImageIndex(713, 710, SkinColors.Dark)));
				((EditorContainer)gridControl).RepositoryItems.Add(repository);
				// The "Indicator" grid column gets the image editor only when an image collection
				// is available.
				gridView.Columns["Indicator"].ColumnEdit = repository;
			}
			var window = ServiceManager.MainWindow as IBarManagerProvider;

			// When the main window offers no shared BarManager, a private one is created inside
			// components, so components.Dispose releases it.
			var barManager = window == null ? new BarManager(components) { Form = this, Images = ServiceManager.Images.ImageList } : (BarManager)window.BarManager;
			contextMenu.Manager = barManager;
			miGotoSource.Manager = barManager;
			miGotoSource.ImageIndex = ServiceManager.Images.GetImageIndex(808);
			miCopy.Manager = barManager;
			miCopy.ImageIndex = ServiceManager.Images.GetImageIndex(6);

			miCopy.ItemShortcut = new BarShortcut(Keys.C | Keys.Control);

			// The shortcut filter is hooked on the bar manager in use, so Ctrl+C is handled
			// here only while this grid has focus.
			if (barManager != null)
			{
				barManager.ShortcutItemClick += _OnShortcutItemClick;
			}

			contextMenu.AddItem(miGotoSource);
			contextMenu.AddItem(miCopy);

			// Fills the grid from the stack that exists now, then subscribes so that later stack,
			// frame and breakpoint changes redraw it.
			DataRefresh();
			_SubscribeUnsubscribeCallStackEvents(true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (miCopy != null && miCopy.Manager != null)
				{
					// Removed through miCopy.Manager, the same BarManager the handler was added to
					// in the constructor.
					miCopy.Manager.ShortcutItemClick -= _OnShortcutItemClick;
				}
				// Unsubscribing before nulling the fields stops the managers' event lists from
				// holding on to this control and calling into it after disposal; the nulls make a
				// repeated Dispose skip this block.
				if (_callStackManager != null && _breakpointManager != null)
				{
					_SubscribeUnsubscribeCallStackEvents(false);
					_callStackManager = null;
					_breakpointManager = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Private routines...

		/// <summary>
		/// Keeps attach and detach in one place so the same seven handlers are added and removed;
		/// both managers must be non-null.
		/// </summary>
		private void _SubscribeUnsubscribeCallStackEvents(bool subscribe)
		{
			if (subscribe)
			{
				_callStackManager.CallStackChanged += callStack_Changed;
				_callStackManager.CurrentFrameChanged += callStack_FrameChanged;
				_breakpointManager.BreakpointAdded += _OnBpManagerChange;
				_breakpointManager.BreakpointRemoved += _OnBpManagerChange;
				_breakpointManager.EnabledChanged += _OnBpManagerChange;
				_breakpointManager.LocationChanged += _OnBpManagerChange;
				_breakpointManager.StatusChanged += _OnBpManagerChange;
			}
			else
			{
				_callStackManager.CallStackChanged -= callStack_Changed;
				_callStackManager.CurrentFrameChanged -= callStack_FrameChanged;
				_breakpointManager.BreakpointAdded -= _OnBpManagerChange;
				_breakpointManager.BreakpointRemoved -= _OnBpManagerChange;
				_breakpointManager.EnabledChanged -= _OnBpManagerChange;
				_breakpointManager.LocationChanged -= _OnBpManagerChange;
				_breakpointManager.StatusChanged -= _OnBpManagerChange;
			}
		}

		private void InitializeTable()
		{
			tableMain = new DataTable();
			tableMain.BeginInit();
			tableMain.Columns.AddRange(new DataColumn[] { columnIndicator, columnName, columnLine, columnFrame });
			tableMain.TableName = "Errors";
			columnIndicator.Caption = string.Empty;
			// Typed object so the column can hold either the placeholder bitmap or an Indicator
			// value; Frame below is typed object to hold the IStackFrame.
			columnIndicator.DataType = typeof(object);
			columnName.Caption = GlossaryRes.Name;
			columnLine.Caption = DebuggerSR.CallStackControlLineColumn;
			columnFrame.DataType = typeof(object);
			tableMain.EndInit();
		}

		#endregion
		#region Public routines...

		#region IClipboardUser

		/// <summary>
		/// Copy is offered only while the grid is the active child control and its focused view has
		/// at least one row.
		/// </summary>
		public bool CanCopy
		{
			get
			{
				ColumnView view = null;

				if (ActiveControl == gridControl)
				{
					view = (ColumnView)gridControl.FocusedView;
				}

				return view != null && view.RowCount > 0;
			}
		}

		public bool CanCut
		{
			get
			{
				return false;
			}
		}

		public bool CanPaste
		{
			get
			{
				return false;
			}
		}

		public void Copy()
		{
			try
			{
				ColumnView view = (ColumnView)gridControl.FocusedView;
				string name = view.GetRowCellValue(view.FocusedRowHandle, view.Columns["Name"]).ToString();
				string line = view.GetRowCellValue(view.FocusedRowHandle, view.Columns["Line"]).ToString();

				Clipboard.SetDataObject(name + "\t" + line, true);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		public void Cut()
		{
		}

		public void Paste()
		{
		}

		#endregion

		/// <summary>
		/// Reads the IStackFrame from the hidden Frame column of the focused row; returns null when
		/// the view has no selected row.
		/// </summary>
		public IStackFrame SelectedFrame
		{
			get
			{
				if (gridView.SelectedRowsCount > 0)
					return (IStackFrame)gridView.GetDataRow(gridView.FocusedRowHandle)["Frame"];

				return null;
			}
		}

		#endregion

		#region Gui event handlers...

		/// <summary>
		/// Rebuilds every row from scratch, so any earlier Target marking is lost; only the top
		/// frame is then evaluated by UpdateCurrentRow.
		/// </summary>
		private void DataRefresh()
		{
			tableMain.Clear();
			// One 1x1 bitmap is shared as the initial Indicator value of every row; rows below the
			// top keep it until callStack_FrameChanged rewrites them.
			Bitmap bit = new Bitmap(1, 1);

			IList<IStackFrame> stack = _callStackManager.CallStack;

			if (stack != null)
				foreach (IStackFrame frame in stack)
				{
					DataRow row = tableMain.NewRow();
					// Values follow the table's column order Indicator, Name, Line, Frame; Line
					// adds 1 to StatementRange.Top, so a Top of 41 shows as 42.
					row.ItemArray = new object[]{
						bit,
						frame.Name,
						frame.DocumentContext.StatementRange.Top + 1,
						frame
					};

					// Reference comparison with the first frame; UpdateCurrentRow then replaces
					// the Current value set here with the breakpoint-aware variant.
					if (frame == stack[0])
					{
						row["Indicator"] = Indicator.Current;
						UpdateCurrentRow(row);
					}

					tableMain.Rows.Add(row);
				}

			tableMain.AcceptChanges();
			// The top row is focused, but focused-row highlighting is switched on only when rows
			// exist; gridControl_MouseDown turns it back on when a row is clicked.
			gridView.FocusedRowHandle = 0;
			gridView.OptionsSelection.EnableAppearanceFocusedRow = tableMain.Rows.Count > 0;
		}

		private void callStack_Changed(object sender, EventArgs e)
		{
			DataRefresh();
		}

		/// <summary>
		/// Row 0 is skipped because the top frame's marking depends only on breakpoints. Every
		/// other row becomes Target if it is the current frame and None otherwise: with frames A,
		/// B, C and the current frame moved from B to C, row B gets None (0) and row C gets Target
		/// (2).
		/// </summary>
		private void callStack_FrameChanged(object sender, FrameChangedEventArgs e)
		{
			for (int i = 1; i < tableMain.Rows.Count; i++)
			{
				UpdateCurrentRow(tableMain.Rows[i]);
			}
		}

		/// <summary>
		/// Breakpoint icons only ever appear on the top frame, so only row 0 is recomputed; an
		/// empty table is left alone.
		/// </summary>
		private void _OnBpManagerChange(object sender, EventArgs e)
		{
			if (tableMain.Rows.Count > 0)
				UpdateCurrentRow(tableMain.Rows[0]);
		}

		private void InitializeColumns()
		{
			columnIndicator.ColumnName = "Indicator";
			columnName.ColumnName = "Name";
			columnLine.ColumnName = "Line";
			columnFrame.ColumnName = "Frame";
		}

		/// <summary>
		/// Binds the grid to tableMain and builds the view columns from it, then drops Frame from
		/// the view only, so the DataTable keeps it for SelectedFrame. Turning off AllowFocus on
		/// every column makes the whole row, not a cell, the unit of focus.
		/// </summary>
		private void InitializeGrid()
		{
			gridControl.DataSource = tableMain;
			gridView.PopulateColumns(tableMain);
			gridView.Columns.Remove(gridView.Columns["Frame"]);
			gridView.Columns["Indicator"].Width = WinUtils.Scale(24);
			gridView.Columns["Indicator"].OptionsColumn.FixedWidth = true;
			gridView.Columns["Indicator"].OptionsColumn.AllowSize = false;
			gridView.Columns["Name"].Caption = columnName.Caption;
			gridView.Columns["Name"].Width = WinUtils.Scale(350);
			gridView.Columns["Line"].Caption = columnLine.Caption;
			gridView.Columns["Line"].Width = WinUtils.Scale(50);

			for (int i = 0; i < gridView.Columns.Count; i++)
			{
				gridView.Columns[i].OptionsFilter.AllowFilter = false;
				gridView.Columns[i].OptionsColumn.AllowFocus = false;
				gridView.Columns[i].OptionsColumn.AllowMove = false;
				gridView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			}

			gridView.Columns["Indicator"].OptionsColumn.ShowCaption = false;
		}

		/// <summary>
		/// Navigates only when the double-click lands on a row cell, not on a header or on the
		/// empty area below the rows.
		/// </summary>
		private void gridControl_DoubleClick(object sender, EventArgs e)
		{
			if (gridView.SelectedRowsCount > 0 && gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position)).InRowCell)
			{
				GoToSource();
			}
		}

		private void gridControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (gridView.SelectedRowsCount > 0 && e.KeyCode == Keys.Return)
			{
				GoToSource();
			}
		}

		private void gridControl_MouseDown(object sender, MouseEventArgs e)
		{
			GridHitInfo info = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));

			// A RowHandle of int.MinValue means the press hit no row; a hit on any row restores
			// the highlight that DataRefresh switches off for an empty table.
			if (info.RowHandle != int.MinValue)
			{
				gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
			}
		}

		private void gridControl_MouseUp(object sender, MouseEventArgs e)
		{
			GridHitInfo info = gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));

			if (e.Button == MouseButtons.Right)
			{
				// The menu also opens over the empty area below the rows; contextMenu_Popup then
				// decides which items are enabled.
				if (info.InRow || info.HitTest == GridHitTest.EmptyRow)
				{
					contextMenu.ShowPopup(Cursor.Position);
				}
			}
		}

		private void miCopy_ItemClick(object sender, ItemClickEventArgs e)
		{
			Copy();
		}

		private void miGotoSource_ItemClick(object sender, ItemClickEventArgs e)
		{
			GoToSource();
		}

		private void contextMenu_Popup(object sender, EventArgs e)
		{
			miCopy.Enabled = CanCopy;
			miGotoSource.Enabled = gridView.SelectedRowsCount > 0;
		}

		#endregion

		#region Helper functions

		/// <summary>
		/// Opens the selected frame's document and activates its window. Picking a frame other than
		/// the current one sets CurrentFrame; CallStackManager raises CurrentFrameChanged for that,
		/// which reaches callStack_FrameChanged and marks the row as Target. Picking the current
		/// frame instead puts the caret on its statement in the document's Code view, if that view
		/// is a text editor.
		/// </summary>
		private void GoToSource()
		{
			IStackFrame SelectedFrame = this.SelectedFrame;
			if (SelectedFrame == null)
				return;

			IDocument document = DebugUtils.OpenEditor(SelectedFrame.DocumentContext.Document, SelectedFrame.DocumentContext.EditorFactoryId);

			IDocumentWindow window = document != null ? document.Window : null;

			if (window != null)
			{
				window.Activate();

				if (_callStackManager.CurrentFrame != SelectedFrame)
				{
					//navigate to another stack frame

					_callStackManager.CurrentFrame = SelectedFrame;
				}
				else
				{
					ITextEditor codeView = document.Views["Code"]?.Control as ITextEditor;

					if (codeView != null)
					{
						codeView.CaretPosition = SelectedFrame.DocumentContext.StatementRange.Location;
					}
				}
			}
		}

		#endregion
		#region Localization

		/// <summary>
		/// Replaces the fixed captions set in InitializeComponent with resource strings, so it must
		/// run after InitializeComponent.
		/// </summary>
		private void InitializeLocalization()
		{
			miGotoSource.Caption = DebuggerRes.CallStackControlBase_miGotoSource_Caption;
			miCopy.Caption = DebuggerRes.CallStackControlBase_miCopy_Caption;
		}

		#endregion

		/// <summary>
		/// The top frame always gets Current, refined by the breakpoint at its statement into
		/// CurrentWithOffBreakpoint (1|9 = 9), CurrentWithInvalidBreakpoint (17) or
		/// CurrentWithBreakpoint (5). OR-ing in Current leaves these values unchanged, so each
		/// result matches one image item. Other rows get Target (2) only when they are the current
		/// frame, so the top frame never shows Target.
		/// </summary>
		private void UpdateCurrentRow(DataRow row)
		{
			IStackFrame frame = (IStackFrame)row["Frame"];
			IList<IStackFrame> stack = _callStackManager.CallStack;
			IStackFrame current = _callStackManager.CurrentFrame;

			Indicator indicator = Indicator.None;

			if (frame == stack[0])
			{
				indicator |= Indicator.Current;

				// With Breakpoints
				var bps = _breakpointManager.GetBreakpoints(frame.DocumentContext.Document, frame.DocumentContext.StatementRange.Location);
				if (bps != null && bps.Count > 0)
				{
					// Only the first breakpoint at the location decides the icon, and a disabled
					// state is checked before an invalid status.
					IBreakpoint bp = bps[0];
					if (!bp.Enabled)
					{
						indicator |= Indicator.CurrentWithOffBreakpoint;
					}
					else if (bp.Status == BreakpointStatus.Invalid)
					{
						indicator |= Indicator.CurrentWithInvalidBreakpoint;
					}
					else
					{
						indicator |= Indicator.CurrentWithBreakpoint;
					}
				}
			}
			else if (frame == current)
			{
				indicator |= Indicator.Target;
			}

			row["Indicator"] = indicator;
		}

		private void _OnShortcutItemClick(object sender, ShortcutItemClickEventArgs e)
		{
			// Cancelling the Copy shortcut leaves Ctrl+C to other handlers unless the grid has
			// focus and no editor is open.
			if (e.Item == miCopy)
				e.Cancel = !(gridControl.IsFocused && gridView.ActiveEditor == null);
		}

		/// <summary>
		/// Current is 1 and Target 2, and each breakpoint variant adds one bit to Current, giving
		/// 5, 9 and 17; None (0) has no image item.
		/// </summary>
		private enum Indicator
		{
			None = 0,
			Current = 1,
			Target = 2,
			CurrentWithBreakpoint = Current | 4,
			CurrentWithOffBreakpoint = Current | 8,
			CurrentWithInvalidBreakpoint = Current | 0x10
		}
	}
}
