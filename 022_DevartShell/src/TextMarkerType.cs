namespace Devart.Shell;

public enum TextMarkerType
{
    Invisible,
    CallReturn,
    CompileError,
    CurrentStatement,
    Bookmark,
    Breakpoint,
    BreakpointDisabled,
    BreakpointInvalid,
    BreakpointBinding,
    RuntimeError,
    SyntaxError,
    Warning,
    SelectedLine,
    RefactoringOn,
    RefactoringOff,
    ModifiedBlock,
    MissingBlock,
    NewBlock,
    ReadOnly,
    ActiveSelection,
    InactiveSelection,
    DimmedText,
    NavigableSnippetLiteral,
    DependentSnippetLiteral,
    HighlightOccurrences
}
