/*
 * Maps fixed-width or marker-split text columns onto target table columns in an import wizard
 * page. Markers on a line preview divide it into ranges, each a character span from X1 to X2, and
 * each grid row for a target column can be bound to one range. Edits go both ways: pressing Map
 * binds the selected range to the focused row, and typing a position or length in the grid moves,
 * adds or removes markers and remaps the row. SaveState writes the marker positions back to the
 * import options, and any marker edit switches splitting to Custom and signals the wizard. The
 * combo box classes draw target column names with key suffixes and icons.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Devart.Shell;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DataImport;
using Devart.SytaTor;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;
using DbColumn = Devart.SytaTor.DbObjects.DbColumn;

namespace DataImportWizards;

/// <summary>
/// Primary is tested before unique, so a column that is both shows only the primary suffix and
/// icon.
/// </summary>
internal class ColumnImageComboBoxViewInfo : ImageComboBoxEditViewInfo
{
	public ColumnImageComboBoxViewInfo(DevExpress.XtraEditors.Repository.RepositoryItem item) : base(item) { }

	/// <summary>
	/// Assumes the editor value is always a DbColumn.
	/// </summary>
	public override string DisplayText => FormatColumnName((DbColumn)EditValue);
	/// <summary>
	/// Returns -1 when the column is neither primary nor unique, so no icon is drawn for it.
	/// </summary>
	public override int ImageIndex => ((DbColumn)EditValue) switch
	{
		var c when c.IsPrimary => ServiceManager.Images.GetImageIndex(1014),
		var c when c.IsUnique => ServiceManager.Images.GetImageIndex(1016),
		_ => -1
	};
	private static string FormatColumnName(DbColumn c) => c switch
	{
		var x when x.IsPrimary => $"{x.Name} ({DbStringsRes.PrimaryKeyAbbr})",
		var x when x.IsUnique => $"{x.Name} ({DbStringsRes.UniqueKeyAbbr})",
		_ => c.Name
	};
}

internal class ColumnImageComboBoxItem : DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox
{
	/// <summary>
	/// Registers the repository item with ImageComboBoxEdit, the custom view info and the standard
	/// painter, so the editor shows the overridden text and image.
	/// </summary>
	public static readonly DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClass = new("NameRepositoryItemImageComboBox", typeof(ImageComboBoxEdit), typeof(ColumnImageComboBoxItem), typeof(ColumnImageComboBoxViewInfo), new DevExpress.XtraEditors.Drawing.ImageComboBoxEditPainter(), true, DevExpress.XtraEditors.Registrator.EditImageIndexes.ImageComboBoxEdit, typeof(DevExpress.Accessibility.ComboBoxEditAccessible));
	protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo => EditorClass;
}

internal class TextMappingPage : DataImportMappingControl
{
	private InfoPanel panelInfo;
	private UserControl buttonPanel;
	private SimpleButton btMap, btUnmap;
	private ToolTip toolTip;
	private TextPreviewControl preview;
	/// <summary>
	/// Set by the range change and delete handlers; cleared after a preview reload and in
	/// SaveState.
	/// </summary>
	private bool markersChanged = false;
	/// <summary>
	/// Built from the header row; index i matches preview range i. Stays null when no header has
	/// been loaded.
	/// </summary>
	private List<DataColumn> sourceColumns;

	public TextMappingPage(DataImportWizard2 ipc) : base(ipc)
	{
		InitializeComponent(); ApplyResources(); InitializeImages();
		// For Russian UI culture, the Map button is widened by 5 pixels and Unmap is moved so the
		// 5 pixel gap between them stays.
		if (ServiceManager.Shell != null && string.Compare(ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.OrdinalIgnoreCase) == 0)
		{
			btMap.Width = 80;
			btUnmap.Location = new Point(btMap.Right + 5, 5);
		}
	}

	private TextImportOptions Options => (TextImportOptions)DataImportWizard.DataImport.Options;

	protected override void CreatePreview(Control control)
	{
		// Creates the preview only once, so its event handlers are never subscribed twice.
		if (preview != null) return;
		preview = new TextPreviewControl { MarkerColor = SystemColors.ControlDarkDark, Dock = DockStyle.Fill };
		preview.RangeChanged += OnRangeChanged; preview.RangeDeleted += OnRangeDeleted; preview.SelectedRangeChanged += OnSelectedRangeChanged;
		// The preview fills the space left by the button panel docked at the top and the info
		// panel docked at the bottom.
		control.Controls.Add(preview); control.Controls.Add(buttonPanel); control.Controls.Add(panelInfo);
	}

	protected override BackgroundTask CreatePreviewLoader() => new TextPreviewLoader(Options);

	protected override void LoadPreviewCompleted(object result)
	{
		if (result is IList<string> lines)
		{
			// RangeDeleted is detached while lines and markers are replaced, so reloading does not
			// strip mappings or set markersChanged.
			preview.RangeDeleted -= OnRangeDeleted;
			preview.Lines = lines;
			// With a header, the preview treats its first line as the header. Source columns are
			// read only when at least two markers exist, that is, when at least one range exists.
			if (Options.HeaderPosition > 0)
			{
				preview.HeaderPosition = 1;
				if (Options.Markers.Length > 1) LoadSourceColumns();
			}
			else preview.HeaderPosition = 0;
			preview.CopyMarkers(Options.Markers);
			markersChanged = false; preview.RangeDeleted += OnRangeDeleted;
		}
		base.LoadPreviewCompleted(result);
	}

	protected override void SetDataSource()
	{
		base.SetDataSource();
		// The source column is hidden and read-only, while position and length stay editable.
		GetTargetView().Columns["source"].OptionsColumn.AllowEdit = false;
		GetTargetView().Columns["source"].Visible = false; GetTargetView().Columns["position"].Width = 50; GetTargetView().Columns["length"].Width = 50;
	}

	protected override void FillMapping(bool storeErrors)
	{
		// Saves markers first so the marker count checked below is current.
		SaveState();
		// Fixed-width and custom splitting need two markers to form a range. The method throws
		// only when errors are stored; otherwise it returns without building mappings.
		if (Options.Markers.Length < 2 && (Options.ColumnSplittingType == TextImportColumnSplitting.FixedWidth || Options.ColumnSplittingType == TextImportColumnSplitting.Custom))
		{
			if (storeErrors) throw new MessageException(DataExportImportSR.ErrorNoMarkersInText);
			return;
		}
		if (Options.HeaderPosition > 0) LoadSourceColumns();
		base.FillMapping(storeErrors);
	}

	protected internal override void SaveState()
	{
		base.SaveState();
		if (markersChanged)
		{
			// Any marker edit turns the split mode into Custom and makes the wizard recompute its
			// page sequence.
			Options.ColumnSplittingType = TextImportColumnSplitting.Custom;
			DataImportWizard.ChangeSequence(); markersChanged = false;
		}
		SaveMarkers();
	}

	protected override void UpdateControls() { btMap.Enabled = CanMapColumn(); btUnmap.Enabled = CanUnmapColumn(); base.UpdateControls(); }

	protected override DataTable CreateDataTable()
	{
		// Column order must match the array order returned by GetColumnRow.
		var dt = new DataTable { Locale = CultureInfo.InvariantCulture };
		dt.Columns.Add("customKey", typeof(bool)).Caption = GlossaryRes.Key;
		dt.Columns.Add("column", typeof(object)).Caption = DataExportImportSR.NameColumnCaption;
		dt.Columns.Add("type", typeof(string)).Caption = DataExportImportSR.TypeColumnCaption;
		dt.Columns.Add("source", typeof(string)).Caption = DataExportImportSR.SourceColumnCaption;
		dt.Columns.Add("position", typeof(int)).Caption = DataExportImportSR.PositionColumnCaption;
		dt.Columns.Add("length", typeof(int)).Caption = DataExportImportSR.LengthColumnCaption;
		dt.Columns.Add("defaultValue", typeof(string)).Caption = DataExportImportSR.DefaultValue;
		return dt;
	}

	protected override object[] GetColumnRow(IDbColumn column)
	{
		object position = DBNull.Value, length = DBNull.Value;
		int index = GetTargetTable().Columns.IndexOf(column);
		var mapping = GetColumnMappings().FindByTargetIndex(index);
		// A range from X1=10 to X2=25 yields position 10 and length 15. Unmapped rows keep DBNull
		// in both.
		if (mapping != null) { var r = preview.Ranges[mapping.SourceColumnIndex]; position = r.X1; length = r.X2 - r.X1; }
		// The source cell is left null here; UpdateMappingView fills it.
		return new object[] { IsKeyColumn(column), column, ((DbColumnType)column.DataType).GetTypeString(column.ServerInformation), null, position, length, mapping?.DefaultValue };
	}

	protected override void MapColumn()
	{
		// SelectedRange is non-null here because the Map button is enabled only when CanMapColumn
		// holds.
		int rangeIndex = preview.Ranges.IndexOf(preview.SelectedRange);
		int rowIndex = GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle);
		preview.SelectedRange.Name = ((IDbObject)GetMappingTable().Rows[rowIndex]["column"]).Name;
		GetColumnMappings().RemapColumn(rangeIndex, rowIndex); DataImportWizard.ReloadFormatOptions(); UpdateMappingView(rangeIndex, rowIndex);
		GetTargetView().LayoutChanged();
		// Moves focus to the next unmapped row. If focus actually moves, the selection is cleared
		// so the next Map needs a new range.
		int oldH = GetTargetView().FocusedRowHandle; GetTargetView().FocusedRowHandle = GetTargetView().GetRowHandle(FindNextUnmappedRow());
		if (oldH != GetTargetView().FocusedRowHandle) preview.SelectedRange = null;
		UpdateControls();
	}

	protected override void UnmapColumn()
	{
		// Assumes a mapping exists for the focused row, which CanUnmapColumn ensures before Unmap
		// is enabled.
		int rowIndex = GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle);
		UpdateMappingView(-1, rowIndex);
		var mapping = GetColumnMappings().FindByTargetIndex(rowIndex); preview.Ranges[mapping.SourceColumnIndex].Name = string.Empty;
		GetColumnMappings().RemoveByTargetIndex(rowIndex); DataImportWizard.ReloadFormatOptions(); UpdateControls();
	}

	/// <summary>
	/// Refreshes every row mapped to the range, since more than one mapping can share a source
	/// index.
	/// </summary>
	private void RefreshRangeMappings(int rangeIndex) { foreach (var m in GetColumnMappings()) { if (m.SourceColumnIndex == rangeIndex) UpdateMappingView(m.SourceColumnIndex, m.TargetColumnIndex); } }

	protected override void UpdateMappingView(int rangeIndex, int rowIndex)
	{
		if (rowIndex > GetMappingTable().Rows.Count) return;
		// A range index below zero means unmapped, so both cells become DBNull.
		object position = rangeIndex < 0 ? DBNull.Value : preview.Ranges[rangeIndex].X1;
		object length = rangeIndex < 0 ? DBNull.Value : preview.Ranges[rangeIndex].X2 - (int)position;
		// For a mapped range with no header caption available, the existing source cell is kept.
		if (rangeIndex >= 0 && sourceColumns != null && rangeIndex < sourceColumns.Count) GetMappingTable().Rows[rowIndex]["source"] = sourceColumns[rangeIndex].Caption;
		else if (rangeIndex < 0) GetMappingTable().Rows[rowIndex]["source"] = DBNull.Value;
		GetMappingTable().Rows[rowIndex]["position"] = position; GetMappingTable().Rows[rowIndex]["length"] = length;
	}

	/// <summary>
	/// Labels each mapped range with its target column name.
	/// </summary>
	protected override void UpdatePreview() { foreach (var mapping in GetColumnMappings()) preview.Ranges[mapping.SourceColumnIndex].Name = ((IDbObject)GetMappingTable().Rows[mapping.TargetColumnIndex]["column"]).Name; }
	protected override void ValidateMapping() => DataImportWizard.RemoveMappedColumn(preview.Ranges.Count);
	/// <summary>
	/// Also needs a split mode other than the default and a selected range.
	/// </summary>
	protected override bool CanMapColumn() => base.CanMapColumn() && Options.ColumnSplittingType != default(TextImportColumnSplitting) && preview.SelectedRange != null;

	protected override void DeleteColumn()
	{
		int rowIndex = GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle);
		var mapping = GetColumnMappings().FindByTargetIndex(rowIndex);
		// Clears the range label before the base call, because the mapping is gone after it.
		if (mapping != null) preview.Ranges[mapping.SourceColumnIndex].Name = string.Empty;
		base.DeleteColumn();
	}

	protected override void ClearMapping()
	{
		base.ClearMapping(); preview.Ranges.ForEach(range => range.Name = string.Empty);
	}

	protected override void UpdatePreviewSelection()
	{
		int rowIndex = GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle);
		var mapping = GetColumnMappings().FindByTargetIndex(rowIndex);
		// Keeps the preview selection in step with the focused grid row and scrolls the range into
		// view.
		if (mapping != null) { preview.SelectedRange = preview.Ranges[mapping.SourceColumnIndex]; preview.ScrollToRange(preview.SelectedRange); }
		else preview.SelectedRange = null;
	}

	protected override void OnCellValueChanged(CellValueChangedEventArgs e)
	{
		base.OnCellValueChanged(e);
		// Only position and length edits affect ranges.
		if (e.Column.Name != "length" && e.Column.Name != "position") return;
		int rowIndex = GetTargetView().GetDataSourceRowIndex(e.RowHandle);
		DataRow row = GetMappingTable().Rows[rowIndex];
		var mapping = GetColumnMappings().FindByTargetIndex(rowIndex);
		if (mapping != null)
		{
			Range range = preview.Ranges[mapping.SourceColumnIndex];
			int oldPosition = range.X1, newValue = (int)e.Value;
			// Mapped row: a new position moves the range and keeps its length; for example, 10..25
			// moved to 12 becomes 12..27. A length edit sets X2 to X1 plus the new length.
			if (e.Column.Name == "position")
			{
				// A range starting at 0 is not moved. Instead a marker is added at the new
				// position, and the row is remapped to the range that starts there, taking that
				// range's length.
				if (range.X1 == 0)
				{
					preview.AddMarker(newValue);
					for (int i = 0; i < preview.Ranges.Count; ++i)
						if (preview.Ranges[i].X1 == newValue) { row["length"] = preview.Ranges[i].X2 - preview.Ranges[i].X1; GetColumnMappings().ReplaceSourceColumn(mapping, i); DataImportWizard.ReloadFormatOptions(); preview.Ranges[i].Name = ((IDbObject)GetMappingTable().Rows[rowIndex]["column"]).Name; UpdatePreviewSelection(); }
				}
				else { range.X1 = newValue; range.X2 += range.X1 - oldPosition; }
			}
			else { range.X2 = oldPosition + newValue; }
			// Unmapped row: once both position and length are set, markers are placed to form
			// exactly that range.
			return;
		}
		if (row["position"] == DBNull.Value || row["length"] == DBNull.Value) return;
		// Position 5 with length 10 gives end 15.
		int p = (int)row["position"], end = p + (int)row["length"];
		// Markers strictly inside the span are removed. Setting i to -1 restarts the scan after
		// each removal because the list shifts.
		for (int i = 0; i < preview.Markers.Count; ++i)
			if (preview.Markers[i].Position > p && preview.Markers[i].Position < end) { Marker marker = preview.Markers[i]; preview.Markers.RemoveAt(i); marker.Dispose(); i = -1; }
		// Markers at both ends ensure a range from p to end exists.
		preview.AddMarker(p); preview.AddMarker(end);
		int rangeIndex = -1;
		for (int i = 0; i < preview.Ranges.Count; ++i) if (preview.Ranges[i].X1 == p && preview.Ranges[i].X2 == end) { rangeIndex = i; break; }
		// Throws if adding the two markers did not produce a range with exactly these bounds.
		if (rangeIndex < 0) throw new ArgumentException("Range not found.");
		GetColumnMappings().RemapColumn(rangeIndex, rowIndex); DataImportWizard.ReloadFormatOptions();
		preview.Ranges[rangeIndex].Name = ((IDbObject)GetMappingTable().Rows[rowIndex]["column"]).Name; UpdatePreviewSelection();
	}

	internal void LoadSourceColumns()
	{
		// Rebuilt on each call from the schema rows, using each row's column name and data type.
		sourceColumns = new List<DataColumn>();
		foreach (DataRow row in DataImportWizard.DataImport.GetSourceColumnsBuilder().Rows)
			sourceColumns.Add(new DataColumn(row.Field<string>(SchemaTableColumn.ColumnName), row.Field<Type>(SchemaTableColumn.DataType)));
	}

	/// <summary>
	/// Literal texts set here are replaced by ApplyResources, which the constructor calls next.
	/// </summary>
	private void InitializeComponent() { panelInfo = new InfoPanel(); buttonPanel = new UserControl(); btMap = new SimpleButton(); btUnmap = new SimpleButton(); toolTip = new ToolTip(); SuspendLayout(); panelInfo.Visible = true; panelInfo.Location = new Point(0, 0); panelInfo.Dock = DockStyle.Bottom; panelInfo.Name = "panelInfo"; panelInfo.Height = 18; panelInfo.BackColor = SystemColors.Info; panelInfo.Text = "Double click on preview adds/removes a marker. Single click selects a range between two markers."; btMap.Location = new Point(5, 5); btMap.Width = 75; btMap.Click += OnMapClick; btMap.Text = "&Map"; btUnmap.Location = new Point(85, 5); btUnmap.Width = 75; btUnmap.Click += OnUnmapClick; btUnmap.Text = "&Unmap"; buttonPanel.Size = new Size(200, 32); buttonPanel.Dock = DockStyle.Top; buttonPanel.Controls.AddRange(new Control[] { btMap, btUnmap }); toolTip.Active = true; toolTip.SetToolTip(btMap, "Map selected column to the selected range"); toolTip.SetToolTip(btUnmap, "Remove mapping for selected column"); AutoScaleDimensions = new SizeF(6f, 13f); AutoScaleMode = AutoScaleMode.Font; Name = "DataImportTextMappingPage"; ResumeLayout(); }
	private void ApplyResources() { btMap.Text = DataExportImportRes.DataImportTextMappingControl_btMap_Text; btUnmap.Text = DataExportImportRes.DataImportTextMappingControl_btUnmap_Text; toolTip.SetToolTip(btMap, DataExportImportRes.DataImportTextMappingControl_toolTip_SetToolTip_btMap); toolTip.SetToolTip(btUnmap, DataExportImportRes.DataImportTextMappingControl_toolTip_SetToolTip_btUnmap); panelInfo.Text = DataExportImportRes.DataImportTextMappingControl_panelInfo_Text; }
	/// <summary>
	/// The info icon is set only when an image repository service is registered.
	/// </summary>
	private void InitializeImages() { if (!ServiceManager.IsServiceRegistered<IImageRepository>()) return; panelInfo.SetImageIndex(ServiceManager.Images.GetImageIndex(22)); }
	/// <summary>
	/// Ignored until the mapping table exists. Mappings on the deleted range are taken out and
	/// their rows cleared, and the change is recorded for SaveState.
	/// </summary>
	private void OnRangeDeleted(object sender, RangeChangedEventArgs e) { if (GetMappingTable() == null) return; foreach (var mapping in GetColumnMappings().ExtractRangeMappings(e.Range, preview.Ranges)) UpdateMappingView(-1, mapping.TargetColumnIndex); DataImportWizard.ReloadFormatOptions(); markersChanged = true; UpdateControls(); }
	/// <summary>
	/// Clears the header caption for the changed range because its text no longer matches the span,
	/// then refreshes the rows mapped to it.
	/// </summary>
	private void OnRangeChanged(object sender, RangeChangedEventArgs e) { if (e.RangeIndex >= 0 && sourceColumns != null && sourceColumns.Count > e.RangeIndex) sourceColumns[e.RangeIndex].Caption = string.Empty; RefreshRangeMappings(e.RangeIndex); markersChanged = true; }
	private void OnSelectedRangeChanged(object sender, EventArgs e) { UpdateControls(); }
	private void OnUnmapClick(object sender, EventArgs e) => UnmapColumn();
	private void OnMapClick(object sender, EventArgs e) => MapColumn();
	/// <summary>
	/// Stores marker positions in preview order into the options.
	/// </summary>
	private void SaveMarkers() { int[] markers = new int[preview.Markers.Count]; for (int i = 0; i < preview.Markers.Count; i++) markers[i] = preview.Markers[i].Position; Options.Markers = markers; }
	private bool CanUnmapColumn() { return GetColumnMappings().FindByTargetIndex(GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle)) != null; }
	/// <summary>
	/// Scans from the focused row, itself included, to the end, then wraps to the start. It returns
	/// the focused row if all rows are mapped. For example, with 5 columns, focus on row 3 and rows
	/// 0 and 3 mapped, it returns 4.
	/// </summary>
	private int FindNextUnmappedRow() { for (int i = GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle); i < GetTargetTable().Columns.Count; i++) if (GetColumnMappings().FindByTargetIndex(i) == null) return i; for (int i = 0; i < GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle); i++) if (GetColumnMappings().FindByTargetIndex(i) == null) return i; return GetTargetView().GetDataSourceRowIndex(GetTargetView().FocusedRowHandle); }
}
