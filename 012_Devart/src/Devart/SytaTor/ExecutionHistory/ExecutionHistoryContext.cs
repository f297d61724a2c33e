/*
 * Declares through its attribute alone the ExecutionHistory shortcut context, with its display
 * name taken from ExecutionHistorySR; the class itself has no members.
 */
using Devart.Shell;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.ExecutionHistory
{
  [ShortcutContext(Id = "ExecutionHistory", Feature = "ExecutionHistory", Name = "ExecutionHistoryShortcutContext", Resource = typeof(ExecutionHistorySR))]
  internal class ExecutionHistoryContext : IShortcutContextComponent
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExecutionHistoryContext() { }
  }
}
