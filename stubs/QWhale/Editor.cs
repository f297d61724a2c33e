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
  public enum AllowedSelectionMode { Stream, Block, All }
  [Flags] public enum SearchOptions { None = 0, CaseSensitive = 1, WholeWordsOnly = 2, BackwardSearch = 4, RegularExpressions = 8, EntireScope = 16, SelectionOnly = 32 }

  public interface IControl
  {
    IntPtr Handle { get; }
    void Invalidate();
  }
  [Flags] public enum SelectionOptions { None = 0, DeselectOnDblClick = 2048, Editable = 4096, UseInertialSelection = 8192, DisableSelection = 1, DisableDragging = 2, SelectBeyondEol = 4, UseColors = 8, HideSelection = 16, SmartFormat = 32, WordSelect = 64, DrawBorder = 128, SelectLineOnDblClick = 256, OverwriteBlocks = 512, PersistentBlocks = 1024 }
  [Flags] public enum NavigateOptions { None = 0, KeepCaret = 128, BeyondEol = 1, BeyondEof = 2, DownAtLineEnd = 4, UpAtLineBegin = 8, MoveOnRightButton = 16, KeepCaretPos = 32, NextLineOnTab = 64 }
  [Flags] public enum ScrollingOptions { None = 0, LeftVerticalScroll = 512, AllowSplitHorz = 1, AllowSplitVert = 2, ShowScrollHint = 4, SmoothScroll = 8, UseScrollDelta = 16, SystemScrollbars = 32, FlatScrollbars = 64, VerticalScrollBarWhenNeeded = 128, HorizontalScrollBarWhenNeeded = 256 }
  [Flags] public enum GutterOptions { None = 0, PaintLineNumbers = 1, PaintLinesOnGutter = 2, PaintBookMarks = 4, PaintLineModificators = 8, PaintCodeOutlines = 16 }
  [Flags] public enum OutlineOptions { None = 0, DrawOnGutter = 1, DrawLines = 2, DrawButtons = 4, ShowHints = 8 }
  [Flags] public enum LineStyleOptions { None = 0, DottedMarker = 8, LineOnEmptyMarker = 16, HideCursor = 1, BeyondEol = 2, InvertColors = 4 }
  [Flags] public enum PrintOptions { None = 0, LineNumbers = 1, PageNumbers = 2, PrintSelection = 4, UseColors = 8, UseHeader = 16, UseSyntax = 32, WordWrap = 64, DisplayProgress = 128 }
  [Flags] public enum DrawState { None = 0, Text = 1, WhiteSpace = 2, BeyondEol = 4, Control = 8, LineHighlight = 16, Selection = 32 }
  public enum DrawStage { Before, After }
  public enum HitTest { None, Text, Gutter, Margin, BeyondEol, BeyondEof }
  public enum PopupCloseMode { Normal, Cancel, Immediate }
  public enum SelectionState { None, Select, SelectWord, SelectLine }
  [Flags] public enum IndentOptions { None = 0, AutoIndent = 1, SmartIndent = 2, JumpToIndent = 4, UseIndentGuides = 8 }
  [Flags] public enum SeparatorOptions { None = 0, HighlightCurrentLine = 1, SeparateLines = 2, SeparateContent = 4, SeparateWrapLines = 8 }
  [Flags] public enum BracesOptions { None = 0, Highlight = 1, HighlightBounds = 2, TempHighlight = 4 }

  /// <summary>How the current line and line separators are drawn.</summary>
  public class LineSeparator
  {
    public SeparatorOptions Options { get; set; }
    public Color LineColor { get; set; } = SystemColors.ControlDark;
    public Color HighlightBackColor { get; set; } = Color.Empty;
  }

  /// <summary>How matching braces are highlighted.</summary>
  public class Braces
  {
    public BracesOptions BracesOptions { get; set; } = BracesOptions.Highlight;
    public Color BackColor { get; set; } = Color.Empty;
    public Color ForeColor { get; set; } = Color.Empty;
    public FontStyle FontStyle { get; set; } = FontStyle.Bold;
    public Point[] HighlightedBraces { get; private set; } = new Point[0];
    public void UnhighlightBraces() => HighlightedBraces = new Point[0];
  }

  public class HitTestInfo
  {
    public HitTest HitTest { get; set; }
    public int Line { get; set; }
    public int Pos { get; set; }
  }

  /// <summary>What is being drawn: the line, its first char and the text.</summary>
  public class DrawInfo
  {
    public int Line { get; set; }
    public int Char { get; set; }
    public string Text { get; set; } = string.Empty;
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
    public PositionChangedEventArgs() { }
    public PositionChangedEventArgs(UpdateReason reason, int deltaX, int deltaY) { Reason = reason; DeltaX = deltaX; DeltaY = deltaY; }
    public UpdateReason Reason { get; set; }
    public int DeltaX { get; set; }
    public int DeltaY { get; set; }
  }

  public delegate void ScrollChangesEventHandler(object sender, EventArgs e);
  public delegate void StyleModifierDelegate(int line, int state, ref int prevState);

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
    int StringWidth(string text, int start, int length);
    int CharWidth(char c, int count);
    int FontHeight { get; }
    int FontWidth { get; }
    void DrawWave(Rectangle rect, Color color);
    void DrawPolygon(Point[] points, Color color);
    void Clear(Color color);
    void Clear();
    void BeginPaint(Graphics graphics);
    void EndPaint();
  }

  /// <summary>A painter on a GDI+ Graphics.</summary>
  public class GdiPainter : IPainter
  {
    private readonly Func<Graphics> defaultGraphics;
    private readonly Control owner;
    private Graphics current;

    public GdiPainter(Control owner, Func<Graphics> graphics) { this.owner = owner; defaultGraphics = graphics; }

    private Graphics graphics() => current ?? defaultGraphics();
    public void BeginPaint(Graphics g) => current = g;
    public void EndPaint() => current = null;
    public void Clear(Color color) => graphics().Clear(color);
    /// <summary>Drops what the painter keeps between paints (the graphics of the current paint).</summary>
    public void Clear() => current = null;
    public void DrawPolygon(Point[] points, Color color) { using (Pen p = new Pen(color)) graphics().DrawPolygon(p, points); }
    public int FontHeight => owner.Font.Height;
    public int FontWidth => CharWidth('W', 1);
    public int CharWidth(char c, int count) => count * TextRenderer.MeasureText(c == '\0' ? "W" : c.ToString(), owner.Font, Size.Empty, TextFormatFlags.NoPadding).Width;

    public Color ForeColor { get; set; } = SystemColors.WindowText;
    public Color BackColor { get; set; } = SystemColors.Window;
    public Font Font { get => owner.Font; set => owner.Font = value; }
    public int LineHeight => owner.Font.Height;

    public void DrawLine(int x1, int y1, int x2, int y2) { using (Pen p = new Pen(ForeColor)) graphics().DrawLine(p, x1, y1, x2, y2); }

    public void DrawLine(int x1, int y1, int x2, int y2, Color color, int width, System.Drawing.Drawing2D.DashStyle style)
    {
      using (Pen p = new Pen(color, width) { DashStyle = style }) graphics().DrawLine(p, x1, y1, x2, y2);
    }

    public void ExcludeClipRect(Rectangle rect) => graphics().ExcludeClip(rect);
    public void FillRectangle(Rectangle rect) { using (Brush b = new SolidBrush(BackColor)) graphics().FillRectangle(b, rect); }
    public void TextOut(string text, int length, Rectangle rect) => TextRenderer.DrawText(graphics(), length >= 0 && length < text.Length ? text.Substring(0, length) : text, Font, rect, ForeColor);
    public int StringWidth(string text, int start, int length)
    {
      text = text ?? string.Empty;
      start = Math.Max(0, Math.Min(start, text.Length));
      length = Math.Max(0, Math.Min(length, text.Length - start));
      return StringWidth(text.Substring(start, length));
    }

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
    public DrawInfo DrawInfo { get; set; } = new DrawInfo();
    public bool Handled { get; set; }
  }

  public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);

  public static class EditConsts
  {
    public const string DefaultDelimiters = " \t.,;:!?()[]{}<>+-*/=&|^%~\"'`@#$\\";
    public static string DefaultCodeCompletionChars = ".";
    public static int DefaultCollasedImageWidth = 16;
    public static int DefaultCompletionStartDelay = 300;
    public static int DefaultWrapImageIndex = 2;
    public static char EofSymbol = '¶';
    public static char EolSymbol = '¶';
    public const char WordWrapSymbol = '↵';
    public static SelectionOptions DefaultSelectionOptions = SelectionOptions.DrawBorder | SelectionOptions.UseInertialSelection;
  }

  /// <summary>A line style applied to a range of the text.</summary>
  public interface ILineStyle
  {
    int Line { get; set; }
    Range Range { get; set; }
  }

  /// <summary>A named look for marked lines.</summary>
  public interface IEditLineStyle
  {
    string Name { get; set; }
    Color BackColor { get; set; }
    Color ForeColor { get; set; }
    Color PenColor { get; set; }
    LineStyleOptions Options { get; set; }
    int ImageIndex { get; set; }
  }

  public class EditLineStyle : IEditLineStyle
  {
    public string Name { get; set; }
    public Color BackColor { get; set; }
    public Color ForeColor { get; set; }
    public Color PenColor { get; set; }
    public LineStyleOptions Options { get; set; }
    public int ImageIndex { get; set; } = -1;
  }

  /// <summary>The line styles an editor knows, by name.</summary>
  public interface IEditLineStyles : IList<IEditLineStyle>
  {
    int IndexOfName(string name);
    int AddLineStyle(string name, Color foreColor, Color backColor, Color penColor, int imageIndex, LineStyleOptions options);
  }

  public class EditLineStyles : List<IEditLineStyle>, IEditLineStyles
  {
    public int IndexOfName(string name) => FindIndex(s => s.Name == name);

    public int AddLineStyle(string name, Color foreColor, Color backColor, Color penColor, int imageIndex, LineStyleOptions options)
    {
      Add(new EditLineStyle { Name = name, ForeColor = foreColor, BackColor = backColor, PenColor = penColor, ImageIndex = imageIndex, Options = options });
      return Count - 1;
    }
  }

  /// <summary>The line styles applied to ranges of a text source.</summary>
  public interface ILineStyles : IList<ILineStyle>
  {
    ILineStyle SetLineStyle(Range range, int priority, int styleIndex);
    void RemoveLineStyle(int line);
  }

  public class SourceLineStyles : List<ILineStyle>, ILineStyles
  {
    /// <summary>Applies the style to the range; returns the applied style (a BookMark over the range).</summary>
    public ILineStyle SetLineStyle(Range range, int priority, int styleIndex)
    {
      BookMark style = new BookMark(range, priority, styleIndex);
      Add(style);
      return style;
    }

    public void RemoveLineStyle(int line) { foreach (ILineStyle s in this.Where(s => s.Line == line).ToList()) Remove(s); }
  }
}
