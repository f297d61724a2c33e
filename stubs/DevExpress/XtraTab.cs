// Stand-in for DevExpress WinForms (not served): DevExpress.XtraTab (tab control on a WinForms TabControl) and its
// view-info, painter and registrator classes, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTab.Drawing;
using DevExpress.XtraTab.Registrator;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
  public interface IXtraTab
  {
    Control OwnerControl { get; }
    Rectangle Bounds { get; }
  }

  public class TabPageChangedEventArgs : EventArgs
  {
    public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
    public XtraTabPage PrevPage { get; }
    public XtraTabPage Page { get; }
  }

  public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

  /// <summary>A tab page on a WinForms TabPage.</summary>
  public partial class XtraTabPage : TabPage
  {
    public XtraTabPage() { }
    public XtraTabPage(string text) : base(text) { }

    public Image Image { get; set; }

    /// <summary>The width of the page's tab header, 0 when the page is not in a tab control.</summary>
    public int TabPageWidth
    {
      // TabPageWidth is read-only in this stub and is measured from the header: the text width
      // plus 12 before the handle exists, else the tab's rectangle. In DevExpress it is a settable
      // fixed header width, where 0 means automatic.
      get
      {
        if (!(Parent is XtraTabControl tab)) return 0;
        int index = tab.TabPages.IndexOf(this);
        return index < 0 || !tab.IsHandleCreated ? TextRenderer.MeasureText(Text, Font).Width + 12 : tab.GetTabRect(index).Width;
      }
    }
  }

  /// <summary>A tab control on a WinForms TabControl.</summary>
  public partial class XtraTabControl : TabControl, IXtraTab
  {
    private DefaultBoolean showTabHeader = DefaultBoolean.Default;
    private Size shownItemSize;

    public XtraTabControl() { }

    public event TabPageChangedEventHandler SelectedPageChanged;

    public new XtraTabPage SelectedTabPage { get => SelectedTab as XtraTabPage; set => SelectedTab = value; }
    /// <summary>
    /// The name is only stored and does not change how the tabs are drawn in this stub, unlike
    /// DevExpress, where it picks the paint style.
    /// </summary>
    public string PaintStyleName { get; set; } = "Default";
    public Control OwnerControl => this;

    /// <summary>False hides the tab headers: the tabs are drawn one pixel high.</summary>
    public virtual DefaultBoolean ShowTabHeader
    {
      get => showTabHeader;
      set
      {
        showTabHeader = value;
        if (value == DefaultBoolean.False)
        {
          shownItemSize = ItemSize;
          Appearance = TabAppearance.FlatButtons;
          ItemSize = new Size(0, 1);
          SizeMode = TabSizeMode.Fixed;
        }
        else if (shownItemSize != Size.Empty)
        {
          Appearance = TabAppearance.Normal;
          ItemSize = shownItemSize;
          SizeMode = TabSizeMode.Normal;
        }
      }
    }

    protected override void OnSelected(TabControlEventArgs e)
    {
      base.OnSelected(e);
      // PrevPage is always null in this stub, while DevExpress passes the page that was selected
      // before.
      SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(null, e.TabPage as XtraTabPage));
    }
  }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraTab.Localization
{
  public class XtraTabLocalizer { }
}

namespace DevExpress.XtraTab.ViewInfo
{
  /// <summary>A graphics borrowed for measuring, released after use.</summary>
  public class GraphicsInfo
  {
    private Bitmap bitmap;
    public Graphics Graphics { get; private set; }

    public void AddGraphics(Graphics g)
    {
      if (Graphics != null) return;
      if (g == null) { bitmap = new Bitmap(1, 1); g = Graphics.FromImage(bitmap); }
      Graphics = g;
    }

    public void ReleaseGraphics()
    {
      if (bitmap != null) { Graphics.Dispose(); bitmap.Dispose(); bitmap = null; }
      Graphics = null;
    }
  }

  public class BaseTabPageViewInfo
  {
    public BaseTabPageViewInfo(XtraTabPage page) { Page = page; }
    public XtraTabPage Page { get; }
    public Rectangle Bounds { get; set; }
  }

  /// <summary>The layout of a tab control: page bounds and the selected page.</summary>
  public class BaseTabControlViewInfo
  {
    public BaseTabControlViewInfo(IXtraTab tabControl) { TabControl = tabControl; }

    public IXtraTab TabControl { get; }
    public GraphicsInfo GraphicsInfo { get; } = new GraphicsInfo();
    public Rectangle PageBounds => (TabControl.OwnerControl as System.Windows.Forms.TabControl)?.DisplayRectangle ?? TabControl.Bounds;
    public bool AllowInactiveState { get; set; }
    public bool IsActive => TabControl.OwnerControl.ContainsFocus;

    public BaseTabPageViewInfo SelectedTabPageViewInfo =>
      (TabControl.OwnerControl as XtraTabControl)?.SelectedTabPage is XtraTabPage page ? new BaseTabPageViewInfo(page) { Bounds = page.Bounds } : null;

    protected virtual Rectangle CalcPageClientBounds() => PageBounds;
  }

  public class SkinTabControlViewInfo : BaseTabControlViewInfo
  {
    public SkinTabControlViewInfo(IXtraTab tabControl) : base(tabControl) { }
    public SkinElement SkinPane => TabSkins.GetSkin(LookAndFeel.UserLookAndFeel.Default)[TabSkins.SkinTabPane];
  }
}

namespace DevExpress.XtraTab.Drawing
{
  public class TabDrawArgs : ObjectInfoArgs
  {
    public TabDrawArgs(GraphicsCache cache, BaseTabControlViewInfo viewInfo, Rectangle bounds) : base(cache, bounds, ObjectState.Normal) { ViewInfo = viewInfo; }
    public BaseTabControlViewInfo ViewInfo { get; }
  }

  /// <summary>The page area of a skinned tab control, filled with the page colour.</summary>
  public class SkinPageClientObjectInfo : SkinElementInfo
  {
    public SkinPageClientObjectInfo(SkinElement element, Rectangle bounds, Color pageColor) : base(element, bounds)
    {
      PageColor = pageColor;
      BackAppearance = new AppearanceObject { BackColor = pageColor };
    }

    public Color PageColor { get; }

    public static Color CalcColor(BaseTabPageViewInfo pageInfo) => pageInfo?.Page == null || pageInfo.Page.UseVisualStyleBackColor ? Color.Empty : pageInfo.Page.BackColor;
  }

  public class BaseTabPainter
  {
    public BaseTabPainter(IXtraTab tabControl) { TabControl = tabControl; }
    public IXtraTab TabControl { get; }
    /// <summary>
    /// Draws nothing in this stub, while the DevExpress painters draw the tab headers and the page
    /// area.
    /// </summary>
    public virtual void Draw(TabDrawArgs e) { }
  }

  public class SkinTabPainter : BaseTabPainter
  {
    public SkinTabPainter(IXtraTab tabControl) : base(tabControl) { }

    /// <summary>
    /// Only the page pane, coloured from the selected page, is painted here and no headers are
    /// drawn, unlike the DevExpress skin painter.
    /// </summary>
    public override void Draw(TabDrawArgs e)
    {
      if (e.ViewInfo is SkinTabControlViewInfo vi) DrawTabSkinPane(e, vi, vi.PageBounds);
    }

    protected virtual void DrawTabSkinPane(TabDrawArgs e, SkinTabControlViewInfo vi, Rectangle bounds) =>
      ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, new SkinPageClientObjectInfo(vi.SkinPane, bounds, SkinPageClientObjectInfo.CalcColor(vi.SelectedTabPageViewInfo)));
  }
}

namespace DevExpress.XtraTab.Registrator
{
  /// <summary>Creates the painter and view-info of a tab paint style.</summary>
  public class BaseViewInfoRegistrator
  {
    public virtual string ViewName => "Default";
    public virtual BaseTabPainter CreatePainter(IXtraTab tabControl) => new BaseTabPainter(tabControl);
    public virtual BaseTabControlViewInfo CreateViewInfo(IXtraTab tabControl) => new BaseTabControlViewInfo(tabControl);
  }

  public class SkinViewInfoRegistrator : BaseViewInfoRegistrator
  {
    public override string ViewName => "Skin";
    public override BaseTabPainter CreatePainter(IXtraTab tabControl) => new SkinTabPainter(tabControl);
    public override BaseTabControlViewInfo CreateViewInfo(IXtraTab tabControl) => new SkinTabControlViewInfo(tabControl);
  }

  public class PaintStyleCollection : List<BaseViewInfoRegistrator>
  {
    public static PaintStyleCollection DefaultPaintStyles { get; } = new PaintStyleCollection { new BaseViewInfoRegistrator(), new SkinViewInfoRegistrator() };
    public BaseViewInfoRegistrator this[string viewName] => this.FirstOrDefault(r => r.ViewName == viewName);
  }
}
