namespace Devart.Shell
{
	/// <summary>
	/// Creates shell command names.
	/// </summary>
	public class ShellCommands
	{
		/// <summary>
		/// Contains font size command name.
		/// </summary>
		public const string FontSize = "FontSize";
		#region Web Browser

		/// <summary>
		/// Contains home page command name.
		/// </summary>
		public const string Home = "Home";

		/// <summary>
		/// Contains navigate back command name.
		/// </summary>
		public const string NavigateBack = "NavigateBack";

		/// <summary>
		/// Contains navigate forward command name.
		/// </summary>
		public const string NavigateForward = "NavigateForward";

		/// <summary>
		/// Contains new window command name.
		/// </summary>
		public const string NewWindow = "NewWindow";

		/// <summary>
		/// Contains refresh command name.
		/// </summary>
		public const string RefreshBrowser = "RefreshBrowser";

		/// <summary>
		/// Contains show/hide web browser command name.
		/// </summary>
		public const string ShowWebBrowser = "ShowWebBrowser";

		/// <summary>
		/// Contains stop command name.
		/// </summary>
		public const string StopBrowser = "StopBrowser";

		/// <summary>
		/// Contains url command name.
		/// </summary>
		public const string Url = "Url";

		/// <summary>
		/// Contains web search command name.
		/// </summary>
		public const string WebSearch = "WebSearch";

		#endregion

		#region Help

		/// <summary>
		/// Contains help show contents command name.
		/// </summary>
		public const string HelpShowContents = "ShowContents";

		/// <summary>
		/// Contains help show index command name.
		/// </summary>
		public const string HelpShowIndex = "ShowIndex";

		/// <summary>
		/// Contains help show search command name.
		/// </summary>
		public const string HelpShowSearch = "ShowSearch";

		/// <summary>
		/// Contains help show index results command name.
		/// </summary>
		public const string HelpShowIndexResults = "ShowIndexResults";

		/// <summary>
		/// Contains help show search results command name.
		/// </summary>
		public const string HelpShowSearchResults = "ShowSearchResults";

		/// <summary>
		/// Contains help sync contents command name.
		/// </summary>
		public const string HelpSyncContents = "SyncContents";

		/// <summary>
		/// Contains dynamic help command name.
		/// </summary>
		public const string HelpDymanicHelp = "DynamicHelp";

		#endregion

		#region Project

		/// <summary>
		/// Contains show project manager command name.
		/// </summary>
		public const string ShowProjectManager = "ShowProjectManager";

		/// <summary>
		/// Contains show object view command name.
		/// </summary>
		public const string ShowObjectView = "ShowObjectView";

		/// <summary>
		/// Contains open project command name.
		/// </summary>
		public const string OpenProject = "OpenProject";

		/// <summary>
		/// Contains close project command name.
		/// </summary>
		public const string CloseProject = "CloseProject";

		/// <summary>
		/// Contains menu move to project command name.
		/// </summary>
		public const string MenuMoveToProject = "MenuMoveToProject";

		/// <summary>
		/// Contains move to project item command name.
		/// </summary>
		public const string MoveToProjectItem = "MoveToProjectItem";

		/// <summary>
		/// Contains project open command name.
		/// </summary>
		public const string ProjectItemOpen = "ProjectItemOpen";

		/// <summary>
		/// Contains add folder command name.
		/// </summary>
		public const string ProjectAddFolder = "AddFolder";

		/// <summary>
		/// Contains add new file to project command name.
		/// </summary>
		public const string ProjectAddNewFile = "AddNewFile";

		/// <summary>
		/// Contains add existing file to project command name.
		/// </summary>
		public const string ProjectAddExFile = "AddExFile";

		/// <summary>
		/// Contains exclude command name.
		/// </summary>
		public const string ProjectExclude = "Exclude";

		/// <summary>
		/// Contains project configuration combo command name.
		/// </summary>
		public const string ProjectCfgCombo = "ProjectCfgCombo";

		/// <summary>
		/// Contains configuration manager command name.
		/// </summary>
		public const string ProjectCfgManager = "ConfigurationManager";

		/// <summary>
		/// Contains build order command name.
		/// </summary>
		public const string ProjectBuildOrder = "BuildOrder";

		/// <summary>
		/// Contains build project command name.
		/// </summary>
		public const string ProjectBuild = "BuildProject";

		/// <summary>
		/// Contains cancel building project command name.
		/// </summary>
		public const string ProjectCancelBuild = "CancelBuild";

		/// <summary>
		/// Contains deploy project command name.
		/// </summary>
		public const string ProjectDeploy = "Deploy";

		/// <summary>
		/// Contains cancel deploying project command name.
		/// </summary>
		public const string ProjectCancelDeploy = "CancelDeploy";

		/// <summary>
		/// Contains project properties command name.
		/// </summary>
		public const string ProjectProperties = "ProjectProperties";

		/// <summary>
		/// Contains recent projects menu command name.
		/// </summary>
		public const string RecentProjectsMenu = "RecentProjectsMenu";

		/// <summary>
		/// Contains recent project command name.
		/// </summary>
		public const string RecentProject = "RecentProject";

		/// <summary>
		/// Contains project manager sort alphabetically command name.
		/// </summary>
		public const string SortAlphabetically = "SortAlphabetically";

		/// <summary>
		/// Contains project manager sort by object type command name.
		/// </summary>
		public const string SortByObjectType = "SortByObjectType";

		/// <summary>
		/// Contains project manager group by object type command name.
		/// </summary>
		public const string GroupByObjectType = "GroupByObjectType";

		/// <summary>
		/// Contains "view in project explorer command" name.
		/// </summary>
		public const string ViewFileInProjectExplorer = "ViewFileInProjectExplorer";

		#endregion

		#region File and Edit

		/// <summary>
		/// Contains new file command name.
		/// </summary>
		public const string NewFile = "NewFile";

		/// <summary>
		/// Contains open command name.
		/// </summary>
		public const string Open = "Open";

		/// <summary>
		/// Contains close command name.
		/// </summary>
		public const string Close = "Close";

		/// <summary>
		/// Contains save command name.
		/// </summary>
		public const string Save = "Save";

		/// <summary>
		/// Contains save as command name.
		/// </summary>
		public const string SaveAs = "SaveAs";

		/// <summary>
		/// Contains save all command name.
		/// </summary>
		public const string SaveAll = "SaveAll";

		/// <summary>
		/// Contains page setup command name.
		/// </summary>
		public const string PageSetup = "PageSetup";

		/// <summary>
		/// Contains print command name.
		/// </summary>
		public const string Print = "Print";

		/// <summary>
		/// Contains print setup command name.
		/// </summary>
		public const string PrintSetup = "PrintSetup";

		/// <summary>
		/// Contains exit command name.
		/// </summary>
		public const string Exit = "Exit";

		/// <summary>
		/// Contains cut command name.
		/// </summary>
		public const string Cut = "Cut";

		/// <summary>
		/// Contains copy command name.
		/// </summary>
		public const string Copy = "Copy";

		/// <summary>
		/// Contains copy cell command name.
		/// </summary>
		public const string CopyCell = "CopyCell";

		/// <summary>
		/// Contains paste command name.
		/// </summary>
		public const string Paste = "Paste";

		/// <summary>
		/// Contains delete command name.
		/// </summary>
		public const string Delete = "Delete";

		/// <summary>
		/// Contains undo command name.
		/// </summary>
		public const string Undo = "Undo";

		/// <summary>
		/// Contains redo command name.
		/// </summary>
		public const string Redo = "Redo";

		/// <summary>
		/// Contains undo drop down list command name.
		/// </summary>
		public const string UndoListPopup = "UndoListPopup";

		/// <summary>
		/// Contains redo drop down list command name.
		/// </summary>
		public const string RedoListPopup = "RedoListPopup";

		/// <summary>
		/// Contains select all command name.
		/// </summary>
		public const string SelectAll = "SelectAll";

		/// <summary>
		/// Contains clear all command name.
		/// </summary>
		public const string ClearAll = "ClearAll";

		/// <summary>
		/// Contains goto error code name.
		/// </summary>
		public const string GoToError = "GoToError";

		/// <summary>
		/// Contains find command name.
		/// </summary>
		public const string Find = "Find";

		/// <summary>
		/// Contains find next command name.
		/// </summary>
		public const string FindNext = "FindNext";

    /// <summary>
    /// Contains find next selected command name.
    /// </summary>
    public const string FindNextSelected = "FindNextSelected";

		/// <summary>
		/// Contains incremental search command name.
		/// </summary>
		public const string IncSearch = "IncSearch";

		/// <summary>
		/// Contains reverse incremental search command name.
		/// </summary>
		public const string ReverseIncSearch = "IncSearchReverse";

		/// <summary>
		/// Contains incremental search from begin command name.
		/// </summary>
		public const string IncSearchFromBegin = "IncSearchFromBegin";


		/// <summary>
		/// Contains find previous command name.
		/// </summary>
		public const string FindPrevious = "FindPrevious";

    /// <summary>
    /// Contains find previous selected command name.
    /// </summary>
    public const string FindPreviousSelected = "FindPreviousSelected";

    /// <summary>
    /// Contains replace command name.
    /// </summary>
    public const string Replace = "Replace";

    /// <summary>
    /// Contains find in files command name.
    /// </summary>
    public const string FindInFiles = "FindInFiles";

    /// <summary>
    /// Contains replace in files command name.
    /// </summary>
    public const string ReplaceInFiles = "ReplaceInFiles";
		#endregion

		#region View

		/// <summary>
		/// Contains show start page command name.
		/// </summary>
		public const string ShowStartPage = "ShowStartPage";

		/// <summary>
		/// Contains show output command name.
		/// </summary>
		public const string ShowOutput = "ShowOutput";

		/// <summary>
		/// Contains show error list command name.
		/// </summary>
		public const string ShowErrorList = "ShowErrorList";

		/// <summary>
		/// Contains show properties command name.
		/// </summary>
		public const string ShowProperties = "ShowProperties";

		/// <summary>
		/// Contains show find results command name.
		/// </summary>
		public const string ShowFindResults = "ShowFindResults";

		/// <summary>
		/// Contains show/hide additional windows command name.
		/// </summary>
		public const string ShowHideAdditionalViews = "ShowHideAdditionalViews";
    
    /// <summary>
    /// Gets copy full path command name.
    /// </summary>
    public const string CopyFullPath = "CopyFullPath";

    /// <summary>
    /// Gets open containing folder command name.
    /// </summary>
    public const string OpenContaningFolder = "OpenContaningFolder";

    /// <summary>
    /// Gets open visual studio gallery link command name.
    /// </summary>
    public const string OpenVisualStudioGalleryLink = "OpenVisualStudioGalleyLink";
		#endregion

		#region Tools

		/// <summary>
		/// Contains customize user interface command name.
    /// </summary>
		public const string CustomizeUI = "CustomizeUI";

		/// <summary>
		/// Contains reset toolbars command name.
    /// </summary>
		public const string ResetToolbars = "ResetToolbars";

		/// <summary>
		/// Contains options command name.
		/// </summary>
		public const string ToolsOptions = "Options";

		/// <summary>
		/// Contains settings wizard command name.
		/// </summary>
		public const string SettingsWizard = "SettingsWizard";

		/// <summary>
		/// Contains skin menu command name.
		/// </summary>
		public const string SkinMenu = "SkinMenu";

		#endregion

		#region ObjectView/ProjectManager

		/// <summary>
		/// Contains new folder command name.
		/// </summary>
		public const string NewFolder = "NewFolder";

		/// <summary>
		/// Contains rename command name.
		/// </summary>
		public const string Rename = "Rename";

		/// <summary>
		/// Contains refresh command name.
		/// </summary>
		public const string Refresh = "Refresh";

		/// <summary>
		/// Contains stop refreshing command name.
		/// </summary>
		public const string StopRefresh = "StopRefresh";

		#endregion

		#region Help

		/// <summary>
		/// Contains f1 help command name.
		/// </summary>
		public const string F1Help = "F1Help";

    /// <summary>
    /// Gets feedback command name.
    /// </summary>
    public const string Feedback = "Feedback";

    /// <summary>
    /// Gets suggest feature command name.
    /// </summary>
    public const string SuggestFeature = "SuggestFeature";

	/// <summary>
	/// Gets visit visual studio gallery site command name.
	/// </summary>
	public const string VisitVsGallery = "VisitVsGallery";

    /// <summary>
    /// Contains about command name.
    /// </summary>
    public const string About = "About";

    /// <summary>
    /// Contains "show configuration" command name.
    /// </summary>
    public const string ShowConfiguration = "ShowConfiguration";

    /// <summary>
    /// Contains check updates command name.
    /// </summary>
    public const string CheckUpdates = "CheckUpdates";

    /// <summary>
    /// Contains toggle trace mode command name.
    /// </summary>
    public const string ToggleTraceMode = "ToggleTraceMode";

    /// <summary>
    /// Contains send trace log command name.
    /// </summary>
    public const string SendTraceLog = "SendTraceLog";
		#endregion

		#region Code Hierarchies

		/// <summary>
		/// The string value, not the field name, is what callers receive. Because these are const,
		/// assemblies using them keep the old text until rebuilt.
		/// </summary>
		public const string HierarchyNavigationBackward = "HierarchyNavigationBackward";

		public const string HierarchyNavigationForward = "HierarchyNavigationForward";

		#endregion

    /// <summary>
    /// Contains separator command name.
    /// </summary>
    public const string Separator = "Separator";

    #region MRU

    /// <summary>
    /// Recent files menu name.
    /// </summary>
    public const string RecentFilesMenu = "RecentFilesMenu";

    /// <summary>
    /// Recent file name.
    /// </summary>
    public const string RecentFile = "RecentFile";
    #endregion

    #region Interface commands

    /// <summary>
    /// Several values here differ from their field names; WindowDockable holds "Dockable", and
    /// WindowTabbed holds "Tabbed". Where a name is given as text, match the value.
    /// </summary>
    public const string NextDocView = "NextDocView";

    public const string PrevDocView = "PrevDocView";

    public const string HideWindow = "HideWindow";

    public const string WindowDockable = "Dockable";

    public const string WindowTabbed = "Tabbed";

    public const string WindowAutoHide = "AutoHide";

    public const string WindowAutoHideAll = "AutoHideAll";

    public const string WindowProminent = "Prominent";

    public const string WindowRebalance = "Rebalance";

    public const string WindowNewHorizontalGroup = "NewHorizontalGroup";

    public const string WindowNewVerticalGroup = "NewVerticalGroup";

    public const string WindowNextGroup = "NextGroup";

    public const string WindowPreviousGroup = "PreviousGroup";

    public const string CloseAllWindows = "CloseAllWindows";

    public const string CloseAllButThis = "CloseAllButThis";

    public const string CloseAllUnmodified = "CloseAllUnmodified";

    public const string RestoreLastClosedTab = "RestoreLastClosedTab";

    public const string RecentTabs = "RecentTabs";

    public const string PinDocument = "PinDocument";

    public const string ResetWindowsLayout = "ResetWindowsLayout";

    /// <summary>
    /// The value is "Windows", plural, which differs from the "Window" category name in
    /// ShellCommandCategories.
    /// </summary>
    public const string WindowWindows = "Windows";

    public const string ShowDocHistory = "ShowDocHistory";

    #endregion

    #region Text Command Set

    public const string NoCommands = "NoCommands";

    public const string GotoLine = "GotoLine";

    public const string LineCut = "LineCut";

    public const string MakeUpper = "MakeUpper";

    public const string MakeLower = "MakeLower";

    public const string ViewSpaces = "ViewSpaces";

    /// <summary>
    /// Same text as the WordWrap option in ShellOptions, but a separate constant; changing one does
    /// not change the other.
    /// </summary>
    public const string WordWrap = "WordWrap";

    /// <summary>
    /// The field names are abbreviated, but the values spell out "DecreaseIndent" and
    /// "IncreaseIndent".
    /// </summary>
    public const string DecIndent = "DecreaseIndent";

    public const string IncIndent = "IncreaseIndent";

    public const string ToggleBookmark = "ToggleBookmark";

    public const string PrevBookmark = "PrevBookmark";

    public const string NextBookmark = "NextBookmark";

    public const string ClearBookmarks = "ClearBookmarks";

    /// <summary>
    /// ShellCommandBars has fields with these same names but different values, "EditOutliningMenu"
    /// and "EditBookmarksMenu". The two are not interchangeable.
    /// </summary>
    public const string MenuEditOutlining = "MenuEditOutlining";

    public const string MenuEditBookmarks = "MenuEditBookmarks";

    public const string ToggleExpansion = "ToggleExpansion";

    public const string ToggleAllOutlining = "ToggleAllOutlining";

    public const string StopOutlining = "StopOutlining";

    public const string StartOutlining = "StartOutlining";
    
    public const string MoveToNavigationBar = "MoveToNavigationBar";

    /// <summary>
    /// Same text as the ShowLineNumbers option in ShellOptions, yet a distinct constant; keep them
    /// in step only if both are meant to change.
    /// </summary>
    public const string ShowLineNumbers = "ShowLineNumbers";

    public const string FormatDocument = "FormatDocument";

    public const string IncrementFontSize = "IncrementFontSize";
    
    public const string DecrementFontSize = "DecrementFontSize";

    public const string SetDefaultFontSize = "SetDefaultFontSize";
    
    #endregion
	}
}
