namespace Devart.Shell
{
  /// <summary>
  /// Texts of the text editor forms and option pages (missing resource data, written as plain English text).
  /// </summary>
  public static class TextEditorRes
  {
    /// <summary>
    /// Each property returns a fixed English literal with no resource lookup, so these texts do not
    /// change with the UI culture.
    /// </summary>
    public static string CodeEditor_cbMembers_ToolTip { get { return "Members"; } }
    public static string CodeEditor_cbObjects_ToolTip { get { return "Objects"; } }
    public static string GotoLineForm_btnCancel_Text { get { return "Cancel"; } }
    public static string GotoLineForm_btnOK_Text { get { return "OK"; } }
    /// <summary>
    /// The colon is part of the text, so a caller that shows this label adds no separator of its
    /// own.
    /// </summary>
    public static string GotoLineForm_lbLineRange_Text { get { return "Line number:"; } }
    public static string GotoLineForm_this_Text { get { return "Go To Line"; } }
    public static string TextEditorFontColorsOptions_chkBold_Text { get { return "Bold"; } }
    public static string TextEditorFontColorsOptions_chkItalic_Text { get { return "Italic"; } }
    public static string TextEditorFontColorsOptions_lbFontName_Text { get { return "Font name:"; } }
    /// <summary>
    /// Names ending in Properties_Caption hold check box captions; the other names end in the
    /// property they fill, such as Text or ToolTip.
    /// </summary>
    public static string TextEditorGeneralOptions_chkBracketMatching_Properties_Caption { get { return "Bracket matching"; } }
    public static string TextEditorGeneralOptions_chkHScroll_Properties_Caption { get { return "Horizontal scroll bar"; } }
    public static string TextEditorGeneralOptions_chkHideNavigationBarIfEmpty_Properties_Caption { get { return "Hide navigation bar if empty"; } }
    public static string TextEditorGeneralOptions_chkHighlightCurrentLine_Properties_Caption { get { return "Highlight current line"; } }
    public static string TextEditorGeneralOptions_chkIndicatorMargin_Properties_Caption { get { return "Indicator margin"; } }
    public static string TextEditorGeneralOptions_chkLineNumbers_Properties_Caption { get { return "Line numbers"; } }
    public static string TextEditorGeneralOptions_chkNavigationBar_Properties_Caption { get { return "Navigation bar"; } }
    public static string TextEditorGeneralOptions_chkVScroll_Properties_Caption { get { return "Vertical scroll bar"; } }
    public static string TextEditorGeneralOptions_chkVirtualWhitespace_Properties_Caption { get { return "Virtual whitespace"; } }
    public static string TextEditorGeneralOptions_lbDisplay_Text { get { return "Display:"; } }
    public static string TextEditorGeneralOptions_lbSettings_Text { get { return "Settings:"; } }
    public static string TextEditorPrintingOptions_chkPrintHeader_Properties_Caption { get { return "Print header"; } }
    public static string TextEditorPrintingOptions_chkPrintLineNumbers_Properties_Caption { get { return "Print line numbers"; } }
    public static string TextEditorPrintingOptions_chkPrintWhitespace_Properties_Caption { get { return "Print whitespace"; } }
  }
}
