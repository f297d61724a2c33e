using System;
using System.Drawing;

namespace Devart.Shell
{
  /// <summary>
  /// The program's visual style (the system's light colours, Visual Studio 2013 light look) and the colour each
  /// skin colour name stands for in it.
  /// </summary>
  public sealed class VisualStyleService : IVisualStyleService
  {
    public event EventHandler StyleChanged;

    public VisualStyle Style => VisualStyle.Vs2013Light;

    public bool IsDark => false;

    public Color GetColor(SkinColors color)
    {
      switch (color)
      {
        case SkinColors.Control: case SkinColors.ControlBase: case SkinColors.Background: case SkinColors.Page: return SystemColors.Control;
        case SkinColors.ControlDark: case SkinColors.Border: case SkinColors.ControlBorder: case SkinColors.Frame: case SkinColors.GridBorder:
        case SkinColors.DockingWindowBorder: case SkinColors.WindowBorder: return SystemColors.ControlDark;
        case SkinColors.ControlText: case SkinColors.ButtonText: case SkinColors.Foreground: case SkinColors.Text: case SkinColors.Caption: return SystemColors.ControlText;
        case SkinColors.GrayText: case SkinColors.TabLabelDark: return SystemColors.GrayText;
        case SkinColors.GridLine: case SkinColors.LightLightGray: return SystemColors.ControlLight;
        case SkinColors.GridGroupRow: return SystemColors.ControlLightLight;
        case SkinColors.Highlight: case SkinColors.HotItemBack: return SystemColors.Highlight;
        case SkinColors.HighlightText: case SkinColors.HotItemText: return SystemColors.HighlightText;
        case SkinColors.HyperlinkText: case SkinColors.Hyperlink: return SystemColors.HotTrack;
        case SkinColors.Info: case SkinColors.InfoBarBackground: return SystemColors.Info;
        case SkinColors.InfoText: case SkinColors.InfoBarForeColor: return SystemColors.InfoText;
        case SkinColors.Menu: return SystemColors.Menu;
        case SkinColors.MenuText: return SystemColors.MenuText;
        case SkinColors.Window: case SkinColors.EditorBackground: case SkinColors.WindowBack: return SystemColors.Window;
        case SkinColors.WindowText: return SystemColors.WindowText;
        case SkinColors.Green: case SkinColors.ReportPrimaryColor: return Color.Green;
        case SkinColors.LightGreen: return Color.LightGreen;
        case SkinColors.Red: return Color.Red;
        case SkinColors.LightRed: return Color.FromArgb(255, 204, 204);
        case SkinColors.Blue: case SkinColors.CalendarPrimaryColor: return Color.FromArgb(0, 122, 204);
        case SkinColors.LightBlue: return Color.LightBlue;
        case SkinColors.Orange: case SkinColors.SearchHighlight: case SkinColors.ImageViewerPrimaryColor: return Color.Orange;
        case SkinColors.DarkOrange: return Color.DarkOrange;
        case SkinColors.LightOrange: return Color.FromArgb(255, 224, 178);
        case SkinColors.Purple: case SkinColors.VersionControlPrimaryColor: return Color.Purple;
        case SkinColors.LightPurple: return Color.Plum;
        case SkinColors.TranslucentBackground: return Color.FromArgb(128, SystemColors.Control);
        default: return Color.Empty;
      }
    }

    public void Load()
    {
    }

    public void Unload()
    {
      StyleChanged = null;
    }
  }
}
