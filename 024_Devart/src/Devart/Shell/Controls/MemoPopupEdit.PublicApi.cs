using System;
using System.Drawing;
using System.Reflection.Emit;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// A class that represents a repository item for a memo popup edit.
  /// </summary>
  public class RepositoryItemMemoPopupEdit : RepositoryItemPopupContainerEdit
  {
    /// <summary>
    /// Initializes a new instance of the RepositoryItemMemoPopupEdit class.
    /// </summary>
    public RepositoryItemMemoPopupEdit()
      : base()
    {
      TextEditStyle = TextEditStyles.Standard;
    }

    /// <summary>
    /// Gets a value indicating the container editor control which is displayed in the popup window once the drop-down editor has been opened.
    /// </summary>
    /// <returns>The container editor control which is displayed in the popup window once the drop-down editor has been opened.</returns>
    public override PopupContainerControl PopupControl
    {
      get
      {
        if (OwnerEdit != null)
          return ((MemoPopupEdit)OwnerEdit).PopupControl;
        return base.PopupControl;
      }
      set
      {
        base.PopupControl = value;
      }
    }

    internal static readonly EditorClassInfo MemoPopupEditInfo = new EditorClassInfo("MemoPopupEdit", typeof(MemoPopupEdit), typeof(RepositoryItemMemoPopupEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), false);

    /// <inheritdoc/>
    protected override EditorClassInfo EditorClassInfo
    {
      get { return MemoPopupEditInfo; }
    }

    /// <inheritdoc/>
    public override string GetDisplayText(FormatInfo format, object editValue)
    {
      string result = editValue as string;
      if (String.IsNullOrEmpty(result))
        return string.Empty;
      // Only the first line is displayed, with "..." marking hidden text; for example "abc\r\ndef"
      // shows "abc..." and "\ndef" shows only "...".
      int index = result.IndexOfAny(new char[] { '\r', '\n' });
      if (index == -1)
        return result;
      else if (index == 0)
        return "...";
      else
        return result.Substring(0, index) + "...";
    }
  }

  /// <summary>
  /// A class that represents a drop-down memo field.
  /// </summary>
  public class MemoPopupEdit : PopupContainerEdit
  {
    private MemoPopupEditPopupContainer m_PopupControl;
    
    /// <summary>
    /// Initializes a new instance of the MemoPopupEdit class.
    /// </summary>
    public MemoPopupEdit()
      : base()
    {
      InitializeComponent();
      Properties.PopupFormSize = new Size(300, 200);
    }

    /// <inheritdoc/>
    protected override EditorClassInfo EditorClassInfo
    {
      get { return RepositoryItemMemoPopupEdit.MemoPopupEditInfo; }
    }

    internal MemoPopupEditPopupContainer PopupControl
    {
      get { return m_PopupControl; }
    }

    /// <summary>
    /// Sets a value indicating whether editor is enabled or not.
    /// </summary>
    /// <param name="enabled">A value indicating whether editor is enabled or not. </param>
    public void SetEditorEnabled(bool enabled)
    {
      if (enabled == true)
      {
        m_PopupControl.Enabled = true;
        Properties.TextEditStyle = TextEditStyles.Standard;
      }
      else
      {
        m_PopupControl.Enabled = false;
        // With editing turned off, the text box is hidden as well as the popup content being
        // disabled.
        Properties.TextEditStyle = TextEditStyles.HideTextEditor;
      }
    }

    /// <inheritdoc/>
    protected override PopupBaseForm CreatePopupForm()
    {
      // Without a popup control no popup form is made, so the drop-down does not open.
      if (Properties.PopupControl == null)
        return null;
      return new MemoPopupEditPopupContainerForm(this);
    }

    internal MemoEdit MemoEdit
    {
      get { return m_PopupControl.MemoEdit; }
    }

    /// <inheritdoc/>
    protected override void OnPopupShown()
    {
      // The memo is reloaded from EditValue every time it opens, so text left over from a
      // cancelled edit is dropped; a non-string value clears it.
      MemoEdit.Text = EditValue as string;
      base.OnPopupShown();
    }

    /// <inheritdoc/>
    protected override Size CalcPopupFormSize()
    {
      Size calcPopupFormSize = base.CalcPopupFormSize();
      // The popup is at least as wide as the editor; the form's 200-pixel minimum applies when the
      // editor is narrower.
      return new Size((Width > PopupForm.MinimumSize.Width) ? Width : PopupForm.MinimumSize.Width, calcPopupFormSize.Height);
    }


    #region InitializeComponent()
    private void InitializeComponent()
    {
      this.m_PopupControl = new MemoPopupEditPopupContainer();

      this.m_PopupControl.SuspendLayout();

      this.SuspendLayout();
      // 
      // MemoPopupEdit
      // 
      this.Properties.ShowPopupCloseButton = false;
      this.Properties.PopupControl = this.m_PopupControl;
      this.Name = "MemoPopupEdit";

      this.m_PopupControl.ResumeLayout(false);

      this.ResumeLayout(false);
    }
    #endregion
  }
}
