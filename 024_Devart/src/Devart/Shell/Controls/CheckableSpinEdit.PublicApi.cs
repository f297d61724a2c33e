/*
 * A composite editor that lays out a check box, an integer spin editor and a trailing label in one
 * row, and keeps both states in one CheckableSpinEditValue stored as its EditValue. Setting
 * EditValue pushes the value into the child controls through UpdateVisualState. Change events from
 * the children flow back through OnValueChanged, which builds a new value. The updateLockCount
 * counter keeps these two directions from feeding into each other. Mouse and key input that
 * reaches the outer editor is forwarded to the check box, and Escape in either child restores
 * OldEditValue.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// A class representing a user editor for check edit and spin edit.
  /// </summary>
  public class CheckableSpinEdit : BaseEdit
  {
    private FlowLayoutPanel flowLayoutPanel;
    private CheckEdit checkBox;
    private SpinEdit spinEdit;
    private LabelControl textLabel;
    /// <summary>
    /// Nonzero while the editor writes to its own children or EditValue; OnValueChanged and the
    /// radio-style cancel check ignore events raised during that time.
    /// </summary>
    private int updateLockCount;

    /// <summary>
    /// Constructs a new instance of the CheckableSpinEdit class.
    /// </summary>
    public CheckableSpinEdit() : base()
    {
      InitializeComponent();
    }

    /// <inheritdoc/>
    public override string Text
    {
      set { SetTextWithFormat(value); }
    }

    /// <inheritdoc/>
    public override object EditValue
    {
      get
      {
        return base.EditValue;
      }
      set
      {
        // A value that is not a CheckableSpinEditValue must be a boxed bool; it becomes the check
        // state and keeps the spin editor's current number, and any other type makes the cast
        // throw.
        if (value is CheckableSpinEditValue)
          base.EditValue = value;
        else
          base.EditValue = new CheckableSpinEditValue((bool)value, (int)spinEdit.Value);
        // Runs after the store, so the children read the new value back from EditValue.
        UpdateVisualState();
      }
    }

    /// <inheritdoc/>
    protected override EditorClassInfo EditorClassInfo
    {
      get { return CustomEditInfo.CheckableSpinEditInfo; }
    }

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      if (disposing)
      {
        spinEdit.ValueChanged -= OnValueChanged;
        spinEdit.KeyDown -= spinEdit_KeyDown;
        checkBox.CheckedChanged -= OnValueChanged;
        checkBox.EditValueChanging -= checkBox_EditValueChanging;
        spinEdit.KeyDown -= spinEdit_KeyDown;

        spinEdit.Dispose();
        checkBox.Dispose();
        textLabel.Dispose();
        flowLayoutPanel.Dispose();
      }
    }

    /// <inheritdoc/>
    protected override void OnPropertiesChanged()
    {
      base.OnPropertiesChanged();
      // The result is used without a null check, so Properties must be a
      // RepositoryItemCheckableSpinEdit.
      RepositoryItemCheckableSpinEdit p = Properties as RepositoryItemCheckableSpinEdit;
      checkBox.Properties.CheckStyle = p.CheckStyle;
      spinEdit.Properties.Increment = p.Increment;
      spinEdit.Properties.MaxValue = p.MaxValue;
      spinEdit.Properties.MinValue = p.MinValue;
    }

    /// <inheritdoc/>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Mouse presses on the outer editor are replayed on the check box.
      checkBox.SendMouse(e);
    }

    /// <inheritdoc/>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      checkBox.SendMouseUp(e.Location, e.Button);
    }

    /// <inheritdoc/>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      checkBox.SendKey(e);
      checkBox.Focus();
    }

    /// <inheritdoc/>
    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);
      // F2 moves focus into the spin editor instead of being passed to the check box.
      if (e.KeyCode == Keys.F2)
      {
        spinEdit.Select();
        return;
      }

      checkBox.SendKeyUp(e);
    }

    private void InitializeComponent()
    {
      this.flowLayoutPanel = new FlowLayoutPanel();
      this.checkBox = new CheckEdit();
      this.spinEdit = new SpinEdit();
      this.textLabel = new LabelControl();
      this.flowLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // flowLayoutPanel
      // 
      this.flowLayoutPanel.AutoSize = true;
      this.flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
      this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
      this.flowLayoutPanel.WrapContents = false;
      this.flowLayoutPanel.Controls.Add(this.checkBox);
      this.flowLayoutPanel.Controls.Add(this.spinEdit);
      this.flowLayoutPanel.Controls.Add(this.textLabel);
      this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel.Padding = new System.Windows.Forms.Padding(0);
      this.flowLayoutPanel.Name = "flowLayoutPanel";
      this.flowLayoutPanel.Size = new System.Drawing.Size(273, 16);
      this.flowLayoutPanel.MinimumSize = new System.Drawing.Size(273, 16);
      this.flowLayoutPanel.TabIndex = 0;
      // 
      // checkBox
      // 
      this.checkBox.Name = "checkBox";
      this.checkBox.Location = new System.Drawing.Point(0, 0);
      this.checkBox.Properties.AutoWidth = true;
      this.checkBox.Properties.AutoHeight = false;
      this.checkBox.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
      this.checkBox.Size = new System.Drawing.Size(50, 16);
      this.checkBox.Margin = new System.Windows.Forms.Padding(0);
      this.checkBox.TabIndex = 0;
      this.checkBox.Dock = System.Windows.Forms.DockStyle.Top;
      this.checkBox.InplaceType = InplaceType.Grid;
      this.checkBox.CheckedChanged += new EventHandler(OnValueChanged);
      this.checkBox.EditValueChanging += new ChangingEventHandler(checkBox_EditValueChanging);
      this.checkBox.KeyDown += new KeyEventHandler(checkBox_KeyDown);
      // 
      // spinEdit
      // 
      this.spinEdit.Location = new System.Drawing.Point(100, 0);
      this.spinEdit.Properties.AutoHeight = true;
      this.spinEdit.Name = "spinEdit";
      this.spinEdit.Size = new System.Drawing.Size(50, 16);
      this.spinEdit.MaximumSize = new System.Drawing.Size(50, 16);
      this.spinEdit.TabIndex = 1;
      this.spinEdit.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
      this.spinEdit.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
      this.spinEdit.Margin = new System.Windows.Forms.Padding(0);
      this.spinEdit.InplaceType = InplaceType.Grid;
      this.spinEdit.EnterMoveNextControl = true;
      this.spinEdit.Properties.IsFloatValue = false;
      this.spinEdit.ValueChanged += new EventHandler(OnValueChanged);
      this.spinEdit.KeyDown += new KeyEventHandler(spinEdit_KeyDown);
      // 
      // textLabel
      // 
      this.textLabel.Name = "textLabel";
      this.textLabel.TabIndex = 2;
      this.textLabel.Margin = new System.Windows.Forms.Padding(0);
      this.textLabel.AllowHtmlString = true;
      this.textLabel.MinimumSize = new System.Drawing.Size(15, 15);
      this.textLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
      // 
      // CheckableSpinEdit
      // 
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Padding = new System.Windows.Forms.Padding(0);
      this.AutoSize = true;
      this.Controls.Add(this.flowLayoutPanel);
      this.Size = new System.Drawing.Size(273, 18);
      this.flowLayoutPanel.ResumeLayout(false);
      this.flowLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private void SetTextWithFormat(string text)
    {
      if (!String.IsNullOrEmpty(text))
      {
        // With "Limit to {0} rows" the check box caption becomes "Limit to " and the label "
        // rows". Text with no placeholder sets only the caption, text with two or more
        // placeholders leaves the label unchanged, and null or empty text changes nothing.
        string[] parts = text.Split(new string[] { "{0}" }, StringSplitOptions.None);
        checkBox.Text = parts[0];
        if (parts.Length == 2)
          textLabel.Text = parts[1];
      }
    }

    private void UpdateVisualState()
    {
      // The counter is raised before Checked and Value are set, so the change events they fire
      // return early in OnValueChanged instead of rebuilding EditValue.
      updateLockCount++;
      try
      {
        CheckableSpinEditValue value = (CheckableSpinEditValue)EditValue;
        checkBox.Checked = value.CheckState;
        spinEdit.Value = value.EditValue;
      }
      finally
      {
        updateLockCount--;
      }
    }

    private void checkBox_EditValueChanging(object sender, ChangingEventArgs e)
    {
      // In radio style the user cannot clear a checked box, because that change is cancelled;
      // updates made by the editor itself are exempt.
      if (updateLockCount == 0 && checkBox.Properties.CheckStyle == CheckStyles.Radio && (bool)e.OldValue)
        e.Cancel = true;
    }

    private void checkBox_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        RestoreOldValue();
        ProcessDialogKey(Keys.Tab);
      }

      if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
      {
        // Arrow keys close the active in-place editor of a CustomTreeList parent and then resend
        // the key through this editor.
        CustomTreeList treeList = Parent as CustomTreeList;
        if (treeList != null && treeList.ActiveEditor != null)
        {
          treeList.CloseEditor();
          SendKey(e);
        }
      }

      if (e.KeyCode == Keys.F2)
        spinEdit.Select();
    }

    private void spinEdit_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
        RestoreOldValue();
    }

    private void RestoreOldValue()
    {
      try
      {
        updateLockCount++;
        CheckableSpinEditValue oldValue = (CheckableSpinEditValue)OldEditValue;
        // Writing base.EditValue skips the override, so the children are not refreshed here. The
        // restored value is flagged as changed and IsModified is set, so the restore counts as an
        // edit.
        base.EditValue = new CheckableSpinEditValue(oldValue.CheckState, oldValue.EditValue, true);
        IsModified = true;
        ProcessDialogKey(Keys.Tab);
      }
      finally
      {
        updateLockCount--;
      }
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
      if (updateLockCount > 0)
        return;

      CheckableSpinEditValue value = (CheckableSpinEditValue)EditValue;
      // If EditValue holds (false, 5) and the user spins to 6, the numbers differ, so the check
      // box is checked and EditValue becomes (true, 6, true). Toggling only the check box gives
      // (new state, 5, false).
      if (value.CheckState != checkBox.Checked || value.EditValue != (int)spinEdit.Value)
      {
        bool valueChanged = false;
        if (value.EditValue != (int)spinEdit.Value)
          valueChanged = checkBox.Checked = true;
        base.EditValue = new CheckableSpinEditValue(checkBox.Checked, (int)spinEdit.Value, valueChanged);
        IsModified = true;
      }
    }
  }

  /// <summary>
  /// Represents a structure that contains the checkbox and spinedit state.
  /// </summary>
  public struct CheckableSpinEditValue : IConvertible
  {
    private bool checkState;
    private int editValue;
    /// <summary>
    /// Set to true by OnValueChanged when the number changed and by RestoreOldValue; the
    /// constructor defaults it to false.
    /// </summary>
    private bool valueChanged;

    /// <summary>
    /// Constructs a new instance of the CheckableSpinEditValue structure with specified settings.
    /// </summary>
    public CheckableSpinEditValue(bool checkState, int editValue, bool valueChanged = false)
    {
      CheckState = checkState;
      EditValue = editValue;
      ValueChanged = valueChanged;
    }

    /// <summary>
    /// Gets or sets the value stored in the CheckableSpinEdit editor.
    /// </summary>
    public bool CheckState
    {
      get { return checkState; }
      set { checkState = value; }
    }

    /// <summary>
    /// Gets or sets the int value stored in the CheckableSpinEdit editor.
    /// </summary>
    public int EditValue
    {
      get { return editValue; }
      set { editValue = value; }
    }

    /// <summary>
    /// Gets or sets the state of the CheckableSpinEdit editor.
    /// </summary>
    public bool ValueChanged
    {
      get { return valueChanged; }
      set { valueChanged = value; }
    }

    /// <inheritdoc/>
    public TypeCode GetTypeCode()
    {
      return TypeCode.Object;
    }

    /// <inheritdoc/>
    public bool ToBoolean(IFormatProvider provider)
    {
      // Uses the explicit operator below, so the result is CheckState; ToInt32 likewise returns
      // EditValue.
      return (bool)this;
    }

    /// <inheritdoc/>
    public byte ToByte(IFormatProvider provider)
    {
      // In an unchecked context the narrowing casts wrap around, so an EditValue of 300 gives 44
      // as a byte.
      return (byte)EditValue;
    }

    /// <inheritdoc/>
    public char ToChar(IFormatProvider provider)
    {
      // Char, DateTime, String and arbitrary-type conversions are unsupported and always throw.
      throw new InvalidCastException();
    }

    /// <inheritdoc/>
    public DateTime ToDateTime(IFormatProvider provider)
    {
      throw new InvalidCastException();
    }

    /// <inheritdoc/>
    public decimal ToDecimal(IFormatProvider provider)
    {
      return EditValue;
    }

    /// <inheritdoc/>
    public double ToDouble(IFormatProvider provider)
    {
      return EditValue;
    }

    /// <inheritdoc/>
    public short ToInt16(IFormatProvider provider)
    {
      return (short)EditValue;
    }

    /// <inheritdoc/>
    public int ToInt32(IFormatProvider provider)
    {
      return (int)this;
    }

    /// <inheritdoc/>
    public long ToInt64(IFormatProvider provider)
    {
      return EditValue;
    }

    /// <inheritdoc/>
    public sbyte ToSByte(IFormatProvider provider)
    {
      return (sbyte)EditValue;
    }

    /// <inheritdoc/>
    public float ToSingle(IFormatProvider provider)
    {
      return EditValue;
    }

    /// <inheritdoc/>
    public string ToString(IFormatProvider provider)
    {
      throw new InvalidCastException();
    }

    /// <inheritdoc/>
    public object ToType(Type conversionType, IFormatProvider provider)
    {
      throw new InvalidCastException();
    }

    /// <inheritdoc/>
    public ushort ToUInt16(IFormatProvider provider)
    {
      return (ushort)EditValue;
    }

    /// <inheritdoc/>
    public uint ToUInt32(IFormatProvider provider)
    {
      return (uint)EditValue;
    }

    /// <inheritdoc/>
    public ulong ToUInt64(IFormatProvider provider)
    {
      return (ulong)EditValue;
    }

    /// <inheritdoc/>
    public static explicit operator bool(CheckableSpinEditValue value)
    {
      return value.CheckState;
    }

    /// <inheritdoc/>
    public static explicit operator int(CheckableSpinEditValue value)
    {
      return value.EditValue;
    }
  }
}
