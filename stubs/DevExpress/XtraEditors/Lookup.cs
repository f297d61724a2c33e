// Stand-in for DevExpress WinForms (not served): the grid lookup editor as the data editor's lookup
// (DataGridLookup, RepositoryItemDataGridLookup, DataPopupGridLookUpEditForm) derives from and calls it, written from
// those callers. The lookup's items are the rows of its DataSource, shown in a grid in the popup form; ValueMember
// gives the edit value of the chosen row, DisplayMember its text.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors.Controls
{
  public enum PopupBorderStyles { Default, NoBorder, Simple, Flat, Style3D }
}

namespace DevExpress.Data
{
  public partial class DataController
  {
    /// <summary>The columns are made again from the list's properties.</summary>
    public void RePopulateColumns() => DataSource = DataSource;

    /// <summary>The value of the field in the shown row, or null.</summary>
    public object GetValueEx(int rowHandle, string fieldName) => string.IsNullOrEmpty(fieldName) ? GetRow(rowHandle) : GetRowValue(rowHandle, fieldName);
  }
}

namespace DevExpress.XtraGrid.Views.Base
{
  /// <summary>The view's sorted columns: cleared, no column sorts.</summary>
  public partial class GridColumnSortInfoCollection
  {
    private readonly ColumnView view;
    internal GridColumnSortInfoCollection(ColumnView view) { this.view = view; }
    public int Count => view.SortedColumns.Count;
    public void Clear() => view.ClearSorting();
  }

  public partial class ColumnView
  {
    public GridColumnSortInfoCollection SortInfo => new GridColumnSortInfoCollection(this);
  }
}

namespace DevExpress.XtraEditors.Repository
{
  public partial class RepositoryItemPopupContainerEdit
  {
    public bool PopupSizeable { get; set; } = true;
  }

  /// <summary>A lookup whose items are the rows of DataSource, shown in a grid view in the popup.</summary>
  public class RepositoryItemGridLookUpEdit : RepositoryItemPopupBase
  {
    private object dataSource;
    private ColumnView view;
    private BaseGridController controller;

    public object DataSource
    {
      get => dataSource;
      set { dataSource = value; Controller.DataSource = value; }
    }

    public string ValueMember { get; set; } = string.Empty;
    public string DisplayMember { get; set; } = string.Empty;
    public PopupBorderStyles PopupBorderStyle { get; set; }
    public virtual bool RequireDisplayTextSorting => true;
    public virtual HorzAlignment DefaultAlignment => HorzAlignment.Default;

    /// <summary>The rows of DataSource that the lookup searches and shows.</summary>
    public BaseGridController Controller => controller ?? (controller = CreateDataControllerInstance());

    /// <summary>The grid view of the popup (made with its grid on first use).</summary>
    public GridView View
    {
      get
      {
        if (view == null)
        {
          view = CreateViewInstance();
          GridControl grid = CreateGrid();
          grid.MainView = view;
        }
        return (GridView)view;
      }
    }

    protected virtual BaseGridController CreateDataControllerInstance() => new CurrencyDataController();
    protected virtual GridControl CreateGrid() => new GridControl();
    protected virtual ColumnView CreateViewInstance() => new GridView();

    /// <summary>The row's text: its display value, else its value.</summary>
    protected string GetDisplayTextCore(object valueItem, object displayItem) => Convert.ToString(displayItem == null || displayItem is DBNull ? valueItem : displayItem);

    /// <summary>The display text of the row whose ValueMember is the value.</summary>
    public override string GetDisplayText(FormatInfo format, object editValue)
    {
      if (editValue == null || editValue is DBNull) return base.GetDisplayText(format, editValue);
      for (int row = 0; row < Controller.VisibleRowCount; row++)
        if (Equals(Controller.GetValueEx(row, ValueMember), editValue)) return GetDisplayTextCore(editValue, Controller.GetValueEx(row, DisplayMember));
      return base.GetDisplayText(format, editValue);
    }

    public override void Assign(RepositoryItem item)
    {
      base.Assign(item);
      if (!(item is RepositoryItemGridLookUpEdit source)) return;
      ValueMember = source.ValueMember;
      DisplayMember = source.DisplayMember;
      PopupBorderStyle = source.PopupBorderStyle;
      if (!ReferenceEquals(source.DataSource, DataSource)) DataSource = source.DataSource;
    }
  }
}

namespace DevExpress.XtraEditors.ViewInfo
{
  public class GridLookUpEditBaseViewInfo : PopupBaseEditViewInfo
  {
    public GridLookUpEditBaseViewInfo(RepositoryItem item) : base(item) { }
  }
}

namespace DevExpress.XtraEditors.Popup
{
  /// <summary>The layout of a popup form: its size bar.</summary>
  public class PopupBaseFormViewInfo
  {
    public PopupBaseFormViewInfo(PopupBaseForm form) { Form = form; }
    public PopupBaseForm Form { get; }
    public virtual bool IsTopSizeBar { get; set; }
  }

  public class CustomBlobPopupFormViewInfo : PopupBaseFormViewInfo
  {
    public CustomBlobPopupFormViewInfo(PopupBaseForm form) : base(form) { }
  }

  public partial class PopupBaseForm
  {
    private PopupBaseFormViewInfo formViewInfo;
    public PopupBaseFormViewInfo FormViewInfo => formViewInfo ?? (formViewInfo = CreateViewInfo());
    protected virtual PopupBaseFormViewInfo CreateViewInfo() => new PopupBaseFormViewInfo(this);

    /// <summary>Whether a click at the point (outside the popup) leaves it open.</summary>
    public virtual bool AllowMouseClick(Control control, Point mousePosition) => false;
  }

  /// <summary>A popup form that closes itself, accepting its value.</summary>
  public class SimplePopupBaseForm : PopupBaseForm
  {
    public SimplePopupBaseForm(PopupBaseEdit ownerEdit) : base(ownerEdit) { }
    public void ClosePopup() => ClosePopup(PopupCloseMode.Normal);
    protected virtual void ClosePopup(PopupCloseMode closeMode) => OwnerEdit?.DoClosePopup(closeMode);
  }

  /// <summary>A popup form with OK (when fShowOkButton) and Close buttons under its content.</summary>
  public class CustomBlobPopupForm : SimplePopupBaseForm
  {
    protected bool fShowOkButton;
    protected BlobCloseButtonStyle fCloseButtonStyle = BlobCloseButtonStyle.Caption;
    private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };

    public CustomBlobPopupForm(PopupBaseEdit ownerEdit) : base(ownerEdit)
    {
      OkButton = new Button { Text = "OK", AutoSize = true };
      CloseButton = new Button { Text = "Cancel", AutoSize = true };
      OkButton.Click += (s, e) => ClosePopup(PopupCloseMode.Normal);
      CloseButton.Click += (s, e) => ClosePopup(PopupCloseMode.Cancel);
      buttons.Controls.AddRange(new Control[] { CloseButton, OkButton });
      Controls.Add(buttons);
    }

    protected Button OkButton { get; }
    protected Button CloseButton { get; }

    public override void ShowPopupForm()
    {
      SetupButtons();
      UpdateControlPositionsCore();
      base.ShowPopupForm();
    }

    protected override void SetupButtons()
    {
      OkButton.Visible = fShowOkButton;
      CloseButton.Visible = fCloseButtonStyle != BlobCloseButtonStyle.None;
      if (fCloseButtonStyle == BlobCloseButtonStyle.Glyph) CloseButton.Text = "×";
    }
  }

  /// <summary>The lookup's popup: the grid of the lookup's rows with OK and Cancel buttons under it.</summary>
  public class PopupGridLookUpEditForm : CustomBlobPopupForm
  {
    public PopupGridLookUpEditForm(GridLookUpEdit ownerEdit) : base(ownerEdit)
    {
      Grid.Dock = DockStyle.Fill;
      Grid.CellDoubleClick += (s, e) => ClosePopup(PopupCloseMode.Normal);
      Controls.Add(Grid);
      Grid.BringToFront();
    }

    public new GridLookUpEdit OwnerEdit => (GridLookUpEdit)base.OwnerEdit;
    public new RepositoryItemGridLookUpEdit Properties => OwnerEdit.Properties;
    public GridView View => Properties.View;
    public GridControl Grid => View.GridControl;
    protected virtual bool AllowGridKeys => false;

    /// <summary>The ValueMember of the focused row.</summary>
    public override object ResultValue
    {
      get => View.IsValidRowHandle(View.FocusedRowHandle) ? View.DataController.GetValueEx(View.FocusedRowHandle, Properties.ValueMember) : OwnerEdit.EditValue;
      protected set { }
    }
  }
}

namespace DevExpress.XtraEditors
{
  public partial class PopupBaseEdit
  {
    private Size keptPopupSize;

    /// <summary>The popup opens at this size next time.</summary>
    protected void KeepPopupFormSize(Size size) => keptPopupSize = size;
    protected Size KeptPopupFormSize => keptPopupSize;
  }

  /// <summary>An editor whose popup lists the rows of its lookup (Properties.DataSource) in a grid.</summary>
  public class GridLookUpEdit : PopupBaseEdit
  {
    private string autoSearchText = string.Empty;

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemGridLookUpEdit();
    public new RepositoryItemGridLookUpEdit Properties => (RepositoryItemGridLookUpEdit)base.Properties;

    public bool IsReady => Properties.DataSource != null;
    protected virtual bool CanProcessAutoSearchText => IsPopupOpen;
    protected virtual bool AllowFireEditValueChanged => !IsPopupOpen;

    protected override PopupBaseForm CreatePopupForm() => new PopupGridLookUpEditForm(this);

    protected override Size CalcPopupFormSize() => KeptPopupFormSize.IsEmpty ? new Size(Math.Max(Width, 200), 200) : KeptPopupFormSize;

    /// <summary>The index of the row whose text starts with the text, from startIndex on, or -1.</summary>
    protected virtual int FindItem(string text, int startIndex)
    {
      BaseGridController controller = Properties.Controller;
      for (int row = Math.Max(0, startIndex); row < controller.VisibleRowCount; row++)
        if (Convert.ToString(controller.GetValueEx(row, Properties.DisplayMember))?.StartsWith(text, StringComparison.CurrentCultureIgnoreCase) == true) return row;
      return -1;
    }

    /// <summary>A typed character extends the search text; the first row that starts with it is focused in the popup.</summary>
    protected void ProcessAutoSearchChar(KeyPressEventArgs e)
    {
      if (!CanProcessAutoSearchText || char.IsControl(e.KeyChar)) return;
      autoSearchText += e.KeyChar;
      int row = FindItem(autoSearchText, 0);
      if (row >= 0) Properties.View.FocusedRowHandle = row;
      e.Handled = true;
    }

    protected virtual void ParseEditorValue() { }

    protected override void OnPopupClosed(PopupCloseMode closeMode)
    {
      autoSearchText = string.Empty;
      base.OnPopupClosed(closeMode);
    }
  }
}
