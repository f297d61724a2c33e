namespace Devart.Shell.Debugger
{
    public enum DebugStatus
    {
        NotStarted,
        Initializing,
        Starting,
        Started,
        Executing,
        Waiting,
        Breaking,
        Terminating,
        Restarting
    }
}
