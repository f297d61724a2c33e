/*
 * Registers an empty shortcut context component with the id "ExecutionHistory", which matches the
 * module's ShortcutContext value.
 */
using Devart.Shell;
using Devart.SytaTor;

namespace ExecutionHistory
{
    [ShortcutContext(Id = "ExecutionHistory", Name = "ExecutionHistoryShortcutContext",
        Resource = typeof(ExecutionHistorySR), Feature = "ExecutionHistory")]
    internal class ExecutionHistoryShortcutContext : IShortcutContextComponent
    {

    }
}
