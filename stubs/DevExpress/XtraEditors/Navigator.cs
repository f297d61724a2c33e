// Stand-in for DevExpress WinForms (not served): the record navigator of the grid as the data editor's grid
// (DataGridControl, DataGridNavigator and their navigator buttons and view infos) derives from and calls it, written
// from those callers. The navigator is a WinForms control that shows its text ("Record N of M"); its buttons act on
// the grid's focused view, and an action's error goes to NavigatorException, which decides whether it is thrown on.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraEditors
{
  public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }

  public class NavigatorExceptionEventArgs : ExceptionEventArgs
  {
    public NavigatorExceptionEventArgs(Exception exception) : base(exception.Message, exception) { }
  }

  public delegate void NavigatorExceptionEventHandler(object sender, NavigatorExceptionEventArgs e);

  public partial class NavigatorButton
  {
    public NavigatorButton() { }
    public NavigatorButton(NavigatorButtonType buttonType) { ButtonType = buttonType; }
    public NavigatorButtonType ButtonType { get; }
  }

  /// <summary>The buttons of a navigator, their appearance and their layout (view info).</summary>
  public class NavigatorButtonsBase
  {
    private NavigatorButtonsViewInfo viewInfo;

    public NavigatorButtonsBase(INavigatorOwner owner) { Owner = owner; }
    public INavigatorOwner Owner { get; }
    public Control OwnerControl => Owner as Control;
    public AppearanceObject Appearance { get; } = new AppearanceObject();
    public NavigatorButtonsViewInfo ViewInfo => viewInfo ?? (viewInfo = CreateViewInfo());
    protected virtual NavigatorButtonsViewInfo CreateViewInfo() => new NavigatorButtonsViewInfo(this);
  }

  public partial class ControlNavigatorButtons : NavigatorButtonsBase
  {
    public ControlNavigatorButtons(INavigatorOwner owner) : base(owner) { BindButtons(); }
    public NavigatorButton First { get; } = new NavigatorButton(NavigatorButtonType.First);
    public NavigatorButton PrevPage { get; } = new NavigatorButton(NavigatorButtonType.PrevPage);
    public NavigatorButton Prev { get; } = new NavigatorButton(NavigatorButtonType.Prev);
    public NavigatorButton Next { get; } = new NavigatorButton(NavigatorButtonType.Next);
    public NavigatorButton NextPage { get; } = new NavigatorButton(NavigatorButtonType.NextPage);
    public NavigatorButton Last { get; } = new NavigatorButton(NavigatorButtonType.Last);
    public NavigatorButton Append { get; } = new NavigatorButton(NavigatorButtonType.Append);
    public NavigatorButton Remove { get; } = new NavigatorButton(NavigatorButtonType.Remove);
    public NavigatorButton Edit { get; } = new NavigatorButton(NavigatorButtonType.Edit);
    public NavigatorButton EndEdit { get; } = new NavigatorButton(NavigatorButtonType.EndEdit);
    public NavigatorButton CancelEdit { get; } = new NavigatorButton(NavigatorButtonType.CancelEdit);
  }

  /// <summary>A navigator of records: a control whose buttons move in and edit a navigatable control.</summary>
  public partial class ControlNavigator : Control, INavigatorOwner
  {
    private NavigatorButtonsBase buttons;

    public ControlNavigator() { }

    public event NavigatorButtonClickEventHandler ButtonClick;
    public event NavigatorExceptionEventHandler NavigatorException;

    public INavigatableControl NavigatableControl { get; set; }
    public ControlNavigatorButtons Buttons => (ControlNavigatorButtons)(buttons ?? (buttons = CreateButtons()));
    protected virtual NavigatorButtonsBase CreateButtons() => new ControlNavigatorButtons(this);

    /// <summary>The text's bounds follow the control's size; the control is drawn again.</summary>
    protected virtual void LayoutChanged()
    {
      // Only the text is laid out here, at the top-left corner at its measured size. DevExpress
      // also places each of the navigator's buttons.
      Buttons.ViewInfo.TextViewInfo.Bounds = new Rectangle(Point.Empty, Buttons.ViewInfo.TextViewInfo.MinSize);
      Invalidate();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (NavigatableControl != null) LayoutChanged();
    }

    /// <summary>
    /// Only the record text is painted in this stub. The DevExpress navigator also draws its
    /// buttons.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      using (GraphicsCache cache = new GraphicsCache(e.Graphics))
        Buttons.ViewInfo.DrawText(new GraphicsInfoArgs(cache, ClientRectangle));
    }

    void INavigatorOwner.OnButtonClick(NavigatorButtonClickEventArgs e)
    {
      ButtonClick?.Invoke(this, e);
      if (e.Handled) return;
      try
      {
        DoAction(e.Button.ButtonType, e.Button);
      }
      catch (Exception exception)
      {
        NavigatorExceptionEventArgs args = new NavigatorExceptionEventArgs(exception) { ExceptionMode = ExceptionMode.ThrowException };
        NavigatorException?.Invoke(this, args);
        if (args.ExceptionMode == ExceptionMode.ThrowException) throw;
        if (args.ExceptionMode == ExceptionMode.DisplayError) MessageBox.Show(this, args.ErrorText);
      }
      Invalidate();
    }

    /// <summary>
    /// In this stub the base navigator does nothing with a button's action, so only a subclass such
    /// as GridControlNavigator acts on it. In DevExpress the navigator passes the action to its
    /// NavigatableControl.
    /// </summary>
    protected virtual void DoAction(NavigatorButtonType type, NavigatorButton button) { }
  }
}

namespace DevExpress.XtraEditors.ViewInfo
{
  /// <summary>The layout of a navigator's buttons and text.</summary>
  public class NavigatorButtonsViewInfo
  {
    private NavigatorTextViewInfo textViewInfo;

    public NavigatorButtonsViewInfo(NavigatorButtonsBase buttons) { Buttons = buttons; }
    public NavigatorButtonsBase Buttons { get; }
    public Control OwnerControl => Buttons.Owner as Control;
    public GraphicsInfo GInfo { get; } = new GraphicsInfo();
    public NavigatorTextViewInfo TextViewInfo => textViewInfo ?? (textViewInfo = CreateTextViewInfo());
    protected virtual NavigatorTextViewInfo CreateTextViewInfo() => new NavigatorTextViewInfo(this);

    public virtual void DrawText(GraphicsInfoArgs args)
    {
      if (args.Graphics == null) return;
      Font font = Buttons.Appearance.Font;
      using (Brush brush = new SolidBrush(Buttons.Appearance.ForeColor.IsEmpty ? SystemColors.ControlText : Buttons.Appearance.ForeColor))
        args.Graphics.DrawString(TextViewInfo.Text, font, brush, TextViewInfo.Bounds.Location);
    }
  }

  /// <summary>The navigator's text: the position and count of the navigatable control's records.</summary>
  public class NavigatorTextViewInfo
  {
    public NavigatorTextViewInfo(NavigatorButtonsViewInfo viewInfo) { ViewInfo = viewInfo; }
    public NavigatorButtonsViewInfo ViewInfo { get; }
    public NavigatorButtonsBase Buttons => ViewInfo.Buttons;
    public Rectangle Bounds { get; set; }
    public string TextStringFormat { get; set; } = "Record {0} of {1}";

    private INavigatableControl Control => (Buttons.Owner as ControlNavigator)?.NavigatableControl;

    public string Text => GetText(Control?.Position ?? 0, Control?.RecordCount ?? 0);

    public virtual Size MinSize => TextSize;

    protected virtual Size TextSize
    {
      get
      {
        Graphics g = ViewInfo.GInfo.AddGraphics(null);
        try { return Size.Ceiling(Buttons.Appearance.CalcTextSize(g, Text, 0)); }
        finally { ViewInfo.GInfo.ReleaseGraphics(); }
      }
    }

    protected virtual string GetText(int position, int count) => string.Format(TextStringFormat, count == 0 ? 0 : position + 1, count);
  }
}

namespace DevExpress.XtraGrid
{
  using DevExpress.XtraEditors;

  /// <summary>The record navigator under the grid: its buttons act on the grid's focused view.</summary>
  public class GridControlNavigator : ControlNavigator
  {
    public GridControlNavigator(GridControl grid) { Grid = grid; NavigatableControl = grid; }
    public GridControl Grid { get; }

    protected override void DoAction(NavigatorButtonType type, NavigatorButton button)
    {
      if (!(Grid.FocusedView is ColumnView view)) return;
      int page = Math.Max(1, Grid.DisplayedRowCount(false));
      switch (type)
      {
        case NavigatorButtonType.CancelEdit: view.HideEditor(); break;
        case NavigatorButtonType.EndEdit: view.CloseEditor(); break;
        case NavigatorButtonType.Edit: view.ShowEditor(); break;
        case NavigatorButtonType.Append: view.AddNewRow(); break;
        case NavigatorButtonType.Remove: view.DeleteSelectedRows(); break;
        case NavigatorButtonType.First: view.FocusedRowHandle = 0; break;
        case NavigatorButtonType.Last: view.FocusedRowHandle = view.RowCount - 1; break;
        case NavigatorButtonType.Next: if (view.FocusedRowHandle + 1 < view.RowCount) view.FocusedRowHandle++; break;
        case NavigatorButtonType.Prev: if (view.FocusedRowHandle > 0) view.FocusedRowHandle--; break;
        case NavigatorButtonType.NextPage: view.FocusedRowHandle = Math.Min(view.RowCount - 1, view.FocusedRowHandle + page); break;
        case NavigatorButtonType.PrevPage: view.FocusedRowHandle = Math.Max(0, view.FocusedRowHandle - page); break;
      }
    }
  }

  public partial class GridControl : INavigatableControl
  {
    private ControlNavigator embeddedNavigator;

    public ControlNavigator EmbeddedNavigator => embeddedNavigator ?? (embeddedNavigator = CreateEmbeddedNavigator());
    protected virtual ControlNavigator CreateEmbeddedNavigator() => new GridControlNavigator(this);

    int INavigatableControl.RecordCount => NavView?.RowCount ?? 0;
    int INavigatableControl.Position => NavView?.FocusedRowHandle ?? 0;

    /// <summary>Whether the focused view allows the navigator's action now.</summary>
    public bool IsActionEnabled(NavigatorButtonType type) => NavView != null && NavView.IsNavigatorActionEnabledInternal(type);
  }
}
