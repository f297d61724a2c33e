/*
 * Shows a read-only grid preview of the import source and lets the user map each target column to
 * a source column through a combo box in the target grid. When the base class's preview loader
 * finishes, LoadPreviewCompleted rebuilds the preview columns and fills the combo with None plus
 * every source column name. It also keeps the loader's schema for AutoFill. Choosing a combo item
 * remaps the focused target row, refreshes its default value and moves focus and highlighting in
 * the preview to the mapped source column. Clicking a preview column does the reverse and focuses
 * the mapped target row.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.ComponentModel;

using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;

using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;

using Devart.SytaTor.DataImport;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor;
using Devart.SytaTor.IDE;

namespace Devart.SytaTor.Wizards
{
  internal class DataImportGridMappingControl : DataImportMappingControl
  {
    /// <summary>
    /// Display text for DBNull preview cells, set in previewView_CustomColumnDisplayText.
    /// </summary>
    public static string NullString = "(null)";
    /// <summary>
    /// The first line is the source column name and the second is the target type, drawn grey and
    /// smaller; this relies on AllowHtmlDrawHeaders and header word wrap set in
    /// InitializeComponent.
    /// </summary>
    public const string captionFormat = "{0}\r\n<color=#888888><size=-1>{1}</size></color>";

    /// <summary>
    /// Grid view that can measure the plain first line of a column caption, so the HTML markup
    /// added by captionFormat does not inflate the width.
    /// </summary>
    private class PreviewGridView : Devart.Shell.Controls.CustomGridView
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public int GetCaptionWidth(DevExpress.XtraGrid.Columns.GridColumn column)
      {
        // An empty caption measures as zero width.
        if (string.IsNullOrEmpty(column.Caption))
        {
          return 0;
        }
        Graphics graphics = ((DevExpress.XtraGrid.Views.Base.ViewInfo.BaseViewInfo)base.ViewInfo).GInfo.AddGraphics((System.Drawing.Graphics)null);
        // Splitting on both '\r' and '\n' and taking the first part keeps only the text before the
        // first line break, e.g. "Name\r\n<color…>" becomes "Name00"; the "00" adds padding.
        string text = column.Caption.Split(Environment.NewLine.ToCharArray())[0] + "00";
        return (int)graphics.MeasureString(text, ((System.Windows.Forms.Control)base.GridControl).Font).Width;
      }
    }
    private System.ComponentModel.Container components;
    private Devart.Shell.Controls.CustomGridControl previewGrid;
    private DataImportGridMappingControl.PreviewGridView previewView;
    private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit edMemoEdit;
    /// <summary>
    /// Combo editor for the target grid's source column; LoadPreviewCompleted rebuilds its items on
    /// each preview load.
    /// </summary>
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemColumn;
    private System.Data.DataTable previewData;
    /// <summary>
    /// Combo value captured when its popup opens, restored on Escape.
    /// </summary>
    private object oldEditValue;
    /// <summary>
    /// Schema from the last preview load, passed to DoAutoFill.
    /// </summary>
    private System.Data.DataTable previewSchema;
    private System.Drawing.Font nullValueFont;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataImportGridMappingControl(DataImportWizard wizard)
      : base(wizard)
    {
      InitializeComponent();
      // The combo is created in InitializeComponent without a container, so adding it here lets
      // Dispose release it with the other components.
      this.components.Add((IComponent)repositoryItemColumn);
      WinUtils.FixFPU();
      // Italic font for null cells, disposed in Dispose.
      this.nullValueFont = new Font(VisualStyleConstants.FontUI, FontStyle.Italic);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.nullValueFont.Dispose();
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void SetDataSource()
    {
      base.SetDataSource();
      // Runs after the base setup and makes the target view's source column use the combo of
      // source column names.
      this.TargetView.Columns[colSource].ColumnEdit = (DevExpress.XtraEditors.Repository.RepositoryItem)repositoryItemColumn;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected internal override void LoadState()
    {
      if (this.previewView != null)
      {
        // Drops any preview selection before the base class reloads state.
        this.previewView.ClearSelection();
      }
      base.LoadState();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void CreatePreview(Control previewContainer)
    {
      previewContainer.Controls.Add((System.Windows.Forms.Control)previewGrid);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override PreviewLoader CreatePreviewLoader()
    {
      return new GridPreviewLoader(this.DataImportWizard.DataImport, 50);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void LoadPreviewCompleted(object data)
    {
      // The schema is null when no loader exists.
      this.previewSchema = this.previewLoader == null ? null : ((GridPreviewLoader)this.previewLoader).Schema;
      // Data that is not a DataTable leaves previewData null and the grid untouched, but the base
      // handler still runs.
      this.previewData = data as DataTable;
      if (this.previewData != null)
      {
        this.previewView.BeginUpdate();
        try
        {
          this.previewView.PopulateColumns(this.previewData);
          this.previewGrid.DataSource = this.previewData;
          foreach (object i in (System.Collections.ICollection)this.previewView.Columns)
          {
            ((DevExpress.XtraGrid.Columns.GridColumn)i).ColumnEdit = (DevExpress.XtraEditors.Repository.RepositoryItem)this.edMemoEdit;
          }
          this.previewView.BestFitColumns();
          // The combo lists None first and then source names in column order; EditValueChanged
          // maps a chosen name back by name lookup, so None resolves to -1.
          this.repositoryItemColumn.Items.Clear();
          this.repositoryItemColumn.Items.Add(DataExportImportSR.None);
          foreach (DataColumn dataColumn in this.previewData.Columns)
          {
            this.repositoryItemColumn.Items.Add(dataColumn.ColumnName);
          }
        }
        finally
        {
          this.previewView.EndUpdate();
        }
      }
      base.LoadPreviewCompleted(data);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void UpdatePreviewSelection()
    {
      // No columns exist until a preview has loaded.
      if (this.previewView.Columns.Count == 0)
      {
        return;
      }
      // The focused row's data-source index is the target column index used as the mapping key.
      int targetIndex = this.TargetView.GetDataSourceRowIndex(this.TargetView.FocusedRowHandle);
      ColumnMapping mapping = this.Map.GetByTarget(targetIndex);
      // Forces a relayout so CustomDrawCell repaints the highlight for the newly mapped column.
      this.previewView.LayoutChanged();
      if (mapping != null)
      {
        this.previewView.MakeColumnVisible(this.previewView.Columns[mapping.SourceColumnIndex]);
        this.previewView.FocusedColumn = this.previewView.Columns[mapping.SourceColumnIndex];
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void UpdateMappingView(int sourceIndex, int targetIndex)
    {
      // Ignores target rows past the table and source indexes past the loaded preview columns.
      if (targetIndex >= this.TargetColumnsTable.Rows.Count
       || this.previewData != null
       && sourceIndex >= this.previewData.Columns.Count
       )
      {
        return;
      }
      // A negative source index shows None, and no caption is updated.
      object source = sourceIndex < 0 ? DataExportImportSR.None : this.previewData.Columns[sourceIndex].ColumnName;
      this.TargetColumnsTable.Rows[targetIndex][colSource] = source;
      if (sourceIndex >= 0)
      {
        UpdateColumnCaption(sourceIndex, targetIndex);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void ValidateMapping()
    {
      this.DataImportWizard.ValidateMapping(this.previewData.Columns.Count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void UpdatePreview()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void AutoFill()
    {
      this.DataImportWizard.DataImport.DoAutoFill(previewSchema);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override object[] GetColumnRow(IDbColumn column)
    {
      // The target column's position in Target.Columns is the mapping key.
      ColumnMapping mapping = Map.GetByTarget(Target.Columns.IndexOf(column));
      string source = null;
      // Shows None when there is no mapping or no loaded preview columns.
      if (mapping != null && previewData != null && previewData.Columns.Count > 0)
      {
        source = previewData.Columns[mapping.SourceColumnIndex].ColumnName;
      }
      else
      {
        source = DataExportImportSR.None;
      }
      string defaultValue = mapping == null ? null : mapping.DefaultValue;
      // Values follow the target table's layout: key flag, column, type string, source name and
      // default value.
      return new object[] {
                    GetColumnIsKeyValue(column),
                    column,
                    ((DbColumnType)column.DataType).GetTypeString(column.ServerInformation),
                    source,
                    defaultValue
			};
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateColumnCaption(int sourceIndex, int targetIndex)
    {
      GridColumn column = this.previewView.Columns[sourceIndex];
      // Both widths are measured before the caption changes. For example, a caption width of 80
      // and a best width of 60 give a column width of 90.
      int captionWidth = previewView.GetCaptionWidth(column);
      int bestWidth = column.GetBestWidth();
      column.Caption = string.Format(captionFormat, this.previewData.Columns[sourceIndex].ColumnName, this.TargetColumnsTable.Rows[targetIndex][colType]);
      column.Width = Math.Max(captionWidth + 10, bestWidth);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.previewView = new DataImportGridMappingControl.PreviewGridView();
      this.previewGrid = new Devart.Shell.Controls.CustomGridControl();
      this.edMemoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
      ((System.Windows.Forms.Control)this).SuspendLayout();
      ((System.Windows.Forms.Control)this.previewGrid).SuspendLayout();
      ((DevExpress.XtraEditors.Repository.RepositoryItem)this.edMemoEdit).Name = "edMemoEdit";
      ((DevExpress.XtraEditors.Repository.RepositoryItem)this.edMemoEdit).ReadOnly = true;
      this.previewGrid.CurrentPageOffset = 0;
      ((System.Windows.Forms.Control)this.previewGrid).Dock = System.Windows.Forms.DockStyle.Fill;
      this.previewGrid.EditImmediatelly = false;
      ((System.Windows.Forms.Control)((DevExpress.XtraGrid.GridControl)this.previewGrid).EmbeddedNavigator).Margin = new System.Windows.Forms.Padding(2);
      ((System.Windows.Forms.Control)this.previewGrid).Location = new System.Drawing.Point(0, 24);
      ((DevExpress.XtraGrid.GridControl)this.previewGrid).MainView = (DevExpress.XtraGrid.Views.Base.BaseView)this.previewView;
      ((System.Windows.Forms.Control)this.previewGrid).Name = "previewGrid";
      this.previewGrid.PopupMenu = (DevExpress.XtraBars.PopupMenu)null;
      ((System.Windows.Forms.Control)this.previewGrid).Size = new System.Drawing.Size(496, 191);
      ((System.Windows.Forms.Control)this.previewGrid).TabIndex = 100;
      ((DevExpress.XtraGrid.GridControl)this.previewGrid).UseDisabledStatePainter = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).Appearance.HeaderPanel.Options.UseTextOptions = true;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
      ((DevExpress.XtraGrid.Views.Base.BaseView)this.previewView).BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).ColumnPanelRowHeight = 24;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
      ((DevExpress.XtraGrid.Views.Base.BaseView)this.previewView).GridControl = (DevExpress.XtraGrid.GridControl)this.previewGrid;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).IndicatorWidth = 36;
      ((DevExpress.XtraGrid.Views.Base.BaseView)this.previewView).Name = "previewView";
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsBehavior.AllowIncrementalSearch = false;
      ((DevExpress.XtraGrid.Views.Base.ColumnViewOptionsBehavior)((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsBehavior).Editable = false;
      ((DevExpress.XtraGrid.Views.Base.ColumnViewOptionsBehavior)((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsBehavior).EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDown;
      ((DevExpress.XtraGrid.Views.Base.ColumnViewOptionsBehavior)((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsBehavior).FocusLeaveOnTab = true;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsCustomization.AllowColumnMoving = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsCustomization.AllowFilter = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsCustomization.AllowGroup = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsCustomization.AllowSort = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsHint.ShowCellHints = true;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsMenu.EnableColumnMenu = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsMenu.EnableFooterMenu = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsMenu.EnableGroupPanelMenu = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsSelection.EnableAppearanceFocusedCell = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsSelection.EnableAppearanceFocusedRow = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsSelection.EnableAppearanceHideSelection = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsView.AllowHtmlDrawHeaders = true;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsView.ColumnAutoWidth = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsView.ShowGroupPanel = false;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsView.ShowIndicator = false;
      ((DevExpress.XtraGrid.Views.Base.ColumnViewOptionsView)((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsView).ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).OptionsView.RowAutoHeight = true;
      ((DevExpress.XtraGrid.Views.Base.ColumnView)this.previewView).CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.previewView_CustomColumnDisplayText);
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.previewView_CustomDrawColumnHeader);
      ((DevExpress.XtraGrid.Views.Grid.GridView)this.previewView).CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.previewView_CustomDrawCell);
      ((DevExpress.XtraGrid.Views.Base.BaseView)this.previewView).MouseDown += new System.Windows.Forms.MouseEventHandler(this.previewView_MouseDown);
      this.repositoryItemColumn = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)this.repositoryItemColumn).TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      ((DevExpress.XtraEditors.Repository.RepositoryItem)this.repositoryItemColumn).Name = "repositoryItemColumn";
      ((DevExpress.XtraEditors.Repository.RepositoryItemPopupBase)this.repositoryItemColumn).QueryPopUp += new System.ComponentModel.CancelEventHandler(this.repositoryItemColumn_QueryPopUp);
      ((DevExpress.XtraEditors.Repository.RepositoryItem)this.repositoryItemColumn).EditValueChanged += new System.EventHandler(this.repositoryItemColumn_EditValueChanged);
      ((DevExpress.XtraEditors.Repository.RepositoryItem)this.repositoryItemColumn).KeyDown += new System.Windows.Forms.KeyEventHandler(this.repositoryItemColumn_KeyDown);
      ((System.Windows.Forms.ContainerControl)this).AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      ((System.Windows.Forms.ContainerControl)this).AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ((System.Windows.Forms.Control)this).Name = "DataImportGridMappingControl";
      ((System.Windows.Forms.Control)this).Size = new System.Drawing.Size(488, 344);
      ((System.Windows.Forms.Control)this.previewGrid).ResumeLayout();
      ((System.Windows.Forms.Control)this).ResumeLayout(false);
      ((System.Windows.Forms.Control)this).PerformLayout();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void repositoryItemColumn_EditValueChanged(object sender, EventArgs e)
    {
      string defaultValue = String.Empty;
      ComboBoxEdit editor = (ComboBoxEdit)sender;
      // The selected name is looked up among the preview columns, so None gives -1 and Remap
      // receives it as the source index.
      int sourceIndex = previewData.Columns.IndexOf(editor.EditValue.ToString());
      int targetIndex = TargetView.GetDataSourceRowIndex(TargetView.FocusedRowHandle);
      Map.Remap(sourceIndex, targetIndex);
      DataImportWizard.OnMappingChanged();
      // The mapping is read again after Remap so the default value reflects the new state.
      ColumnMapping mapping = Map.GetByTarget(targetIndex);
      DataRow row = TargetView.GetDataRow(TargetView.FocusedRowHandle);
      if (mapping == null)
      {
        // An unmapped not-null target keeps the default the user typed; any other unmapped target
        // has its default cleared to empty.
        if (Map.UnmappedNotNullTargetColumns.Contains(Target.Columns[targetIndex]))
        {
          defaultValue = row[colDefaultValue] as string;
        }
      }
      else
      {
        defaultValue = mapping.DefaultValue;
      }
      row[colDefaultValue] = (defaultValue ?? string.Empty);
      // Commits the combo edit before the preview selection and toolbar refresh.
      TargetView.CloseEditor();
      UpdatePreviewSelection();
      UpdateToolbar();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void repositoryItemColumn_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
    {
      ComboBoxEdit editor = (ComboBoxEdit)sender;
      // Remembers the value as the popup opens so Escape can restore it.
      this.oldEditValue = editor.EditValue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void repositoryItemColumn_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        ((ComboBoxEdit)sender).EditValue = this.oldEditValue;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void previewView_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
    {
      // Skin window colours are the defaults for unmapped cells.
      DevExpress.Skins.Skin skin = DevExpress.Skins.CommonSkins.GetSkin((DevExpress.Skins.ISkinProvider)this.previewGrid.LookAndFeel);
      Color backColor = skin.Colors[DevExpress.Skins.CommonColors.Window];
      Color foreColor = skin.Colors[DevExpress.Skins.CommonColors.WindowText];
      // A null cell gets an italic font, left alignment and a hatched background in text colour at
      // alpha 30 of 255. It returns early, so null cells are never highlighted.
      if (e.CellValue is System.DBNull)
      {
        e.Appearance.Font = this.nullValueFont;
        e.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
        using (HatchBrush brush = new HatchBrush(HatchStyle.LightDownwardDiagonal, Color.FromArgb(30, foreColor), backColor))
        {
          e.Cache.FillRectangle(brush, e.Bounds);
        }
        return;
      }
      // Every non-null cell in the source column mapped to the focused target row gets system
      // highlight colours, and other cells get the skin colours. With no mapping, appearance is
      // left unchanged.
      int targetIndex = TargetView.GetDataSourceRowIndex(TargetView.FocusedRowHandle);
      ColumnMapping mapping = Map.GetByTarget(targetIndex);
      if (mapping == null)
      {
        return;
      }
      if (e.Column.AbsoluteIndex == mapping.SourceColumnIndex)
      {
        backColor = SystemColors.Highlight;
        foreColor = SystemColors.HighlightText;
      }
      e.Appearance.ForeColor = foreColor;
      e.Appearance.BackColor = backColor;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void previewView_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
    {
      if (e.Value is System.DBNull)
      {
        e.DisplayText = NullString;
        return;
      }
      // Byte arrays over 200 bytes show a bracketed placeholder, and shorter ones show as hex;
      // other values keep their default text.
      byte[] bytes = e.Value as byte[];
      if (bytes != null)
      {
        if (bytes.Length > 200)
        {
          e.DisplayText = string.Format(CultureInfo.CurrentCulture, "({0})", GlossaryRes.Data);
          return;
        }
        e.DisplayText = MiscUtils.ToHex(bytes, true);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void previewView_MouseDown(object sender, MouseEventArgs e)
    {
      DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = this.previewView.CalcHitInfo(e.Location);
      if (hitInfo.Column != null)
      {
        // Matches the clicked column's visible index to a mapping's source index; column moving is
        // disabled in InitializeComponent.
        ColumnMapping mapping = base.Map.FirstOrDefault(m => m.SourceColumnIndex == hitInfo.Column.VisibleIndex);
        if (mapping != null)
        {
          // The mapping's target column index is used directly as the target row handle.
          base.TargetView.FocusedRowHandle = mapping.TargetColumnIndex;
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void previewView_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
    {
      // Header parts without a column, such as empty panel space, keep default painting.
      if (e.Column == null)
      {
        return;
      }
      DevExpress.Skins.Skin skin = DevExpress.Skins.CommonSkins.GetSkin((DevExpress.Skins.ISkinProvider)this.previewGrid.LookAndFeel);
      e.Appearance.BackColor = skin.Colors[DevExpress.Skins.CommonColors.Control];
      e.Appearance.ForeColor = skin.Colors[DevExpress.Skins.CommonColors.ControlText];
      // The focused column's header is painted in the hot state and then restored. Handled stops
      // the default painting from drawing over it.
      if (e.Column == this.previewView.FocusedColumn)
      {
        DevExpress.Utils.Drawing.ObjectState state = e.Info.State;
        e.Info.State = DevExpress.Utils.Drawing.ObjectState.Hot;
        e.Painter.DrawObject(e.Info);
        e.Info.State = state;
        e.Handled = true;
      }
    }

  }
}
