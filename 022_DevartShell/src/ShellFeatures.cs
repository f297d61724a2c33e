namespace Devart.Shell
{
  /// <summary>
  /// Names of available shell features.
  /// </summary>
  public class ShellFeatures
  {
    /// <summary>
    /// Analytics manager. <see cref="Devart.Controls.Support.Analytics">Analytics</see>.
    /// </summary>
    public const string Analytics = "Analytics";

    /// <summary>
    /// Settings manager. <see cref="IShellSettingRepository" />.
    /// </summary>
    /// <remarks>Allow to manage Devart Shell settings and profiles.</remarks>
    public const string SettingsManagment = "SettingsManagment";

    /// <summary>
    /// Toolbars and windows settings manager. <see cref="Devart.Controls.Support.ToolbarsAndWindowsSettingsManager">ToolbarsAndWindowsSettingsManager</see>.
    /// </summary>
    /// <remarks>Allow to manage settings of toolbars and windows.<br/><br/>
    /// Requirements: <see cref="ShellFeatures.SettingsManagment"> SettingsManagment</see>.
    /// </remarks>
    public const string SettingsManagmentToolbarsAndWindows = "SettingsManagmentToolbarsAndWindows";

    /// <summary>
    /// Errors manager. <see cref="Devart.Controls.Support.Errors">Errors</see>.
    /// </summary>
    /// <remarks>Allow to catch unhandled errors and provide error handling via UI notifications.</remarks>
    public const string ErrorList = "ErrorList";

    /// <summary>
    /// Output manager. <see cref="Devart.Controls.Support.Outputs.Output">Output</see>.
    /// </summary>
    public const string Output = "Output";

    /// <summary>
    /// Documents categories manager. <see cref="Devart.Controls.Support.DocumentsCategories">DocumentsCategories</see>.
    /// </summary>
    public const string DocumentsCategories = "DocumentsCategories";

    /// <summary>
    /// Projects manager. <see cref="Devart.Controls.Support.Projects">Projects</see>.
    /// </summary>
    public const string Projects = "Projects";

    /// <summary>
    /// Find and replace manager for .NET. <see cref="Devart.Controls.Support.FindReplace">FindReplace</see>.
    /// </summary>
    public const string FindReplace = "FindReplace";

    /// <summary>
    /// Property browser manager. <see cref="Devart.Controls.Support.PropertiesBrowserManager">PropertiesBrowserManager</see>.
    /// </summary>
    public const string PropertyBrowser = "PropertyBrowser";

    /// <summary>
    /// Shortcuts manager. <see cref="Devart.Controls.Support.Shortcuts2.ShortcutsEditor">ShortcutsEditor</see>.
    /// </summary>
    public const string Shortcuts = "Shortcuts";

    /// <summary>
    /// Options manager. <see cref="Devart.Controls.Support.Options2.OptionsRepository">OptionsRepository</see>.
    /// </summary>
    /// <remarks>Requirements: <see cref="ShellFeatures.SettingsManagment"/>.</remarks>
    public const string Options = "Options";

    /// <summary>
    /// Browser for .NET.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "web")]
    public const string WebBrowser = "WebBrowser";


    /// <summary>
    /// Testing automation support for .NET applications.
    /// </summary>
    public const string Autotest = "Autotest";

    /// <summary>
    /// Restore workspace controllet.
    /// </summary>
    public const string RestoreDocuments = "RestoreDocuments";

    /// <summary>
    /// Manage recent files and projects.
    /// </summary>
    /// <remarks>Requirements: <see cref="ShellFeatures.SettingsManagment"/>.</remarks>
    public const string RecentFiles = "RecentFiles";

    /// <summary>
    /// Notification support (including Windows 8 Toasts, full screen and in-line notifications).
    /// </summary>
    public const string Notifications = "Notification";

    /// <summary>
    /// Text editor options for .NET
    /// </summary>
    public const string TextEditorAdvancedOptions = "AdvancedTextEditorOptions";

    /// <summary>
    /// Text editor fonts and colors for .NET
    /// </summary>
    public const string TextEditorAdvancedFontsColors = "TextEditorAdvancedFontsColors";

    /// <summary>
    /// Filter Save File dialog like Visual Studio
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "Save")]
    public const string SaveDialogFilterLikeVS = "SaveDialogFilterLikeVS";

    /// <summary>
    /// SMTP options manager
    /// </summary>
    public const string SmtpOptions = "SmtpOptions";

    /// <summary>
    /// Document history manager
    /// </summary>
    public const string DocumentHistory = "DocumentHistory";
  }
}
