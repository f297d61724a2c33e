namespace Devart.Shell;

public enum ShellDirectoryType
{
    /// <summary>
    /// This is a per-user folder; CommonApplicationData is shared by all users.
    /// </summary>
    ApplicationData, //like AppData\Roaming folder
    CommonApplicationData, //like ProgramData folder
    Temp
}
