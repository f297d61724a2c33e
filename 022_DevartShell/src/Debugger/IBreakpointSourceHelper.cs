/*
 * Checks a breakpoint in a code editor; the span is passed by ref, so validation can move or
 * resize it.
 */
namespace Devart.Shell.Debugger;

public interface IBreakpointSourceHelper
{
    bool ValidateBreakpoint(ICodeEditor codeEditor, ref TextSpan span);
}
