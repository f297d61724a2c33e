/*
 * Property-name keys for a text editor, held as public string consts. Every one except
 * AllowSplitView takes its own identifier through nameof, so its value is the name exactly as
 * spelled, case included: WordWrap is "WordWrap". Renaming a constant therefore changes its key as
 * well. Because const values are copied into referencing assemblies when those assemblies compile,
 * they keep the old text until they are rebuilt.
 */
namespace Devart.Shell.Common;

public static class TextEditorProperty
{
    public const string AllowOutlining = nameof(AllowOutlining);
    public const string AcceptTabs = nameof(AcceptTabs);
    public const string AllowUndo = nameof(AllowUndo);
    public const string BackColor = nameof(BackColor);
    public const string ForeColor = nameof(ForeColor);
    public const string BorderVisible = nameof(BorderVisible);
    public const string Font = nameof(Font);
    public const string TextBuffer = nameof(TextBuffer);
    public const string GutterVisible = nameof(GutterVisible);
    public const string GutterWidth = nameof(GutterWidth);
    public const string HoldCaret = nameof(HoldCaret);
    public const string NavigateBeyondEol = nameof(NavigateBeyondEol);
    public const string NavigateOptions = nameof(NavigateOptions);
    public const string SelectWordEnabled = nameof(SelectWordEnabled);
    public const string WordWrap = nameof(WordWrap);
    public const string DrawLineModifiers = nameof(DrawLineModifiers);
    public const string DrawStatementContours = nameof(DrawStatementContours);
    /// <summary>
    /// Inside this class the simple name ScrollBars means this constant and hides the ScrollBars
    /// enum of the enclosing Devart.Shell namespace, so code added here must write
    /// Devart.Shell.ScrollBars to reach the enum.
    /// </summary>
    public const string ScrollBars = nameof(ScrollBars);
    public const string ShowNavigationBar = nameof(ShowNavigationBar);
    public const string HideNavigationBarIfEmpty = nameof(HideNavigationBarIfEmpty);
    public const string AllowNavigationBar = nameof(AllowNavigationBar);
    public const string PopupMenuBar = nameof(PopupMenuBar);
    public const string Inplaced = nameof(Inplaced);
    /// <summary>
    /// Takes a literal rather than nameof, so its value is "AllowSplit", the same string AllowSplit
    /// below holds; both constants name one key.
    /// </summary>
    public const string AllowSplitView = "AllowSplit";
    public const string ShowErrorHints = nameof(ShowErrorHints);
    public const string AllowBookmarks = nameof(AllowBookmarks);
    public const string AllowLineBookmarks = nameof(AllowLineBookmarks);
    public const string ShowLineNumbers = nameof(ShowLineNumbers);
    public const string LineHeight = nameof(LineHeight);
    public const string TextAreaHeight = nameof(TextAreaHeight);
    public const string CornerPanel = nameof(CornerPanel);
    public const string ClientSize = nameof(ClientSize);
    public const string VisibleScrollBars = nameof(VisibleScrollBars);
    public const string IsVerticalScrollBarInChars = nameof(IsVerticalScrollBarInChars);
    public const string IsCaretChangedAfterModifications = nameof(IsCaretChangedAfterModifications);
    public const string DoubleBuffer = nameof(DoubleBuffer);
    public const string ViewWhiteSpaces = nameof(ViewWhiteSpaces);
    public const string EolSymbol = nameof(EolSymbol);
    public const string HasRightBorderLine = nameof(HasRightBorderLine);
    public const string HighlightCurrentLine = nameof(HighlightCurrentLine);
    // Members the shell controls (024) use.
    public const string AllowSplit = nameof(AllowSplit);
}
