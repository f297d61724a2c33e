// Stand-in for DevExpress WinForms (not served): DevExpress.XtraBars (bars and popup menus on WinForms ToolStrip
// and ContextMenuStrip), DevExpress.XtraBars.Docking2010 (document manager) and DevExpress.XtraBars.Styles,
// written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;

namespace DevExpress.XtraBars
{
  /// <summary>
  /// Imitates the DevExpress bar manager, popup menus and document manager on WinForms controls,
  /// and most settings here are only stored. A bar turns its links into a ToolStrip that the
  /// manager docks when Form is set or EndInit runs. A popup menu builds a new ContextMenuStrip on
  /// each ShowPopup. Clicks on either kind of strip go through BarItem.OnClick, which raises the
  /// item's ItemClick and then the manager's. A change to Caption, Enabled, Visibility, Down or
  /// Checked redraws a toolbar button but leaves an open menu as it was.
  /// </summary>
  public enum BarItemVisibility { Always, Never }
  public enum BarButtonStyle { Default, Check, DropDown }
  public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
  [Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
  public enum AnimationType { Default, System, None }

  public class ItemClickEventArgs : EventArgs
  {
    public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
    public BarItem Item { get; }
    public BarItemLink Link { get; }
  }

  public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

  public class BarShortcut
  {
    public BarShortcut() { }
    public BarShortcut(Keys key) { Key = key; }
    public BarShortcut(Keys key1, Keys key2) { Key = key1; SecondKey = key2; }
    public Keys SecondKey { get; }
    public Keys Key { get; }

    /// <summary>The keys as a menu shows them ("Ctrl+S", "Ctrl+K, Ctrl+C").</summary>
    public override string ToString()
    {
      KeysConverter converter = new KeysConverter();
      return SecondKey == Keys.None ? converter.ConvertToString(Key) : converter.ConvertToString(Key) + ", " + converter.ConvertToString(SecondKey);
    }
  }

  /// <summary>A command of a bar or menu; each bar or menu shows it through a link.</summary>
  public class BarItem : Component
  {
    /// <summary>
    /// Only stored in this stub: no key press ever clicks the item, unlike DevExpress, where the
    /// item's shortcut raises its ItemClick.
    /// </summary>
    public BarShortcut ItemShortcut { get; set; }
    private string caption = string.Empty;
    private bool enabled = true;
    private BarItemVisibility visibility;
    private BarManager manager;

    public BarItem() { }

    public event ItemClickEventHandler ItemClick;
    internal event EventHandler Changed;

    public BarManager Manager
    {
      get => manager;
      set { if (manager == value) return; manager?.Items.Remove(this); manager = value; if (value != null && !value.Items.Contains(this)) value.Items.Add(this); }
    }

    public string Name { get; set; }
    public int Id { get; set; }
    public object Tag { get; set; }
    public string Hint { get; set; }
    public int ImageIndex { get; set; } = -1;
    public Image Glyph { get; set; }
    public List<BarItemLink> Links { get; } = new List<BarItemLink>();
    public string Caption { get => caption; set { caption = value ?? string.Empty; OnChanged(); } }
    public bool Enabled { get => enabled; set { enabled = value; OnChanged(); } }
    public BarItemVisibility Visibility { get => visibility; set { visibility = value; OnChanged(); } }

    protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

    public void PerformClick() => OnClick(Links.FirstOrDefault());

    protected internal virtual void OnClick(BarItemLink link)
    {
      ItemClickEventArgs e = new ItemClickEventArgs(this, link);
      ItemClick?.Invoke(this, e);
      manager?.RaiseItemClick(e);
    }

    internal Image GetImage() => Glyph ?? (ImageIndex >= 0 && manager?.Images is ImageCollection ic && ImageIndex < ic.Count ? ic[ImageIndex] :
      ImageIndex >= 0 && manager?.Images is ImageList il && ImageIndex < il.Images.Count ? il.Images[ImageIndex] : null);
  }

  public partial class BarButtonItem : BarItem
  {
    private bool down;

    public BarButtonItem() { }
    public BarButtonItem(BarManager manager, string caption) { Manager = manager; Caption = caption; }
    public BarButtonItem(BarManager manager, string caption, int imageIndex) : this(manager, caption) { ImageIndex = imageIndex; }

    public event ItemClickEventHandler DownChanged;

    public BarButtonStyle ButtonStyle { get; set; }
    public string ShortcutKeyDisplayString { get; set; }
    /// <summary>Check buttons of one group (non-zero) are down one at a time.</summary>
    public int GroupIndex { get; set; }
    /// <summary>The menu a drop-down button opens.</summary>
    public PopupMenu DropDownControl { get; set; }

    public bool Down
    {
      get => down;
      set
      {
        if (down == value) return;
        down = value;
        if (down && GroupIndex != 0 && Manager != null)
          foreach (BarButtonItem other in Manager.Items.OfType<BarButtonItem>().Where(i => i != this && i.GroupIndex == GroupIndex).ToList())
            other.Down = false;
        OnChanged();
        DownChanged?.Invoke(this, new ItemClickEventArgs(this, null));
      }
    }

    protected internal override void OnClick(BarItemLink link)
    {
      if (ButtonStyle == BarButtonStyle.Check) Down = !Down;
      base.OnClick(link);
    }
  }

  public class BarCheckItem : BarItem
  {
    private bool isChecked;

    public BarCheckItem() { }
    public BarCheckItem(BarManager manager, bool isChecked) { Manager = manager; this.isChecked = isChecked; }

    public event ItemClickEventHandler CheckedChanged;

    public CheckBoxVisibility CheckBoxVisibility { get; set; }

    public bool Checked
    {
      get => isChecked;
      set { if (isChecked == value) return; isChecked = value; OnChanged(); CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null)); }
    }

    protected internal override void OnClick(BarItemLink link)
    {
      Checked = !Checked;
      base.OnClick(link);
    }
  }

  public class BarItemLink
  {
    public BarItemLink(BarItem item) { Item = item; }
    public BarItem Item { get; }
    public bool BeginGroup { get; set; }
    public bool Visible { get; set; } = true;
  }

  public class LinkPersistInfo
  {
    public LinkPersistInfo(BarItem item) : this(item, false) { }
    public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
    public BarItem Item { get; }
    public bool BeginGroup { get; set; }
  }

  public class BarItems : CollectionBase
  {
    public BarItem this[int index] => (BarItem)List[index];
    public BarItem this[string name] => List.Cast<BarItem>().FirstOrDefault(i => i.Name == name);
    public int Add(BarItem item) => List.Contains(item) ? List.IndexOf(item) : List.Add(item);
    public void AddRange(BarItem[] items) { foreach (BarItem item in items) { Add(item); if (item.Manager == null) item.Manager = owner; } }
    public void Remove(BarItem item) => List.Remove(item);
    public bool Contains(BarItem item) => List.Contains(item);
    internal BarManager owner;
  }

  public class BarOptions
  {
    public bool AllowQuickCustomization { get; set; } = true;
    public bool DisableClose { get; set; }
    public bool DisableCustomization { get; set; }
    public bool DrawDragBorder { get; set; } = true;
    public bool UseWholeRow { get; set; }
    public bool DrawBorder { get; set; } = true;
  }

  /// <summary>A toolbar: its item links shown in a WinForms ToolStrip.</summary>
  public class Bar : Component
  {
    private readonly ToolStrip strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };

    public Bar() { }
    public Bar(BarManager manager, string name) { Manager = manager; BarName = name; manager?.Bars.Add(this); }

    public BarManager Manager { get; internal set; }
    public string BarName { get; set; }
    public string Text { get; set; }
    public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
    public int DockCol { get; set; }
    public int DockRow { get; set; }
    public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
    public bool Visible { get => strip.Visible; set => strip.Visible = value; }
    public BarOptions OptionsBar { get; } = new BarOptions();
    /// <summary>The dock control that shows this bar wherever it is placed, instead of the manager's dock side.</summary>
    public StandaloneBarDockControl StandaloneBarDockControl { get; set; }
    public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
    public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
    public ToolStrip ToolStrip => strip;

    public BarItemLink AddItem(BarItem item)
    {
      BarItemLink link = new BarItemLink(item);
      item.Links.Add(link);
      ItemLinks.Add(link);
      if (Manager != null && item.Manager == null) item.Manager = Manager;
      strip.Items.Add(CreateToolStripItem(link));
      return link;
    }

    public void LinksPersistInfoApply()
    {
      foreach (LinkPersistInfo info in LinksPersistInfo) AddItem(info.Item).BeginGroup = info.BeginGroup;
      LinksPersistInfo.Clear();
    }

    internal static ToolStripItem CreateToolStripItem(BarItemLink link)
    {
      BarItem item = link.Item;
      // Every item becomes a plain ToolStripButton here, drop-down buttons too, so a
      // BarButtonItem's DropDownControl is never opened from a bar. In DevExpress, a drop-down
      // button shows its menu.
      ToolStripButton button = new ToolStripButton { Tag = link };
      void Update()
      {
        button.Text = item.Caption;
        button.ToolTipText = item.Hint;
        button.Image = item.GetImage();
        button.DisplayStyle = button.Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
        button.Enabled = item.Enabled;
        button.Visible = item.Visibility != BarItemVisibility.Never && link.Visible;
        button.Checked = item is BarCheckItem c ? c.Checked : item is BarButtonItem b && b.Down;
      }
      Update();
      item.Changed += (s, e) => Update();
      button.Click += (s, e) => item.OnClick(link);
      return button;
    }
  }

  public class Bars : CollectionBase
  {
    internal BarManager owner;
    public Bar this[int index] => (Bar)List[index];
    public Bar this[string name] => List.Cast<Bar>().FirstOrDefault(b => b.BarName == name);
    public int Add(Bar bar) { bar.Manager = owner; return List.Add(bar); }
    public void AddRange(Bar[] bars) { foreach (Bar bar in bars) Add(bar); }
    public void Remove(Bar bar) => List.Remove(bar);
  }

  /// <summary>The place on a form where docked bars are shown.</summary>
  public class BarDockControl : Panel
  {
    public BarDockControl() { AutoSize = true; Dock = System.Windows.Forms.DockStyle.Top; }
    public BarManager Manager { get; set; }
  }

  public class BarDockControls : CollectionBase
  {
    internal BarManager owner;
    public BarDockControl this[int index] => (BarDockControl)List[index];
    public int Add(BarDockControl control) { control.Manager = owner; return List.Add(control); }
  }

  public class BarManagerProperties
  {
    public bool ScaleIcons { get; set; } = true;
    public AnimationType MenuAnimationType { get; set; }
    public bool AllowLinkLighting { get; set; } = true;
    public Size DefaultGlyphSize { get; set; } = new Size(16, 16);
    public Size DefaultLargeGlyphSize { get; set; } = new Size(32, 32);
  }

  /// <summary>Keeps the paint settings of the bars that use it.</summary>
  public class BarAndDockingController : Component, ISupportInitialize
  {
    private string paintStyleName = "Skin";

    public BarAndDockingController() { RegisterPaintStyles(); }
    public BarAndDockingController(IContainer container) : this() { container?.Add(this); }

    public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();
    public Styles.BarManagerPaintStyleCollection PaintStyles { get; } = new Styles.BarManagerPaintStyleCollection();
    public virtual string PaintStyleName { get => paintStyleName; set => paintStyleName = value; }

    protected virtual void RegisterPaintStyles() => PaintStyles.Add(new Styles.BarManagerPaintStyle("Skin"));

    public void BeginInit() { }
    public void EndInit() { }
  }

  /// <summary>Owns the bars and items of a form; docks the bars as ToolStrips into its dock controls.</summary>
  public partial class BarManager : Component, ISupportInitialize, IDXMenuManager
  {
    private Control form;

    public BarManager() { Bars.owner = this; Items.owner = this; DockControls.owner = this; }
    public BarManager(IContainer container) : this() { container?.Add(this); }

    public event ItemClickEventHandler ItemClick;

    public Bars Bars { get; } = new Bars();
    public BarItems Items { get; } = new BarItems();
    public BarDockControls DockControls { get; } = new BarDockControls();
    public object Images { get; set; }
    public BarAndDockingController Controller { get; set; }
    public bool AllowQuickCustomization { get; set; } = true;
    public bool AllowCustomization { get; set; } = true;
    public bool AllowShowToolbarsPopup { get; set; } = true;
    public int MaxItemId { get; set; }
    public AnimationType MenuAnimationType { get; set; }
    public bool ShowScreenTipsInToolbars { get; set; }
    public bool ShowShortcutInScreenTips { get; set; } = true;
    public Bar StatusBar { get; set; }
    /// <summary>
    /// Stored only: the strips show an item's Hint as a plain ToolStrip tooltip, whatever this
    /// controller and ShowScreenTipsInToolbars hold.
    /// </summary>
    public Utils.ToolTipController ToolTipController { get; set; }
    public Font DockWindowTabFont { get; set; }

    /// <summary>The controller whose settings the bars use: the one set, else a default one.</summary>
    public BarAndDockingController GetController() => Controller ?? (Controller = new BarAndDockingController());

    public Control Form
    {
      get => form;
      set { form = value; DockBars(); }
    }

    internal void RaiseItemClick(ItemClickEventArgs e) => ItemClick?.Invoke(this, e);

    public void BeginInit() { }
    public void EndInit() => DockBars();

    /// <summary>Puts each bar's ToolStrip into the dock control (or the form) for its dock side.</summary>
    private void DockBars()
    {
      if (form == null) return;
      foreach (Bar bar in Bars)
      {
        bar.LinksPersistInfoApply();
        // A bar with no standalone control goes into the first dock control, whatever its side, or
        // onto the form if there is none. DevExpress keeps a dock control for each side.
        Control host = bar.StandaloneBarDockControl ?? (DockControls.Count > 0 ? DockControls[0] : form);
        if (bar.ToolStrip.Parent == host) continue;
        // None and Standalone dock the strip at the top in this stub, unlike DevExpress, where
        // None leaves the bar floating.
        bar.ToolStrip.Dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
        host.Controls.Add(bar.ToolStrip);
      }
      foreach (BarDockControl dock in DockControls) if (dock.Parent == null) form.Controls.Add(dock);
    }

    /// <summary>Shows the popup menu when the control is right-clicked.</summary>
    public void SetPopupContextMenu(Control control, PopupMenu menu)
    {
      control.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) menu.ShowPopup(control.PointToScreen(e.Location)); };
    }
  }

  /// <summary>A context menu of bar items; shown as a WinForms ContextMenuStrip.</summary>
  public partial class PopupMenu : Component, ISupportInitialize, XtraEditors.IDXDropDownControl
  {
    void XtraEditors.IDXDropDownControl.Show(Control owner, Point location) => ShowPopup(owner.PointToScreen(location));

    private BarManager manager;

    public PopupMenu() { }
    public PopupMenu(IContainer container) { container?.Add(this); }
    public PopupMenu(BarManager manager) { Manager = manager; }

    public event EventHandler Popup;
    public event EventHandler CloseUp;
    public event CancelEventHandler BeforePopup;

    public BarManager Manager { get => manager; set => manager = value; }
    public string Name { get; set; }
    public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
    public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
    public bool Visible { get; private set; }
    public bool Opened => Visible;

    public BarItemLink AddItem(BarItem item)
    {
      BarItemLink link = new BarItemLink(item);
      item.Links.Add(link);
      ItemLinks.Add(link);
      if (item.Manager == null && manager != null) item.Manager = manager;
      return link;
    }

    public void ShowPopup(Point screenPoint)
    {
      foreach (LinkPersistInfo info in LinksPersistInfo) AddItem(info.Item).BeginGroup = info.BeginGroup;
      LinksPersistInfo.Clear();
      CancelEventArgs args = new CancelEventArgs();
      BeforePopup?.Invoke(this, args);
      if (args.Cancel) return;
      ContextMenuStrip strip = new ContextMenuStrip();
      foreach (BarItemLink link in ItemLinks)
      {
        if (link.Item.Visibility == BarItemVisibility.Never || !link.Visible) continue;
        if (link.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
        ToolStripItem item = Bar.CreateToolStripItem(link);
        strip.Items.Add(new ToolStripMenuItem(link.Item.Caption, item.Image, (s, e) => link.Item.OnClick(link))
        { Enabled = link.Item.Enabled, Checked = link.Item is BarCheckItem c ? c.Checked : link.Item is BarButtonItem b && b.Down });
      }
      strip.Closed += (s, e) => { Visible = false; CloseUp?.Invoke(this, EventArgs.Empty); };
      Visible = true;
      Popup?.Invoke(this, EventArgs.Empty);
      strip.Show(screenPoint);
    }

    public void BeginInit() { }
    public void EndInit() { }
  }
}

namespace DevExpress.XtraBars.Styles
{
  public class BarManagerPaintStyle
  {
    public BarManagerPaintStyle(string name) { Name = name; }
    public virtual string Name { get; }
  }

  /// <summary>A skin-based paint style of the bars, under its own name.</summary>
  public class SkinBarManagerPaintStyle : BarManagerPaintStyle
  {
    public SkinBarManagerPaintStyle(BarManagerPaintStyleCollection collection, string name) : base(name) { Collection = collection; }
    public BarManagerPaintStyleCollection Collection { get; }
  }

  public class BarManagerPaintStyleCollection : List<BarManagerPaintStyle>
  {
    public BarManagerPaintStyle this[string name] => this.FirstOrDefault(s => s.Name == name);
  }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraBars.Ribbon
{
  public class RibbonControl { }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraBars.Docking
{
  public class DockPanel { }
}

namespace DevExpress.XtraBars.Docking2010
{
  /// <summary>Activates the document controls of a document manager.</summary>
  public class ContainerControlManagementStrategy
  {
    public ContainerControlManagementStrategy(DocumentManager manager) { Manager = manager; }
    public DocumentManager Manager { get; }

    public virtual void Activate(Control ctrl)
    {
      ctrl?.BringToFront();
      ctrl?.Focus();
    }
  }

  /// <summary>Shows the child controls of its container as documents of the view.</summary>
  public class DocumentManager : Component, ISupportInitialize
  {
    private readonly Dictionary<Views.ViewType, Type> registrators = new Dictionary<Views.ViewType, Type>();
    private ContainerControlManagementStrategy strategy;
    private int patchCount;

    public DocumentManager() { RegisterViews(); }
    public DocumentManager(IContainer container) : this() { container?.Add(this); }

    /// <summary>
    /// The view and its Documents are only stored in this stub: no tabs or document windows are
    /// created for them, unlike DevExpress.
    /// </summary>
    public Views.BaseView View { get; set; }
    public ContainerControlManagementStrategy Strategy => strategy ?? (strategy = CreateControlManagementStrategy());

    protected virtual int lockPatchActiveChildren { get => patchCount; set => patchCount = value; }

    protected virtual void RegisterViews() => RegisterView<Views.Tabbed.TabbedViewRegistrator>(Views.ViewType.Tabbed);

    protected void RegisterView<T>(Views.ViewType type) where T : Views.BaseRegistrator, new() => registrators[type] = typeof(T);

    protected virtual ContainerControlManagementStrategy CreateControlManagementStrategy() => new ContainerControlManagementStrategy(this);

    public void BeginInit() { }
    public void EndInit() { }
  }
}

namespace DevExpress.XtraBars.Docking2010.Views
{
  public enum ViewType { Tabbed, NativeMdi }

  /// <summary>A control shown as a document.</summary>
  public class BaseDocument
  {
    public Control Control { get; set; }
    public string Caption { get; set; }
    public Image Image { get; set; }
    public object Tag { get; set; }
  }

  public class DocumentEventArgs : EventArgs
  {
    public DocumentEventArgs(BaseDocument document) { Document = document; }
    public BaseDocument Document { get; }
  }

  public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

  public abstract class BaseView : Component
  {
    public abstract ViewType Type { get; }
    public List<BaseDocument> Documents { get; } = new List<BaseDocument>();
  }

  public class BaseViewInfo
  {
    public BaseViewInfo(BaseView view) { View = view; }
    public BaseView View { get; }
  }

  /// <summary>Creates the view-info of a kind of view.</summary>
  public abstract class BaseRegistrator
  {
    public delegate BaseRegistrator Create(BaseView view);

    protected BaseRegistrator() { }
    protected BaseRegistrator(BaseView view) { View = view; }

    public BaseView View { get; }
    public abstract BaseViewInfo CreateViewInfo();
    protected abstract Create Register();
  }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
  public class Document : BaseDocument { }

  public class DocumentGroup
  {
    public List<Document> Items { get; } = new List<Document>();
  }

  public interface IDocumentGroupInfo
  {
    DocumentGroup Group { get; }
  }

  /// <summary>How a document group draws its tabs.</summary>
  public class DocumentGroupInfo : IDocumentGroupInfo
  {
    public DocumentGroupInfo(TabbedView view, DocumentGroup group) { View = view; Group = group; }
    public TabbedView View { get; }
    public DocumentGroup Group { get; }
    protected virtual string GetTabPaintStyleName(string style) => string.IsNullOrEmpty(style) ? "Skin" : style;
  }

  /// <summary>Documents as tabs in groups.</summary>
  public class TabbedView : BaseView
  {
    public override ViewType Type => ViewType.Tabbed;
  }

  public class TabbedViewInfo : BaseViewInfo
  {
    private readonly Dictionary<DocumentGroup, IDocumentGroupInfo> groups = new Dictionary<DocumentGroup, IDocumentGroupInfo>();

    public TabbedViewInfo(TabbedView view) : base(view) { }
    public TabbedView TabbedView => (TabbedView)View;

    protected virtual IDocumentGroupInfo CreateDocumentGroupInfo(DocumentGroup group) => new DocumentGroupInfo(TabbedView, group);

    public IDocumentGroupInfo GetInfo(DocumentGroup group)
    {
      if (!groups.TryGetValue(group, out IDocumentGroupInfo info)) groups[group] = info = CreateDocumentGroupInfo(group);
      return info;
    }
  }

  public class TabbedViewRegistrator : BaseRegistrator
  {
    public TabbedViewRegistrator() { }
    public TabbedViewRegistrator(TabbedView view) : base(view) { }
    public override BaseViewInfo CreateViewInfo() => new TabbedViewInfo(View as TabbedView);
    protected override Create Register() => view => new TabbedViewRegistrator(view as TabbedView);
  }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraBars.Docking2010.Views.NativeMdi
{
  public class NativeMdiView { }
}
