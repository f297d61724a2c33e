/*
 * Wraps a syntax-highlighting edit control, plus any split views that share its text source, as a
 * shell tool window. It exposes text, clipboard, search, status bar, property and command
 * interfaces over that control. The constructor builds the edit inside a fill-docked host panel,
 * hooks its text, source-state and input events, and registers command handlers. Named
 * TextEditorProperty strings are translated into settings on the views by SetProperty and
 * GetProperty. Raw change notifications pass through a small EditActionsPackage queue and come out
 * as line/column TextChanged events once the source leaves its update batch. Each view's native
 * window procedure is replaced so mouse and focus messages reach MouseAction and Activated first,
 * and the saved procedures are restored on handle destruction or disposal.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using Devart.Common;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.LanguageService;
using QWhale.Common;
using QWhale.Editor;
using QWhale.Syntax;
using QWhale.Syntax.Lexer;
using QWhale.Editor.TextSource;
using QWhale.Syntax.Algorithms;
using DevExpress.XtraEditors;

namespace Devart.Shell {
  /// <summary>
  /// Members that read the SyntaxEdit property act on the active split view, while those that use
  /// the syntaxEdit field act on the main edit; keep that distinction when adding members.
  /// </summary>
  internal class TextEditor : ToolWindowControl, ITextEditor, IPropertyProvider, ICommandTarget, IHelpContextProvider, IStatusBarUser, ITextSearchProvider, IFilterCommands, ICustomizableTextEditor, IDocumentViewControl, IClipboardUser, ITextEditorEx, ISplittableEditor, ILineStylesProvider {
    /// <summary>
    /// Record for one edit window whose procedure was replaced: the control, the procedure that was
    /// installed before, and the delegate now installed. Holding the delegate here keeps a managed
    /// reference to it while native code can still call it.
    /// </summary>
    private class SyntaxEditsWndProcInfo {
      public Control Editor;
      public IntPtr PrevWndProc;
      public UnsafeNativeMethods.WndProc CurrentProc;
    }

    /// <summary>
    /// Win32 message identifiers handled or sent below; GWL_WNDPROC is the SetWindowLong index of
    /// the window procedure and SWP_NOZORDER keeps SetWindowPos from changing the z-order.
    /// </summary>
    const int WM_SETFOCUS = 0x0007;
    const int WM_SETREDRAW = 0x000B;
    const int WM_MOUSEMOVE = 0x0200;
    const int WM_LBUTTONDOWN = 0x0201;
    const int WM_LBUTTONUP = 0x0202;
    const int WM_LBUTTONDBLCLK = 0x0203;
    const int WM_RBUTTONDOWN = 0x0204;
    const int WM_RBUTTONUP = 0x0205;
    const int GWL_WNDPROC = -4;
    const uint SWP_NOZORDER = 0x0004;

    private IDocument document;
    private bool useStatusBar;
    private Panel hostPanel;
    protected CustomSyntaxEdit syntaxEdit;
    protected TextMarkerCollection textMarkers;
    protected IContainer components;
    private TextUndoManager undoManager;
    private bool hideNavigationBarIfEmpty;
    private bool showNavigationBar;
    private bool allowNavigationBar;
    private bool suppressTextChangedEvents;
    /// <summary>
    /// Requested scrollbar style, shared by all views; starts by forcing both bars and is turned
    /// into the edit's own scrollbar flags by UpdateScrollBar.
    /// </summary>
    private ScrollBars scrollBarsStyle = ScrollBars.ForceHorizontal | ScrollBars.ForceVertical;
    /// <summary>
    /// One entry per subclassed edit window: added in syntaxEdit_HandleCreated, removed in
    /// syntaxEdit_HandleDestroyed, and walked by Dispose to put back every remaining saved
    /// procedure.
    /// </summary>
    private List<SyntaxEditsWndProcInfo> lpPrevSyntaxEditsWndProc = new List<SyntaxEditsWndProcInfo>();

    /// <summary>
    /// Sets the process-wide glyphs the editor library uses for end of file and end of line; being
    /// static, it runs once before the first TextEditor is created.
    /// </summary>
    static TextEditor() {
      EditConsts.EofSymbol = '▫';
      EditConsts.EolSymbol = '\x0';
    }

    /// <summary>
    /// Set-up order matters: customizedProperties and the edit must exist before SetProperty runs
    /// at the end, and the edit before markers and handlers that read syntaxEdit.
    /// </summary>
    public TextEditor() {
      this.UseSkinForeColor = false;

      InitializeComponent();
      allowNavigationBar = false;
      customizedProperties = new List<string>();

      // CreateSyntaxEdit has to run before the marker collection and the event hookups below,
      // which all dereference syntaxEdit.
      CreateSyntaxEdit();
      textMarkers = new TextMarkerCollection(this);
      syntaxEdit.TextChanged += OnTextChanged;
      syntaxEdit.SourceStateChanged += syntaxEdit_SourceStateChanged;
      SubscribeEditorEvents(syntaxEdit);

      // Dispose removes this handler again, so the option service does not hold a reference to a
      // disposed editor.
      ServiceManager.Options.OptionsChanged += OptionsChanged;
      // Each command name is bound to an invoke handler and an update handler that sets Enabled,
      // Visible or Checked; the three font-size commands pass null as their update handler.
      RegisterCommandHandlers("Delete", StandardLib, EditDelete_Invoke, SelectAll_Update);
      RegisterCommandHandlers("SelectAll", StandardLib, SelectAll_Invoke, SelectAll_Update);
      RegisterCommandHandlers("Print", StandardLib, Print_Invoke, Print_Update);
      RegisterCommandHandlers("GotoLine", TextEditorLib, GoTo_Invoke, GoTo_Update);
      RegisterCommandHandlers("LineCut", TextEditorLib, LineCut_Invoke, LineCut_Update);
      RegisterCommandHandlers("MakeUpper", TextEditorLib, MakeUpper_Invoke, ChangeCase_Update);
      RegisterCommandHandlers("MakeLower", TextEditorLib, MakeLower_Invoke, ChangeCase_Update);
      RegisterCommandHandlers("DecreaseIndent", TextEditorLib, DecreaseIndent_Invoke, Indent_Update);
      RegisterCommandHandlers("IncreaseIndent", TextEditorLib, IncreaseIndent_Invoke, Indent_Update);
      RegisterCommandHandlers("ToggleBookmark", TextEditorLib, ToggleBookmark_Invoke, ToggleBookmark_Update);
      RegisterCommandHandlers("PrevBookmark", TextEditorLib, PrevBookmark_Invoke, Bookmark_Update);
      RegisterCommandHandlers("NextBookmark", TextEditorLib, NextBookmark_Invoke, Bookmark_Update);
      RegisterCommandHandlers("ClearBookmarks", TextEditorLib, ClearBookmarks_Invoke, Bookmark_Update);
      RegisterCommandHandlers("ViewSpaces", TextEditorLib, EditViewSpaces_Invoke, EditViewSpaces_Update);
      RegisterCommandHandlers("ShowLineNumbers", TextEditorLib, EditShowLineNumbers_Invoke, EditShowLineNumbers_Update);
      RegisterCommandHandlers("WordWrap", TextEditorLib, EditWordWrap_Invoke, EditWordWrap_Update);
      RegisterCommandHandlers("IncrementFontSize", TextEditorLib, IncrementFontSize_Invoke, null);
      RegisterCommandHandlers("DecrementFontSize", TextEditorLib, DecrementFontSize_Invoke, null);
      RegisterCommandHandlers("SetDefaultFontSize", TextEditorLib, SetDefaultFontSize_Invoke, null);
      // Done last: the AllowSplit case hooks the split events only when the value differs from
      // allowSplitView, which starts false.
      SetProperty("AllowSplit", true);
    }

    /// <summary>
    /// Each replaced window procedure is put back before the edit is disposed, so SyntaxEditWndProc
    /// is no longer called for those windows; entries whose control is already disposed are
    /// skipped. The option service is looked up with TryGetService and checked for null here,
    /// unlike the constructor, which uses ServiceManager.Options directly.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        IOptionService service = ServiceManager.TryGetService<IOptionService>();
        if (service != null)
          service.OptionsChanged -= OptionsChanged;
        lpPrevSyntaxEditsWndProc.ForEach(info => {
          if (!info.Editor.IsDisposed)
            SetWndProc(info.Editor.Handle, info.PrevWndProc);
        });
        textMarkers.Dispose();
        if (syntaxEdit != null) {
          syntaxEdit.Dispose();
          syntaxEdit = null;
        }
        if (components != null) {
          components.Dispose();
          components = null;
        }
      }
      base.Dispose(disposing);
    }

    public override string ShortcutContext {
      get { return "TextEditor"; }
    }

    /// <summary>
    /// Reports the focus of the main edit, where keyboard input lives, rather than of this
    /// container; after Dispose has cleared syntaxEdit the base value is used.
    /// </summary>
    public override bool Focused {
      get {
        if (syntaxEdit != null)
          return syntaxEdit.Focused;
        return base.Focused;
      }
    }

    #region IPropertyProvider Members
    #region Events
    #region SelectionChanged
    public event EventHandler<TextSelectionChangedEventArgs> SelectionChanged;
    #endregion SelectionChanged
    #region TextChanged
    public event EventHandler<TextChangedEventArgs> TextChanged;

    #endregion TextChanged

    #region CaretPositionChanged
    public event EventHandler<CaretPositionChangedEventArgs> CaretPositionChanged;
    #endregion CaretPositionChanged

    #region MouseAction
    public event EventHandler<TextMouseEventArgs> MouseAction;
    #endregion MouseAction
    #region TextPainted
    /// <summary>
    /// Occurs when painting the text editor.  
    /// </summary>
    public event EventHandler<TextPaintEventArgs> TextPainted;
    #endregion

    #region KeyPressed
    public event EventHandler KeyPressed;
    #endregion 

    #region KeyPressing
    public event KeyPressEventHandler KeyPressing;
    #endregion KeyPressing

    #region ScrollChanged
    /// <summary>
    /// Occurs after the scrollbar is moved  
    /// </summary>
    public event ScrollChangesEventHandler ScrollChanged;
    #endregion ScrollChanged

    #region DragOverEditor

    public event DragEventHandler DragOverEditor;
    #endregion DragOverEditor

    #region DragDropEditor

    public event DragEventHandler DragDropEditor;
    #endregion DragDropEditor

    #region TextCopied
    /// <summary>
    /// Occurs after the text has been copied to the clipboard. 
    /// </summary>
    public event EventHandler<StringEventArgs> TextCopied;
    #endregion TextCopied
    #region TextCut
    /// <summary>
    /// Occurs after the text has been cut to the clipboard. 
    /// </summary>
    public event EventHandler<StringEventArgs> TextCut;
    #endregion TextCut
    #region TextPasted
    /// <summary>
    /// Occurs after the paste action is completed. 
    /// </summary>
    public event EventHandler<PasteEventArgs> TextPasted;
    #endregion TextPasted
    #endregion Events
    #region Properties

    /// <summary>
    /// A non-null delegate turns custom coloring on and null turns it off; only the main edit's
    /// flag is changed.
    /// </summary>
    public SymbolColorizerDelegate Colorizer {
      get { return symbolColorizerDelegate; }
      set {
        symbolColorizerDelegate = value;
        syntaxEdit.CustomColoring = value != null;
      }
    }


    private SymbolColorizerDelegate symbolColorizerDelegate;
    #endregion

    #region Methods
    /// <summary>
    /// Compares the name against the value of every public field of TextEditorProperty through
    /// reflection, so a constant added there is accepted without touching this method.
    /// "IsInitializing" is accepted explicitly as well. A name being supported does not mean
    /// GetProperty can read it.
    /// </summary>
    public bool IsPropertySupported(string propertyName) {
      FieldInfo[] fieldInfos = typeof(TextEditorProperty).GetFields();
      foreach (FieldInfo fieldInfo in fieldInfos) {
        if ((string)fieldInfo.GetValue(null) == propertyName)
          return true;
      }
      if (propertyName == "IsInitializing")
        return true;
      return false;
    }

    /// <summary>
    /// Reads from the main edit or from fields of this class and never looks at split views. Names
    /// without a case fall through to the ArgumentException, which includes write-only names such
    /// as DrawLineModifiers, AllowBookmarks, AllowLineBookmarks and HighlightCurrentLine.
    /// </summary>
    public virtual object GetProperty(string propertyName) {
      switch (propertyName) {
        case TextEditorProperty.AllowOutlining:
          return syntaxEdit.Outlining.AllowOutlining;
        case TextEditorProperty.AcceptTabs:
          return syntaxEdit.AcceptTabs;
        case TextEditorProperty.AllowUndo:
          // AllowUndo is true when the Active flag is set in the source's undo options.
          return (syntaxEdit.Source.UndoOptions & UndoOptions.Active) != 0;
        case TextEditorProperty.BorderVisible:
          return (syntaxEdit.BorderStyle != EditBorderStyle.None);
        case TextEditorProperty.Font:
          return Font;
        case TextEditorProperty.GutterVisible:
          return syntaxEdit.Gutter.Visible;
        case TextEditorProperty.GutterWidth:
          return syntaxEdit.Gutter.DisplayWidth;
        case TextEditorProperty.HoldCaret:
          return ((syntaxEdit.NavigateOptions & NavigateOptions.KeepCaret) != 0);
        case TextEditorProperty.NavigateBeyondEol:
          return ((syntaxEdit.NavigateOptions & NavigateOptions.BeyondEol) != 0);
        case TextEditorProperty.SelectWordEnabled:
          // SelectWordEnabled is the inverse of DeselectOnDblClick: true when the flag is clear,
          // matching the inverted mapping in SetProperty.
          return ((syntaxEdit.Selection.Options & SelectionOptions.DeselectOnDblClick) == 0);
        case TextEditorProperty.WordWrap:
          return syntaxEdit.WordWrap;
        case TextEditorProperty.BackColor:
          return syntaxEdit.BackColor;
        case TextEditorProperty.ForeColor:
          return syntaxEdit.ForeColor;
        case TextEditorProperty.ScrollBars:
          return scrollBarsStyle;
        case TextEditorProperty.ShowNavigationBar:
          return ShowNavigationBar;
        case TextEditorProperty.HideNavigationBarIfEmpty:
          return HideNavigationBarIfEmpty;
        case TextEditorProperty.AllowNavigationBar:
          return allowNavigationBar;
        case TextEditorProperty.PopupMenuBar:
          return syntaxEdit.PopupMenu;
        case TextEditorProperty.AllowSplit:
          return allowSplitView;
        case TextEditorProperty.Inplaced:
          return inplaced;
        case TextEditorProperty.ShowErrorHints:
          return showErrorHints;
        case TextEditorProperty.ShowLineNumbers:
          return syntaxEdit.ShowLineNumbers;
        case TextEditorProperty.LineHeight:
          return syntaxEdit.Painter.LineHeight;
        case TextEditorProperty.TextAreaHeight:
          return syntaxEdit.ClientHeight;
        case TextEditorProperty.CornerPanel:
          return CornerPanel;
        case TextEditorProperty.ClientSize:
          return syntaxEdit.ClientRect.Size;
        case TextEditorProperty.VisibleScrollBars:
          return VisibleScrollBars;
        case TextEditorProperty.IsVerticalScrollBarInChars:
          return !syntaxEdit.Scrolling.ScrollByPixels;
        case TextEditorProperty.IsCaretChangedAfterModifications:
          return false;
        case TextEditorProperty.HasRightBorderLine:
          return true;
        case TextEditorProperty.DoubleBuffer:
          return syntaxEdit.DoubleBuffer;
        case TextEditorProperty.ViewWhiteSpaces:
          return syntaxEdit.WhiteSpace.Visible;
        case TextEditorProperty.EolSymbol:
          return syntaxEdit.WhiteSpace.EolSymbol;
        case "IsInitializing":
          return isInitializing;
      }
      throw new ArgumentException("Try to read unknown TextEditorProperty.");
    }

    /// <summary>
    /// The switch runs once for every edit sharing the source, so per-view settings also reach
    /// split views. Cases that touch this object or only the main edit (navigation bar, popup menu,
    /// double buffer, status bar) repeat the same assignment on each pass. For Font, WordWrap,
    /// ShowLineNumbers and HighlightCurrentLine, a non-null value marks the name as customized,
    /// while null only removes the mark and leaves the display as it is. Values are cast without
    /// checks, so a wrong type throws InvalidCastException, and unknown names are ignored.
    /// </summary>
    public virtual void SetProperty(string propertyName, object value) {
      foreach (CustomSyntaxEdit edit in syntaxEdit.Source.Edits)
        switch (propertyName) {
          case TextEditorProperty.AllowOutlining:
            edit.Outlining.AllowOutlining = (bool)value;
            // SuppressOutlining is set to true for both values of AllowOutlining.
            edit.SuppressOutlining = true;
            break;
          case TextEditorProperty.AcceptTabs:
            edit.AcceptTabs = (bool)value;
            break;
          case TextEditorProperty.AllowUndo:
            if ((bool)value)
              edit.Source.UndoOptions |= UndoOptions.Active;
            else
              edit.Source.UndoOptions &= ~UndoOptions.Active;
            break;
          case TextEditorProperty.BackColor:
            edit.BackColor = (Color)value;
            break;
          case TextEditorProperty.ForeColor:
            edit.ForeColor = (Color)value;
            break;
          case TextEditorProperty.BorderVisible:
            // true gives a single fixed border and false none; GetProperty reports any style other
            // than None as visible.
            edit.BorderStyle = ((bool)value) ? EditBorderStyle.FixedSingle : EditBorderStyle.None;
            break;
          case TextEditorProperty.Font:
            // The Font setter already applies the font to every view, so later passes of the loop
            // repeat it. Scroll ranges and the scrollbar layout are then recomputed, because line
            // height and text width depend on the font.
            if (value != null) {
              Font = (Font)value;
              if (!customizedProperties.Contains(TextEditorProperty.Font))
                customizedProperties.Add(TextEditorProperty.Font);
            } else
              customizedProperties.Remove(TextEditorProperty.Font);

            if (syntaxEdit != null) {
              syntaxEdit.Scrolling.UpdateScroll();
            }
            UpdateScrollBarsAppearance();
            break;
          case TextEditorProperty.GutterVisible:
            edit.ShowGutter((bool)value);
            break;
          case TextEditorProperty.HoldCaret:
            if ((bool)value)
              edit.NavigateOptions |= NavigateOptions.KeepCaret;
            else
              edit.NavigateOptions &= ~NavigateOptions.KeepCaret;
            break;
          case TextEditorProperty.NavigateBeyondEol:
            if ((bool)value)
              edit.NavigateOptions = edit.NavigateOptions | NavigateOptions.BeyondEol;
            else
              edit.NavigateOptions = edit.NavigateOptions & ~NavigateOptions.BeyondEol;
            break;
          case TextEditorProperty.SelectWordEnabled:
            if ((bool)value)
              edit.Selection.Options &= ~SelectionOptions.DeselectOnDblClick;
            else
              edit.Selection.Options |= SelectionOptions.DeselectOnDblClick;
            break;
          case TextEditorProperty.WordWrap:
            // Wrapping is changed per view through UpdateWordWrapOption; the scrollbar layout is
            // redone afterwards even when the value is null.
            if (value != null) {
              edit.UpdateWordWrapOption((bool)value);
              if (!customizedProperties.Contains(TextEditorProperty.WordWrap))
                customizedProperties.Add(TextEditorProperty.WordWrap);
            } else
              customizedProperties.Remove(TextEditorProperty.WordWrap);
            UpdateScrollBarsAppearance();
            break;
          case TextEditorProperty.DrawLineModifiers:
            if ((bool)value)
              edit.Gutter.Options |= GutterOptions.PaintLineModificators;
            else
              edit.Gutter.Options &= ~GutterOptions.PaintLineModificators;
            break;
          case TextEditorProperty.ScrollBars:
            // Stores the shared style, rebuilds this view's scrollbar flags from it and then
            // re-lays out the native bars of the active view.
            scrollBarsStyle = (ScrollBars)value;
            UpdateScrollBar(edit);
            UpdateScrollBarsAppearance();
            break;
          case TextEditorProperty.ShowNavigationBar:
            ShowNavigationBar = (bool)value;
            break;
          case TextEditorProperty.HideNavigationBarIfEmpty:
            HideNavigationBarIfEmpty = (bool)value;
            break;
          case TextEditorProperty.AllowNavigationBar:
            allowNavigationBar = (bool)value;
            break;
          case TextEditorProperty.PopupMenuBar:
            // Popup menu, double buffering and line bookmarks are set on the main edit only,
            // although this runs once per view.
            syntaxEdit.PopupMenu = (ICommandBar)value;
            break;
          case TextEditorProperty.Inplaced:
            // useStatusBar is kept as the inverse of inplaced, so SetInfo writes nothing for an
            // in-place editor; the main edit then re-reads its options.
            inplaced = (bool)value;
            useStatusBar = !inplaced;
            syntaxEdit.UpdateOptions();
            break;
          case TextEditorProperty.AllowSplit:
            // Handlers are attached or detached only when the value really changes, so SplitHorz
            // and SplitVert are never subscribed twice. This holds when the loop visits several
            // views and when the same value is set again.
            bool allowSplit = (bool)value;
            if (allowSplit != allowSplitView) {
              allowSplitView = allowSplit;
              if (allowSplitView) {
                syntaxEdit.SplitHorz += HorzSplitEditor;
                syntaxEdit.SplitVert += VertSplitEditor;
                syntaxEdit.Scrolling.Options |= ScrollingOptions.AllowSplitHorz | ScrollingOptions.AllowSplitVert;
              }
              else {
                syntaxEdit.SplitHorz -= HorzSplitEditor;
                syntaxEdit.SplitVert -= VertSplitEditor;
                syntaxEdit.Scrolling.Options &= ~(ScrollingOptions.AllowSplitHorz | ScrollingOptions.AllowSplitVert);
              }
            }
            break;
          case TextEditorProperty.ShowErrorHints:
            showErrorHints = (bool)value;
            break;
          case TextEditorProperty.AllowBookmarks:
            // Read by ToggleBookmark_Update to show or hide the ToggleBookmark command.
            allowBookmarks = (bool)value;
            break;
          case TextEditorProperty.AllowLineBookmarks:
            syntaxEdit.Gutter.DrawLineBookmarks = (bool)value;
            break;
          case TextEditorProperty.ShowLineNumbers:
            if (value != null) {
              edit.ShowLineNumbers = ((bool)value);
              if (!customizedProperties.Contains(TextEditorProperty.ShowLineNumbers))
                customizedProperties.Add(TextEditorProperty.ShowLineNumbers);
            } else
              customizedProperties.Remove(TextEditorProperty.ShowLineNumbers);
            break;
          case TextEditorProperty.HighlightCurrentLine:
            if (value != null) {
              edit.HighlightCurrentLine((bool)value, null);
              if (!customizedProperties.Contains(TextEditorProperty.HighlightCurrentLine))
                customizedProperties.Add(TextEditorProperty.HighlightCurrentLine);
            } else
              customizedProperties.Remove(TextEditorProperty.HighlightCurrentLine);
            break;
          case TextEditorProperty.DoubleBuffer:
            syntaxEdit.DoubleBuffer = (bool)value;
            break;
          case TextEditorProperty.ViewWhiteSpaces:
            edit.WhiteSpace.Visible = (bool)value;
            if (!customizedProperties.Contains(TextEditorProperty.ViewWhiteSpaces))
              customizedProperties.Add(TextEditorProperty.ViewWhiteSpaces);
            break;
          case TextEditorProperty.EolSymbol:
            edit.WhiteSpace.EolSymbol = (char)value;
            break;
          case "IsInitializing":
            isInitializing = (bool)value;
            break;
        }
    }

    /// <summary>
    /// Translates scrollBarsStyle into RichTextBoxScrollBars flags. Horizontal, Auto or Rectangular
    /// request a horizontal bar, Vertical, Left or Manual a vertical one, and the Force flags map
    /// to the forced variants. For example the default ForceHorizontal | ForceVertical becomes
    /// ForcedHorizontal | ForcedVertical. The update bracket lets the edit recompute scrolling
    /// once, and EnableUpdate runs in finally even if an assignment throws.
    /// </summary>
    void UpdateScrollBar(CustomSyntaxEdit edit) {
      RichTextBoxScrollBars scrollBars = RichTextBoxScrollBars.None;
      if (scrollBarsStyle != ScrollBars.None) {
        if (scrollBarsStyle.HasFlag(ScrollBars.ForceHorizontal))
          scrollBars |= RichTextBoxScrollBars.ForcedHorizontal;
        if (scrollBarsStyle.HasFlag(ScrollBars.ForceVertical))
          scrollBars |= RichTextBoxScrollBars.ForcedVertical;
        if (scrollBarsStyle.HasFlag(ScrollBars.Horizontal) || scrollBarsStyle.HasFlag(ScrollBars.Auto) || scrollBarsStyle.HasFlag(ScrollBars.Rectangular))
          scrollBars |= RichTextBoxScrollBars.Horizontal;
        if (scrollBarsStyle.HasFlag(ScrollBars.Vertical) || scrollBarsStyle.HasFlag(ScrollBars.Left) || scrollBarsStyle.HasFlag(ScrollBars.Manual))
          scrollBars |= RichTextBoxScrollBars.Vertical;
      }
      edit.Scrolling.BeginUpdate();
      try {
        edit.Scrolling.ScrollBars = scrollBars;
        // The Left flag adds LeftVerticalScroll to the scrolling options; this method never
        // removes it.
        if (scrollBarsStyle.HasFlag(ScrollBars.Left))
          edit.Scrolling.Options |= ScrollingOptions.LeftVerticalScroll;
        edit.Scrolling.UpdateScroll();
      }
      finally {
        edit.Scrolling.EnableUpdate();
      }
    }
    #endregion Methods
    #endregion


    #region ICommandTarget Members

    public void AddCommandsFilter(ICommandTarget target) {
      commandHelper.AddCommandsFilter(target);
    }

    public void RemoveCommandsFilter(ICommandTarget target) {
      commandHelper.RemoveCommandsFilter(target);
    }

    #endregion



    #region IStatusBarUser Members

    public bool UseStatusBar {
      get { return useStatusBar; }
      set { useStatusBar = value; }
    }
    /// <summary>
    /// Writes the active view's caret to the status bar as one-based numbers: the line, the X
    /// position passed through Lines.TabPosToPos for that line, and the raw X. Nothing is written
    /// while useStatusBar is false. The local shadows the field and holds the active view.
    /// </summary>
    public void SetInfo() {
      if (useStatusBar) {
        ISyntaxEdit syntaxEdit = SyntaxEdit;
        int sy = syntaxEdit.Position.Y + 1;
        int scol = syntaxEdit.Lines.TabPosToPos(syntaxEdit.Lines[syntaxEdit.Position.Y], syntaxEdit.Position.X) + 1;
        int col = syntaxEdit.Position.X + 1;
        ServiceManager.StatusBar.SetLineColumnChar(sy, scol, col);
      }
    }

    #endregion

    #region IClipboardUser Members

    public bool CanCopy {
      get { return SyntaxEdit.Selection.CanCopy(); }
    }

    /// <summary>
    /// With an empty selection, the caret line is selected first, so Copy then copies the whole
    /// line. The text is read just before copying, and that string is what TextCopied receives.
    /// </summary>
    public void Copy() {
      if (SyntaxEdit.Selection.IsEmpty)
        SyntaxEdit.Selection.SelectLine();
      string copiedText = SyntaxEdit.Selection.SelectedText;
      SyntaxEdit.Selection.Copy();
      if (TextCopied != null)
        TextCopied(this, new StringEventArgs(copiedText));
    }

    /// <summary>
    /// A read-only editor never allows pasting, whatever the clipboard holds.
    /// </summary>
    public bool CanPaste {
      get {
        return !ReadOnly && SyntaxEdit.Selection.CanPaste();
      }
    }

    /// <summary>
    /// The span starts at the caret when nothing is selected, otherwise at the top-left of the
    /// selection rectangle. isPlainText is the negation of IsValidText at that point, checked
    /// before the paste. The paste runs inside one InsertBlock update of the source. The caret
    /// position afterwards becomes the span end, so TextPasted reports start to caret.
    /// </summary>
    public void Paste() {
      Point textPastePoint = SyntaxEdit.Selection.IsEmpty ? CaretPosition : new Point(SyntaxEdit.Selection.SelectionRect.X, SyntaxEdit.Selection.SelectionRect.Y);
      bool isPlainText = !IsValidText(textPastePoint);
      TextSpan pastedSpan = new TextSpan(textPastePoint, textPastePoint);

      SyntaxEdit.Source.BeginUpdate(UpdateReason.InsertBlock);
      try {
        SyntaxEdit.Selection.Paste();
      }
      finally {
        SyntaxEdit.Source.EndUpdate();
      }
      pastedSpan.End = SyntaxEdit.Position;
      OnTextPasted(pastedSpan, isPlainText);
    }

    void OnTextPasted(TextSpan span, bool isPlainText) {
      if (TextPasted != null)
        TextPasted(this, new PasteEventArgs(null, span, isPlainText));
    }

    public bool CanCut {
      get { return SyntaxEdit.Selection.CanCut(); }
    }

    /// <summary>
    /// Returns without selecting anything when CanCut is false. Otherwise it selects the caret line
    /// if nothing is selected, cuts, and raises TextCut with the text that was selected.
    /// </summary>
    public void Cut() {
      if (!CanCut) {
        return;
      }
      if (SyntaxEdit.Selection.IsEmpty)
        SyntaxEdit.Selection.SelectLine();
      string dataString = SyntaxEdit.Selection.SelectedText;
      SyntaxEdit.Selection.Cut();

      if (TextCut != null)
        TextCut(this, new StringEventArgs(dataString));
    }

    #endregion

    #region ITextSearchProvider Members
    /// <summary>
    /// Gets search items count 
    /// </summary>
    public int ItemCount {
      get {
        if (SearchTarget == null)
          return 0;

        return SearchTarget.ItemCount;
      }
    }

    public ITextSearchProvider NextTarget {
      get { return null; }
    }

    /// <summary>
    /// Gets the search target editor 
    /// </summary>
    public virtual ITextSearchProvider SearchTarget {
      get { return SyntaxEdit; }
    }
    #endregion


    #region Internal Members

    internal IBookMarks Bookmarks {
      get { return syntaxEdit.Source.BookMarks; }
    }

    /// <summary>
    /// Returns the view the source reports as active, falling back to the main edit when there is
    /// none or syntaxEdit is null. Most editing, caret and selection members use this, so they act
    /// on the split view the user is in. If ActiveEdit is not a CustomSyntaxEdit the result is
    /// null.
    /// </summary>
    internal CustomSyntaxEdit SyntaxEdit {
      get {
        if (syntaxEdit == null || syntaxEdit.Source.ActiveEdit == null)
          return syntaxEdit;
        return syntaxEdit.Source.ActiveEdit as CustomSyntaxEdit;
      }
    }


    /// <summary>
    /// True only when navigation bars are both allowed and requested. The setter stores only the
    /// request, which takes effect once AllowNavigationBar becomes true.
    /// </summary>
    internal virtual bool ShowNavigationBar {
      get { return allowNavigationBar && showNavigationBar; }
      set {
        showNavigationBar = value;
      }
    }

    internal virtual bool HideNavigationBarIfEmpty {
      get { return hideNavigationBarIfEmpty; }
      set {
        hideNavigationBarIfEmpty = value;
      }
    }
    #endregion Internal Members

    #region Protected Members
    protected bool AllowNavigationBar {
      get { return allowNavigationBar; }
    }

    protected override bool CanProcessTab {
      get {
        return false;
      }
    }

    /// <summary>
    /// Applies a batch of span replacements in the active view inside one BeginUpdate/EndUpdate
    /// pair. FindReplaceUtils.MultiReplace reads old text through GetSpanText and writes through
    /// ReplaceText. It receives the caret by ref, and the value left there becomes the new caret.
    /// </summary>
    public void MultiReplace(IEnumerable<KeyValuePair<TextSpan, string>> refactorItems) {
      SyntaxEdit.BeginUpdate();
      try {
        Point caretPosition = CaretPosition;
        FindReplaceUtils.MultiReplace((s, e) => GetSpanText(new TextSpan(s, e)), (s, e, str) => ReplaceText(s, e, str), ref caretPosition, refactorItems);
        CaretPosition = caretPosition;
      }
      finally {
        SyntaxEdit.EndUpdate();
      }
    }

    /// <summary>
    /// True only after SetProperty stored a value for Font, WordWrap, ShowLineNumbers,
    /// HighlightCurrentLine or ViewWhiteSpaces that no later null has cleared; null or empty names
    /// are never customized.
    /// </summary>
    internal bool IsPropertyCustomized(string property) {
      return !string.IsNullOrEmpty(property) && customizedProperties.Contains(property);
    }

    /// <summary>
    /// Passes focus on to the active view so keystrokes reach the edit rather than this container.
    /// </summary>
    protected override void OnGotFocus(EventArgs e) {
      base.OnGotFocus(e);
      SyntaxEdit.Focus();
    }

    /// <summary>
    /// Scrollbar windows are only re-laid out when the control becomes visible; hiding it changes
    /// nothing.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e) {
      base.OnVisibleChanged(e);      
      if (Visible) {
        UpdateScrollBarsAppearance();
      }
    }

    /// <summary>
    /// Container selection, for example during Tab navigation, selects the active view directly;
    /// directed and forward are ignored.
    /// </summary>
    protected override void Select(bool directed, bool forward) {
      SyntaxEdit.Select();
    }

    /// <summary>
    /// The layout moves native windows, so it is redone once this control's handle exists.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated(e);
      UpdateScrollBarsAppearance();
    }

    /// <summary>
    /// Moves the active view's native scrollbar windows so the corner panel fits below the vertical
    /// bar, or so the vertical bar sits on the left. borderHeight is the summed height of the
    /// corner panel's children. When it is 0 and the Left style is off, nothing is moved and
    /// visibleScrollBars keeps the value from the last full run. Bounds are captured before any
    /// window is moved, so later steps work from the starting layout.
    /// </summary>
    protected void UpdateScrollBarsAppearance() {
      int borderHeight = 0;
      // Reading CornerPanel creates the panel on first use, so cornerPanel is non-null from here
      // on.
      if (CornerPanel != null) {
        foreach (Control panel in cornerPanel.Controls) {
          borderHeight += panel.Height;
        }
      }
      if ((borderHeight == 0) && !IsVerticalLeftScrollBar)
        return;
      CustomSyntaxEdit syntaxEdit = SyntaxEdit;
      IntPtr syntaxEditHandle = syntaxEdit.Handle;
      IntPtr thisHandle = UnsafeNativeMethods.GetParent(syntaxEditHandle);
      Dictionary<IntPtr, Rectangle> bounds = new Dictionary<IntPtr, Rectangle>();
      IntPtr vScrollBarHandle = syntaxEdit.Scrolling.VScrollBar.Handle;
      IntPtr hScrollBarHandle = syntaxEdit.Scrolling.HScrollBar.Handle;
      bounds.Add(vScrollBarHandle, syntaxEdit.Scrolling.VScrollBar.Bounds);
      bounds.Add(hScrollBarHandle, syntaxEdit.Scrolling.HScrollBar.Bounds);
      bounds.Add(syntaxEditHandle, syntaxEdit.Bounds);
      // visibleScrollBars is rebuilt from scratch: a bar counts only if its handle exists and it
      // is visible.
      if (hScrollBarHandle == IntPtr.Zero || !syntaxEdit.Scrolling.HScrollBar.Visible)
        visibleScrollBars = System.Windows.Forms.ScrollBars.None;
      else
        visibleScrollBars = System.Windows.Forms.ScrollBars.Horizontal;

      if (vScrollBarHandle != IntPtr.Zero && syntaxEdit.Scrolling.VScrollBar.Visible)
        visibleScrollBars |= System.Windows.Forms.ScrollBars.Vertical;

      // Without a visible vertical bar there is no corner to fill, so the panel is hidden.
      if ((visibleScrollBars & System.Windows.Forms.ScrollBars.Vertical) == 0) {
        if (cornerPanel!=null)
          cornerPanel.Visible = false;
        return;
      }
      // For a left bar the edit window is shifted right by the bar's width at the same size.
      // Otherwise an edit window that sits right of x = 0 is moved back to x = 0.
      if (IsVerticalLeftScrollBar) {
        UnsafeNativeMethods.SetWindowPos(syntaxEditHandle, IntPtr.Zero, bounds[vScrollBarHandle].Right - bounds[vScrollBarHandle].Left, 0,
          bounds[syntaxEditHandle].Right - bounds[syntaxEditHandle].Left, bounds[syntaxEditHandle].Bottom - bounds[syntaxEditHandle].Top,
          SWP_NOZORDER);
      } else {
        IntPtr htxt = UnsafeNativeMethods.GetParent(syntaxEditHandle);
        Point pp = new Point(bounds[syntaxEditHandle].Left, bounds[syntaxEditHandle].Top);
        if (pp.X > 0)
          UnsafeNativeMethods.SetWindowPos(syntaxEditHandle, IntPtr.Zero, 0, 0,
            bounds[syntaxEditHandle].Right - bounds[syntaxEditHandle].Left, bounds[syntaxEditHandle].Bottom - bounds[syntaxEditHandle].Top,
            SWP_NOZORDER);
      }
      NativeMethods.RECT rVsb = new NativeMethods.RECT();
      UnsafeNativeMethods.GetWindowRect(vScrollBarHandle, ref rVsb);
      // Target x of the vertical bar: 0 on the left, otherwise edit width minus bar width, e.g.
      // 500 - 17 = 483 for a 500-wide edit and a 17-wide bar.
      int xOffset = IsVerticalLeftScrollBar ? 0 : bounds[syntaxEditHandle].Right - bounds[syntaxEditHandle].Left - (bounds[vScrollBarHandle].Right - bounds[vScrollBarHandle].Left);
      // The bar is shortened by the corner panel height and, when visible, by the horizontal bar's
      // height. With an edit 300 high, a 17-high horizontal bar and children totalling 40, this
      // gives 300 - 40 - 17 = 243.
      int vsbHeight = bounds[syntaxEditHandle].Bottom - bounds[syntaxEditHandle].Top - borderHeight - ((visibleScrollBars & System.Windows.Forms.ScrollBars.Horizontal) != 0 ? bounds[hScrollBarHandle].Bottom - bounds[hScrollBarHandle].Top : 0);
      // A left bar is moved out of the edit into the edit's parent window, the same window in
      // which the edit was shifted right.
      if (IsVerticalLeftScrollBar)
        UnsafeNativeMethods.SetParent(vScrollBarHandle, thisHandle);
      UnsafeNativeMethods.SetWindowPos(vScrollBarHandle, IntPtr.Zero, xOffset, 0,
         bounds[vScrollBarHandle].Right - bounds[vScrollBarHandle].Left, vsbHeight, SWP_NOZORDER);
      // With a left bar and a visible horizontal bar, the horizontal bar is moved to x = 0 along
      // the bottom of the edit's bounds at its current size.
      bool leftBump = IsVerticalLeftScrollBar && hScrollBarHandle != IntPtr.Zero;
      if (leftBump && ((visibleScrollBars & System.Windows.Forms.ScrollBars.Horizontal) != 0)) {

        UnsafeNativeMethods.SetWindowPos(hScrollBarHandle, IntPtr.Zero, 0, bounds[syntaxEditHandle].Bottom - (bounds[hScrollBarHandle].Bottom - bounds[hScrollBarHandle].Top),
          bounds[hScrollBarHandle].Right - bounds[hScrollBarHandle].Left, bounds[hScrollBarHandle].Bottom - bounds[hScrollBarHandle].Top,
          SWP_NOZORDER);
      }
      // The corner panel fills the gap below the vertical bar. It is as wide as the bar and as
      // tall as the children plus any visible horizontal bar; in the example above that is 17 by
      // 57 at (483, 243). It is parented to the outer window for a left bar and to the edit window
      // otherwise.
      if (leftBump || borderHeight > 0) {
        cornerPanel.Location = new Point(xOffset, vsbHeight);
        cornerPanel.Size = new Size(bounds[vScrollBarHandle].Right - bounds[vScrollBarHandle].Left, (((visibleScrollBars & System.Windows.Forms.ScrollBars.Horizontal) != 0 ? bounds[hScrollBarHandle].Bottom - bounds[hScrollBarHandle].Top : 0)) + borderHeight);
        if (thisHandle != IntPtr.Zero) {
          UnsafeNativeMethods.SetParent(cornerPanel.Handle, IsVerticalLeftScrollBar ? thisHandle : syntaxEditHandle);
        }
        cornerPanel.Visible = true;
      } else {
        if (cornerPanel!=null)
          cornerPanel.Visible = false;
      }
    }

    /// <summary>
    /// Adding or removing a child changes borderHeight, so the layout is recomputed.
    /// </summary>
    void CornerPanelChildrenChanged(object sender, ControlEventArgs e) {
      UpdateScrollBarsAppearance();
    }

    System.Windows.Forms.ScrollBars VisibleScrollBars {
      get { return visibleScrollBars; }
    }

    bool IsVerticalLeftScrollBar {
      get {
        return (scrollBarsStyle & ScrollBars.Left) != 0;
      }
    }

    /// <summary>
    /// Lazily creates a borderless, margin-free panel and hooks its child add and remove events.
    /// Content callers place into it, obtained through GetProperty(CornerPanel), is then laid out
    /// automatically.
    /// </summary>
    Control CornerPanel {
      get {
        if (cornerPanel == null) {
          cornerPanel = new PanelControl();
          cornerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
          cornerPanel.Margin = new Padding(0);
          cornerPanel.ControlAdded += CornerPanelChildrenChanged;
          cornerPanel.ControlRemoved += CornerPanelChildrenChanged;
        }
        return cornerPanel;
      }
    }

    private PanelControl cornerPanel;
    private System.Windows.Forms.ScrollBars visibleScrollBars;

    /// <summary>
    /// Redrawing of this control is switched off with WM_SETREDRAW around the base resize and the
    /// scrollbar re-layout. It is then switched on again and the control and its children
    /// invalidated, so intermediate window positions are not painted. The re-layout is skipped
    /// until the active view has a handle.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e) {
      UnsafeNativeMethods.SendMessage(Handle, WM_SETREDRAW, 0, 0);
      base.OnSizeChanged(e);
      if (SyntaxEdit != null && SyntaxEdit.IsHandleCreated) {
        UpdateScrollBarsAppearance();
      }
      UnsafeNativeMethods.SendMessage(Handle, WM_SETREDRAW, 1, 0);
      Invalidate(true);
    }

    /// <summary>
    /// Assigning DefaultForeColor explicitly keeps ForeColor from following the ambient color of
    /// the new parent.
    /// </summary>
    protected override void OnParentChanged(EventArgs e) {
      base.OnParentChanged(e);
      ForeColor = DefaultForeColor;
    }

    /// <summary>
    /// Returns null when no help service is present; HelpContext keeps a non-null result and calls
    /// this again while it stays null.
    /// </summary>
    protected virtual IHelpContext CreateHelpContext() {
      IHelpService helpService = ServiceManager.Help;
      if (helpService != null)
        return helpService.CreateEmptyHelpContext();
      return null;
    }

    /// <summary>
    /// Places the main edit, named "mainSyntaxEdit", inside a fill-docked panel, with layout
    /// suspended while both are added. An override must still leave syntaxEdit set, since the
    /// constructor uses it straight after.
    /// </summary>
    protected virtual void CreateSyntaxEdit() {
      hostPanel = new Panel();
      hostPanel.Dock = DockStyle.Fill;
      syntaxEdit = new CustomSyntaxEdit(this);
      SuspendLayout();
      // 
      // syntaxEdit
      // 
      syntaxEdit.Name = "mainSyntaxEdit";
      syntaxEdit.Dock = System.Windows.Forms.DockStyle.Fill;
      Controls.Add(hostPanel);
      hostPanel.Controls.Add(syntaxEdit);
      ResumeLayout(false);
    }

    /// <summary>
    /// Connects one view's scrolling, selection, paint, handle, keyboard and drag events to this
    /// control's forwarding handlers. It is called for the main edit in the constructor and for new
    /// split views in InitSplitEditor. If the view's handle already exists, the handle-created
    /// handler runs at once so its window procedure is still replaced.
    /// </summary>
    protected virtual void SubscribeEditorEvents(CustomSyntaxEdit editor) {
      editor.Scrolling.HorizontalScroll +=OnHorizontalScroll;
      editor.Scrolling.VerticalScroll +=OnVerticalScroll;      
      editor.Selection.SelectionChanged += Selection_SelectionChanged;
      editor.Paint += syntaxEdit_Paint;
      editor.HandleCreated += syntaxEdit_HandleCreated;
      editor.HandleDestroyed += syntaxEdit_HandleDestroyed;
      if (editor.IsHandleCreated)
        syntaxEdit_HandleCreated(editor, EventArgs.Empty);
      editor.KeyDown += syntaxEdit_KeyDown;
      editor.KeyUp += syntaxEdit_KeyUp;
      editor.KeyAction += syntaxEdit_KeyboardInputChanged;
      editor.KeyPressing += editor_KeyPressing;
      editor.DragDrop += syntaxEdit_DragDrop;
      editor.DragOver += syntaxEdit_DragOver;
    }

    /// <summary>
    /// Only PositionChanged notifications are acted on. The status bar is updated, the first help
    /// sub-context is marked dirty, and CaretPositionChanged is raised, flagged as text-driven when
    /// the Edit bit is also set.
    /// </summary>
    protected virtual void OnSourceStateChanged(NotifyEventArgs e) {
      if ((e.State & NotifyState.PositionChanged) == NotifyState.PositionChanged) {
        SetInfo();
        if (helpContext != null && helpContext.SubContexts.Count > 0)
          helpContext.SubContexts[0].IsDirty = true;
        OnCaretPositionChanged((e.State & NotifyState.Edit) != 0);
      }
    }
    #endregion Protected Members

    #region Event Handlers

    /// <summary>
    /// ScrollChanged carries false for horizontal scrolling and true for vertical.
    /// </summary>
    void OnHorizontalScroll(object sender, EventArgs e) {
      if (ScrollChanged != null)
        ScrollChanged(this, false);
    }

    void OnVerticalScroll(object sender, EventArgs e) {
      if (ScrollChanged != null)
        ScrollChanged(this, true);
    }

    /// <summary>
    /// Replaces the new window's procedure with SyntaxEditWndProc and records the previous one, so
    /// messages can be passed on and the procedure put back later. A recreated handle runs this
    /// again and adds a new record.
    /// </summary>
    void syntaxEdit_HandleCreated(object sender, EventArgs e) {
      SyntaxEditsWndProcInfo info = new SyntaxEditsWndProcInfo();
      info.Editor = (Control)sender;
      info.CurrentProc = SyntaxEditWndProc;
      info.PrevWndProc = SetWndProc(info.Editor.Handle, info.CurrentProc);
      lpPrevSyntaxEditsWndProc.Add(info);
      UpdateScrollBarsAppearance();
    }

    /// <summary>
    /// Finds the record by window handle, puts its saved procedure back and removes the record from
    /// the list.
    /// </summary>
    void syntaxEdit_HandleDestroyed(object sender, EventArgs e) {
      IntPtr handle = ((Control)sender).Handle;
      SyntaxEditsWndProcInfo info = GetWndProcInfo(handle);
      SetWndProc(handle, info.PrevWndProc);

      lpPrevSyntaxEditsWndProc.Remove(info);
    }

    void Selection_SelectionChanged(object sender, EventArgs e) {
      OnSelectionChanged();
    }
    #endregion Event Handlers

    #region ITextEditor Members

    public virtual IDocument Document {
      get { return document; }
      set { document = value; }
    }

    #region Text properties, methods & events
    public event EventHandler Changed;

    public void LoadFromXml(XmlReader reader) {
    }

    public void SaveToXml(XmlWriter writer, bool saveCopy = false) {
    }

    /// <summary>
    /// True whenever there is any text, whether or not it was modified.
    /// </summary>
    public bool HasDataToSerialize {
      get { return !IsEmpty; }
    }

    /// <summary>
    /// Handle of the main edit, even when a split view is active.
    /// </summary>
    public IntPtr TextWindowHandle {
      get { return syntaxEdit.Handle; }
    }

    private void OnChanged() {
      if (Changed != null) {
        Changed(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Before the edit exists, the base font is used. Afterwards the main edit's font is reported,
    /// and a new font is applied to every view sharing the source.
    /// </summary>
    public override Font Font {
      get {
        if (syntaxEdit == null)
          return base.Font;
        return syntaxEdit.Font;
      }
      set {
        if (syntaxEdit == null) {
          base.Font = value;
          return;
        }
        foreach (ISyntaxEdit edit in syntaxEdit.Source.Edits)
          ((Control)edit).Font = value;
      }
    }

    public IList<string> Lines {
      get { return syntaxEdit.Lines; }
    }

    /// <summary>
    /// A read-only editor never reports changes. Otherwise the editor counts as modified if the
    /// edit says so, or if the document is new and contains any text. The setter only changes the
    /// edit's flag.
    /// </summary>
    public bool Modified {
      get {
        if (ReadOnly) return false;
        return syntaxEdit.Modified || ((document != null && document.IsNew) && !IsEmpty);
      }
      set { syntaxEdit.Modified = value; }
    }

    public virtual bool ReadOnly {
      get { return syntaxEdit.ReadOnly; }
      set { syntaxEdit.ReadOnly = value; }
    }

    /// <summary>
    /// Never less than 1: an empty source counts as one empty line, consistent with GetLine
    /// returning an empty string there, so LinesCount - 1 is always a usable last-line index.
    /// </summary>
    public int LinesCount {
      get {
        int count = syntaxEdit.Source.Lines.Count;
        if (count == 0)
          return 1;
        return count;
      }
    }

    /// <summary>
    /// While IsInitializing is set and there are lines, only the first line is returned instead of
    /// the full text.
    /// </summary>
    public override string Text {
      get {
        if (syntaxEdit == null)
          return string.Empty;
        if (isInitializing && syntaxEdit.Lines.Count > 0)
          return syntaxEdit.Lines[0];
        return syntaxEdit.Text;
      }
      // Nothing happens when length and content are unchanged; the length comparison runs before
      // the string comparison. Otherwise all markers are removed, the text replaced, and the old
      // caret clamped into the new text. For example, caret (10, 5) with new text of 3 lines whose
      // last line has 4 characters becomes (4, 2). The active view's scroll origin is saved and
      // put back with scroll updates disabled, then scrolling and the caret are refreshed.
      set {
        int length = string.IsNullOrEmpty(value) ? 0 : value.Length;
        if (TextLength != length || Text != value) {
          SyntaxEdit.Scrolling.DisableUpdate();
          int x = SyntaxEdit.Scrolling.WindowOriginX;
          int y = SyntaxEdit.Scrolling.WindowOriginY;
          try {
            int markersCount = textMarkers.Count;
            textMarkers.RemoveAll();
            Point position = CaretPosition;
            syntaxEdit.Text = value;
            if (position.Y >= syntaxEdit.Lines.Count)
              position.Y = syntaxEdit.Lines.Count - 1;
            int lineLength = GetLine(position.Y).Length;
            if (position.X > lineLength)
              position.X = lineLength;
            CaretPosition = position;
          }
          finally {
            SyntaxEdit.Scrolling.WindowOriginX = x;
            SyntaxEdit.Scrolling.WindowOriginY = y;
            SyntaxEdit.Scrolling.EnableUpdate();
            SyntaxEdit.Scrolling.UpdateScroll();
            SyntaxEdit.UpdateCaret();
          }

        }
      }
    }

    /// <summary>
    /// 0 when there is no source or its line list does not implement IStringListEx.
    /// </summary>
    public int TextLength {
      get {
        var stringList = (syntaxEdit.Source != null) ? syntaxEdit.Source.Lines as IStringListEx : null;
        return (stringList != null) ? stringList.TextLength : 0;
      }
    }

    /// <summary>
    /// Empty when there is no edit, no source, or a line list without IStringListEx; otherwise the
    /// list decides.
    /// </summary>
    public virtual bool IsEmpty {
      get {
        var stringList = (syntaxEdit != null && syntaxEdit.Source != null) ? syntaxEdit.Source.Lines as IStringListEx : null;
        return stringList == null || stringList.IsEmpty;
      }
    }

    /// <summary>
    /// Out-of-range indexes return 0 instead of throwing.
    /// </summary>
    public int GetLineLength(int lineIndex) {
      if (lineIndex < 0 || lineIndex >= syntaxEdit.Lines.Count)
        return 0;
      return syntaxEdit.Lines[lineIndex].Length;
    }

    public virtual string GetLine(int index) {
      int count = syntaxEdit.Lines.Count;
      if (index < 0 || index >= count)
        return count > 0 ? null : string.Empty;
      return syntaxEdit.Lines[index];
    }

    public virtual string SelectedText {
      get { return SyntaxEdit.Selection.SelectedText; }
    }

    /// <summary>
    /// Scrolls the rectangle's location into view unless the rectangle is empty, then applies it as
    /// a stream selection of the active view.
    /// </summary>
    public Rectangle Selection {
      get { return SyntaxEdit.Selection.SelectionRect; }
      set {
        if (value != Rectangle.Empty)
          SyntaxEdit.MakeVisible(value.Location, true);
        SyntaxEdit.Selection.SetSelection(SelectionType.Stream, value);
      }
    }

    public virtual ITextMarkerCollection Markers {
      get { return textMarkers; }
    }

    /// <summary>
    /// Appends to the main edit and always reports success.
    /// </summary>
    public virtual bool AppendText(string text) {
      syntaxEdit.AppendText(text);
      return true;
    }

    /// <summary>
    /// Replaces everything from (0, 0) to the end of the last line, with points given as (column,
    /// line). For 3 lines whose last has 7 characters the end is (7, 2). The six-argument
    /// OnTextChanged checks the suppress flag, so TextChanged, Changed and the control's
    /// TextChanged are not raised during the load. The flag's previous value is restored, so nested
    /// calls keep their own setting.
    /// </summary>
    public void InitializeText(string text) {
      bool savedSuppressTextChanged = suppressTextChangedEvents;
      suppressTextChangedEvents = true;
      try {
        ReplaceText(new Point(0, 0), new Point(GetLineLength(LinesCount - 1), LinesCount - 1), text);
      }
      finally {
        suppressTextChangedEvents = savedSuppressTextChanged;
      }
    }

    /// <summary>
    /// Points are (column, line) in the active view; always returns true, and ReloadText does the
    /// same replacement.
    /// </summary>
    public virtual bool ReplaceText(Point startPos, Point endPos, string text) {
      SyntaxEdit.ReplaceText(startPos, endPos, text);
      return true;
    }

    public virtual bool ReloadText(Point startPos, Point endPos, string text) {
      return ReplaceText(startPos, endPos, text);
    }

    /// <summary>
    /// Returns null for a span IsSpanValid rejects. Columns past a line's end are clamped to its
    /// length, and lines are joined with Environment.NewLine. Example: lines "abc" and "defg" with
    /// span (1,0)-(2,1) give "bc", a newline, then "de". On one line, "abc" with (1,0)-(5,0) gives
    /// "bc".
    /// </summary>
    public string GetSpanText(TextSpan span) {
      if (!IsSpanValid(span))
        return null;
      string result = string.Empty;
      if (span.Start.Y == span.End.Y) {
        string line = syntaxEdit.Lines[span.Start.Y];
        int startX = Math.Min(span.Start.X, line.Length);
        int count = Math.Min(span.End.X - startX, line.Length - startX);
        result = line.Substring(startX, count);
      }
      else {
        StringBuilder sb = new StringBuilder();
        for (int i = span.Start.Y; i <= span.End.Y; ++i) {
          string line = syntaxEdit.Lines[i];
          if (i == span.Start.Y)
            sb.Append(line.Substring(Math.Min(span.Start.X, line.Length)));
          else {
            sb.Append(Environment.NewLine);
            if (i == span.End.Y)
              sb.Append(syntaxEdit.Lines[i].Substring(0, Math.Min(span.End.X, line.Length)));
            else
              sb.Append(syntaxEdit.Lines[i]);
          }
        }
        result = sb.ToString();
      }
      return result;
    }

    bool IsSpanValid(TextSpan span) {
      if (span == null)
        return false;
      int linesCount = LinesCount;
      if (span.Start.Y < 0 || span.Start.Y >= linesCount || 
          span.End.Y < 0 || span.End.Y >= linesCount)
        return false;
      if (span.End.Y > span.Start.Y)
        return true;
      else if (span.End.Y == span.Start.Y)
        return (span.End.X >= span.Start.X);
      return false;
    }

    public virtual string CurrentWord {
      get { return SyntaxEdit.GetTextAtCursor(); }
    }

    /// <summary>
    /// Suspends display-line updates and then opens either a named compound action on a
    /// CustomTextSource or a plain update batch. It must be paired with FinishCompoundAction, which
    /// closes them in reverse order; the command handlers below call it in finally blocks.
    /// </summary>
    public void StartCompoundAction(string name) {
      syntaxEdit.DisplayLines.BeginUpdate();
      CustomTextSource source = syntaxEdit.Source as CustomTextSource;
      if (source != null)
        source.StartCompoundAction(name);
      else
        syntaxEdit.Source.BeginUpdate();
    }

    /// <summary>
    /// A non-empty selection has its updates held while the source and display lines are closed,
    /// and is released in finally even if closing throws.
    /// </summary>
    public virtual void FinishCompoundAction() {
      bool hasSelection = !syntaxEdit.Selection.IsEmpty;
      if (hasSelection)
        syntaxEdit.Selection.BeginUpdate();
      try {
        CustomTextSource source = syntaxEdit.Source as CustomTextSource;
        if (source != null)
          source.FinishCompoundAction();
        else
          syntaxEdit.Source.EndUpdate();
        syntaxEdit.DisplayLines.EndUpdate();
      }
      finally {
        if (hasSelection)
          syntaxEdit.Selection.EndUpdate();
      }
    }

    /// <summary>
    /// Created on first access over the main edit's source and reused afterwards; null while there
    /// is no edit.
    /// </summary>
    public object UndoManager {
      get {
        if (undoManager == null && syntaxEdit != null) {
          undoManager = new TextUndoManager(syntaxEdit.Source);
        }
        return undoManager;
      }
    }
    protected IHelpContext helpContext;

    public override IHelpContext HelpContext {
      get {
        if (helpContext == null)
          helpContext = CreateHelpContext();
        return helpContext;
      }
    }

    /// <summary>
    /// Set through the "IsInitializing" property name; while true, the Text getter returns only the
    /// first line.
    /// </summary>
    bool isInitializing;
    /// <summary>
    /// Names of settings given explicit values through SetProperty, as queried by
    /// IsPropertyCustomized.
    /// </summary>
    private List<string> customizedProperties;
    #endregion Text properties, methods & events

    /// <summary>
    /// X is the column and Y the line in the active view; the setter scrolls the target into view
    /// before moving the caret there.
    /// </summary>
    public Point CaretPosition {
      get { return SyntaxEdit.Position; }
      set {
        SyntaxEdit.MakeVisible(value, true);
        SyntaxEdit.Position = value;
      }
    }

    /// <summary>
    /// Takes line before column but passes them to the edit in (column, line) order. The edit's
    /// TextToScreen yields client coordinates, which TextToScreen below converts to screen
    /// coordinates.
    /// </summary>
    public Point PosToClient(int line, int column) {
      return SyntaxEdit.TextToScreen(column, line);
    }

    public Point ClientToPos(int x, int y) {
      return SyntaxEdit.ScreenToText(x, y);
    }

    /// <summary>
    /// Returns (-1, -1) unless the hit test lands on text; otherwise the result is (column, line).
    /// </summary>
    public Point ScreenToText(int x, int y) {
      HitTestInfo hit = new HitTestInfo();
      SyntaxEdit.GetHitTest(x, y, hit);
      if (hit.HitTest != HitTest.Text)
        return new Point(-1, -1);
      return new Point(hit.Pos, hit.Line);
    }

    public Point TextToScreen(int x, int y) {
      Point clientPoint = SyntaxEdit.TextToScreen(x, y);
      return ClientToScreen(clientPoint);
    }

    /// <summary>
    /// Converts an absolute character offset in the source to (column, line); LineColumnToOffset
    /// does the reverse and takes the line first.
    /// </summary>
    public Point OffsetToLineColumn(int offset) {
      return SyntaxEdit.Source.AbsolutePositionToTextPoint(offset);
    }

    public int LineColumnToOffset(int line, int column) {
      return SyntaxEdit.Source.TextPointToAbsolutePosition(new Point(column, line));
    }

    bool allowSplitView;
    /// <summary>
    /// Starts true while useStatusBar starts false, so status bar updates begin only after Inplaced
    /// is set to false through SetProperty.
    /// </summary>
    bool inplaced = true;
    bool showErrorHints = true;
    bool allowBookmarks = true;

    /// <summary>
    /// Focuses the main edit even when a split view was the active one.
    /// </summary>
    public virtual void Activate() {
      syntaxEdit.Focus();
    }

    /// <summary>
    /// Try to load lines from file and return true if success
    /// </summary>
    public bool LoadFromFile(string fileName) {
      // Loads through the line list's IImport implementation; the casts throw InvalidCastException
      // if Lines does not implement IStringList and IImport.
      return ((IImport)(IStringList)Lines).LoadFile(fileName);
    }

    /// <summary>
    /// Try to load lines from file by specified encoding and return true if success
    /// </summary>
    bool ITextEditor.LoadFromFile(string fileName, Encoding encoding) {
      return ((IImport)(IStringList)Lines).LoadFile(fileName, encoding);
    }

    public double GetLineHeight() {
      return syntaxEdit.Painter.LineHeight;
    }

    /// <summary>
    /// All outputs stay 0 when the requested bar is null. Minimum, maximum and value come from the
    /// active view's scrollbar. visibleUnits is the number of lines that fit the height for
    /// vertical, and the characters that fit the width for horizontal.
    /// </summary>
    public void GetScrollInfo(bool vertical, out int minimum, out int maximum, out int position, out int visibleUnits) {
      minimum = 0; maximum = 0; position = 0; visibleUnits = 0;
      CustomSyntaxEdit editor = SyntaxEdit;
      if (vertical) {
        DevExpress.XtraEditors.ScrollBarBase sBar = editor.Scrolling.VScrollBar;
        if (sBar == null) return;
        minimum = sBar.Minimum;
        maximum = sBar.Maximum;
        position = sBar.Value;
        visibleUnits = editor.LinesInHeight;
      } else {
        DevExpress.XtraEditors.ScrollBarBase sBar = editor.Scrolling.HScrollBar;
        if (sBar == null) return;
        minimum = sBar.Minimum;
        maximum = sBar.Maximum;
        position = sBar.Value;
        visibleUnits = editor.CharsInWidth;
      }
    }

    public void SetScrollPosition(bool vertical, int position) {
      if (vertical)
        SyntaxEdit.Scrolling.WindowOriginY = position;
      else
        SyntaxEdit.Scrolling.WindowOriginX = position;
    }

    /// <summary>
    /// Centres the dialog on this editor and shows it modally with this control as owner.
    /// </summary>
    public DialogResult ShowWinFormsDialog(Form dialog) {
      dialog.StartPosition = FormStartPosition.CenterParent;
      return dialog.ShowDialog(this);
    }

    public bool IsValidText(Point position) {
      return syntaxEdit.IsValidText(position);
    }

    /// <summary>
    /// TextData holds one byte per character, and the byte minus 1 is the index into the scheme's
    /// styles, so a byte of 0 yields -1. A position equal to the line length reads the last
    /// character instead. Example: a byte of 3 gives style 2 when the scheme has at least 3 styles.
    /// -1 is returned for a missing line, an out-of-range position or an index outside the style
    /// list.
    /// </summary>
    public int GetLexerStyle(Point position) {
      ILexStyles styles = syntaxEdit.Lexer.Scheme.Styles;
      IStringItem item = ((IStringItemProvider)syntaxEdit.Lines).GetItem(position.Y);
      if (item != null) {
        if (position.X == item.String.Length)
          position.X--;
        if (position.X >= 0 && position.X < item.TextData.Length) {
          int style = (byte)item.TextData[position.X] - 1;
          if (style >= 0 && style < styles.Count)
            return style;
        }
      }
      return -1;
    }
    #endregion


    public event EventHandler Activated;

    /// <summary>
    /// Reports the active view's selection rectangle with Location as start and (Right, Bottom) as
    /// end.
    /// </summary>
    protected virtual void OnSelectionChanged() {
      if (SelectionChanged != null) {
        SelectionChanged(this, new TextSelectionChangedEventArgs(Selection.Location, new Point(Selection.Right, Selection.Bottom)));
      }
    }

    protected virtual void OnCaretPositionChanged(bool textChanged) {
      if (CaretPositionChanged != null)
        CaretPositionChanged(this, new CaretPositionChangedEventArgs(CaretPosition, textChanged));
    }

    /// <summary>
    /// Raises the detailed TextChanged with the reason stored on the active view, then resets that
    /// reason to Default so it does not carry over to the next change. Changed and the control's
    /// own TextChanged are raised next. All three are skipped while suppressTextChangedEvents is
    /// set. A call with every argument -1 carries no position details.
    /// </summary>
    protected virtual void OnTextChanged(int startLine, int startIndex, int oldEndLine, int oldEndIndex, int newEndLine, int newEndIndex) {
      if (!suppressTextChangedEvents) {
        if (TextChanged != null)
          TextChanged(this, new TextChangedEventArgs(startLine, startIndex, oldEndLine, oldEndIndex, newEndLine, newEndIndex, SyntaxEdit.TextChangedReason));
        SyntaxEdit.TextChangedReason = TextChangedReason.Default;
        OnChanged();
        OnTextChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Only the "Text" option group is handled: the navigation bar request and its hide-if-empty
    /// flag are reloaded and the scrollbar layout refreshed.
    /// </summary>
    void OptionsChanged(object sender, OptionsChangedEventArgs args) {
      if (args.OptionGroupId == "Text") {
        ShowNavigationBar = args.OptionGroup.GetValue<bool>("ShowNavigationBar");
        HideNavigationBarIfEmpty = args.OptionGroup.GetValue<bool>("HideNavigationBarIfEmpty");
        UpdateScrollBarsAppearance();
      }
    }
    /// <summary>
    /// Installs a procedure and returns the previous one. It picks the Unicode or ANSI entry point
    /// to match the window, and the Ptr variant in 64-bit processes (IntPtr.Size 8), where
    /// SetWindowLong cannot hold a pointer.
    /// </summary>
    IntPtr SetWndProc(IntPtr handle, UnsafeNativeMethods.WndProc wndProc) {
      if (UnsafeNativeMethods.IsWindowUnicode(handle)) {
        if (IntPtr.Size == 8)
          return UnsafeNativeMethods.SetWindowLongPtrW(handle, GWL_WNDPROC, wndProc);
        return UnsafeNativeMethods.SetWindowLongW(handle, GWL_WNDPROC, wndProc);
      } else {
        if (IntPtr.Size == 8)
          return UnsafeNativeMethods.SetWindowLongPtrA(handle, GWL_WNDPROC, wndProc);
        return UnsafeNativeMethods.SetWindowLongA(handle, GWL_WNDPROC, wndProc);
      }
    }

    /// <summary>
    /// Puts back a saved procedure pointer; in 32-bit processes it is narrowed to int for
    /// SetWindowLong.
    /// </summary>
    void SetWndProc(IntPtr handle, IntPtr wndProc) {
      if (UnsafeNativeMethods.IsWindowUnicode(handle)) {
        if (IntPtr.Size == 8)
          UnsafeNativeMethods.SetWindowLongPtrW(handle, GWL_WNDPROC, wndProc);
        else
          UnsafeNativeMethods.SetWindowLongW(handle, GWL_WNDPROC, (int)wndProc);
      } else {
        if (IntPtr.Size == 8)
          UnsafeNativeMethods.SetWindowLongPtrA(handle, GWL_WNDPROC, wndProc);
        else
          UnsafeNativeMethods.SetWindowLongA(handle, GWL_WNDPROC, (int)wndProc);
      }
    }

    /// <summary>
    /// Mouse button, double-click and move messages are first offered to MouseAction subscribers.
    /// If one sets Handled, the message is consumed by returning 0; otherwise it goes on to the
    /// saved procedure. The coordinates come from MousePosition, the cursor's screen position, not
    /// from lParam. Move events are always tagged with the left button.
    /// </summary>
    int SyntaxEditWndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) {
      try {
        switch (msg) {
          case WM_LBUTTONDBLCLK:
            if (OnMouseAction(new TextMouseEventArgs(TextMouseAction.DoubleClick, MouseButtons.Left, false, MousePosition.X, MousePosition.Y)))
              return 0;
            break;
          case WM_LBUTTONDOWN:
          case WM_LBUTTONUP:
            TextMouseAction textMouseAction = msg == WM_LBUTTONDOWN ? TextMouseAction.ButtonDown : TextMouseAction.ButtonUp;
            if (OnMouseAction(new TextMouseEventArgs(textMouseAction, MouseButtons.Left, false, MousePosition.X, MousePosition.Y)))
              return 0;
            break;
          case WM_RBUTTONDOWN:
          case WM_RBUTTONUP:
            TextMouseAction textMouseAction2 = msg == WM_RBUTTONDOWN ? TextMouseAction.ButtonDown : TextMouseAction.ButtonUp;
            if (OnMouseAction(new TextMouseEventArgs(textMouseAction2, MouseButtons.Right, false, MousePosition.X, MousePosition.Y)))
              return 0;
            break;
          case WM_MOUSEMOVE:
            if (OnMouseAction(new TextMouseEventArgs(TextMouseAction.Move, MouseButtons.Left, false, MousePosition.X, MousePosition.Y)))
              return 0;
            break;
          // The saved procedure handles focus first and only then is Activated raised, so
          // subscribers run after the view has processed WM_SETFOCUS.
          case WM_SETFOCUS:
            int prevResult = UnsafeNativeMethods.CallWindowProc(GetWndProcInfo(hWnd).PrevWndProc, hWnd, msg, wParam, lParam);
            OnActivated();
            return prevResult;
        }
      } catch (Exception ex) {
        // Exceptions from subscribers go to the shell's handler and the message returns 0, so
        // managed exceptions do not propagate into the native message loop.
        ServiceManager.HandleException(this, ex);
        return 0;
      }
      // Relies on a record existing for hWnd, which holds from HandleCreated until HandleDestroyed
      // removes it.
      return UnsafeNativeMethods.CallWindowProc(GetWndProcInfo(hWnd).PrevWndProc, hWnd, msg, wParam, lParam);
    }

    /// <summary>
    /// Linear search by each record's current handle; returns null when nothing matches.
    /// </summary>
    SyntaxEditsWndProcInfo GetWndProcInfo(IntPtr hWnd) {
      foreach (SyntaxEditsWndProcInfo info in lpPrevSyntaxEditsWndProc) {
        if (info.Editor.Handle == hWnd)
          return info;
      }
      return null;
    }

    void OnActivated() {
      if (Activated != null)
        Activated(this, EventArgs.Empty);
    }

    /// <summary>
    /// True only when there is at least one subscriber and the arguments come back marked Handled.
    /// </summary>
    bool OnMouseAction(TextMouseEventArgs e) {
      if (MouseAction != null) {
        MouseAction(this, e);
        return e.Handled;
      }
      return false;
    }

    #region ITextEditor Members

    /// <summary>
    /// Yields every view sharing the source, main edit and split views alike, each cast to Control.
    /// </summary>
    public IEnumerable<Control> Editors {
      get {
        foreach (ISyntaxEdit edit in syntaxEdit.Source.Edits) {
          yield return (Control)edit;
        }
      }
    }

    public bool IsBlockSelection {
      get {
        return SyntaxEdit.Selection.SelectionType == SelectionType.Block;
      }
    }

    public Control ActiveEditor {
      get { return SyntaxEdit; }
    }

    public event EventHandler<ControlEventArgs> SplitEditorAdded;

    #endregion

    #region ITextEditor Members

    /// <summary>
    /// Redraws the editor's client area.
    /// </summary>
    public void Redraw(bool immediately) {
      // Refresh repaints synchronously, while Invalidate only queues a repaint for the next paint
      // cycle.
      if (immediately)
        SyntaxEdit.Refresh();
      else
        SyntaxEdit.Invalidate();
    }

    public Point ClientToScreen(Point p) {
      return SyntaxEdit.PointToScreen(p);
    }

    public Point ScreenToClient(Point p) {
      return SyntaxEdit.PointToClient(p);
    }

    /// <summary>
    /// Converts a point in the active view's display-line coordinates to a text position.
    /// </summary>
    public Point DisplayPointToRealPoint(Point p) {
      return SyntaxEdit.DisplayLines.DisplayPointToPoint(p);
    }

    /// <summary>
    /// Clears the main edit's selection only; does nothing without an edit or selection object.
    /// </summary>
    public void ResetSelection() {
      if (syntaxEdit != null && syntaxEdit.Selection != null)
        syntaxEdit.Selection.Clear();
    }

    #endregion

    /// <summary>
    /// Creates the components container that Dispose releases.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      this.SuspendLayout();
      // 
      // TextEditor
      // 
      this.Dock = System.Windows.Forms.DockStyle.Fill;
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "TextEditor";
      this.TabIndex = 0;
      this.ResumeLayout(false);
    }

    #region ICommands Handlers

    /// <summary>
    /// Command library names passed to RegisterCommandHandlers.
    /// </summary>
    const string StandardLib = "Standard";
    const string TextEditorLib = "TextEditor";

    #region Basic commands

    /// <summary>
    /// Sends the Delete key to the active view. Its update handler is SelectAll_Update, so Delete
    /// is enabled whenever there is text.
    /// </summary>
    void EditDelete_Invoke(ICommand command, ref CommandStatus status, object instance) {
      SyntaxEdit.ProcessKey(Keys.Delete);
    }

    void SelectAll_Invoke(ICommand command, ref CommandStatus status, object instance) {
      SyntaxEdit.SelectAll();
    }

    /// <summary>
    /// Enabled only when the editor has text.
    /// </summary>
    void SelectAll_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Visible = true;
      command.Enabled = !IsEmpty;
    }

    void Print_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Visible = command.Enabled = true;
    }

    /// <summary>
    /// With a document attached, its name becomes the centred page header and, without extension,
    /// the print job name; a failure to derive the job name is ignored. Colors and syntax are
    /// always turned on, and printing runs only if the dialog returns OK. A Win32Exception with the
    /// success message is swallowed and other Win32 errors rethrown; an invalid printer is rethrown
    /// as a MessageException with the same text.
    /// </summary>
    void Print_Invoke(ICommand command, ref CommandStatus status, object instance) {
      try {
        if (Document != null) {
          string documentName = Document.Name;
          PageHeader header = new PageHeader();
          header.CenterText = documentName;
          syntaxEdit.Printing.Header = header;

          try {
            string docName = Path.GetFileNameWithoutExtension(documentName);
            syntaxEdit.Printing.PrintDocument.DocumentName = docName;
          } catch {
          }
        }
        syntaxEdit.Printing.Options |= PrintOptions.UseColors | PrintOptions.UseSyntax;
        if (syntaxEdit.Printing.ExecutePrintDialog(ServiceManager.Windows.DialogOwner) == DialogResult.OK) {
          syntaxEdit.Printing.Print();
        }
      } catch (Win32Exception ex) {
        if (ex.Message != "The operation completed successfully")
          throw;
      } catch (InvalidPrinterException ex) {
        throw new MessageException(ex.Message, ex);
      }
    }
    #endregion

    #region TextEditor commands

    #region Goto

    void GoTo_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = command.Visible = true;
    }

    /// <summary>
    /// The dialog gets the zero-based caret line and the line count; the line it returns is passed
    /// to the active view's MoveToLine.
    /// </summary>
    void GoTo_Invoke(ICommand command, ref CommandStatus status, object instance) {
      GotoLineForm gotoForm = new GotoLineForm();
      gotoForm.CurrentLine = CaretPosition.Y;
      gotoForm.LinesNumber = syntaxEdit.Lines.Count;
      if (gotoForm.ShowDialog(this) == DialogResult.OK) {
        SyntaxEdit.MoveToLine(gotoForm.CurrentLine);
      }
    }
    #endregion

    #region Edit
    void LineCut_Invoke(ICommand command, ref CommandStatus status, object instance) {
      if (SyntaxEdit.Lines.Count == 1 && SyntaxEdit.Lines[0].Length == 0)
        return;

      StartCompoundAction(TextEditorSR.CutLine);
      try {
        if (CaretPosition.Y == SyntaxEdit.Lines.Count - 1) {
          Rectangle r;
          int lineIndex = CaretPosition.Y - 1;
          if (lineIndex < 0) {
            r = new Rectangle(0, 0, SyntaxEdit.DisplayLines.Lines[0].Length, 0);
          } else {
            int x = SyntaxEdit.DisplayLines.Lines[lineIndex].Length;
            r = new Rectangle(x, lineIndex, SyntaxEdit.DisplayLines.Lines[lineIndex + 1].Length, 1);
          }
          CaretPosition = r.Location;
          SyntaxEdit.Selection.SetSelection(SelectionType.Stream, r);
          SyntaxEdit.Selection.Cut();
        } else
          SyntaxEdit.Selection.CutLine();
      }
      finally {
        FinishCompoundAction();
      }
    }

    /// <summary>
    /// Editing commands are disabled for read-only editors.
    /// </summary>
    void LineCut_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = !ReadOnly;
    }

    void ChangeCase_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = !ReadOnly;
    }

    void MakeUpper_Invoke(ICommand command, ref CommandStatus status, object instance) {
      StartCompoundAction(TextEditorSR.ChangeCaseAction);
      try {
        SyntaxEdit.Selection.UpperCase();
      }
      finally {
        FinishCompoundAction();
      }
    }

    void MakeLower_Invoke(ICommand command, ref CommandStatus status, object instance) {
      StartCompoundAction(TextEditorSR.ChangeCaseAction);
      try {
        SyntaxEdit.Selection.LowerCase();
      }
      finally {
        FinishCompoundAction();
      }
    }

    /// <summary>
    /// Also requires focus, and Focused reports the main edit's focus rather than a split view's.
    /// </summary>
    void Indent_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = !ReadOnly && Focused;
    }

    void DecreaseIndent_Invoke(ICommand command, ref CommandStatus status, object instance) {
      IndentBlock(false);
    }

    void IncreaseIndent_Invoke(ICommand command, ref CommandStatus status, object instance) {
      IndentBlock(true);
    }

    /// <summary>
    /// Indents or unindents as a named compound action; if text is still selected afterwards, the
    /// selection is extended to whole lines.
    /// </summary>
    void IndentBlock(bool increase) {
      string name = increase ? TextEditorSR.IncreaseIndentAction : TextEditorSR.DecreaseIndentAction;
      StartCompoundAction(name);
      try {
        CustomSyntaxEdit syntaxEdit = SyntaxEdit;
        if (increase)
          syntaxEdit.Selection.Indent();
        else
          syntaxEdit.Selection.UnIndent();
        if (!syntaxEdit.Selection.IsEmpty)
          syntaxEdit.ExtendSelectionToLines();
      }
      finally {
        FinishCompoundAction();
      }
    }
    #endregion

    #region Bookmarks
    /// <summary>
    /// Toggles on the main edit, not the active split view.
    /// </summary>
    void ToggleBookmark_Invoke(ICommand command, ref CommandStatus status, object instance) {
      syntaxEdit.ToggleBookmark();
    }

    /// <summary>
    /// Hidden entirely when bookmarks are disallowed. Otherwise it is enabled only if the editor is
    /// writable, the shell's main window is enabled and focus lies within this control.
    /// </summary>
    void ToggleBookmark_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Visible = allowBookmarks;
      if (allowBookmarks)
        command.Enabled = !ReadOnly && UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle) && ContainsFocus;
    }

    void PrevBookmark_Invoke(ICommand command, ref CommandStatus status, object instance) {
      syntaxEdit.Source.BookMarks.GotoPrevBookMark();
    }

    /// <summary>
    /// Navigation and clearing need a writable editor and at least one bookmark in the source.
    /// </summary>
    void Bookmark_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = !ReadOnly && Bookmarks.Count > 0;
    }

    void NextBookmark_Invoke(ICommand command, ref CommandStatus status, object instance) {
      syntaxEdit.Source.BookMarks.GotoNextBookMark();
    }

    void ClearBookmarks_Invoke(ICommand command, ref CommandStatus status, object instance) {
      syntaxEdit.Source.BookMarks.ClearAllBookMarks();
    }
    #endregion

    #region Options

    /// <summary>
    /// These toggles flip the global "Text" option values rather than changing the edit directly.
    /// </summary>
    void EditShowLineNumbers_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = true;
      command.Checked = command.Enabled && (bool)ServiceManager.Options.GetValue("Text", "ShowLineNumbers");
    }

    void EditShowLineNumbers_Invoke(ICommand command, ref CommandStatus status, object instance) {
      bool show = (bool)ServiceManager.Options.GetValue("Text", "ShowLineNumbers");
      ServiceManager.Options.SetValue("Text", "ShowLineNumbers", !show);
    }

    void EditViewSpaces_Update(ICommand command, ref CommandStatus status, object instance) {
      // White-space viewing is enabled only while the shell's active window is a document window.
      command.Enabled = ServiceManager.Windows.ActiveWindow is IDocumentWindow;
      command.Checked = command.Enabled && (bool)ServiceManager.Options.GetValue("Text", "ShowWhiteSpaces");
    }

    void EditViewSpaces_Invoke(ICommand command, ref CommandStatus status, object instance) {
      bool visible = (bool)ServiceManager.Options.GetValue("Text", "ShowWhiteSpaces");
      ServiceManager.Options.SetValue("Text", "ShowWhiteSpaces", !visible);
    }

    void EditWordWrap_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = true;
      command.Checked = command.Enabled && (bool)ServiceManager.Options.GetValue("Text", "WordWrap");
    }

    void EditWordWrap_Invoke(ICommand command, ref CommandStatus status, object instance) {
      bool wrap = (bool)ServiceManager.Options.GetValue("Text", "WordWrap");
      ServiceManager.Options.SetValue("Text", "WordWrap", !wrap);
    }

    /// <summary>
    /// ModifyFontSize gets +1 or -1 to step the size, and 0 from the reset command.
    /// </summary>
    void IncrementFontSize_Invoke(ICommand command, ref CommandStatus status, object instance) {
      syntaxEdit.ModifyFontSize(1);
    }

    void DecrementFontSize_Invoke(ICommand command, ref CommandStatus status, object instance) {
      syntaxEdit.ModifyFontSize(-1);
    }

    void SetDefaultFontSize_Invoke(ICommand command, ref CommandStatus status, object instance) {
      syntaxEdit.ModifyFontSize(0);
    }
    #endregion
    #endregion

    #endregion
    /// <summary>
    /// Once-only guards: the first split in each direction hooks the new view's events, and later
    /// splits in that direction no longer do.
    /// </summary>
    bool canSubscribeHorz = true;
    bool canSubscribeVert = true;
    #region Protected Members
    /// <summary>
    /// Handles the main edit's horizontal split: the new view is hooked the first time, announced
    /// through SplitEditorAdded, and focused; VertSplitEditor does the same for vertical splits.
    /// </summary>
    void HorzSplitEditor(object sender, EventArgs e) {
      CustomSyntaxEdit newEditor = syntaxEdit.HorzSplitEdit as CustomSyntaxEdit;
      if (newEditor != null && canSubscribeHorz) {
        InitSplitEditor(newEditor);
      }
      canSubscribeHorz = false;
      if (newEditor != null)
        newEditor.Focus();
    }
    void VertSplitEditor(object sender, EventArgs e) {
      CustomSyntaxEdit newEditor = syntaxEdit.VertSplitEdit as CustomSyntaxEdit;
      if (newEditor != null && canSubscribeVert) {
        InitSplitEditor(newEditor);
      }
      canSubscribeVert = false;
      if (newEditor != null)
        newEditor.Focus();
    }

    /// <summary>
    /// Events are hooked before SplitEditorAdded fires, so subscribers receive a view that already
    /// forwards its input.
    /// </summary>
    void InitSplitEditor(CustomSyntaxEdit splitEdit) {
      SubscribeEditorEvents(splitEdit);
      OnSplitEditorAdded(splitEdit);
    }
    void OnSplitEditorAdded(Control splitEditor) {
      if (SplitEditorAdded != null && splitEditor != null) {
        SplitEditorAdded(this, new ControlEventArgs(splitEditor));
      }
    }

    /// <summary>
    /// Exceptions thrown by TextPainted handlers are traced and swallowed so painting continues;
    /// the rectangle passed is empty, not the paint clip.
    /// </summary>
    void syntaxEdit_Paint(object sender, PaintEventArgs e) {
      if (TextPainted != null) {
        try {
          TextPainted(this, new TextPaintEventArgs(this, sender, e.Graphics, Rectangle.Empty));
        } catch (Exception ex) {
          Tracer.WriteException(ex);
        }
      }
    }

    /// <summary>
    /// Accepts only position notifications with a concrete reason; None, Other and arguments of
    /// other types are ignored.
    /// </summary>
    bool CheckTextReason(PositionChangedEventArgs pa) {
      return pa != null && (pa.Reason != UpdateReason.None && pa.Reason != UpdateReason.Other);
    }

    /// <summary>
    /// Rejects DeleteBlock notifications with both deltas 0; every other reason passes.
    /// </summary>
    bool CheckDeleteDeltas(PositionChangedEventArgs pa) {
      return (pa != null && (pa.Reason != UpdateReason.DeleteBlock || pa.DeltaX != 0 || pa.DeltaY != 0));
    }

    /// <summary>
    /// One change notification together with the caret as it was on arrival;
    /// OnTextChanged(EditAction) derives the reported range from that caret.
    /// </summary>
    class EditAction {
      public EditAction(PositionChangedEventArgs args, Point caretPos) {
        this.Details = args;
        this.CaretPosition = caretPos;
      }
      public PositionChangedEventArgs Details { get; private set; }
      public Point CaretPosition { get; private set; }
    }

    /// <summary>
    /// Two-slot queue. currentAction waits to be sent, and previosAction remembers the last action
    /// sent or displaced so the next one can be judged by its reason. AddAction overwrites a
    /// pending action, moving it to the previous slot without sending it.
    /// </summary>
    class EditActionsPackage {
      EditAction currentAction;
      EditAction previosAction;

      public EditActionsPackage() { }

      public EditAction ActionToSend {
        get { return currentAction; }
      }

      public bool Empty {
        get { return currentAction == null; }
      }

      /// <summary>
      /// Other when nothing is remembered, which never matches the Break test in
      /// DetectAutoIndentation.
      /// </summary>
      public UpdateReason PreviousEditReason {
        get {
          if (previosAction == null)
            return UpdateReason.Other;
          return previosAction.Details.Reason;
        }
      }

      public void AddAction(EditAction action) {
        if (currentAction != null)
          previosAction = currentAction;
        currentAction = action;
      }

      public void Clear() {
        currentAction = null;
        previosAction = null;
      }

      public void ReleaseCurrentAction() {
        previosAction = currentAction;
        currentAction = null;
      }
    }

    EditActionsPackage editPackage = new EditActionsPackage();

    /// <summary>
    /// The pending action may be sent when no update batch is open, or when a CustomTextSource
    /// batch has a reason other than Other; otherwise it stays queued.
    /// </summary>
    bool NeedSendPrevAction() {
      if (syntaxEdit.Source.UpdateCount == 0)
        return true;
      CustomTextSource source = syntaxEdit.Source as CustomTextSource;
      return (source != null && source.UpdateReason != UpdateReason.Other);
    }

    /// <summary>
    /// Receives the edit's TextChanged. First the previous pending action is sent if allowed, then
    /// this notification is queued if it has a concrete reason and is not an empty block delete.
    /// Once no update batch is open, the queue is flushed and cleared. If that last flush finds no
    /// pending action, a TextChanged with all positions -1 is raised so listeners still learn of
    /// the change.
    /// </summary>
    internal void OnTextChanged(object sender, EventArgs e) {
      if (NeedSendPrevAction()) {
        SendAction();
      }
      PositionChangedEventArgs pa = e as PositionChangedEventArgs;
      if (CheckTextReason(pa) && CheckDeleteDeltas(pa)) {
        editPackage.AddAction(new EditAction(pa, CaretPosition));       
      }
      if (syntaxEdit.Source.UpdateCount == 0) {
        if (!SendAction() && editPackage.Empty) {
          OnTextChanged(-1, -1, -1, -1, -1, -1);
        }
        editPackage.Clear();
      }
    }

    /// <summary>
    /// Sends the pending action unless DetectAutoIndentation filters it, and moves it to the
    /// previous slot either way; returns whether an action was pending, even if it was filtered.
    /// </summary>
    bool SendAction() {
      EditAction currentEdit = editPackage.ActionToSend;
      if (currentEdit != null && !DetectAutoIndentation(currentEdit, editPackage.PreviousEditReason)) {
        OnTextChanged(currentEdit);
      }
      editPackage.ReleaseCurrentAction();
      return currentEdit != null;
    }

    /// <summary>
    /// Judges the change that follows a line break (previous reason Break). An Insert is still
    /// sent, but its reason is changed to None so the event reports Default. A DeleteBlock is
    /// suppressed. Any other case is sent unchanged.
    /// </summary>
    bool DetectAutoIndentation(EditAction currentEdit, UpdateReason lastReason) {
      if (lastReason == UpdateReason.Break) {
        if (currentEdit.Details.Reason == UpdateReason.Insert) {
          currentEdit.Details.Reason = UpdateReason.None;
        }
        else if (currentEdit.Details.Reason == UpdateReason.DeleteBlock) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// For deletions, start, old end and new end are all the caret saved with the action. For other
    /// reasons, start and old end are that caret and the new end is the caret moved by the deltas.
    /// Example: 3 characters typed at (5, 2) with DeltaX 3 give start (5, 2), old end (5, 2) and
    /// new end (8, 2). The reason is Undo while the source is in undo state, and otherwise is
    /// mapped from the edit reason, with a line break reported as Paste.
    /// </summary>
    void OnTextChanged(EditAction currentEdit) {
      Point oldCaretPos = currentEdit.CaretPosition;
      Point startPos, endPos;
      Point newCaretPos = oldCaretPos;
      endPos = oldCaretPos;
      startPos = oldCaretPos;
      if (currentEdit.Details.Reason == UpdateReason.Delete || currentEdit.Details.Reason == UpdateReason.DeleteBlock)
        endPos.Offset(-currentEdit.Details.DeltaX, -currentEdit.Details.DeltaY);
      else
        newCaretPos.Offset(currentEdit.Details.DeltaX, currentEdit.Details.DeltaY);
      if (currentEdit.Details.Reason == UpdateReason.Break || currentEdit.Details.Reason == UpdateReason.Insert || currentEdit.Details.Reason == UpdateReason.InsertBlock)
        startPos = endPos;
      if ((SyntaxEdit.Source.State & NotifyState.Undo) == NotifyState.Undo) {
        SyntaxEdit.TextChangedReason = TextChangedReason.Undo;
      } else {
        switch (currentEdit.Details.Reason) {
          case UpdateReason.Insert:
            SyntaxEdit.TextChangedReason = TextChangedReason.Insert;
            break;
          case UpdateReason.Delete:
          case UpdateReason.UnBreak:
          case UpdateReason.DeleteBlock:
            SyntaxEdit.TextChangedReason = TextChangedReason.Delete;
            break;
          case UpdateReason.Break:
            SyntaxEdit.TextChangedReason = TextChangedReason.Paste;
            break;
          default:
            SyntaxEdit.TextChangedReason = TextChangedReason.Default;
            break;
        }
      }
      OnTextChanged(startPos.Y, startPos.X, oldCaretPos.Y, oldCaretPos.X, newCaretPos.Y, newCaretPos.X);
    }

    /// <summary>
    /// Drag events are re-raised with this control as sender.
    /// </summary>
    void syntaxEdit_DragOver(object sender, DragEventArgs e) {
      if (DragOverEditor != null)
        DragOverEditor(this, e);
    }
    void syntaxEdit_DragDrop(object sender, DragEventArgs e) {
      if (DragDropEditor != null)
        DragDropEditor(this, e);
    }
    void syntaxEdit_SourceStateChanged(object sender, NotifyEventArgs e) {
      OnSourceStateChanged(e);
    }
    /// <summary>
    /// Key events of every view are replayed as this control's own KeyDown and KeyUp, which the
    /// explicit ITextEditor key events below subscribe to.
    /// </summary>
    void syntaxEdit_KeyDown(object sender, KeyEventArgs e) {
      this.OnKeyDown(e);
    }
    void syntaxEdit_KeyUp(object sender, KeyEventArgs e) {
      this.OnKeyUp(e);
    }
    void syntaxEdit_KeyboardInputChanged(object sender, EventArgs e) {
      if (KeyPressed != null)
        KeyPressed(this, EventArgs.Empty);
    }
    /// <summary>
    /// Unlike the other forwarders, KeyPressing keeps the originating view as sender.
    /// </summary>
    void editor_KeyPressing(object sender, KeyPressEventArgs e) {
      if (KeyPressing != null)
        KeyPressing(sender, e);
    }
    #endregion
    #region ILineStylesProvider Members

    /// <summary>
    /// Styles are looked up on the main edit by name, and unknown names are ignored.
    /// </summary>
    void ILineStylesProvider.SetLineStyleBackColor(string name, System.Drawing.Color backColor) {
      int index = syntaxEdit.LineStyles.IndexOfName(name);
      if (index < 0)
        return;
      syntaxEdit.LineStyles[index].BackColor = backColor;
    }

    void ILineStylesProvider.SetLineStyleForeColor(string name, System.Drawing.Color foreColor) {
      int index = syntaxEdit.LineStyles.IndexOfName(name);
      if (index < 0)
        return;
      syntaxEdit.LineStyles[index].ForeColor = foreColor;
    }

    /// <summary>
    /// New styles are added with Color.Empty as the extra color argument and
    /// LineStyleOptions.BeyondEol; the index comes from the style list.
    /// </summary>
    int ILineStylesProvider.AddLineStyle(string name, Color foreColor, Color backColor, int imageIndex) {
      return syntaxEdit.LineStyles.AddLineStyle(name, foreColor, backColor, Color.Empty, imageIndex, LineStyleOptions.BeyondEol);
    }
    #endregion

    /// <summary>
    /// Snapshot of the main edit only.
    /// </summary>
    public System.Drawing.Bitmap GetScreenshot() {
      return syntaxEdit.CreateSnapshot();
    }
    /// <summary>
    /// Maps the interface events onto the control's own KeyUp and KeyDown, which receive the
    /// forwarded key events from every view.
    /// </summary>
    event KeyEventHandler ITextEditor.KeyUp {
      add {
        base.KeyUp += value;
      }
      remove {
        base.KeyUp -= value;
      }
    }
    event KeyEventHandler ITextEditor.KeyDown {
      add {
        base.KeyDown += value;
      }
      remove {
        base.KeyDown -= value;
      }
    }
  }
}
