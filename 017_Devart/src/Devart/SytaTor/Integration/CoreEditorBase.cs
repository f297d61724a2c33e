using System;
using System.Windows.Forms;
using Devart.Shell;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.OLE.Interop;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// The add-in's text editor service: the editors that have a language service of the host (GetEditorLanguageService)
  /// are the host's own editor (CreateCodeEditor); the others are the shell's.
  /// </summary>
  public abstract class AddInTextEditorService : TextEditorService
  {
    public override object CreateEditor(TextEditorType editorType)
    {
      Guid languageService = GetEditorLanguageService(editorType);
      return languageService == Guid.Empty ? base.CreateEditor(editorType) : CreateCodeEditor(languageService);
    }

    /// <summary>The host's language service of an editor type; Guid.Empty where the shell makes the editor.</summary>
    protected virtual Guid GetEditorLanguageService(TextEditorType editorType) => Guid.Empty;

    protected abstract ICodeEditor CreateCodeEditor(Guid langService);
  }

  /// <summary>
  /// The add-in's code editor on the host's code window: a control that holds the host control, into which the
  /// implementation puts the code window of a text buffer with the given language service.
  /// </summary>
  public abstract class CoreEditorBase : Dev10AddInEditor
  {
    private readonly DTE2 application;
    private readonly Control hostControl;
    protected readonly CoreEditorImplementation coreEditor;

    protected CoreEditorBase(DTE2 application, Guid guid)
    {
      this.application = application;
      hostControl = CreateHostControl();
      hostControl.Dock = DockStyle.Fill;
      Controls.Add(hostControl);
      coreEditor = CreateEditorImplementation(hostControl, application, guid);
      AdviseTextView();
    }

    protected abstract Control CreateHostControl();

    protected abstract CoreEditorImplementation CreateEditorImplementation(Control hostControl, DTE2 application, Guid guid);

    public override IWpfTextView TextView => coreEditor.TextView;

    protected override Control HostControl => hostControl;

    public override object UndoManager
    {
      get
      {
        ErrorHandler.ThrowOnFailure(coreEditor.TextLines.GetUndoManager(out IOleUndoManager undoManager));
        return undoManager;
      }
    }

    public override void StartCompoundAction(string name) => ErrorHandler.ThrowOnFailure(((IVsCompoundAction)coreEditor.VsTextView).OpenCompoundAction(name));

    public override void FinishCompoundAction() => ErrorHandler.ThrowOnFailure(((IVsCompoundAction)coreEditor.VsTextView).CloseCompoundAction());

    public override void CommentCode() => ExecuteCommand("Edit.CommentSelection");

    public override void UncommentCode() => ExecuteCommand("Edit.UncommentSelection");

    public override void ToggleOutlining(bool currentBlockOnly) => ExecuteCommand(currentBlockOnly ? "Edit.ToggleOutliningExpansion" : "Edit.ToggleAllOutlining");

    /// <summary>A null snippet opens the host's snippet chooser; another is inserted as text at the caret.</summary>
    public override void InsertCodeSnippet(object codeSnippet)
    {
      if (codeSnippet == null)
        ExecuteCommand("Edit.InsertSnippet");
      else
        TextView.TextBuffer.Insert(TextView.Caret.Position.BufferPosition, Convert.ToString(codeSnippet));
    }

    /// <summary>The host's editing commands act on the focused view.</summary>
    private void ExecuteCommand(string command)
    {
      TextView.VisualElement.Focus();
      application.ExecuteCommand(command, string.Empty);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        coreEditor.Dispose();
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// The host's code window in the add-in's editor: a text buffer with the language service, its code window (the
  /// editor adapters), which AssignEditorParent puts into the host control, and the primary view.
  /// </summary>
  public abstract class CoreEditorImplementation : IDisposable
  {
    protected readonly Control hostControl;
    protected readonly IServiceProvider serviceProvider;
    private readonly IVsCodeWindow codeWindow;

    protected CoreEditorImplementation(Control hostControl, DTE2 application, Guid guid)
    {
      this.hostControl = hostControl;
      serviceProvider = (IServiceProvider)application;
      IVsEditorAdaptersFactoryService adapters = ServiceProviderHelper.GetService<SComponentModel, IComponentModel>(application)
        .GetService<IVsEditorAdaptersFactoryService>();
      TextLines = (IVsTextLines)adapters.CreateVsTextBufferAdapter(serviceProvider);
      ErrorHandler.ThrowOnFailure(TextLines.InitializeContent(string.Empty, 0));
      ErrorHandler.ThrowOnFailure(TextLines.SetLanguageServiceID(ref guid));
      codeWindow = adapters.CreateVsCodeWindowAdapter(serviceProvider);
      ErrorHandler.ThrowOnFailure(codeWindow.SetBuffer(TextLines));
      AssignEditorParent(codeWindow);
      ErrorHandler.ThrowOnFailure(codeWindow.GetPrimaryView(out IVsTextView view));
      VsTextView = view;
      TextView = adapters.GetWpfTextView(view);
    }

    public IVsTextLines TextLines { get; }

    public IVsTextView VsTextView { get; }

    public IWpfTextView TextView { get; }

    protected abstract void AssignEditorParent(IVsCodeWindow codeWindow);

    public void Dispose() => codeWindow.Close();
  }
}

namespace Devart.SytaTor.Integration
{
  public static class TextViewExtensions
  {
    /// <summary>Sets an option of the view by its name (e.g. "TextView/WordWrapStyle").</summary>
    public static void SetOption<T>(this ITextView view, string optionId, T value) => view.Options.SetOptionValue(optionId, value);
  }
}
