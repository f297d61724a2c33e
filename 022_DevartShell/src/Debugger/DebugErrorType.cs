namespace Devart.Shell.Debugger
{
    public enum DebugErrorType
    {
        Information,
        General,
        SoftTermination,
        Critical,
        // Members the parts (010, 011) use: other names of the members above, then new ones.
        Info = Information,
        Generic = General,
        Fatal = Critical,
        // A debugger's start that failed for a reason it doesn't name: the service shows it and ends the session.
        Unknown = Critical,
        Database = 4,
        Debug = 5,
        Debuggee = 6,
        ExecutionPrepare = 7,
        Internal = 8,
        Invalid = 9,
        NotSupported = 10,
        Process = 11
    }
}
