// Stand-in for the QWhale syntax editor (not served): TextSource, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QWhale.Editor.TextSource
{
  public interface ITextSource { }
  public class TextSource :ITextSource { }
  public interface ITextStrings { }
  public class TextStrings :ITextStrings { }
  public interface IStringItem { }
  public class StringItem :IStringItem { }
  public interface ITextNotify { }
  public interface IUndo { }
  public interface IUndoData { }
  public interface IUndoList { }
  public class UndoData :IUndoData { }
  public class UndoEventArgs :System.EventArgs { }
  public enum UndoFlag { }
  public enum UndoOperation { }
  public enum UndoOptions { }
  public enum UpdateReason { }
  public enum NotifyState { }
  public interface IBookMark { }
  public class BookMark :IBookMark { }
  public interface IBookMarks { }
  public interface ITabulation { }
  public interface IColorizableStringItems { }
}
