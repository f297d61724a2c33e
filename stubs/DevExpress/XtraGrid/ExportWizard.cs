// Stand-in for DevExpress (not served): the members the data export wizard's pages set on grids, editors, layout
// items and tabs, written from their callers. Options that only change the real suite's look or printing are kept as
// plain values.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
  /// <summary>Where a layout item's caption stands beside its control.</summary>
  public enum Locations { Default, Left, Top, Right, Bottom }

  public partial class ImageCollection
  {
    public DefaultBoolean IsDpiAware { get; set; }
  }

  public partial class AppearanceOptions
  {
    public bool UseImageAlign { get; set; }
  }

  public partial class AppearanceObject
  {
    public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleCenter;
  }
}

namespace DevExpress.XtraEditors.Controls
{
  /// <summary>How a combo box editor in a grid opens its list.</summary>
  public enum ShowDropDown { Never, SingleClick, DoubleClick }
}

namespace DevExpress.XtraEditors.Repository
{
  public partial class RepositoryItemColorEdit
  {
    public DevExpress.Utils.HorzAlignment ColorAlignment { get; set; }
  }

  public partial class RepositoryItemComboBox
  {
    public DevExpress.XtraEditors.Controls.ShowDropDown ShowDropDown { get; set; } = DevExpress.XtraEditors.Controls.ShowDropDown.SingleClick;

    /// <summary>Whether a double click steps to the next item of the list.</summary>
    public bool CycleOnDblClick { get; set; } = true;
  }

  public partial class RepositoryItemImageComboBox
  {
    /// <summary>Raised when an editor made from this item gets the focus.</summary>
    public event EventHandler Enter;

    internal void OnEnter(object editor)
    {
      Enter?.Invoke(editor, EventArgs.Empty);
    }
  }
}

namespace DevExpress.XtraLayout
{
  public partial class LayoutControlItem
  {
    public DevExpress.Utils.Locations TextLocation { get; set; }
  }
}

namespace DevExpress.XtraTab
{
  public partial class XtraTabControl
  {
    public int SelectedTabPageIndex
    {
      get { return SelectedIndex; }
      set { SelectedIndex = value; }
    }
  }
}

namespace DevExpress.XtraGrid.Columns
{
  public partial class OptionsColumn
  {
    public bool AllowIncrementalSearch { get; set; } = true;
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  /// <summary>The printing options of a grid view (the stand-in doesn't print grids).</summary>
  public partial class GridOptionsPrint
  {
    public bool ExpandAllGroups { get; set; } = true;
    public bool PrintFooter { get; set; } = true;
    public bool PrintGroupFooter { get; set; } = true;
    public bool PrintHeader { get; set; } = true;
    public bool PrintHorzLines { get; set; } = true;
    public bool PrintVertLines { get; set; } = true;
  }

  /// <summary>The master-detail options of a grid view (the stand-in shows no detail views).</summary>
  public partial class GridOptionsDetail
  {
    public bool AllowZoomDetail { get; set; } = true;
    public bool EnableMasterViewMode { get; set; } = true;
    public bool SmartDetailExpand { get; set; } = true;
  }

  public partial class GridOptionsHint
  {
    public bool ShowColumnHeaderHints { get; set; } = true;
  }

  public partial class GridOptionsBehavior
  {
    public bool AutoUpdateTotalSummary { get; set; } = true;
    public bool KeepGroupExpandedOnSorting { get; set; }
  }

  public partial class GridOptionsSelection
  {
    public DevExpress.Utils.DefaultBoolean ShowCheckBoxSelectorInColumnHeader { get; set; }
  }

  public partial class RowCellStyleEventArgs
  {
    /// <summary>The value of the cell being styled.</summary>
    public object CellValue { get; set; }
  }

  public class RowCellAlignmentEventArgs : EventArgs
  {
    public RowCellAlignmentEventArgs(int rowHandle, DevExpress.XtraGrid.Columns.GridColumn column, DevExpress.Utils.HorzAlignment alignment)
    {
      RowHandle = rowHandle;
      Column = column;
      HorzAlignment = alignment;
    }

    public int RowHandle { get; }
    public DevExpress.XtraGrid.Columns.GridColumn Column { get; }
    public DevExpress.Utils.HorzAlignment HorzAlignment { get; set; }
  }

  public delegate void RowCellAlignmentEventHandler(object sender, RowCellAlignmentEventArgs e);

  public partial class GridView
  {
    private readonly Dictionary<DevExpress.XtraGrid.Columns.GridColumn, string> columnErrors = new Dictionary<DevExpress.XtraGrid.Columns.GridColumn, string>();

    public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
    public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();

    /// <summary>A key pressed in the view (the grid control hands its key presses on through OnKeyPress).</summary>
    public event KeyPressEventHandler KeyPress;

    /// <summary>Asks for a cell's horizontal alignment when it is drawn (GetRowCellAlignment).</summary>
    public event RowCellAlignmentEventHandler RowCellDefaultAlignment;

    protected internal void OnKeyPress(KeyPressEventArgs e)
    {
      KeyPress?.Invoke(this, e);
    }

    /// <summary>The alignment of a cell: the default unless a RowCellDefaultAlignment handler changes it.</summary>
    public DevExpress.Utils.HorzAlignment GetRowCellAlignment(int rowHandle, DevExpress.XtraGrid.Columns.GridColumn column)
    {
      var e = new RowCellAlignmentEventArgs(rowHandle, column, DevExpress.Utils.HorzAlignment.Default);
      RowCellDefaultAlignment?.Invoke(this, e);
      return e.HorzAlignment;
    }

    /// <summary>Marks a column with an error text (null or empty clears it).</summary>
    public void SetColumnError(DevExpress.XtraGrid.Columns.GridColumn column, string errorText)
    {
      if (string.IsNullOrEmpty(errorText))
        columnErrors.Remove(column);
      else
        columnErrors[column] = errorText;
    }

    public string GetColumnError(DevExpress.XtraGrid.Columns.GridColumn column)
    {
      string text;
      return column != null && columnErrors.TryGetValue(column, out text) ? text : string.Empty;
    }

    /// <summary>The value a group row groups by: its row's value in the first column.</summary>
    public object GetGroupRowValue(int rowHandle)
    {
      return Columns.Count > 0 ? GetGroupRowValue(rowHandle, Columns[0]) : null;
    }
  }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  public partial class GridGroupRowInfo
  {
    /// <summary>The value the group row stands for.</summary>
    public object EditValue { get; set; }
  }
}

namespace DevExpress.XtraEditors.Controls
{
  public partial class CheckedListBoxItem
  {
    /// <summary>Whether the user may change the item's check.</summary>
    public bool Enabled { get; set; } = true;
  }
}

namespace DevExpress.XtraEditors
{
  public partial class CheckedListBoxItemCollection
  {
    /// <summary>Adds a value with its check state; a disabled item keeps its check.</summary>
    public int Add(object value, CheckState checkState, bool enabled)
    {
      var item = value as DevExpress.XtraEditors.Controls.CheckedListBoxItem ?? new DevExpress.XtraEditors.Controls.CheckedListBoxItem(value);
      item.CheckState = checkState;
      item.Enabled = enabled;
      return Add(item, checkState == CheckState.Checked);
    }
  }
}

namespace DevExpress.XtraEditors
{
  /// <summary>The designer code of the export pages wraps group boxes in BeginInit/EndInit too; there is nothing to defer.</summary>
  public partial class GroupControl : System.ComponentModel.ISupportInitialize
  {
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }

  /// <summary>As a group box: the wizard's progress page wraps its bars in BeginInit/EndInit.</summary>
  public partial class ProgressBarControl : System.ComponentModel.ISupportInitialize
  {
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }

  /// <summary>As a group box: the export's output page wraps its file list in BeginInit/EndInit.</summary>
  public partial class CheckedListBoxControl : System.ComponentModel.ISupportInitialize
  {
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }
}
