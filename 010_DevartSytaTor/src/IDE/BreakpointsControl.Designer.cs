using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using Devart.Shell.Controls;
using Devart.Shell;
using Devart.Shell.Debugger;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.DocumentHistory;
using Devart.SytaTor.Debugger;

namespace Devart.SytaTor.IDE
{
	[ToolWindow(Id = "1274EDA1-BEF5-4A3A-AC87-F018350E3CDE",
	ImageId = 907,
	Name = "BreakpointsCaption",
	Resource = typeof(DebuggerSR),
	Feature = "Debugger")]
	internal class BreakpointsControl : ToolWindowControlWithToolbar
	{
		private System.ComponentModel.IContainer components = null;
		private DataTable table;
		private DataColumn columnEnabled;
		private DataColumn columnName;
		private DataColumn columnLine;
		private DataColumn columnCharacter;
		private DataColumn columnBreakpoint;
		private BarButtonItem miDeleteBreakpoint;
		private BarButtonItem miDeleteAllBreakpoints;
		private BarButtonItem miEnableAllBreakpoints;
		private PopupMenu contextMenu;
		private BarButtonItem miGotoSource;
		private DevExpress.XtraGrid.GridControl gridControl;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView;

		private IDebuggerService debuggerService;
		private IBreakpointManager breakpointManager;

		private int imageIdGood;
		private int imageIdDisableGood;
		private int imageIdActive;
		private int imageIdAbsent;

		public BreakpointsControl()
		{
			debuggerService = ServiceManager.GetService<IDebuggerService>();
			breakpointManager = ServiceManager.GetService<IBreakpointManager>();

			InitializeComponent();
			InitializeResources();
			HelpKeyword = CommonHelpKeywords.BreakpointsToolWindow;
			barManager.Images = ServiceManager.Images.ImageList;

			miGotoSource.ImageIndex = ServiceManager.Images.GetImageIndex(808);
			miDeleteBreakpoint.ImageIndex = ServiceManager.Images.GetImageIndex(8);
			miEnableAllBreakpoints.ImageIndex = ServiceManager.Images.GetImageIndex(717);
			miDeleteBreakpoint.ItemShortcut = new BarShortcut(Keys.Delete);
			barManager.ShortcutItemClick += new ShortcutItemClickEventHandler(BarManager_ShortcutItemClick);

			InitializeColumnMapping();

			if (!DesignMode)
			{
				imageIdGood = ServiceManager.Images.GetImageIndex(712);
				imageIdActive = ServiceManager.Images.GetImageIndex(715);
				imageIdDisableGood = ServiceManager.Images.GetImageIndex(713);
				imageIdAbsent = ServiceManager.Images.GetImageIndex(714);
				InitializeGridControl();
			}

			contextMenu.AddItem(miGotoSource);
			contextMenu.AddItem(miDeleteBreakpoint);

			ICommand cmdDeleteBreakpoints = ServiceManager.Commands.FindCommand("DeleteBreakpoints", "Debugger");
			miDeleteAllBreakpoints.Caption = cmdDeleteBreakpoints.Text;
			miDeleteAllBreakpoints.ImageIndex = ServiceManager.Images.GetImageIndex(cmdDeleteBreakpoints.ImageId);
			miDeleteAllBreakpoints.Tag = cmdDeleteBreakpoints;

			gridView.KeyDown += new KeyEventHandler(gridView_KeyDown);

			OnBreakPointUpdated(true);

			PopulateBreakpointsList();			
		}

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.debuggerService != null)
				{
					OnBreakPointUpdated(false);
					this.debuggerService = null;
					breakpointManager = null;
				}
				if (this.barManager != null)
				{
					this.barManager.Dispose();
					barManager = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region	Miscellaneous

		private List<IBreakpoint> GetSelectedBreakpoints()
		{
			List<IBreakpoint> breakpoints = new List<IBreakpoint>();
			int[] rows = gridView.GetSelectedRows();
			for (int i = 0; i < rows.Length; i++ )
			{
				IBreakpoint breakpoint = (IBreakpoint)gridView.GetDataRow(rows[i])["Breakpoint"];
				breakpoints.Add(breakpoint);
			}
			return breakpoints;
		}

		private DataRow GetFocusedRow()
		{
			int focusedRowHandle = gridView.FocusedRowHandle;
			if(focusedRowHandle != int.MinValue)
			{
				return gridView.GetDataRow(focusedRowHandle);
			}
			else return null;
		}

		private IBreakpoint GetFocusedBreakpoint()
		{
			DataRow focusedRow = GetFocusedRow();
			if(focusedRow == null)
				return null;
			return (IBreakpoint)focusedRow["Breakpoint"];
		}

		private void OnBreakPointUpdated(bool listen)
		{
			if (listen)
			{
				breakpointManager.BreakpointAdded += OnBreakpointAdded;
				breakpointManager.BreakpointRemoved += OnBreakpointRemoved;
				breakpointManager.EnabledChanged += OnBreakpointEnabledChanged;
				breakpointManager.LocationChanged += OnBreakpointLocationChanged;
				breakpointManager.StatusChanged += OnBreakpointStatusChanged;
			}
			else
			{
				breakpointManager.BreakpointAdded -= OnBreakpointAdded;
				breakpointManager.BreakpointRemoved -= OnBreakpointRemoved;
				breakpointManager.EnabledChanged -= OnBreakpointEnabledChanged;
				breakpointManager.LocationChanged -= OnBreakpointLocationChanged;
				breakpointManager.StatusChanged -= OnBreakpointStatusChanged;
			}

		}

		#endregion

		private void InitializeColumnMapping()
		{
			this.columnEnabled.ColumnName = "Enable";
			this.columnName.ColumnName = "Name";
			this.columnLine.ColumnName = "Line";
			this.columnCharacter.ColumnName = "Character";
			this.columnBreakpoint.ColumnName = "Breakpoint";
		}
		
		private void InitializeGridControl()
		{
			//mapping
			gridControl.DataSource = this.table;
			gridView.PopulateColumns(this.table);
			gridView.Columns.Remove(gridView.Columns["Breakpoint"]);
			gridView.Columns["Enable"].OptionsColumn.ShowCaption = false;
			gridView.Columns["Enable"].ToolTip = null;
			gridView.Columns["Enable"].Width = WinUtils.Scale(24);
			gridView.Columns["Enable"].OptionsColumn.FixedWidth = true;
			gridView.Columns["Enable"].OptionsColumn.AllowSize = false;
			gridView.Columns["Name"].Caption = columnName.Caption;
			gridView.Columns["Name"].Width = WinUtils.Scale(600);
			gridView.Columns["Name"].OptionsColumn.AllowSize = true;

			for (int i = 0; i < gridView.Columns.Count; i++)
			{
				gridView.Columns[i].OptionsColumn.AllowMove = false;
				gridView.Columns[i].OptionsColumn.AllowEdit = false;
				gridView.Columns[i].OptionsColumn.AllowFocus = false;
				gridView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			}

			gridView.Columns["Enable"].OptionsColumn.AllowEdit = true;
			gridView.Columns["Enable"].OptionsColumn.AllowFocus = true;
			RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();
			checkEdit.CheckedChanged += new EventHandler(checkEdit_CheckedChanged);
			gridView.Columns["Enable"].ColumnEdit = checkEdit;

			gridView.CustomDrawCell += new RowCellCustomDrawEventHandler(gridView_CustomDrawCell);
		}

		private void OnGotoSource()
		{
			IBreakpoint breakpoint = GetFocusedBreakpoint();

			if(breakpoint != null)
			{
				string docMoniker = breakpoint.GetDocumentMoniker();
				Guid editorId = breakpoint.GetEditorFactoryId();
				IDocument doc = DebugUtils.OpenEditor(docMoniker, editorId);
				
				IDocumentView docView = doc == null ? null : doc.Views["Code"];
				ITextEditor editor = docView == null ? null : docView.Control as ITextEditor;
				if (editor != null)
				{
					editor.CaretPosition = breakpoint.GetSpan().Location;
					if(doc.Window != null)
					{
						doc.Window.Activate();
						return;
					}
				}
				else
				{
					breakpointManager.RemoveBreakpoint(breakpoint);
					ServiceManager.Messages.ShowWarning(null, DebuggerSR.NoSourceCode);
				}
			}
		}

		private void DeleteCurrentBreakpoint()
		{
			foreach (IBreakpoint breakpoint in GetSelectedBreakpoints())
				breakpointManager.RemoveBreakpoint(breakpoint);
		}

		void UpdateEnable()
		{
			bool enabled = true;
			for  (int i = 0; i < this.table.Rows.Count; i ++)
			{
				if (((IBreakpoint)this.table.Rows[i]["Breakpoint"]).Enabled != false)
				{
					enabled = false;
					break;
				}
			}
			miEnableAllBreakpoints.Hint = enabled ? DbStringsRes.EnableAllBreakpoints : DbStringsRes.DisableAllBreakpoints;
		}

		private void UpdateCommandUI()
		{
			this.gridView.RefreshData();
			miGotoSource.Enabled = (this.gridView.SelectedRowsCount > 0);
			miDeleteBreakpoint.Enabled = miGotoSource.Enabled;
			miDeleteAllBreakpoints.Enabled = this.gridView.RowCount > 0;
			miEnableAllBreakpoints.Enabled = miDeleteAllBreakpoints.Enabled;
			if (miEnableAllBreakpoints.Enabled)
				UpdateEnable();
			else
				miEnableAllBreakpoints.Hint = DebuggerRes.BreakpointsControl_miEnableAllBreakpoints_Hint;
		}

		#region	Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.miDeleteBreakpoint = new DevExpress.XtraBars.BarButtonItem();
			this.miDeleteAllBreakpoints = new DevExpress.XtraBars.BarButtonItem();
			this.miEnableAllBreakpoints = new DevExpress.XtraBars.BarButtonItem();
			this.miGotoSource = new DevExpress.XtraBars.BarButtonItem();
			this.gridControl = new DevExpress.XtraGrid.GridControl();
			this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.table = new System.Data.DataTable();
			this.columnEnabled = new System.Data.DataColumn();
			this.columnName = new System.Data.DataColumn();
			this.columnLine = new System.Data.DataColumn();
			this.columnCharacter = new System.Data.DataColumn();
			this.columnBreakpoint = new System.Data.DataColumn();
			this.contextMenu = new DevExpress.XtraBars.PopupMenu();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.table)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
			this.SuspendLayout();
			// 
			// gridControl
			// 
			this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// gridControl.EmbeddedNavigator
			// 
			this.gridControl.EmbeddedNavigator.Name = "";
			this.gridControl.Location = new System.Drawing.Point(15, 18);
			this.gridControl.MainView = this.gridView;
			this.gridControl.Name = "gridControl";
			this.gridControl.TabIndex = 0;
			this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
																									   this.gridView});
			this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyDown);
			this.gridControl.DoubleClick += new System.EventHandler(this.gridControl_DoubleClick);
			this.gridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseDown);
			this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseUp);
			// 
			// columnEnabled
			// 
			this.columnEnabled.DataType = typeof(bool);
			// 
			// columnName
			// 
			this.columnName.DataType = typeof(string);
			this.columnName.Caption = "Name";
			// 
			// columnLine
			// 
			this.columnLine.DataType = typeof(string);
			this.columnLine.Caption = "Line";
			// 
			// columnCharacter
			// 
			this.columnCharacter.DataType = typeof(string);
			this.columnCharacter.Caption = "Character";
			// 
			// columnBreakpoint
			// 
			this.columnBreakpoint.DataType = typeof(IBreakpoint);
			// 
			// table
			// 
			this.table.Columns.AddRange(new System.Data.DataColumn[] {
																		 this.columnEnabled,
																		 this.columnName,
																		 this.columnLine,
																		 this.columnCharacter,
																		 this.columnBreakpoint});
			this.table.TableName = "Breakpoints";
			// 
			// gridView
			// 
			this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.gridView.GridControl = this.gridControl;
			this.gridView.Name = "gridView";
			this.gridView.OptionsBehavior.Editable = true;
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
			this.contextMenu.Manager = null;
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Manager = this.barManager;
			this.contextMenu.Popup += new EventHandler(contextMenu_Popup);
			// 
			// miGotoSource
			// 
			this.miGotoSource.Hint = this.miGotoSource.Caption;
			this.miGotoSource.Id = -1;
			this.miGotoSource.Name = "miGotoSource";
			this.miGotoSource.Manager = this.barManager;
			this.miGotoSource.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(miGotoSource_ItemClick);
			this.miGotoSource.Caption = "&Go To Source Code";
			this.miGotoSource.Hint = "Go To Source Code";
			// 
			// miDeleteBreakpoint
			// 
			this.miDeleteBreakpoint.Hint = this.miDeleteBreakpoint.Caption;
			this.miDeleteBreakpoint.Id = -1;
			this.miDeleteBreakpoint.Name = "miDeleteBreakpoint";
			this.miDeleteBreakpoint.Manager = this.barManager;
			this.miDeleteBreakpoint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(miDeleteBreakpoint_ItemClick);
			this.miDeleteBreakpoint.Caption = "&Delete";
			this.miDeleteBreakpoint.Hint = "Delete";
			// 
			// miDeleteAllBreakpoints
			// 
			this.miDeleteAllBreakpoints.Hint = this.miDeleteAllBreakpoints.Caption;
			this.miDeleteAllBreakpoints.Id = -1;
			this.miDeleteAllBreakpoints.Name = "miDeleteAllBreakpoints";
			this.miDeleteAllBreakpoints.Manager = this.barManager;
			this.miDeleteAllBreakpoints.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(miDeleteAllBreakpoints_ItemClick);
			this.miDeleteAllBreakpoints.Hint = "Delete All Breakpoints";
			// 
			// miEnableAllBreakpoints
			// 
			this.miEnableAllBreakpoints.Hint = this.miEnableAllBreakpoints.Caption;
			this.miEnableAllBreakpoints.Id = -1;
			this.miEnableAllBreakpoints.Name = "miEnableAllBreakpoints";
			this.miEnableAllBreakpoints.Manager = this.barManager;
			this.miEnableAllBreakpoints.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(miEnableAllBreakpoints_ItemClick);
			this.miEnableAllBreakpoints.Hint = "Disable/Enable All Breakpoints";
			// 
			// toolBar
			// 
			this.toolBar.BarName = "Breakpoints";
			this.toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
																			  new LinkPersistInfo(this.miDeleteBreakpoint, true),
																			  new LinkPersistInfo(this.miDeleteAllBreakpoints, true),
																			  new LinkPersistInfo(this.miEnableAllBreakpoints, false),
																			  new LinkPersistInfo(this.miGotoSource, true)});
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;	
			// 
			// BreakpointsControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.gridControl});
			this.Name = "BreakpointsControl";
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.table)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void InitializeResources()
		{
			this.columnName.Caption = DebuggerRes.BreakpointsControl_colName_Caption;

			this.miGotoSource.Caption = DebuggerRes.BreakpointsControl_miGotoSource_Caption;
			this.miGotoSource.Hint = DebuggerRes.BreakpointsControl_miGotoSource_Hint;
			this.miDeleteBreakpoint.Caption = DebuggerRes.BreakpointsControl_miDeleteBreakpoint_Caption;
			this.miDeleteBreakpoint.Hint = DebuggerRes.BreakpointsControl_miDeleteBreakpoint_Hint;
			this.miDeleteAllBreakpoints.Hint = DebuggerRes.BreakpointsControl_miDeleteAllBreakpoints_Hint;
			this.miEnableAllBreakpoints.Hint = DebuggerRes.BreakpointsControl_miEnableAllBreakpoints_Hint;

			this.columnLine.Caption = DebuggerRes.BreakpointsControl_colLine_Caption;
			this.columnCharacter.Caption = DebuggerRes.BreakpointsControl_colCharacter_Caption;
		}


		#region Event Handlers

		private void gridControl_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.gridView.SelectedRowsCount > 0)
			{
				GridHitInfo hitInfo = this.gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));
				if(hitInfo.InRowCell && hitInfo.Column != null && hitInfo.Column != this.gridView.Columns[0])
					OnGotoSource();
			}
		}

		private void gridControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (this.gridView.SelectedRowsCount > 0)
			{
				if(e.KeyCode == Keys.Return)
					OnGotoSource();
			}
		}

		private void gridControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			GridHitInfo hitInfo = this.gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));

			if (hitInfo.RowHandle != int.MinValue)
				this.gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
		}

		private void gridControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			GridHitInfo hitInfo = this.gridView.CalcHitInfo(gridControl.PointToClient(Cursor.Position));			
			
			if(e.Button == MouseButtons.Right)
			{
				if (hitInfo.InRow || hitInfo.HitTest == GridHitTest.EmptyRow)
				{
					contextMenu.ShowPopup(Cursor.Position);
				}
			}
		}

		private void miGotoSource_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			OnGotoSource();
		}

		private void miDeleteBreakpoint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			DeleteCurrentBreakpoint();
		}

		private void miEnableAllBreakpoints_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			bool enabled = miEnableAllBreakpoints.Hint == DbStringsRes.EnableAllBreakpoints;
			foreach(DataRow dr in table.Rows)
			{
				((IBreakpoint)dr["Breakpoint"]).Enabled = enabled;
			}
			this.gridView.RefreshData();
		}

		private void miDeleteAllBreakpoints_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ICommand command = (ICommand)e.Item.Tag;
			((ICommandTarget)ServiceManager.Commands).InvokeCommand(command, null);
		}

		private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			if(e.Column != gridView.Columns["Name"])
				return;
			DataRow dr = gridView.GetDataRow(e.RowHandle);
			if (dr == null)
				return;
			IBreakpoint breakpoint = (IBreakpoint)dr["Breakpoint"];
			if(breakpoint == null)
				return;
			int imageIndex = -1;
			if(!debuggerService.IsDebugging() || breakpoint.Status == BreakpointStatus.Good)
				imageIndex = imageIdGood;
			else if(breakpoint.Status == BreakpointStatus.Absent)
				imageIndex = imageIdAbsent;
			else imageIndex = imageIdActive;
			if(!breakpoint.Enabled)
				imageIndex = imageIdDisableGood;
			GridCellInfo cell = (GridCellInfo)e.Cell;
			e.DisplayText = "       " + e.CellValue;
			e.Graphics.FillRectangle(new SolidBrush(cell.Appearance.BackColor),
				cell.CellValueRect.Left, cell.CellValueRect.Top, cell.CellValueRect.Width, cell.CellValueRect.Height);
			e.Graphics.DrawImage(ServiceManager.Images.Images[imageIndex], 
				new Point(cell.CellValueRect.Left, cell.CellValueRect.Top));
		}

		private void checkEdit_CheckedChanged(object sender, EventArgs e)
		{
			gridView.CloseEditor();
			gridView.UpdateCurrentRow();
			IBreakpoint breakpoint = GetFocusedBreakpoint();
			breakpoint.Enabled = (bool)GetFocusedRow()["Enable"];
			List<IBreakpoint> breakpoints = GetSelectedBreakpoints();
			foreach (IBreakpoint item in breakpoints)
			{
				item.Enabled = breakpoint.Enabled;
			}
		}

		#endregion

		private string GetBreakpointName(IBreakpoint bp)
		{
			string moniker = bp.GetDocumentMoniker();
			if(moniker.Length > 0 && moniker[moniker.Length -1] != ')')
			{
				IStorableDocument doc = ServiceManager.Documents.FindDocument(moniker) as IStorableDocument;
				if(doc != null)
					return doc.ShortTitle;
				return moniker;
			}
			string[] parts = DocumentUtils.SplitMoniker(moniker);
			if(parts == null || parts.Length <= 2)
				return moniker;
			return parts[1];
		}

		private void AddRow(IBreakpoint bp)
		{
			DataRow dr = table.NewRow();
			dr["Enable"] = bp.Enabled;
			dr["Breakpoint"] = bp;
			FillDataRow(dr, bp);
			table.Rows.Add(dr);
		}

		private void FillDataRow(DataRow dr, IBreakpoint bp)
		{
			dr["Name"] = GetBreakpointName(bp);
			dr["Line"] = bp.GetSpan().Y + 1;
			dr["Character"] = bp.GetSpan().X + 1;
		}

		private void PopulateBreakpointsList()
		{
			table.Clear();
			foreach (IBreakpoint bp in breakpointManager.GetGeneralBreakpoints())
			{
				if (bp.IsGeneral())
					AddRow(bp);
			}
			UpdateCommandUI();
		}

		private int FindTableRowIndex(IBreakpoint breakpoint)
		{
			for(int i = 0; i < table.Rows.Count; i ++)
			{
				if(table.Rows[i]["Breakpoint"] == breakpoint)
					return i;
			}
			return -1;
		}

		private void OnBreakpointAdded(object sender, EventArgs<IBreakpoint> e)
		{
			IBreakpoint bp = e.Value;
			if (bp.IsGeneral())
			{
				AddRow(bp);
				UpdateCommandUI();
			}
		}

		private void OnBreakpointRemoved(object sender, EventArgs<IBreakpoint> e)
		{
			if (e.Value.IsGeneral())
			{
				int index = FindTableRowIndex(e.Value);
				if (index >= 0)
				{
					table.Rows.RemoveAt(index);
					gridView.RefreshData();
					UpdateCommandUI();
				}
			}
		}

		private void OnBreakpointEnabledChanged(object sender, ObjectChangedEventArgs<IBreakpoint, bool> e)
		{
			if (e.Item.IsGeneral())
			{
				int index = FindTableRowIndex(e.Item);
				if (index >= 0)
				{
					table.Rows[index]["Enable"] = e.Item.Enabled;
					UpdateEnable();
				}
			}
		}

		private void OnBreakpointLocationChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointLocation> e)
		{
			if (e.Item.IsGeneral())
			{
				int index = FindTableRowIndex(e.Item);
				if (index >= 0)
				{
					FillDataRow(table.Rows[index], e.Item);
					gridView.RefreshRow(gridView.GetRowHandle(index));
				}
			}
		}

		private void OnBreakpointStatusChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointStatus> e)
		{
			gridView.Invalidate();
		}

		private void gridView_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
				DeleteCurrentBreakpoint();
		}

		private void contextMenu_Popup(object sender, EventArgs e)
		{
			UpdateCommandUI();
		}

		private void BarManager_ShortcutItemClick(object sender, ShortcutItemClickEventArgs e)
		{
			e.Cancel = !this.gridControl.IsFocused || (gridView.ActiveEditor != null);
		}
	}
}
