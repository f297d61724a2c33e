using System;
using Devart.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.SytaTor.Integration
{
  /// <summary>A window of the host (its window frame), as the add-in's shell sees it.</summary>
  public class VsToolWindow : IWindow
  {
    protected readonly IVsWindowFrame frame;

    public VsToolWindow(IVsWindowFrame frame)
    {
      this.frame = frame;
    }

    public string Caption
    {
      get
      {
        ErrorHandler.ThrowOnFailure(frame.GetProperty((int)__VSFPROPID.VSFPROPID_Caption, out object caption));
        return caption as string;
      }
      set => ErrorHandler.ThrowOnFailure(frame.SetProperty((int)__VSFPROPID.VSFPROPID_Caption, value));
    }

    public bool Visible
    {
      get => frame.IsVisible() == VSConstants.S_OK;
      set => ErrorHandler.ThrowOnFailure(value ? frame.Show() : frame.Hide());
    }

    public IHelpContext HelpContext { get; set; }

    public void Activate() => ErrorHandler.ThrowOnFailure(frame.Show());

    public bool Close() => frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_PromptSave) == VSConstants.S_OK;

    public void ShowNoActivate() => ErrorHandler.ThrowOnFailure(frame.ShowNoActivate());

    public void Dispose() => frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);
  }
}
