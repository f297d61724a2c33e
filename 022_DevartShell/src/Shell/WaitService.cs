using System;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// The wait cursor while work runs (Start and Stop nest), and a small window with a caption and description.
  /// </summary>
  public sealed class WaitService : IWaitService
  {
    private int depth;
    private Form waitForm;

    public Cursor DefaultWaitCursor => Cursors.WaitCursor;

    public void Start()
    {
      if (depth++ == 0)
        Cursor.Current = DefaultWaitCursor;
    }

    public void Stop()
    {
      if (depth > 0 && --depth == 0)
        Cursor.Current = Cursors.Default;
    }

    public void ShowWaitForm(string caption) => ShowWaitForm(caption, string.Empty);

    public void ShowWaitForm(string caption, string description) => ShowWaitForm(new WaitFormInfo { Caption = caption, Description = description });

    public void ShowWaitForm(WaitFormInfo waitFormInfo)
    {
      HideWaitForm();
      waitForm = new Form
      {
        Text = waitFormInfo.Caption, FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, ShowInTaskbar = false,
        StartPosition = FormStartPosition.CenterScreen, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, UseWaitCursor = true
      };
      waitForm.Controls.Add(new Label { Text = waitFormInfo.Description, AutoSize = true, Padding = new Padding(20) });
      IWin32Window owner = ServiceManager.MainWindow;
      if (owner.Handle == IntPtr.Zero)
        waitForm.Show();
      else
        waitForm.Show(owner);
      waitForm.Update();
    }

    public void HideWaitForm()
    {
      waitForm?.Dispose();
      waitForm = null;
    }

    public void Load()
    {
    }

    public void Unload() => HideWaitForm();
  }
}
