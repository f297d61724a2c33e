// Stand-in for DevExpress WinForms (not served): DevExpress.XtraEditors.Controls, .Repository, .Registrator,
// .ViewInfo, .Drawing, .Popup and .Mask, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.Utils
{
  /// <summary>
  /// Imitates the DevExpress editor settings (repository items), item and button collections, event
  /// arguments, layout (view info) classes, painters, popup forms, masks and the filter dialog,
  /// with small WinForms-based bodies: repository items create editors and default view infos, view
  /// infos compute simple layouts, and painters draw with ControlPaint and TextRenderer.
  /// </summary>
  public enum FormatType { None, Numeric, DateTime, Custom }

  /// <summary>A format string and type applied to values shown as text.</summary>
  public class FormatInfo
  {
    public string FormatString { get; set; } = string.Empty;
    public FormatType FormatType { get; set; }
    public IFormatProvider Format { get; set; }

    public virtual string GetDisplayText(object value)
    {
      if (value == null || value is DBNull) return string.Empty;
      if (!string.IsNullOrEmpty(FormatString) && value is IFormattable f)
        return FormatString.Contains("{") ? string.Format(Format, FormatString, value) : f.ToString(FormatString, Format);
      return value.ToString();
    }
  }
}

namespace DevExpress.XtraEditors.Controls
{
  public enum BorderStyles { Default, NoBorder, Simple, Flat, UltraFlat, Style3D, Office2003 }
  public enum ButtonPredefines { Glyph = -1, Ellipsis = 0, ComboBoxDropDown = 100, ComboBoxUp = 101, Combo, DropDown, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Delete, Search, Clear, Separator, SpinUp, SpinDown, SpinLeft, SpinRight }
  public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
  public enum CheckStyles { Standard, Radio, Radio9, Select }
  public enum ExceptionMode { Default, Ignore, NoAction, ThrowException, DisplayError }

  /// <summary>A button shown inside a button editor.</summary>
  public partial class EditorButton
  {
    public EditorButton() : this(ButtonPredefines.Ellipsis) { }
    public EditorButton(ButtonPredefines kind) { Kind = kind; }
    public EditorButton(ButtonPredefines kind, string caption) { Kind = kind; Caption = caption; }
    public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, EditorButtonImageOptions imageOptions)
      : this(kind, caption) { Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; ImageOptions = imageOptions; }

    public ButtonPredefines Kind { get; set; }
    public string Caption { get; set; }
    public bool Visible { get; set; } = true;
    public bool Enabled { get; set; } = true;
    public bool IsLeft { get; set; }
    public Image Image { get; set; }
    public string ToolTip { get; set; }
    public object Tag { get; set; }
    public int Width { get; set; } = -1;
    public int Index { get; internal set; } = -1;
    public Keys Shortcut { get; set; }
    public AppearanceObject Appearance { get; } = new AppearanceObject();
    public EditorButtonImageOptions ImageOptions { get; private set; } = new EditorButtonImageOptions();
  }

  public class EditorButtonImageOptions
  {
    public Image Image { get; set; }
    public object ImageList { get; set; }
    public int ImageIndex { get; set; } = -1;
  }

  public partial class EditorButtonCollection : NotifyingCollection<EditorButton>
  {
    protected override void OnInserted(EditorButton item) => item.Index = IndexOf(item);
    public EditorButton VisibleButton(int index)
    {
      int i = 0;
      foreach (EditorButton b in this)
        if (b.Visible && i++ == index) return b;
      return null;
    }
  }

  /// <summary>A list with add/remove notification used by the editors' item and button collections.</summary>
  public class NotifyingCollection<T> : CollectionBase, IEnumerable<T>
  {
    public event CollectionChangeEventHandler CollectionChanged;

    public T this[int index] { get => (T)List[index]; set => List[index] = value; }
    public virtual int Add(T item) => List.Add(item);
    public void AddRange(T[] items) { foreach (T item in items) Add(item); }
    public void Insert(int index, T item) => List.Insert(index, item);
    public void Remove(T item) => List.Remove(item);
    public bool Contains(T item) => List.Contains(item);
    public int IndexOf(T item) => List.IndexOf(item);

    protected virtual void OnInserted(T item) { }
    protected override void OnInsertComplete(int index, object value)
    {
      OnInserted((T)value);
      CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
    }
    protected override void OnRemoveComplete(int index, object value) => CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
    protected override void OnClearComplete() => CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));

    IEnumerator<T> IEnumerable<T>.GetEnumerator() { foreach (object o in List) yield return (T)o; }
  }

  /// <summary>Items of a combo box; any object, shown by its text.</summary>
  public class ComboBoxItemCollection : CollectionBase
  {
    private int updateCount;
    public event CollectionChangeEventHandler CollectionChanged;

    public object this[int index] { get => List[index]; set => List[index] = value; }
    public virtual int Add(object item) => List.Add(item);
    public void AddRange(ICollection items) { BeginUpdate(); try { foreach (object item in items) Add(item); } finally { EndUpdate(); } }
    public void AddRange(object[] items) => AddRange((ICollection)items);
    public void Insert(int index, object item) => List.Insert(index, item);
    public void Remove(object item) => List.Remove(item);
    public bool Contains(object item) => IndexOf(item) >= 0;
    public virtual int IndexOf(object item) => List.IndexOf(item);
    public void BeginUpdate() => updateCount++;
    public void EndUpdate() { if (--updateCount == 0) RaiseChanged(CollectionChangeAction.Refresh, null); }

    private void RaiseChanged(CollectionChangeAction action, object item)
    {
      if (updateCount == 0) CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(action, item));
    }

    protected override void OnInsertComplete(int index, object value) => RaiseChanged(CollectionChangeAction.Add, value);
    protected override void OnRemoveComplete(int index, object value) => RaiseChanged(CollectionChangeAction.Remove, value);
    protected override void OnClearComplete() => RaiseChanged(CollectionChangeAction.Refresh, null);
  }

  public enum StringId
  {
    TextEditMenuUndo, TextEditMenuCut, TextEditMenuCopy, TextEditMenuPaste, TextEditMenuDelete, TextEditMenuSelectAll,
    OK, Cancel, PictureEditMenuCut, PictureEditMenuCopy, PictureEditMenuPaste, PictureEditMenuDelete
  }

  public class ImageComboBoxItem
  {
    public ImageComboBoxItem() { }
    public ImageComboBoxItem(object value) : this(value?.ToString(), value, -1) { }
    public ImageComboBoxItem(string description, object value) : this(description, value, -1) { }
    public ImageComboBoxItem(string description, int imageIndex) : this(description, null, imageIndex) { }
    public ImageComboBoxItem(object value, int imageIndex) : this(value?.ToString(), value, imageIndex) { }
    public ImageComboBoxItem(string description, object value, int imageIndex) { Description = description; Value = value; ImageIndex = imageIndex; }

    public string Description { get; set; }
    public object Value { get; set; }
    public int ImageIndex { get; set; } = -1;
    public override string ToString() => Description ?? Value?.ToString() ?? string.Empty;
  }

  public class ImageComboBoxItemCollection : ComboBoxItemCollection, IEnumerable<ImageComboBoxItem>
  {
    IEnumerator<ImageComboBoxItem> IEnumerable<ImageComboBoxItem>.GetEnumerator() { foreach (object o in List) yield return (ImageComboBoxItem)o; }

    public ImageComboBoxItemCollection() { }
    public ImageComboBoxItemCollection(RepositoryItemImageComboBox properties) { Properties = properties; }

    protected RepositoryItemImageComboBox Properties { get; }

    /// <summary>Each item's value mapped to the item.</summary>
    protected Hashtable ValueIndexes { get; } = new Hashtable();

    protected override void OnInsertComplete(int index, object value)
    {
      if (value is ImageComboBoxItem item && item.Value != null && !ValueIndexes.ContainsKey(item.Value)) ValueIndexes[item.Value] = item;
      base.OnInsertComplete(index, value);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      if (value is ImageComboBoxItem item && item.Value != null && ValueIndexes[item.Value] == value) ValueIndexes.Remove(item.Value);
      base.OnRemoveComplete(index, value);
    }

    protected override void OnClearComplete() { ValueIndexes.Clear(); base.OnClearComplete(); }

    public new ImageComboBoxItem this[int index] { get => (ImageComboBoxItem)List[index]; set => List[index] = value; }
    public int Add(ImageComboBoxItem item) => base.Add(item);
    public void AddRange(ImageComboBoxItem[] items) => base.AddRange(items);

    public ImageComboBoxItem GetItem(object value)
    {
      foreach (ImageComboBoxItem item in List)
        if (Equals(item.Value, value)) return item;
      return null;
    }

    public override int IndexOf(object item) => item is ImageComboBoxItem ? List.IndexOf(item) : List.IndexOf(GetItem(item));
  }

  public partial class CheckedListBoxItem
  {
    public CheckedListBoxItem() { }
    public CheckedListBoxItem(object value) { Value = value; }
    public CheckedListBoxItem(object value, bool isChecked) { Value = value; CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
    public object Value { get; set; }
    public string Description { get; set; }
    public CheckState CheckState { get; set; }
    public override string ToString() => Description ?? Value?.ToString() ?? string.Empty;
  }

  public class ImageListBoxItem
  {
    public ImageListBoxItem() { }
    public ImageListBoxItem(object value) { Value = value; }
    public ImageListBoxItem(object value, int imageIndex) { Value = value; ImageIndex = imageIndex; }
    public ImageListBoxItem(string description, int imageIndex, object value) { Description = description; ImageIndex = imageIndex; Value = value; }
    public object Value { get; set; }
    public string Description { get; set; }
    public virtual int ImageIndex { get; set; } = -1;
    public override string ToString() => Description ?? Value?.ToString() ?? string.Empty;
  }

  public class ChangingEventArgs : CancelEventArgs
  {
    public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
    public object OldValue { get; }
    public object NewValue { get; set; }
  }

  public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

  public class ConvertEditValueEventArgs : EventArgs
  {
    public ConvertEditValueEventArgs(object value) { Value = value; }
    public object Value { get; set; }
    public bool Handled { get; set; }
  }

  public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);

  public class ButtonPressedEventArgs : EventArgs
  {
    public ButtonPressedEventArgs(EditorButton button) { Button = button; }
    public EditorButton Button { get; }
  }

  public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

  public class CloseUpEventArgs : EventArgs
  {
    public CloseUpEventArgs(object value) : this(value, true) { }
    public CloseUpEventArgs(object value, bool acceptValue) { Value = value; AcceptValue = acceptValue; }
    public object Value { get; set; }
    public bool AcceptValue { get; set; }
    public XtraEditors.PopupCloseMode CloseMode { get; set; }
  }

  public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

  public class ClosedEventArgs : EventArgs
  {
    public ClosedEventArgs(XtraEditors.PopupCloseMode closeMode) { CloseMode = closeMode; }
    public XtraEditors.PopupCloseMode CloseMode { get; }
  }

  public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

  public class ItemCheckEventArgs : EventArgs
  {
    public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
    public int Index { get; }
    public CheckState State { get; }
  }

  public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

  public class BaseContainerValidateEditorEventArgs : CancelEventArgs
  {
    public BaseContainerValidateEditorEventArgs(object value) { Value = value; }
    public object Value { get; set; }
    public bool Valid { get => !Cancel; set => Cancel = !value; }
    public string ErrorText { get; set; }
  }

  public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);

  public class InvalidValueExceptionEventArgs : ExceptionEventArgs
  {
    public InvalidValueExceptionEventArgs(string errorText, Exception exception, object value) : base(errorText, exception) { Value = value; }
    public object Value { get; }
  }

  public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);
}

namespace DevExpress.XtraEditors.Registrator
{
  /// <summary>Names an editor class together with its repository item, view info and painter types.</summary>
  public class EditorClassInfo
  {
    public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible)
      : this(name, editorType, propertiesType, viewInfoType, painter, designTimeVisible, null, null) { }

    public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
      : this(name, editorType, propertiesType, viewInfoType, painter, designTimeVisible, image, null) { }

    public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, int imageIndex, Type accessibleType)
      : this(name, editorType, propertiesType, viewInfoType, painter, designTimeVisible, null, accessibleType) { ImageIndex = imageIndex; }

    public int ImageIndex { get; } = -1;

    public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image, Type accessibleType)
    {
      Name = name; EditorType = editorType; PropertiesType = propertiesType; ViewInfoType = viewInfoType; Painter = painter;
      DesignTimeVisible = designTimeVisible; Image = image; AccessibleType = accessibleType;
    }

    public string Name { get; }
    public Type EditorType { get; }
    public Type PropertiesType { get; }
    public Type ViewInfoType { get; }
    public BaseEditPainter Painter { get; }
    public bool DesignTimeVisible { get; }
    public Image Image { get; }
    public Type AccessibleType { get; }

    public virtual RepositoryItem CreateRepositoryItem() => PropertiesType == null ? null : (RepositoryItem)Activator.CreateInstance(PropertiesType);
    public virtual BaseEdit CreateEditor() => EditorType == null ? null : Activator.CreateInstance(EditorType) as BaseEdit;
  }

  public class EditorClassInfoCollection : CollectionBase
  {
    public EditorClassInfo this[string name]
    {
      get { foreach (EditorClassInfo info in List) if (info.Name == name) return info; return null; }
    }
    public int Add(EditorClassInfo info) => List.Add(info);
    public bool Contains(string name) => this[name] != null;
  }

  /// <summary>The index of each built-in editor's toolbox image.</summary>
  public static class EditImageIndexes
  {
    public const int TextEdit = 0, ComboBoxEdit = 2, ImageComboBoxEdit = 3, MemoEdit = 8;
  }

  /// <summary>Names the static method that registers a user editor.</summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class UserRepositoryItemAttribute : Attribute
  {
    public UserRepositoryItemAttribute(string registerMethodName) { RegisterMethodName = registerMethodName; }
    public string RegisterMethodName { get; }
  }

  /// <summary>The registry of editor classes by name.</summary>
  public class EditorRegistrationInfo
  {
    /// <summary>
    /// In this stub the Editors collection starts empty, unlike DevExpress, whose default registry
    /// already holds the built-in editors. A lookup by a built-in name therefore gives null here
    /// unless the caller registers that editor first.
    /// </summary>
    public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();
    public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();
  }
}

namespace DevExpress.XtraEditors.Repository
{
  /// <summary>The settings of an editor, shared between a standalone editor and in-place cells.</summary>
  public partial class RepositoryItem : Component
  {
    private int updateCount;
    private BaseEdit ownerEdit;

    public RepositoryItem() { }

    public event EventHandler EditValueChanged;
    public event ChangingEventHandler EditValueChanging;
    public event ConvertEditValueEventHandler FormatEditValue;
    public event ConvertEditValueEventHandler ParseEditValue;
    public event EventHandler PropertiesChanged;
    public event CustomDisplayTextEventHandler CustomDisplayText;

    /// <summary>
    /// In this stub no repository item shown overrides this, so it stays null. EditorTypeName then
    /// gives the class name (such as "RepositoryItemTextEdit" rather than DevExpress's registered
    /// "TextEdit"), and CreatePainter gives a plain BaseEditPainter rather than the editor's own
    /// painter.
    /// </summary>
    protected virtual EditorClassInfo EditorClassInfo => null;
    public virtual string EditorTypeName => EditorClassInfo?.Name ?? GetType().Name;

    public BaseEdit OwnerEdit => ownerEdit;
    protected object GetEventSender() => (object)ownerEdit ?? this;
    protected virtual void OnLookAndFeelChanged(object sender, EventArgs e) => OnPropertiesChanged();
    internal void SetOwnerEdit(BaseEdit owner) => ownerEdit = owner;
    /// <summary>
    /// In this stub this is null until the item gets an owner editor, unlike DevExpress, where the
    /// repository item holds a look-and-feel object of its own.
    /// </summary>
    public LookAndFeel.UserLookAndFeel LookAndFeel => ownerEdit?.LookAndFeel;
    public virtual bool IsNeededKey(Keys keyData) => false;
    public virtual HorzAlignment DefaultAlignment => HorzAlignment.Near;
    protected virtual bool IsUseDisplayFormat => true;

    public string Name { get; set; }
    public object Tag { get; set; }
    public bool ReadOnly { get; set; }
    public bool Enabled { get; set; } = true;
    public bool AutoHeight { get; set; } = true;
    public bool AllowFocused { get; set; } = true;
    public DefaultBoolean AllowHtmlDraw { get; set; }
    public BorderStyles BorderStyle { get; set; }
    public AppearanceObject Appearance { get; } = new AppearanceObject();
    public FormatInfo DisplayFormat { get; } = new FormatInfo();
    public FormatInfo EditFormat { get; } = new FormatInfo();
    public string NullText { get; set; } = string.Empty;

    public virtual void BeginUpdate() => updateCount++;
    public virtual void EndUpdate() { if (--updateCount == 0) OnPropertiesChanged(); }

    protected virtual void OnPropertiesChanged() => PropertiesChanged?.Invoke(this, EventArgs.Empty);
    protected void RaisePropertiesChanged(EventArgs e) => PropertiesChanged?.Invoke(this, e);

    public virtual void Assign(RepositoryItem item)
    {
      if (item == null) return;
      ReadOnly = item.ReadOnly; Enabled = item.Enabled; AutoHeight = item.AutoHeight; BorderStyle = item.BorderStyle;
      NullText = item.NullText; Appearance.Assign(item.Appearance);
      DisplayFormat.FormatString = item.DisplayFormat.FormatString; DisplayFormat.FormatType = item.DisplayFormat.FormatType;
      EditFormat.FormatString = item.EditFormat.FormatString; EditFormat.FormatType = item.EditFormat.FormatType;
      EditValueChanged += item.EditValueChanged; EditValueChanging += item.EditValueChanging;
      FormatEditValue += item.FormatEditValue; ParseEditValue += item.ParseEditValue;
    }

    public virtual string GetDisplayText(object editValue) => GetDisplayText(DisplayFormat, editValue);

    public virtual string GetDisplayText(FormatInfo format, object editValue)
    {
      ConvertEditValueEventArgs args = new ConvertEditValueEventArgs(editValue);
      FormatEditValue?.Invoke(this, args);
      if (args.Handled) editValue = args.Value;
      string text = IsNullValue(editValue) ? NullText : (IsUseDisplayFormat ? format : EditFormat).GetDisplayText(editValue);
      if (CustomDisplayText == null) return text;
      CustomDisplayTextEventArgs custom = new CustomDisplayTextEventArgs(editValue, text);
      CustomDisplayText(OwnerEdit ?? (object)this, custom);
      return custom.DisplayText;
    }

    protected internal virtual bool IsNullValue(object editValue) => editValue == null || editValue is DBNull;

    public virtual BaseEditPainter CreatePainter() => EditorClassInfo?.Painter ?? new BaseEditPainter();
    public virtual BaseEditViewInfo CreateViewInfo() =>
      EditorClassInfo?.ViewInfoType != null ? (BaseEditViewInfo)Activator.CreateInstance(EditorClassInfo.ViewInfoType, this) : CreateDefaultViewInfo();

    internal virtual BaseEditViewInfo CreateDefaultViewInfo() => new BaseEditViewInfo(this);

    public virtual BaseEdit CreateEditor() => EditorClassInfo?.CreateEditor() ?? CreateDefaultEditor();

    internal virtual BaseEdit CreateDefaultEditor() => new BaseEdit();

    public virtual BaseEditorGroupRowPainter CreateGroupPainter() => new BaseEditorGroupRowPainter();

    protected internal virtual void RaiseParseEditValue(ConvertEditValueEventArgs e) => ParseEditValue?.Invoke(OwnerEdit ?? (object)this, e);

    public virtual RepositoryItem Clone()
    {
      RepositoryItem item = (RepositoryItem)Activator.CreateInstance(GetType());
      item.Assign(this);
      return item;
    }

    protected internal virtual void RaiseEditValueChanged(EventArgs e) => EditValueChanged?.Invoke(OwnerEdit ?? (object)this, e);
    protected internal virtual void RaiseEditValueChanging(ChangingEventArgs e) => EditValueChanging?.Invoke(OwnerEdit ?? (object)this, e);
  }

  public class RepositoryItemTextEdit : RepositoryItem
  {
    internal override BaseEditViewInfo CreateDefaultViewInfo() => new TextEditViewInfo(this);
    internal override BaseEdit CreateDefaultEditor() => new TextEdit();
    private Mask.MaskProperties mask;
    public Mask.MaskProperties Mask => mask ?? (mask = CreateMaskProperties());
    protected virtual Mask.MaskProperties CreateMaskProperties() => new Mask.MaskProperties();
    public string EditMask { get => Mask.EditMask; set => Mask.EditMask = value; }
    public int MaxLength { get; set; }
    public string NullValuePrompt { get; set; }
    public bool NullValuePromptShowForEmptyValue { get; set; }
    public bool UseSystemPasswordChar { get; set; }
    public char PasswordChar { get; set; }
    public bool HideSelection { get; set; } = true;
    public bool AutoComplete { get; set; }
    public event Utils.Menu.BeforeShowMenuEventHandler BeforeShowMenu;

    public override void Assign(RepositoryItem item)
    {
      base.Assign(item);
      if (item is RepositoryItemTextEdit t)
      {
        Mask.EditMask = t.Mask.EditMask; Mask.MaskType = t.Mask.MaskType; MaxLength = t.MaxLength;
        NullValuePrompt = t.NullValuePrompt; UseSystemPasswordChar = t.UseSystemPasswordChar; PasswordChar = t.PasswordChar;
      }
    }

  }

  public class RepositoryItemMemoEdit : RepositoryItemTextEdit
  {
    internal override BaseEdit CreateDefaultEditor() => new MemoEdit();
    public ScrollBars ScrollBars { get; set; } = ScrollBars.Vertical;
    public bool AcceptsReturn { get; set; } = true;
    public bool AcceptsTab { get; set; }
    public bool WordWrap { get; set; } = true;
  }

  public class RepositoryItemButtonEdit : RepositoryItemTextEdit
  {
    internal override BaseEditViewInfo CreateDefaultViewInfo() => new ButtonEditViewInfo(this);
    internal override BaseEdit CreateDefaultEditor() => new ButtonEdit();
    public event ButtonPressedEventHandler ButtonClick;
    public event ButtonPressedEventHandler ButtonPressed;

    public RepositoryItemButtonEdit() { Buttons.Add(new EditorButton()); }

    public event CustomDrawButtonEventHandler CustomDrawButton;

    public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
    public BorderStyles ButtonsStyle { get; set; }
    protected TextEditStyles fTextEditStyle;
    public virtual TextEditStyles TextEditStyle { get => fTextEditStyle; set { fTextEditStyle = value; OnTextEditStyleChanged(); } }
    protected virtual void OnTextEditStyleChanged() => OnPropertiesChanged();
    /// <summary>Whether the buttons are disabled when the editor is read-only.</summary>
    protected virtual bool ForceDisableButtonOnReadOnly => true;

    public override void Assign(RepositoryItem item)
    {
      base.Assign(item);
      if (item is RepositoryItemButtonEdit b)
      {
        TextEditStyle = b.TextEditStyle; ButtonsStyle = b.ButtonsStyle;
        Buttons.Clear();
        foreach (EditorButton button in (IEnumerable<EditorButton>)b.Buttons) Buttons.Add(button);
        ButtonClick += b.ButtonClick; ButtonPressed += b.ButtonPressed;
      }
    }

    protected internal virtual void RaiseButtonClick(ButtonPressedEventArgs e) => ButtonClick?.Invoke(OwnerEdit ?? (object)this, e);
  }

  public class RepositoryItemPopupBase : RepositoryItemButtonEdit
  {
    internal override BaseEditViewInfo CreateDefaultViewInfo() => new PopupBaseEditViewInfo(this);
    internal override BaseEdit CreateDefaultEditor() => new PopupBaseEdit();
    public event CloseUpEventHandler CloseUp;
    public event EventHandler Popup;
    public event CancelEventHandler QueryPopUp;
    public bool ShowPopupCloseButton { get; set; } = true;
    public Size PopupFormSize { get; set; }
    public bool CloseOnOuterMouseClick { get; set; } = true;
    public DefaultBoolean AllowDropDownWhenReadOnly { get; set; }
    public Size PopupFormMinSize { get; set; }

    /// <summary>Asked when the mouse is pressed outside the open popup: whether the popup stays open.</summary>
    protected virtual void RaisePopupAllowClick(PopupBaseEdit popupBaseEdit, PopupAllowClickEventArgs e) { }

    protected internal virtual void RaiseCloseUp(CloseUpEventArgs e) => CloseUp?.Invoke(OwnerEdit ?? (object)this, e);
    protected internal virtual void RaisePopup(EventArgs e) => Popup?.Invoke(OwnerEdit ?? (object)this, e);
    protected internal virtual void RaiseQueryPopUp(CancelEventArgs e) => QueryPopUp?.Invoke(OwnerEdit ?? (object)this, e);
  }

  public partial class RepositoryItemComboBox : RepositoryItemPopupBase
  {
    internal override BaseEditViewInfo CreateDefaultViewInfo() => new ComboBoxViewInfo(this);
    internal override BaseEdit CreateDefaultEditor() => new ComboBoxEdit();
    public event EventHandler SelectedIndexChanged;
    /// <summary>Lets the owner give an item of the drop-down list its text.</summary>
    public event CustomItemDisplayTextEventHandler CustomItemDisplayText;

    public RepositoryItemComboBox() { Buttons[0].Kind = ButtonPredefines.Combo; }

    /// <summary>The index of the button that opens the list.</summary>
    public int ActionButtonIndex => 0;

    private ComboBoxItemCollection items;
    public ComboBoxItemCollection Items => items ?? (items = CreateItemCollection());
    protected virtual ComboBoxItemCollection CreateItemCollection() => new ComboBoxItemCollection();
    public new ComboBoxEdit OwnerEdit => base.OwnerEdit as ComboBoxEdit;
    public int DropDownRows { get; set; } = 7;

    public override void Assign(RepositoryItem item)
    {
      base.Assign(item);
      if (item is RepositoryItemComboBox c && !ReferenceEquals(c.Items, Items))
      {
        Items.Clear();
        foreach (object o in c.Items) Items.Add(o);
      }
    }

    protected internal virtual void RaiseSelectedIndexChanged(EventArgs e) => SelectedIndexChanged?.Invoke(OwnerEdit ?? (object)this, e);
  }

  public partial class RepositoryItemImageComboBox : RepositoryItemComboBox
  {
    public HorzAlignment GlyphAlignment { get; set; }
    internal override BaseEditViewInfo CreateDefaultViewInfo() => new ImageComboBoxEditViewInfo(this);
    internal override BaseEdit CreateDefaultEditor() => new ImageComboBoxEdit();
    public RepositoryItemImageComboBox() { }

    protected override ComboBoxItemCollection CreateItemCollection() => new ImageComboBoxItemCollection(this);

    public new ImageComboBoxItemCollection Items => (ImageComboBoxItemCollection)base.Items;
    public new ImageComboBoxEdit OwnerEdit => base.OwnerEdit as ImageComboBoxEdit;
    public object SmallImages { get; set; }
    public object LargeImages { get; set; }

    public override string GetDisplayText(FormatInfo format, object editValue)
    {
      ImageComboBoxItem item = Items.GetItem(editValue);
      return item != null ? item.Description ?? string.Empty : base.GetDisplayText(format, editValue);
    }

    public override void Assign(RepositoryItem item)
    {
      base.Assign(item);
      if (item is RepositoryItemImageComboBox c && !ReferenceEquals(c.Items, Items))
      {
        Items.Clear();
        foreach (object o in c.Items) Items.Add(o);
        SmallImages = c.SmallImages; LargeImages = c.LargeImages;
      }
    }
  }

  public class RepositoryItemLookUpEdit : RepositoryItemPopupBase
  {
    internal override BaseEdit CreateDefaultEditor() => new LookUpEdit();
  }

  public partial class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
  {
    internal override BaseEdit CreateDefaultEditor() => new PopupContainerEdit();
    public virtual PopupContainerControl PopupControl { get; set; }
  }

  public partial class RepositoryItemDateEdit : RepositoryItemPopupBase
  {
    internal override BaseEditViewInfo CreateDefaultViewInfo() => new DateEditViewInfo(this);
    internal override BaseEdit CreateDefaultEditor() => new DateEdit();
    public DateTime MaxValue { get; set; } = DateTime.MaxValue;
    public DateTime NullDate { get; set; } = DateTime.MinValue;

    protected internal override bool IsNullValue(object editValue) => base.IsNullValue(editValue) || (editValue is DateTime d && d == NullDate);

    /// <summary>The value as a date: a DateTime as it is, text parsed in the current culture, else NullDate.</summary>
    protected virtual DateTime ConvertToDateTime(object val)
    {
      if (val is DateTime d) return d;
      if (val is DateTimeOffset o) return o.DateTime;
      return val is string s && DateTime.TryParse(s, out DateTime parsed) ? parsed : NullDate;
    }
  }

  public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
  {
    internal override BaseEdit CreateDefaultEditor() => new TimeEdit();
  }

  public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
  {
    public bool ValidateOnEnterKey { get; set; }
    internal override BaseEdit CreateDefaultEditor() => new SpinEdit();
    public decimal MinValue { get; set; }
    public decimal MaxValue { get; set; }
    public decimal Increment { get; set; } = 1m;
    public bool IsFloatValue { get; set; } = true;
  }

  public class RepositoryItemCheckEdit : BaseRepositoryItemCheckEdit
  {
    internal override BaseEditViewInfo CreateDefaultViewInfo() => new CheckEditViewInfo(this);
    internal override BaseEdit CreateDefaultEditor() => new CheckEdit();
    public event EventHandler CheckedChanged;

    public CheckStyles CheckStyle { get; set; }
    public bool AllowGrayed { get; set; }
    /// <summary>The radio group the editor belongs to; -1 for none.</summary>
    public int RadioGroupIndex { get; set; } = -1;
    public object ValueChecked { get; set; } = true;
    public object ValueUnchecked { get; set; } = false;
    public object ValueGrayed { get; set; }
    public HorzAlignment GlyphAlignment { get; set; }

    public CheckState GetStateByValue(object value) => GetStateByValue(value, AllowGrayed);

    protected virtual CheckState GetStateByValue(object value, bool allowGrayed)
    {
      if (Equals(value, ValueChecked)) return CheckState.Checked;
      if (Equals(value, ValueUnchecked)) return CheckState.Unchecked;
      if (allowGrayed && Equals(value, ValueGrayed)) return CheckState.Indeterminate;
      if (value is bool b) return b ? CheckState.Checked : CheckState.Unchecked;
      return allowGrayed ? CheckState.Indeterminate : CheckState.Unchecked;
    }

    public virtual object GetValueByState(CheckState state) =>
      state == CheckState.Checked ? ValueChecked : state == CheckState.Unchecked ? ValueUnchecked : ValueGrayed;

    public override string GetDisplayText(FormatInfo format, object editValue) => Caption ?? string.Empty;

    public override void Assign(RepositoryItem item)
    {
      base.Assign(item);
      if (item is RepositoryItemCheckEdit c)
      {
        Caption = c.Caption; CheckStyle = c.CheckStyle; AllowGrayed = c.AllowGrayed;
        ValueChecked = c.ValueChecked; ValueUnchecked = c.ValueUnchecked; ValueGrayed = c.ValueGrayed; GlyphAlignment = c.GlyphAlignment;
        CheckedChanged += c.CheckedChanged;
      }
    }

    protected internal virtual void RaiseCheckedChanged(EventArgs e) => CheckedChanged?.Invoke(OwnerEdit ?? (object)this, e);
  }

  public class RepositoryItemProgressBar : RepositoryItem
  {
    public int Minimum { get; set; }
    public int Maximum { get; set; } = 100;
  }

}

namespace DevExpress.XtraEditors.ViewInfo
{
  /// <summary>The computed layout of a control.</summary>
  public class BaseStyleControlViewInfo
  {
    public BaseStyleControlViewInfo(Control owner) { OwnerControl = owner; }

    public Control OwnerControl { get; }
    public Rectangle Bounds { get; set; }
    public Rectangle ClientRect { get; set; }
    public Rectangle ContentRect { get; set; }
    public ObjectState State { get; set; }
    public bool IsReady { get; set; }

    public virtual void CalcViewInfo(Graphics g)
    {
      Bounds = OwnerControl.ClientRectangle;
      ClientRect = ContentRect = Bounds;
      IsReady = true;
    }

  }

  /// <summary>What a label painter draws: the text bounds and the line segments.</summary>
  public class LabelObjectInfoArgs : StyleObjectInfoArgs
  {
    public Point[] Line1 { get; } = new Point[2];
    public Point[] Line2 { get; } = new Point[2];
    public Rectangle TextRect { get; set; }

    public void Assign(LabelControlViewInfo viewInfo)
    {
      Bounds = viewInfo.Bounds;
      TextRect = viewInfo.TextRect;
      viewInfo.Line1.CopyTo(Line1, 0);
      viewInfo.Line2.CopyTo(Line2, 0);
    }
  }

  public class LabelControlViewInfo : BaseStyleControlViewInfo
  {
    public LabelControlViewInfo(BaseStyleControl owner) : base((Control)owner) { }
    public Rectangle TextRect { get; set; }
    public new LabelControl OwnerControl => (LabelControl)base.OwnerControl;
    public Point[] Line1 { get; } = new Point[2];
    public Point[] Line2 { get; } = new Point[2];
    public Rectangle PaddedRect => Rectangle.FromLTRB(ClientRect.Left + OwnerControl.Padding.Left, ClientRect.Top + OwnerControl.Padding.Top, ClientRect.Right - OwnerControl.Padding.Right, ClientRect.Bottom - OwnerControl.Padding.Bottom);
    public bool EmptyLabel => string.IsNullOrEmpty(OwnerControl.Text);
    public LabelObjectInfoArgs LabelInfoArgs { get; } = new LabelObjectInfoArgs();

    /// <summary>The text area, and the line beside the text: left of it and right of it, at mid height.</summary>
    protected virtual void CalcContentRect(Rectangle r)
    {
      ContentRect = TextRect = r;
      int y = r.Top + r.Height / 2;
      int textWidth = EmptyLabel ? 0 : TextRenderer.MeasureText(OwnerControl.Text, OwnerControl.Font).Width;
      Line1[0] = new Point(PaddedRect.Left + textWidth + (textWidth > 0 ? 4 : 0), y);
      Line1[1] = new Point(PaddedRect.Right, y);
      Line2[0] = Line2[1] = Point.Empty;
      LabelInfoArgs.Assign(this);
    }

    public override void CalcViewInfo(Graphics g)
    {
      base.CalcViewInfo(g);
      CalcContentRect(ClientRect);
    }

    protected Utils.Text.StringInfo StringInfo => new Utils.Text.StringInfo(OwnerControl.Text, TextRect);
  }

  public class SimpleButtonViewInfo : BaseStyleControlViewInfo
  {
    public SimpleButtonViewInfo(SimpleButton owner) : base(owner) { }
    private int maxTextWidth;
    protected void SetMaxTextWidth(int width) => maxTextWidth = width;
    internal int MaxTextWidth => maxTextWidth;
  }

  public class EditorButtonHotInfo
  {
    public object HitObject { get; set; }
  }

  public class BaseListBoxViewInfo : BaseStyleControlViewInfo
  {
    public BaseListBoxViewInfo(BaseListBoxControl owner) : base(owner) { }
    public new BaseListBoxControl OwnerControl => (BaseListBoxControl)base.OwnerControl;
    protected virtual BaseListBoxItemPainter CreateItemPainter() => new ListBoxItemPainter();

    /// <summary>The item's layout: its bounds and text area in the list.</summary>
    public ListBoxItemObjectInfoArgs GetItemByIndex(int index) =>
      index < 0 || index >= OwnerControl.Items.Count ? null : new ListBoxItemObjectInfoArgs(this, OwnerControl.GetItem(index), index, OwnerControl.GetItemRectangle(index));
    public virtual int CalcBestColumnWidth()
    {
      int width = 0;
      using (Graphics g = OwnerControl.CreateGraphics())
        for (int i = 0; i < OwnerControl.Items.Count; i++)
          width = Math.Max(width, (int)Math.Ceiling(g.MeasureString(OwnerControl.GetItemText(i), OwnerControl.Font).Width));
      return width;
    }
  }

  public class ImageListBoxViewInfo : BaseListBoxViewInfo
  {
    public ImageListBoxViewInfo(BaseImageListBoxControl owner) : base(owner) { }
    /// <summary>
    /// In this stub this is fixed at 20 pixels, unlike DevExpress, which works the width out from
    /// the list's images.
    /// </summary>
    public int FullImageWidth => 20;
  }

  /// <summary>The computed layout of an editor or an in-place cell.</summary>
  public class BaseEditViewInfo : ObjectInfoArgs
  {
    public BaseEditViewInfo(RepositoryItem item) { Item = item; }

    public RepositoryItem Item { get; }
    protected object fEditValue;
    public virtual object EditValue { get => fEditValue; set => fEditValue = value; }
    public virtual string DisplayText { get; set; }
    public string ErrorIconText { get; set; }
    public virtual void Reset() { fEditValue = null; DisplayText = null; ErrorIconText = null; }
    public Rectangle ClientRect { get; set; }
    public Rectangle ContentRect { get; set; }
    public AppearanceObject PaintAppearance { get; } = new AppearanceObject();
    public virtual bool AllowMaskBox => true;
    public virtual TextGlyphDrawModeEnum GlyphDrawMode => TextGlyphDrawModeEnum.TextGlyph;
    public FormatInfo Format { get; } = new FormatInfo();
    public RepositoryItem Owner => Item;
    public object Tag { get; set; }
    public string MatchedString { get; set; }
    public bool MatchedStringUseContains { get; set; }
    public virtual bool Enabled { get; set; } = true;
    public virtual bool ShowErrorIcon => !string.IsNullOrEmpty((OwnerEdit as BaseEdit)?.ErrorText);
    public virtual bool AllowAnimation => true;
    public LookAndFeel.UserLookAndFeel ActiveLookAndFeel => Item?.LookAndFeel ?? DevExpress.LookAndFeel.UserLookAndFeel.Default;
    public void SetDisplayText(string text) => DisplayText = text;
    protected virtual string GetDisplayText() => Item?.GetDisplayText(string.IsNullOrEmpty(Format.FormatString) ? Item.DisplayFormat : Format, EditValue);
    protected virtual void OnBeginPaint() { }

    /// <summary>The size the display text needs in the paint font.</summary>
    public virtual Size CalcBestFit(Graphics g) => CalcClientSize(g ?? Graphics.FromHwnd(IntPtr.Zero));

    protected Size TextSize { get; private set; }

    /// <summary>Measures the display text, or only the line height when the text is not to be counted.</summary>
    protected void CalcTextSize(Graphics g, bool useDisplayText)
    {
      SizeF size = g.MeasureString(useDisplayText ? DisplayText ?? string.Empty : string.Empty, PaintAppearance.Font);
      TextSize = new Size(useDisplayText ? (int)Math.Ceiling(size.Width) : 0, (int)Math.Ceiling(size.Height));
    }

    protected virtual void CalcBestFitTextSize(Graphics g) => CalcTextSize(g, true);

    protected virtual Size CalcClientSize(Graphics g)
    {
      CalcBestFitTextSize(g);
      return new Size(TextSize.Width + 4, TextSize.Height + 2);
    }
    public Control OwnerEdit => Item?.OwnerEdit;

    public virtual void CalcViewInfo(Graphics g)
    {
      ClientRect = ContentRect = Bounds;
      DisplayText = GetDisplayText();
    }

  }

  public class TextEditViewInfo : BaseEditViewInfo
  {
    public TextEditViewInfo(RepositoryItem item) : base(item) { }
    public new RepositoryItemTextEdit Item => (RepositoryItemTextEdit)base.Item;
    public Rectangle MaskBoxRect { get; set; }
  }

  public class ButtonEditViewInfo : TextEditViewInfo
  {
    public ButtonEditViewInfo(RepositoryItem item) : base(item) { }
    public new RepositoryItemButtonEdit Item => (RepositoryItemButtonEdit)base.Item;
    public List<EditorButtonObjectInfoArgs> ButtonInfoList { get; } = new List<EditorButtonObjectInfoArgs>();
    public EditorButtonHotInfo HotInfo { get; } = new EditorButtonHotInfo();

    /// <summary>Lays the visible buttons out from the right edge, each as wide as the editor is high.</summary>
    protected virtual void CalcButtonsBounds()
    {
      ButtonInfoList.Clear();
      int right = Bounds.Right;
      foreach (EditorButton button in (IEnumerable<EditorButton>)Item.Buttons)
      {
        if (!button.Visible) continue;
        int width = button.Width > 0 ? button.Width : Bounds.Height;
        right -= width;
        ButtonInfoList.Add(new EditorButtonObjectInfoArgs(button, button.Appearance) { Bounds = new Rectangle(right, Bounds.Y, width, Bounds.Height) });
      }
    }

    public override void CalcViewInfo(Graphics g)
    {
      base.CalcViewInfo(g);
      CalcButtonsBounds();
    }

    public EditorButtonObjectInfoArgs ButtonInfoByPoint(Point p) => ButtonInfoList.FirstOrDefault(b => b.Bounds.Contains(p));
  }

  public class BaseSpinEditViewInfo : ButtonEditViewInfo
  {
    public BaseSpinEditViewInfo(RepositoryItem item) : base(item) { }
  }

  public class PopupBaseEditViewInfo : ButtonEditViewInfo
  {
    public PopupBaseEditViewInfo(RepositoryItem item) : base(item) { }
  }

  public class PopupContainerEditViewInfo : PopupBaseEditViewInfo
  {
    public PopupContainerEditViewInfo(RepositoryItem item) : base(item) { }
  }

  public class ComboBoxViewInfo : PopupBaseEditViewInfo
  {
    public ComboBoxViewInfo(RepositoryItem item) : base(item) { }
  }

  public class ImageComboBoxEditViewInfo : ComboBoxViewInfo
  {
    public ImageComboBoxEditViewInfo(RepositoryItem item) : base(item) { }
    public new RepositoryItemImageComboBox Item => (RepositoryItemImageComboBox)base.Item;
    public virtual int ImageIndex { get; set; } = -1;
    public object Images => Item.SmallImages;

    public override void CalcViewInfo(Graphics g)
    {
      base.CalcViewInfo(g);
      ImageIndex = Item.Items.GetItem(EditValue)?.ImageIndex ?? -1;
    }
  }

  public class DateEditViewInfo : PopupBaseEditViewInfo
  {
    public DateEditViewInfo(RepositoryItem item) : base(item) { }
  }

  public class CheckEditViewInfo : BaseEditViewInfo
  {
    public CheckEditViewInfo(RepositoryItem item) : base(item) { }
    public new RepositoryItemCheckEdit Item => (RepositoryItemCheckEdit)base.Item;
    public CheckState CheckState => Item.GetStateByValue(EditValue);
    public bool RefreshDisplayText { get; set; }

    /// <summary>Takes the value from the owning editor again.</summary>
    public void UpdateEditValue()
    {
      if (Item.OwnerEdit != null) EditValue = Item.OwnerEdit.EditValue;
      if (RefreshDisplayText) { DisplayText = GetDisplayText(); RefreshDisplayText = false; }
    }
    public Rectangle CheckRect { get; set; }
    public Rectangle CaptionRect { get; set; }
    public BaseCheckObjectInfoArgs CheckInfo { get; } = new BaseCheckObjectInfoArgs();

    public override void CalcViewInfo(Graphics g)
    {
      base.CalcViewInfo(g);
      // In this stub the check box is a fixed square of at most 13 pixels, drawn later with
      // ControlPaint, unlike DevExpress, which sizes the check glyph from the active skin.
      int size = Math.Min(13, Bounds.Height);
      CheckRect = new Rectangle(Bounds.X + 2, Bounds.Y + (Bounds.Height - size) / 2, size, size);
      CaptionRect = new Rectangle(CheckRect.Right + 3, Bounds.Y, Math.Max(0, Bounds.Right - CheckRect.Right - 3), Bounds.Height);
      CheckInfo.Bounds = CheckRect;
      CheckInfo.GlyphRect = CheckRect;
      CheckInfo.CaptionRect = CaptionRect;
      CheckInfo.CheckState = CheckState;
      CheckInfo.State = State;
    }
  }

}

namespace DevExpress.Utils.Drawing
{
  public enum TextGlyphDrawModeEnum { Text, Glyph, TextGlyph }

  public class CheckObjectInfoArgs : BaseCheckObjectInfoArgs
  {
    public CheckObjectInfoArgs(AppearanceObject appearance) { if (appearance != null) Appearance.Assign(appearance); }
  }

  public class BaseCheckObjectInfoArgs : StyleObjectInfoArgs
  {
    public CheckState CheckState { get; set; }
    public Rectangle GlyphRect { get; set; }
    public Rectangle CaptionRect { get; set; }
    public string Caption { get; set; }
  }
}

namespace DevExpress.XtraEditors.Drawing
{
  /// <summary>What an editor painter draws with.</summary>
  public class ControlGraphicsInfoArgs : GraphicsInfoArgs
  {
    public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : base(cache, bounds) { ViewInfo = viewInfo; }
    public BaseEditViewInfo ViewInfo { get; }
    /// <summary>What draws: the screen's GDI+ back-end (a printing one converts units).</summary>
    public Utils.Paint.XPaint Paint { get; set; } = new Utils.Paint.XPaint();
  }

  public class GraphicsInfoArgs : ObjectInfoArgs
  {
    public GraphicsInfoArgs(GraphicsCache cache, Rectangle bounds) : base(cache, bounds, ObjectState.Normal) { }
  }

  /// <summary>Draws an editor from its view info.</summary>
  public class BaseEditPainter
  {
    public virtual void Draw(ControlGraphicsInfoArgs info)
    {
      DrawBorder(info);
      DrawContent(info);
    }

    /// <summary>
    /// In this stub the body is empty and no border is drawn, unlike DevExpress, whose editor
    /// painters draw the border that BorderStyle selects.
    /// </summary>
    protected virtual void DrawBorder(ControlGraphicsInfoArgs info) { }

    protected virtual void DrawContent(ControlGraphicsInfoArgs info) => DrawText(info);

    protected virtual void DrawText(ControlGraphicsInfoArgs info)
    {
      BaseEditViewInfo vi = info.ViewInfo;
      if (!string.IsNullOrEmpty(vi.DisplayText))
        vi.PaintAppearance.DrawString(info.Cache, vi.DisplayText, vi.ContentRect);
    }
  }

  public class TextEditPainter : BaseEditPainter { }
  public class ButtonEditPainter : TextEditPainter
  {
    protected override void DrawContent(ControlGraphicsInfoArgs info)
    {
      base.DrawContent(info);
      DrawButtons(info);
    }

    /// <summary>The editor's buttons are the hosted control's own here, so nothing more is drawn.</summary>
    protected virtual void DrawButtons(ControlGraphicsInfoArgs info) { }
  }
  public class PopupBaseEditPainter : ButtonEditPainter { }
  public class ComboBoxPainter : PopupBaseEditPainter { }

  public class ImageComboBoxEditPainter : ComboBoxPainter
  {
    protected override void DrawContent(ControlGraphicsInfoArgs info)
    {
      // In this stub an image is drawn only when SmallImages is an ImageCollection, unlike
      // DevExpress, which also draws from a WinForms ImageList.
      if (info.ViewInfo is ImageComboBoxEditViewInfo vi && vi.Images is ImageCollection images && vi.ImageIndex >= 0 && vi.ImageIndex < images.Count)
        info.Graphics.DrawImage(images[vi.ImageIndex], vi.ContentRect.Location);
      base.DrawContent(info);
    }
  }

  public class CheckEditPainter : BaseEditPainter
  {
    protected override void DrawContent(ControlGraphicsInfoArgs info)
    {
      DrawCheck(info);
      CheckEditViewInfo vi = (CheckEditViewInfo)info.ViewInfo;
      if (!string.IsNullOrEmpty(vi.Item.Caption))
        vi.PaintAppearance.DrawString(info.Cache, vi.Item.Caption, vi.CaptionRect);
    }

    protected virtual void DrawCheck(ControlGraphicsInfoArgs info)
    {
      CheckEditViewInfo vi = (CheckEditViewInfo)info.ViewInfo;
      ButtonState state = vi.CheckState == CheckState.Checked ? ButtonState.Checked : vi.CheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
      if (!vi.CheckRect.IsEmpty)
        ControlPaint.DrawCheckBox(info.Graphics, vi.CheckRect, state);
    }
  }

  public class EditorButtonObjectInfoArgs : StyleObjectInfoArgs
  {
    public EditorButtonObjectInfoArgs(EditorButton button, AppearanceObject appearance) { Button = button; if (appearance != null) Appearance.Assign(appearance); }
    public EditorButton Button { get; }
  }

  public class EditorButtonPainter : ObjectPainter
  {
    public override void DrawObject(ObjectInfoArgs e)
    {
      DrawButton(e);
    }

    protected virtual void DrawButton(ObjectInfoArgs e)
    {
      ButtonState state = e.State == ObjectState.Pressed ? ButtonState.Pushed : e.State == ObjectState.Disabled ? ButtonState.Inactive : ButtonState.Normal;
      ControlPaint.DrawButton(e.Graphics, e.Bounds, state);
      if (e is EditorButtonObjectInfoArgs b && !string.IsNullOrEmpty(b.Button.Caption))
        TextRenderer.DrawText(e.Graphics, b.Button.Caption, b.Appearance.Font, e.Bounds, SystemColors.ControlText);
    }
  }

  public class SkinEditorButtonPainter : EditorButtonPainter
  {
    /// <summary>
    /// In this stub the provider argument is ignored and buttons are drawn as classic ControlPaint
    /// buttons, unlike DevExpress, which draws them from the skin.
    /// </summary>
    public SkinEditorButtonPainter(object provider) { }
  }

  public class ListBoxItemObjectInfoArgs : StyleObjectInfoArgs
  {
    public ListBoxItemObjectInfoArgs(BaseListBoxViewInfo viewInfo, object item, int index, Rectangle bounds) { ViewInfo = viewInfo; ItemInfo = item; Index = index; Bounds = bounds; TextRect = bounds; }
    public DrawItemState ItemState { get; set; }
    public Rectangle TextRect { get; set; }
    public BaseListBoxViewInfo ViewInfo { get; }
    public object ItemInfo { get; }
    public int Index { get; }
  }

  public class BaseListBoxItemPainter : ObjectPainter
  {
    public override void DrawObject(ObjectInfoArgs e)
    {
      DrawItemBar((ListBoxItemObjectInfoArgs)e);
      DrawItemText((ListBoxItemObjectInfoArgs)e);
    }

    protected virtual void DrawItemBar(ListBoxItemObjectInfoArgs e) =>
      e.Graphics.FillRectangle((e.State & ObjectState.Selected) != 0 ? SystemBrushes.Highlight : SystemBrushes.Window, e.Bounds);

    protected virtual void DrawItemText(ListBoxItemObjectInfoArgs e) =>
      TextRenderer.DrawText(e.Graphics, e.ItemInfo?.ToString(), e.Appearance.Font, e.Bounds,
        (e.State & ObjectState.Selected) != 0 ? SystemColors.HighlightText : SystemColors.WindowText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
  }

  public class ListBoxItemPainter : BaseListBoxItemPainter { }
}

namespace DevExpress.XtraEditors.Popup
{
  public enum BlobCloseButtonStyle { None, Caption, Glyph }

  /// <summary>The drop-down window of a popup editor.</summary>
  public partial class PopupBaseForm : Form
  {
    protected virtual void SetupButtons() { }
    public PopupBaseForm(PopupBaseEdit ownerEdit)
    {
      OwnerEdit = ownerEdit;
      FormBorderStyle = FormBorderStyle.None;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
    }

    public PopupBaseEdit OwnerEdit { get; }
    public RepositoryItemPopupBase Properties => OwnerEdit.Properties;
    public virtual object ResultValue { get; protected set; }

    public object OldEditValue { get; private set; }

    /// <summary>The popup's layout: its client area.</summary>
    public BaseStyleControlViewInfo ViewInfo { get { BaseStyleControlViewInfo vi = new BaseStyleControlViewInfo(this); vi.CalcViewInfo(null); return vi; } }

    public virtual void ShowPopupForm()
    {
      OldEditValue = OwnerEdit?.EditValue;
      if (OwnerEdit != null) Location = OwnerEdit.PointToScreen(new Point(0, OwnerEdit.Height));
      Show();
    }

    public virtual void HidePopupForm() => Hide();
    protected virtual Size CalcFormSizeCore() => Size;
    protected virtual void UpdateControlPositionsCore() { }
    protected virtual void ResetState() { }
  }

  /// <summary>Shows the edit's popup control with OK (when fShowOkButton) and Close buttons under it.</summary>
  public class PopupContainerForm : CustomBlobPopupForm
  {
    /// <summary>
    /// In this stub the form holds only the popup control and adds no close button or size grip,
    /// unlike DevExpress, whose popup container form shows these (see ShowPopupCloseButton).
    /// </summary>
    public PopupContainerForm(PopupContainerEdit ownerEdit) : base(ownerEdit)
    {
      if (PopupControl != null) { PopupControl.Dock = DockStyle.Fill; Controls.Add(PopupControl); PopupControl.BringToFront(); }
    }

    public new PopupContainerEdit OwnerEdit => (PopupContainerEdit)base.OwnerEdit;
    public PopupContainerControl PopupControl => OwnerEdit?.Properties.PopupControl;
  }

  /// <summary>A month calendar in the date popup.</summary>
  public class DateEditCalendar : MonthCalendar
  {
    public DateEditCalendar() { MaxSelectionCount = 1; }
    public DateTime DateTime { get => SelectionStart; set => SetDate(value < MinDate ? MinDate : value > MaxDate ? MaxDate : value); }

    /// <summary>Shows the editor's value (or the given one when the editor has none).</summary>
    public void ResetState(object editValue, object value) { if (editValue is DateTime d) DateTime = d; else if (value is DateTime v) DateTime = v; }
    public Size CalcBestSize() => PreferredSize;
  }

  public class PopupDateEditForm : PopupBaseForm
  {
    public PopupDateEditForm(DateEdit ownerEdit) : base(ownerEdit)
    {
      Calendar = new DateEditCalendar();
      Calendar.DateSelected += (s, e) => { ResultValue = Calendar.DateTime; OwnerEdit.ClosePopup(); };
      Controls.Add(Calendar);
      ClientSize = Calendar.PreferredSize;
    }

    public new DateEdit OwnerEdit => (DateEdit)base.OwnerEdit;
    protected DateEditCalendar Calendar { get; }

    public override void ShowPopupForm()
    {
      Calendar.ResetState(OwnerEdit.EditValue, DateTime.Today);
      ResultValue = OwnerEdit.EditValue;
      base.ShowPopupForm();
    }
  }

  /// <summary>The item list of an image combo box.</summary>
  public class PopupImageComboBoxEditListBoxForm : PopupBaseForm
  {
    private readonly ImageListBoxControl list = new ImageListBoxControl { Dock = DockStyle.Fill };

    public PopupImageComboBoxEditListBoxForm(ImageComboBoxEdit ownerEdit) : base(ownerEdit)
    {
      foreach (object item in ownerEdit.Properties.Items) list.Items.Add(item);
      list.Click += (s, e) => { ResultValue = (list.SelectedItem as ImageComboBoxItem)?.Value; OwnerEdit.ClosePopup(); };
      Controls.Add(list);
    }
  }
}

namespace DevExpress.XtraEditors.Mask
{
  public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

  public partial class MaskProperties
  {
    public bool ShowPlaceHolders { get; set; } = true;
    public string EditMask { get; set; } = string.Empty;
    public bool BeepOnError { get; set; }
    public MaskType MaskType { get; set; }
    public bool UseMaskAsDisplayFormat { get; set; }
    public CultureInfo Culture { get; set; }
  }
}

namespace DevExpress.XtraEditors.Filtering
{
  public partial class FilterColumn
  {
    public FilterColumn(string fieldName, string caption, Type columnType) { FieldName = fieldName; ColumnCaption = caption; ColumnType = columnType; }
    public string FieldName { get; }
    public string ColumnCaption { get; }
    public Type ColumnType { get; }
    public override string ToString() => ColumnCaption;
  }

  public class FilterColumnCollection : List<FilterColumn> { }

  /// <summary>A dialog listing the filterable columns; a field and a value make the filter.</summary>
  public class FilterBuilder : Form
  {
    /// <summary>
    /// In this stub the dialog is only a field list and an OK button. It builds no filter
    /// conditions and gives no criteria back, unlike DevExpress, whose filter builder edits a tree
    /// of conditions.
    /// </summary>
    public FilterBuilder(FilterColumnCollection columns, FilterColumn defaultColumn)
    {
      Columns = columns;
      ComboBox fields = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
      fields.Items.AddRange(columns.ToArray());
      fields.SelectedItem = defaultColumn;
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      Controls.AddRange(new Control[] { fields, ok });
      AcceptButton = ok;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Filter Editor";
    }

    public FilterColumnCollection Columns { get; }
  }
}

namespace DevExpress.XtraEditors.Drawing
{
  /// <summary>Draws a grid group row for the column's editor.</summary>
  public class EditorGroupRowArgs : StyleObjectInfoArgs
  {
    public EditorGroupRowArgs(object editValue, string displayText) { EditValue = editValue; DisplayText = displayText; }
    public object EditValue { get; }
    public string DisplayText { get; set; }
    public RepositoryItem Properties { get; set; }
    public Color ForeColor => Appearance.ForeColor.IsEmpty ? SystemColors.ControlText : Appearance.ForeColor;
  }

  public class BaseEditorGroupRowPainter : ObjectPainter
  {
    public override void DrawObject(ObjectInfoArgs e)
    {
      if (e is EditorGroupRowArgs args)
        args.Appearance.DrawString(args.Cache, args.DisplayText, args.Bounds, args.Cache.GetSolidBrush(args.ForeColor));
    }

    protected Size CalcTextSize(ObjectInfoArgs e, string text, int maxWidth) =>
      Size.Ceiling(e.Graphics.MeasureString(text ?? string.Empty, (e as StyleObjectInfoArgs)?.Appearance.Font ?? Control.DefaultFont, maxWidth > 0 ? maxWidth : int.MaxValue));
  }

  /// <summary>Draws a group row of an image combo column: the item's image beside its text.</summary>
  public class ImageComboBoxEditorGroupRowPainter : BaseEditorGroupRowPainter
  {
    protected ImageComboBoxItem GetItem(EditorGroupRowArgs e) => (e.Properties as RepositoryItemImageComboBox)?.Items.GetItem(e.EditValue);
    protected object GetImages(ObjectInfoArgs e) => ((e as EditorGroupRowArgs)?.Properties as RepositoryItemImageComboBox)?.SmallImages;

    protected Size GetImageSize(EditorGroupRowArgs e, ImageComboBoxItem item)
    {
      if (item == null || item.ImageIndex < 0) return Size.Empty;
      object images = GetImages(e);
      return images is ImageCollection ic ? ic.ImageSize : images is ImageList il ? il.ImageSize : Size.Empty;
    }

    /// <summary>Splits the row text into the item's text and what follows it (such as the row count).</summary>
    protected void ParseText(EditorGroupRowArgs e, out string displayText, out string otherText)
    {
      string text = e.DisplayText ?? string.Empty;
      string itemText = GetItem(e)?.Description ?? string.Empty;
      int index = itemText.Length > 0 ? text.IndexOf(itemText, StringComparison.Ordinal) : -1;
      if (index < 0) { displayText = text; otherText = string.Empty; return; }
      displayText = text.Substring(0, index + itemText.Length);
      otherText = text.Substring(index + itemText.Length).TrimStart();
    }
  }
}
