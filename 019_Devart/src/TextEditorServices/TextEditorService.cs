/*
 * Chooses a language service GUID for each editor type and builds a code editor around a given
 * GUID. CreateCodeEditor passes that GUID and the DTE from the shell's init parameters to
 * CoreEditor. CoreEditor supplies an ElementHost-based host control and an EditorImplementation.
 * EditorImplementation creates the code window's WPF element and places it in that host as its
 * child.
 */
using System;
using Microsoft.VisualStudio;
using Devart.SytaTor.Integration;
using Devart.Shell;

namespace TextEditorServices
{
  class TextEditorService : AddInTextEditorService
  {
    readonly Guid sqlLanguageService = new Guid("{43AF1158-FED5-432e-8E8F-23B6FD592857}");
    readonly Guid alternateSqlLanguageService = new Guid("{C4D96929-A9B0-42CC-B3E0-ADAC0435D7F2}");
    readonly Guid postgreSqlLanguageService = new Guid("{F6819A78-A205-47B5-BE1C-675B3C7F0B8E}");

    protected override Guid GetEditorLanguageService(TextEditorType editorType)
    {
      switch (editorType)
      {
        // For SSMS the IDE type decides: VS11 gets the alternate GUID, and any other IDE type gets
        // the default SQL GUID.
        case TextEditorType.SSMS:
          if (ServiceManager.Shell.IdeType != IdeType.VS11)
            return sqlLanguageService;
          return alternateSqlLanguageService;
        case TextEditorType.SQL_npgsql:
          return postgreSqlLanguageService;
        default:
          return base.GetEditorLanguageService(editorType);
      }
    }

    protected override ICodeEditor CreateCodeEditor(Guid languageService)
    {
      // The cast assumes the shell was initialised with AddInInitParameters; any other type throws
      // InvalidCastException.
      var initializationParameters = (AddInInitParameters)ServiceManager.Shell.InitParameters;
      return new CoreEditors.CoreEditor(initializationParameters.DTE, languageService);
    }
  }
}

namespace CoreEditors
{
  using System.Windows.Forms;
  using System.Windows.Forms.Integration;
  using EnvDTE80;
  using Devart.SytaTor.Integration;
  using global::System;
  using Microsoft.VisualStudio.Text.Editor;
  using EditorImplementations;

  class CoreEditor : CoreEditorBase
  {
    public CoreEditor(DTE2 dte, Guid languageService)
      : base(dte, languageService)
    {

    }

    protected override Control CreateHostControl()
    {
      var control = new HostControl();
      return control;
    }

    public override void SetProperty(string propertyName, object propertyValue)
    {
      // True enables word wrap together with auto indent and visible glyphs, and false sets None.
      // The base call still runs for every property, WordWrap included.
      if (propertyName == "WordWrap")
        coreEditor.TextView.SetOption<WordWrapStyles>("TextView/WordWrapStyle", (bool)propertyValue ? (WordWrapStyles.AutoIndent | WordWrapStyles.VisibleGlyphs | WordWrapStyles.WordWrap) : WordWrapStyles.None);
      base.SetProperty(propertyName, propertyValue);
    }

    protected override CoreEditorImplementation CreateEditorImplementation(Control hostControl, DTE2 dte, Guid languageServiceGuid)
    {
      return new EditorImplementation(hostControl, dte, languageServiceGuid);
    }

    /// <summary>
    /// Treating every character as input makes WinForms send keystrokes to the hosted WPF editor
    /// instead of handling them as dialog or mnemonic keys.
    /// </summary>
    class HostControl : ElementHost
    {
      protected override bool IsInputChar(char c)
      {
        return true;
      }
    }
  }
}

namespace EditorImplementations
{
  using EnvDTE80;
  using Devart.SytaTor.Integration;
  using global::System;
  using Microsoft.VisualStudio;
  using System.Windows.Forms.Integration;
  using System.Windows;
  using Microsoft.VisualStudio.TextManager.Interop;
  using Microsoft.VisualStudio.Shell.Interop;
  using System.Windows.Forms;

  class EditorImplementation : CoreEditorImplementation
  {
    public EditorImplementation(Control hostControl, DTE2 dte, Guid languageService)
      : base(hostControl, dte, languageService)
    {
    }

    /// <summary>
    /// The site is set before the element pane is created, and a failing HRESULT from either call
    /// throws before any child is assigned. The ElementHost cast relies on the host being the
    /// HostControl made by CoreEditor.
    /// </summary>
    protected override void AssignEditorParent(IVsCodeWindow codeWindow)
    {
      var vsUiElementPane = codeWindow as IVsUIElementPane;
      ErrorHandler.ThrowOnFailure(vsUiElementPane.SetUIElementSite(serviceProvider));

      ErrorHandler.ThrowOnFailure(vsUiElementPane.CreateUIElementPane(out object element));

      ((ElementHost)hostControl).Child = (UIElement)element;
    }
  }
}
