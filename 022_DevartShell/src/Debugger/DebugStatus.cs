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
        Restarting,
        // Names the debugger (010) uses: four for the states above, six more.
        None = NotStarted,
        Preparing = Initializing,
        Running = Executing,
        Break = Breaking,
        Inactive = 20,
        Pausing,
        Resuming,
        Evaluating,
        Stopped,
        Terminated
    }
}
