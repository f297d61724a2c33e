/*
 * Severity levels with explicit, gapped values that increase in declaration order from OK 0 to
 * FatalError 25.
 */
namespace Devart.Shell.Core.Runtime
{
    public enum Severity
    {
        OK = 0,
        Cancel = 5,
        Terminate = 6,
        Warning = 11,
        Error = 15,
        SevereError = 16,
        CriticalError = 20,
        FatalError = 25,
    }
}
