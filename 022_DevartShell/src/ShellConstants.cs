using System;

namespace Devart.Shell
{
  /// <summary>
  /// Creates common constants.
  /// </summary>
  public class ShellConstants
  {
    /// <summary>
    /// Contains blank topic name.
    /// </summary>
    public const string BlankTopic = "about:blank";

    /// <summary>
    /// Contains default search page.
    /// </summary>
    public const string DefaultSearchPage = "http://www.google.com/";

    /// <summary>
    /// Contains "topic not found" message in internal topics.
    /// </summary>
    public const int TopicNotFoundId = 117;

    /// <summary>
    /// Contains max file short file name length,e.g 'D:\MyTestFileWithVeryLongName.txt' is displayed in short form.
    /// </summary>
    public const int FileShortNameMaxLength = 40;

    /// <summary>
    /// Contains path separator char.
    /// </summary>
    public const char PathSeparator = (char)1;

    /// <summary>
    /// Contains sql inline comment
    /// </summary>
    public const string SqlInlineComment = "--";

    /// <summary>
    /// Contains tool window Web browser ID.
    /// </summary>
    public static readonly Guid ModuleIdBrowser = new Guid("6AEFDF92-2348-4FA4-A500-3D6C4C9E84F0");

		/// <summary>
		/// Contains tool window Help ID.
		/// </summary>
		public static readonly Guid ModuleIdHelp = new Guid("2C4783A1-9CD5-47D8-BDE6-F36E537381D4");

		/// <summary>
		/// Contains tool window Project manager ID.
		/// </summary>
		public static readonly Guid ModuleIdProjects = new Guid("3A8B0E94-DF3A-4B19-9ED6-4C543155EFDB");
    
    /// <summary>
    /// Contains tool window Shell ID.
    /// </summary>
    public static readonly Guid ModuleIdShell = new Guid("011FC400-086D-48E2-A9C1-C015EA7FD660");
    
    /// <summary>
    /// Contains cells, fields, etc. code template string format.
    /// </summary>
    public const string CodeTemplateFormat = "CF_CODE_TEMPLATE";
    
    /// <summary>
    /// Contains cells, fields, etc. data objects string format.
    /// </summary>
    public const string DataObjectsFormat = "CF_DATA_OBJECTS";

    /// <summary>
    /// Contains data object id string format.
    /// </summary>
    public const string DataObjectIdFormat = "CF_DATA_OBJECT_ID";

    /// <summary>
    /// Contains cells, fields, etc. list data object ids string format.
    /// </summary>
    public const string DataObjectIdsFormat = "CF_DATA_OBJECT_IDS";

    /// <summary>
    /// Contains file system objects string format.
    /// </summary>
    public const string FileSystemObjectFormat = "CF_FILESYSTEM_OBJECT";

    /// <summary>
    /// Contains extended query string format.
    /// </summary>
    public const string ExtendedQueryFormat = "CF_EXTENDED_QUERY";

    /// <summary>
    /// Contains AllowRename property name.
    /// </summary>
    public const string HierarchyPropertyAllowRename = "AllowRename";

    /// <summary>
    /// Contains AllowDelete property name.
    /// </summary>
    public const string HierarchyPropertyAllowDelete = "AllowDelete";

    /// <summary>
    /// Contains AllowRefresh property name.
    /// </summary>
    public const string HierarchyPropertyAllowRefresh = "AllowRefresh";

    /// <summary>
    /// Contains AllowProperties property name.
    /// </summary>
    public const string HierarchyPropertyAllowProperties = "AllowProperties";

    /// <summary>
    /// Contains project locations option name.
    /// </summary>
    public const string ProjectLocations = "Project Locations";

    /// <summary>
    /// Contains recent projects option name.
    /// </summary>
    public const string RecentProjects = "Recent Projects";

    /// <summary>
    /// Contains default Document factory id string.
    /// </summary>
    public const string DefaultDocumentFactory = "87A1D022-9A78-4341-A418-5832CAFB12AD";

    /// <summary>
    /// Contains auto test module ID string.
    /// </summary>
    public const string AutoTestModuleId = "1ED543E2-4666-45a8-8E59-1219C1B4C1FC";

    /// <summary>
    /// Gets shell string that is used to identify tool window like Project Manager.
    /// </summary>
		public const string ModuleIdShellString = "011FC400-086D-48E2-A9C1-C015EA7FD660";
		
		/// <summary>
    /// Contains dynamic help bar default position.
    /// </summary>
    public const int DynamicBarPosition = 560;

    /// <summary>
    /// Contains WM_SYSCOLORCHANGE string literal.
    /// </summary>
    public const string SysColorChange = "WM_SYSCOLORCHANGE";

		/// <summary>
		/// Contains application configuration file name.
		/// </summary>
		public const string ApplicationConfigFile = "ApplicationConfigFile";

    /// <summary>
    /// Contains path to hide Navigation Bar flags.
    /// </summary>
    public const string HideNavigationBarOptions = "HideNavigationBarOptions";
		#region Registry Subkeys
    /// <summary>
		/// Dialogs placement stored in registry.
		/// </summary>
		public const string RegKeyDialogs = @"Dialogs\";
		
		/// <summary>
		/// Folders related information stored in registry.
		/// </summary>
		public const string RegKeyFolders = @"Folders\";

		/// <summary>
		/// MRU lists related information stored in registry.
		/// </summary>
		public const string RegKeyMRULists = @"MRU Lists\";

		/// <summary>
		/// Options stored in registry.
		/// </summary>
		public const string RegKeyOptions = @"Options\";

		/// <summary>
		/// Document windows placement stored in registry.
		/// </summary>
		public const string RegKeyWindows = @"Windows\";

		/// <summary>
		/// Tool windows placement stored in registry.
		/// </summary>
		public const string RegKeyToolWindows = @"Tool Windows\";

		/// <summary>
		/// Wizards placement stored in registry.
		/// </summary>
		public const string RegKeyWizards = @"Wizards\";
		#endregion
		
		#region Registry Values
		/// <summary>
		/// Contains Errorlist group value.
		/// </summary>
		public const string RegValueErrorList = "Error List";

		/// <summary>
		/// Contains Option group value.
		/// </summary>
		public const string RegValueOptions = "Options";

		/// <summary>
		/// Contains Mainform group value.
		/// </summary>
		public const string RegValueMainForm = "MainForm";

		/// <summary>
		/// Contains object view small icon size option name.
		/// </summary>
		public const string RegValueSmallIcons = "SmallIcons";

		/// <summary>
		/// Contains last selected group object view/project manager option name.
		/// </summary>
		public const string RegValueLastSelectedGroup = "SelectedGroup";

		/// <summary>
		/// Contains last selected item object view/project manager option name.
		/// </summary>
		public const string RegValueLastItem = "SelectedItem";

		/// <summary>
		/// Contains last selected item group object view/project manager option name.
		/// </summary>
		public const string RegValueLastItemGroup = "SelectedItemGroup";

		/// <summary>
		/// Contains "Documents" string in registry.
		/// </summary>
		public const string RegValueDocumentsFolder = "Documents";

		/// <summary>
		/// Contains "GroupObjects" string value in registry.
		/// </summary>
		public const string RegValueGroupObjects = "GroupObjects";

		/// <summary>
		/// Contains "Name" string value in registry.
		/// </summary>
		public const string RegValueName = "Name";

		/// <summary>
		/// Contains "Recent Files MRU" string value in registry.
		/// </summary>
		public const string RegValueRecentFiles = "Recent Files";
    
    /// <summary>
    /// Contains string name for folder browser dialog option in registry.
    /// </summary>
    public const string RegValueFolderBrowser = "Folder Browser";
		#endregion

		#region File extensions
		/// <summary>
		/// Contains ".txt" extension.
		/// </summary>
		public const string TextFileExtension = ".txt";

		/// <summary>
		/// Contains ".xml" extension.
		/// </summary>
		public const string XmlFileExtension = ".xml";
		#endregion

		#region Options
		/// <summary>
		/// Contains general options group.
		/// </summary>	
    public const string ItemGroupGeneral = "General";

    /// <summary>
    /// Contains shortcuts options group.
    /// </summary>	
    public const string Shortcuts = "Shortcuts";

    /// <summary>
    /// Contains toolbar customization options group.
    /// </summary>	
    public const string ToolbarCustomization = "ToolbarCustomization";

    /// <summary>
    /// Contains project customization options group.
    /// </summary>
    public const string ProjectCustomization = "ProjectCustomization";

    /// <summary>
    /// Contains "FindAndReplace" options group.
    /// </summary>
    public const string FindReplace = "FindAndReplace";
		#endregion
		
		#region Dialogs
		/// <summary>
		/// Contains "WindowLayouts" value.
		/// </summary>
		public const string WindowLayouts = "WindowLayouts";

		/// <summary>
		/// Contains wizard forms name.
		/// </summary>
		public const string WizardForms = "Wizards";
		#endregion
	
		#region Properties
    /// <summary>
    /// Contains general property pane.
    /// </summary>
    public const string PaneGeneral = "General";

    /// <summary>
    /// Contains debug property pane.
    /// </summary>
    public const string PaneDebug = "Debug";

    /// <summary>
    /// Contains text condition property value.
    /// </summary>
    public const string ViewText = "Text";

    /// <summary>
    /// Contains code condition property value.
    /// </summary>
    public const string ViewCode = "Code";

    /// <summary>
    /// Contains design condition property value.
    /// </summary>
    public const string ViewDesign = "Design";
		#endregion
	
		#region Visual studio specific
		/// <summary>
		/// Contains text editor general options path.
    /// </summary>
    public const string OptionPathTextEditorGeneral = @"TextEditor\TextGeneral";

		/// <summary>
		/// Contains debugger option page path.
		/// </summary>
		public const string DebuggerPath = "DebuggerPath";

		/// <summary>
		/// Contains ole dialog selectedpath option name.
		/// </summary>
		public const string SelectedPath = "SelectedPath";

		/// <summary>
		/// Contains ole dialog isinitializing option name.
		/// </summary>
    public const string IsInitializing = "IsInitializing";

    /// <summary>
    /// 32-bit version.
    /// </summary>
    public const string EditionX86 = " 32-bit";
		#endregion
		
		#region Resource IDs
    /// <summary>
		/// Gets document tooltip suffix resource ID.
		/// </summary>
    public const string DocumentTooltipSuffix = "DocumentTooltipSuffix";

		/// <summary>
		/// Gets auto test resource ID.
		/// </summary>
		public const string AutoTest = "AutoTest";
		#endregion	
		
		#region Text Editor
		/// <summary>
		/// Contains default maximal length of text line.
		/// </summary>
		public const int TextLineMaxLength = 300000;
		
		/// <summary>
		/// Contains brace matching text element.
		/// </summary>
		public const string TextElement_BraceMatching = "BraceMatching";

		/// <summary>
		/// Contains breakpoint text element.
		/// </summary>
		public const string TextElement_Breakpoint = "Breakpoint";

		/// <summary>
		/// Contains disabled breakpoint text element.
		/// </summary>
		public const string TextElement_BreakpointDisabled = "BreakpointDisabled";

		/// <summary>
		/// Contains breakpoint with error text element.
		/// </summary>
		public const string TextElement_BreakpointError = "BreakpointInvalid";

		/// <summary>
		/// Contains call return text element.
		/// </summary>
		public const string TextElement_CallReturn = "CallReturn";

		/// <summary>
		/// Contains current statement text element.
		/// </summary>
		public const string TextElement_CurrentStatement = "CurrentStatement";

		/// <summary>
		/// Contains highlight line references text element.
		/// </summary>
		public const string TextElement_HighlightReferences = "HighlightReferences";

    /// <summary>
    /// Contains highlight current line color element.
    /// </summary>
    public const string TextElement_HighlightCurrentLine = "HighlightCurrentLineColor";

		/// <summary>
		/// Contains selection marker text element.
		/// </summary>
		public const string TextElement_SelectMarker = "Select Marker";

    /// <summary>
    /// Contains text element "Dependent code snippet" marker.
    /// </summary>
    public const string TextElement_DependentSnippetMarker = "DependentSnippetMarker";

    /// <summary>
    /// Contains text element "Code snippet" field.
    /// </summary>
    public const string TextElement_SnippetField = "SnippetField";

		/// <summary>
		/// Contains data type text element.
		/// </summary>
		public const string TextElement_DataType = "DataType";

		/// <summary>
		/// Contains function name text element.
		/// </summary>
		public const string TextElement_Function = "Function";

		/// <summary>
		/// Contains comment text element.
		/// </summary>
		public const string TextElement_Comment = "Comment";

		/// <summary>
		/// Contains delimiter text element.
		/// </summary>
		public const string TextElement_Delimiter = "Delimiter";

		/// <summary>
		/// Contains identifier text element.
		/// </summary>
		public const string TextElement_Identifier = "Identifier";

		/// <summary>
		/// Contains keyword text element.
		/// </summary>
		public const string TextElement_Keyword = "Keyword";

		/// <summary>
		/// Contains number name text element.
		/// </summary>
		public const string TextElement_Number = "Number";

		/// <summary>
		/// Contains program label text element.
		/// </summary>
		public const string TextElement_ProgramLabel = "ProgramLabel";

		/// <summary>
		/// Contains region name text element.
		/// </summary>
		public const string TextElement_Region = "Region";

		/// <summary>
		/// Contains selected line name text element.
		/// </summary>
		public const string TextElement_SelectedLine = "SelectedLine";

		/// <summary>
		/// Contains string constant name text element.
		/// </summary>
		public const string TextElement_String = "String";

		/// <summary>
		/// Contains variable name text element.
		/// </summary>
		public const string TextElement_Variable = "Variable";

		/// <summary>
		/// Contains scripting operator name text element.
		/// </summary>
		public const string TextElement_Operator = "Operator";

		/// <summary>
		/// Contains whitespace name text element.
    /// </summary>
    public const string TextElement_Whitespace = "Whitespace";

    /// <summary>
    /// Contains code element name text element.
    /// </summary>
    public const string TextElement_Code = "Code";

    /// <summary>
    /// Contains line numbers name text element.
    /// </summary>
    public const string TextElement_LineNumbers = "LineNumbers";

    /// <summary>
    /// Contains todo name text element.
    /// </summary>
    public const string TextElement_Todo = "Todo";

    /// <summary>
    /// Contains hint name text element.
    /// </summary>
    public const string TextElement_Hint = "Hint";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlIdents = "idents";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlNumbers = "numbers";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlReswords = "reswords";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlComments = "comments";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlStrings = "strings";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlSpecialReswords = "specialreswords";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlHtmlParams = "htmlparams";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlWhitespaces = "whitespace";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlSymbols = "symbols";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlDelimiter = "openclosetag";

		/// <summary>
		/// Contains xml text element.
		/// </summary>
		public const string TextElement_XmlTagnames = "tagnames";
		#endregion
	
		#region Wizard properties
    /// <summary>
    /// Contains wizard "ProgressType" property.
    /// </summary>
    public const string WizardPropertyProgressType = "ProgressType";

    /// <summary>
    /// Contains wizard "OpenResultText" property.
    /// </summary>
    public const string WizardPropertyOpenResultText = "OpenResultText";

    /// <summary>
    /// Contains wizard "VisibleOpenResult" property.
    /// </summary>
    public const string WizardPropertyVisibleOpenResult = "VisibleOpenResult";

    /// <summary>
    /// Contains wizard "VisibleShowFinishPage" property.
    /// </summary>
    public const string WizardPropertyVisibleCloseFinishPage = "WizardPropertyVisibleShowFinishPage";
    
    /// <summary>
    /// Contains wizard "CheckedShowFinishPage" property.
    /// </summary>
    public const string WizardPropertyCheckedCloseFinishPage = "WizardPropertyCheckedShowFinishPage";

    /// <summary>
    /// Contains wizard "EnabledOpenResult" property.
    /// </summary>
    public const string WizardPropertyEnabledOpenResult = "EnabledOpenResult";

    /// <summary>
    /// Contains wizard "OpenResultDescription" property.
    /// </summary>
    public const string WizardPropertyOpenResultDescription = "OpenResultDescription";

    /// <summary>
    /// Contains wizard "OpenResultWindow" property.
    /// </summary>
    public const string WizardPropertyOpenResult = "OpenResult";

    /// <summary>
    /// Contains wizard "ShowLogFileVisible" property.
    /// </summary>
    public const string WizardPropertyShowLogFileVisible = "ShowLogFileVisible";

    /// <summary>
    /// Contains wizard "RepeatText" property.
    /// </summary>
    public const string WizardPropertyRepeatText = "RepeatText";

    /// <summary>
    /// Contains wizard "RepeatVisible" property.
    /// </summary>
    public const string WizardPropertyRepeatVisible = "RepeatTextVisible";
    #endregion
    
    /// <summary>
		/// Contains default Document factory id.
		/// </summary>
		public static readonly Guid DefaultDocumentFactoryId = new Guid("87A1D022-9A78-4341-A418-5832CAFB12AD");

    /// <summary>
		/// Contains invalid path characters
    /// </summary>
    public static readonly char[] InvalidCharacters = new char[] { '\\', '|', '/', ':', '*', '?', '"', '<', '>' };

		/// <summary>
		/// Contains text editor module ID.
		/// </summary>
		public static readonly Guid ModuleIdTextEditor = new Guid("{A400785A-ABFC-4E69-AC95-047527AEF76A}");
		
		/// <summary>
		/// Contains code editor menu module ID.
		/// </summary>
		public static readonly Guid CodeEditorMenuId = new Guid("{304B2744-D8B8-45a7-AAD6-D77D64DC8934}");
		
		/// <summary>
		/// Contains syntax editor menu module ID.
		/// </summary>
    public static readonly Guid SyntaxEditorMenuId = new Guid("{5BB66C15-B1AC-472b-A260-E9A338FC5AE6}");
    
    /// <summary>
    /// Contains "CompanyName" option name.
    /// </summary>
    public const string CompanyName = "Devart";

    /// <summary>
    /// Contains project directory option name.
    /// </summary>
    public const string CreateProjectDirectory = "Create Project Directory";

    /// <summary>
    /// Contains project default location option name.
    /// </summary>
    public const string DefaultProjectLocation = "DefaultProjectLocation";

    /// <summary>
    /// Contains last project directory option name.
    /// </summary>
    public const string LastProjectDirectory = "LastProjectLocation";

    /// <summary>
    /// Object View search history string.
    /// </summary>
    public const string ObjectViewSearches = "Object View Search";

    /// <summary>
    /// Contains name of the default "Projects" folder.
    /// </summary>
    public const string ProjectsDirectory = "Projects";
  }
}
