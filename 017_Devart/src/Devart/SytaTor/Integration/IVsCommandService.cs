using System;
using Devart.Shell;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// The shell's command service as the host's command target: a tool window pane hands the host's command status
  /// queries and commands to the control it hosts through it.
  /// </summary>
  public interface IVsCommandService
  {
    int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText, ICommandTarget target);

    int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut, ICommandTarget target);
  }
}
