using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Devart.SytaTor;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Sql;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;
using Devart.Shell.Wizards;
using DataImportWizards;

namespace Devart.SytaTor.Wizards
{
	public partial class SqlExportColumnsPage : WizardPage
	{
		public SqlExportColumnsPage(IWizard wizard) : base(wizard)
		{
			this.InitializeComponent();
			this.optionGroup = (DataExportOptionGroup)((IPropertyProvider)base.Wizard).GetProperty("OptionGroup");
			this.exportWizard = ((DataExportWizard)this.Wizard);
			this.nameConverter = ServiceManager.GetContainer(((DataExportWizard)base.Wizard).ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>(new object[0]);
			this.columnsDataTable.Columns.Add(@"{EDA8C006-592B-490b-B70B-277BF18861FB}", typeof(DataExportTableMap));
			this.columnsDataTable.Columns.Add(@"{89A4FF28-DE65-4dea-95B8-9ACF634F3710}", typeof(string));
			this.columnsDataTable.Columns.Add(@"{26151F37-7D0C-42e1-84FE-F3CB2767771B}", typeof(int));
			this.columnsDataTable.Columns.Add(@"Export", typeof(bool));
			this.columnsDataTable.Columns.Add(@"Field", typeof(string));
			this.columnsDataTable.Columns.Add(@"Key", typeof(bool));
			this.columnsDataTable.Columns.Add(@"{50D04639-B532-404c-B768-3D087DC83FA1}", typeof(string));
			this.columnsDataTable.Columns.Add(@"{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}", typeof(string));
			this.waitControl.Text = DataExportImportRes.ExportColumnsPage_waitControl_Text;
			this.riDestination = new RepositoryItemComboBox();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.riDestination != null)
				{
					this.riDestination.Dispose();
					this.riDestination = null;
				}

				if (this.exportWorker != null)
				{
					this.exportWorker.Cancel();
					this.AttachWorkerEvents(false);
					this.exportWorker = null;
				}

				this.waitTimer.Dispose();
			}

			base.Dispose(disposing);
		}

		private bool RequiresDefaultValues
		{
			get
			{
				var exportOptions = (this.exportWizard.Export.FormatOptions as SqlExportOptionGroup);
				return exportOptions.ExportType == DmlType.Insert || exportOptions.ExportType == DmlType.Merge;
			}
		}

		private bool IsUpdateFormat
		{
			get
			{
				var exportOptions = (this.exportWizard.Export.FormatOptions as SqlExportOptionGroup);
				return exportOptions.ExportType == DmlType.Update || exportOptions.ExportType == DmlType.Merge;
			}
		}

		public override void SaveState()
		{
			base.SaveState();

			bool UpdateFormat = this.IsUpdateFormat;
			var Mappings = ((DataExportWizard)base.Wizard).Export.Mappings;
			for (int i = 0; i < this.columnsDataTable.Rows.Count; ++i)
			{
				DataRow row = this.columnsDataTable.Rows[i];

				// get the mapping the row refers to
				DataExportTableMap mapping = (DataExportTableMap)row[@"{EDA8C006-592B-490b-B70B-277BF18861FB}"];

				// get column mapping index from the row
				int index = (int)row[@"{26151F37-7D0C-42e1-84FE-F3CB2767771B}"];
				if (index < UnmappingColumnsIndex)
				{
					// get column mapping
					DataColumnMapping columnMapping = mapping[index];

					// set column properties from the row values
					columnMapping.ExportColumn = (bool)row[@"Export"];
					columnMapping.SourceColumnName = (string)row[@"Field"];
					columnMapping.ExportColumnName = (string)row[@"{50D04639-B532-404c-B768-3D087DC83FA1}"];
					columnMapping.IsKey = (bool)row[@"Key"];

					if (columnMapping.ExportColumn && string.IsNullOrEmpty(columnMapping.ExportColumnName) && (columnMapping.IsKey || !UpdateFormat))
						this.SetDestinationNameError(i);
				}
				else
				{
					// get column info
					DataExportColumnInfo columnInfo = mapping.UnmappedNotNullColumns[index - UnmappingColumnsIndex];
					columnInfo.Export = (bool) row[@"Export"];
					columnInfo.DefaultValue = row[@"{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}"] as string;

					if (this.RequiresDefaultValues && columnInfo.Export && string.IsNullOrEmpty(columnInfo.DefaultValue))
						this.SetDefaultValueError(i);

					if (!UpdateFormat && columnInfo.Export && string.IsNullOrEmpty(columnInfo.ColumnName))
						this.SetDestinationNameError(i);
				}
			}
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);

			if (reload)
			{
				this.columnsDataTable.Clear();
				this.Columns.DataSource = null;

				this.riDestination.Items.Clear();
				if (this.exportWizard.GetSelectedTable() != null)
				{
					foreach (IDbColumn column in ((IDbColumnsContainer)this.exportWizard.GetSelectedTable()).Columns)
						this.riDestination.Items.Add(column.Name);
				}

				if (ExportColumnsPage.HasTableSource(this.exportWizard))
				{
					this.FillTablesWithRowsCount();
				}
				else
				{
					this.FillTables();
				}
			}

			UpdateButtons();
		}

		protected override void UpdateButtons()
		{
			if (this.exportWorker != null && !this.exportWorker.IsDone)
			{
				Wizard.SetButtonsState(WizardButtons.Cancel | WizardButtons.Back | WizardButtons.Next, false);
				// prevent enabling cancel button
				return;
			}
			base.UpdateButtons();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (this.waitControl != null && this.waitControl.Visible)
				this.CenterWaitControl();
		}

		private void FillTables()
		{
			this.exportWizard.ApplyCustomColumnMapping();

			bool reloadUnmappedColumns = false;
			this.columnsDataTable.Clear();
			foreach (var mapping in this.exportWizard.Export.Mappings)
			{
				int mappingIndex = 0;
				foreach (var columnMapping in mapping)
				{
					this.columnsDataTable.Rows.Add(mapping, mapping.Options.Caption, mappingIndex++, columnMapping.ExportColumn,
						columnMapping.SourceColumnName, columnMapping.IsKey, columnMapping.ExportColumnName, null);
				}

				mappingIndex = UnmappingColumnsIndex;
				foreach (var columnInfo in mapping.UnmappedNotNullColumns)
				{
					this.columnsDataTable.Rows.Add(mapping, mapping.Options.Caption, mappingIndex++, true,
						DataEditorSR.NotSpecified, false, columnInfo.ColumnName, columnInfo.DefaultValue);
				}

				if (!reloadUnmappedColumns)
					reloadUnmappedColumns = mappingIndex > UnmappingColumnsIndex;
			}
			this.Columns.DataSource = this.columnsDataTable;
			this.colView.PopulateColumns();

			foreach (GridColumn column in this.colView.Columns)
			{
				column.OptionsColumn.AllowEdit = false;
				column.OptionsColumn.AllowGroup = DefaultBoolean.False;
				column.OptionsColumn.AllowIncrementalSearch = false;
				column.OptionsColumn.AllowMove = false;
				column.OptionsColumn.AllowSize = false;
				column.OptionsColumn.AllowSort = DefaultBoolean.True;
			}

			this.colView.Columns["Export"].OptionsColumn.ShowCaption = false;
			this.colView.Columns["Export"].OptionsColumn.FixedWidth = true;
			this.colView.Columns["Export"].OptionsColumn.AllowEdit = true;
			this.colView.AddCheckColumn(this.colView.Columns["Export"]);
			this.colView.Columns["Export"].Width = WinUtils.Scale(25);
			this.colView.Columns["Field"].Caption = DataEditorSR.ExportColumnsPage_ColumnField;
			this.colView.Columns["{89A4FF28-DE65-4dea-95B8-9ACF634F3710}"].Caption = GlossaryRes.Table;

			this.colView.Columns["{26151F37-7D0C-42e1-84FE-F3CB2767771B}"].Visible = false;
			this.colView.Columns["{26151F37-7D0C-42e1-84FE-F3CB2767771B}"].SortOrder = ColumnSortOrder.Ascending;

			this.colView.Columns["Key"].Caption = GlossaryRes.Key;
			this.colView.Columns["Key"].OptionsColumn.FixedWidth = true;
			if (String.Compare(ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.OrdinalIgnoreCase) == 0)
				this.colView.Columns["Key"].Width = WinUtils.Scale(45);
			else
				this.colView.Columns["Key"].Width = WinUtils.Scale(30);
			this.colView.Columns["Key"].OptionsColumn.AllowEdit = true;

			this.colView.Columns["{50D04639-B532-404c-B768-3D087DC83FA1}"].Caption = DataEditorSR.ExportColumnsPage_DestinationField;
			this.colView.Columns["{50D04639-B532-404c-B768-3D087DC83FA1}"].OptionsColumn.FixedWidth = true;
			this.colView.Columns["{50D04639-B532-404c-B768-3D087DC83FA1}"].Width = WinUtils.Scale(150);
			this.colView.Columns["{50D04639-B532-404c-B768-3D087DC83FA1}"].OptionsColumn.AllowSort = DefaultBoolean.False;
			this.colView.Columns["{50D04639-B532-404c-B768-3D087DC83FA1}"].OptionsColumn.AllowEdit = true;
			this.colView.Columns["{50D04639-B532-404c-B768-3D087DC83FA1}"].ColumnEdit = this.riDestination;

			this.colView.Columns["{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}"].Caption = GlossaryRes.Default;
			this.colView.Columns["{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}"].OptionsColumn.FixedWidth = true;
			this.colView.Columns["{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}"].OptionsColumn.AllowEdit = true;
			this.colView.Columns["{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}"].Width = WinUtils.Scale(150);
			this.colView.Columns["{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}"].Visible = reloadUnmappedColumns && this.RequiresDefaultValues;

			this.colView.OptionsBehavior.EditorShowMode = EditorShowMode.MouseDown;
			this.colView.ClearGrouping();
			if (this.exportWizard.Export.Mappings.Count > 1)
				this.colView.Columns["{89A4FF28-DE65-4dea-95B8-9ACF634F3710}"].Group();
			else
			this.colView.Columns["{89A4FF28-DE65-4dea-95B8-9ACF634F3710}"].Visible = false;
			this.colView.ExpandAllGroups();
		}

		private void CenterWaitControl()
		{
			if (this.waitControl.Visible)
			{
				this.waitControl.Left = this.Columns.Left + this.Columns.Width / 2 - this.waitControl.Width / 2;
				this.waitControl.Top = this.Columns.Top + this.Columns.Height / 2 - this.waitControl.Height / 2;
			}
		}

		private void UpdateWaitState()
		{
			if (this.exportWorker != null && !this.exportWorker.IsDone)
			{
				this.waitTimer.Start();
			}
			else
			{
				this.waitTimer.Stop();
				this.waitControl.Visible = false;
			}
		}

		private void FillTablesWithRowsCount()
		{
			if (this.exportWorker != null)
			{
				this.exportWorker.Cancel();
				this.AttachWorkerEvents(false);
				this.exportWorker = null;
			}

			this.exportWorker = new DataExportWorker(this.exportWizard);
			this.AttachWorkerEvents(true);

			this.exportWorker.Start(false);

			this.UpdateWaitState();
		}

		private void AttachWorkerEvents(bool attach)
		{
			if (attach)
			{
				this.exportWorker.Done += new EventHandler<AsyncOperationEventArgs>(this.Worker_Done);
				this.exportWorker.Failed += new EventHandler<AsyncExceptionEventArgs>(this.Worker_Failed);
			}
			else
			{
				this.exportWorker.Done -= new EventHandler<AsyncOperationEventArgs>(this.Worker_Done);
				this.exportWorker.Failed -= new EventHandler<AsyncExceptionEventArgs>(this.Worker_Failed);
			}
		}

		private bool IsUnmappedColumnRow(int rowHandle)
		{
			var row = this.colView.GetDataRow(rowHandle);
			if (row != null)
			{
				var index = (int)row[@"{26151F37-7D0C-42e1-84FE-F3CB2767771B}"];
				return index >= UnmappingColumnsIndex;
			}
			return false;
		}

		private void SetDestinationNameError(int rowIndex)
		{
			var rowHandle = this.colView.GetRowHandle(rowIndex);
			this.colView.FocusedRowHandle = rowHandle;
			this.colView.SetColumnError(this.colView.Columns["{50D04639-B532-404c-B768-3D087DC83FA1}"], DataEditorSR.DestinationNameRequired);
		}

		private void SetDefaultValueError(int rowIndex)
		{
			var rowHandle = this.colView.GetRowHandle(rowIndex);
			this.colView.FocusedRowHandle = rowHandle;
			this.colView.SetColumnError(this.colView.Columns["{6960EAF7-26C5-430e-BAD0-B76D6FAAA653}"], DataEditorSR.DefaultValueRequired);
		}

		private void InitializeComponent()
		{
			this.Columns = new CustomGridControl();
			this.riDestination = new RepositoryItemComboBox();
			this.colView = new CheckColumnGridView();
			this.columnsDataTable = new DataTable();
			this.waitControl = new WaitControl();
			this.waitTimer = new System.Windows.Forms.Timer();
			((ISupportInitialize)this.Columns).BeginInit();
			((ISupportInitialize)this.colView).BeginInit();
			((ISupportInitialize)this.riDestination).BeginInit();
			this.SuspendLayout();
			// 
			// waitControl
			// 
			this.waitControl.Name = "waitControl";
			this.waitControl.Location = new Point(0, 0);
			this.waitControl.Visible = false;
			this.waitControl.VisibleChanged += new EventHandler(this.waitControl_VisibleChanged);
			// 
			// waitTimer
			// 
			this.waitTimer.Enabled = false;
			this.waitTimer.Interval = 300;
			this.waitTimer.Tick += new EventHandler(this.waitTimer_Tick);
			// 
			// columnsDataTable
			// 
			this.columnsDataTable.Locale = CultureInfo.CurrentCulture;
			// 
			// gcColTypes
			// 
			this.Columns.Dock = DockStyle.Fill;
			this.Columns.MainView = this.colView;
			this.Columns.Name = "gcColTypes";
			this.Columns.Size = new Size(475, 225);
			this.Columns.TabIndex = 1;
			this.Columns.ViewCollection.AddRange(new BaseView[] { this.colView });
			this.Columns.RepositoryItems.Add(this.riDestination);
			// 
			// colView
			// 
			this.colView.BorderStyle = BorderStyles.NoBorder;
			this.colView.GridControl = this.Columns;
			this.colView.Name = "colView";
			this.colView.OptionsBehavior.AutoUpdateTotalSummary = false;
			this.colView.OptionsBehavior.KeepGroupExpandedOnSorting = true;
			this.colView.OptionsBehavior.EditorShowMode = EditorShowMode.MouseUp;
			this.colView.OptionsCustomization.AllowFilter = false;
			this.colView.OptionsCustomization.AllowGroup = false;
			this.colView.OptionsCustomization.AllowSort = false;
			this.colView.OptionsDetail.AllowZoomDetail = false;
			this.colView.OptionsDetail.EnableMasterViewMode = false;
			this.colView.OptionsDetail.SmartDetailExpand = false;
			this.colView.OptionsHint.ShowCellHints = false;
			this.colView.OptionsHint.ShowColumnHeaderHints = false;
			this.colView.OptionsMenu.EnableColumnMenu = false;
			this.colView.OptionsMenu.EnableFooterMenu = false;
			this.colView.OptionsMenu.EnableGroupPanelMenu = false;
			this.colView.OptionsPrint.ExpandAllGroups = false;
			this.colView.OptionsPrint.PrintFooter = false;
			this.colView.OptionsPrint.PrintGroupFooter = false;
			this.colView.OptionsPrint.PrintHeader = false;
			this.colView.OptionsPrint.PrintHorzLines = false;
			this.colView.OptionsPrint.PrintVertLines = false;
			this.colView.OptionsView.ShowDetailButtons = false;
			this.colView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
			this.colView.OptionsView.ShowGroupPanel = false;
			this.colView.OptionsView.ShowIndicator = false;
			this.colView.OptionsSelection.MultiSelect = true;
			this.colView.MouseUp += new MouseEventHandler(this.colView_MouseUp);
			this.colView.KeyPress += new KeyPressEventHandler(this.colView_KeyPress);
			this.colView.ShowingEditor += new CancelEventHandler(this.colView_ShowingEditor);
			this.colView.CustomColumnDisplayText += new CustomColumnDisplayTextEventHandler(this.colView_CustomColumnDisplayText);
			this.colView.RowCellDefaultAlignment += new RowCellAlignmentEventHandler(this.colView_RowCellDefaultAlignment);
			this.colView.RowCellStyle += new RowCellStyleEventHandler(this.colView_RowCellStyle);
			this.colView.ValidatingEditor += new BaseContainerValidateEditorEventHandler(this.colView_ValidatingEditor);
			// 
			// riDestination
			// 
			this.riDestination.Name = "riDestination";
			this.riDestination.ShowDropDown = ShowDropDown.Never;
			this.riDestination.TextEditStyle = TextEditStyles.Standard;
			this.riDestination.CycleOnDblClick = false;
			this.riDestination.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
			// 
			// SqlExportColumnsPage
			// 
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.AddRange(new Control[] { this.waitControl, this.Columns });
			this.Name = "SqlExportColumnsPage";
			this.Size = new Size(483, 268);
			((ISupportInitialize)this.Columns).EndInit();
			((ISupportInitialize)this.colView).EndInit();
			((ISupportInitialize)this.riDestination).EndInit();
			this.ResumeLayout(false);
		}
	}
}
