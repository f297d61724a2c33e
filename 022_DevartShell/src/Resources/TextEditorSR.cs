/*
 * Text-editor captions, command texts, tooltips, option-page names, colour-item names and
 * undo-action names, each a fixed English literal from a get-only static property. Most commands
 * come as a caption and tooltip pair, a *CmdText key with a *CmdTooltip or *CmdToolTip key; both
 * suffix spellings occur and are distinct names. Only GotoLineForm_LineRangeCaptionFormat carries
 * placeholders; every other entry is shown unformatted.
 */
namespace Devart.Shell
{
  /// <summary>
  /// Strings of the text editor (missing resource data, written as plain English text). Keys are
  /// also looked up by name through the Resource/Name pairs of attributes.
  /// </summary>
  public static class TextEditorSR
  {
    /// <summary>
    /// OptionsForm_TextEditor, UserSettings_TextEditorCaption and ContextTextEditor all return
    /// "Text Editor" yet are separate keys, so a change to one leaves the others as they are.
    /// </summary>
    public static string OptionsForm_TextEditor { get { return "Text Editor"; } }
    public static string UserSettings_TextEditorCaption { get { return "Text Editor"; } }
    public static string UserSettings_TextEditorDescription { get { return "Settings of the text editor."; } }
    // Keys the shell controls (024) use.
    public static string BorderColor_Text { get { return "Border Color"; } }
    /// <summary>
    /// No entry in this class contains an ampersand, so none of these captions defines an access
    /// key when shown in a Windows Forms menu or button.
    /// </summary>
    public static string ChangeCaseAction { get { return "Change Case"; } }
    public static string CommentBlockAction { get { return "Comment Block"; } }
    public static string ContextTextEditor { get { return "Text Editor"; } }
    public static string CutLine { get { return "Cut Line"; } }
    public static string DecreaseIndentAction { get { return "Decrease Indent"; } }
    public static string EditAdvancedBar_DisplayName { get { return "Text Editor Advanced"; } }
    public static string EditBookmarksBar_DisplayName { get { return "Text Editor Bookmarks"; } }
    /// <summary>
    /// Bookmark, indent and format-document commands spell their tooltip suffix ToolTip while the
    /// font-size, outlining, goto, case, spaces, word-wrap and line-number commands spell it
    /// Tooltip; C# names and lookups by name are case-sensitive, so callers must use the exact
    /// spelling.
    /// </summary>
    public static string EditClearBookmarksCmdText { get { return "Clear Bookmarks"; } }
    public static string EditClearBookmarksCmdToolTip { get { return "Clear bookmarks"; } }
    public static string EditDecreaseIndentCmdText { get { return "Decrease Indent"; } }
    public static string EditDecreaseIndentCmdToolTip { get { return "Decrease indent"; } }
    public static string EditDecrementFontSizeCmdText { get { return "Decrement Font Size"; } }
    public static string EditDecrementFontSizeCmdTooltip { get { return "Decrement font size"; } }
    public static string EditGotoCmdText { get { return "Goto"; } }
    public static string EditGotoCmdTooltip { get { return "Goto"; } }
    public static string EditIncreaseIndentCmdText { get { return "Increase Indent"; } }
    public static string EditIncreaseIndentCmdToolTip { get { return "Increase indent"; } }
    public static string EditIncrementFontSizeCmdText { get { return "Increment Font Size"; } }
    public static string EditIncrementFontSizeCmdTooltip { get { return "Increment font size"; } }
    public static string EditMakeLowerCmdText { get { return "Make Lower"; } }
    public static string EditMakeLowerCmdTooltip { get { return "Make lower"; } }
    public static string EditMakeUpperCmdText { get { return "Make Upper"; } }
    public static string EditMakeUpperCmdTooltip { get { return "Make upper"; } }
    public static string EditNextBookmarkCmdText { get { return "Next Bookmark"; } }
    public static string EditNextBookmarkCmdToolTip { get { return "Next bookmark"; } }
    public static string EditOutliningBar_DisplayName { get { return "Text Editor Outlining"; } }
    public static string EditPrevBookmarkCmdText { get { return "Prev Bookmark"; } }
    public static string EditPrevBookmarkCmdToolTip { get { return "Prev bookmark"; } }
    public static string EditSetDefaulFontSizeCmdTooltip { get { return "Set the default font size"; } }
    public static string EditSetDefaultFontSizeCmdText { get { return "Set Default Font Size"; } }
    public static string EditStartOutliningCmdText { get { return "Start Outlining"; } }
    public static string EditStartOutliningCmdTooltip { get { return "Start outlining"; } }
    public static string EditStopOutliningCmdText { get { return "Stop Outlining"; } }
    public static string EditStopOutliningCmdTooltip { get { return "Stop outlining"; } }
    public static string EditToggleAllOutliningCmdText { get { return "Toggle All Outlining"; } }
    public static string EditToggleAllOutliningCmdTooltip { get { return "Toggle all outlining"; } }
    public static string EditToggleBookmarkCmdText { get { return "Toggle Bookmark"; } }
    public static string EditToggleBookmarkCmdToolTip { get { return "Toggle bookmark"; } }
    public static string EditToggleExpansionCmdText { get { return "Toggle Expansion"; } }
    public static string EditToggleExpansionCmdTooltip { get { return "Toggle expansion"; } }
    public static string EditViewSpacesCmdText { get { return "View Spaces"; } }
    public static string EditViewSpacesCmdTooltip { get { return "View spaces"; } }
    public static string EditWordWrapCmdText { get { return "Word Wrap"; } }
    public static string EditWordWrapCmdTooltip { get { return "Word wrap"; } }
    public static string ForeColor_Text { get { return "Fore Color"; } }
    public static string FormatDocumentCmdText { get { return "Format Document"; } }
    public static string FormatDocumentCmdToolTip { get { return "Format document"; } }
    /// <summary>
    /// GotoLineForm_EmptyTextWarning has no placeholder, while the range caption that follows needs
    /// two arguments.
    /// </summary>
    public static string GotoLineForm_EmptyTextWarning { get { return "Enter a line number."; } }
    /// <summary>
    /// Two arguments are placed in order: string.Format with 1 and 250 gives "Line number (1 -
    /// 250):". The parentheses, hyphen and colon are literal; a literal brace would need doubling.
    /// </summary>
    public static string GotoLineForm_LineRangeCaptionFormat { get { return "Line number ({0} - {1}):"; } }
    public static string IncreaseIndentAction { get { return "Increase Indent"; } }
    /// <summary>
    /// OptionsForm_FontAndColors and OptionsForm_Printing are option-page names like
    /// OptionsForm_TextEditor; the key writes FontAndColors while the text reads "Fonts and
    /// Colors".
    /// </summary>
    public static string OptionsForm_FontAndColors { get { return "Fonts and Colors"; } }
    public static string OptionsForm_Printing { get { return "Printing"; } }
    public static string ShowLineNumbersCmdText { get { return "Show Line Numbers"; } }
    public static string ShowLineNumbersCmdTooltip { get { return "Show line numbers"; } }
    public static string TextEditorOption_BraceMatching { get { return "Brace Matching"; } }
    public static string TextEditorOption_Breakpoint { get { return "Breakpoint"; } }
    public static string TextEditorOption_BreakpointDisabled { get { return "Breakpoint Disabled"; } }
    public static string TextEditorOption_BreakpointError { get { return "Breakpoint Error"; } }
    public static string TextEditorOption_BuiltinDataType { get { return "Builtin Data Type"; } }
    public static string TextEditorOption_BuiltinFunction { get { return "Builtin Function"; } }
    public static string TextEditorOption_CallReturn { get { return "Call Return"; } }
    public static string TextEditorOption_Comment { get { return "Comment"; } }
    public static string TextEditorOption_CurrentStatement { get { return "Current Statement"; } }
    public static string TextEditorOption_Delimiter { get { return "Delimiter"; } }
    /// <summary>
    /// Each TextEditorOption_ text is a single phrase with no placeholder or ampersand, so it can
    /// be shown in a list as it stands.
    /// </summary>
    public static string TextEditorOption_DependentSnippetMarker { get { return "Dependent Snippet Marker"; } }
    public static string TextEditorOption_HighlightCurrentLine { get { return "Highlight Current Line"; } }
    public static string TextEditorOption_HighlightReferences { get { return "Highlight References"; } }
    public static string TextEditorOption_Hint { get { return "Hint"; } }
    public static string TextEditorOption_Identifier { get { return "Identifier"; } }
    public static string TextEditorOption_Keyword { get { return "Keyword"; } }
    public static string TextEditorOption_LineNumbers { get { return "Line Numbers"; } }
    public static string TextEditorOption_Number { get { return "Number"; } }
    public static string TextEditorOption_Operator { get { return "Operator"; } }
    public static string TextEditorOption_PlainText { get { return "Plain Text"; } }
    public static string TextEditorOption_ProgramBlockLabel { get { return "Program Block Label"; } }
    public static string TextEditorOption_Region { get { return "Region"; } }
    public static string TextEditorOption_SelectMarker { get { return "Select Marker"; } }
    public static string TextEditorOption_SelectedLine { get { return "Selected Line"; } }
    public static string TextEditorOption_SnippetField { get { return "Snippet Field"; } }
    public static string TextEditorOption_String { get { return "String"; } }
    public static string TextEditorOption_Todo { get { return "TODO"; } }
    public static string TextEditorOption_Variable { get { return "Variable"; } }
    public static string TextEditorOption_Whitespace { get { return "Whitespace"; } }
    /// <summary>
    /// The XML entries write the prefix in capitals in their text while their keys write Xml,
    /// another case where key and text differ.
    /// </summary>
    public static string TextEditorOption_XmlAttributeName { get { return "XML Attribute Name"; } }
    public static string TextEditorOption_XmlComments { get { return "XML Comments"; } }
    public static string TextEditorOption_XmlDelimiter { get { return "XML Delimiter"; } }
    public static string TextEditorOption_XmlStrings { get { return "XML Strings"; } }
    public static string TextEditorOption_XmlSymbols { get { return "XML Symbols"; } }
    public static string TextEditorOption_XmlTagnames { get { return "XML Tag Names"; } }
    public static string TextEditorOption_XmlWhitespace { get { return "XML Whitespace"; } }
    public static string UncommentBlockAction { get { return "Uncomment Block"; } }
    /// <summary>
    /// In the undo action names the key's word can differ from its text: UndoActionBreak reads
    /// "Line Break" and UndoActionUnbreak "Line Join".
    /// </summary>
    public static string UndoActionBreak { get { return "Line Break"; } }
    public static string UndoActionDelete { get { return "Delete"; } }
    public static string UndoActionDeleteBlock { get { return "Delete Block"; } }
    public static string UndoActionInsert { get { return "Insert"; } }
    public static string UndoActionInsertBlock { get { return "Insert Block"; } }
    public static string UndoActionUnbreak { get { return "Line Join"; } }
    /// <summary>
    /// UserSettings_TextCaption returns "Text", the same word as GlossaryRes.Text, but the two are
    /// independent properties.
    /// </summary>
    public static string UserSettings_TextCaption { get { return "Text"; } }
  }
}
