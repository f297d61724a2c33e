/*
 * Registers a "TextEditor" shortcut context and adds the "Default.xml" resource from this assembly
 * to the "Default" shortcut scheme.
 */
using System.IO;
using System.Windows.Forms;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell {
  [ShortcutContext(Id = "TextEditor", Name = "ContextTextEditor", Resource = typeof(TextEditorSR))]
  sealed class TextEditorShortcutContext : IShortcutContextComponent {
  }

  [ShortcutSchemeAddon("Default")]
  sealed class TextEditorShortcuts: IShortcutSchemeComponent {
    /// <summary>
    /// Searches only the assembly that declares this class, not the caller's.
    /// </summary>
    public Stream GetScheme() {
      return AssemblyUtils.FindResource(GetType().Assembly,
        "Default.xml");
    }
  }
}
