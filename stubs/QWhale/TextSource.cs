// Stand-in for the QWhale syntax editor (not served): QWhale.Editor.TextSource — the text model (lines, undo,
// bookmarks, line styles), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using QWhale.Common;
using QWhale.Editor;

namespace QWhale.Editor.TextSource
{
  [Flags]
  public enum NotifyState
  {
    None = 0, CountChanged = 1, Edit = 2, Modified = 4, PositionChanged = 8, BlockChanged = 16, BookMarkChanged = 32, Outline = 64,
    Undo = 128, SyntaxChanged = 256, TextParsed = 512, IncrementalSearchChanged = 1024, CommandExecutionPending = 2048, SelectBlock = 4096
  }

  public enum UpdateReason
  {
    None, Other, Navigate, Insert, Delete, Break, UnBreak, InsertChar, DeleteChar, InsertBlock, DeleteBlock, BreakLine, UnbreakLine, Undo, HScroll, Fake,
    EditInsertString, EditDeleteCharRight
  }

  public enum UndoOperation { None, InsertChar, DeleteChar, InsertBlock, DeleteBlock, BreakLine, UnbreakLine, MultilineBlock, Compound, EndCompound }

  [Flags] public enum UndoFlag { None = 0, MainUndo = 1, FakeEdit = 2 }

  [Flags] public enum UndoOptions { None = 0, AllowUndo = 1, GroupPrint = 2, SaveInGroups = 4, CombineCaretOperation = 8, Enable = 16, Active = 32, CombinePredicate = 64 }

  /// <summary>A line of text with its parse state.</summary>
  public interface IStringItem
  {
    string String { get; set; }
    short[] TextData { get; set; }
    int State { get; set; }
    int LexState { get; set; }
    int PrevLexState { get; set; }
  }

  public class StringItem : IStringItem
  {
    private string text;

    public StringItem() : this(string.Empty) { }
    public StringItem(string s) { text = s ?? string.Empty; }

    public virtual string String
    {
      get => text;
      set { if (text == value) return; text = value ?? string.Empty; OnStringChanged(); }
    }

    public short[] TextData { get; set; }
    public int State { get; set; }
    public int LexState { get; set; }
    public int PrevLexState { get; set; }

    protected virtual void OnStringChanged() => TextData = null;
    public override string ToString() => String;
  }

  /// <summary>The lines of a text source.</summary>
  public interface ITextStrings : IStringList, IEnumerable<string>
  {
    void Add(string item);
    void Insert(int index, string item);
    void RemoveAt(int index);
    void Clear();
    IStringItem GetItem(int index);
    void Assign(ITextStrings source);
    bool LoadFile(string fileName);
    bool LoadFile(string fileName, Encoding encoding);
    void SaveFile(string fileName);
    void SaveFile(string fileName, Encoding encoding);
    int TabPosToPos(string s, int pos);
    int PosToTabPos(string s, int pos);
    string Delimiters { get; set; }
  }

  /// <summary>The lines as a list of string items; changing them tells the owning text source.</summary>
  public class TextStrings : ITextStrings
  {
    private readonly List<IStringItem> items = new List<IStringItem>();

    public TextStrings() { }
    public TextStrings(ITextSource owner) { Owner = owner; }

    public ITextSource Owner { get; }
    public string Delimiters { get; set; } = EditConsts.DefaultDelimiters;
    public int TabSize { get; set; } = 4;
    public int Count => items.Count;

    public string this[int index]
    {
      get => items[index].String;
      set { items[index].String = value; Changed(index, index); }
    }

    public virtual string Text
    {
      get => string.Join(Environment.NewLine, items.Select(i => i.String));
      set
      {
        items.Clear();
        foreach (string line in SplitLines(value)) items.Add(CreateStringItem(line));
        Changed(0, int.MaxValue);
      }
    }

    internal static string[] SplitLines(string text) => string.IsNullOrEmpty(text) ? new string[0] : text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');

    public virtual IStringItem CreateStringItem(string s) => new StringItem(s);

    public IStringItem GetItem(int index) => items[index];

    public virtual void Add(string item) => AddData(item, null);

    protected virtual int AddData(string value, short[] colorData)
    {
      IStringItem item = CreateStringItem(value);
      item.TextData = colorData;
      items.Add(item);
      Changed(items.Count - 1, items.Count - 1);
      return items.Count - 1;
    }

    public virtual void Insert(int index, string item)
    {
      items.Insert(index, CreateStringItem(item));
      Changed(index, int.MaxValue);
    }

    public virtual void RemoveAt(int index)
    {
      items.RemoveAt(index);
      Changed(index, int.MaxValue);
    }

    public virtual void Clear()
    {
      items.Clear();
      Changed(0, int.MaxValue);
    }

    public virtual void Assign(ITextStrings source) => Text = source?.Text ?? string.Empty;

    public virtual bool LoadFile(string fileName) => LoadFile(fileName, Encoding.Default);

    public virtual bool LoadFile(string fileName, Encoding encoding)
    {
      if (!File.Exists(fileName)) return false;
      Text = File.ReadAllText(fileName, encoding);
      return true;
    }

    public void SaveFile(string fileName) => SaveFile(fileName, Encoding.UTF8);
    public void SaveFile(string fileName, Encoding encoding) => File.WriteAllText(fileName, Text, encoding);

    /// <summary>Sets the text; the data string holds one colour char per text char, for lines joined by new lines.</summary>
    public virtual void SetTextAndData(string text, string data)
    {
      Text = text;
      if (data == null) return;
      int offset = 0;
      foreach (IStringItem item in items)
      {
        int length = item.String.Length;
        if (offset + length <= data.Length) item.TextData = data.Substring(offset, length).Select(c => (short)c).ToArray();
        offset += length + Environment.NewLine.Length;
      }
    }

    /// <summary>The column after expanding tabs up to pos.</summary>
    public int PosToTabPos(string s, int pos)
    {
      int col = 0;
      for (int i = 0; i < pos && i < s.Length; i++) col = s[i] == '\t' ? (col / TabSize + 1) * TabSize : col + 1;
      return col + Math.Max(0, pos - s.Length);
    }

    /// <summary>The char index shown at a tab-expanded column.</summary>
    public int TabPosToPos(string s, int pos)
    {
      int col = 0;
      for (int i = 0; i < s.Length; i++)
      {
        int next = s[i] == '\t' ? (col / TabSize + 1) * TabSize : col + 1;
        if (next > pos) return i;
        col = next;
      }
      return s.Length + Math.Max(0, pos - col);
    }

    protected void Changed(int first, int last) => (Owner as TextSource)?.OnLinesChanged(first, last);

    public IEnumerator<string> GetEnumerator() => items.Select(i => i.String).ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public interface IUndoData
  {
    UndoOperation Operation { get; }
    object Data { get; }
    UpdateReason Reason { get; }
  }

  /// <summary>One undoable change: the text before and after.</summary>
  public class UndoData : IUndoData
  {
    public UndoData(UndoOperation operation, object data) { Operation = operation; Data = data; }
    public UndoOperation Operation { get; set; }
    public object Data { get; set; }
    public string DataText => Data as string;
    public UpdateReason Reason { get; set; }
    public UndoFlag UndoFlag { get; set; }
    public int UpdateCount { get; set; }
    public int CompoundGroupId { get; set; }
    public Point Position { get; set; }
    internal string TextBefore { get; set; }
  }

  public interface IUndoList : IList<UndoData> { }

  public class UndoList : List<UndoData>, IUndoList { }

  public interface IUndo
  {
    bool CanUndo { get; }
    bool CanRedo { get; }
    void Undo();
    void Redo();
  }

  public class UndoEventArgs : EventArgs
  {
    public UndoEventArgs(UndoData undoData) { UndoData = undoData; }
    public UndoData UndoData { get; }
    public bool Handled { get; set; }
  }

  public delegate void UndoEventHandler(object sender, UndoEventArgs e);

  public interface ITextNotify
  {
    void Notification(object sender, EventArgs e);
  }

  public interface IBookMark
  {
    int Line { get; set; }
    int Pos { get; set; }
    int Index { get; set; }
    string Name { get; set; }
  }

  /// <summary>A marked place in the text.</summary>
  public class BookMark : IBookMark
  {
    public BookMark() { }
    public BookMark(int line, int pos, int index) { Line = line; Pos = pos; Index = index; }

    public event EventHandler RangeChanged;
    public event EventHandler BookMarkDeleted;

    public int Line { get; set; }
    public int Pos { get; set; }
    public int Index { get; set; }
    public string Name { get; set; }
    public string ToolTip { get; set; }
    public int ImageIndex { get; set; }
    public Range Range => new Range(Pos, Line, Pos, Line);

    public void MoveTo(int line, int pos) { Line = line; Pos = pos; RangeChanged?.Invoke(this, EventArgs.Empty); }
    internal void RaiseDeleted() => BookMarkDeleted?.Invoke(this, EventArgs.Empty);
  }

  public interface IBookMarks : IList<IBookMark>
  {
    IBookMark FindBookMark(int index);
    void SetBookMark(Point position, int index);
    void ToggleBookMark(Point position, int index);
    void ClearBookMark(int index);
    void ClearAllBookMarks();
    int NextBookMark();
  }

  /// <summary>The bookmarks of a text source.</summary>
  public class BookMarks : List<IBookMark>, IBookMarks
  {
    private readonly TextSource owner;
    internal BookMarks(TextSource owner) { this.owner = owner; }

    public IBookMark FindBookMark(int index) => this.FirstOrDefault(b => b.Index == index);

    public void SetBookMark(Point position, int index)
    {
      ClearBookMark(index);
      Add(new BookMark(position.Y, position.X, index));
      owner?.Notify(NotifyState.BookMarkChanged, position.Y, position.Y);
    }

    public void ToggleBookMark(Point position, int index)
    {
      IBookMark existing = this.FirstOrDefault(b => b.Line == position.Y);
      if (existing != null) { Remove(existing); (existing as BookMark)?.RaiseDeleted(); owner?.Notify(NotifyState.BookMarkChanged, position.Y, position.Y); }
      else SetBookMark(position, index);
    }

    public void ClearBookMark(int index)
    {
      IBookMark b = FindBookMark(index);
      if (b == null) return;
      Remove(b);
      (b as BookMark)?.RaiseDeleted();
    }

    public void ClearAllBookMarks() { foreach (IBookMark b in ToList()) (b as BookMark)?.RaiseDeleted(); Clear(); }

    public int NextBookMark() => Count == 0 ? 0 : this.Max(b => b.Index) + 1;
  }

  public interface ITabulation
  {
    int[] TabStops { get; set; }
    bool UseSpaces { get; set; }
  }

  public interface IColorizableStringItems
  {
    short[] GetColorData(int index);
  }

  public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);

  /// <summary>
  /// The text of one document shared by its editors: lines, position, undo and redo, bookmarks and line styles.
  /// Changes are reported through Notify to every editor showing it.
  /// </summary>
  public interface ITextSource : IUndo
  {
    ITextStrings Lines { get; }
    string Text { get; set; }
    Point Position { get; set; }
    bool ReadOnly { get; set; }
    bool Modified { get; set; }
    NotifyState State { get; set; }
    int UpdateCount { get; }
    IList<ISyntaxEdit> Edits { get; }
    ISyntaxEdit ActiveEdit { get; set; }
    IBookMarks BookMarks { get; }
    ILineStyles LineStyles { get; }
    UndoOptions UndoOptions { get; set; }
    IUndoList UndoList { get; }
    IUndoList RedoList { get; }
    Syntax.Lexer.ILexer Lexer { get; set; }
    int BeginUpdate(UpdateReason reason);
    int EndUpdate();
    void ClearUndo();
    void ClearRedo();
    void ParseString(int index);
    Point AbsolutePositionToTextPoint(int position);
    int TextPointToAbsolutePosition(Point position);
    event NotifyEventHandler SourceStateChanged;
    event EventHandler LinesChanged;
  }

  public class TextSource : Component, ITextSource
  {
    private ITextStrings lines;
    private Point position;
    private int updateCount;
    private NotifyState pendingState;
    private int pendingFirst = int.MaxValue, pendingLast = -1;
    private bool modified;

    public TextSource() { }
    public TextSource(IContainer container) : this() { container?.Add(this); }

    public event NotifyEventHandler SourceStateChanged;
    public event EventHandler LinesChanged;

    public ITextStrings Lines => lines ?? (lines = CreateTextStrings(this));
    public virtual ITextStrings CreateTextStrings(ITextSource source) => new TextStrings(source);
    public virtual bool NeedReparseText() => false;

    public string Text
    {
      get => Lines.Text;
      set
      {
        string before = Lines.Text;
        Lines.Text = value;
        AddUndo(new UndoData(UndoOperation.InsertBlock, value) { TextBefore = before, Reason = UpdateReason.Other });
      }
    }

    public Point Position
    {
      get => position;
      set { if (position == value) return; position = value; Notify(NotifyState.PositionChanged, value.Y, value.Y); }
    }

    public bool ReadOnly { get; set; }
    public bool Modified { get => modified; set { if (modified == value) return; modified = value; Notify(NotifyState.Modified, 0, 0); } }
    public NotifyState State { get; set; }
    public int UpdateCount => updateCount;
    public IList<ISyntaxEdit> Edits { get; } = new List<ISyntaxEdit>();
    public ISyntaxEdit ActiveEdit { get; set; }
    public IBookMarks BookMarks => bookMarks ?? (bookMarks = new BookMarks(this));
    private IBookMarks bookMarks;
    public ILineStyles LineStyles { get; } = new LineStyles();
    public UndoOptions UndoOptions { get; set; } = UndoOptions.AllowUndo | UndoOptions.GroupPrint;
    public IUndoList UndoList { get; } = new UndoList();
    public IUndoList RedoList { get; } = new UndoList();
    public Syntax.Lexer.ILexer Lexer { get; set; }
    public bool CanUndo => UndoList.Count > 0;
    public bool CanRedo => RedoList.Count > 0;

    public int BeginUpdate(UpdateReason reason) => ++updateCount;

    public int EndUpdate()
    {
      if (updateCount > 0 && --updateCount == 0 && pendingState != NotifyState.None)
      {
        NotifyState state = pendingState;
        pendingState = NotifyState.None;
        Notify(state, pendingFirst, pendingLast);
      }
      return updateCount;
    }

    public void EndFmtTimer() { }

    /// <summary>Tells the editors of a change, or keeps it for EndUpdate while updating.</summary>
    public void Notify(NotifyState state, int first, int last)
    {
      if (updateCount > 0)
      {
        pendingState |= state;
        pendingFirst = Math.Min(pendingFirst, first);
        pendingLast = Math.Max(pendingLast, last);
        return;
      }
      pendingFirst = int.MaxValue; pendingLast = -1;
      State = state;
      SourceStateChanged?.Invoke(this, new NotifyEventArgs(state, first, last));
      foreach (ISyntaxEdit edit in Edits.ToList()) (edit as SyntaxEdit)?.SourceNotification(state, first, last);
    }

    internal void OnLinesChanged(int first, int last)
    {
      modified = true;
      LinesChanged?.Invoke(this, EventArgs.Empty);
      Notify(NotifyState.Edit | NotifyState.CountChanged | NotifyState.Modified, first, last);
    }

    private bool undoing;

    internal void AddUndo(UndoData data)
    {
      if (undoing || (UndoOptions & UndoOptions.AllowUndo) == 0) return;
      data.Position = position;
      UndoList.Add(data);
      RedoList.Clear();
    }

    /// <summary>Records a text change made by an editor so it can be undone.</summary>
    internal void RecordEdit(string before, string after)
    {
      AddUndo(new UndoData(UndoOperation.InsertBlock, after) { TextBefore = before, Reason = UpdateReason.Other });
    }

    public void Undo()
    {
      if (!CanUndo) return;
      UndoData data = UndoList[UndoList.Count - 1];
      UndoList.RemoveAt(UndoList.Count - 1);
      undoing = true;
      try { Lines.Text = data.TextBefore ?? string.Empty; } finally { undoing = false; }
      RedoList.Add(data);
      Notify(NotifyState.Undo, 0, int.MaxValue);
    }

    public void Redo()
    {
      if (!CanRedo) return;
      UndoData data = RedoList[RedoList.Count - 1];
      RedoList.RemoveAt(RedoList.Count - 1);
      undoing = true;
      try { Lines.Text = data.DataText ?? string.Empty; } finally { undoing = false; }
      UndoList.Add(data);
      Notify(NotifyState.Undo, 0, int.MaxValue);
    }

    public void ClearUndo() => UndoList.Clear();
    public void ClearRedo() => RedoList.Clear();
    public void ParseString(int index) => Lexer?.ParseText(index, Lines[index]);

    /// <summary>The line and column of a char offset counted over lines joined by new lines.</summary>
    public Point AbsolutePositionToTextPoint(int position)
    {
      int nl = Environment.NewLine.Length;
      for (int i = 0; i < Lines.Count; i++)
      {
        int length = Lines[i].Length;
        if (position <= length) return new Point(position, i);
        position -= length + nl;
      }
      return new Point(Lines.Count == 0 ? 0 : Lines[Lines.Count - 1].Length, Math.Max(0, Lines.Count - 1));
    }

    public int TextPointToAbsolutePosition(Point position)
    {
      int nl = Environment.NewLine.Length, offset = 0;
      for (int i = 0; i < position.Y && i < Lines.Count; i++) offset += Lines[i].Length + nl;
      return offset + position.X;
    }
  }
}
