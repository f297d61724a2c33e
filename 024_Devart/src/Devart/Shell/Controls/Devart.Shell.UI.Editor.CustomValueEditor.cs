/*
 * Modal dialog that edits a single integer or string value. The constructor shows and enables the
 * combo box for an Int32 or the text box for a String; the OK handler then checks which editor is
 * enabled to decide how to build Result. Integer input is parsed with the current culture and must
 * lie between 1 (or 0 when AllowZeroValue is set) and MaxValue. Otherwise a MessageException is
 * thrown and DialogResult is not set. SetEditorItems, SetEditorMask, SetCurrentItem and
 * UsePasswordChar shape the editors before the dialog is shown.
 */
namespace Devart.Shell.Controls
{
  using System;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Windows.Forms;
  using XTE = DevExpress.XtraEditors;
  using XEC = DevExpress.XtraEditors.Controls;
  using XEM = DevExpress.XtraEditors.Mask;
  using Devart.Shell.Common;

  public class CustomValueEditor : SizeableDialog
  {
    private XTE.SimpleButton m_cancelButton;
    private XTE.SimpleButton m_okButton;
    private XTE.LabelControl m_captionLabel;
    private XTE.ComboBoxEdit m_intEditor;
    private XTE.TextEdit m_stringEditor;
    private bool m_allowZeroValues = false;
    private int m_maxValue = Int32.MaxValue;
    private object m_result = null;
    private TableLayoutPanel m_layout;  // Required designer variable.
    private Container m_components = null;  // Required designer variable.

    /// <summary>
    /// Runs the two-argument constructor first, so these captions override the resource texts set
    /// in InitializeInterface.
    /// </summary>
    public CustomValueEditor(object data, string paramCaption, string formCaption,
      string okButtonCaption)
      : this(data, paramCaption)
    {
      this.Text = formCaption;
      m_okButton.Text = okButtonCaption;
    }

    /// <summary>
    /// Any data other than an Int32 or a String throws ArgumentException.
    /// </summary>
    public CustomValueEditor(object data, string paramCaption)
      : this()
    {
      m_captionLabel.Text = paramCaption;
      if (data is Int32)
      {
        m_intEditor.Text = data.ToString();
        m_intEditor.Visible = true;
        m_intEditor.Enabled = true;
        this.ActiveControl = m_intEditor;
      }
      else if (data is String)
      {
        m_stringEditor.Text = data.ToString();
        m_stringEditor.Visible = true;
        m_stringEditor.Enabled = true;
        this.ActiveControl = m_stringEditor;
      }
      else
      {
        throw new ArgumentException("Unsupported type of parameter", "data");
      }

      // Widens the form so the caption fits with equal margins on both sides; a caption 400 wide
      // at left 2 needs 404.
      int leftMargin = m_captionLabel.Left;
      int captionWidth = m_captionLabel.Width + (2 * leftMargin);
      if (captionWidth > this.Width)
      {
        this.Width = captionWidth;
      }
    }

    /// <summary>
    /// Runs the designer setup, then the resource texts, then the help keyword; both editors stay
    /// hidden and disabled until a public constructor picks one.
    /// </summary>
    protected CustomValueEditor()
      : base()
    {
      this.InitializeComponent();
      this.InitializeInterface();
      this.HelpKeyword = CommonHelpKeywords.OptionValueEditor;
    }

    protected override void Dispose(bool disposing)
    {
      if ((disposing) && (m_components != null))
      {
        m_components.Dispose();
      }

      base.Dispose(disposing);
    }

    public bool AllowZeroValue
    {
      get { return m_allowZeroValues; }
      set { m_allowZeroValues = value; }
    }

    public int MaxValue
    {
      get { return m_maxValue; }
      set { m_maxValue = value; }
    }

    /// <summary>
    /// Null until OK succeeds; after that it holds a string or a boxed int.
    /// </summary>
    public object Result
    {
      get { return m_result; }
    }

    /// <summary>
    /// Valid only in string mode; otherwise both accessors throw InvalidOperationException. Turning
    /// the password char on caps input at 20 characters, and turning it off sets MaxLength back to
    /// 0.
    /// </summary>
    public bool UsePasswordChar
    {
      get
      {
        if (m_stringEditor.Enabled)
        {
          return m_stringEditor.Properties.UseSystemPasswordChar;
        }
        else
        {
          throw new InvalidOperationException();
        }
      }

      set
      {
        if (m_stringEditor.Enabled)
        {
          m_stringEditor.Properties.UseSystemPasswordChar = value;
          m_stringEditor.Properties.MaxLength =
            (m_stringEditor.Properties.UseSystemPasswordChar) ? 20 : 0;
        }
        else
        {
          throw new InvalidOperationException();
        }
      }
    }

    public new string HelpKeyword
    {
      get { return base.HelpKeyword; }
      set { base.HelpKeyword = value; }
    }

    /// <summary>
    /// Replaces the combo's items; a null array leaves the current list (by default 10, 100, 1000,
    /// 10000) as it is.
    /// </summary>
    public void SetEditorItems(string[] items)
    {
      if (items == null)
      {
        return;
      }

      m_intEditor.Properties.Items.Clear();
      m_intEditor.Properties.Items.AddRange(items);
    }

    /// <summary>
    /// The same mask goes to both editors, whichever one is shown.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062", Justification = "Must be unhandled.")]
    public void SetEditorMask(string mask, XEM.MaskType maskType)
    {
      m_intEditor.Properties.Mask.EditMask = mask;
      m_intEditor.Properties.Mask.MaskType = maskType;
      m_stringEditor.Properties.Mask.EditMask = mask;
      m_stringEditor.Properties.Mask.MaskType = maskType;
    }

    /// <summary>
    /// Null or empty input leaves the combo selection unchanged.
    /// </summary>
    public void SetCurrentItem(string item)
    {
      if (String.IsNullOrEmpty(item))
      {
        return;
      }

      m_intEditor.SelectedItem = item;
    }

    /// <summary>
    /// Both editors start disabled and hidden; a public constructor enables one of them, and
    /// OnOkButtonClick relies on that to tell the modes apart.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502",
      Justification = "Code is clear and simple.")]
    private void InitializeComponent()
    {
      this.m_captionLabel = new XTE.LabelControl();
      this.m_intEditor = new XTE.ComboBoxEdit();
      this.m_stringEditor = new XTE.TextEdit();
      this.m_okButton = new XTE.SimpleButton();
      this.m_cancelButton = new XTE.SimpleButton();
      this.m_layout = new System.Windows.Forms.TableLayoutPanel();
      ((ISupportInitialize)this.m_intEditor).BeginInit();
      ((ISupportInitialize)this.m_intEditor.Properties).BeginInit();
      ((ISupportInitialize)this.m_stringEditor).BeginInit();
      ((ISupportInitialize)this.m_stringEditor.Properties).BeginInit();
      this.m_layout.SuspendLayout();
      this.SuspendLayout();
      //
      // lbCaption
      //
      this.m_captionLabel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right);
      this.m_captionLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
      m_layout.SetColumnSpan(this.m_captionLabel, 3);
      this.m_captionLabel.Location = new System.Drawing.Point(2, 0);
      this.m_captionLabel.Margin = new System.Windows.Forms.Padding(2, 0, 0, 8);
      this.m_captionLabel.Name = "lbCaption";
      this.m_captionLabel.Size = new System.Drawing.Size(320, 0);
      this.m_captionLabel.TabIndex = 0;
      //
      // cbIntValue
      //
      this.m_intEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Left |
                  System.Windows.Forms.AnchorStyles.Right));
      m_layout.SetColumnSpan(this.m_intEditor, 3);
      this.m_intEditor.Enabled = false;
      this.m_intEditor.Location = new System.Drawing.Point(0, 28);
      this.m_intEditor.Margin = new System.Windows.Forms.Padding(0);
      this.m_intEditor.Name = "cbIntValue";
      this.m_intEditor.Properties.Items.AddRange(new object[] {
            "10",
            "100",
            "1000",
            "10000"});
      this.m_intEditor.Size = new System.Drawing.Size(322, 20);
      this.m_intEditor.TabIndex = 1;
      this.m_intEditor.Visible = false;
      //
      // edStringValue
      //
      this.m_stringEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Left |
                  System.Windows.Forms.AnchorStyles.Right));
      m_layout.SetColumnSpan(this.m_stringEditor, 3);
      this.m_stringEditor.Enabled = false;
      this.m_stringEditor.Location = new System.Drawing.Point(0, 8);
      this.m_stringEditor.Margin = new System.Windows.Forms.Padding(0);
      this.m_stringEditor.Name = "edStringValue";
      this.m_stringEditor.Size = new System.Drawing.Size(322, 20);
      this.m_stringEditor.TabIndex = 1;
      this.m_stringEditor.Visible = false;
      //
      // btOk
      //
      this.m_okButton.Location = new System.Drawing.Point(160, 56);
      this.m_okButton.Margin = new System.Windows.Forms.Padding(0, 8, 8, 0);
      this.m_okButton.Name = "btOk";
      this.m_okButton.Size = new System.Drawing.Size(79, 25);
      this.m_okButton.TabIndex = 2;
      this.m_okButton.Text = "OK";
      this.m_okButton.Click += new System.EventHandler(this.OnOkButtonClick);
      //
      // btCancel
      //
      this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelButton.Location = new System.Drawing.Point(247, 56);
      this.m_cancelButton.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
      this.m_cancelButton.Name = "btCancel";
      this.m_cancelButton.Size = new System.Drawing.Size(75, 25);
      this.m_cancelButton.TabIndex = 3;
      this.m_cancelButton.Text = "Cancel";
      //
      // tlpLayout
      //
      this.m_layout.AutoSize = true;
      this.m_layout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.m_layout.ColumnCount = 3;
      this.m_layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.m_layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.m_layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.m_layout.Controls.Add(this.m_cancelButton, 2, 3);
      this.m_layout.Controls.Add(this.m_captionLabel, 0, 0);
      this.m_layout.Controls.Add(this.m_stringEditor, 0, 1);
      this.m_layout.Controls.Add(this.m_intEditor, 0, 2);
      this.m_layout.Controls.Add(this.m_okButton, 1, 3);
      this.m_layout.Location = new System.Drawing.Point(8, 8);
      this.m_layout.Margin = new System.Windows.Forms.Padding(8);
      this.m_layout.Name = "tlpLayout";
      this.m_layout.RowCount = 4;
      this.m_layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.m_layout.Size = new System.Drawing.Size(322, 81);
      this.m_layout.TabIndex = 1;
      //
      // CustomValueEditor
      //
      this.AcceptButton = this.m_okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.CancelButton = this.m_cancelButton;
      this.ClientSize = new System.Drawing.Size(340, 98);
      this.Controls.Add(this.m_layout);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "CustomValueEditor";
      this.Text = "Edit Value";
      ((ISupportInitialize)this.m_intEditor.Properties).EndInit();
      ((ISupportInitialize)this.m_intEditor).EndInit();
      ((ISupportInitialize)this.m_stringEditor.Properties).EndInit();
      ((ISupportInitialize)this.m_stringEditor).EndInit();
      this.m_layout.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Replaces the designer captions with resource strings.
    /// </summary>
    private void InitializeInterface()
    {
      this.m_cancelButton.Text =
        Devart.Shell.Controls.ControlsRes.CustomValueEditor_btCancel_Text;
      this.m_okButton.Text = ControlsRes.CustomValueEditor_btOk_Text;
      this.Text = ControlsRes.CustomValueEditor_this_Text;
    }

    /// <summary>
    /// In string mode the result is the text as typed. In integer mode with AllowZeroValue false,
    /// the text "0" fails the range check because 0 &lt; 1. That throw, like a parse failure on
    /// "abc", lands in the catch, which refocuses the combo and throws a wrapping MessageException.
    /// </summary>
    private void OnOkButtonClick(object sender, EventArgs e)
    {
      if (m_stringEditor.Enabled)
      {
        m_result = m_stringEditor.Text;
        this.DialogResult = DialogResult.OK;
      }
      else
      {
        int minValue = (m_allowZeroValues) ? 0 : 1;
        try
        {
          int intValue = Convert.ToInt32(m_intEditor.Text, CultureInfo.CurrentCulture);
          if ((intValue < minValue) || (intValue > m_maxValue))
          {
            throw new MessageException(ErrorsRes.InvalidValue);
          }
          m_result = intValue;
          this.DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
          m_intEditor.Focus();
          throw new MessageException(ErrorsRes.InvalidValue, ex);
        }
      }
    }
  }
}
