// Stand-in for the QWhale syntax editor (not served): the editor control (SyntaxEdit on a WinForms RichTextBox)
// and its parts, written from the project's callers.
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
  /// <summary>What the project's code reaches through an editor interface.</summary>
  public interface ISyntaxEdit : INavigate
  {
    ITextSource Source { get; set; }
    ITextStrings Lines { get; }
    Selection Selection { get; }
    IOutlining Outlining { get; }
    IGutter Gutter { get; }
    DisplayStrings DisplayLines { get; }
    Syntax.Lexer.ILexer Lexer { get; set; }
    bool ReadOnly { get; set; }
    string Text { get; set; }
    WhiteSpace WhiteSpace { get; }
    bool ProcessShiftTab(Point position);
    event NotifyEvent SourceStateChanged;
  }

  /// <summary>How white space is shown.</summary>
  public class WhiteSpace
  {
    public bool Visible { get; set; }
    public char EolSymbol { get; set; } = EditConsts.EolSymbol;
    public Color SymbolColor { get; set; } = Color.Gray;
  }

  /// <summary>The editor's keyboard shortcuts: key to action name.</summary>
  public class KeyList : Dictionary<Keys, string>
  {
    public void InitShortcuts()
    {
      // This stub fills in only six shortcuts, each mapped to an action name. The library's editor
      // binds many more keys, such as those that move the caret.
      this[System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z] = "Undo";
      this[System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y] = "Redo";
      this[System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C] = "Copy";
      this[System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X] = "Cut";
      this[System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V] = "Paste";
      this[System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A] = "SelectAll";
    }
  }

  /// <summary>The base of the editor controls: a RichTextBox with an edit border style.</summary>
  public class TextEditBase : RichTextBox
  {
    private int updateCount;
    private string styleGroup = string.Empty;

    /// <summary>
    /// Here the editor is a RichTextBox that draws the text itself. The library's editor is a
    /// control that paints its own text, gutter and highlighting.
    /// </summary>
    public TextEditBase()
    {
      AcceptsTab = true;
      WordWrap = false;
      DetectUrls = false;
      HideSelection = false;
    }

    public new EditBorderStyle BorderStyle
    {
      get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? EditBorderStyle.None : base.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D ? EditBorderStyle.Fixed3D : EditBorderStyle.FixedSingle;
      set => base.BorderStyle = value == EditBorderStyle.None ? System.Windows.Forms.BorderStyle.None : value == EditBorderStyle.Fixed3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle;
    }

    public Color BorderColor { get; set; } = SystemColors.ControlDark;
    public bool ShowLineNumbers { get; set; }
    public bool DoubleBuffer { get => DoubleBuffered; set => DoubleBuffered = value; }

    public virtual int BeginUpdate() => ++updateCount;
    public virtual int EndUpdate() { if (updateCount > 0) updateCount--; if (updateCount == 0) Invalidate(); return updateCount; }

    /// <summary>The name of the colour scheme in use (for example one for printing).</summary>
    public string GetStyleGroup() => styleGroup;
    public void SetStyleGroup(string group) { styleGroup = group ?? string.Empty; Invalidate(); }

    public virtual DisplayStrings DisplayLines => null;
  }

  /// <summary>
  /// The syntax editor: shows the lines of its text source in the RichTextBox and writes what the user types back into
  /// them. Text, Lines and Source keep the same text.
  /// </summary>
  public class SyntaxEdit : TextEditBase, ISyntaxEdit, IControl
  {
    private ITextSource source;
    private ITextSource ownSource;
    private Selection selection;
    private IOutlining outlining;
    private IScrolling scrolling;
    private IGutter gutter;
    private DisplayStrings displayLines;
    private IPrinting printing;
    private bool syncing;
    private string lastText = string.Empty;

    public SyntaxEdit()
    {
      ownSource = CreateTextSource();
      Source = ownSource;
    }

    public SyntaxEdit(IContainer container) : this() { container?.Add(this); }

    public event NotifyEvent SourceStateChanged;

    public ITextSource Source
    {
      get => source;
      set
      {
        ITextSource next = value ?? ownSource;
        if (source == next) return;
        source?.Edits.Remove(this);
        source = next;
        if (!source.Edits.Contains(this)) source.Edits.Add(this);
        if (source.ActiveEdit == null) source.ActiveEdit = this;
        CopySourceToControl();
      }
    }

    public ITextStrings Lines => Source.Lines;
    public Selection Selection => selection ?? (selection = CreateSelection());
    public IOutlining Outlining { get => outlining ?? (outlining = new Outlining(this)); set => outlining = value; }
    public IScrolling Scrolling => scrolling ?? (scrolling = CreateScrolling());
    public IGutter Gutter => gutter ?? (gutter = new Gutter(this));
    public override DisplayStrings DisplayLines => displayLines ?? (displayLines = CreateDisplayStrings());
    public IPrinting Printing => printing ?? (printing = CreatePrinting());
    public IEditLineStyles LineStyles { get; } = new EditLineStyles();
    public WhiteSpace WhiteSpace { get; } = new WhiteSpace();
    public object KeyList { get; } = new KeyList();
    public object PopupMenu { get; set; }
    public SearchOptions SearchOptions { get; set; }
    public EditSyntaxPaint SyntaxPaint => syntaxPaint ?? (syntaxPaint = new EditSyntaxPaint(this));
    private EditSyntaxPaint syntaxPaint;
    public LineSeparator LineSeparator { get; } = new LineSeparator();
    public Braces Braces { get; } = new Braces();
    public IndentOptions IndentOptions { get; set; } = IndentOptions.AutoIndent;
    public bool UseDefaultMenu { get => ShortcutsEnabled; set => ShortcutsEnabled = value; }
    public ITextStrings Strings => Lines;
    public Point SearchPos { get; protected set; }
    protected Point incrSearchPosition;
    protected bool incrSearchFlag;
    public string IncrementalSearchString { get; private set; } = string.Empty;
    public bool InIncrementalSearch { get; private set; }
    public object CodeCompletionHint { get; set; } = new CodeCompletion.CodeCompletionHintWindow();

    public void StartIncrementalSearch() => StartIncrementalSearch(false);

    /// <summary>Starts searching as the user types, from the caret, backward when reverse.</summary>
    public void StartIncrementalSearch(bool reverse)
    {
      InIncrementalSearch = true;
      IncrementalSearchString = string.Empty;
      SearchPos = incrSearchPosition = Position;
      SearchOptions = reverse ? SearchOptions | SearchOptions.BackwardSearch : SearchOptions & ~SearchOptions.BackwardSearch;
    }
    public void FinishIncrementalSearch() { InIncrementalSearch = false; IncrementalSearchString = string.Empty; }

    protected virtual void OnOutlineChanged(bool update) { if (update) Invalidate(); }
    public void MoveFileBegin() => Position = Point.Empty;
    public void UpdateCaret() => ScrollToCaret();
    public void UpdateWordWrap() => DisplayLines.UpdateNeeded();
    public Point DisplayToScreen(int x, int y) => TextToScreen(new Point(x, y));
    public Rectangle GetClientRect(bool withScrollBars) => ClientRectangle;
    public int GetClientWidth(bool withScrollBars) => ClientSize.Width;

    /// <summary>Replaces the text between the two positions with the given text and puts the caret after it.</summary>
    public void InsertTextFromProvider(Syntax.CodeCompletion.ICodeCompletionProvider provider, string text, Point position, Point oppositePosition, bool select, UpdateReason reason, bool keepCaret)
    {
      int a = PointToIndex(position), b = PointToIndex(oppositePosition);
      Select(Math.Min(a, b), Math.Abs(b - a));
      SelectedText = (text ?? string.Empty).Replace("\r\n", "\n");
    }
    public Syntax.Lexer.ILexer Lexer { get => Source.Lexer; set => Source.Lexer = value; }
    public new bool ReadOnly { get => base.ReadOnly || Source.ReadOnly; set => base.ReadOnly = value; }
    public new bool Modified { get => Source.Modified; set => Source.Modified = value; }
    public NavigateOptions NavigateOptions { get; set; }
    public bool AllowOutlining { get => Outlining.AllowOutlining; set => Outlining.AllowOutlining = value; }
    public bool HighlightCurrentLine { get; set; }
    public SyntaxEdit HorzSplitEdit { get; private set; }
    public SyntaxEdit VertSplitEdit { get; private set; }
    public IPainter Painter => painter ?? (painter = new GdiPainter(this, () => paintGraphics ?? CreateGraphics()));
    private IPainter painter;
    private Graphics paintGraphics;

    protected virtual ITextSource CreateTextSource() => new TextSource.TextSource();
    protected virtual Selection CreateSelection() => new Selection(this);
    protected virtual IScrolling CreateScrolling() => new Scrolling(this);
    protected virtual DisplayStrings CreateDisplayStrings() => new DisplayStrings(this);
    protected virtual IPrinting CreatePrinting() => new Printing(this);
    public virtual SyntaxEdit CreateSyntaxEdit() => (SyntaxEdit)Activator.CreateInstance(GetType());

    /// <summary>A second editor on the same text source.</summary>
    protected virtual ISyntaxEdit CreateSplitEdit(bool isVertical)
    {
      // In this stub the second editor is only created and kept in HorzSplitEdit or VertSplitEdit,
      // and is never placed on screen. The library shows the split view inside the control.
      SyntaxEdit edit = CreateSyntaxEdit();
      edit.Source = Source;
      if (isVertical) VertSplitEdit = edit; else HorzSplitEdit = edit;
      return edit;
    }

    public event EventHandler SplitHorz;
    public event EventHandler SplitVert;
    public event EventHandler GutterClick;
    public event CustomDrawEventHandler CustomDraw;

    /// <summary>Splits the editor: a second editor on the same source; raises SplitHorz or SplitVert.</summary>
    public ISyntaxEdit Split(bool isVertical)
    {
      ISyntaxEdit edit = CreateSplitEdit(isVertical);
      (isVertical ? SplitVert : SplitHorz)?.Invoke(this, EventArgs.Empty);
      return edit;
    }

    protected virtual void OnGutterClick(EventArgs e) => GutterClick?.Invoke(this, e);

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (Gutter.Visible && e.X < Gutter.DisplayWidth) OnGutterClick(EventArgs.Empty);
    }

    public new SelectionType SelectionType { get => Selection.SelectionType; set => Selection.SelectionType = value; }
    public bool AcceptTabs { get => AcceptsTab; set => AcceptsTab = value; }

    /// <summary>Replaces the text between the positions.</summary>
    public void ReplaceText(Point start, Point end, string text)
    {
      int a = PointToIndex(start), b = PointToIndex(end);
      Select(Math.Min(a, b), Math.Abs(b - a));
      SelectedText = (text ?? string.Empty).Replace("\r\n", "\n");
    }

    public void Insert(string text) => Selection.InsertString(text);

    public void DeleteBlock(Rectangle rect)
    {
      int a = PointToIndex(rect.Location), b = PointToIndex(new Point(rect.Right, rect.Bottom));
      Select(Math.Min(a, b), Math.Abs(b - a));
      if (!ReadOnly) SelectedText = string.Empty;
    }

    /// <summary>Performs the editing key: Delete, Back, Enter or Tab.</summary>
    public void ProcessKey(Keys key)
    {
      switch (key & Keys.KeyCode)
      {
        case Keys.Delete: Selection.DeleteRight(); break;
        case Keys.Back: Selection.DeleteLeft(); break;
        case Keys.Enter: Selection.NewLine(); break;
        case Keys.Tab: if ((key & Keys.Shift) != 0) ProcessShiftTab(); else Selection.InsertString("\t"); break;
      }
    }

    public IList<Syntax.CodeCompletion.ICodeSnippet> CodeSnippetList { get; } = new List<Syntax.CodeCompletion.ICodeSnippet>();

    /// <summary>Offers the code snippets in a menu at the caret; picking one inserts it.</summary>
    public void CodeSnippets()
    {
      if (CodeSnippetList.Count == 0) return;
      ContextMenuStrip menu = new ContextMenuStrip();
      foreach (Syntax.CodeCompletion.ICodeSnippet snippet in CodeSnippetList)
      {
        Syntax.CodeCompletion.ICodeSnippet s = snippet;
        menu.Items.Add(s.Name, null, (o, e) => InsertCodeSnippet(s, Position, Position, false));
      }
      menu.Show(this, TextToScreen(Position));
    }

    public void InsertCodeSnippet(Syntax.CodeCompletion.ICodeSnippet snippet, Point start, Point end, bool select)
    {
      if (snippet == null) return;
      ReplaceText(start, end, snippet.Code);
    }

    // The selection is kept here as char offsets in the text with lines joined by '\n' (as the RichTextBox holds
    // it); the RichTextBox's own selection only mirrors it, because its line APIs differ between runtimes.
    private int selStart, selLength;

    private string FlatText => source == null ? base.Text : string.Join("\n", Lines);
    public new int TextLength => FlatText.Length;

    public new int SelectionStart { get => selStart; set => Select(value, 0); }
    public new int SelectionLength { get => selLength; set => Select(selStart, value); }

    /// <summary>Selects the chars from start, clipped to the text.</summary>
    public new void Select(int start, int length)
    {
      int total = TextLength;
      selStart = Math.Max(0, Math.Min(start, total));
      selLength = Math.Max(0, Math.Min(length, total - selStart));
      bool wasSyncing = syncing;
      syncing = true;
      try { if (base.TextLength >= selStart + selLength) base.Select(selStart, selLength); }
      finally { syncing = wasSyncing; }
      OnSelectionChanged();
    }

    public new void SelectAll() => Select(0, TextLength);
    internal char SelectedCharAt(int index) => FlatText[index];

    public new string SelectedText
    {
      get => FlatText.Substring(selStart, Math.Min(selLength, TextLength - selStart));
      set => ReplaceRange(selStart, selLength, value);
    }

    /// <summary>Replaces the chars from start with the text (an undoable edit) and puts the caret after it.</summary>
    internal void ReplaceRange(int start, int length, string text)
    {
      if (ReadOnly) return;
      text = (text ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');
      string all = FlatText;
      start = Math.Max(0, Math.Min(start, all.Length));
      length = Math.Max(0, Math.Min(length, all.Length - start));
      string before = Source.Text;
      Source.Lines.Text = all.Substring(0, start) + text + all.Substring(start + length);
      (Source as TextSource.TextSource)?.RecordEdit(before, Source.Text);
      Select(start + text.Length, 0);
    }

    /// <summary>The caret as (column, line).</summary>
    public Point Position
    {
      get => IndexToPoint(selStart + selLength);
      set
      {
        Select(PointToIndex(value), 0);
        Source.Position = value;
      }
    }

    /// <summary>The char index of a (column, line) point, clipped to the text.</summary>
    internal int PointToIndex(Point p)
    {
      if (Lines.Count == 0) return 0;
      int line = Math.Max(0, Math.Min(p.Y, Lines.Count - 1));
      int index = 0;
      for (int i = 0; i < line; i++) index += Lines[i].Length + 1;
      return index + Math.Max(0, Math.Min(p.X, Lines[line].Length));
    }

    internal Point IndexToPoint(int index)
    {
      for (int i = 0; i < Lines.Count; i++)
      {
        int length = Lines[i].Length;
        if (index <= length) return new Point(Math.Max(0, index), i);
        index -= length + 1;
      }
      return Lines.Count == 0 ? Point.Empty : new Point(Lines[Lines.Count - 1].Length, Lines.Count - 1);
    }

    public void MoveToLine(int line) => Position = new Point(0, line);
    public void MakeVisible(Point position) { Position = position; ScrollToCaret(); }
    public void MakeVisible(Point position, bool centerLine) => MakeVisible(position);

    public override string Text
    {
      get => Source == null ? base.Text : Source.Text;
      set { if (Source == null) base.Text = value; else Source.Text = value ?? string.Empty; }
    }

    /// <summary>Shows the source's text in the RichTextBox.</summary>
    private void CopySourceToControl()
    {
      if (source == null) return;
      string text = string.Join("\n", Lines);
      if (base.Text == text) return;
      syncing = true;
      try
      {
        base.Text = text;
        lastText = text;
        selStart = Math.Min(selStart, text.Length);
        selLength = Math.Max(0, Math.Min(selLength, text.Length - selStart));
      }
      finally { syncing = false; }
    }

    /// <summary>Writes what the user typed into the source's lines.</summary>
    protected override void OnTextChanged(EventArgs e)
    {
      if (!syncing && source != null)
      {
        syncing = true;
        try
        {
          string before = Source.Text;
          Source.Lines.Text = base.Text;
          selStart = Math.Min(base.SelectionStart, base.TextLength);
          selLength = 0;
          (Source as TextSource.TextSource)?.RecordEdit(before, Source.Text);
          lastText = base.Text;
        }
        finally { syncing = false; }
      }
      base.OnTextChanged(e);
    }

    /// <summary>A change of the shared source: shows the new text and raises SourceStateChanged.</summary>
    internal void SourceNotification(NotifyState state, int first, int last)
    {
      if ((state & (NotifyState.Edit | NotifyState.CountChanged | NotifyState.Undo)) != 0 && !syncing) CopySourceToControl();
      OnSourceStateChanged(state, first, last);
    }

    protected virtual void OnSourceStateChanged(NotifyState state, int first, int last) => SourceStateChanged?.Invoke(this, new NotifyEventArgs(state, first, last));

    /// <summary>The user moved the caret in the RichTextBox: take its selection.</summary>
    protected override void OnSelectionChanged(EventArgs e)
    {
      base.OnSelectionChanged(e);
      if (syncing) return;
      selStart = Math.Min(base.SelectionStart, TextLength);
      selLength = Math.Max(0, Math.Min(base.SelectionLength, TextLength - selStart));
      OnSelectionChanged();
    }

    protected virtual void OnSelectionChanged()
    {
      if (source != null && !syncing) { Source.Position = Position; Selection.RaiseSelectionChanged(); }
    }

    protected override void OnGotFocus(EventArgs e)
    {
      base.OnGotFocus(e);
      if (source != null) Source.ActiveEdit = this;
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);
      if (!e.Handled && !char.IsControl(e.KeyChar) && !ReadOnly) { ProcessKeyPress(e.KeyChar); e.Handled = true; }
    }

    /// <summary>Types a char at the caret (through InternalProcessKey).</summary>
    public virtual void ProcessKeyPress(char key) => InternalProcessKey(key);

    protected virtual void InternalProcessKey(char key) => Selection.InsertString(key.ToString());

    public virtual bool IsValidText(Point position) => position.Y >= 0 && position.Y < Lines.Count && position.X >= 0 && position.X <= Lines[position.Y].Length;

    public virtual void ProcessShiftTab() => Selection.ProcessShiftTab();

    /// <summary>Removes one indent before the position on its line; false when there is none.</summary>
    public bool ProcessShiftTab(Point position)
    {
      if (ReadOnly || position.Y < 0 || position.Y >= Lines.Count) return false;
      string line = Lines[position.Y];
      int x = Math.Min(position.X, line.Length);
      int remove = x > 0 && line[x - 1] == '\t' ? 1 : Math.Min(4, line.Substring(0, x).Length - line.Substring(0, x).TrimEnd(' ').Length);
      if (remove <= 0) return false;
      Lines[position.Y] = line.Remove(x - remove, remove);
      Position = new Point(x - remove, position.Y);
      return true;
    }

    /// <summary>The word at the caret, else the selected text.</summary>
    public virtual string GetTextToSearchAtCursor() => Selection.IsEmpty ? GetTextAtCursor() : Selection.SelectedText;

    public string GetTextAtCursor()
    {
      Point p = Position;
      if (p.Y < 0 || p.Y >= Lines.Count) return string.Empty;
      string line = Lines[p.Y];
      int start = Math.Min(p.X, line.Length), end = start;
      while (start > 0 && !Lines.IsDelimiter(line[start - 1])) start--;
      while (end < line.Length && !Lines.IsDelimiter(line[end])) end++;
      return line.Substring(start, end - start);
    }

    private string searchText = string.Empty;

    /// <summary>Finds the next occurrence of the last searched text after the caret.</summary>
    public virtual bool FindNext() => Find(searchText, SelectionStart + SelectionLength) >= 0;

    public new int Find(string text, int start)
    {
      searchText = text ?? string.Empty;
      if (searchText.Length == 0 || start > TextLength) return -1;
      int index = FlatText.IndexOf(searchText, start, StringComparison.CurrentCultureIgnoreCase);
      if (index >= 0) Select(index, searchText.Length);
      return index;
    }

    public bool Find(string text) => Find(text, SelectionStart + SelectionLength) >= 0;

    /// <summary>Finds the text (or the pattern) from the caret, forward or backward as the options say, and selects it.</summary>
    public bool Find(string text, SearchOptions options, System.Text.RegularExpressions.Regex regex)
    {
      if (string.IsNullOrEmpty(text) && regex == null) return false;
      searchText = text ?? string.Empty;
      string all = FlatText;
      bool backward = (options & SearchOptions.BackwardSearch) != 0;
      int from = backward ? Math.Max(0, SelectionStart - 1) : SelectionStart + SelectionLength;
      int index = -1, length = searchText.Length;
      if (regex != null)
      {
        System.Text.RegularExpressions.Match m = backward ? null : regex.Match(all, Math.Min(from, all.Length));
        if (backward) foreach (System.Text.RegularExpressions.Match x in regex.Matches(all)) if (x.Index < from) m = x;
        if (m != null && m.Success) { index = m.Index; length = m.Length; }
      }
      else
      {
        StringComparison cmp = (options & SearchOptions.CaseSensitive) != 0 ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
        index = backward ? (from > 0 ? all.LastIndexOf(searchText, Math.Min(from, all.Length - 1), cmp) : -1) : (from <= all.Length ? all.IndexOf(searchText, from, cmp) : -1);
        if (index >= 0 && (options & SearchOptions.WholeWordsOnly) != 0 && !IsWholeWord(all, index, length)) index = -1;
      }
      if (index < 0) return false;
      Select(index, length);
      return true;
    }

    private bool IsWholeWord(string all, int index, int length) =>
      (index == 0 || Lines.IsDelimiter(all[index - 1])) && (index + length >= all.Length || Lines.IsDelimiter(all[index + length]));

    /// <summary>Selects the next (or previous) match of the typed text from the caret.</summary>
    public virtual bool IncrementalSearch(string incSearchText, bool forward)
    {
      if (string.IsNullOrEmpty(incSearchText)) return false;
      int index = forward ? FlatText.IndexOf(incSearchText, SelectionStart, StringComparison.CurrentCultureIgnoreCase)
        : FlatText.LastIndexOf(incSearchText, Math.Max(0, SelectionStart - 1), StringComparison.CurrentCultureIgnoreCase);
      if (index < 0) return false;
      Select(index, incSearchText.Length);
      return true;
    }

    public new void Undo() => Source.Undo();
    public new void Redo() => Source.Redo();

    public Point ScreenToText(int x, int y) => IndexToPoint(GetCharIndexFromPosition(new Point(x, y)));
    public Point ScreenToText(Point point) => ScreenToText(point.X, point.Y);
    public Point TextToScreen(Point position) => GetPositionFromCharIndex(PointToIndex(position));
    public Point TextToScreen(int x, int y) => TextToScreen(new Point(x, y));

    /// <summary>Fills the hit information for a point of the control.</summary>
    public void GetHitTest(int x, int y, HitTestInfo hit)
    {
      Point p = ScreenToText(x, y);
      hit.HitTest = Gutter.Visible && x < Gutter.DisplayWidth ? HitTest.Gutter : IsValidText(p) ? HitTest.Text : HitTest.BeyondEof;
      hit.Line = p.Y;
      hit.Pos = p.X;
    }

    public int LinesInHeight => Math.Max(1, ClientSize.Height / Math.Max(1, Font.Height));
    public int CharsInWidth => Math.Max(1, ClientSize.Width / Math.Max(1, Painter.CharWidth('W', 1)));
    public Rectangle ClientRect => ClientRectangle;
    public int ClientHeight => ClientSize.Height;

    protected override void OnPaint(PaintEventArgs e)
    {
      paintGraphics = e.Graphics;
      try { base.OnPaint(e); } finally { paintGraphics = null; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing) source?.Edits.Remove(this);
      base.Dispose(disposing);
    }
  }

  /// <summary>A plain text editor control.</summary>
  public class TextEdit : SyntaxEdit { }

  /// <summary>The selection of an editor, over the RichTextBox selection; positions are (column, line).</summary>
  public class Selection
  {
    private int updateCount;

    public Selection() { }
    public Selection(ISyntaxEdit owner) { Owner = (SyntaxEdit)owner; }

    public event EventHandler SelectionChanged;

    protected SyntaxEdit Owner { get; }
    public SelectionOptions Options { get; set; } = EditConsts.DefaultSelectionOptions;
    public SelectionType SelectionType { get; set; } = SelectionType.Stream;
    public AllowedSelectionMode AllowedSelectionMode { get; set; } = AllowedSelectionMode.Stream;
    public Color BackColor { get => Owner.SelectionBackColor; set => Owner.SelectionBackColor = value; }
    public bool IsEmpty => Owner.SelectionLength == 0;
    public SelectionState SelectionState { get; set; }
    public bool OverWrite { get; private set; }

    /// <summary>Left/Top is the start (column, line), Right/Bottom the end.</summary>
    public Rectangle SelectionRect
    {
      get
      {
        Point a = Owner.IndexToPoint(Owner.SelectionStart), b = Owner.IndexToPoint(Owner.SelectionStart + Owner.SelectionLength);
        return Rectangle.FromLTRB(a.X, a.Y, b.X, b.Y);
      }
      set => SetSelection(SelectionType.Stream, value);
    }

    public Point Location => SelectionRect.Location;
    public int Right => SelectionRect.Right;
    public int Bottom => SelectionRect.Bottom;
    /// <summary>The selection start as a char offset in the text.</summary>
    public int SelectionStart { get => Owner.SelectionStart; set => Owner.Select(Math.Max(0, Math.Min(value, Owner.TextLength)), 0); }

    /// <summary>The number of selected chars; setting it keeps the start.</summary>
    public int SelectionLength { get => Owner.SelectionLength; set => Owner.Select(Owner.SelectionStart, Math.Max(0, Math.Min(value, Owner.TextLength - Owner.SelectionStart))); }

    public void BeginUpdate() => updateCount++;
    public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) RaiseSelectionChanged(); }
    internal void RaiseSelectionChanged() { if (updateCount == 0) SelectionChanged?.Invoke(this, EventArgs.Empty); }

    public void SetSelection(SelectionType type, Rectangle rect) => SetSelection(type, rect.Location, new Point(rect.Right, rect.Bottom));

    public void SetSelection(SelectionType type, Point start, Point end)
    {
      // The type is stored, but this stub always selects a stream of chars between the two points.
      // In the library, a block selection type selects a rectangle of columns across the lines.
      SelectionType = type;
      int a = Owner.PointToIndex(start), b = Owner.PointToIndex(end);
      Owner.Select(Math.Min(a, b), Math.Abs(b - a));
    }

    public bool StartSelection() { Owner.Select(Owner.SelectionStart, 0); return true; }
    public void UpdateSelStart(bool changed) { if (changed) RaiseSelectionChanged(); }
    public bool IsPosInSelection(Point position) { int i = Owner.PointToIndex(position); return i >= Owner.SelectionStart && i < Owner.SelectionStart + Owner.SelectionLength; }

    public void SelectAll() => Owner.SelectAll();

    public void SelectLine()
    {
      int line = Owner.Position.Y;
      SetSelection(SelectionType.Stream, new Point(0, line), line + 1 < Owner.Lines.Count ? new Point(0, line + 1) : new Point(int.MaxValue, line));
    }

    public void SelectWord()
    {
      string word = Owner.GetTextAtCursor();
      if (word.Length == 0) return;
      Point p = Owner.Position;
      string line = Owner.Lines[p.Y];
      int start = Math.Min(p.X, line.Length);
      while (start > 0 && !Owner.Lines.IsDelimiter(line[start - 1])) start--;
      SetSelection(SelectionType.Stream, new Point(start, p.Y), new Point(start + word.Length, p.Y));
    }

    public void SelectFileEnd() => Owner.Select(Owner.SelectionStart, Owner.TextLength - Owner.SelectionStart);

    public virtual string SelectedText
    {
      get => Owner.SelectedText.Replace("\n", Environment.NewLine);
      set => InsertString(value);
    }

    public virtual int SelectedCount() => Owner.SelectionLength;

    /// <summary>The selected part of the line.</summary>
    protected string SelectedString(int index)
    {
      if (!GetSelectionForLineCore(index, out int left, out int right) || index >= Owner.Lines.Count) return string.Empty;
      string line = Owner.Lines[index];
      left = Math.Min(left, line.Length); right = Math.Min(Math.Max(left, right), line.Length);
      return line.Substring(left, right - left);
    }

    /// <summary>Typing replaces the selection unless blocks are persistent.</summary>
    protected bool ShouldDelete() => !IsEmpty && (Options & SelectionOptions.PersistentBlocks) == 0;

    public virtual bool GetSelectionForLine(int index, out int left, out int right) => GetSelectionForLineCore(index, out left, out right);
    public bool GetSelectionForLine(int index, out int left, out int right, bool beyondEol) => GetSelectionForLineCore(index, out left, out right);

    protected bool GetSelectionForLineCore(int index, out int left, out int right)
    {
      Rectangle r = SelectionRect;
      left = right = 0;
      if (IsEmpty || index < r.Top || index > r.Bottom) return false;
      left = index == r.Top ? r.Left : 0;
      right = index == r.Bottom ? r.Right : (index < Owner.Lines.Count ? Owner.Lines[index].Length : 0);
      return true;
    }

    public virtual bool CanPaste() => !Owner.ReadOnly && Clipboard.ContainsText();
    public bool CanCopy() => !IsEmpty;
    public bool CanCut() => !IsEmpty && !Owner.ReadOnly;

    public virtual void Paste() { if (Clipboard.ContainsText()) InsertString(Clipboard.GetText()); }
    public void Copy() { if (!IsEmpty) WriteToClipboard(); }
    public void Cut() { if (CanCut()) { WriteToClipboard(); Clear(); } }
    public void CutLine() { SelectLine(); Cut(); }
    protected virtual void WriteToClipboard() => Clipboard.SetText(SelectedText);

    public virtual void Clear() { if (!IsEmpty && !Owner.ReadOnly) Owner.SelectedText = string.Empty; }

    public virtual void DeleteLeft()
    {
      if (Owner.ReadOnly) return;
      if (IsEmpty && Owner.SelectionStart > 0) Owner.Select(Owner.SelectionStart - 1, 1);
      Clear();
    }

    public virtual void DeleteRight()
    {
      if (Owner.ReadOnly) return;
      if (IsEmpty && Owner.SelectionStart < Owner.TextLength) Owner.Select(Owner.SelectionStart, 1);
      Clear();
    }

    public virtual void InsertString(string s)
    {
      if (Owner.ReadOnly || s == null) return;
      if (OverWrite && IsEmpty && s.Length == 1 && Owner.SelectionStart < Owner.TextLength && Owner.SelectedCharAt(Owner.SelectionStart) != '\n') Owner.Select(Owner.SelectionStart, 1);
      Owner.SelectedText = s.Replace("\r\n", "\n");
    }

    public virtual void NewLine() => InsertString("\n");
    public virtual void ToggleOverWrite() => OverWrite = !OverWrite;

    /// <summary>Removes one indent from the start of each selected line.</summary>
    public virtual void ProcessShiftTab() => UnIndent();

    public void Delete() => Clear();
    public string LineComment { get; set; } = "--";

    /// <summary>Puts the line comment mark at the start of each selected line.</summary>
    public void CommentSelection() => ChangeLines(l => LineComment + l);
    public void UncommentSelection() => ChangeLines(l => l.TrimStart().StartsWith(LineComment) ? l.Remove(l.IndexOf(LineComment, StringComparison.Ordinal), LineComment.Length) : l);

    /// <summary>Re-indents every line by its bracket depth, one tab per level.</summary>
    public void SmartFormatDocument()
    {
      if (Owner.ReadOnly) return;
      int depth = 0;
      Owner.Source.BeginUpdate(UpdateReason.Other);
      try
      {
        for (int i = 0; i < Owner.Lines.Count; i++)
        {
          string line = Owner.Lines[i].Trim();
          if (line.StartsWith("}") || line.StartsWith(")")) depth = Math.Max(0, depth - 1);
          Owner.Lines[i] = new string('\t', depth) + line;
          depth += line.Count(c => c == '{' || c == '(') - line.Count(c => c == '}' || c == ')') + (line.StartsWith("}") || line.StartsWith(")") ? 1 : 0);
          depth = Math.Max(0, depth);
        }
      }
      finally { Owner.Source.EndUpdate(); }
    }

    public void Indent() => ChangeLines(l => "\t" + l);
    public void UnIndent() => ChangeLines(l => l.StartsWith("\t") ? l.Substring(1) : l.StartsWith("    ") ? l.Substring(4) : l.TrimStart(' '));
    public void UpperCase() => ReplaceSelected(t => t.ToUpper());
    public void LowerCase() => ReplaceSelected(t => t.ToLower());

    private void ReplaceSelected(Func<string, string> change)
    {
      if (IsEmpty || Owner.ReadOnly) return;
      int start = Owner.SelectionStart, length = Owner.SelectionLength;
      Owner.SelectedText = change(Owner.SelectedText);
      Owner.Select(start, length);
    }

    private void ChangeLines(Func<string, string> change)
    {
      if (Owner.ReadOnly || Owner.Lines.Count == 0) return;
      Rectangle r = SelectionRect;
      Owner.Source.BeginUpdate(UpdateReason.Other);
      try { for (int i = r.Top; i <= r.Bottom && i < Owner.Lines.Count; i++) Owner.Lines[i] = change(Owner.Lines[i]); }
      finally { Owner.Source.EndUpdate(); }
    }
  }

  /// <summary>Collapsible regions of the text; collapsing is kept as state.</summary>
  public interface IOutlining
  {
    bool AllowOutlining { get; set; }
    OutlineOptions OutlineOptions { get; set; }
    Color OutlineColor { get; set; }
    void Collapse(int index);
    void Expand(int index);
    bool IsCollapsed(int index);
    bool IsVisible(int index);
    Syntax.IOutlineRange GetOutlineRange(int index);
    int CollapsedCount { get; }
    int GetOutlineRanges(IList<IRange> ranges);
    void ToggleOutlining();
  }

  public interface ICollapsable
  {
    int GetOutlineRanges(IList<IRange> ranges);
    void ToggleOutlining();
  }

  /// <summary>A region that can be collapsed; Visible is false while collapsed.</summary>
  public class OutlineRange : Range, Syntax.IOutlineRange
  {
    public OutlineRange(Point start, Point end) : base(start, end) { }
    public bool Visible { get; set; } = true;
    public string DisplayText { get; set; } = "...";
    public int Level { get; set; }
  }

  public class Outlining : IOutlining, ICollapsable
  {
    private readonly List<Syntax.IOutlineRange> ranges = new List<Syntax.IOutlineRange>();

    public Outlining() { }
    public Outlining(ISyntaxEdit owner) { Owner = owner; }

    public ISyntaxEdit Owner { get; }
    public bool AllowOutlining { get; set; }
    public OutlineOptions OutlineOptions { get; set; } = OutlineOptions.DrawOnGutter | OutlineOptions.DrawLines | OutlineOptions.DrawButtons;
    public Color OutlineColor { get; set; } = Color.Gray;
    public int CollapsedCount => ranges.Count(r => !r.Visible);
    public int GetOutlineRanges(IList<IRange> list) { foreach (Syntax.IOutlineRange r in ranges) list.Add(r); return ranges.Count; }

    /// <summary>Collapses all regions when any is expanded, else expands all.</summary>
    public void ToggleOutlining() { if (ranges.Any(r => r.Visible)) FullCollapse(); else FullExpand(); }

    public virtual void SetOutlineRanges(IList<IRange> ranges) => SetOutlineRanges(ranges, false);

    /// <summary>Replaces the regions; with preserveVisible a region already known keeps its collapsed state.</summary>
    public virtual void SetOutlineRanges(IList<IRange> newRanges, bool preserveVisible)
    {
      Dictionary<Point, bool> visible = preserveVisible ? this.ranges.GroupBy(r => r.StartPoint).ToDictionary(g => g.Key, g => g.First().Visible) : new Dictionary<Point, bool>();
      this.ranges.Clear();
      foreach (IRange r in newRanges ?? new List<IRange>())
      {
        OutlineRange range = new OutlineRange(r.StartPoint, r.EndPoint);
        if (r is Syntax.IOutlineRange o) range.Visible = o.Visible;
        if (visible.TryGetValue(r.StartPoint, out bool v)) range.Visible = v;
        this.ranges.Add(range);
      }
      Notify();
    }

    private IEnumerable<Syntax.IOutlineRange> At(int index) => ranges.Where(r => r.StartPoint.Y == index);

    public virtual void Collapse(int index) { foreach (Syntax.IOutlineRange r in At(index)) r.Visible = false; Notify(); }
    public virtual void Expand(int index) { foreach (Syntax.IOutlineRange r in At(index)) r.Visible = true; Notify(); }
    public virtual void FullCollapse() { foreach (Syntax.IOutlineRange r in ranges) r.Visible = false; Notify(); }
    public virtual void FullExpand() { foreach (Syntax.IOutlineRange r in ranges) r.Visible = true; Notify(); }
    public virtual void FullCollapse(IList<IRange> list) { foreach (IRange x in list) foreach (Syntax.IOutlineRange r in At(x.StartPoint.Y)) r.Visible = false; Notify(); }
    public virtual void FullExpand(IList<IRange> list) { foreach (IRange x in list) foreach (Syntax.IOutlineRange r in At(x.StartPoint.Y)) r.Visible = true; Notify(); }
    public bool IsCollapsed(int index) => At(index).Any(r => !r.Visible);

    /// <summary>A line is visible unless a collapsed region hides it (every line after the region's first).</summary>
    public bool IsVisible(int index) => !ranges.Any(r => !r.Visible && index > r.StartPoint.Y && index <= r.EndPoint.Y);

    public Syntax.IOutlineRange GetOutlineRange(Point position) => GetOutlineRange(position.Y);
    public Syntax.IOutlineRange GetOutlineRange(int index) => ranges.Where(r => r.StartPoint.Y <= index && r.EndPoint.Y >= index).OrderByDescending(r => r.StartPoint.Y).FirstOrDefault();

    private void Notify() => (Owner?.Source as TextSource.TextSource)?.Notify(NotifyState.Outline, 0, int.MaxValue);
  }

  /// <summary>A small button on a scroll bar (such as the split button); the image comes from an image list by index.</summary>
  public class ScrollingButton : Button
  {
    public new object ImageList { get; set; }
    public new int ImageIndex { get; set; } = -1;
  }

  public interface IScrollingButton
  {
    ScrollingButton Button { get; }
  }

  /// <summary>The scroll state of an editor, over the RichTextBox scroll bars.</summary>
  public interface IScrolling
  {
    RichTextBoxScrollBars ScrollBars { get; set; }
    ScrollingOptions Options { get; set; }
    int WindowOriginX { get; set; }
    int WindowOriginY { get; set; }
    bool HorzScrollbarVisible { get; }
    bool VertScrollbarVisible { get; }
    DevExpress.XtraEditors.ScrollBarBase VScrollBar { get; }
    DevExpress.XtraEditors.ScrollBarBase HScrollBar { get; }
    int DefaultHorzScrollSize { get; set; }
    void UpdateScroll();
    void UpdateScroll(bool always);
    int BeginUpdate();
    int EndUpdate();
    void EnableUpdate();
    void DisableUpdate();
    bool ScrollByPixels { get; }
    event EventHandler VerticalScroll;
    event EventHandler HorizontalScroll;
  }

  public class Scrolling : IScrolling
  {
    private int updateCount;

    public Scrolling(ISyntaxEdit owner) { Owner = (SyntaxEdit)owner; }

    public event EventHandler VerticalScroll;
    public event EventHandler HorizontalScroll;

    protected SyntaxEdit Owner { get; }
    public RichTextBoxScrollBars ScrollBars { get => Owner.ScrollBars; set => Owner.ScrollBars = value; }
    public ScrollingOptions Options { get; set; } = ScrollingOptions.AllowSplitHorz | ScrollingOptions.AllowSplitVert | ScrollingOptions.SmoothScroll;
    public int DefaultHorzScrollSize { get; set; } = 1000;
    public bool HorzScrollbarVisible => (ScrollBars & RichTextBoxScrollBars.Horizontal) != 0;
    public bool VertScrollbarVisible => (ScrollBars & RichTextBoxScrollBars.Vertical) != 0;
    private DevExpress.XtraEditors.ScrollBarBase vScrollBar, hScrollBar;

    /// <summary>Scroll bars that mirror the editor's scroll state: lines vertically, columns horizontally.</summary>
    public DevExpress.XtraEditors.ScrollBarBase VScrollBar
    {
      get
      {
        if (vScrollBar == null) vScrollBar = new DevExpress.XtraEditors.VScrollBar();
        vScrollBar.Maximum = Math.Max(0, Owner.Lines.Count - 1);
        vScrollBar.Value = Math.Min(vScrollBar.Maximum, Math.Max(0, WindowOriginY));
        vScrollBar.Visible = VertScrollbarVisible;
        return vScrollBar;
      }
    }

    public DevExpress.XtraEditors.ScrollBarBase HScrollBar
    {
      get
      {
        if (hScrollBar == null) hScrollBar = new DevExpress.XtraEditors.HScrollBar();
        hScrollBar.Maximum = Math.Max(0, Owner.Lines.Count == 0 ? 0 : Owner.Lines.Max(l => l.Length));
        hScrollBar.Value = Math.Min(hScrollBar.Maximum, Math.Max(0, WindowOriginX));
        hScrollBar.Visible = HorzScrollbarVisible;
        return hScrollBar;
      }
    }

    /// <summary>The first shown line.</summary>
    public int WindowOriginY
    {
      get => Owner.GetLineFromCharIndex(Owner.GetCharIndexFromPosition(new Point(1, 1)));
      set
      {
        int old = WindowOriginY;
        int index = Owner.PointToIndex(new Point(0, value));
        int caret = Owner.SelectionStart, length = Owner.SelectionLength;
        Owner.Select(index, 0);
        Owner.ScrollToCaret();
        Owner.Select(caret, length);
        if (old != value) VerticalScroll?.Invoke(this, EventArgs.Empty);
      }
    }

    public int WindowOriginX
    {
      get => Owner.IndexToPoint(Owner.GetCharIndexFromPosition(new Point(1, 1))).X;
      // Setting only raises HorizontalScroll when the value differs, and this stub never moves the
      // view. The library scrolls the text sideways to the new origin.
      set { if (WindowOriginX != value) HorizontalScroll?.Invoke(this, EventArgs.Empty); }
    }

    public void UpdateScroll() { if (updateCount == 0) Owner.Invalidate(); }
    public void UpdateScroll(bool always) { if (always || updateCount == 0) Owner.Invalidate(); }
    public int BeginUpdate() => ++updateCount;
    public int EndUpdate() { if (updateCount > 0 && --updateCount == 0) UpdateScroll(); return updateCount; }
    public void EnableUpdate() => EndUpdate();
    public void DisableUpdate() => BeginUpdate();
    /// <summary>False: this stand-in scrolls by whole lines.</summary>
    public bool ScrollByPixels => false;
    public virtual void UpdateFlat() => Owner.Invalidate();
    protected virtual IScrollingButton CreateSplitterButton(bool isVertical) => new SplitterButton(new ScrollingButton { Width = 8, Height = 8 });

    private sealed class SplitterButton : IScrollingButton
    {
      public SplitterButton(ScrollingButton button) { Button = button; }
      public ScrollingButton Button { get; }
    }
  }

  /// <summary>The margin left of the text: line numbers, bookmarks and outline buttons.</summary>
  public interface IGutter
  {
    bool Visible { get; set; }
    int Width { get; set; }
    int DisplayWidth { get; }
    GutterOptions Options { get; set; }
    ImageList Images { get; set; }
    Color LineNumbersBackColor { get; set; }
    Color LineNumbersForeColor { get; set; }
    Color BrushColor { get; set; }
    Color PenColor { get; set; }
    Rectangle Rect { get; }
    bool DrawLineBookmarks { get; set; }
    int BookMarkImageIndex { get; set; }
    event EventHandler Click;
  }

  public class Gutter : IGutter
  {
    private readonly SyntaxEdit owner;
    public Gutter(SyntaxEdit owner) { this.owner = owner; }

    public event EventHandler Click;

    public bool Visible { get; set; } = true;
    public int Width { get; set; } = 20;
    public int DisplayWidth => Visible ? Width + ((Options & GutterOptions.PaintLineNumbers) != 0 ? TextRenderer.MeasureText(Math.Max(1, owner.Lines.Count).ToString(), owner.Font).Width : 0) : 0;
    public GutterOptions Options { get; set; } = GutterOptions.PaintBookMarks;
    public ImageList Images { get; set; }
    public Color LineNumbersBackColor { get; set; } = SystemColors.Window;
    public Color LineNumbersForeColor { get; set; } = SystemColors.GrayText;
    public Color BrushColor { get; set; } = SystemColors.Control;
    public Color PenColor { get; set; } = SystemColors.ControlDark;
    public Rectangle Rect => new Rectangle(0, 0, DisplayWidth, owner.ClientSize.Height);
    public bool DrawLineBookmarks { get; set; }
    public int BookMarkImageIndex { get; set; } = 11;
  }

  /// <summary>The lines as shown (with word wrap) — here the text lines themselves.</summary>
  public class DisplayStrings
  {
    private int updateCount;
    public DisplayStrings(ISyntaxEdit owner) { Owner = (SyntaxEdit)owner; }
    public DisplayStrings(ISyntaxEdit owner, ITextStrings lines) : this(owner) { }
    /// <summary>
    /// This counts only the lines that collapsed regions leave visible, and wrapped lines add no
    /// rows here. In the library, the display lines include the extra rows made by word wrap.
    /// </summary>
    public int DisplayCount => Enumerable.Range(0, Count).Count(i => Owner.Outlining.IsVisible(i));
    private bool updateNeeded;
    public void UpdateNeeded() { updateNeeded = true; Owner.Invalidate(); }
    public bool AllowOutlining { get => Owner.Outlining.AllowOutlining; set => Owner.Outlining.AllowOutlining = value; }
    public Syntax.IOutlineRange GetOutlineRange(int index) => Owner.Outlining.GetOutlineRange(index);
    public bool IsPointVisible(Point point) => Owner.Outlining.IsVisible(point.Y);
    protected SyntaxEdit Owner { get; }
    public ITextStrings Lines => Owner.Lines;
    public int Count => Owner.Lines.Count;
    public bool WordWrap { get => Owner.WordWrap; set => Owner.WordWrap = value; }
    public int BeginUpdate() => ++updateCount;
    public int EndUpdate() { if (updateCount > 0) updateCount--; return updateCount; }
    /// <summary>
    /// In this stub, display points and text points are the same. The library converts between them
    /// when lines wrap or regions are collapsed.
    /// </summary>
    public Point DisplayPointToPoint(Point point) => point;
    public Point DisplayPointToPoint(int x, int y) => new Point(x, y);
    public Point PointToDisplayPoint(int x, int y) => new Point(x, y);
    public string this[int index] => Owner.Lines[index];
  }

  /// <summary>Paints the editor's text; StyleModifier may change the colours of each token.</summary>
  public class EditSyntaxPaint
  {
    public EditSyntaxPaint(ISyntaxEdit owner) { Owner = owner; }
    public ISyntaxEdit Owner { get; }
    public StyleModifierDelegate StyleModifier { get; set; }

    /// <summary>Draws the lines from the first one into the rectangle with the painter, line by line.</summary>
    public void PaintWindow(IPainter painter, int startLine, Rectangle rect, Point location, float scaleX, float scaleY, bool specialPaint, bool printing)
    {
      // This stub draws each line as plain text and ignores the scale, specialPaint, printing and
      // StyleModifier. The library paints syntax colours and styles.
      int y = rect.Top;
      for (int i = startLine; i < Owner.Lines.Count && y < rect.Bottom; i++)
      {
        painter.TextOut(Owner.Lines[i], -1, new Rectangle(rect.Left + location.X, y, rect.Width, painter.FontHeight));
        y += painter.FontHeight;
      }
    }
  }

  public interface IPrinting
  {
    PrintOptions Options { get; set; }
    PrintDocument PrintDocument { get; }
    PageHeader Header { get; set; }
    PageHeader Footer { get; set; }
    void Print();
    DialogResult ExecutePrintDialog(IWin32Window owner);
  }

  public class PageHeader
  {
    public string CenterText { get; set; }
    public bool Visible { get; set; } = true;
    public Font Font { get; set; }
  }

  /// <summary>Prints the editor's text through a PrintDocument.</summary>
  public class Printing : IPrinting
  {
    private PrintDocument printDocument;

    public Printing(TextEditBase owner) { Owner = owner as ISyntaxEdit; }

    public PrintDialog PrintDialog { get; } = new PrintDialog { AllowSomePages = true };

    public ISyntaxEdit Owner { get; }
    public PrintOptions Options { get; set; } = PrintOptions.PageNumbers | PrintOptions.UseColors | PrintOptions.UseSyntax;
    public PrintOptions AllowedOptions { get; set; } = (PrintOptions)0xFF;
    public PageHeader Header { get; set; } = new PageHeader();
    public PageHeader Footer { get; set; } = new PageHeader();
    public PrinterSettings PrinterSettings { get; set; } = new PrinterSettings();
    public PrintDocument PrintDocument => printDocument ?? (printDocument = CreatePrintDocument(PrinterSettings));

    protected virtual EditorPrintDocument CreatePrintDocument(PrinterSettings printerSettings) => new EditorPrintDocument(this, printerSettings);

    public virtual void Print()
    {
      if (PrintDocument is EditorPrintDocument doc) doc.Initialize(Owner, false);
      try { PrintDocument.Print(); }
      finally { (PrintDocument as EditorPrintDocument)?.Deinitialize(); }
    }

    public DialogResult ExecutePrintDialog(IWin32Window owner)
    {
      PrintDialog.Document = PrintDocument;
      return owner == null ? PrintDialog.ShowDialog() : PrintDialog.ShowDialog(owner);
    }
  }

  /// <summary>Prints the lines of an editor page by page.</summary>
  public class EditorPrintDocument : PrintDocument
  {
    private int nextLine;

    public EditorPrintDocument(IPrinting printing, PrinterSettings printerSettings)
    {
      Printing = printing;
      if (printerSettings != null) PrinterSettings = printerSettings;
    }

    public IPrinting Printing { get; }
    protected ISyntaxEdit PrintEdit { get; private set; }

    public virtual void Initialize(ISyntaxEdit editSource, bool useHorzLine) { PrintEdit = editSource; nextLine = 0; }
    public virtual void Deinitialize() => PrintEdit = null;

    protected override void OnBeginPrint(PrintEventArgs e) { base.OnBeginPrint(e); nextLine = 0; }

    protected override void OnPrintPage(PrintPageEventArgs e)
    {
      base.OnPrintPage(e);
      if (PrintEdit == null) { e.HasMorePages = false; return; }
      Font font = (PrintEdit as Control)?.Font ?? SystemFonts.DefaultFont;
      float y = e.MarginBounds.Top, lineHeight = font.GetHeight(e.Graphics);
      while (nextLine < PrintEdit.Lines.Count && y + lineHeight <= e.MarginBounds.Bottom)
      {
        string text = PrintEdit.Lines[nextLine];
        // Of the print options, this stub honours only LineNumbers. Header, footer, page numbers,
        // colours and syntax highlighting are never printed, while the library prints them when
        // the options ask for them.
        if ((Printing.Options & PrintOptions.LineNumbers) != 0) text = (nextLine + 1).ToString().PadLeft(5) + "  " + text;
        e.Graphics.DrawString(text, font, Brushes.Black, e.MarginBounds.Left, y);
        y += lineHeight;
        nextLine++;
      }
      e.HasMorePages = nextLine < PrintEdit.Lines.Count;
    }
  }
}
