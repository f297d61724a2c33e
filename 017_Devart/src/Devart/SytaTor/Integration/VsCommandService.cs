using System;
using Devart.Shell;
using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// The add-in's command service: the shell's, which the host's tool window panes also hand the host's command status
  /// queries and commands of the control they host (IVsCommandService). A command of the host is the shell's command of
  /// the same group and name, as the host's command table names it ("Query.Execute").
  /// </summary>
  internal sealed class VsCommandService : CommandService, IVsCommandService
  {
    private readonly DTE2 dte;

    public VsCommandService(DTE2 dte)
    {
      this.dte = dte;
    }

    internal static ICommand FindCommand(DTE2 dte, Guid group, uint id)
    {
      if (dte == null)
        return null;
      string name;
      try
      {
        name = dte.Commands.Item(group.ToString("B"), (int)id).Name;
      }
      catch (ArgumentException)
      {
        return null;
      }
      int dot = name?.LastIndexOf('.') ?? -1;
      return dot < 0 ? null : ServiceManager.Commands.FindCommand(name.Substring(dot + 1), name.Substring(0, dot));
    }

    public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText, ICommandTarget target)
    {
      int result = (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
      for (int i = 0; i < cCmds; i++)
      {
        ICommand command = FindCommand(dte, pguidCmdGroup, prgCmds[i].cmdID);
        if (command == null || UpdateCommand(command, null, new[] { target }) == CommandStatus.UnknownGroup)
          continue;
        OLECMDF status = OLECMDF.OLECMDF_SUPPORTED;
        if (command.Enabled)
          status |= OLECMDF.OLECMDF_ENABLED;
        if (!command.Visible)
          status |= OLECMDF.OLECMDF_INVISIBLE;
        if (command.Checked)
          status |= OLECMDF.OLECMDF_LATCHED;
        prgCmds[i].cmdf = (uint)status;
        result = 0;
      }
      return result;
    }

    public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut, ICommandTarget target)
    {
      ICommand command = FindCommand(dte, pguidCmdGroup, nCmdID);
      if (command == null || InvokeCommand(command, null, new[] { target }) != CommandStatus.Handled)
        return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
      return 0;
    }
  }
}
