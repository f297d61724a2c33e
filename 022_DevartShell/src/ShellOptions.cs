namespace Devart.Shell
{
	/// <summary>
	/// Creates shell options names.
	/// </summary>
	public class ShellOptions
	{
		/// <summary>
		/// Contains "sends information about installation and product features" option name.
		/// </summary>
		public const string AnalyticsEnabled = "AnalyticsEnabled";

		#region WebBrowser
		/// <summary>
		/// Contains use default home page name.
		/// </summary>
		public const string UseDefaultHomePage = "UseDefaultHomePage";

		/// <summary>
		/// Contains use default search page name.
		/// </summary>
		public const string UseDefaultSearchPage = "UseDefaultSearchPage";

		/// <summary>
		/// Contains home page option name.
		/// </summary>
		public const string HomePage = "HomePage";

		/// <summary>
		/// Contains search page name.
		/// </summary>
		public const string SearchPage = "SearchPage";
		#endregion

		/// <summary>
		/// Contains most recently used items count.
		/// </summary>
		public const string MruItemsCount = "MruItemsCount";

		/// <summary>
		/// Contains show splash screen on startup user option name.
		/// </summary>
		public const string ShowSplash = "ShowSplash";

		/// <summary>
		/// Contains check updates on startup user option name.
		/// </summary>
		public const string CheckUpdatesOnStartup = "CheckUpdatesOnStartup";
		/// <summary>
		/// Contains saved updates date time option name.
		/// </summary>
		public const string LastCheckUpdates = "LastCheckUpdates";
		/// <summary>
		/// Contains save login user option name.
		/// </summary>
		public const string ProductSaveLoginInfo = "ProductSaveLoginInfo";

		/// <summary>
		/// Contains save installation user option name.
		/// </summary>
		public const string ProductSaveInstallation = "ProductSaveInstallation";

		/// <summary>
		/// Contains product updates folder storing user option name.
		/// </summary>
		public const string ProductUpdatePath = "ProductUpdatePath";

		/// <summary>
		/// Contains downloaded product version user option name.
		/// </summary>
		public const string DownloadedProductVersion = "DownloadedProductVersion";

		/// <summary>
		/// Contains show product's auto update downloads.
		/// </summary>
		public const string CanAutoUpdate = "CanAutoUpdate";

		/// <summary>
		/// Contains show/hide status bar user option name.
		/// </summary>
		public const string ShowStatusBar = "ShowStatusBar";

		/// <summary>
		/// Contains active shortcut scheme user option name.
		/// </summary>
		public const string ActiveShortcutScheme = "ActiveShortcutScheme";

		/// <summary>
		/// Contains show event time in message pane options name.
		/// </summary>
		public const string ShowEventTime = "ShowEventTime";

		/// <summary>
		/// Contains the count of opened windows to be listed in Window menu.
		/// </summary>
		public const string WindowMenuItemsCount = "WindowMenuItemsCount";

		/// <summary>
		/// Contains shows Encoding Save As File dialog more often.
		/// </summary>
		public const string UseEncodingFileDialog = "UseEncodingFileDialog";
		/// <summary>
		/// Contains the default tab in the help window option name.
		/// </summary>
		public const string DefaultHelpType = "DefaultHelpType";
		/// <summary>
		/// Contains the visual style option name.
		/// </summary>
		public const string VisualStyle = "VisualStyle";
		/// <summary>
		/// Contains the option that turns on main form skinning on or off option name.
		/// </summary>
		public const string EnableMainFormSkin = "EnableMainFormSkin";

		/// <summary>
		/// Contains trace level option name.
		/// </summary>
		public const string TraceLevel = "TraceLevel";

		/// <summary>
		/// Contains shell auto tracing options name.
		/// </summary>
		public const string LogTracked = "LogTracked";
		/// <summary>
		/// Contains delete application log setting option name.
		/// </summary>
		public const string DeleteAppLogFile = "DeleteAppLogFile";

		/// <summary>
		/// Contains "Handle third-party exceptions" option name.
		/// </summary>
		public const string HandleThirdPartyExceptions = "HandleThirdPartyExceptions";
		/// <summary>
		/// Contains the option if open document we want to restore.
		/// </summary>
		public const string RestoreOpenDocuments = "RestoreOpenDocuments";

		/// <summary>
		/// Contains auto save option name.
		/// </summary>
		public const string AutoSaveInterval = "AutoSaveInterval";

		/// <summary>
		/// Contains "Return to Active Window" option name.
		/// </summary>
		public const string ActivateLastActiveWindow = "ActivateLastActiveWindow";

		/// <summary>
		/// Contains restorable file type option name.
		/// </summary>
		public const string RestorableFileTypes = "RestorableFileTypes";

		/// <summary>
		/// Contains From address option name.
		/// </summary>
		public const string FromAddress = "FromAddress";

    /// <summary>
    /// Contains SMTP server name.
    /// </summary>
    public const string SmtpServer = "SmtpServer";

    /// <summary>
    /// Contains the port of the SMTP server.
    /// </summary>
    public const string SmtpPort = "SmtpPort";

    /// <summary>
    /// Contains the timeout of the connection with an SMTP server.
    /// </summary>
    public const string SmtpTimeout = "SmtpTimeout";

    /// <summary>
    /// Contains whether to use authentication to access SMTP server.
    /// </summary>
    public const string SmtpRequireAuthentication = "SmtpRequireAuthentication";

    /// <summary>
    /// Contains the user name for SMTP server authentication.
    /// </summary>
    public const string SmtpAuthenticationName = "SmtpAuthenticationName";

    /// <summary>
    /// Contains the password for SMTP server authentication.
    /// </summary>
    public const string SmtpAuthenticationPassword = "SmtpAuthenticationPassword";

    /// <summary>
    /// Contains shows whether or not to enable SSL encryption for SMTP server.
    /// </summary>
    public const string SmtpEnableSsl = "SmtpEnableSsl";

    /// <summary>
    /// Contains the charater for separation menu items in the About Product dialog box.
    /// </summary>
    public const string MenuItemSeparator = "MenuItemSeparator";
		#region Text Editor
		/// <summary>
		/// Contains show line numbers option name.
		/// </summary>
    public const string ShowLineNumbers = "ShowLineNumbers";

		/// <summary>
		/// Contains show space characters option name.
		/// </summary>
    public const string ShowWhiteSpaces = "ShowWhiteSpaces";

		/// <summary>
		/// Contains word wrap option name.
		/// </summary>
    public const string WordWrap = "WordWrap";

		/// <summary>
		/// Contains show indicator margin option name.
		/// </summary>
    public const string ShowIndicatorMargin = "ShowIndicatorMargin";

		/// <summary>
		/// Contains show vertical scroll option name.
		/// </summary>
    public const string ShowVScroll = "ShowVScroll";

		/// <summary>
		/// Contains show horizontal scroll option name.
		/// </summary>
    public const string ShowHScroll = "ShowHScroll";

    /// <summary>
    /// Contains option name if navigation bar is used in code editor.
    /// </summary>
    public const string AllowNavigationBar = "AllowNavigationBar";

    /// <summary>
    /// Contains option, that shows, whether navigation bar is visible.
    /// </summary>
    public const string ShowNavigationBar = "ShowNavigationBar";

    /// <summary>
    /// Contains option, that shows, whether navigation bar should be hidden if it is empty.
    /// </summary>
    public const string HideNavigationBarIfEmpty = "HideNavigationBarIfEmpty";

		/// <summary>
		/// Contains indent style option name.
		/// </summary>
    public const string IndentStyle = "IndentStyle";

		/// <summary>
		/// Contains indent size option name.
		/// </summary>
    public const string IndentSize = "IndentSize";

		/// <summary>
		/// Contains tab line spaces count option name.
		/// </summary>
    public const string TabSize = "TabSize";
		#endregion

		/// <summary>
		/// Contains virtual whitespace option group name.
		/// </summary>
    public const string VirtualWhitespace = "VirtualWhitespace";

		/// <summary>
		/// Contains insert space in place of tabs option name.
		/// </summary>
    public const string KeepTabs = "KeepTabs";

		/// <summary>
		/// Contains text elemnts option name.
		/// </summary>
    public const string TextElements = "FontColorsOptions";

		/// <summary>
		/// Contains highlight matching braces option name.
		/// </summary>
    public const string BracketMatching = "BracketMatching";

		#region Text Editor|Print
		/// <summary>
		/// Contains print filename name.
		/// </summary>
    public const string PrintTextHeader = "PrintTextHeader";

		/// <summary>
		/// Contains print line nubers option name.
		/// </summary>
    public const string PrintLineNumbers = "PrintLinenumbers";

		/// <summary>
		/// Contains show space option name.
		/// </summary>
    public const string PrintWhitespace = "PrintWhitespace";
		#endregion

    /// <summary>
    /// Contains "highlight current line of code" option name.
    /// </summary>
    public const string HighlightCurrentLine = "HighlightCurrentLine";
	}
}
