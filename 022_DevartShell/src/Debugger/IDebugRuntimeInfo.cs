/*
 * Settable runtime details of a debug run: break reason, stack and interpreter depths, and program
 * info.
 */
namespace Devart.Shell.Debugger
{
    public interface IDebugRuntimeInfo
    {
        BreakReason Reason { get; set; }
        int StackDepth { get; set; }
        int InterpreterDepth { get; set; }
        ProgramInfo ProgramInfo { get; set; }
    }
}
