/*
 * One call stack frame: its document location, frame info, name and stack depth.
 */
namespace Devart.Shell.Debugger
{
    public interface IStackFrame
    {
        IDocumentContext DocumentContext { get; }

        FrameInfo Info { get; }

        string Name { get; }

        int StackDepth { get; }
    }
}
