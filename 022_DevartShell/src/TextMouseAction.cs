/*
 * Mouse actions numbered 0 to 5, with ButtonUp, Move and DoubleClick among the aliases of the same
 * values.
 */
namespace Devart.Shell;

public enum TextMouseAction
{
    Unknown,
    MouseDown,
    MouseUp,
    MouseMove,
    MouseClick,
    MouseDblClick,
    // Members the shell controls (024) use.
    ButtonDown = MouseDown,
    ButtonUp = MouseUp,
    Move = MouseMove,
    DoubleClick = MouseDblClick
}
