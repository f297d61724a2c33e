using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Devart.Shell.Controls
{
  internal class MemoPopupEditPopupContainer : PopupContainerControl
  {
    /// <summary>
    /// Fills the popup container and holds the text being edited.
    /// </summary>
    private MemoEdit m_MemoEdit; // MemoEdit that is displayed in the popup window

    /// <summary>
    /// Initializes a new instance of the MemoPopupEditPopupContainer class.
    /// </summary>
    public MemoPopupEditPopupContainer() : base()
    {
      InitializeComponent();
    }

    public MemoEdit MemoEdit
    {
      get { return m_MemoEdit; }
    }

    private void InitializeComponent()
    {
      m_MemoEdit = new MemoEdit();

      this.m_MemoEdit.SuspendLayout();

      this.SuspendLayout();
      // 
      // memoEdit
      // 
      this.m_MemoEdit.Dock = System.Windows.Forms.DockStyle.Fill;

      // 
      // MemoEditPopupContainer
      // 
      this.Name = "MemoEditPopupContainer";
      this.Controls.Add(m_MemoEdit);
      this.Size = new System.Drawing.Size(300, 200);

      this.m_MemoEdit.ResumeLayout(false);

      this.ResumeLayout(false);
    }
  }
}
