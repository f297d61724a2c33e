// Stand-in for DevExpress WinForms (not served): DevExpress.XtraEditors (editors and controls), written from the
// project's callers. Controls derive from the nearest WinForms control so that screens open under Mono.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Mask;
using DevExpress.Data.Mask;

namespace DevExpress.XtraEditors
{
  /// <summary>
  /// Imitates the DevExpress WinForms editors and controls by deriving each one from the nearest
  /// WinForms control, so the screens can be built and shown without the DevExpress runtime.
  /// Editors keep their value in BaseEdit. Setting EditValue raises EditValueChanging (which may
  /// cancel it), stores the value, pushes it into a hosted TextBox or CheckBox through
  /// UpdateDisplay, and then raises EditValueChanged on both the editor and its repository item.
  /// Edits made in the hosted control come back through SetValueFromControl, which ignores them
  /// while the settingValue flag is up, so a pushed value does not echo back as a user change. Most
  /// appearance and option properties are only stored here.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class DXCategoryAttribute : CategoryAttribute
  {
    public DXCategoryAttribute(string category) : base(category) { }
  }

  /// <summary>The controls whose look comes from a style: labels and buttons.</summary>
  public interface BaseStyleControl
  {
    AppearanceObject Appearance { get; }
  }

  public class GroupObjectInfoArgs : Utils.Drawing.StyleObjectInfoArgs
  {
    public string Caption { get; set; }
    public Rectangle TextBounds { get; set; }
    public Rectangle CaptionBounds { get; set; }
  }

  public class GroupCaptionCustomDrawEventArgs : EventArgs
  {
    public GroupCaptionCustomDrawEventArgs(Utils.Drawing.GraphicsCache cache, GroupObjectInfoArgs info) { Cache = cache; Info = info; }
    public Utils.Drawing.GraphicsCache Cache { get; }
    public Graphics Graphics => Cache.Graphics;
    public GroupObjectInfoArgs Info { get; }
    public bool Handled { get; set; }
  }

  public delegate void GroupCaptionCustomDrawEventHandler(object sender, GroupCaptionCustomDrawEventArgs e);

  public enum PopupCloseMode { Normal, Cancel, Immediate, ButtonClick }
  public enum InplaceType { Standalone, Grid, Bars, Layout, TreeList }
  public enum FormBorderEffect { Default, None, Glow }

  public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
  public enum LineLocation { Default, Top, Center, Bottom, Left, Right }
  public enum LabelLineOrientation { Default, Horizontal, Vertical }
  public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleRight, BottomCenter, BottomLeft, BottomRight }
  public enum DropDownArrowStyle { Default, Hide, Show, SplitButton }

  /// <summary>
  /// The base of every editor: keeps the edit value and the repository item (Properties). Editors that show
  /// text or a check box host the matching WinForms control.
  /// </summary>
  public partial class BaseEdit : Control, IDXMenuSupport, ISupportInitialize
  {
    private int initCount;
    public bool IsLoading => initCount > 0;
    public virtual void BeginInit() => initCount++;
    public virtual void EndInit() { if (initCount > 0) initCount--; }

    private object editValue;
    private RepositoryItem properties;
    private bool settingValue;

    public BaseEdit() { }

    public ToolTipController ToolTipController { get; set; }

    public event EventHandler EditValueChanged;
    public event ChangingEventHandler EditValueChanging;

    public event CustomDisplayTextEventHandler CustomDisplayText
    {
      add => Properties.CustomDisplayText += value;
      remove => Properties.CustomDisplayText -= value;
    }

    protected virtual EditorClassInfo EditorClassInfo => null;
    public virtual string EditorTypeName => EditorClassInfo?.Name ?? GetType().Name;

    public RepositoryItem Properties => properties ?? (properties = CreateProperties());

    private RepositoryItem CreateProperties()
    {
      RepositoryItem item = EditorClassInfo?.CreateRepositoryItem() ?? CreateDefaultProperties();
      item.SetOwnerEdit(this);
      return item;
    }

    protected internal virtual RepositoryItem CreateDefaultProperties() => new RepositoryItem();

    private int editValueChangedLock;

    /// <summary>The value before the last change.</summary>
    public object OldEditValue { get; private set; }

    protected void LockEditValueChanged() => editValueChangedLock++;
    protected void UnLockEditValueChanged() { if (editValueChangedLock > 0) editValueChangedLock--; }

    /// <summary>The value; setting it raises EditValueChanging (which may cancel) and EditValueChanged.</summary>
    public virtual object EditValue
    {
      get => editValue;
      set
      {
        if (Equals(editValue, value)) return;
        ChangingEventArgs args = new ChangingEventArgs(editValue, value);
        OnEditValueChanging(args);
        if (args.Cancel) return;
        OldEditValue = editValue;
        editValue = args.NewValue;
        settingValue = true;
        try { UpdateDisplay(); } finally { settingValue = false; }
        OnEditValueChanged();
      }
    }

    /// <summary>True while EditValue pushes its value into the hosted control.</summary>
    internal bool SettingValue => settingValue;

    /// <summary>Stores a value that came from the hosted control without pushing it back.</summary>
    internal void SetValueFromControl(object value)
    {
      if (settingValue || Equals(editValue, value)) return;
      ChangingEventArgs args = new ChangingEventArgs(editValue, value);
      OnEditValueChanging(args);
      if (args.Cancel) { settingValue = true; try { UpdateDisplay(); } finally { settingValue = false; } return; }
      OldEditValue = editValue;
      editValue = args.NewValue;
      IsModified = true;
      OnEditValueChanged();
    }

    internal virtual void UpdateDisplay() => Invalidate();

    protected virtual void OnEditValueChanging(ChangingEventArgs e)
    {
      EditValueChanging?.Invoke(this, e);
      if (!e.Cancel) Properties.RaiseEditValueChanging(e);
    }

    protected virtual void OnEditValueChanged()
    {
      if (editValueChangedLock > 0) return;
      EditValueChanged?.Invoke(this, EventArgs.Empty);
      Properties.RaiseEditValueChanged(EventArgs.Empty);
    }

    public override string Text
    {
      get => Properties.GetDisplayText(EditValue);
      set => EditValue = value;
    }

    public virtual bool IsModified { get; set; }
    public virtual string ErrorText { get; set; }
    public bool ReadOnly { get => Properties.ReadOnly; set => Properties.ReadOnly = value; }
    public virtual IDXMenuManager MenuManager { get; set; }
    public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    public BorderStyles BorderStyle { get => Properties.BorderStyle; set => Properties.BorderStyle = value; }
    public string ToolTip { get; set; }
    public InplaceType InplaceType { get; set; }
    public DXPopupMenu Menu { get; } = new DXPopupMenu();
    DXPopupMenu IDXMenuSupport.Menu => Menu;

    public bool EnterMoveNextControl { get; set; }
    public Image ErrorIcon { get; set; }
    public ErrorIconAlignment ErrorIconAlignment { get; set; } = ErrorIconAlignment.MiddleRight;
    public bool UseOptimizedRendering { get; set; }

    private BaseEditViewInfo viewInfo;
    public BaseEditViewInfo ViewInfo => viewInfo ?? (viewInfo = Properties.CreateViewInfo());

    protected virtual void OnPropertiesChanged() => Invalidate();

    public void SendKey(KeyEventArgs e) { OnKeyDown(e); if (EnterMoveNextControl && e.KeyCode == Keys.Enter && !e.Handled) Parent?.SelectNextControl(this, true, true, true, true); }
    public void SendKeyUp(KeyEventArgs e) => OnKeyUp(e);
    public void SendMouse(MouseEventArgs e) => OnMouseDown(e);
    public void SendMouseUp(Point location, MouseButtons buttons) => OnMouseUp(new MouseEventArgs(buttons, 1, location.X, location.Y, 0));

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (EnterMoveNextControl && e.KeyCode == Keys.Enter && !e.Handled) { Parent?.SelectNextControl(this, true, true, true, true); e.Handled = true; }
    }

    public virtual void Reset() => EditValue = null;

    /// <summary>Re-raises the hosted control's input events as this editor's own.</summary>
    internal void HostControl(Control inner)
    {
      inner.Dock = DockStyle.Fill;
      inner.KeyDown += (s, e) => OnKeyDown(e);
      inner.KeyUp += (s, e) => OnKeyUp(e);
      inner.KeyPress += (s, e) => OnKeyPress(e);
      inner.MouseDown += (s, e) => OnMouseDown(e);
      inner.MouseUp += (s, e) => OnMouseUp(e);
      inner.Click += (s, e) => OnClick(e);
      inner.DoubleClick += (s, e) => OnDoubleClick(e);
      inner.Enter += (s, e) => OnEnter(e);
      inner.Leave += (s, e) => OnLeave(e);
      inner.Validating += (s, e) => OnValidating(e);
      Controls.Add(inner);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      if (Controls.Count > 0) Controls[0].Focus();
    }
  }

  /// <summary>The TextBox of a text editor.</summary>
  public class MaskBox : TextBox
  {
    public object EditValue { get; private set; }

    /// <summary>Shows the display text for a value (without raising the editor's value change).</summary>
    public void SetEditValue(object value, string displayText, bool raiseChanged)
    {
      EditValue = value;
      Text = displayText ?? string.Empty;
    }
  }

  /// <summary>A text editor; the text is shown in a hosted WinForms TextBox (MaskBox).</summary>
  public class TextEdit : BaseEdit
  {
    private readonly MaskBox maskBox = new MaskBox { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };

    public TextEdit()
    {
      HostControl(maskBox);
      maskBox.TextChanged += (s, e) => { if (!SettingValue) SetValueFromControl(ParseText(maskBox.Text)); OnTextChanged(e); };
      Size = new Size(100, 20);
    }

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemTextEdit();

    public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

    public MaskBox MaskBox => maskBox;

    /// <summary>The view info under its inner name, as callers read it by reflection.</summary>
    internal TextEditViewInfo EditViewInfo => ViewInfo;

    /// <summary>The view info, with the mask box where the hosted TextBox is.</summary>
    public new TextEditViewInfo ViewInfo
    {
      get
      {
        TextEditViewInfo vi = base.ViewInfo as TextEditViewInfo;
        if (vi == null) return null;
        vi.Bounds = ClientRectangle;
        vi.EditValue = EditValue;
        vi.CalcViewInfo(null);
        vi.MaskBoxRect = maskBox.Bounds;
        return vi;
      }
    }

    /// <summary>Typed text becomes the edit value through the ParseEditValue event, else as the string.</summary>
    internal object ParseText(string text)
    {
      ConvertEditValueEventArgs args = new ConvertEditValueEventArgs(text);
      Properties.RaiseParseEditValue(args);
      return args.Handled ? ExtractParsedValue(args) : text;
    }

    protected virtual object ExtractParsedValue(ConvertEditValueEventArgs e) => e.Value;

    internal override void UpdateDisplay()
    {
      UpdateMaskBoxDisplayText();
      UpdateMaskBoxProperties(false);
    }

    protected virtual void UpdateMaskBoxDisplayText() => maskBox.Text = Properties.GetDisplayText(EditValue);

    protected virtual void UpdateMaskBoxProperties(bool always)
    {
      maskBox.ReadOnly = Properties.ReadOnly;
      // A MaxLength of 0, which in DevExpress means no limit, gives the TextBox its own default of
      // 32767 characters here.
      maskBox.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
      maskBox.UseSystemPasswordChar = Properties.UseSystemPasswordChar;
      if (Properties.PasswordChar != '\0') maskBox.PasswordChar = Properties.PasswordChar;
    }

    public override string Text
    {
      get => maskBox.Text;
      set => EditValue = value;
    }

    protected virtual MaskManager CreateMaskManager(MaskProperties mask) => BaseCreateMaskManager(mask);
    /// <summary>
    /// Only date-time masks get a mask manager here; every other mask type gives null. DevExpress
    /// also builds managers for its numeric, regular-expression and simple masks.
    /// </summary>
    protected virtual MaskManager BaseCreateMaskManager(MaskProperties mask) =>
      mask.MaskType == MaskType.DateTime || mask.MaskType == MaskType.DateTimeAdvancingCaret
        ? new DateTimeMaskManagerCore(mask.EditMask, false, mask.Culture ?? System.Globalization.CultureInfo.CurrentCulture, true) : null;

    public int SelectionStart { get => maskBox.SelectionStart; set => maskBox.SelectionStart = value; }
    public int SelectionLength { get => maskBox.SelectionLength; set => maskBox.SelectionLength = value; }
    public string SelectedText { get => maskBox.SelectedText; set => maskBox.SelectedText = value; }
    public void SelectAll() => maskBox.SelectAll();
    public void Select(int start, int length) => maskBox.Select(start, length);
    public void Copy() => maskBox.Copy();
    public void Cut() => maskBox.Cut();
    public void Paste() => maskBox.Paste();
    public void Undo() => maskBox.Undo();
    public bool CanUndo => maskBox.CanUndo;
  }

  public class ButtonEdit : TextEdit
  {
    public event ButtonPressedEventHandler ButtonClick;
    public event ButtonPressedEventHandler ButtonPressed;

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemButtonEdit();
    public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

    /// <summary>Presses a button: raises ButtonPressed and ButtonClick here and on the repository item.</summary>
    public void PerformClick(EditorButton button)
    {
      Drawing.EditorButtonObjectInfoArgs buttonInfo = new Drawing.EditorButtonObjectInfoArgs(button, null);
      OnPressButton(buttonInfo);
      OnClickButton(buttonInfo);
      ButtonPressedEventArgs args = new ButtonPressedEventArgs(button);
      ButtonPressed?.Invoke(this, args);
      ButtonClick?.Invoke(this, args);
      Properties.RaiseButtonClick(args);
    }

    protected virtual void OnPressButton(Drawing.EditorButtonObjectInfoArgs buttonInfo) { }
    protected virtual void OnClickButton(Drawing.EditorButtonObjectInfoArgs buttonInfo) { }

    /// <summary>Clicks the button at the point, or the first visible button when none is there.</summary>
    public void DoButtonClickAtPoint(Point p)
    {
      ButtonEditViewInfo vi = ViewInfo as ButtonEditViewInfo;
      if (vi != null) { vi.Bounds = ClientRectangle; vi.CalcViewInfo(null); }
      EditorButton button = vi?.ButtonInfoByPoint(p)?.Button ?? Properties.Buttons.VisibleButton(0);
      if (button != null) PerformClick(button);
    }
  }

  /// <summary>An editor with a drop-down form.</summary>
  public partial class PopupBaseEdit : ButtonEdit
  {
    private PopupBaseForm popupForm;

    public event EventHandler Popup;
    public event CancelEventHandler QueryPopUp;
    public event CloseUpEventHandler CloseUp;
    public event ClosedEventHandler Closed;

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemPopupBase();
    public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

    public bool IsPopupOpen => popupForm != null && popupForm.Visible;
    public PopupBaseForm PopupForm => popupForm;

    protected virtual PopupBaseForm CreatePopupForm() => null;
    protected virtual bool AllowPopupTabOut => true;
    protected virtual void OnPopupShown() { }
    protected virtual Size CalcPopupFormSize() => popupForm?.Size ?? new Size(Width, 200);

    protected virtual bool CanShowPopup => true;

    public virtual void ShowPopup()
    {
      if (!CanShowPopup) return;
      CancelEventArgs args = new CancelEventArgs();
      QueryPopUp?.Invoke(this, args);
      Properties.RaiseQueryPopUp(args);
      if (args.Cancel) return;
      if (popupForm == null) popupForm = CreatePopupForm();
      if (popupForm != null)
      {
        popupForm.Size = CalcPopupFormSize();
        popupForm.ShowPopupForm();
        OnPopupShown();
      }
      Popup?.Invoke(this, EventArgs.Empty);
      Properties.RaisePopup(EventArgs.Empty);
    }

    public virtual void ClosePopup() => ClosePopup(PopupCloseMode.Normal);

    protected virtual void ClosePopup(PopupCloseMode mode)
    {
      if (popupForm == null) return;
      object value = popupForm.ResultValue;
      popupForm.HidePopupForm();
      CloseUpEventArgs args = new CloseUpEventArgs(value, mode == PopupCloseMode.Normal) { CloseMode = mode };
      CloseUp?.Invoke(this, args);
      Properties.RaiseCloseUp(args);
      if (args.AcceptValue) EditValue = args.Value;
      OnPopupClosed(mode);
    }

    protected virtual void OnPopupClosed(PopupCloseMode closeMode) => Closed?.Invoke(this, new ClosedEventArgs(closeMode));

    public void DoClosePopup(PopupCloseMode closeMode) => ClosePopup(closeMode);

    public void CancelPopup() => ClosePopup(PopupCloseMode.Cancel);
  }

  public class ComboBoxEdit : PopupBaseEdit
  {
    public event EventHandler SelectedIndexChanged;
    public event EventHandler SelectedValueChanged;
    public event ListBoxDrawItemEventHandler DrawItem;

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemComboBox();
    public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

    public virtual int SelectedIndex
    {
      get => Properties.Items.IndexOf(EditValue);
      set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
    }

    public virtual object SelectedItem
    {
      get => SelectedIndex >= 0 ? Properties.Items[SelectedIndex] : null;
      set => EditValue = value;
    }

    internal virtual int ItemHeightForPopup => Font.Height + 2;

    /// <summary>The drop-down lists the items; picking one sets the value.</summary>
    public override void ShowPopup()
    {
      base.ShowPopup();
      if (PopupForm != null || Properties.Items.Count == 0) return;
      ListBoxControl list = new ListBoxControl { IntegralHeight = false, Width = Width, Height = Math.Min(Properties.DropDownRows, Properties.Items.Count) * ItemHeightForPopup + 4 };
      foreach (object item in Properties.Items) list.Items.Add(item);
      list.SelectedIndex = SelectedIndex;
      ToolStripDropDown dropDown = new ToolStripDropDown { Padding = Padding.Empty };
      list.DrawItem += (s, e) => DrawItem?.Invoke(this, e);
      list.Click += (s, e) => { SelectedIndex = list.SelectedIndex; dropDown.Close(); };
      dropDown.Items.Add(new ToolStripControlHost(list) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = list.Size });
      dropDown.Show(this, new Point(0, Height));
    }

    protected override void OnEditValueChanged()
    {
      base.OnEditValueChanged();
      SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
      SelectedValueChanged?.Invoke(this, EventArgs.Empty);
      Properties.RaiseSelectedIndexChanged(EventArgs.Empty);
    }
  }

  public class ImageComboBoxEdit : ComboBoxEdit
  {
    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemImageComboBox();
    public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;

    internal override int ItemHeightForPopup => 18;

    public override int SelectedIndex
    {
      get => Properties.Items.IndexOf(Properties.Items.GetItem(EditValue));
      set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null;
    }

    public override object SelectedItem
    {
      get => Properties.Items.GetItem(EditValue);
      set => EditValue = value is ImageComboBoxItem item ? item.Value : value;
    }
  }

  public class MemoEdit : TextEdit
  {
    public MemoEdit()
    {
      MaskBox.Multiline = true;
      MaskBox.AcceptsReturn = true;
      MaskBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      Size = new Size(100, 96);
    }

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemMemoEdit();
    public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

    public string[] Lines { get => MaskBox.Lines; set => EditValue = string.Join(Environment.NewLine, value); }

    internal override void UpdateDisplay()
    {
      base.UpdateDisplay();
      MaskBox.WordWrap = Properties.WordWrap;
      MaskBox.AcceptsTab = Properties.AcceptsTab;
      MaskBox.ScrollBars = Properties.ScrollBars;
    }
  }

  public class SpinEdit : ButtonEdit
  {
    public event EventHandler ValueChanged;

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemSpinEdit();
    public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

    /// <summary>The number; typed text that is not a number leaves it unchanged.</summary>
    public decimal Value
    {
      get
      {
        object v = EditValue;
        if (v is string s) return decimal.TryParse(s, out decimal d) ? d : 0m;
        return v == null || v is DBNull ? 0m : Convert.ToDecimal(v);
      }
      set
      {
        if (Properties.MaxValue > Properties.MinValue) value = Math.Max(Properties.MinValue, Math.Min(Properties.MaxValue, value));
        EditValue = value;
      }
    }

    protected override void OnEditValueChanged()
    {
      base.OnEditValueChanged();
      ValueChanged?.Invoke(this, EventArgs.Empty);
    }
  }

  public class DateEdit : PopupBaseEdit
  {
    public event EventHandler DateTimeChanged;

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemDateEdit();
    public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

    public DateTime DateTime
    {
      get => EditValue is DateTime d ? d : DateTime.MinValue;
      set => EditValue = value;
    }

    protected override PopupBaseForm CreatePopupForm() => new PopupDateEditForm(this);

    protected override void OnEditValueChanged()
    {
      base.OnEditValueChanged();
      DateTimeChanged?.Invoke(this, EventArgs.Empty);
    }

    protected override void UpdateMaskBoxDisplayText() => MaskBox.Text = Properties.GetDisplayText(EditValue);

    internal override void UpdateDisplay() => UpdateMaskBoxDisplayText();
  }

  public class TimeEdit : ButtonEdit
  {
    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemTimeEdit();
    public new RepositoryItemTimeEdit Properties => (RepositoryItemTimeEdit)base.Properties;

    public DateTime Time
    {
      get => EditValue is DateTime d ? d : DateTime.MinValue;
      set => EditValue = value;
    }
  }

  public class PopupContainerEdit : PopupBaseEdit
  {
    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemPopupContainerEdit();
    public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;

    protected override PopupBaseForm CreatePopupForm() => Properties.PopupControl == null ? null : new PopupContainerForm(this);
  }

  /// <summary>
  /// This editor keeps the base CreatePopupForm, which returns null. Opening it raises QueryPopUp
  /// and Popup but shows no list, whereas DevExpress drops down the rows of its data source.
  /// </summary>
  public class LookUpEdit : PopupBaseEdit
  {
    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemLookUpEdit();
    public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)base.Properties;
  }

  public class ColorEdit : PopupBaseEdit
  {
    public event EventHandler ColorChanged;

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemColorEdit();
    public new RepositoryItemColorEdit Properties => (RepositoryItemColorEdit)base.Properties;

    public Color Color
    {
      get => EditValue is Color c ? c : Color.Empty;
      set => EditValue = value;
    }

    protected override void OnEditValueChanged()
    {
      base.OnEditValueChanged();
      ColorChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Picks the colour in the WinForms colour dialog.</summary>
    public override void ShowPopup()
    {
      // Opens the modal WinForms colour dialog in place of the DevExpress drop-down colour
      // palette. It skips the base ShowPopup, so QueryPopUp, Popup and CloseUp are not raised.
      using (ColorDialog dialog = new ColorDialog { Color = Color })
        if (dialog.ShowDialog(this) == DialogResult.OK) Color = dialog.Color;
    }
  }

  /// <summary>A check editor; the box is a hosted WinForms CheckBox.</summary>
  public class CheckEdit : BaseEdit
  {
    private readonly CheckBox checkBox = new CheckBox();

    public CheckEdit()
    {
      HostControl(checkBox);
      checkBox.CheckStateChanged += (s, e) =>
      {
        if (SettingValue) return;
        SetValueFromControl(Properties.GetValueByState(checkBox.CheckState));
        if (checkBox.CheckState != Properties.GetStateByValue(EditValue)) checkBox.CheckState = Properties.GetStateByValue(EditValue);
      };
      Size = new Size(75, 19);
    }

    public event EventHandler CheckedChanged;
    public event EventHandler CheckStateChanged;

    protected internal override RepositoryItem CreateDefaultProperties() => new RepositoryItemCheckEdit();
    public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

    public override object EditValue
    {
      get => base.EditValue ?? Properties.ValueUnchecked;
      set => base.EditValue = value;
    }

    internal override void UpdateDisplay()
    {
      checkBox.CheckState = Properties.GetStateByValue(EditValue);
      checkBox.Text = Properties.Caption;
      checkBox.Enabled = !Properties.ReadOnly;
    }

    public override string Text
    {
      get => Properties.Caption ?? "";
      set { Properties.Caption = value; checkBox.Text = value; }
    }

    /// <summary>The view info with the current value.</summary>
    public new CheckEditViewInfo ViewInfo
    {
      get
      {
        CheckEditViewInfo vi = base.ViewInfo as CheckEditViewInfo;
        if (vi != null && !vi.RefreshDisplayText) { vi.Bounds = ClientRectangle; vi.EditValue = EditValue; vi.CalcViewInfo(null); }
        return vi;
      }
    }

    public virtual CheckState CheckState
    {
      get => Properties.GetStateByValue(EditValue);
      set => EditValue = Properties.GetValueByState(value);
    }

    public bool Checked
    {
      get => CheckState == CheckState.Checked;
      set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
    }

    public virtual void Toggle() => Checked = !Checked;

    protected override void OnEditValueChanged()
    {
      base.OnEditValueChanged();
      // Check editors of one radio group (same parent and index) are checked one at a time.
      if (Checked && Properties.RadioGroupIndex >= 0 && Parent != null)
        foreach (CheckEdit other in Parent.Controls.OfType<CheckEdit>().Where(c => c != this && c.Properties.RadioGroupIndex == Properties.RadioGroupIndex).ToList())
          other.Checked = false;
      CheckedChanged?.Invoke(this, EventArgs.Empty);
      CheckStateChanged?.Invoke(this, EventArgs.Empty);
      Properties.RaiseCheckedChanged(EventArgs.Empty);
    }
  }

  /// <summary>A text label on a WinForms Label.</summary>
  public partial class LabelControl : Label, BaseStyleControl
  {
    private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;

    public LabelControl() { }

    public event HyperlinkClickEventHandler HyperlinkClick;

    public AppearanceObject Appearance { get; } = new AppearanceObject();
    public LabelAutoSizeMode AutoSizeMode
    {
      get => autoSizeMode;
      set { autoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; }
    }
    public LineLocation LineLocation { get; set; }
    public LabelLineOrientation LineOrientation { get; set; }
    public bool LineVisible { get; set; }
    public System.Drawing.Drawing2D.DashStyle LineStyle { get; set; } = System.Drawing.Drawing2D.DashStyle.Solid;
    public Color LineColor { get; set; } = SystemColors.ControlDark;

    /// <summary>Draws the line through the view info's two segments when LineVisible.</summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (!LineVisible || !(ViewInfo is LabelControlViewInfo vi)) return;
      vi.CalcViewInfo(e.Graphics);
      using (Pen pen = new Pen(LineColor) { DashStyle = LineStyle })
      {
        if (vi.Line1[0] != vi.Line1[1]) e.Graphics.DrawLine(pen, vi.Line1[0], vi.Line1[1]);
        if (vi.Line2[0] != vi.Line2[1]) e.Graphics.DrawLine(pen, vi.Line2[0], vi.Line2[1]);
      }
    }
    /// <summary>
    /// AllowHtmlString is only stored, so the Label draws any HTML tags as plain text, where
    /// DevExpress formats them.
    /// </summary>
    public bool AllowHtmlString { get; set; }
    public string ToolTip { get; set; }

    public ImageAlignToText ImageAlignToText { get; set; }

    /// <summary>A size in pixels at 96 DPI scaled to the screen's DPI.</summary>
    protected int ScaleInteger(int value) { using (Graphics g = CreateGraphics()) return (int)Math.Round(value * g.DpiX / 96f); }
    public int IndentBetweenImageAndText { get; set; } = 3;

    private BaseStyleControlViewInfo viewInfo;
    protected BaseStyleControlViewInfo ViewInfo => viewInfo ?? (viewInfo = CreateViewInfo());
    protected virtual BaseStyleControlViewInfo CreateViewInfo() => new LabelControlViewInfo(this);

    protected virtual void OnLookAndFeelChanged(object sender, EventArgs e) => Invalidate();

  }

  /// <summary>A button on a WinForms Button.</summary>
  public partial class SimpleButton : Button, BaseStyleControl
  {
    public SimpleButton() { }

    /// <summary>
    /// Appearance is only stored, and the Button paints with its own colours and font, where
    /// DevExpress paints the button from this appearance.
    /// </summary>
    public AppearanceObject Appearance { get; } = new AppearanceObject();
    public string ToolTip { get; set; }
    public ButtonImageOptions ImageOptions => imageOptions ?? (imageOptions = new ButtonImageOptions(this));

    /// <summary>A size in pixels at 96 DPI scaled to the screen's DPI.</summary>
    protected int ScaleInteger(int value) { using (Graphics g = CreateGraphics()) return (int)Math.Round(value * g.DpiX / 96f); }
    private ButtonImageOptions imageOptions;

    private BaseStyleControlViewInfo viewInfo;
    protected BaseStyleControlViewInfo ViewInfo => viewInfo ?? (viewInfo = CreateViewInfo());
    protected virtual BaseStyleControlViewInfo CreateViewInfo() => new SimpleButtonViewInfo(this);

    protected virtual void OnLookAndFeelChanged(object sender, EventArgs e) => Invalidate();

    /// <summary>The size that shows the whole caption and image.</summary>
    public virtual Size CalcBestSize()
    {
      int maxWidth = (ViewInfo as SimpleButtonViewInfo)?.MaxTextWidth ?? 0;
      return GetPreferredSize(new Size(maxWidth > 0 ? maxWidth : 0, 0));
    }

    public virtual Size CalcBestSize(int maxWidth) => GetPreferredSize(new Size(maxWidth, 0));
  }

  public enum ImageAlignToText { None, LeftTop, LeftCenter, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight, LeftBottom }

  public class DropDownButton : SimpleButton
  {
    public DropDownArrowStyle DropDownArrowStyle { get; set; }
    public IDXDropDownControl DropDownControl { get; set; }
    public event EventHandler ArrowButtonClick;

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      if (DropDownArrowStyle != DropDownArrowStyle.SplitButton)
        DropDownControl?.Show(this, new Point(0, Height));
      else
        ArrowButtonClick?.Invoke(this, EventArgs.Empty);
    }
  }

  /// <summary>The image of a button: shown by the WinForms button.</summary>
  public partial class ButtonImageOptions
  {
    private readonly ButtonBase owner;
    internal ButtonImageOptions(ButtonBase owner) { this.owner = owner; }
    public Image Image { get => owner.Image; set => owner.Image = value; }
    public ImageList ImageList { get => owner.ImageList; set => owner.ImageList = value; }
    public int ImageIndex { get => owner.ImageIndex; set => owner.ImageIndex = value; }
  }

  public interface IDXDropDownControl
  {
    void Show(Control owner, Point location);
  }

  /// <summary>A panel on a WinForms Panel.</summary>
  public partial class PanelControl : Panel
  {
    public AppearanceObject Appearance { get; } = new AppearanceObject();
    /// <summary>
    /// This property hides Panel.BorderStyle and is only stored, so the drawn border never changes,
    /// whereas in DevExpress it sets the panel's frame.
    /// </summary>
    public new BorderStyles BorderStyle { get; set; }
  }

  /// <summary>A captioned group on a WinForms GroupBox.</summary>
  public partial class GroupControl : GroupBox
  {
    public event GroupCaptionCustomDrawEventHandler CustomDrawCaption;

    /// <summary>Handlers of CustomDrawCaption may change the caption text and its bounds; a changed caption is drawn over the built-in one.</summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (CustomDrawCaption == null) return;
      Size textSize = TextRenderer.MeasureText(Text ?? string.Empty, Font);
      Rectangle textBounds = new Rectangle(8, 0, textSize.Width, textSize.Height);
      using (Utils.Drawing.GraphicsCache cache = new Utils.Drawing.GraphicsCache(e))
      {
        GroupObjectInfoArgs info = new GroupObjectInfoArgs { Cache = cache, Caption = Text, TextBounds = textBounds, CaptionBounds = new Rectangle(0, 0, Width, textSize.Height) };
        info.Appearance.ForeColor = ForeColor;
        GroupCaptionCustomDrawEventArgs args = new GroupCaptionCustomDrawEventArgs(cache, info);
        CustomDrawCaption(this, args);
        if (args.Handled || info.Caption == Text) return;
        using (Brush back = new SolidBrush(BackColor)) e.Graphics.FillRectangle(back, textBounds);
        if (!string.IsNullOrEmpty(info.Caption))
          TextRenderer.DrawText(e.Graphics, info.Caption, Font, info.TextBounds, info.Appearance.ForeColor.IsEmpty ? ForeColor : info.Appearance.ForeColor);
      }
    }

    public AppearanceObject Appearance { get; } = new AppearanceObject();
    /// <summary>
    /// ShowCaption is only stored, and the GroupBox always draws Text, whereas DevExpress hides the
    /// caption when this is false.
    /// </summary>
    public bool ShowCaption { get; set; } = true;
  }

  public class XtraForm : Form
  {
    public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    public AppearanceObject Appearance { get; } = new AppearanceObject();
    /// <summary>
    /// FormBorderEffect is only stored, so the form shows no glow or shadow border as it can in
    /// DevExpress.
    /// </summary>
    public FormBorderEffect FormBorderEffect { get; set; }
    protected Utils.FormShadow.FormShadow FormShadow { get; private set; }
    protected virtual void InitFormShadow() => FormShadow = new Utils.FormShadow.FormShadow { Form = this };
    protected virtual Skins.XtraForm.FormPainter CreateFormBorderPainter() => new Skins.XtraForm.FormPainter(this, LookAndFeel);
  }

  public class XtraUserControl : UserControl
  {
    private bool loaded;

    public AppearanceObject Appearance { get; } = new AppearanceObject();

    /// <summary>Runs once, on the first Load of the control.</summary>
    protected virtual void OnFirstLoad() { }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (loaded)
        return;
      loaded = true;
      OnFirstLoad();
    }
  }

  public partial class SplitContainerControl : SplitContainer
  {
    private SplitMovingEventHandler splitterMoving;

    public SplitContainerControl()
    {
      SplitterMoved += (s, e) => OnSplitterPositionChanged();
      base.SplitterMoving += (s, e) => { SplitMovingEventArgs args = new SplitMovingEventArgs(); splitterMoving?.Invoke(this, args); e.Cancel = args.Cancel; };
    }

    public new event SplitMovingEventHandler SplitterMoving { add => splitterMoving += value; remove => splitterMoving -= value; }
    protected virtual void OnSplitterPositionChanged() { }
    public bool Horizontal
    {
      get => Orientation == Orientation.Vertical;
      set => Orientation = value ? Orientation.Vertical : Orientation.Horizontal;
    }
    public int SplitterPosition { get => SplitterDistance; set => SplitterDistance = value; }
    /// <summary>
    /// Each read builds a new SplitGroupPanel wrapper, so two reads are not the same object,
    /// whereas DevExpress keeps one panel control per side.
    /// </summary>
    public new SplitGroupPanel Panel1 => new SplitGroupPanel(this, base.Panel1, true);
    public new SplitGroupPanel Panel2 => new SplitGroupPanel(this, base.Panel2, false);
  }

  /// <summary>One side of a SplitContainerControl: its controls and its smallest size.</summary>
  public partial class SplitGroupPanel
  {
    private readonly SplitContainer owner;
    private readonly SplitterPanel panel;
    private readonly bool first;

    internal SplitGroupPanel(SplitContainer owner, SplitterPanel panel, bool first) { this.owner = owner; this.panel = panel; this.first = first; }

    public Control.ControlCollection Controls => panel.Controls;

    public int MinSize
    {
      get => first ? owner.Panel1MinSize : owner.Panel2MinSize;
      set { if (first) owner.Panel1MinSize = value; else owner.Panel2MinSize = value; }
    }
  }

  /// <summary>A link text: a click or the start key raises OpenLink.</summary>
  public class HyperLinkEdit : LinkLabel, ISupportInitialize
  {
    public HyperLinkEdit() { AutoSize = true; }
    public event Controls.OpenLinkEventHandler OpenLink;
    public object EditValue { get => Text; set => Text = value?.ToString(); }
    public RepositoryItemHyperLinkEdit Properties { get; } = new RepositoryItemHyperLinkEdit();
    public void BeginInit() { }
    public void EndInit() { if (!string.IsNullOrEmpty(Properties.Caption)) Text = Properties.Caption; }
    protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e) { base.OnLinkClicked(e); PerformOpen(); }
    protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); if (Properties.StartKey != null && e.KeyData == Properties.StartKey.Key) PerformOpen(); }
    /// <summary>
    /// Only OpenLink is raised and nothing opens the link afterwards, whereas DevExpress starts the
    /// link with the shell unless a handler sets Handled.
    /// </summary>
    private void PerformOpen() => OpenLink?.Invoke(this, new Controls.OpenLinkEventArgs(EditValue));
  }

  public partial class ProgressBarControl : ProgressBar
  {
    public RepositoryItemProgressBar Properties { get; } = new RepositoryItemProgressBar();
    public int Position { get => Value; set => Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
    public void Increment(int step) => Position += step;
  }

  public class PopupContainerControl : Panel
  {
    public PopupContainerEdit OwnerEdit { get; set; }
  }

  public class ListBoxDrawItemEventArgs : EventArgs
  {
    public ListBoxDrawItemEventArgs(Utils.Drawing.GraphicsCache cache, AppearanceObject appearance, Rectangle bounds, object item, int index, DrawItemState state)
    { Cache = cache; Appearance = appearance; Bounds = bounds; Item = item; Index = index; State = state; }
    public Utils.Drawing.GraphicsCache Cache { get; }
    public Graphics Graphics => Cache.Graphics;
    public AppearanceObject Appearance { get; }
    public Rectangle Bounds { get; }
    public object Item { get; }
    public int Index { get; }
    public DrawItemState State { get; }
    public bool Handled { get; set; }
  }

  public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

  /// <summary>The items of a list box control, with update batching.</summary>
  public class ListBoxItemCollection : IList
  {
    private readonly BaseListBoxControl owner;
    internal ListBoxItemCollection(BaseListBoxControl owner) { this.owner = owner; }
    private ListBox.ObjectCollection Inner => owner.InnerItems;

    public object this[int index] { get => Inner[index]; set => Inner[index] = value; }
    public int Count => Inner.Count;
    public bool IsReadOnly => false;
    public bool IsFixedSize => false;
    public object SyncRoot => this;
    public bool IsSynchronized => false;
    public int Add(object item) => Inner.Add(item);
    public void AddRange(object[] items) => Inner.AddRange(items);
    public void Clear() => Inner.Clear();
    public bool Contains(object item) => Inner.Contains(item);
    public int IndexOf(object item) => Inner.IndexOf(item);
    public void Insert(int index, object item) => Inner.Insert(index, item);
    public void Remove(object item) => Inner.Remove(item);
    public void RemoveAt(int index) => Inner.RemoveAt(index);
    public void CopyTo(Array array, int index) => ((ICollection)Inner).CopyTo(array, index);
    public IEnumerator GetEnumerator() => Inner.GetEnumerator();
    public void BeginUpdate() => owner.BeginUpdate();
    public void EndUpdate() => owner.EndUpdate();
  }

  /// <summary>Filters the items of a list box by criteria over their Text (and Value) properties.</summary>
  public class ListBoxDataAdapter
  {
    private readonly BaseListBoxControl owner;
    private List<object> all;
    private object filterCriteria;

    internal ListBoxDataAdapter(BaseListBoxControl owner) { this.owner = owner; }

    /// <summary>A CriteriaOperator, or null or the empty string for no filter.</summary>
    public object FilterCriteria
    {
      get => filterCriteria;
      set
      {
        filterCriteria = value;
        if (all == null) all = owner.InnerItems.Cast<object>().ToList();
        Data.Filtering.CriteriaOperator criteria = value as Data.Filtering.CriteriaOperator;
        owner.BeginUpdate();
        try
        {
          owner.InnerItems.Clear();
          foreach (object item in all)
            if (ReferenceEquals(criteria, null) || criteria.Fit(name => name == "Text" ? owner.GetItemText(item) : TypeDescriptor.GetProperties(item).Find(name, true)?.GetValue(item)))
              owner.InnerItems.Add(item);
        }
        finally { owner.EndUpdate(); }
        if (ReferenceEquals(criteria, null)) all = null;
      }
    }
  }

  /// <summary>A list on a WinForms ListBox.</summary>
  public class BaseListBoxControl : ListBox, ISupportInitialize
  {
    private ListBoxItemCollection items;
    private ListBoxDataAdapter dataAdapter;
    private int updateCount;

    public BaseListBoxControl() { DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed; }

    // The designer code of the option pages brackets its set-up with these.
    public void BeginInit() { }
    public void EndInit() { }

    public new event ListBoxDrawItemEventHandler DrawItem;

    internal ObjectCollection InnerItems => base.Items;
    public new ListBoxItemCollection Items => items ?? (items = new ListBoxItemCollection(this));
    protected ListBoxDataAdapter DataAdapter => dataAdapter ?? (dataAdapter = new ListBoxDataAdapter(this));
    public AppearanceObject Appearance { get; } = new AppearanceObject();
    /// <summary>
    /// Any order other than None just sets Sorted, and WinForms sorts ascending only, so Descending
    /// sorts and reads back as Ascending, unlike DevExpress, which sorts descending. The same holds
    /// for CheckedListBoxControl.SortOrder.
    /// </summary>
    public SortOrder SortOrder { get => Sorted ? SortOrder.Ascending : SortOrder.None; set => Sorted = value != SortOrder.None; }
    public new SelectedItemCollection SelectedItems => new SelectedItemCollection(this);

    public class SelectedItemCollection : ICollection
    {
      private readonly BaseListBoxControl owner;
      public SelectedItemCollection(BaseListBoxControl owner) { this.owner = owner; }
      public int Count => ((ListBox)owner).SelectedItems.Count;
      public object this[int index] => ((ListBox)owner).SelectedItems[index];
      public object SyncRoot => this;
      public bool IsSynchronized => false;
      public void CopyTo(Array array, int index) => ((ICollection)((ListBox)owner).SelectedItems).CopyTo(array, index);
      public IEnumerator GetEnumerator() => ((ListBox)owner).SelectedItems.GetEnumerator();
    }

    private BaseStyleControlViewInfo viewInfo;
    protected BaseListBoxViewInfo ViewInfo => (BaseListBoxViewInfo)(viewInfo ?? (viewInfo = CreateViewInfo()));
    protected virtual BaseStyleControlViewInfo CreateViewInfo() => new BaseListBoxViewInfo(this);

    /// <summary>The list's scroll events (from the mouse wheel and the keyboard).</summary>
    public class ListBoxScrollInfo
    {
      public event ScrollEventHandler VScroll_Scroll;
      public event ScrollEventHandler HScroll_Scroll;
      internal void RaiseV(ScrollEventArgs e) => VScroll_Scroll?.Invoke(this, e);
    }

    protected ListBoxScrollInfo ScrollInfo { get; } = new ListBoxScrollInfo();
    private int lastTopIndex;

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (TopIndex != lastTopIndex) { ScrollInfo.RaiseV(new ScrollEventArgs(ScrollEventType.ThumbPosition, lastTopIndex, TopIndex)); lastTopIndex = TopIndex; }
    }

    /// <summary>Selects every item (multi-selection lists only).</summary>
    public void SelectAll()
    {
      if (SelectionMode == System.Windows.Forms.SelectionMode.One || SelectionMode == System.Windows.Forms.SelectionMode.None) return;
      BeginUpdate();
      try { for (int i = 0; i < InnerItems.Count; i++) SetSelected(i, true); } finally { EndUpdate(); }
    }

    public new virtual void BeginUpdate() { updateCount++; base.BeginUpdate(); }
    public new virtual void EndUpdate() { if (updateCount > 0) updateCount--; base.EndUpdate(); }

    public object GetItem(int index) => index >= 0 && index < InnerItems.Count ? InnerItems[index] : null;
    public int ItemCount => InnerItems.Count;
    public new List<int> SelectedIndices => base.SelectedIndices.Cast<int>().ToList();
    public void UnSelectAll() => ClearSelected();

    /// <summary>Scrolls so that the item is shown.</summary>
    public void MakeItemVisible(int index)
    {
      if (index < 0 || index >= InnerItems.Count) return;
      int visible = Math.Max(1, ClientSize.Height / Math.Max(1, ItemHeight));
      if (index < TopIndex) TopIndex = index;
      else if (index >= TopIndex + visible) TopIndex = index - visible + 1;
    }
    public virtual string GetItemText(int index) => GetItemText(GetItem(index));

    /// <summary>The member's value of the item (the item itself without a member).</summary>
    protected virtual object GetDataSourceValue(int index, string dataMember)
    {
      object item = GetItem(index);
      if (item == null || string.IsNullOrEmpty(dataMember)) return item is Controls.ImageListBoxItem li ? li.Value : item;
      return TypeDescriptor.GetProperties(item).Find(dataMember, true)?.GetValue(item);
    }

    protected virtual void RaiseSelectedIndexChanged() => base.OnSelectedIndexChanged(EventArgs.Empty);
    protected override void OnSelectedIndexChanged(EventArgs e) => RaiseSelectedIndexChanged();

    protected virtual void OnMouseWheelCore(MouseEventArgs e)
    {
      int before = TopIndex;
      base.OnMouseWheel(e);
      if (TopIndex != before) { ScrollInfo.RaiseV(new ScrollEventArgs(ScrollEventType.ThumbPosition, before, TopIndex)); lastTopIndex = TopIndex; }
    }
    protected override void OnMouseWheel(MouseEventArgs e) => OnMouseWheelCore(e);

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      if (e.Index < 0) { base.OnDrawItem(e); return; }
      using (Utils.Drawing.GraphicsCache cache = new Utils.Drawing.GraphicsCache(e.Graphics))
      {
        ListBoxDrawItemEventArgs args = new ListBoxDrawItemEventArgs(cache, Appearance, e.Bounds, InnerItems[e.Index], e.Index, e.State);
        DrawItem?.Invoke(this, args);
        if (args.Handled) return;
        e.DrawBackground();
        TextRenderer.DrawText(e.Graphics, GetItemText(InnerItems[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        e.DrawFocusRectangle();
      }
    }
  }

  public class ListBoxControl : BaseListBoxControl { }

  public partial class BaseImageListBoxControl : BaseListBoxControl
  {
    public object ImageList { get; set; }
    public string ImageIndexMember { get; set; }
  }

  public class ImageListBoxControl : BaseImageListBoxControl { }

  /// <summary>A list of check boxes on a WinForms CheckedListBox.</summary>
  public partial class CheckedListBoxControl : CheckedListBox
  {
    private CheckedListBoxItemCollection items;

    public CheckedListBoxControl() { CheckOnClick = true; }

    /// <summary>The items, each a CheckedListBoxItem around a value.</summary>
    public new CheckedListBoxItemCollection Items => items ?? (items = new CheckedListBoxItemCollection(this));
    internal ObjectCollection InnerItems => base.Items;

    /// <summary>The values of the checked items.</summary>
    public new ArrayList CheckedItems => new ArrayList(base.CheckedItems.Cast<object>().Select(i => i is CheckedListBoxItem c ? c.Value : i).ToList());

    public new event Controls.ItemCheckEventHandler ItemCheck;

    public AppearanceObject Appearance { get; } = new AppearanceObject();
    public SortOrder SortOrder { get => Sorted ? SortOrder.Ascending : SortOrder.None; set => Sorted = value != SortOrder.None; }

    protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs e)
    {
      base.OnItemCheck(e);
      ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(e.Index, e.NewValue));
    }
  }

  /// <summary>A scroll bar: a hosted WinForms scroll bar of the orientation, with its range and value.</summary>
  public partial class CheckedListBoxItemCollection : IEnumerable
  {
    private readonly CheckedListBoxControl owner;
    internal CheckedListBoxItemCollection(CheckedListBoxControl owner) { this.owner = owner; }

    public int Count => owner.InnerItems.Count;
    public CheckedListBoxItem this[int index] => (CheckedListBoxItem)owner.InnerItems[index];
    public int Add(object value) => Add(value, false);
    public int Add(object value, bool isChecked) => owner.InnerItems.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value), isChecked);
    public void Clear() => owner.InnerItems.Clear();
    public void RemoveAt(int index) => owner.InnerItems.RemoveAt(index);
    public void Remove(object value) { int i = IndexOf(value); if (i >= 0) RemoveAt(i); }
    public void Insert(int index, object value) => owner.InnerItems.Insert(index, value as CheckedListBoxItem ?? new CheckedListBoxItem(value));

    /// <summary>The index of the item with the value (or of the item itself).</summary>
    public int IndexOf(object value)
    {
      for (int i = 0; i < Count; i++) if (Equals(this[i], value) || Equals(this[i].Value, value)) return i;
      return -1;
    }

    public IEnumerator GetEnumerator() => owner.InnerItems.GetEnumerator();
  }

  public partial class ScrollBarBase : Control
  {
    private readonly ScrollBar inner;

    protected ScrollBarBase(bool vertical)
    {
      inner = vertical ? new System.Windows.Forms.VScrollBar() : new System.Windows.Forms.HScrollBar();
      inner.Dock = DockStyle.Fill;
      inner.Scroll += (s, e) => OnScroll(e);
      inner.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
      Controls.Add(inner);
      Size = vertical ? new Size(SystemInformation.VerticalScrollBarWidth, 100) : new Size(100, SystemInformation.HorizontalScrollBarHeight);
    }

    public event ScrollEventHandler Scroll;
    public event EventHandler ValueChanged;

    public int Minimum { get => inner.Minimum; set => inner.Minimum = value; }
    public int Maximum { get => inner.Maximum; set => inner.Maximum = value; }
    public int Value { get => inner.Value; set => inner.Value = Math.Max(inner.Minimum, Math.Min(inner.Maximum, value)); }

    protected virtual void OnScroll(ScrollEventArgs e) => Scroll?.Invoke(this, e);
  }

  public class VScrollBar : ScrollBarBase { public VScrollBar() : base(true) { } }
  public class HScrollBar : ScrollBarBase { public HScrollBar() : base(false) { } }

}
