/*
 * Shell captions, option-category names, visual-style names and command texts, each a fixed
 * English literal from a get-only static property. Because keys are resolved by property name as
 * well as by direct access, renaming a property changes the name a lookup must use, while a change
 * to the text alone reaches both kinds of caller. Entries with placeholders are composite format
 * strings for string.Format.
 */
namespace Devart.Shell
{
  /// <summary>
  /// Strings of the shell (missing resource data, written as plain English text). Keys are also
  /// looked up by name through <see cref="StringResourceAttribute"/> and the Resource/Name pairs of attributes.
  /// </summary>
  public static class ShellSR
  {
    // Command line
    public static string CmdLineProviderStarted { get { return "{0} started at {1}."; } }
    /// <summary>
    /// The started and finished messages take two arguments, the name first and the time second:
    /// formatting CmdLineProviderFinished with "Export" and "10:15" gives "Export finished at
    /// 10:15."
    /// </summary>
    public static string CmdLineProviderFinished { get { return "{0} finished at {1}."; } }
    public static string CmdLineListOfPossibleExit { get { return "Lists the possible exit codes and their meaning."; } }
    public static string ErrorCodesUsageError { get { return "Command line usage error."; } }

    // Option and settings categories
    public static string OptionsForm_Environment { get { return "Environment"; } }
    /// <summary>
    /// Captions and their descriptions pair up by a shared prefix, such as OptionsForm_Documents
    /// with OptionsForm_DocumentsDescription; OptionsForm_ProviderCategories has no description
    /// entry.
    /// </summary>
    public static string OptionsForm_EnvironmentDescription { get { return "General environment settings."; } }
    public static string OptionsForm_Documents { get { return "Documents"; } }
    public static string OptionsForm_DocumentsDescription { get { return "Settings of documents."; } }
    public static string OptionsForm_ProviderCategories { get { return "Categories"; } }
    public static string UserSettings_GeneralCaption { get { return "General"; } }
    public static string UserSettings_GeneralDescription { get { return "General settings."; } }
    public static string UserSettings_OptionsCaption { get { return "Options"; } }
    public static string UserSettings_OptionsDescription { get { return "Application options."; } }

    // Visual styles
    public static string SkinOfficeXP { get { return "Office XP"; } }
    public static string SkinOffice2000 { get { return "Office 2000"; } }
    public static string SkinOffice2003 { get { return "Office 2003"; } }
    public static string SkinOffice2010Silver { get { return "Office 2010 Silver"; } }
    public static string SkinOffice2010Blue { get { return "Office 2010 Blue"; } }
    public static string SkinOffice2010Black { get { return "Office 2010 Black"; } }
    public static string SkinOffice2013 { get { return "Office 2013 White"; } }
    public static string SkinOffice2013LightGray { get { return "Office 2013 Light Gray"; } }
    public static string SkinOffice2013DarkGray { get { return "Office 2013 Dark Gray"; } }
    public static string SkinOffice2016 { get { return "Office 2016 White"; } }
    public static string SkinOffice2016Colorful { get { return "Office 2016 Colorful"; } }
    public static string SkinOffice2016Dark { get { return "Office 2016 Dark"; } }
    public static string SkinWindowsSeven { get { return "Windows 7"; } }
    public static string SkinMetropolis { get { return "Metropolis"; } }
    public static string SkinMetropolisBlack { get { return "Metropolis Dark"; } }
    public static string SkinVs2010 { get { return "Visual Studio 2010"; } }
    public static string SkinVs2013Light { get { return "Visual Studio 2013 Light"; } }
    public static string SkinVs2013Dark { get { return "Visual Studio 2013 Dark"; } }
    public static string SkinVs2013Blue { get { return "Visual Studio 2013 Blue"; } }

    // Commands and messages used by other parts
    public static string ClearAllCmdText { get { return "Clear All"; } }
    public static string ClearAllCmdTooltip { get { return "Clear all items"; } }
    /// <summary>
    /// DocumentSession and ViewDocSessionCmdText return the same text but are separate properties,
    /// so either can change without affecting the other.
    /// </summary>
    public static string DocumentSession { get { return "Document Sessions"; } }
    public static string ViewDocSessionCmdText { get { return "Document Sessions"; } }
    public static string ViewDocSessionCmdTooltip { get { return "Show the document sessions window"; } }
    public static string RestoreLastClosedTabCmdText { get { return "Reopen Closed Document"; } }
    public static string RestoreLastClosedTabCmdTooltip { get { return "Reopen the last closed document"; } }
    public static string RecentlyClosedDocumentsCmdText { get { return "Recently Closed Documents"; } }
    public static string NoClosedDocuments { get { return "(No closed documents)"; } }
    /// <summary>
    /// UnableToRestoreDocument takes one argument, placed inside single quotes that are part of the
    /// literal.
    /// </summary>
    public static string UnableToRestoreDocument { get { return "Unable to restore the document '{0}'."; } }
    /// <summary>
    /// TrialExpired is a bare phrase with no placeholder and no closing period.
    /// </summary>
    public static string TrialExpired { get { return "Trial expired"; } }
  }
}

namespace Devart.Shell.Resources
{
  // Namespace imported by several files; the shell's resource classes themselves are declared in Devart.Shell.
}
