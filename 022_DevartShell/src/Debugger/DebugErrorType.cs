namespace Devart.Shell.Debugger
{
    public enum DebugErrorType
    {
        Information,
        General,
        SoftTermination,
        Critical
    }
}
