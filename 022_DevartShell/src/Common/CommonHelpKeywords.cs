/*
 * Defines the shell's help keyword strings and, when the type is first used, registers two tables
 * for them with the help service: one mapping each keyword to a topic number and one mapping it to
 * a web page name. If the help service is already loaded, each table goes straight to it;
 * otherwise the table is queued in a static list, and one subscription to the service's creation
 * is taken for both lists. When the service appears, OnHelpServiceCreated hands over every queued
 * table, drops both lists and disposes the subscription. Numeric tables are dropped outright when
 * the help service is not registered at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell.Common
{
	/// <summary>
	/// Contains the common help keyword tables.
	/// </summary>
	public sealed class CommonHelpKeywords
	{
		#region Help topics.
		#region Common
		/// <summary>
		/// A topic is missing in the help file.
		/// </summary>
		public static readonly string TopicNotFound = "Devart.TopicNotFound";
		#endregion
		#region Welcome
		/// <summary>
		/// Keyword of the welcome topic. Lookups use this string value, and the static constructor
		/// puts it into both the numeric and the web table.
		/// </summary>
		public static readonly string Welcome = "Devart.Shell.Welcome";
		#endregion
		#region Options
		/// <summary>
		/// Provides the information on property grids 'Environment' options category.
		/// </summary>
		public static readonly string OptionsEnvironment = "Devart.Shell.Options.Environment";
		/// <summary>
		/// Provides the information on property grids 'Environment' -> 'Help' options category.
		/// </summary>
		public static readonly string OptionsEnvironmentHelp = "Devart.Shell.Options.Environment.Help";
		/// <summary>
		/// Provides the information on property grids 'Environment' -> 'Keyboard' options category.
		/// </summary>
		public static readonly string OptionsEnvironmentKeyboard = "Devart.Shell.Options.Environment.Keyboard";
		/// <summary>
		/// Provides the information on property grids 'Environment' -> 'Mail' options category.
		/// </summary>
		public static readonly string OptionsEnvironmentMail = "Devart.Shell.Options.Environment.Mail";
		/// <summary>
		/// Provides the information on property grids 'Environment' -> 'Projects' options category.
		/// </summary>
		public static readonly string OptionsProjects = "Devart.Shell.Options.Environment.Projects";
		/// <summary>
		/// Provides the information on property grids 'Environment' -> 'Document Categories' options category.
		/// </summary>
		public static readonly string OptionsEnvironmentDocumentCategories = "Devart.Shell.Options.Environment.DocumentCategories";
		/// <summary>
		/// Provides the information on property grids 'Environment' -> 'Web Browser' options category.
		/// </summary>
		public static readonly string OptionsEnvironmentBrowser = "Devart.Shell.Options.Environment.WebBrowser";
		/// <summary>
		/// Provides the information on property grids 'Environment' -> 'Output' options category.
		/// </summary>
		public static readonly string OptionsEnvironmentOutput = "Devart.Shell.Options.Environment.Output";
		/// <summary>
		/// Provides the information on property grids 'Environment' -> 'Export and Import Settings' options category.
		/// </summary>
		public static readonly string OptionsEnvironmentRestore = "Devart.Shell.Options.Environment.Restore";
		/// <summary>
		/// Provides the information on property grids 'Debugging' -> 'General' options category.
		/// </summary>
		public static readonly string OptionsDebuggingGeneral = "Devart.Shell.Options.Debugging.General";
		/// <summary>
		/// Provides the information on property grids 'Text Editor' -> 'General' options category.
		/// </summary>
		public static readonly string OptionsTextEditorGeneral = "Devart.Shell.Options.TextEditor.General";
		/// <summary>
		/// Provides the information on property grids 'Text Editor' -> 'Printing' options category.
		/// </summary>
		public static readonly string OptionsTextEditorPrinting = "Devart.Shell.Options.TextEditor.Printing";
		/// <summary>
		/// Provides the information on property grids 'Text Editor' -> 'Font and Colors' options category.
		/// </summary>
		public static readonly string OptionsTextEditorFontColors = "Devart.Shell.Options.TextEditor.FontColors";
		/// <summary>
		/// Provides the information on property grids 'Text Editor' -> 'Advanced' options category.
		/// </summary>
		public static readonly string OptionsTextEditorAdvanced = "Devart.Shell.Options.TextEditor.Advanced";
		/// <summary>
		/// Provides the information on property grids 'Text Editor' -> 'Tabs' options category.
		/// </summary>
		public static readonly string OptionsTextEditorTabs = "Devart.Shell.Options.TextEditor.Tabs";
		#endregion
		#region OptionValueEditor
		/// <summary>
		/// Keyword of the shortcuts table form. Only the web table maps it, so the numeric table
		/// has no entry for this keyword.
		/// </summary>
		public static readonly string ShortcutsTableForm = "Devart.Shell.ShortcutsTableForm";
		#endregion
		#region OptionValueEditor
		/// <summary>
		/// Provides the information on option value editor.
		/// </summary>
		public static readonly string OptionValueEditor = "Devart.Shell.OptionValueEditor";
		#endregion
		#region SavePrompt
		/// <summary>
		/// Keyword of the save prompt, which both tables map.
		/// </summary>
		public static readonly string SavePrompt = "Devart.Shell.SavePrompt";
		#endregion
		#region CodeEditor
		/// <summary>
		/// Provides the information on code editing window.
		/// </summary>
		public static readonly string CodeEditor = "Devart.Shell.CodeEditor";
		/// <summary>
		/// Provides the information on text editing window.
		/// </summary>
		public static readonly string TextEditor = "Devart.Shell.TextEditor";
		#endregion
		#region XmlEditor
		/// <summary>
		/// Provides the information on xml editing window.
		/// </summary>
		public static readonly string XmlEditor = "Devart.Shell.XmlEditor";
		#endregion
		#region ErrorList
		/// <summary>
		/// Keywords for the tool windows follow. The help service receives each string value, not
		/// the field name, as the key.
		/// </summary>
		public static readonly string ErrorList = "Devart.Shell.ErrorList";
		#endregion
		#region Output
		public static readonly string Output = "Devart.Shell.Output";
		#endregion
		#region Properties
		public static readonly string Properties = "Devart.Shell.Properties";
		#endregion
		#region WindowList
		public static readonly string WindowList = "Devart.Shell.WindowList";
		#endregion
		#region FindReplaceForm
		/// <summary>
		/// Keyword for find and replace in files. It is kept apart from FindReplaceForm so that
		/// each maps to its own topic and web page.
		/// </summary>
		public static readonly string FindReplaceInFiles = "Devart.Shell.FindReplaceInFiles";
		#endregion
		#region FindReplaceForm
		public static readonly string FindReplaceForm = "Devart.Shell.FindReplaceForm";
		#endregion
		#region FindTextResults
		public static readonly string FindTextResults = "Devart.Shell.FindTextResults";
		#endregion
		#region ChooseSearchFoldersForm
		public static readonly string ChooseSearchFoldersForm = "Devart.Shell.ChooseSearchFoldersForm";
		#endregion
		#region DebuggingToolWindows
		#region CallStackToolWindow
		/// <summary>
		/// The keyword value drops the ToolWindow suffix of the field name. The tables are keyed by
		/// the value, so renaming the field leaves lookups unchanged, but editing the string
		/// changes them.
		/// </summary>
		public static readonly string CallStackToolWindow = "Devart.Shell.CallStack";
		#endregion
		#region BreakpointsToolWindow
		public static readonly string BreakpointsToolWindow = "Devart.Shell.Breakpoints";
		#endregion
		#region WatchesToolWindow
		public static readonly string WatchesToolWindow = "Devart.Shell.Watches";
		#endregion
		#endregion
		#region SaveReadOnly
		/// <summary>
		/// Keyword of the dialog shown when saving a read-only file, which both tables map.
		/// </summary>
		public static readonly string SaveReadOnly = "Devart.Shell.SaveReadOnly";
		#endregion
		#region ProjectExplorer
		public static readonly string ProjectExplorer = "Devart.Shell.ProjectExplorer";
		#endregion
		#region ObjectView
		public static readonly string ObjectView = "Devart.Shell.ObjectView";
		#endregion
		#region ProjectConfigurationManager
		public static readonly string ProjectConfigurationManager = "Devart.Shell.ProjectConfigurationManager";
		#endregion
		#region ProjectNewConfigurationManager
		public static readonly string ProjectNewConfigurationForm = "Devart.Shell.ProjectNewConfigurationForm";
		#endregion
		#region CodeTemplatesForm
		public static readonly string CodeTemplates = "Devart.Shell.CodeTemplates";
		#endregion
		#region NewItemForm
		public static readonly string NewItemForm = "Devart.Shell.NewItemForm";
		#endregion
		#region AddNewFileForm
		public static readonly string AddNewFileForm = "Devart.Shell.AddNewFileForm";
		#endregion
		#region SaveNewProjectForm
		public static readonly string SaveNewProjectForm = "Devart.Shell.SaveNewProjectForm";
		#endregion
		#region EditDebug
		public static readonly string EditDebug = "Devart.Shell.EditDebug";
		#endregion
		#region UpdateManager
		public static readonly string UpdateManager = "Devart.Shell.UpdateManager";
		#endregion
		#region SnippetManager
		public static readonly string SnippetManager = "Devart.Shell.SnippetManager";
		/// <summary>
		/// Keyword of the literal editor inside the snippet manager. It is kept apart from
		/// SnippetManager so that it gets its own topic and page.
		/// </summary>
		public static readonly string SnippetManagerLiteralEdit = "Devart.Shell.SnippetManagerLiteralEdit";
		#endregion
		#region CustomizationForm
		public static readonly string CustomizationForm = "Devart.Shell.CustomizationForm";
		#endregion
		#region HelpContents
		public static readonly string HelpContents = "Devart.Shell.HelpContents";
		#endregion
		#region DocumentDialog
		public static readonly string DocumentDialog = "Devart.Shell.DocumentDialog";
		#endregion
		#region Start settings page.
		/// <summary>
		/// Provides Information about Import and Export wizard.
		/// </summary>
		public static readonly string StartSettingsPage = "Devart.Shell.StartSettingsPage";
		#endregion
		#region Save settings page.
		/// <summary>
		/// Three keywords for the save-settings page, one per operation (reset, import, export).
		/// Each maps to its own topic number and web page.
		/// </summary>
		public static readonly string SaveSettingsPageReset = "Devart.Shell.SaveSettingsPageReset";
		public static readonly string SaveSettingsPageImport = "Devart.Shell.SaveSettingsPageImport";
		public static readonly string SaveSettingsPageExport = "Devart.Shell.SaveSettingsPageExport";
		#endregion
		#region Select setting page.
		public static readonly string SettingsSelectionPageExport = "Devart.Shell.SettingsSelectionPageExport";
		public static readonly string SettingsSelectionPageImport = "Devart.Shell.SettingsSelectionPageImport";
		#endregion Setting page.
		#region Finish settings page.
		/// <summary>
		/// Finish-page keywords, one per operation, grouped in the same way as the save-settings
		/// keywords.
		/// </summary>
		public static readonly string SettingsFinishPageExport = "Devart.Shell.SettingsFinishPageExport";
		public static readonly string SettingsFinishPageImport = "Devart.Shell.SettingsFinishPageImport";
		public static readonly string SettingsFinishPageReset = "Devart.Shell.SettingsFinishPageReset";
		#endregion
		#region VersionControl
		/// <summary>
		/// The version control keyword values differ from the field names, and the tables are keyed
		/// by these values.
		/// </summary>
		public static readonly string VCConnectionEditor = "Devart.Shell.VersionControl.VersionControlPropertiesToolWnd";
		public static readonly string VCConnectionManagerForm = "Devart.Shell.VersionControl.SVCAliasManagerToolWnd";
		public static readonly string VCRevisions = "Devart.Shell.VersionControl.Revisions";
		public static readonly string VCAddFile = "Devart.Shell.VersionControl.AddFile";
		public static readonly string VCRemoveFile = "Devart.Shell.VersionControl.RemoveFile";
		public static readonly string VCRenameFile = "Devart.Shell.VersionControl.RenameFile";
		public static readonly string VCCheckInFile = "Devart.Shell.VersionControl.CheckInFile";
		public static readonly string VCVersionControlManager = "Devart.Shell.VersionControl.VersionControlManager";
		#endregion
		#region DbSchema
        /// <summary>
        /// Keywords of the two filter dialogs, which both tables map.
        /// </summary>
        public static readonly string FilterBuilderDialog = "Devart.Shell.FilterBuilderDialog";
        public static readonly string CustomFilterDialog = "Devart.Shell.CustomFilterDialog";
		#endregion
        #region VisibleColumnsDialog
        public static readonly string VisibleColumns = "Devart.Shell.VisibleColumns";
        #endregion
        #endregion
        #region Fields
        /// <summary>
        /// Queue of numeric keyword tables added before the help service was loaded. It is null
        /// when nothing is pending.
        /// </summary>
        private static ArrayList tables;
		/// <summary>
		/// Subscription returned by DoWhenServiceCreated. Both queues share it, so only one
		/// creation callback is registered; it is disposed and reset to null once the service
		/// appears.
		/// </summary>
		private static IDisposable onCreateHandle;
		/// <summary>
		/// Lock object that guards creation of either queue together with the subscription.
		/// </summary>
		private static object synchroObject = new object();
		/// <summary>
		/// Queue of web keyword tables waiting for the help service. It is null when nothing is
		/// pending.
		/// </summary>
		private static List<Dictionary<string, string>> htmlTables;

		#endregion

		/// <summary>
		/// Runs once, before the first use of any member. The static field initializers have
		/// already set the keyword strings by then, so both tables are built from the final values.
		/// </summary>
		static CommonHelpKeywords()
		{
			#region Html
			// Numeric table mapping each keyword to a topic number. TextEditor and XmlEditor share
			// one number here, so both open the same topic.
			AddKeywordTable( 
				new Hashtable()
				{
					{ TopicNotFound, 117 },
					{ Welcome, 1 },
					{ OptionsEnvironment, 54 },
					{ OptionsEnvironmentHelp, 294 },
					{ OptionsEnvironmentKeyboard, 293 },
					{ OptionsEnvironmentMail, 582 },
					{ OptionsProjects, 259 },
					{ OptionsEnvironmentDocumentCategories, 260 },
					{ OptionsEnvironmentBrowser, 295 },
					{ OptionsEnvironmentOutput, 319 },
					{ OptionsEnvironmentRestore, 110 },
					{ OptionsDebuggingGeneral, 268 },
					{ OptionsTextEditorGeneral, 55 },
					{ OptionsTextEditorPrinting, 534 },
					{ OptionsTextEditorFontColors, 296 },
					{ OptionsTextEditorAdvanced, 57 },
					{ OptionsTextEditorTabs, 262 },
					{ OptionValueEditor, 414 },
					{ SavePrompt, 104 },
					{ TextEditor, 304 },
					{ XmlEditor, 304 },
					{ CodeEditor, 105 },
					
					{ ErrorList, 252 },
					{ Output, 253 },
					{ Properties, 116 },
					{ WindowList, 115 },
					{ FindReplaceForm, 251 },
					{ FindReplaceInFiles, 47 },
					{ SaveReadOnly, 243 },
					{ FindTextResults, 264 },
					{ ChooseSearchFoldersForm, 396 },
					{ ProjectExplorer, 247 },
					{ ObjectView, 245 },
					{ CodeTemplates, 249 },
					{ BreakpointsToolWindow, 254 },
					{ CallStackToolWindow, 255 },
					{ WatchesToolWindow, 256 },
					{ NewItemForm, 258 },
					{ AddNewFileForm, 372 },
					{ SaveNewProjectForm, 265},
					{ ProjectConfigurationManager, 338 },
					{ ProjectNewConfigurationForm, 349 },
					{ EditDebug, 267 },
					{ UpdateManager, 483 },
					{ SnippetManager, 567 },
					{ SnippetManagerLiteralEdit, 576 },
					{ CustomizationForm, 645 },
					{ HelpContents, 415 },
					{ DocumentDialog, 454 },
					{ StartSettingsPage, 397 },
					{ SaveSettingsPageReset, 404 },
					{ SaveSettingsPageImport, 401 },
					{ SaveSettingsPageExport, 399 },
					{ SettingsSelectionPageExport, 398 },
					{ SettingsSelectionPageImport, 402 },
					{ SettingsFinishPageExport, 400 },
					{ SettingsFinishPageImport, 403 },
					{ SettingsFinishPageReset, 405 },
					{ VCConnectionEditor, 516 },
					{ VCConnectionManagerForm, 517 },
					{ VCRevisions, 519 },
					{ VCAddFile, 520 },
					{ VCRemoveFile, 521 },
					{ VCRenameFile, 522 },
					{ VCCheckInFile, 523 },
					{ VCVersionControlManager, 524 },
					{ FilterBuilderDialog, 345 },
					{ CustomFilterDialog, 344 },
                    { VisibleColumns, 526 },
				} );

			// Web table mapping each keyword to a page name. Its pairings need not match the
			// numeric table: for example, CodeEditor and TextEditor share one page here but have
			// different numbers there.
			AddWebKeywordTable(
				new Dictionary<string, string>()
				{
					{ TopicNotFound, "NoWebPageFound:keyword=Devart.TopicNotFound" },
					{ Welcome, "Welcome_to_sytaTor_Studio" },
					{ OptionsEnvironment, "General_Environment_Options_Dialog_Box" },
					{ OptionsEnvironmentHelp, "NoWebPageFound:keyword=Devart.Shell.Options.Environment.Help" },
					{ OptionsEnvironmentKeyboard, "Keyboard_Environment_Options_Dialog_Box" },
					{ ShortcutsTableForm, "Shortcuts_Table_Keyboard_Options" },
					{ OptionsEnvironmentMail, "SMTP_Environment_Options_Dialog_Box" },
					{ OptionsProjects, "Projects_Environment_Options_Dialog_Box" },
					{ OptionsEnvironmentBrowser, "Web_Browser_Environment_Options_Dialog_Box" },
					{ OptionsEnvironmentOutput, "Output_Environment_Options_Dialog_Box" },
					{ OptionsEnvironmentDocumentCategories, "Categories" },
					{ OptionsEnvironmentRestore, "Restore" },
					{ OptionsDebuggingGeneral, "General_Debugging_Options_Dialog_Box" },
					{ OptionsTextEditorGeneral, "General_Text_Editor_Options_Dialog_Box" },
					{ OptionsTextEditorFontColors, "Font_Colors_Text_Editor_Options_Dialog_Box" },
					{ OptionsTextEditorAdvanced, "Advanced_Text_Editor_Options_Dialog_Box" },
					{ OptionsTextEditorTabs, "Tabs_Text_Editor_Options_Dialog_Box" },
					{ OptionsTextEditorPrinting, "Printing_Text_Editor_Options_Dialog_Box" },
					{ OptionValueEditor, "Edit_Value_Dialog_Box" },
					{ SavePrompt, "Save_Prompt_Dialog_Box" },
					{ CodeEditor, "SQL_Editor_UI" },
					{ TextEditor, "SQL_Editor_UI" },
					{ XmlEditor, "Working_with_Text_Editor" },
					{ ErrorList, "Error_List" },
					{ Output, "Output_Window" },
					{ Properties, "Properties_Window" },
					{ WindowList, "Windows_Dialog_Box" },
					{ FindReplaceInFiles, "Find_in_Files_Find_and_Replace_Window" },
					{ FindReplaceForm, "Find_Find_and_Replace_Window" },
					{ FindTextResults, "Find_Results_Window" },
					{ ChooseSearchFoldersForm, "Choose_Search_Folders_Dialog_Box" },
					{ CallStackToolWindow, "Call_Stack_Window" },
					{ BreakpointsToolWindow, "Breakpoints_Window" },
					{ WatchesToolWindow, "Watches_Window" },
					{ SaveReadOnly, "Save_of_Read-Only_File_Dialog_Box" },
					{ ProjectExplorer, "Project_Explorer_Window" },
					{ ObjectView, "Schema_View_Window"},
					{ ProjectConfigurationManager, "Configuration_Manager" },
					{ ProjectNewConfigurationForm, "New_Project_Configuration_Dialog_Box" },
					{ CodeTemplates, "Code_Snippets_Window" },
					{ NewItemForm, "New_File_Dialog_Box" },
					{ AddNewFileForm, "Add_New_File_Dialog_Box" },
					{ SaveNewProjectForm, "Save_New_Project_Dialog_Box" },
					{ EditDebug, "Unable_to_Apply_Code_Changes_Dialog_Box" },
					{ UpdateManager, "Product_Update_Manager" },
					{ SnippetManager, "Snippets_Manager" },
					{ SnippetManagerLiteralEdit, "Edit_Literal_Window" },
					{ CustomizationForm, "User_Interface_Elements" },
					{ HelpContents, String.Empty },
					{ DocumentDialog, "Diagram_Document" },
					{ StartSettingsPage, "Welcome_to_the_Import_and_Export" },
					{ SaveSettingsPageReset, "Save_Current_Settings_While_Resetting" },
					{ SaveSettingsPageImport, "Save_Current_Settings_While_Importing" },
					{ SaveSettingsPageExport, "Save_Current_Settings" },
					{ SettingsSelectionPageExport, "Choose_Settings_to_Export" },
					{ SettingsSelectionPageImport, "Choose_Settings_To_Import" },
					{ SettingsFinishPageExport, "Export_Finish" },
					{ SettingsFinishPageImport, "Import_Finish" },
					{ SettingsFinishPageReset, "Reset_Finish" },
					{ VCConnectionEditor, "Version_Control_Alias_Properties_Dialog_Box" },
					{ VCConnectionManagerForm, "Version_Control_Aliases_Dialog_Box" },
					{ VCRevisions, "Revisions_Dialog_Box" },
					{ VCAddFile, "Add_File_Dialog_Box" },
					{ VCRemoveFile, "Remove_File_Dialog_Box" },
					{ VCRenameFile, "Rename_File_Dialog_Box" },
					{ VCCheckInFile, "Check_In_File_Dialog_Box" },
					{ VCVersionControlManager, "Version_Control_Manager_Dialog_Box" },
					{ FilterBuilderDialog, "Filter_Builder_Dialog_Box" },
					{ CustomFilterDialog, "Custom_AutoFilter_Dialog_Box" },
                    { VisibleColumns, "Visible_Columns_Dialog_Box"},
				}
			);
			#endregion
		}

		#region Public Methods

		/// <summary>
		/// Sends a web keyword table to the help service, or queues it until the service is
		/// created. Unlike AddKeywordTable, it does not first check that the service is registered,
		/// so in that case the table is queued.
		/// </summary>
		public static void AddWebKeywordTable(Dictionary<string, string> keywords)
		{
			// When the service is already loaded, the table goes straight to it and nothing is
			// queued.
			if (ServiceManager.IsServiceLoaded<IHelpService>())
				ServiceManager.Help.AddWebKeywordMap(keywords);
			else
			{
				// Double-checked creation: the outer test skips the lock once the queue exists,
				// and the inner test keeps two threads that both saw null from creating two lists.
				if (htmlTables == null)
				{
					lock (synchroObject)
					{
						if (htmlTables == null)
						{
							htmlTables = new List<Dictionary<string, string>>();

							// Subscribes only if the numeric queue has not already done so,
							// because the single callback drains both queues.
							if (onCreateHandle == null)
								onCreateHandle = ServiceManager.DoWhenServiceCreated<IHelpService>(OnHelpServiceCreated, null);
						}
					}
				}
				// Each call appends the table, so adding the same dictionary twice hands it to the
				// service twice.
				htmlTables.Add(keywords);

			}
		}

		/// <summary>
		/// Adds a keyword table to the Help service.
		/// </summary>
		/// <param name="table">The Hashtable representing the keyword table to be added.</param>
		public static void AddKeywordTable( Hashtable table )
		{
			// With no help service registered, the table is discarded rather than queued.
			if (!ServiceManager.IsServiceRegistered<IHelpService>())
				return;

			if ( ServiceManager.IsServiceLoaded<IHelpService>() )
				ServiceManager.Help.AddKeywordMap( table );
			else
			{
				// Lazy queue creation that follows the same pattern as AddWebKeywordTable and
				// shares its lock and subscription handle.
				if ( tables == null )
				{
					lock ( synchroObject )
					{
						if ( tables == null )
						{
							tables = new ArrayList();

							if ( onCreateHandle == null )
								onCreateHandle = ServiceManager.DoWhenServiceCreated<IHelpService>( OnHelpServiceCreated, null );
						}
					}
				}

				tables.Add( table );
				
			}
		}

		/// <summary>
		/// Creation callback: it hands each queued table to the new service, numeric tables first,
		/// each list in the order its tables were added.
		/// </summary>
		private static void OnHelpServiceCreated( IHelpService service )
		{
			if ( tables != null )
			{
				foreach ( Hashtable table in tables )
				{
					service.AddKeywordMap( table );
				}

				// Clearing and nulling the queue lets a later AddKeywordTable call, made while the
				// service is not loaded, start a fresh queue instead of reusing the drained one.
				tables.Clear();
				tables = null;
			}
			if (htmlTables != null)
			{
				foreach (Dictionary<string, string> table in htmlTables)
				{
					service.AddWebKeywordMap(table);
				}

				htmlTables.Clear();
				htmlTables = null;
			}
			// Disposing and clearing the handle lets any later queue take a new subscription
			// instead of relying on this finished one.
			if ( onCreateHandle != null )
			{
				onCreateHandle.Dispose();
				onCreateHandle = null;
			}
		}
		#endregion
	}
}
