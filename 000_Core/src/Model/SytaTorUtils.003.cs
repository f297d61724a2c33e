using System.Windows.Forms;
using Devart.Shell;
using DevExpress.XtraBars;

namespace Devart.SytaTor
{
  public static partial class SytaTorUtils
  {
    /// <summary>
    /// The text of the command's shortcut in the shortcut context of the active scheme (as a tool bar shows it);
    /// null when the context has none.
    /// </summary>
    public static string GetShortcut(string contextName, ICommand command)
    {
      IShortcutManager shortcutManager = ServiceManager.TryGetService<IShortcutManager>();
      IShortcutTable table = shortcutManager?.ActiveScheme?.ShortcutTables[contextName];
      IShortcutTableEntry entry = table?.FindEntry(command);
      return entry == null ? null : new BarShortcut((Keys)entry.FirstKey, (Keys)entry.SecondKey).ToString();
    }
  }
}
