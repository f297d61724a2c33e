namespace Devart.Shell;

public enum ShellDirectoryType
{
    /// <summary>
    /// This is a per-user folder; CommonApplicationData is shared by all users.
    /// </summary>
    ApplicationData, //like AppData\Roaming folder
    CommonApplicationData, //like ProgramData folder
    Temp,
    // Members the parts (005, 012, 023) use: other names of the members above, then new ones.
    AppData = ApplicationData,
    User = 3
}
