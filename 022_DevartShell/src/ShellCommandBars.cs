using System;

namespace Devart.Shell
{
	/// <summary>
	/// Creates commandbar names.
	/// </summary>
	public class ShellCommandBars
	{
		#region Web Browser

		/// <summary>
		/// Contains web toolbar name.
		/// </summary>
		public const string ToolbarWeb = Devart.Shell.ShellCommandCategories.Web;

		#endregion

		/// <summary>
		/// Contains file recent projects menu name.
		/// </summary>
		public const string MenuFileRecentProjects = "MenuFileRecentProjects";

		#region Project
		/// <summary>
		/// Contains project menu name.
		/// </summary>
		public const string MenuProject = "MenuProject";

		/// <summary>
		/// Contains move to project menu name.
		/// </summary>
		public const string MenuMoveToProject = "MenuMoveToProject";

		/// <summary>
		/// Contains project toolbar name.
		/// </summary>
		public const string ToolbarProject = "ToolbarProject";

		#endregion

		#region Menus

		/// <summary>
		/// Contains main menu name.
		/// </summary>
    public const string MenuMain = "CRMainMenu";
   
    /// <summary>
		/// Contains file menu name.
		/// </summary>
		public const string MenuFile = "CRFileMenu";

		/// <summary>
		/// Contains file new menu name.
		/// </summary>
		public const string MenuFileNew = "CRFileNew";

		/// <summary>
		/// Contains recent files menu name.
		/// </summary>
		public const string MenuFileRecentFiles = "CRRecentFilesMenu";

		/// <summary>
		/// Contains edit menu name.
		/// </summary>
		public const string MenuEdit = "CREditMenu";

		/// <summary>
		/// Contains find/replace menu name.
		/// </summary>
		public const string MenuEditFindReplace = "CRFindReplaceMenu";

		/// <summary>
		/// Contains help menu name.
		/// </summary>
		public const string MenuHelp = "CRHelpMenu";

		/// <summary>
		/// Contains tools menu name.
		/// </summary>
		public const string MenuTools = "CRToolsMenu";

		/// <summary>
		/// Contains view menu name.
		/// </summary>
		public const string MenuView = "CRViewMenu";

		/// <summary>
		/// Contains other windows menu name.
		/// </summary>
		public const string MenuViewOtherWindows = "CRViewOtherWindowsMenu";

		/// <summary>
		/// Contains toolbars menu name.
		/// </summary>
		public const string MenuViewToolbars = "CRViewToolbarsMenu";

		/// <summary>
		/// Contains window menu name.
		/// </summary>
		public const string MenuWindow = "CRWindowMenu";

		/// <summary>
		/// Contains skins menu name.
		/// </summary>
		public const string MenuSkins = "CRSkinsMenu";

		#endregion

		#region Popup menus

		/// <summary>
		/// Contains popup document window name.
		/// </summary>
		public const string PopupDocumentWindow = "PopupDocumentWindow";

		/// <summary>
		/// Contains popup plain text editor name.
		/// </summary>
		public const string PopupPlainTextEditor = "PopupPlainTextEditor";
		
    /// <summary>
		/// Contains popup recent files name.
		/// </summary>
		public const string PopupRecentFiles = "PopupRecentFiles";

		/// <summary>
		/// Contains popup redo list name.
		/// </summary>
		public const string PopupRedoList = "PopupRedoList";
		
    /// <summary>
		/// Contains popup tool window name.
		/// </summary>
		public const string PopupToolWindow = "PopupToolWindow";
		      
		/// <summary>
		/// Contains popup undo list name.
		/// </summary>
		public const string PopupUndoList = "PopupUndoList";

		#endregion
		
		#region Toolbars

		/// <summary>
		/// Contains standard toolbar name.
		/// </summary>
		public const string ToolbarStandard = "ToolbarStandard";

		/// <summary>
		/// Contains text toolbar name.
		/// </summary>
    public const string ToolbarText = "Text";
		#endregion

		#region Text Editor Menus

		/// <summary>
		/// Contains popup text editor menu name.
		/// </summary>
		public const string PopupTextEditor = "PopupTextEditor";

		/// <summary>
		/// Contains popup code editor menu name.
		/// </summary>
		public const string PopupCodeEditor = "PopupCodeEditor";

    /// <summary>
    /// Contains popup syntax editor menu name.
    /// </summary>
    public const string PopupSyntaxEditor = "PopupSyntaxEditor";

		/// <summary>
		/// Contains advanced menu name.
		/// </summary>
		public const string MenuEditAdvanced = "EditAdvancedMenu";

		/// <summary>
		/// Contains bookmarks menu name.
		/// </summary>
    public const string MenuEditBookmarks = "EditBookmarksMenu";

    /// <summary>
    /// Contains sub bookmarks menu name.
    /// </summary>
    public const string SubMenuEditBookmarks = "SubEditBookmarksMenu";

		/// <summary>
		/// Contains outlining menu name.
		/// </summary>
    public const string MenuEditOutlining = "EditOutliningMenu";

    /// <summary>
    /// Contains sub outlining menu name.
    /// </summary>
    public const string SubMenuEditOutlining = "SubEditOutliningMenu";

		/// <summary>
		/// Contains code completion menu name.
		/// </summary>
    public const string MenuEditCodeCompletion = "EditCodeCompletionMenu";

		#endregion

		/// <summary>
		/// Contains popup code editor menu ID.
		/// </summary>
		public static readonly Guid PopupCodeEditorID = new Guid("{84F96DFF-6A15-4A59-89E5-4C5A184479FE}");

		/// <summary>
		/// Contains popup syntax editor menu ID.
		/// </summary>
		public static readonly Guid PopupSyntaxEditorID = new Guid("{D99C37A0-46DA-4897-B4F0-36C0C02AB2B0}");

		/// <summary>
		/// Contains popup xml editor menu ID.
		/// </summary>
		public static readonly Guid PopupXmlEditorID = new Guid("{28FA5BC3-03B5-4A74-91D8-F5F6218EC19B}");
	}
}
