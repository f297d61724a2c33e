/*
 * Holds the fixed names of menus, commands, settings categories, options and language entries, so
 * that every piece of editor code refers to the same spelling of each key or label.
 */
namespace Editor.Settings
{
    internal static class EditorStrings
    {
        public const string MenubarName = "Menubar";
        public const string ToolsMenuName = "Tools";
        public const string SqlFilesEditorContextMenu = "SQL Files Editor Context";
        public const string SqlResultsGridTabContext = "SQL Results Grid Tab Context";
        public const string SqlEditorContextMenu = "Sql Editor Context Menu";
        public const string EasyMdiDocumentWindow = "Easy MDI Document Window";
        /// <summary>
        /// Command names are written as a category and a command joined by a dot.
        /// </summary>
        public const string EditPasteCommand = "Edit.Paste";
        public const string FileCloseAllButThisCommand = "File.CloseAllButThis";
        public const string GeneralCategory = "General";
        public const string HighlightCurrentLineOption = "HighlightCurrentLine";
        public const string FontsAndColorsCategory = "FontsAndColors";
        public const string TextEditorCategory = "TextEditor";
        public const string FontFamilySetting = "FontFamily";
        public const string FontSizeSetting = "FontSize";
        public const string FontsAndColorsItemsCategory = "FontsAndColorsItems";
        public const string KeywordItem = "Keyword";
        public const string IdentifierItem = "Identifier";
        public const string SqlSystemFunctionItem = "SQL System Function";
        public const string SqlOperatorItem = "SQL Operator";
        public const string SelectedTextItem = "Selected Text";
        public const string PlainTextItem = "Plain Text";
        public const string BraceMatchingRectangleItem = "Brace Matching (Rectangle)";
        /// <summary>
        /// Unlike the other item names, this one is a path of two segments joined by a slash.
        /// </summary>
        public const string HighlightedReferenceMarker = "MarkerFormatDefinition/HighlightedReference";
        public const string CodeSnippetDependentFieldItem = "Code Snippet Dependent Field";
        public const string CodeSnippetFieldItem = "Code Snippet Field";
        public const string SqlStringItem = "SQL String";
        /// <summary>
        /// In C# each doubled backslash here yields one backslash, so the stored value is \Text
        /// Editor\SQL, and the T-SQL90 path below follows the same pattern.
        /// </summary>
        public const string SqlEditorSettingsPath = "\\Text Editor\\SQL";
        public const string TSql90EditorSettingsPath = "\\Text Editor\\T-SQL90";
        public const string AutoListMembersOption = "AutoListMembers";
        public const string AutoListParamsOption = "AutoListParams";
        public const string SqlLanguageName = "SQL";
        public const string TSql90LanguageName = "T-SQL90";
        public const string SqlServerToolsCategory = "SQL Server Tools";
        public const string TextEditorSettingsName = "TextEditor";
        /// <summary>
        /// The three labels contain spaces, while the matching option keys below spell the same
        /// words without them, such as Tab Size against TabSize.
        /// </summary>
        public const string TabSizeLabel = "Tab Size";
        public const string InsertTabsLabel = "Insert Tabs";
        public const string IndentSizeLabel = "Indent Size";
        public const string TabSizeOption = "TabSize";
        public const string InsertTabsOption = "InsertTabs";
        public const string IndentSizeOption = "IndentSize";
        public const string SqlEditorOptionsName = "SqlEditor";
        public const string MaxScriptSizeOption = "MaxScriptSize";
    }
}
