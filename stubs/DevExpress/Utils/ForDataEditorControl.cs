// Stand-in for DevExpress WinForms (not served): members the data editor's table control
// (DataTableEditorControl) calls that the rest of this stand-in lacks: super tooltips and the tooltip controller's
// hints, the bar edit item, and column, combo box and appearance options; written from that caller.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils
{
  public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning }

  /// <summary>A line of a super tooltip.</summary>
  public partial class ToolTipItem
  {
    public string Text { get; set; }
    public Image Image { get; set; }
    public override string ToString() => Text;
  }

  public class ToolTipTitleItem : ToolTipItem { }

  public class ToolTipSeparatorItem : ToolTipItem { }

  /// <summary>A tooltip of several lines: a title, texts and separators.</summary>
  public class SuperToolTip
  {
    public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();

    /// <summary>The text of the tip: its items one a line, a separator as an empty line.</summary>
    public override string ToString() => string.Join(Environment.NewLine, Items.Select(i => i is ToolTipSeparatorItem ? string.Empty : i.Text));
  }

  public partial class ToolTipControllerShowEventArgs
  {
    public SuperToolTip SuperTip { get; set; }
    public ToolTipType ToolTipType { get; set; }
    public ToolTipLocation ToolTipLocation { get; set; }
    public ToolTipIconType IconType { get; set; }
    public bool ShowBeak { get; set; }
    public object SelectedControl { get; set; }
  }

  public partial class ToolTipController
  {
    private Control hintControl;

    /// <summary>How long a hint stays, in milliseconds.</summary>
    public int AutoPopDelay { get; set; } = 5000;

    public bool KeepWhileHovered { get; set; }

    /// <summary>Shows the tip (its text, or its super tip's lines) beside the control, after the BeforeShow handlers.</summary>
    public void ShowHint(ToolTipControllerShowEventArgs args, Control control)
    {
      HideHint();
      BeforeShow?.Invoke(this, args);
      string text = args.SuperTip?.ToString() ?? args.ToolTip;
      if (control == null || string.IsNullOrEmpty(text)) return;
      hintControl = control;
      Point place = args.ToolTipLocation == ToolTipLocation.RightCenter ? new Point(control.Width, control.Height / 2)
        : args.ToolTipLocation == ToolTipLocation.TopCenter ? new Point(control.Width / 2, 0) : new Point(0, control.Height);
      toolTip.Show(text, control, place, KeepWhileHovered ? int.MaxValue : AutoPopDelay);
    }

    public void HideHint()
    {
      if (hintControl != null && !hintControl.IsDisposed) toolTip.Hide(hintControl);
      hintControl = null;
    }

    public void HideHintCore() => HideHint();
  }
}

namespace DevExpress.XtraBars
{
  public class ItemCancelEventArgs : CancelEventArgs
  {
    public ItemCancelEventArgs(BarItem item) { Item = item; }
    public BarItem Item { get; }
  }

  public delegate void ItemCancelEventHandler(object sender, ItemCancelEventArgs e);

  /// <summary>A bar item that holds an editor (a repository item) and its value.</summary>
  public partial class BarEditItem : BarItem
  {
    private object editValue;

    public BarEditItem() { }

    public XtraEditors.Repository.RepositoryItem Edit { get; set; }
    public int Width { get; set; }

    public object EditValue
    {
      get => editValue;
      set { if (Equals(editValue, value)) return; editValue = value; EditValueChanged?.Invoke(this, EventArgs.Empty); }
    }

    public event EventHandler EditValueChanged;

    /// <summary>Raised before the editor opens; a handler may cancel it.</summary>
    public event ItemCancelEventHandler ShowingEditor;

    /// <summary>Whether the editor may open (no ShowingEditor handler cancelled it).</summary>
    public bool CanShowEditor()
    {
      ItemCancelEventArgs e = new ItemCancelEventArgs(this);
      ShowingEditor?.Invoke(this, e);
      return Enabled && !e.Cancel;
    }
  }
}

namespace DevExpress.XtraEditors.Repository
{
  public partial class RepositoryItemComboBox
  {
    public Utils.DefaultBoolean AllowNullInput { get; set; } = Utils.DefaultBoolean.Default;

    public event CancelEventHandler Validating;

    /// <summary>Asks the Validating handlers whether the edited value may be kept.</summary>
    public bool RaiseValidating()
    {
      CancelEventArgs e = new CancelEventArgs();
      Validating?.Invoke(this, e);
      return !e.Cancel;
    }
  }
}

namespace DevExpress.XtraGrid.Columns
{
  public partial class OptionsColumn
  {
    public Utils.DefaultBoolean AllowGroup { get; set; } = Utils.DefaultBoolean.Default;
    public Utils.DefaultBoolean AllowMerge { get; set; } = Utils.DefaultBoolean.Default;
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  public partial class GridViewAppearances
  {
    public Utils.AppearanceObject Row { get; } = new Utils.AppearanceObject();
  }
}
