namespace Devart.Shell;

public enum SkinColors
{
    Control,
    ControlDark,
    ControlText,
    GrayText,
    GridLine,
    GridBorder,
    GridGroupRow,
    DockingWindowBorder,
    Highlight,
    HighlightText,
    HyperlinkText,
    Info,
    InfoText,
    Menu,
    MenuText,
    Window,
    WindowText,
    Green,
    LightGreen,
    Red,
    LightRed,
    Blue,
    LightBlue,
    Orange,
    DarkOrange,
    LightOrange,
    Purple,
    LightPurple,
    SearchHighlight
}
