/*
 * A wizard page for mapping source columns to target columns during a data import. A background
 * loader fills a read-only preview grid with source rows. The target grid lists the target
 * columns, and each target row has a "source" drop-down with None and every source column name.
 * Picking an entry remaps the column, reloads the wizard's format options, sets the row's default
 * value and highlights the mapped source column in the preview. Clicking a preview column focuses
 * the target row mapped to it.
 */
using System.Linq;

namespace DataImportWizards
{
	class ColumnMappingControl : DataImportMappingControl
	{
		#region Designer generated code

		private System.ComponentModel.Container components = null;

		public ColumnMappingControl(DataImportWizard2 wizard) : base(wizard)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The combo repository item is created in InitializeComponent but not added to the
			// container there, so it is added here to be disposed along with the container.
			components.Add(repositoryItemColumn);

			Devart.Shell.Common.Utils.WinUtils.FixFPU();
			// Italic font used to draw DBNull cells in previewView_CustomDrawCell; Dispose
			// releases it.
			font = new System.Drawing.Font(Devart.Shell.VisualStyleConstants.FontUI, System.Drawing.FontStyle.Italic);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				font.Dispose();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private Devart.Shell.Controls.CustomGridControl previewGrid;
		private ColumnMappingControl.PreviewGridView previewView;
		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit edMemoEdit;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemColumn;
		private System.Data.DataTable sourceTable;
		private System.Data.DataTable previewDataTable;
		private System.Drawing.Font font;

		#endregion

		protected override void SetDataSource()
		{
			base.SetDataSource();

			// Runs after the base binds the target table, because the "source" column only exists
			// at that point.
			GetTargetView().Columns["source"].ColumnEdit = repositoryItemColumn;
		}

		protected internal override void LoadState()
		{
			if (previewView != null)
			{
				// Clears the old preview selection before the base reloads its state.
				previewView.ClearSelection();
			}
			base.LoadState();
		}

		protected override void CreatePreview(System.Windows.Forms.Control parent)
		{
			parent.Controls.Add(previewGrid);
		}

		protected override BackgroundTask CreatePreviewLoader()
		{
			return new DataReaderImportTask(DataImportWizard.DataImport, 50);
		}

		protected override void LoadPreviewCompleted(object result)
		{
			// The schema table is kept for AutoFill; it is null when there is no loader.
			previewDataTable = PreviewLoader == null ? null : ((DataReaderImportTask)PreviewLoader).GetSchemaTable();
			// If the result is not a DataTable, the preview and drop-down keep their old contents,
			// but the base handler still runs.
			sourceTable = result as System.Data.DataTable;

			if (sourceTable != null)
			{
				previewView.BeginUpdate();
				try
				{
					previewView.PopulateColumns(sourceTable);
					previewGrid.DataSource = sourceTable;

					// set read-only memo editor for all columns
					foreach (DevExpress.XtraGrid.Columns.GridColumn column in previewView.Columns)
					{
						column.ColumnEdit = edMemoEdit;
					}

					previewView.BestFitColumns();

					// Items are rebuilt as None followed by the source columns in order, so source
					// columns A and B give None, A, B.
					repositoryItemColumn.Items.Clear();
					// fill available columns for drop-down list
					repositoryItemColumn.Items.Add(Devart.SytaTor.DataExportImportSR.None);
					foreach (System.Data.DataColumn dataColumn in sourceTable.Columns)
					{
						repositoryItemColumn.Items.Add(dataColumn.ColumnName);
					}
				}
				finally
				{
					previewView.EndUpdate();
				}
			}
			base.LoadPreviewCompleted(result);
		}

		protected override void UpdatePreviewSelection()
		{
			// Returns early while the preview has no columns, before any load has completed.
			if (previewView.Columns.Count == 0)
				return;

			// Converts the focused row handle to a data-source index, which serves as the target
			// column index.
			int rowIndex = GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle);
			Devart.SytaTor.DataImport.ColumnMapping mapping = this.GetColumnMappings().FindByTargetIndex(rowIndex);

			// Forces a repaint so CustomDrawCell highlights the newly mapped column.
			previewView.LayoutChanged();
			if (mapping != null)
			{
				// The source index is used as the preview column index; PopulateColumns builds the
				// columns in source order and column moving is disabled.
				previewView.MakeColumnVisible(previewView.Columns[mapping.SourceColumnIndex]);
				previewView.FocusedColumn = previewView.Columns[mapping.SourceColumnIndex];
			}
		}

		protected override void UpdateMappingView(int sourceIndex, int targetIndex)
		{
			// Out-of-range indices are ignored; a negative sourceIndex means unmapped and writes
			// None.
			if (targetIndex >= GetMappingTable().Rows.Count || (sourceTable != null && sourceIndex >= sourceTable.Columns.Count))
				return;

			// update "source" column
			object source = sourceIndex < 0 ? Devart.SytaTor.DataExportImportSR.None : sourceTable.Columns[sourceIndex].ColumnName;
			GetMappingTable().Rows[targetIndex]["source"] = source;

			// update column widths
			if (sourceIndex >= 0)
			{
				UpdateMappingViewColumnWidth(sourceIndex, targetIndex);
			}
		}


		private void UpdateMappingViewColumnWidth(int sourceIndex, int targetIndex)
		{
			DevExpress.XtraGrid.Columns.GridColumn column = previewView.Columns[sourceIndex];
			// The width is measured on the caption the column has before it is reassigned below.
			int captionWidth = previewView.MeasureCaptionWidth(column);

			int bestWidth = column.GetBestWidth();
			// A two-line header made of the source name and the target type in smaller grey text,
			// which relies on AllowHtmlDrawHeaders being on.
			column.Caption = string.Format("{0}\r\n<color=#888888><size=-1>{1}</size></color>", sourceTable.Columns[sourceIndex].ColumnName, GetMappingTable().Rows[targetIndex]["type"]);

			// Takes the wider of caption plus 10 and content width: a caption of 80 and a best
			// width of 60 give 90.
			column.Width = System.Math.Max(captionWidth + 10, bestWidth);
		}

		protected override void ValidateMapping()
		{
			DataImportWizard.RemoveMappedColumn(sourceTable.Columns.Count);
		}

		protected override void UpdatePreview()
		{
		}

		protected override void AutoFill()
		{
			DataImportWizard.DataImport.InitImportColumns(previewDataTable);
		}

		protected override object[] GetColumnRow(Devart.SytaTor.IDbColumn column)
		{
			// The target column's position in the target table is the index used to find its
			// mapping.
			Devart.SytaTor.DataImport.ColumnMapping m = this.GetColumnMappings().FindByTargetIndex(this.GetTargetTable().Columns.IndexOf(column));
			string souceColumn = null;
			// Shows None when there is no mapping or no source columns have been loaded yet.
			if (m != null && sourceTable != null && sourceTable.Columns.Count > 0)
			{
				souceColumn = sourceTable.Columns[m.SourceColumnIndex].ColumnName;
			}
			else
			{
				souceColumn = Devart.SytaTor.DataExportImportSR.None;
			}
			string defaultValue = m == null ? null : m.DefaultValue;
			// The values must follow the mapping table's column order: key flag, column, type
			// text, source name, default value.
			return new object[] { IsKeyColumn(column), column, ((Devart.SytaTor.DbObjects.DbColumnType)column.DataType).GetTypeString(column.ServerInformation), souceColumn, defaultValue };
		}

		void repositoryItemColumn_EditValueChanged(object sender, System.EventArgs e)
		{
			string defaultValue = string.Empty;
			DevExpress.XtraEditors.ComboBoxEdit comboEdit = (DevExpress.XtraEditors.ComboBoxEdit)sender;
			// IndexOf returns -1 for None, so RemapColumn receives -1 and the target becomes
			// unmapped.
			int sourceColumnIndex = sourceTable.Columns.IndexOf(comboEdit.EditValue.ToString());
			int targetColumnIndex = GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle);

			this.GetColumnMappings().RemapColumn(sourceColumnIndex, targetColumnIndex);
			DataImportWizard.ReloadFormatOptions();
			Devart.SytaTor.DataImport.ColumnMapping columnMapping = this.GetColumnMappings().FindByTargetIndex(targetColumnIndex);
			System.Data.DataRow row = GetTargetView().GetDataRow(GetTargetView().FocusedRowHandle);
			// With no mapping left, an unmapped target keeps the default already typed in its row;
			// otherwise the mapping's default is used, and null becomes empty.
			if (columnMapping == null)
			{
				if (this.GetColumnMappings().GetUnmappedColumns().Contains(GetTargetTable().Columns[targetColumnIndex]))
					defaultValue = (row["defaultValue"] as string);
			}
			else
			{
				defaultValue = columnMapping.DefaultValue;
			}
			row["defaultValue"] = defaultValue ?? string.Empty;

			// Commits and closes the combo editor before the preview selection and item states are
			// refreshed.
			GetTargetView().CloseEditor();
			UpdatePreviewSelection();

			UpdateItemStates();
		}

		/// <summary>
		/// The value held when the popup opened; pressing Escape restores it.
		/// </summary>
		object lastComboBoxValue;
		void repositoryItemColumn_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			DevExpress.XtraEditors.ComboBoxEdit combo = (DevExpress.XtraEditors.ComboBoxEdit)sender;
			lastComboBoxValue = combo.EditValue;
		}

		void repositoryItemColumn_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				DevExpress.XtraEditors.ComboBoxEdit combo = (DevExpress.XtraEditors.ComboBoxEdit)sender;
				combo.EditValue = lastComboBoxValue;
			}
		}

		static public string NullDisplayText = "(null)";

		void previewView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			DevExpress.Skins.Skin currentSkin = DevExpress.Skins.CommonSkins.GetSkin(previewGrid.LookAndFeel);

			System.Drawing.Color cellBackColor = currentSkin.Colors[DevExpress.Skins.CommonColors.Window];
			System.Drawing.Color cellTextColor = currentSkin.Colors[DevExpress.Skins.CommonColors.WindowText];

			// DBNull cells get the italic font and a hatch of the text colour at alpha 30, then
			// return early so the mapping highlight is skipped.
			if (e.CellValue == System.DBNull.Value)
			{
				e.Appearance.Font = font;
				e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;

				using (System.Drawing.Drawing2D.HatchBrush fBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal, System.Drawing.Color.FromArgb(30, cellTextColor), cellBackColor))
				{
					e.Cache.FillRectangle(fBrush, e.Bounds);
				}
				return;
			}

			int rowIndex = GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle);
			Devart.SytaTor.DataImport.ColumnMapping columnMapping = this.GetColumnMappings().FindByTargetIndex(rowIndex);
			if (columnMapping == null)
				return;

			// Cells in the source column mapped to the focused target row use system highlight
			// colours.
			if (e.Column.AbsoluteIndex == columnMapping.SourceColumnIndex)
			{
				cellBackColor = System.Drawing.SystemColors.Highlight;
				cellTextColor = System.Drawing.SystemColors.HighlightText;
			}

			e.Appearance.ForeColor = cellTextColor;
			e.Appearance.BackColor = cellBackColor;
		}

		void previewView_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
		{
			if (e.Value == System.DBNull.Value)
			{
				e.DisplayText = NullDisplayText;
				return;
			}

			byte[] bytes = e.Value as byte[];
			if (bytes != null)
			{
				// Arrays over 200 bytes show a bracketed placeholder; shorter ones are shown in
				// hex. Other non-null values keep their default text.
				if (bytes.Length > 200)
				{
					e.DisplayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, "({0})", Devart.Shell.GlossaryRes.Data);
					return;
				}
				e.DisplayText = Devart.Shell.Common.Utils.MiscUtils.ToHex(bytes, true);
			}
		}

		void previewView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hit = previewView.CalcHitInfo(e.Location);
			if (hit.Column == null)
				return;
			// Matches the visible index against SourceColumnIndex, which depends on preview
			// columns keeping source order.
			Devart.SytaTor.DataImport.ColumnMapping columnMapping = this.GetColumnMappings().FirstOrDefault(m => m.SourceColumnIndex == hit.Column.VisibleIndex);
			if (columnMapping == null)
				return;
			// The target index is used directly as a row handle.
			GetTargetView().FocusedRowHandle = columnMapping.TargetColumnIndex;
		}

		/// <summary>
		/// Designer setup: the preview is read-only, with sorting, grouping, filtering and column
		/// moving turned off, so preview column positions stay equal to source indices.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.previewView = new ColumnMappingControl.PreviewGridView();
			this.previewGrid = new Devart.Shell.Controls.CustomGridControl();
			this.edMemoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.SuspendLayout();
			this.previewGrid.SuspendLayout();
			// 
			// edMemoEdit
			// 
			this.edMemoEdit.Name = "edMemoEdit";
			this.edMemoEdit.ReadOnly = true;
			// 
			// previewGrid
			// 
			this.previewGrid.CurrentPageOffset = 0;
			this.previewGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.previewGrid.EditImmediatelly = false;
			this.previewGrid.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
			this.previewGrid.Location = new System.Drawing.Point(0, 24);
			this.previewGrid.MainView = this.previewView;
			this.previewGrid.Name = "previewGrid";
			this.previewGrid.PopupMenu = null;
			this.previewGrid.Size = new System.Drawing.Size(496, 191);
			this.previewGrid.TabIndex = 100;
			this.previewGrid.UseDisabledStatePainter = false;
			// 
			// previewView
			// 
			this.previewView.Appearance.HeaderPanel.Options.UseTextOptions = true;
			this.previewView.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.previewView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.previewView.ColumnPanelRowHeight = 24;
			this.previewView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			this.previewView.GridControl = this.previewGrid;
			this.previewView.IndicatorWidth = 36;
			this.previewView.Name = "previewView";
			this.previewView.OptionsBehavior.AllowIncrementalSearch = false;
			this.previewView.OptionsBehavior.Editable = false;
			this.previewView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDown;
			this.previewView.OptionsBehavior.FocusLeaveOnTab = true;
			this.previewView.OptionsCustomization.AllowColumnMoving = false;
			this.previewView.OptionsCustomization.AllowFilter = false;
			this.previewView.OptionsCustomization.AllowGroup = false;
			this.previewView.OptionsCustomization.AllowSort = false;
			this.previewView.OptionsHint.ShowCellHints = true;
			this.previewView.OptionsMenu.EnableColumnMenu = false;
			this.previewView.OptionsMenu.EnableFooterMenu = false;
			this.previewView.OptionsMenu.EnableGroupPanelMenu = false;
			this.previewView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.previewView.OptionsSelection.EnableAppearanceFocusedRow = false;
			this.previewView.OptionsSelection.EnableAppearanceHideSelection = false;
			this.previewView.OptionsView.AllowHtmlDrawHeaders = true;
			this.previewView.OptionsView.ColumnAutoWidth = false;
			this.previewView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			this.previewView.OptionsView.ShowGroupPanel = false;
			this.previewView.OptionsView.ShowIndicator = false;
			this.previewView.OptionsView.RowAutoHeight = true;
			this.previewView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.previewView_CustomColumnDisplayText);
			this.previewView.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.previewView_CustomDrawColumnHeader);
			this.previewView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.previewView_CustomDrawCell);
			this.previewView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.previewView_MouseDown);
			// 
			// repositoryItemColumn
			// 
			this.repositoryItemColumn = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.repositoryItemColumn.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.repositoryItemColumn.Name = "repositoryItemColumn";
			this.repositoryItemColumn.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.repositoryItemColumn_QueryPopUp);
			this.repositoryItemColumn.EditValueChanged += new System.EventHandler(this.repositoryItemColumn_EditValueChanged);
			this.repositoryItemColumn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.repositoryItemColumn_KeyDown);
			// 
			// DataImportGridMappingControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DataImportGridMappingControl";
			this.Size = new System.Drawing.Size(488, 344);
			this.previewGrid.ResumeLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// The focused column header is painted in the Hot state, then the old state is restored
		/// and Handled skips the default drawing.
		/// </summary>
		void previewView_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
		{
			if (e.Column == null)
				return;
			DevExpress.Skins.Skin skin = DevExpress.Skins.CommonSkins.GetSkin(previewGrid.LookAndFeel);
			e.Appearance.BackColor = skin.Colors[DevExpress.Skins.CommonColors.Control];
			e.Appearance.ForeColor = skin.Colors[DevExpress.Skins.CommonColors.ControlText];

			if (e.Column == previewView.FocusedColumn)
			{
				DevExpress.Utils.Drawing.ObjectState state = e.Info.State;
				e.Info.State = DevExpress.Utils.Drawing.ObjectState.Hot;
				e.Painter.DrawObject(e.Info);
				e.Info.State = state;
				e.Handled = true;
			}
		}
		/// <summary>
		/// Grid view that can measure the first line of a column caption.
		/// </summary>
		private class PreviewGridView : Devart.Shell.Controls.CustomGridView
		{
			public int MeasureCaptionWidth(DevExpress.XtraGrid.Columns.GridColumn column)
			{
				if (string.IsNullOrEmpty(column.Caption))
					return 0;

				System.Drawing.Graphics g = ViewInfo.GInfo.AddGraphics(null);
				try
				{
					// Splits on CR and LF, keeps the first line and appends "00" as padding. The
					// Graphics object is always released in finally.
					string s = column.Caption.Split(System.Environment.NewLine.ToCharArray())[0] + "00";
					return (int)g.MeasureString(s, GridControl.Font).Width;
				}
				finally
				{
					ViewInfo.GInfo.ReleaseGraphics();
				}
			}
		}
	}
}
