namespace Devart.Shell;

public enum TextMouseAction
{
    Unknown,
    MouseDown,
    MouseUp,
    MouseMove,
    MouseClick,
    MouseDblClick
}
