/*
 * Holds the option names the command line recognises as string constants, with short aliases for
 * help and quiet mode and a ready-made prefix for the argument-file option.
 */
namespace Devart.Shell
{
  public class CommandLineConstants
  {
    public const string CmdLineOptionUsage = "help";
    public const string CmdLineOptionUsageShort = "?";
    public const string CmdLineOptionSetup = "setup";
    public const string CmdLineOptionSplash = "splash";
    public const string CmdLineOptionNoSplash = "nosplash";
    public const string CmdLineOptionReset = "reset";
    public const string CmdLineOptionTime = "time";
    public const string CmdLineOptionArgfile = "argfile";
    public const string CmdLineOptionConsole = "console";
    public const string CmdLineOptionExitCodes = "exitcodes";
    public const string CmdLineOptionLog = "log";
    public const string CmdLineOptionQuietMode = "quiet";
    public const string CmdLineOptionQuietModeShort = "q";
    public const string CmdLineOptionFileOutput = "file";
    /// <summary>
    /// Evaluated at compile time to the argfile option between a leading slash and a trailing
    /// colon, so it reads "/argfile:".
    /// </summary>
    public const string CmdArgFileString = "/" + CmdLineOptionArgfile + ":";
  }
}
