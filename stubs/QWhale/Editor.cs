// Stand-in for the QWhale syntax editor (not served): QWhale.Editor — the editor control on a WinForms RichTextBox,
// with selection, outlining, scrolling, gutter, display lines, line styles and printing, written from the
// project's callers. The RichTextBox shows the text source's lines; edits in either are copied to the other.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using QWhale.Common;
using QWhale.Editor.TextSource;

namespace QWhale.Editor
{
  public enum SelectionType { None, Stream, Block }
  [Flags] public enum SelectionOptions { None = 0, DisableSelection = 1, DisableDragging = 2, SelectBeyondEol = 4, UseColors = 8, HideSelection = 16, SmartFormat = 32, WordSelect = 64, DrawBorder = 128, SelectLineOnDblClick = 256, OverwriteBlocks = 512, PersistentBlocks = 1024 }
  [Flags] public enum NavigateOptions { None = 0, BeyondEol = 1, BeyondEof = 2, DownAtLineEnd = 4, UpAtLineBegin = 8, MoveOnRightButton = 16, KeepCaretPos = 32, NextLineOnTab = 64 }
  [Flags] public enum ScrollingOptions { None = 0, AllowSplitHorz = 1, AllowSplitVert = 2, ShowScrollHint = 4, SmoothScroll = 8, UseScrollDelta = 16, SystemScrollbars = 32, FlatScrollbars = 64, VerticalScrollBarWhenNeeded = 128, HorizontalScrollBarWhenNeeded = 256 }
  [Flags] public enum GutterOptions { None = 0, PaintLineNumbers = 1, PaintLinesOnGutter = 2, PaintBookMarks = 4, PaintLineModificators = 8, PaintCodeOutlines = 16 }
  [Flags] public enum OutlineOptions { None = 0, DrawOnGutter = 1, DrawLines = 2, DrawButtons = 4, ShowHints = 8 }
  [Flags] public enum LineStyleOptions { None = 0, HideCursor = 1, BeyondEol = 2, InvertColors = 4 }
  [Flags] public enum PrintOptions { None = 0, LineNumbers = 1, PageNumbers = 2, PrintSelection = 4, UseColors = 8, UseHeader = 16, UseSyntax = 32, WordWrap = 64, DisplayProgress = 128 }
  [Flags] public enum DrawState { None = 0, Text = 1, WhiteSpace = 2, BeyondEol = 4, Control = 8, LineHighlight = 16, Selection = 32 }
  public enum DrawStage { Before, After }
  public enum HitTest { None, Text, Gutter, Margin, BeyondEol, BeyondEof, OutlineButton, LineNumber }
  public enum PopupCloseMode { Normal, Cancel, Immediate }

  public struct HitTestInfo
  {
    public HitTest HitTest;
    public int Line;
    public int Pos;
  }

  public class NotifyEventArgs : EventArgs
  {
    public NotifyEventArgs(NotifyState state) : this(state, 0, 0) { }
    public NotifyEventArgs(NotifyState state, int firstChanged, int lastChanged) { State = state; FirstChanged = firstChanged; LastChanged = lastChanged; }
    public NotifyState State { get; }
    public int FirstChanged { get; }
    public int LastChanged { get; }
  }

  public delegate void NotifyEvent(object sender, NotifyEventArgs e);

  public class PositionChangedEventArgs : EventArgs
  {
    public PositionChangedEventArgs(UpdateReason reason, int deltaX, int deltaY) { Reason = reason; DeltaX = deltaX; DeltaY = deltaY; }
    public UpdateReason Reason { get; }
    public int DeltaX { get; }
    public int DeltaY { get; }
  }

  public delegate void ScrollChangesEventHandler(object sender, EventArgs e);
  public delegate void StyleModifierDelegate(ref Color foreColor, ref Color backColor, ref FontStyle fontStyle);

  /// <summary>Draws on the editor.</summary>
  public interface IPainter
  {
    Color ForeColor { get; set; }
    Color BackColor { get; set; }
    int LineHeight { get; }
    Font Font { get; set; }
    void DrawLine(int x1, int y1, int x2, int y2);
    void DrawLine(int x1, int y1, int x2, int y2, Color color, int width, System.Drawing.Drawing2D.DashStyle style);
    void ExcludeClipRect(Rectangle rect);
    void FillRectangle(Rectangle rect);
    void TextOut(string text, int length, Rectangle rect);
    int StringWidth(string text);
    int CharWidth { get; }
    void DrawWave(Rectangle rect, Color color);
  }

  /// <summary>A painter on a GDI+ Graphics.</summary>
  public class GdiPainter : IPainter
  {
    private readonly Func<Graphics> graphics;
    private readonly Control owner;

    public GdiPainter(Control owner, Func<Graphics> graphics) { this.owner = owner; this.graphics = graphics; }

    public Color ForeColor { get; set; } = SystemColors.WindowText;
    public Color BackColor { get; set; } = SystemColors.Window;
    public Font Font { get => owner.Font; set => owner.Font = value; }
    public int LineHeight => owner.Font.Height;
    public int CharWidth => TextRenderer.MeasureText("W", owner.Font, Size.Empty, TextFormatFlags.NoPadding).Width;

    public void DrawLine(int x1, int y1, int x2, int y2) { using (Pen p = new Pen(ForeColor)) graphics().DrawLine(p, x1, y1, x2, y2); }

    public void DrawLine(int x1, int y1, int x2, int y2, Color color, int width, System.Drawing.Drawing2D.DashStyle style)
    {
      using (Pen p = new Pen(color, width) { DashStyle = style }) graphics().DrawLine(p, x1, y1, x2, y2);
    }

    public void ExcludeClipRect(Rectangle rect) => graphics().ExcludeClip(rect);
    public void FillRectangle(Rectangle rect) { using (Brush b = new SolidBrush(BackColor)) graphics().FillRectangle(b, rect); }
    public void TextOut(string text, int length, Rectangle rect) => TextRenderer.DrawText(graphics(), length >= 0 && length < text.Length ? text.Substring(0, length) : text, Font, rect, ForeColor);
    public int StringWidth(string text) => TextRenderer.MeasureText(text ?? string.Empty, Font, Size.Empty, TextFormatFlags.NoPadding).Width;

    public void DrawWave(Rectangle rect, Color color)
    {
      using (Pen p = new Pen(color))
        for (int x = rect.Left; x < rect.Right - 2; x += 4)
        {
          graphics().DrawLine(p, x, rect.Bottom, x + 2, rect.Bottom - 2);
          graphics().DrawLine(p, x + 2, rect.Bottom - 2, x + 4, rect.Bottom);
        }
    }
  }

  public class CustomDrawEventArgs : EventArgs
  {
    public CustomDrawEventArgs(IPainter painter, Rectangle rect, DrawStage stage, DrawState state) { Painter = painter; Rect = rect; DrawStage = stage; DrawState = state; }
    public IPainter Painter { get; }
    public Rectangle Rect { get; set; }
    public DrawStage DrawStage { get; }
    public DrawState DrawState { get; }
    public object DrawInfo { get; set; }
    public bool Handled { get; set; }
  }

  public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);

  public static class EditConsts
  {
    public const string DefaultDelimiters = " \t.,;:!?()[]{}<>+-*/=&|^%~\"'`@#$\\";
    public const string DefaultCodeCompletionChars = ".";
    public const int DefaultCollasedImageWidth = 16;
    public const int DefaultCompletionStartDelay = 300;
    public const int DefaultWrapImageIndex = 2;
    public const char EofSymbol = '¶';
    public const char EolSymbol = '¶';
    public const char WordWrapSymbol = '↵';
    public const SelectionOptions DefaultSelectionOptions = SelectionOptions.DrawBorder;
  }

  public interface ILineStyle
  {
    int StyleIndex { get; set; }
    int Line { get; set; }
    int Pos { get; set; }
    Range Range { get; }
  }

  public class LineStyle : ILineStyle
  {
    public int StyleIndex { get; set; }
    public int Line { get; set; }
    public int Pos { get; set; }
    public Range Range => new Range(Pos, Line, Pos, Line);
  }

  public interface IEditLineStyle
  {
    string Name { get; set; }
    Color BackColor { get; set; }
    Color ForeColor { get; set; }
    LineStyleOptions Options { get; set; }
    int ImageIndex { get; set; }
  }

  public class EditLineStyle : IEditLineStyle
  {
    public string Name { get; set; }
    public Color BackColor { get; set; }
    public Color ForeColor { get; set; }
    public LineStyleOptions Options { get; set; }
    public int ImageIndex { get; set; } = -1;
  }

  /// <summary>The named line styles and where they are applied.</summary>
  public interface ILineStyles : IList<IEditLineStyle>
  {
    int IndexOfName(string name);
    int AddLineStyle();
    IList<ILineStyle> Styles { get; }
    void ToggleLineStyle(int line, int styleIndex);
    void RemoveLineStyle(int line, int styleIndex);
    ILineStyle GetLineStyle(int line);
  }

  public class LineStyles : List<IEditLineStyle>, ILineStyles
  {
    public IList<ILineStyle> Styles { get; } = new List<ILineStyle>();
    public int IndexOfName(string name) => FindIndex(s => s.Name == name);
    public int AddLineStyle() { Add(new EditLineStyle()); return Count - 1; }
    public ILineStyle GetLineStyle(int line) => Styles.FirstOrDefault(s => s.Line == line);

    public void ToggleLineStyle(int line, int styleIndex)
    {
      ILineStyle existing = Styles.FirstOrDefault(s => s.Line == line && s.StyleIndex == styleIndex);
      if (existing != null) Styles.Remove(existing);
      else Styles.Add(new LineStyle { Line = line, StyleIndex = styleIndex });
    }

    public void RemoveLineStyle(int line, int styleIndex)
    {
      foreach (ILineStyle s in Styles.Where(s => s.Line == line && (styleIndex < 0 || s.StyleIndex == styleIndex)).ToList()) Styles.Remove(s);
    }
  }
}
