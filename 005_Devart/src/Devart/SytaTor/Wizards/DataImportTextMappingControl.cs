/*
 * A wizard page for text import in which the user links ranges of a text preview to target table
 * columns. Markers in the preview split each line into ranges, and each range acts as a source
 * column. The grid shows each target column's mapped position and length. Edits made in the
 * preview update the grid rows and the map, and edits to position or length cells move ranges or
 * add markers. SaveState writes the marker positions back into the import options. Most members
 * use the preview field, so CreatePreview must run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;

using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Wizards;
using Devart.Shell;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Represents a page to map text columns to database columns.
	/// </summary>
	internal class DataImportTextMappingControl : DataImportMappingControl
	{
		/// <summary>
		/// Initializes a new instance of the <b>DataImportTextMappingControl</b> class.
		/// </summary>
		public DataImportTextMappingControl(DataImportWizard wizard)
            : base(wizard)
		{
			this.InitializeComponent();
			this.ApplyResources();
			this.CreateImages();
            // In Russian culture the Map button is widened to 80 pixels, and Unmap is moved so the
            // 5-pixel gap between the buttons stays.
            if (ServiceManager.Shell != null && String.Compare(ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.OrdinalIgnoreCase) == 0)
			{
				this.buttonMap.Width = 80;
				this.buttonUnmap.Location = new Point(this.buttonMap.Right + 5, 5);
			}
		}

        /// <summary>
        /// Casts the wizard's options, so any options object that is not TextImportOptions throws
        /// InvalidCastException here.
        /// </summary>
        private TextImportOptions Options
		{
			get { return (TextImportOptions)this.DataImportWizard.DataImport.Options; }
		}

		protected override void CreatePreview(Control previewContainer)
		{
			// Returns early on repeat calls, which avoids adding a second preview and subscribing
			// its handlers twice.
			if (preview != null)
				return;

			this.preview = new TextPreviewControl();
			this.preview.MarkerColor = SystemColors.ControlDarkDark;
			this.preview.Dock = DockStyle.Fill;
			this.preview.RangeChanged += new EventHandler<RangeChangedEventArgs>(PreviewView_RangeChanged);
			this.preview.RangeDeleted += new EventHandler<RangeChangedEventArgs>(PreviewView_RangeDeleted);
			this.preview.SelectedRangeChanged += new EventHandler(PreviewView_SelectedRangeChanged);
			// The Fill preview is added before the docked panels, so under WinForms docking order
			// the Top button panel and the Bottom info panel take their edges first and the
			// preview fills the rest.
			previewContainer.Controls.Add(this.preview);
			previewContainer.Controls.Add(this.panelButtons);
            previewContainer.Controls.Add(this.panelInfo);
		}

		protected override PreviewLoader CreatePreviewLoader()
		{
			return new TextPreviewLoader(this.Options);
		}

		protected override void LoadPreviewCompleted(object data)
		{
			IList<string> lines = data as IList<string>;
			if (lines != null)
			{
				// RangeDeleted is detached while lines and markers are replaced, so rebuilding
				// ranges neither remaps columns nor sets rangesChanged.
				this.preview.RangeDeleted -= new EventHandler<RangeChangedEventArgs>(this.PreviewView_RangeDeleted);
				this.preview.Lines = lines;
				// Any header position shows the header as preview row 1. Preview columns are built
				// only when there are at least two markers, which is enough to form a range.
				if (this.Options.HeaderPosition > 0)
				{
					this.preview.HeaderPosition = 1;
					if (this.Options.Markers.Length > 1)
                        this.InitializePreviewColumns();
				}
				else
					this.preview.HeaderPosition = 0;
				this.preview.CopyMarkers(this.Options.Markers);
				// Markers loaded from the options are not user edits, so the flag is cleared
				// before the handler is reattached.
				rangesChanged = false;
				this.preview.RangeDeleted += new EventHandler<RangeChangedEventArgs>(this.PreviewView_RangeDeleted);
			}
			base.LoadPreviewCompleted(data);
		}

		protected override void SetDataSource()
		{
            base.SetDataSource();
			this.TargetView.Columns[colSource].OptionsColumn.AllowEdit = false;
			this.TargetView.Columns[colSource].Visible = false;
			this.TargetView.Columns["position"].Width = 50;
			this.TargetView.Columns["length"].Width = 50;
		}

		protected override void FillMapping(bool manual)
		{
			// Saving first copies the current preview markers into Options, and the count check
			// below relies on that.
			this.SaveState();
			if (this.Options.Markers.Length < 2)
			{
				// With fewer than two markers, fixed-width and custom splitting have no range to
				// map. A manual request reports an error, while an automatic one just returns.
				// Delimited splitting goes on to the base mapping.
				if (this.Options.ColumnSplittingType == TextImportColumnSplitting.FixedWidth ||
                    this.Options.ColumnSplittingType == TextImportColumnSplitting.Custom)
				{
					if (manual)
						throw new MessageException(DataExportImportSR.ErrorNoMarkersInText);
					return;
				}
			}

			if (this.Options.HeaderPosition > 0)
				this.InitializePreviewColumns();
			base.FillMapping(manual);
		}

		protected internal override void SaveState()
		{
			base.SaveState();
			// After user edits to ranges, the splitting mode becomes Custom and the wizard is told
			// its page sequence changed. Markers are saved in every case.
			if (this.rangesChanged)
			{
				this.Options.ColumnSplittingType = TextImportColumnSplitting.Custom;
				this.DataImportWizard.ChangeSequence();
				this.rangesChanged = false;
			}
			this.SaveMarkers();
		}

		protected override void UpdateControls()
		{
			this.buttonMap.Enabled = this.CanMapColumn();
			this.buttonUnmap.Enabled = this.IsColumnMapped();
			base.UpdateControls();
		}

		protected override DataTable CreateDataTable()
		{
			// The column order must match the array built in GetColumnRow, because rows are added
			// positionally.
			var table = new DataTable();
			table.Locale = System.Globalization.CultureInfo.InvariantCulture;
			table.Columns.Add(colCustomKey, typeof(bool)).Caption = GlossaryRes.Key;
			table.Columns.Add(colColumn, typeof(object)).Caption = DataExportImportSR.NameColumnCaption;
			table.Columns.Add(colType, typeof(string)).Caption = DataExportImportSR.TypeColumnCaption;
			table.Columns.Add(colSource, typeof(string)).Caption = DataExportImportSR.SourceColumnCaption;
			table.Columns.Add("position", typeof(int)).Caption = DataExportImportSR.PositionColumnCaption;
			table.Columns.Add("length", typeof(int)).Caption = DataExportImportSR.LengthColumnCaption;
			table.Columns.Add(colDefaultValue, typeof(string)).Caption = DataExportImportSR.DefaultValue;
			return table;
		}

		/// <summary>
		/// Position is the range start and length is its width. For example, a range with X1=4 and
		/// X2=10 gives position 4 and length 6. An unmapped column gets DBNull in both cells, and
		/// the source slot is left null.
		/// </summary>
		protected override object[] GetColumnRow(IDbColumn column)
		{
			object pos = DBNull.Value;
			object len = DBNull.Value;
			int index = this.Target.Columns.IndexOf(column);
			ColumnMapping mapping = this.Map.GetByTarget(index);
			if (mapping != null)
			{
				Range range = this.preview.Ranges[mapping.SourceColumnIndex];
				pos = range.X1;
				len = range.X2 - range.X1;
			}
            string def = mapping == null ? null : mapping.DefaultValue;
            return new object[] { 
                this.GetColumnIsKeyValue(column),
                column, 
                ((DbColumnType)column.DataType).GetTypeString(column.ServerInformation),
			    null,
				pos,
				len,
                def
			};
		}

		protected override void MapColumn()
		{
			// The selected range and the focused grid row form the pair to map. The range is named
			// after the target column so the preview labels it.
			int sourceIndex = this.preview.Ranges.IndexOf(this.preview.SelectedRange);
			int targetIndex = ((ColumnView)this.TargetView).GetDataSourceRowIndex(this.TargetView.FocusedRowHandle);
			this.preview.SelectedRange.Name = ((IDbColumn)this.TargetColumnsTable.Rows[targetIndex][colColumn]).Name;

			this.Map.Remap(sourceIndex, targetIndex);
			this.DataImportWizard.OnMappingChanged();

			this.UpdateMappingView(sourceIndex, targetIndex);
			this.TargetView.LayoutChanged();
			// After mapping, focus jumps to the next unmapped target row. If focus moved, the
			// selection is cleared so the next mapping needs a fresh range.
			int curFocRow = this.TargetView.FocusedRowHandle;
			this.TargetView.FocusedRowHandle = this.TargetView.GetRowHandle(this.GetIndexToFocus());
			if (curFocRow != this.TargetView.FocusedRowHandle)
				this.preview.SelectedRange = null;
			this.UpdateControls();
		}

		protected override void UnmapColumn()
		{
			// Reads the mapping without a null check. The Unmap button is enabled only when
			// IsColumnMapped is true. The grid cells are cleared before the map entry is removed.
			int targetIndex = ((ColumnView)this.TargetView).GetDataSourceRowIndex(this.TargetView.FocusedRowHandle);
			this.UpdateMappingView(-1, targetIndex);
			ColumnMapping mapping = this.Map.GetByTarget(targetIndex);
			this.preview.Ranges[mapping.SourceColumnIndex].Name = string.Empty;
			this.Map.RemoveByTarget(targetIndex);
			this.DataImportWizard.OnMappingChanged();
			this.UpdateControls();
		}

		/// <summary>
		/// Refreshes the grid row of every mapping whose source is the given range index.
		/// </summary>
		private void UpdatePreviewSelection(int sourceIndex)
		{
			foreach (ColumnMapping mapping in this.Map)
			{
				if (mapping.SourceColumnIndex == sourceIndex)
					this.UpdateMappingView(mapping.SourceColumnIndex, mapping.TargetColumnIndex);
			}
		}

		/// <summary>
		/// An index of -1 clears the source, position and length cells. A non-negative index fills
		/// position and length, and sets the source caption only when previewColumns covers that
		/// index.
		/// </summary>
		protected override void UpdateMappingView(int sourceIndex, int targetIndex)
		{
			if (targetIndex > this.TargetColumnsTable.Rows.Count)
				return;

			object pos = (sourceIndex < 0) ? DBNull.Value : (object)this.preview.Ranges[sourceIndex].X1;
			object len = (sourceIndex < 0) ? DBNull.Value : (object)(this.preview.Ranges[sourceIndex].X2 - (int)pos);

			if (sourceIndex >= 0 && this.previewColumns != null && sourceIndex < this.previewColumns.Count)
				this.TargetColumnsTable.Rows[targetIndex][colSource] = this.previewColumns[sourceIndex].Caption;
			else if (sourceIndex < 0)
				this.TargetColumnsTable.Rows[targetIndex][colSource] = DBNull.Value;

			this.TargetColumnsTable.Rows[targetIndex]["position"] = pos;
			this.TargetColumnsTable.Rows[targetIndex]["length"] = len;
		}

		/// <summary>
		/// Renames every mapped range after its target column.
		/// </summary>
		protected override void UpdatePreview()
		{
			foreach (ColumnMapping mapping in this.Map)
				this.preview.Ranges[mapping.SourceColumnIndex].Name = ((IDbColumn)this.TargetColumnsTable.Rows[mapping.TargetColumnIndex][colColumn]).Name;
		}

		protected override void ValidateMapping()
		{
			this.DataImportWizard.ValidateMapping(this.preview.Ranges.Count);
		}

		protected override bool CanMapColumn()
		{
			// Mapping by hand is disabled in delimited mode and whenever no range is selected.
			return base.CanMapColumn() && this.Options.ColumnSplittingType != TextImportColumnSplitting.Delimited && this.preview.SelectedRange != null;
		}

		protected override void DeleteColumn()
		{
			// The range's label is cleared before the base class removes the target column's
			// mapping.
			int targetIndex = ((ColumnView)this.TargetView).GetDataSourceRowIndex(this.TargetView.FocusedRowHandle);
			ColumnMapping mapping = this.Map.GetByTarget(targetIndex);
			if (mapping != null)
				this.preview.Ranges[mapping.SourceColumnIndex].Name = string.Empty;
			base.DeleteColumn();
		}

		protected override void ClearMapping()
		{
			base.ClearMapping();
			this.preview.Ranges.ForEach(r => r.Name = string.Empty);
		}

		protected override void UpdatePreviewSelection()
		{
			// Selects the range mapped to the focused row and scrolls to it, or clears the
			// selection when the row is unmapped.
			ColumnMapping mapping = this.Map.GetByTarget(((ColumnView)this.TargetView).GetDataSourceRowIndex(this.TargetView.FocusedRowHandle));
			if (mapping != null)
			{
				this.preview.SelectedRange = this.preview.Ranges[mapping.SourceColumnIndex];
				this.preview.ScrollToRange(this.preview.SelectedRange);
			}
			else
			{
				this.preview.SelectedRange = null;
			}
		}

		protected override void OnCellValueChanged(CellValueChangedEventArgs e)
		{
			base.OnCellValueChanged(e);
			// Only edits to position or length change ranges. The new value is cast straight to
			// int.
			if (e.Column.Name != "length" && e.Column.Name != "position")
				return;

			int targetIndex = ((ColumnView)this.TargetView).GetDataSourceRowIndex(e.RowHandle);
			DataRow row = this.TargetColumnsTable.Rows[targetIndex];
			ColumnMapping mapping = this.Map.GetByTarget(targetIndex);

			if (mapping != null)
			{
				Range range = this.preview.Ranges[mapping.SourceColumnIndex];
				int oldPos = range.X1;
				int newValue = (int)e.Value;

				if (e.Column.Name == "position")
				{
					// A mapped range that starts at 0 is not moved. Instead a marker is added at
					// the new position, and the mapping moves to the range that starts there,
					// taking that range's length.
					if (range.X1 == 0)
					{
						this.preview.AddMarker(newValue);
						for (int i = 0; i < this.preview.Ranges.Count; ++i)
						{
							if (this.preview.Ranges[i].X1 == newValue)
							{
								row["length"] = (int)(this.preview.Ranges[i].X2 - this.preview.Ranges[i].X1);
								this.Map.Remap(mapping, i);
								this.DataImportWizard.OnMappingChanged();
								this.preview.Ranges[i].Name = ((IDbColumn)this.TargetColumnsTable.Rows[targetIndex][colColumn]).Name;
								this.UpdatePreviewSelection();
							}
						}
					}
					else
					{
						// Moving a range keeps its width. For example, X1=4 and X2=10 with a new
						// position of 7 gives X1=7 and X2=13.
						range.X1 = newValue;
						range.X2 += range.X1 - oldPos;
					}
				}
				else
				{
					// A length edit moves only the end. For example, X1=4 with length 8 gives
					// X2=12.
					range.X2 = oldPos + newValue;
				}
			}
			else
			{
				// An unmapped row needs both cells filled before a range can be built. For
				// example, position 5 and length 10 give start 5 and end 15.
				if (row["position"] == DBNull.Value || row["length"] == DBNull.Value)
					return;
				int start;
				int end = (start = (int)row["position"]) + (int)row["length"];
				for (int i = 0; i < this.preview.Markers.Count; ++i)
				{
					// Markers strictly inside the new span are removed and disposed. Removal
					// shifts the indices, so the scan restarts from the beginning.
					if (this.preview.Markers[i].Position > start && this.preview.Markers[i].Position < end)
					{
						Marker marker = this.preview.Markers[i];
						this.preview.Markers.RemoveAt(i);
						marker.Dispose();
						i = -1;
					}
				}
				// Markers at both ends create a range of exactly [start, end], which is then
				// looked up and mapped. If no such range exists, an exception is thrown.
				this.preview.AddMarker(start);
				this.preview.AddMarker(end);
				int index = -1;
				for (int i = 0; i < this.preview.Ranges.Count; ++i)
				{
					if (this.preview.Ranges[i].X1 == start && this.preview.Ranges[i].X2 == end)
					{
						index = i;
						break;
					}
				}
				if (index < 0)
					throw new ArgumentException("Range not found.");
				this.Map.Remap(index, targetIndex);
				this.DataImportWizard.OnMappingChanged();
				this.preview.Ranges[index].Name = ((IDbColumn)this.TargetColumnsTable.Rows[targetIndex][colColumn]).Name;
				this.UpdatePreviewSelection();
			}
		}

		/// <summary>
		/// Builds one DataColumn per row of the source schema, with its name and type.
		/// UpdateMappingView reads captions from these by range index.
		/// </summary>
		internal void InitializePreviewColumns()
		{
			this.previewColumns = new List<DataColumn>();
			foreach (DataRow row in this.DataImportWizard.DataImport.SourceSchema.Rows)
				this.previewColumns.Add(new DataColumn(row.Field<string>(System.Data.Common.SchemaTableColumn.ColumnName), row.Field<Type>(System.Data.Common.SchemaTableColumn.DataType)));
		}

		/// <summary>
		/// Copies marker positions in the preview's order into Options, replacing the previous
		/// array.
		/// </summary>
		private void SaveMarkers()
		{
			int[] markers = new int[this.preview.Markers.Count];
			for (int j = 0; j < this.preview.Markers.Count; ++j)
				markers[j] = this.preview.Markers[j].Position;
			this.Options.Markers = markers;
		}

		private bool IsColumnMapped()
		{
			return this.Map.GetByTarget(((ColumnView)this.TargetView).GetDataSourceRowIndex(this.TargetView.FocusedRowHandle)) != null;
		}

		/// <summary>
		/// Searches forward from the focused row for the first unmapped target, then wraps to the
		/// start. For example, with four columns, focus on 2, and columns 2 and 3 mapped, it
		/// returns 0 if column 0 is unmapped. If every column is mapped, focus stays where it is.
		/// </summary>
		private int GetIndexToFocus()
		{
			int index = ((ColumnView)this.TargetView).GetDataSourceRowIndex(this.TargetView.FocusedRowHandle);

			for (int i = index; i < this.Target.Columns.Count; ++i)
			{
				if (this.Map.GetByTarget(i) == null)
					return i;
			}

			for (int i = 0; i < index; ++i)
			{
				if (this.Map.GetByTarget(i) == null)
					return i;
			}

			return ((ColumnView)this.TargetView).GetDataSourceRowIndex(this.TargetView.FocusedRowHandle);
		}

		private void CreateImages()
		{
			// Without a registered image repository the info panel keeps no image.
			if (!ServiceManager.IsServiceRegistered<IImageRepository>())
				return;
            panelInfo.ImageIndex = ServiceManager.Images.GetImageIndex(22);
		}

		/// <summary>
		/// Creates the child controls with default texts, which ApplyResources replaces with
		/// localized ones right after construction.
		/// </summary>
		private void InitializeComponent()
		{
            this.panelInfo = new Devart.SytaTor.Wizards.InfoPanelControl();
            this.panelButtons = new System.Windows.Forms.UserControl();
            this.buttonMap = new DevExpress.XtraEditors.SimpleButton();
            this.buttonUnmap = new DevExpress.XtraEditors.SimpleButton();
            this.toolTip = new System.Windows.Forms.ToolTip();
            this.SuspendLayout();
            // 
            // panelInfo
            // 
            this.panelInfo.Visible = true;
            this.panelInfo.Location = new System.Drawing.Point(0, 0);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Height = 18;
            this.panelInfo.BackColor = System.Drawing.SystemColors.Info;
            this.panelInfo.Text = "Double click on preview adds/removes a marker. Single click selects a range between two markers.";
            // 
            // buttonMap
            // 
            this.buttonMap.Location = new System.Drawing.Point(5, 5);
            this.buttonMap.Width = 75;
            this.buttonMap.Click += new EventHandler(this.buttonMap_Click);
            this.buttonMap.Text = "&Map";
            // 
            // buttonUnmap
            // 
            this.buttonUnmap.Location = new System.Drawing.Point(85, 5);
            this.buttonUnmap.Width = 75;
            this.buttonUnmap.Click += new EventHandler(this.buttonUnmap_Click);
            this.buttonUnmap.Text = "&Unmap";
            // 
            // panelButtons
            // 
            this.panelButtons.Size = new System.Drawing.Size(200, 32);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelButtons.Controls.AddRange(new Control[] { this.buttonMap, this.buttonUnmap });
            // 
            // toolTip
            // 
            this.toolTip.Active = true;
            this.toolTip.SetToolTip(this.buttonMap, "Map selected column to the selected range");
            this.toolTip.SetToolTip(this.buttonUnmap, "Remove mapping for selected column");
            // 
            // DataImportTextMappingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DataImportTextMappingPage";
            this.ResumeLayout();
        }

        private void ApplyResources()
        {
            this.buttonMap.Text = DataExportImportRes.DataImportTextMappingControl_btMap_Text;
            this.buttonUnmap.Text = DataExportImportRes.DataImportTextMappingControl_btUnmap_Text;
            this.toolTip.SetToolTip(this.buttonMap, DataExportImportRes.DataImportTextMappingControl_toolTip_SetToolTip_btMap);
            this.toolTip.SetToolTip(this.buttonUnmap, DataExportImportRes.DataImportTextMappingControl_toolTip_SetToolTip_btUnmap);
            this.panelInfo.Text = DataExportImportRes.DataImportTextMappingControl_panelInfo_Text;
        }

        private void PreviewView_RangeDeleted(object sender, RangeChangedEventArgs e)
		{
			// Deletions before the target table exists are ignored. Remap returns the mappings
			// that lost their range, and their grid cells are cleared.
			if (this.TargetColumnsTable == null)
				return;

			foreach (ColumnMapping mapping in this.Map.Remap(e.Range, this.preview.Ranges))
			{
				this.UpdateMappingView(-1, mapping.TargetColumnIndex);
			}
			this.DataImportWizard.OnMappingChanged();
			this.rangesChanged = true;
			this.UpdateControls();
		}

		private void PreviewView_RangeChanged(object sender, RangeChangedEventArgs e)
		{
            // The range's bounds changed, so its header caption no longer applies and is blanked.
            if (e.RangeIndex >= 0 && this.previewColumns != null && this.previewColumns.Count > e.RangeIndex)
                this.previewColumns[e.RangeIndex].Caption = string.Empty;

			this.UpdatePreviewSelection(e.RangeIndex);
			this.rangesChanged = true;
		}

		private void PreviewView_SelectedRangeChanged(object sender, EventArgs e)
		{
			this.UpdateControls();
		}

		private void buttonUnmap_Click(object sender, EventArgs e)
		{
			this.UnmapColumn();
		}

		private void buttonMap_Click(object sender, EventArgs e)
		{
			this.MapColumn();
		}

		private SimpleButton buttonMap;
		private SimpleButton buttonUnmap;
		private UserControl panelButtons;
		private InfoPanelControl panelInfo;
		private ToolTip toolTip;
		private TextPreviewControl preview;
		/// <summary>
		/// Set by edits to ranges in the preview and cleared by SaveState or when a preview is
		/// loaded. It decides whether splitting switches to Custom.
		/// </summary>
		private bool rangesChanged;
		/// <summary>
		/// Null until header columns are built. Its indices line up with preview range indices.
		/// </summary>
		private List<DataColumn> previewColumns;
	}
}
