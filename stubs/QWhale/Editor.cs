// Stand-in for the QWhale syntax editor (not served): Editor, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QWhale.Editor
{
  public class TextEditBase :System.Windows.Forms.RichTextBox { }
  public class SyntaxEdit :TextEditBase { }
  public class TextEdit :SyntaxEdit { }
  public interface ISyntaxEdit { }
  public interface IOutlining { }
  public class Outlining :IOutlining { }
  public interface IScrolling { }
  public class Scrolling :IScrolling { }
  public interface IScrollingButton { }
  public interface IPainter { }
  public interface IPrinting { }
  public class Printing :IPrinting { }
  public class EditorPrintDocument :System.Drawing.Printing.PrintDocument { }
  public interface IGutter { }
  public class Gutter :IGutter { }
  public interface ICollapsable { }
  public class DisplayStrings  { }
  public class CustomDrawEventArgs :System.EventArgs { }
  public enum DrawState { }
  public static class EditConsts { }
  public class EditSyntaxPaint { }
  public enum HitTest { }
  public struct HitTestInfo { }
  public class NotifyEventArgs :System.EventArgs { }
  public delegate void NotifyEvent();
  public class PositionChangedEventArgs :System.EventArgs { }
  public enum PrintOptions { }
  public delegate void ScrollChangesEventHandler();
  public enum SelectionType { }
  public class Selection  { }
  public interface ISelection { }
  public delegate void StyleModifierDelegate();
  public interface IEditLineStyle { }
  public interface ILineStyle { }
  public enum PopupCloseMode { }
}

namespace QWhale.Editor.Bookmark
{
  internal class __Marker { }
}

namespace QWhale.Editor.Fonts
{
  internal class __Marker { }
}
