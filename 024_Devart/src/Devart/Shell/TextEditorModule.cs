/*
 * Plugs the text editor into the shell as a module. Setup registers TextEditorService as the
 * ITextEditorService implementation. InitializeCommands adds the command group and UI only when
 * the shell runs inside Visual Studio. Detach releases the held service. A shortcut scheme
 * component supplies default key bindings from an embedded resource, and a context component
 * declares the TextEditor shortcut context.
 */
using System;
using System.Runtime.InteropServices;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.TextEditorPart;

namespace Devart.Shell {
  [Guid("A400785A-ABFC-4E69-AC95-047527AEF76A")]
  [ModuleAttribute("A400785A-ABFC-4E69-AC95-047527AEF76A", false)]
  [ComVisible(false)]
  class TextEditorModule : CommandTargetHelper, IModule {
    public TextEditorModule() {
    }

    public void Attach() {}

    public IToolWindowControl CreateToolWindowControl(Guid windowId) {
      return null;
    }

    public void Detach() {
      // Clearing the field after disposing makes a repeated Detach do nothing.
      if (textEditorService != null) {
        textEditorService.Dispose();
        textEditorService = null;
      }
    }


    public void Setup() {
      ServiceManager.RegisterService<ITextEditorService, TextEditorService>();
    }

    public void InitializeCommands() {
      if (ServiceManager.Shell.IdeType == IdeType.VS) {
        // Type.GUID reads the Guid attribute above, so the command group uses the same identifier
        // as the module.
        ServiceManager.Commands.RegisterCommandGroup("TextEditor", typeof(TextEditorModule).GUID);
        TextEditorUI.SetupUI();
      }
    }
    TextEditorService textEditorService;
  }
}

namespace Devart.Shell.TextEditorPart {
  [ShortcutSchemeAddon("Default")]
  sealed class TextEditorShortcutScheme : IShortcutSchemeComponent {
    public System.IO.Stream GetScheme() {
      return Common.Utils.AssemblyUtils.FindResource(GetType().Assembly, "Default.xml");
    }
  }

  [ShortcutContext(Id = "TextEditor", Name="ContextTextEditor", Resource=typeof(TextEditorSR))]
  sealed class TextEditorShortcutSchemeContext : IShortcutContextComponent {
  }
}
