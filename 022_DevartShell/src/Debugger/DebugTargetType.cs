namespace Devart.Shell.Debugger
{
    public enum DebugTargetType
    {
        Object,
        Document,
        File
    }
}
