// Stand-in for DevExpress WinForms (not served): bar and tooltip members the data editor's table control
// (DataTableEditorControl) calls that the rest of this stand-in lacks, written from that caller.
using System.Collections.Generic;

namespace DevExpress.Utils
{
  public partial class ToolTipItem
  {
    /// <summary>Whether the text's markup (a link) is drawn as such; the stand-in's hint shows plain text.</summary>
    public DefaultBoolean AllowHtmlText { get; set; } = DefaultBoolean.Default;
  }

  public static class ToolTipItemsExtensions
  {
    /// <summary>Adds a separator line to a super tooltip's items.</summary>
    public static void AddSeparator(this List<ToolTipItem> items) => items.Add(new ToolTipSeparatorItem());
  }

  public partial class ToolTipController
  {
    /// <summary>Raised when a link of a hint is clicked; the stand-in's hints show plain text with no links.</summary>
    public event HyperlinkClickEventHandler HyperlinkClick;
  }
}

namespace DevExpress.XtraBars
{
  /// <summary>A bar manager that is made active while its owner control has the focus.</summary>
  public interface IBarManagerControl
  {
    void Activate();

    void Deactivate();
  }

  public partial class BarManager : IBarManagerControl
  {
    /// <summary>The editor open in a bar edit item; the stand-in's bar items open none.</summary>
    public XtraEditors.BaseEdit ActiveEditor => null;

    /// <summary>Whether the manager is active (its owner control has the focus).</summary>
    public bool IsActive { get; private set; }

    void IBarManagerControl.Activate() => IsActive = true;

    void IBarManagerControl.Deactivate() => IsActive = false;
  }

  public partial class BarEditItem
  {
    /// <summary>The width of the item's editor.</summary>
    public int EditWidth { get => Width; set => Width = value; }

    public BarItemPaintStyle PaintStyle { get; set; }
  }
}
