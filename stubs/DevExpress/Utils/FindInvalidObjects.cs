// Stand-in for the DevExpress suite (not served by any registry): the members the Find Invalid Objects window calls.
using System.ComponentModel;

namespace DevExpress.Mvvm
{
  /// <summary>
  /// Base of view models: raises PropertyChanged for one or several property names.
  /// </summary>
  public abstract class ViewModelBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected void RaisePropertiesChanged(params string[] propertyNames)
    {
      foreach (string name in propertyNames)
        RaisePropertyChanged(name);
    }
  }
}

namespace DevExpress.Utils
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>A key combination that starts an editor's action.</summary>
  public class KeyShortcut
  {
    public KeyShortcut(Keys key) { Key = key; }
    public Keys Key { get; }
  }

  public enum ContextItemVisibility { Auto, Visible, Hidden }

  /// <summary>A button shown over an item; Click reports the item.</summary>
  public class ContextItem
  {
    public object Tag { get; set; }
    public ContextItemVisibility Visibility { get; set; }
    public EditorButtonImageOptionsBase ImageOptions { get; } = new EditorButtonImageOptionsBase();
    public event ContextItemClickEventHandler Click;
    public void PerformClick() => Click?.Invoke(this, new ContextItemClickEventArgs(this));
  }

  public class EditorButtonImageOptionsBase
  {
    public Image Image { get; set; }
  }

  public delegate void ContextItemClickEventHandler(object sender, ContextItemClickEventArgs e);

  public class ContextItemClickEventArgs : EventArgs
  {
    public ContextItemClickEventArgs(ContextItem item) { Item = item; }
    public ContextItem Item { get; }
  }

  public class FlyoutPanelOptions
  {
    public Color BackColor { get; set; }
  }

  public class BeakFlyoutPanelOptions : FlyoutPanelOptions { }

  /// <summary>
  /// A panel shown as a pop-up beside its owner control: ShowBeakForm puts the panel on a borderless tool form at a
  /// screen point, HideBeakForm (or HidePopup) closes it.
  /// </summary>
  public class FlyoutPanel : Panel, System.ComponentModel.ISupportInitialize
  {
    private FlyoutPanelToolForm form;

    public Control OwnerControl { get; set; }
    public BeakFlyoutPanelOptions OptionsBeakPanel { get; } = new BeakFlyoutPanelOptions();
    public bool IsPopupOpen => form != null && form.Visible;

    public void BeginInit() { }
    public void EndInit() { }

    /// <summary>
    /// The panel moves onto a plain borderless form placed at screenPoint, with no beak painted and
    /// no animation, unlike the DevExpress beak form. If the owner's form exists but is hidden,
    /// ShowAt returns early and nothing shows.
    /// </summary>
    public void ShowBeakForm(Point screenPoint)
    {
      HidePopup();
      form = CreateFlyoutPanelBeakFormInstance(OwnerControl, this, OptionsBeakPanel);
      form.ShowAt(screenPoint);
    }

    /// <summary>
    /// The immediate flag is ignored and the form always closes at once, whereas in DevExpress it
    /// chooses between an animated and an instant hide.
    /// </summary>
    public void HideBeakForm(bool immediate) => HidePopup();

    public void HidePopup()
    {
      if (form == null)
        return;
      form.CloseForm();
      form = null;
    }

    protected virtual FlyoutPanelToolForm CreateFlyoutPanelBeakFormInstance(Control owner, FlyoutPanel flyoutPanel, BeakFlyoutPanelOptions options)
    {
      return new FlyoutPanelBeakForm(owner, flyoutPanel, options);
    }
  }

  /// <summary>The borderless form that holds a flyout panel while it is shown; the panel goes back to its parent on close.</summary>
  public class FlyoutPanelToolForm : Form
  {
    private readonly Control panelParent;

    public FlyoutPanelToolForm(Control owner, FlyoutPanel flyoutPanel, FlyoutPanelOptions options)
    {
      Owner = owner;
      FlyoutPanel = flyoutPanel;
      panelParent = flyoutPanel.Parent;
      FormBorderStyle = FormBorderStyle.None;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
    }

    public new Control Owner { get; }
    public FlyoutPanel FlyoutPanel { get; }

    protected Form GetOwnerForm() => Owner?.FindForm();

    protected virtual bool CanDisplayFlyout(Form form) => form == null || form.Visible;
    protected virtual void SubscribeOnParentEvents() { }
    protected virtual void UnSubscribeOnParentEvents() { }
    protected virtual void EnsureParentForm() { }

    internal void ShowAt(Point screenPoint)
    {
      if (!CanDisplayFlyout(GetOwnerForm()))
        return;
      EnsureParentForm();
      SubscribeOnParentEvents();
      Size = FlyoutPanel.Size;
      Location = screenPoint;
      FlyoutPanel.Dock = DockStyle.Fill;
      Controls.Add(FlyoutPanel);
      FlyoutPanel.Visible = true;
      Show();
    }

    internal void CloseForm()
    {
      UnSubscribeOnParentEvents();
      Controls.Remove(FlyoutPanel);
      FlyoutPanel.Visible = false;
      panelParent?.Controls.Add(FlyoutPanel);
      Close();
    }
  }

  /// <summary>A flyout form drawn with a beak pointing at its owner.</summary>
  public class FlyoutPanelBeakForm : FlyoutPanelToolForm
  {
    public FlyoutPanelBeakForm(Control owner, FlyoutPanel flyoutPanel, FlyoutPanelOptions options) : base(owner, flyoutPanel, options) { }

    protected virtual BeakFormViewInfo CreateViewInfo() => new BeakFormViewInfo(this);
  }

  public class BeakFormViewInfo
  {
    public BeakFormViewInfo(FlyoutPanelBeakForm form) { BeakForm = form; }
    public FlyoutPanelBeakForm BeakForm { get; }
    public Size BeakSize { get; set; } = new Size(8, 16);
    public virtual BeakFormLayoutStrategyBase GetLayoutStrategy() => new BeakFormLeftLayoutStrategy(BeakSize, BeakForm);
  }

  public abstract class BeakFormLayoutStrategyBase
  {
    protected BeakFormLayoutStrategyBase(Size beakSize, FlyoutPanelBeakForm form) { BeakSize = beakSize; BeakForm = form; }
    public Size BeakSize { get; }
    public FlyoutPanelBeakForm BeakForm { get; }
    /// <summary>The beak's position along the form's side.</summary>
    protected virtual int GetHotPos() => BeakForm.Height / 2;
  }

  public class BeakFormLeftLayoutStrategy : BeakFormLayoutStrategyBase
  {
    public BeakFormLeftLayoutStrategy(Size beakSize, FlyoutPanelBeakForm form) : base(beakSize, form) { }
  }

  /// <summary>The content area of a flyout panel.</summary>
  public class FlyoutPanelControl : XtraEditors.PanelControl, System.ComponentModel.ISupportInitialize
  {
    public FlyoutPanel FlyoutPanel { get; set; }
    public void BeginInit() { }
    public void EndInit() { }
  }
}

namespace DevExpress.Utils.Win
{
  /// <summary>A control that stands in for a form (pop-ups ask whether that form exists yet).</summary>
  public interface IFormSubstitute
  {
    bool FormIsCreated { get; }
    bool FormIsHandleCreated { get; }
  }
}

namespace DevExpress.XtraBars.Navigation
{
  using System;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows.Forms;
  using DevExpress.Utils;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.ViewInfo;

  public enum ScrollBarMode { Default, Auto, Hidden, Fluent, Touch }

  public enum ElementStyle { Group, Item }

  public class AccordionElementStateAppearances
  {
    public AppearanceObject Normal { get; } = new AppearanceObject();
    public AppearanceObject Hovered { get; } = new AppearanceObject();
    public AppearanceObject Pressed { get; } = new AppearanceObject();
  }

  public class AccordionContextButton : ContextItem { }

  public class AccordionControlElementCollection : Collection<AccordionControlElement>
  {
    private readonly Action changed;
    internal AccordionControlElementCollection(Action changed) { this.changed = changed; }
    public AccordionControlElement this[string name] => this.FirstOrDefault(e => e.Name == name);
    protected override void InsertItem(int index, AccordionControlElement item) { base.InsertItem(index, item); changed(); }
    protected override void RemoveItem(int index) { base.RemoveItem(index); changed(); }
    protected override void ClearItems() { base.ClearItems(); changed(); }
  }

  /// <summary>A group or item of an accordion; items show their text and context buttons.</summary>
  public class AccordionControlElement
  {
    public AccordionControlElement() { Elements = new AccordionControlElementCollection(() => Changed?.Invoke()); }
    public string Text { get; set; }
    public string Name { get; set; }
    public bool HeaderVisible { get; set; } = true;
    public ElementStyle Style { get; set; }
    public int ImageIndex { get; set; } = -1;
    public object Tag { get; set; }
    public AccordionElementStateAppearances Appearance { get; } = new AccordionElementStateAppearances();
    public Collection<ContextItem> ContextButtons { get; } = new Collection<ContextItem>();
    public AccordionControlElementCollection Elements { get; }
    internal event Action Changed;
  }

  public class AccordionControlViewInfo : BaseStyleControlViewInfo
  {
    public AccordionControlViewInfo(AccordionControl control) : base(control) { }
    protected virtual Skins.SkinElement GetHeaderSkinElement(ElementStyle style, bool expanded) => new Skins.SkinElement("AccordionHeader", System.Drawing.Size.Empty);
  }

  /// <summary>Keeps the element chosen from the keyboard.</summary>
  public class AccordionKeyNavHelper
  {
    public AccordionControlElement SelectedElement { get; set; }
  }

  /// <summary>
  /// An accordion on a WinForms list: every item element of every group is a row with its text; a row's first context
  /// button runs on a double click.
  /// </summary>
  public class AccordionControl : UserControl, System.ComponentModel.ISupportInitialize
  {
    /// <summary>
    /// Items show in a flat list box, while groups get no header row and cannot expand or collapse,
    /// unlike the DevExpress accordion. ScrollBarMode, ShowGroupExpandButtons, Images and
    /// ToolTipController are stored but have no effect here.
    /// </summary>
    private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

    public AccordionControl()
    {
      Elements = new AccordionControlElementCollection(Reload);
      Controls.Add(list);
      list.SelectedIndexChanged += (s, e) => KeyNavHelper.SelectedElement = list.SelectedItem as AccordionControlElement;
      // Context buttons are never drawn here, so a double click on a row stands in by running that
      // item's first context button. In DevExpress each button is clicked where it is painted on
      // the item.
      list.DoubleClick += (s, e) => (KeyNavHelper.SelectedElement?.ContextButtons.FirstOrDefault())?.PerformClick();
      list.KeyDown += (s, e) => OnKeyDown(e);
      list.DisplayMember = "Text";
    }

    public AccordionControlElementCollection Elements { get; }
    public AccordionKeyNavHelper KeyNavHelper { get; } = new AccordionKeyNavHelper();
    public ScrollBarMode ScrollBarMode { get; set; }
    public bool ShowGroupExpandButtons { get; set; } = true;
    public object Images { get; set; }
    public ToolTipController ToolTipController { get; set; }
    public int ItemHeight { get => list.ItemHeight; set => list.ItemHeight = value; }

    public void BeginInit() { }
    public void EndInit() { }

    protected virtual BaseStyleControlViewInfo CreateViewInfo() => new AccordionControlViewInfo(this);

    private void Reload()
    {
      list.BeginUpdate();
      list.Items.Clear();
      foreach (AccordionControlElement group in Elements)
      {
        group.Changed -= Reload;
        group.Changed += Reload;
        foreach (AccordionControlElement item in group.Elements)
          list.Items.Add(item);
      }
      list.EndUpdate();
    }
  }
}

namespace DevExpress.XtraEditors.Repository
{
  using DevExpress.Utils;

  public class RepositoryItemHyperLinkEdit : System.ComponentModel.ISupportInitialize
  {
    public void BeginInit() { }
    public void EndInit() { }
    public AppearanceObject Appearance { get; } = new AppearanceObject();
    public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
    public string Caption { get; set; }
    public KeyShortcut StartKey { get; set; }
  }
}

namespace DevExpress.XtraEditors.Controls
{
  using System;

  public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);

  public class OpenLinkEventArgs : EventArgs
  {
    public OpenLinkEventArgs(object editValue) { EditValue = editValue; }
    public object EditValue { get; set; }
    public bool Handled { get; set; }
  }

  public delegate void CustomDrawButtonEventHandler(object sender, CustomDrawButtonEventArgs e);

  public class CustomDrawButtonEventArgs : EventArgs
  {
    public CustomDrawButtonEventArgs(EditorButton button) { Button = button; }
    public EditorButton Button { get; }
    public CustomDrawButtonInfo Info { get; } = new CustomDrawButtonInfo();
  }

  public class CustomDrawButtonInfo
  {
    public bool DrawFocusRectangle { get; set; }
  }
}

namespace DevExpress.XtraBars
{
  using System.Drawing;

  public enum CheckBoxVisibility { None, BeforeText, AfterText }

  public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }

  public enum BarItemCaptionAlignment { Bottom, Left, Right, Top }

  /// <summary>A toolbar button with a large image and, optionally, a drop-down menu.</summary>
  public class BarLargeButtonItem : BarButtonItem
  {
    /// <summary>
    /// LargeGlyph shares storage with Glyph here, so setting either one replaces the other, whereas
    /// DevExpress keeps the large and small images apart.
    /// </summary>
    public Image LargeGlyph { get => Glyph; set => Glyph = value; }
    public BarItemPaintStyle PaintStyle { get; set; }
    public BarItemCaptionAlignment CaptionAlignment { get; set; }
    public bool ActAsDropDown { get; set; }
  }

  /// <summary>A dock control placed anywhere on a form, showing the bars that name it.</summary>
  public class StandaloneBarDockControl : BarDockControl
  {
    public StandaloneBarDockControl() { Dock = System.Windows.Forms.DockStyle.None; }
  }
}

namespace DevExpress.XtraEditors
{
  /// <summary>A panel takes the designer's BeginInit/EndInit (the Find Invalid Objects window), which change nothing here.</summary>
  public partial class PanelControl : System.ComponentModel.ISupportInitialize
  {
    void System.ComponentModel.ISupportInitialize.BeginInit()
    {
    }

    void System.ComponentModel.ISupportInitialize.EndInit()
    {
    }
  }
}
