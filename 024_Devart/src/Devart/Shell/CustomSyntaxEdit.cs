/*
 * A text editor control built on SyntaxEdit that connects the editor to the application's option
 * groups, visual styles, find-and-replace, debugger and command bar services. Options and style
 * colors flow in through UpdateOptions and UpdateColors, and split views made by CreateSplitEdit
 * copy the same settings. Search works through a FindTextByLinesEngine over a line provider for
 * the whole document or the selection. The fields findEngine, lastFindTextLines,
 * wordSearchRequired and updatingControl carry a search session across Find, FindNext and
 * ReplaceCurrent, and OnEditSelectionChanged clears them unless updatingControl is set. Painting
 * adds contours, squiggles, a word-wrap arrow, a block-selection edge line and a custom non-client
 * border through the CustomDraw handler and WndProc.
 */
namespace Devart.Shell {
    using QWhale.Common;
    using QWhale.Editor;
    using QWhale.Editor.CodeCompletion;
    using QWhale.Editor.TextSource;
    using QWhale.Syntax;
    using QWhale.Syntax.CodeCompletion;
    using QWhale.Syntax.Lexer;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Devart.Common;
    using Devart.Shell;
    using Devart.Shell.Common;
    using Devart.Shell.Common.FindReplace.Engines;
    using Devart.Shell.Common.FindReplace.Providers;
    using Devart.Shell.Common.Text;
    using Devart.Shell.Common.Utils;
    using Devart.Shell.Debugger;
    using Devart.Shell.LanguageService;

    /// <summary>Custom EditControl.</summary>
    internal class CustomSyntaxEdit : SyntaxEdit, ICustomSyntaxEdit, IUndoManagerProvider, ISearchable, ITargetSelection, ITextSearchProvider, IIncrementalSearchProvider {
        /// <summary>
        /// Sent through SendMessage by BeginUpdate with wParam 0 to stop the window redrawing, and
        /// by EndUpdate with wParam 1 to resume it.
        /// </summary>
        private const int WM_SETREDRAW = 11;
        /// <summary>
        /// Handled in WndProc so the non-client border can be drawn in BorderColor when the border
        /// style is FixedSingle.
        /// </summary>
        private const int WM_NCPAINT = 133;

        private ITextEditor ownerTextEditor;
        private ICommandBar commandBar;
        private ICodeSource source;
        private TextSourceNotifier noteSink;
        /// <summary>
        /// Created by ChangeTimer. Each five-second tick calls UpdateCaret. Dispose stops and
        /// disposes the timer.
        /// </summary>
        private Timer timerCaret;
        /// <summary>
        /// Registration returned by DoWhenServiceCreated for the deferred SetDebuggerImages call,
        /// kept so that Dispose can release it.
        /// </summary>
        private IDisposable setImagesDeferred;
        /// <summary>
        /// Nesting depth of BeginUpdate and EndUpdate calls; redrawing stays off while the depth is
        /// above zero.
        /// </summary>
        private int updateCount;
        /// <summary>
        /// Set by WhiteSpaceCustomDraw when it blanks a word-wrap symbol. DrawBeyondEOL reads it in
        /// the after stage and clears it, so it draws one arrow for each blanked symbol.
        /// </summary>
        private bool isEncounteredBeyondEOL;
        /// <summary>
        /// Arrow outline built by CalculateEdgePoints for prevEdgeSize. Entries 0 to 2 form the
        /// filled head and the remaining entries form a polyline.
        /// </summary>
        private Point[] edgePoints;
        /// <summary>
        /// Set by ShowGutter. Once it is set, UpdateOptions no longer applies the
        /// ShowIndicatorMargin option, so the gutter visibility chosen explicitly stays.
        /// </summary>
        private bool showGutterTouched;
        /// <summary>
        /// Copied into split edits. While it is false, UpdateDelimiters turns outlining on with
        /// lines, buttons and hints.
        /// </summary>
        private bool isOutliningTouched;
        /// <summary>
        /// Only the request for contours; the ShowContours property also needs an attached code
        /// source whose options contain the flag value 32.
        /// </summary>
        private bool showContours;
        /// <summary>
        /// Contour frame color, taken from the Select Marker element in UpdateOptions when the
        /// lexer is a syntax parser.
        /// </summary>
        private Color selectMarkerColor;
        /// <summary>
        /// Set once the key list's shortcuts have been initialized in OnPaint, so that
        /// initialization runs at most once per control.
        /// </summary>
        private bool shortcutsInitialized;
        /// <summary>
        /// Guards OnSourceStateChanged while the code lexer is refreshed, because that refresh
        /// calls UpdateDelimiters and UpdateOptions, which begin and end a source update.
        /// </summary>
        private bool syntaxUpdating;
        private bool highlightBreakpoints;
        /// <summary>
        /// Maps a TextMarkerType value to the index of the line style with the same name, or to -1.
        /// InitMarkerIndices builds it and UpdateColorizer reads it.
        /// </summary>
        private int[] markerTypeTable;
        /// <summary>
        /// Inclusive range of text lines on screen. LastForegroundLine recomputes it just before
        /// contours are drawn.
        /// </summary>
        private int firstForegroundLine;
        private int lastForegroundLine;
        private Pen edgePen;
        /// <summary>
        /// Editor background from the visual style, used in place of any option color that is
        /// Transparent.
        /// </summary>
        private Color ownerBackColor;
        private TextChangedReason textChangedReason;
        /// <summary>
        /// Engine of the current Find session, reused by FindNext and ReplaceCurrent.
        /// OnEditSelectionChanged clears it on any selection change that this class did not make
        /// itself.
        /// </summary>
        private FindTextByLinesEngine findEngine;
        /// <summary>
        /// Selection-scoped provider kept between Find calls. A repeated Find in the same selection
        /// therefore keeps the span as adjusted by earlier replacements.
        /// </summary>
        private FindInSelectionProvider lastFindTextLines;
        /// <summary>
        /// True while this class moves the caret or replaces text itself, so that
        /// OnEditSelectionChanged keeps the search session.
        /// </summary>
        private bool updatingControl;
        /// <summary>
        /// Set when MoveToResult selects a match. It makes ITargetSelection.IsEmpty report true,
        /// and it lets GetSearchStart begin at the selection's start.
        /// </summary>
        private bool wordSearchRequired;
        /// <summary>
        /// Set after an incremental step fails. The next forward step then refreshes the status
        /// without searching.
        /// </summary>
        private bool isIncrementalSearchStringSentinel;
        /// <summary>
        /// Set when an incremental step wraps around. OnSourceStateChanged shows the passed-end
        /// status once and then clears it.
        /// </summary>
        private bool textPassedEnd;

        /// <summary>
        /// Changes editor-wide defaults before any instance is built: the completion trigger
        /// characters are emptied, the completion delay is set to zero, inertial selection is
        /// removed, the wrap image index is cleared, the collapsed image width is scaled through
        /// WinUtils.Scale, and the caret symbol is replaced.
        /// </summary>
        static CustomSyntaxEdit() {
            EditConsts.DefaultCodeCompletionChars = string.Empty;
            EditConsts.DefaultCompletionStartDelay = 0;
            EditConsts.DefaultSelectionOptions &= ~SelectionOptions.UseInertialSelection;
            EditConsts.DefaultWrapImageIndex = -1;
            EditConsts.DefaultCollasedImageWidth = WinUtils.Scale(EditConsts.DefaultCollasedImageWidth);
            QWhale.Syntax.SyntaxConsts.DefaultCaretSymbol = '¤';
        }

        /// <summary>Initializes a new instance of the editor control.</summary>
        public CustomSyntaxEdit() : this(null) {
            // The chained constructor has already created the timer, so the null check in
            // ChangeTimer makes this call do nothing.
            ChangeTimer();
        }
        /// <summary>
        /// Creates and starts the caret timer only when none exists, so repeated calls keep a
        /// single timer.
        /// </summary>
        private void ChangeTimer() {
            if (timerCaret == null) {
                this.timerCaret = new Timer();
                this.timerCaret.Interval = 5000;
                this.timerCaret.Tick += CaretTimerTick;
                this.timerCaret.Start();
            }
        }

        /// <summary>
        /// Option group that this editor reads. Assigning a different name through OptionGroupId
        /// reapplies every option from the new group.
        /// </summary>
        private string optionGroupId = "Text";
        /// <summary>
        /// Size for which edgePoints was last built. The value -1 makes the first
        /// CalculateEdgePoints call build the points.
        /// </summary>
        private int prevEdgeSize = -1;
        /// <summary>
        /// Last requested visibility of each scroll bar. UpdateShowingScrollBars combines the two
        /// flags into one ScrollBars mode.
        /// </summary>
        private bool bOptHScroll = true;
        private bool bOptVScroll = true;        
        /// <summary>
        /// Squiggle color for syntax and semantic errors. Other markers use borderColorInactive,
        /// which UpdateColors switches between two colors depending on the dark theme.
        /// </summary>
        private Color borderColorActive = Color.Red;
        private Color borderColorInactive = Color.Navy;

        /// <summary>Initializes a new instance of the editor control.</summary>
        /// <param name="textEditor"></param>
        public CustomSyntaxEdit(ITextEditor textEditor) {
            // The owner may be null. In that case the source notifier, the options subscription
            // and the debugger styles are all skipped.
            this.ownerTextEditor = textEditor;
            // Outlining is replaced before InitEdit runs, so the AllowOutlining default set there
            // applies to this custom outlining object.
            Outlining = new Devart.Shell.EditorCore.internal_Outlining(this);
            // Colors come from the visual style service when it is present. Later style changes
            // run UpdateColors and then UpdateOptions.
            IVisualStyleService s = ServiceManager.TryGetService<IVisualStyleService>();
            if (s != null) {
                this.UpdateColors(s);
                s.StyleChanged += OnVisualStyleServiceStyleChanged;
            }
            // Order matters here: InitImages adds the named line styles that InitMarkerIndices
            // then looks up by name.
            InitEdit();
            InitImages();
            InitMarkerIndices();
            // Split views share one text source, so only the first edit registered on that source
            // creates the notifier that TrackResults uses.
            if (textEditor != null && this.Source.Edits[0] == this) {
                noteSink = new TextSourceNotifier(this);
                Source.AddNotifier(noteSink);
            }
            // Options are read only when a text editor hosts this control; a control without an
            // owner keeps the InitEdit defaults.
            if (textEditor != null && ServiceManager.Options != null) {
                UpdateOptions();
                ServiceManager.Options.OptionsChanged += OnOptionsChanged;
            }
            ChangeTimer();
            // Custom drawing adds contours, squiggles and the wrap arrow. Horizontal scrolling
            // repaints when contours are shown, and vertical scrolling refreshes the display
            // lines.
            this.CustomDraw += OnCustomDraw;
            Scrolling.HorizontalScroll += OnScrollingHorizontalScroll;
            Scrolling.VerticalScroll += OnScrollingVerticalScroll;            
        }

        #region settings

        public string OptionGroupId {
            get { return optionGroupId; }
            // Assigning the current name again does nothing; a new name reloads all options.
            set {
                if (optionGroupId != value) {
                    optionGroupId = value;
                    UpdateOptions();
                }
            }
        }

        public bool DoubleBuffer { get { return GetStyle(ControlStyles.OptimizedDoubleBuffer); } set { SetStyle(ControlStyles.OptimizedDoubleBuffer, true); } }


        /// <summary>
        /// Reports false when the form that contains the control is the main window itself.
        /// </summary>
        public override bool AllowDrop {
            get { return FindForm() != ServiceManager.MainWindow; }
        }      

        /// <summary>
        /// Prefers the owning text editor's document and otherwise looks for the document window
        /// that contains this control. Returns null when neither is found.
        /// </summary>
        public IDocument Document {
            get {
                if (ownerTextEditor != null && ownerTextEditor.Document != null) {
                    return ownerTextEditor.Document;
                }
                IDocumentWindow document = ServiceManager.Windows.GetWindowFromControl(this) as IDocumentWindow;
                if (document == null) {
                    return null;
                }
                return document.Document;
            }
        }

        /// <summary>
        /// Moves the Parsed subscription from the old source to the new one, and sets the lexer to
        /// the new source's colorizer cast to ILexer, which is null when the colorizer is not an
        /// ILexer. Passing the current source again does nothing; passing null only detaches.
        /// </summary>
        public void SetCodeSource(ICodeSource newSource) {
            if (this.source != newSource) {
                if (this.source != null) {
                    this.source.Parsed -= OnSourceParsed;
                }
                this.source = newSource;
                if (source != null) {
                    this.Lexer = source.CodeColorizer as ILexer;
                    source.Parsed += OnSourceParsed;
                }
            }
        }

        /// <summary>
        /// Gets the UndoManager instance for the current IUndoManagerProvider service provider.
        /// </summary>
        public object UndoManager {
            get { return ParentEditor.UndoManager; }
        }

        /// <summary>
        /// Every finished parse refreshes outlining through OnOutlineChanged.
        /// </summary>
        private void OnSourceParsed(object sender, EventArgs e) {
            OnOutlineChanged(false);
        }

        #endregion

        #region CommandBar
        
        public ICommandBar GetCommandBar() {
            return this.commandBar;
        }
        public void SetCommandBar(ICommandBar value) {
            this.commandBar = value;
        }

        #endregion //CommandBar

        #region HighlightBreakpoints
        
        /// <summary>
        /// Changing the value subscribes or unsubscribes OnGutterClick, but only for code editors
        /// when a debugger service is registered. Assigning the current value returns early, which
        /// keeps the handler from being attached twice.
        /// </summary>
        public bool HighlightBreakpoints {
            get {
                return highlightBreakpoints;
            }
            set {
                if (highlightBreakpoints == value) {
                    return;
                }
                highlightBreakpoints = value;
                if (ownerTextEditor is ICodeEditor && ServiceManager.IsServiceRegistered<IDebuggerService>()) {
                    if (highlightBreakpoints) {
                        this.GutterClick += OnGutterClick;
                    } else {
                        this.GutterClick -= OnGutterClick;
                    }
                }
            }
        }

        #endregion //HighlightBreakpoints

        #region TextChangedReason
        
        public TextChangedReason TextChangedReason {
            get {
                return textChangedReason;
            }
            set {
                textChangedReason = value;
            }
        }
        
        #endregion //TextChangedReason

        #region Snapshot and updates

        /// <summary>
        /// Renders the editor into a new bitmap that the caller must dispose. With a vertical
        /// scroll bar the height covers all display lines, e.g. 200 lines of 15 pixels give 3000.
        /// That height is then capped at the primary screen's working-area height.
        /// </summary>
        public Bitmap CreateSnapshot() {
            int width = ClientRect.Width;
            int height = ClientRect.Height;
            if (Scrolling.VScrollBar.Visible) {
                height = DisplayLines.DisplayCount * Painter.LineHeight;
            }
            int screenHeight = Screen.PrimaryScreen.WorkingArea.Height;
            if (height > screenHeight) {
                height = screenHeight;
            }
            Rectangle rect = new Rectangle(0, 0, width, height);
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            // EndPaint and the disposal of the Graphics run in finally, so a paint failure still
            // restores the painter.
            Painter.BeginPaint(graphics);
            try {
                SyntaxPaint.PaintWindow(Painter, 0, rect, Point.Empty, 1f, 1f, false, false);
            }
            finally {
                Painter.EndPaint();
                graphics.Dispose();
            }
            return bitmap;
        }

        /// <summary>
        /// Calls nest, and only the outermost call turns redrawing off.
        /// </summary>
        public void BeginUpdate() {
            if (updateCount == 0) {
                UnsafeNativeMethods.SendMessage(Handle, WM_SETREDRAW, 0, 0);
            }
            updateCount++;
        }

        /// <summary>
        /// Extra calls are ignored. When the depth returns to zero, redrawing resumes and the
        /// control refreshes at once; for example, two BeginUpdate calls need two EndUpdate calls
        /// before Refresh runs.
        /// </summary>
        public void EndUpdate() {
            if (updateCount <= 0) {
                return;
            }
            updateCount--;
            if (updateCount == 0) {
                UnsafeNativeMethods.SendMessage(Handle, WM_SETREDRAW, 1, 0);
                Refresh();
            }
        }

        #endregion

        #region Editing

        /// <summary>
        /// The copy shares this editor's owner; CreateSplitEdit then copies the source and view
        /// settings into it.
        /// </summary>
        public override SyntaxEdit CreateSyntaxEdit() {
            return new CustomSyntaxEdit(ownerTextEditor);
        }

        public override bool IsValidText(Point position) {
            return base.IsValidText(position);
        }

        /// <summary>
        /// Ctrl+Space is swallowed, so it never types a space.
        /// </summary>
        public override void ProcessKeyPress(char key) {
            if (key == ' ' && (Control.ModifierKeys & Keys.Control) != 0) {
                return;
            }
            base.ProcessKeyPress(key);
        }

        /// <summary>
        /// Puts the caret at the file start and then extends the selection to the file end.
        /// </summary>
        public void SelectAll() {
            MoveFileBegin();
            Selection.SelectFileEnd();
        }

        internal int[] MarkerTypeTable {
            get { return markerTypeTable; }
        }

        /// <summary>
        /// Set by the text editor when its host sets AllowOutlining explicitly. Nothing in this
        /// class reads it.
        /// </summary>
        internal bool SuppressOutlining { get; set; }

        /// <summary>
        /// True only when contours were requested, a code source is attached, and that source's
        /// options contain the flag value 32.
        /// </summary>
        internal bool ShowContours {
            get { return showContours && source != null && ((int)source.Options & 32) != 0; }
            set { showContours = value; }
        }

        internal bool IsOutliningTouched {
            get { return isOutliningTouched; }
            set { isOutliningTouched = value; }
        }

        /// <summary>
        /// Parses synchronously when ending the format timer reports a pending run, or when an open
        /// update holds modifications. Otherwise it does nothing, and it also returns when either
        /// source is missing.
        /// </summary>
        internal void ReparseSource() {
            if (Source == null || source == null) {
                return;
            }
            TextSource textSource = Source as TextSource;
            if (textSource.EndFmtTimer() || (textSource.UpdateCount != 0 && textSource.Modified)) {
                // The parse runs inside a source update, so the state flags set below belong to
                // the same update.
                textSource.BeginUpdate(UpdateReason.HScroll);
                try {
                    (Lexer as ISyntaxParser).Strings = textSource.Lines;
                    source.Parse();
                    // Block, outline and parsed flags are raised together, so listeners see all
                    // three after the parse.
                    textSource.State |= NotifyState.BlockChanged | NotifyState.Outline | NotifyState.TextParsed;
                }
                finally {
                    textSource.EndUpdate();
                }
            }
        }

        public ITextEditor ParentEditor {
            get { return ownerTextEditor; }
        }

        /// <summary>
        /// While this is set, the painter calls UpdateColorizer for each line so the owning editor
        /// can override line styles.
        /// </summary>
        internal bool CustomColoring {
            get { return SyntaxPaint.StyleModifier != null; }
            set { SyntaxPaint.StyleModifier = value ? new StyleModifierDelegate(UpdateColorizer) : null; }
        }

        /// <summary>
        /// Widens the selection to whole lines, from column 0 of its first line to the end of its
        /// last line. A selection that holds nothing but line breaks is left unchanged.
        /// </summary>
        internal void ExtendSelectionToLines() {
            if (string.IsNullOrEmpty(Selection.SelectedText.Replace(Environment.NewLine, string.Empty))) {
                return;
            }
            Rectangle selRect = Selection.SelectionRect;
            int bottom = selRect.Bottom;
            if (Position.X == 0 && Position.Y == bottom && selRect.Height > 0) {
                bottom--;
            }
            MoveToLine(bottom);
            Position = new Point(Strings[Position.Y].Length, bottom);
            Selection.SetSelection(SelectionType.Stream, new Point(0, selRect.Location.Y), Position);
        }

        /// <summary>
        /// Adds text after the last character of the document. Null or empty text is ignored.
        /// </summary>
        internal void AppendText(string text) {
            if (string.IsNullOrEmpty(text)) {
                return;
            }
            // For a read-only source, the line list is written directly instead of going through
            // InsertBlock.
            if (Source.ReadOnly) {
                ITextStrings lines = Lines;
                StringReader reader = new StringReader(text);
                Source.BeginUpdate(UpdateReason.Undo);
                try {
                    string line = reader.ReadLine();
                    // The first line read is joined to the current last line, and each further
                    // line is added as a new line. For example, "a" + NewLine + "b" + NewLine
                    // after a last line "x" gives "xa", "b" and one empty line.
                    if (line != null) {
                        lines[lines.Count - 1] = lines[lines.Count - 1] + line;
                        while ((line = reader.ReadLine()) != null) {
                            lines.Add(line);
                        }
                    }
                    // ReadLine returns no empty line after a trailing line break, so that empty
                    // line is added here.
                    if (text.EndsWith(Environment.NewLine, StringComparison.Ordinal)) {
                        lines.Add(string.Empty);
                    }
                }
                finally {
                    // The modified flag is cleared so that appending to read-only text does not
                    // mark it as changed; this runs in finally.
                    Source.State &= ~NotifyState.Modified;
                    Source.EndUpdate();
                }
            } else {
                Source.BeginUpdate(UpdateReason.Undo);
                try {
                    // End of the text before the insert. The caret returns there afterwards, which
                    // places it at the start of the appended text.
                    Point end = new Point(Lines[Lines.Count - 1].Length, Lines.Count - 1);
                    Source.Position = end;
                    Source.InsertBlock(text);
                    Source.Position = end;
                }
                finally {
                    Source.EndUpdate();
                }
            }
        }

        internal void InsertText(Point position, Point oppositePosition, string text) {
            InsertTextFromProvider(null, text, position, oppositePosition, true, UpdateReason.Undo, false);
        }

        /// <summary>
        /// Selects the caret's line from column 0 to its last character, without the line break.
        /// </summary>
        internal void SelectCurrentLine() {
            Point start = Source.Position;
            start.X = 0;
            Point end = new Point(Strings[start.Y].Length, start.Y);
            Selection.SetSelection(SelectionType.Stream, start, end);
        }

        /// <summary>
        /// Raised by InternalProcessKey after the base class has handled a typed character.
        /// </summary>
        internal event EventHandler KeyAction;

        /// <summary>
        /// Raised from OnKeyPress before the base class receives the key.
        /// </summary>
        internal event KeyPressEventHandler KeyPressing;

        #endregion

        //! ISearchable

        #region CurrentText

        public virtual string CurrentText {
            get {
                // Returns the word or the single-line selection at the caret, as chosen by
                // GetTextToSearchAtCursor.
                return GetTextToSearchAtCursor();
            }
        }

        #endregion

        #region Moniker

        public string Moniker {
            get {
                return MiscUtils.GetMoniker(this);
            }
        }

        #endregion

        #region DocumentView

        /// <summary>
        /// Name of the active view of the document's window, or null when the editor has no
        /// document.
        /// </summary>
        public virtual string DocumentView {
            get {
                IDocument document = this.Document;
                if (document == null) {
                    return null;
                }
                return document.Window.ActiveView.Name;
            }
        }

        #endregion

        #region EditorFactoryId

        /// <summary>
        /// Guid.Empty when no document can be found for this control.
        /// </summary>
        public virtual Guid EditorFactoryId {
            get {
                IDocument document = this.Document;
                if (document == null) {
                    return Guid.Empty;
                }
                return document.EditorFactoryId;
            }
        }

        #endregion

        #region Find

        /// <summary>
        /// Starts a find session. The new engine is stored for FindNext and ReplaceCurrent, and
        /// because this is not a new search, a cached selection provider is reused.
        /// </summary>
        public virtual bool Find(IFindReplaceParameters lookIn) {
            findEngine = CreateFindReplaceEngine(lookIn, false);
            lastFindTextLines = findEngine.Lines as FindInSelectionProvider;
            return this.FindNext();
        }

        #endregion //Find

        #region FindAll

        /// <summary>
        /// Finds every match in scope and adds one result for each; returns whether anything
        /// matched. The cached selection provider is dropped, but findEngine stays as it was.
        /// </summary>
        public virtual bool FindAll(IFindReplaceParameters lookIn, ISearchResultSet searchResult) {
            IList<TextSpan> matches = CreateFindReplaceEngine(lookIn, true).FindAll();
            foreach (TextSpan match in matches) {
                searchResult.Add(CreateSearchResult(match));
            }
            return matches.Count > 0;
        }

        #endregion //FindAll

        #region FindNext

        /// <summary>
        /// During incremental search the incremental string is searched instead. Otherwise the
        /// stored engine continues the session; without a Find session the method returns false.
        /// </summary>
        public override bool FindNext() {
            if (this.InIncrementalSearch) {
                return FindIncremental();
            }
            if (findEngine == null) {
                return false;
            }
            // An empty span means no further match; the selection then stays unchanged.
            TextSpan span = findEngine.Find();
            bool result = !span.IsEmpty;
            if (result) { 
                this.HighlightMatch(span);
            }
            return result;
        }

        #endregion //FindNext

        #region GoToResult

        /// <summary>
        /// The result's span is empty at the match start, so the caret moves there without a
        /// selection, and focus then goes to the owning editor control.
        /// </summary>
        public virtual void GoToResult(ISearchResult result) {
            SearchResult searchResult = (SearchResult)result;
            this.MoveToResult(searchResult.TextSpan, false);
            (ownerTextEditor as Control).Select();
        }

        #endregion //GoToResult

        #region HighlightMatch

        /// <summary>
        /// Selects the match and leaves the caret at its end.
        /// </summary>
        public void HighlightMatch(TextSpan span) {
            this.MoveToResult(span, true);
        }

        #endregion //HighlightMatch

        #region MarkAll

        /// <summary>
        /// Bookmarks the start of every match, optionally clearing unnumbered bookmarks first, and
        /// returns the number of matches. Everything happens inside one source update that finally
        /// ends.
        /// </summary>
        public virtual int MarkAll(IFindReplaceParameters lookIn, bool clearMarkersOnFirstMatch) {
            this.Source.BeginUpdate(UpdateReason.HScroll);
            try {
                if (clearMarkersOnFirstMatch) {
                    this.Source.BookMarks.ClearAllUnnumberedBookmarks();
                }
                IList<TextSpan> matches = CreateFindReplaceEngine(lookIn, true).FindAll();
                foreach (TextSpan match in matches) {
                    // Uses the same int.MaxValue index that ToggleBookmark uses when it adds a
                    // bookmark.
                    Source.BookMarks.SetBookMark(match.Start, int.MaxValue);
                }
                return matches.Count;
            }
            finally {
                this.Source.EndUpdate();
            }
        }

        #endregion //MarkAll

        #region ReplaceAll

        /// <summary>
        /// Replaces matches one by one until the engine returns an empty span and returns the
        /// count. A read-only editor replaces nothing and returns 0.
        /// </summary>
        public virtual int ReplaceAll(IFindReplaceParameters lookIn, ISearchResultSet results) {
            if (ReadOnly) {
                return 0;
            }

            // All replacements run inside one source update, which is ended in finally even when a
            // replacement throws.
            this.Source.BeginUpdate();
            try {
                FindTextByLinesEngine findInSelEngine = CreateFindReplaceEngine(lookIn, true);
                ITextByLinesProvider provider = findInSelEngine.Lines;
                int count = 0;
                while (true) {
                    TextSpan span = findInSelEngine.Find();
                    if (span.IsEmpty) {
                        break;
                    }
                    count++;
                    findInSelEngine.Replace(span);
                    // Each result points at the start of the match it replaced, as built by
                    // CreateSearchResult.
                    results.Add(CreateSearchResult(span));
                }
                return count;
            }
            finally {
                this.Source.EndUpdate();
            }
        }

        #endregion //ReplaceAll

        #region ReplaceCurrent

        /// <summary>
        /// Replaces the selection only while it still equals the engine's last match, such as right
        /// after Find selected it. Returns false when the editor is read-only, when there is no
        /// earlier match, or when the selection differs.
        /// </summary>
        public virtual bool ReplaceCurrent(IFindReplaceParameters lookIn) {
            string lastMatch = findEngine != null ? findEngine.LastMatch : null;
            if (ReadOnly || string.IsNullOrEmpty(lastMatch) || Selection.IsEmpty || Selection.SelectedText != lastMatch) {
                return false;
            }
            // Marks the selection changes made by the replacement as internal, so
            // OnEditSelectionChanged keeps the session for the next FindNext.
            updatingControl = true;
            try {
                // An empty span makes the provider replace the current selection instead of a
                // located span.
                findEngine.Replace(TextSpan.Empty);
                return true;
            }
            finally {
                updatingControl = false;
            }
        }

        #endregion //ReplaceCurrent

        #region SupportedOperations

        /// <summary>
        /// Find and MarkAll are always offered. Replace is added only when the editor is editable,
        /// and SelectionOnly only while the gutter is visible.
        /// </summary>
        public virtual FindReplaceOperations SupportedOperations {
            get {
                FindReplaceOperations ops = FindReplaceOperations.Find | FindReplaceOperations.MarkAll; 
                if (!ReadOnly) {
                    ops |= FindReplaceOperations.Replace;
                }
                if (Gutter.Visible) {
                    ops |= FindReplaceOperations.SelectionOnly;
                }
                return ops;
            }
        }

        #endregion //SupportedOperations

        #region TargetSelection

        /// <summary>
        /// Gets the selection that custom find implementations should search in.
        /// </summary>
        public virtual ITargetSelection TargetSelection {
            get { return this; }
        }

        /// <summary>
        /// Keeps track of contents where search results have been previously marked.
        /// </summary>
        public virtual void TrackResults(IList<ISearchResult> results) {
            // Passes the results to the source notifier, which only the first edit on a source
            // creates in the constructor.
            noteSink.SetResults(results);
        }

        /// <summary>
        /// Reports empty for non-stream selections and for a selection made by MoveToResult, so a
        /// highlighted match is not treated as the search scope.
        /// </summary>
        bool ITargetSelection.IsEmpty {
            get {
                return Selection.SelectionType != SelectionType.Stream || this.wordSearchRequired || Selection.IsEmpty;
            }
        }

        #endregion // TargetSelection

        #region ContentRect

        public Rectangle ContentRect {
            get {
                return this.Selection.SelectionRect;
            }
        }

        #endregion ContentRect

        #region ScreenRect

        /// <summary>
        /// Screen rectangle of the selection. The lower corner is taken one line below the last
        /// selected line, so the rectangle covers that line's full height.
        /// </summary>
        public Rectangle ScreenRect {
            get {
                Rectangle selRect = this.Selection.SelectionRect;
                Point pt = this.PointToScreen(this.TextToScreen(selRect.Location));
                Point ptTo = this.PointToScreen(this.TextToScreen(new Point(selRect.Right, selRect.Bottom + 1)));
                selRect = new Rectangle(pt.X, pt.Y, ptTo.X - pt.X, ptTo.Y - pt.Y);
                return selRect;
            }
        }

        #endregion ScreenRect

        #region ItemCount

        /// <summary>
        /// This target holds a single searchable item, and NextTarget reports no further target.
        /// </summary>
        public int ItemCount {
            get {
                return 1;
            }
        }

        #endregion ItemCount

        #region NextTarget

        public ITextSearchProvider NextTarget {
            get {
                return null;
            }
        }

        #endregion NextTarget

        #region SearchTarget

        /// <summary>
        /// The edit on the shared source that is currently active, or null when it does not support
        /// text search.
        /// </summary>
        public ITextSearchProvider SearchTarget {
            get {
                return Source.ActiveEdit as ITextSearchProvider;
            }
        }

        #endregion SearchTarget

        #region IIncrementalSearch
        
        /// <summary>
        /// Starts the Incremental Search feature.
        /// </summary>
        /// <param name="lookIn">Context of the incremental search.</param>
        /// <param name="reverse"></param>
        public void StartIncrementalSearch(IFindReplaceParameters lookIn, bool reverse, bool popupFind) {
            // A popup find starts again from the document origin. The search options are reset so
            // that only the direction stays, and then the base incremental mode starts.
            if (popupFind) {
                Position = Point.Empty;
            }
            SearchOptions = SearchOptions.None;
            if (reverse) {
                SearchOptions |= SearchOptions.BackwardSearch;
            }
            this.StartIncrementalSearch(reverse);
        }

        /// <summary>
        /// With no selection, returns the word at the caret, or an empty string when that word
        /// starts with a delimiter. A selection spanning several lines gives an empty string; a
        /// single-line selection gives its text.
        /// </summary>
        public override string GetTextToSearchAtCursor() {
            if (Selection.IsEmpty) {
                string textToSearch = base.GetTextToSearchAtCursor();
                if (textToSearch.Length > 0 && Lines.IsDelimiter(textToSearch[0])) { // Position is space
                    return string.Empty;
                }
                return textToSearch;
            }
            if (Selection.SelectionRect.Top != Selection.SelectionRect.Bottom) {
                return string.Empty;
            }
            return Selection.SelectedText;
        }
        
        /// <summary>
        /// Shows a match: it expands a collapsed outline at the match's first line, scrolls the
        /// match into view, and then either selects it with the caret at its end or places the
        /// caret at its start. updatingControl keeps OnEditSelectionChanged from discarding the
        /// session.
        /// </summary>
        private void MoveToResult(TextSpan span, bool select) {
            updatingControl = true;
            try {
                // Only the outline range at the match's first line is checked and expanded.
                if (this.Outlining.CollapsedCount > 0) {
                    QWhale.Syntax.IOutlineRange ol = this.DisplayLines.GetOutlineRange(span.Top);
                    if (ol != null) {
                        if (!ol.Visible) {
                            ol.Visible = true;
                        }
                    }
                }
                this.ScrollIntoView(span);
                this.Position = select ? span.End : span.Start;
                if (select) {
                    Selection.SetSelection(SelectionType.Stream, new Rectangle(span.Start, span.Size));
                    // Marks the selection as a highlighted match, which affects
                    // ITargetSelection.IsEmpty and GetSearchStart until the user changes the
                    // selection.
                    this.wordSearchRequired = true;
                }
            }
            finally {
                updatingControl = false;
            }
        }

        /// <summary>
        /// Runs one incremental step and updates the status. After a failed step, the next forward
        /// call only refreshes the status and returns true, and a backward call returns false;
        /// neither one searches.
        /// </summary>
        public override bool IncrementalSearch(string incSearchText, bool forward) {
            // An empty search string starts afresh, so an earlier failure must not block it.
            if (string.IsNullOrEmpty(this.IncrementalSearchString)) {
                this.isIncrementalSearchStringSentinel = false;
            }
            if (isIncrementalSearchStringSentinel) {
                if (forward)
                {
                    OnSourceStateChanged(NotifyState.IncrementalSearchChanged, 0, 0);
                    isIncrementalSearchStringSentinel = false;
                    return true;
                }
                return false;
            }

            isIncrementalSearchStringSentinel = false;

            // Start of this step: the base class's stored start when nothing has been typed yet,
            // otherwise the previous match position. It is compared with the new position below to
            // detect wrapping.
            Point incrementalSearchPoint = this.IncrementalSearchString.Length == 0 ? incrSearchPosition : this.SearchPos;

            bool success = base.IncrementalSearch(incSearchText, forward);

            // Copies the incremental string into the find controller's pattern, so both hold the
            // same text.
            IFindReplaceController findController =
                ServiceManager.Container.Resolve<IFindReplaceController>();
            findController.Parameters.Pattern = this.IncrementalSearchString;

            // A wrap is remembered here and shown by OnSourceStateChanged on the next status
            // update.
            if (bottomReached(incrementalSearchPoint)) {
                textPassedEnd = true;
            }
            // A failed step shows the not-found text and returns before raising the state change
            // below, which would overwrite that status.
            if (!success) {
                isIncrementalSearchStringSentinel = true;
                if (ServiceManager.StatusBar != null)
                {
                    ServiceManager.StatusBar.SetText(string.Format(CultureInfo.CurrentCulture, StringsRes.IncrementalSearchStatus + " " + StringsRes.NotFoundStatus, IncrementalSearchString), true);
                    return success;
                }
                else
                {
                    return success;
                }
                
            }
            this.OnSourceStateChanged(NotifyState.IncrementalSearchChanged, 0, 0);
            return success;
        }

        /// <summary>
        /// Does nothing when both ends of the span are visible. Otherwise it scrolls to the start,
        /// but takes the end's column when the end is hidden and the start is not left of the
        /// horizontal origin.
        /// </summary>
        private void ScrollIntoView(TextSpan span) {
            bool isStartVisible = DisplayLines.IsPointVisible(span.Start);
            bool isEndVisible = DisplayLines.IsPointVisible(span.End);
            if (isStartVisible && isEndVisible) {
                return;
            }
            Point point = span.Start;
            if (!isEndVisible) {
                if (span.Start.X >= Scrolling.WindowOriginX) {
                    point.X = span.End.X;
                }
            }
            this.MakeVisible(point, true);
        }
        
        #endregion //IIncrementalSearch

        #region OnEditSelectionChanged

        /// <summary>
        /// Runs the base selection handling first. A change that this class did not make drops the
        /// find session and the highlighted-match mark, so FindNext returns false until the next
        /// Find.
        /// </summary>
        public void OnEditSelectionChanged() {
            base.OnSelectionChanged();
            if (updatingControl) {
                return;
            }

            wordSearchRequired = false;
            lastFindTextLines = null;
            findEngine = null;
        }

        #endregion

        #region CreateFindReplaceEngine

        /// <summary>
        /// A SelectedText search uses the selection provider, reusing the cached one unless a new
        /// search was requested. Every other scope searches the whole text from the point given by
        /// GetSearchStart.
        /// </summary>
        private FindTextByLinesEngine CreateFindReplaceEngine(IFindReplaceParameters parameters, bool isNewSearch) {
            if (isNewSearch) {
                lastFindTextLines = null;
            }

            LookInPlace lookIn = parameters.CurrentLookIn;
            return (lookIn == LookInPlace.SelectedText) ? new FindTextByLinesEngine(lastFindTextLines ?? new FindInSelectionProvider(this), parameters) : 
              new FindTextByLinesEngine(new EditLinesProvider(this), parameters, GetSearchStart(parameters, isNewSearch), isNewSearch);
        }

        /// <summary>
        /// Builds an empty span at the match start, paired with the full text of that line.
        /// </summary>
        private ISearchResult CreateSearchResult(TextSpan span) {
            Point position = span.Start;
            return new SearchResult(this, new TextSpan(position, position), Lines[position.Y]);
        }
        #endregion //CreateFindReplaceEngine

        #region FindIncremental
        /// <summary>
        /// incrSearchFlag is raised only for the Find call and is reset in finally, even if Find
        /// throws.
        /// </summary>
        private bool FindIncremental() {
            incrSearchFlag = true;
            try {
                return this.Find(this.IncrementalSearchString, this.SearchOptions, null);
            }
            finally {
                incrSearchFlag = false;
            }
        }
        #endregion //FindIncremental

        #region GetBeyondEOLPosition
        /// <summary>
        /// With beyond-end-of-line navigation on, the caret can sit past the text, so the point is
        /// clamped to an existing line and to that line's length. For example, (40,3) on a
        /// 12-character line gives (12,3). Without that option the point is returned unchanged.
        /// </summary>
        private Point GetBeyondEOLPosition(Point position) {
            if ((NavigateOptions & NavigateOptions.BeyondEol) == NavigateOptions.None) {
                return position;
            }
            position.Y = Math.Min(position.Y, Lines.Count - 1);
            int length = Lines[position.Y].Length;
            position.X = Math.Min(position.X, length);
            return position;
        }
        #endregion //GetBeyondEOLPosition

        #region GetSearchStart
        /// <summary>
        /// A new search starts at the document origin. After a highlighted match, a NoHighlight
        /// search starts at the selection's start; any other search starts at the clamped caret.
        /// </summary>
        private Point GetSearchStart(IFindReplaceParameters parameters, bool isNewSearch) {
            if (isNewSearch) {
                return Point.Empty;
            }
            if (wordSearchRequired && parameters.Options.HasFlag(FindReplaceOptions.NoHighlight)) {
                return Selection.SelectionRect.Location;
            }
            return GetBeyondEOLPosition(Position);
        }
        #endregion //GetSearchStart

        #region UpdateSearchState

        /// <summary>
        /// Detects a wrap by comparing the step's start point with the new SearchPos. Forward
        /// searches wrap when the start lies after SearchPos, e.g. start (5,10) with new position
        /// (2,3). Backward searches wrap when the start lies before SearchPos, e.g. start (2,3)
        /// with new position (5,10).
        /// </summary>
        private bool bottomReached(Point newPoint) {
            bool backwardSearch = (this.SearchOptions & SearchOptions.BackwardSearch) != 0;
            if (!backwardSearch) {
                if (newPoint.Y > SearchPos.Y) {
                    return true;
                }
                if (newPoint.Y == SearchPos.Y) {
                    return newPoint.X > SearchPos.X;
                }
                return false;
            }

            if (newPoint.Y > SearchPos.Y) {
                return false;
            }
            if (newPoint.Y == SearchPos.Y) {
                return newPoint.X < SearchPos.X;
            }
            return true;
        }

        #endregion //UpdateSearchState

        #region Caret

        /// <summary>
        /// Fires every five seconds and refreshes the caret.
        /// </summary>
        private void CaretTimerTick(object sender, EventArgs e) {
            UpdateCaret();
        }

        #endregion Caret

        #region Scrolling

        /// <summary>
        /// Scrolling variant that gives the splitter buttons images from the shared image list.
        /// </summary>
        private class EditScrolling : Scrolling {
            private int ZoomInImage;
            private int ZoomOutImage;

            /// <summary>
            /// Skips the flat-style update while no owner is attached.
            /// </summary>
            public override void UpdateFlat() {
                if (Owner != null) {
                    base.UpdateFlat();
                }
            }
            public EditScrolling(ISyntaxEdit a) : base(a) {
                ZoomInImage = ServiceManager.Images.GetImageIndex(227);
                this.ZoomOutImage = ServiceManager.Images.GetImageIndex(226);
            }

            /// <summary>
            /// Vertical splitter buttons get the zoom-out image and horizontal ones the zoom-in
            /// image, and each button takes the size of the image list's images.
            /// </summary>
            protected override IScrollingButton CreateSplitterButton(bool isVertical) {
                IScrollingButton button = base.CreateSplitterButton(isVertical);
                button.Button.ImageList = ServiceManager.Images.Images;
                button.Button.ImageIndex = isVertical ? this.ZoomOutImage : this.ZoomInImage;
                button.Button.Height = ServiceManager.Images.ImageSize.Height;
                button.Button.Width = ServiceManager.Images.ImageSize.Width;
                return button;
            }
        }

        /// <summary>
        /// Marks the display lines for update and then refreshes the scroll state.
        /// </summary>
        private void OnScrollingVerticalScroll(object sender, EventArgs e) {
            DisplayLines.UpdateNeeded();
            Scrolling.UpdateScroll(true);
        }

        protected override IScrolling CreateScrolling() {
            return new CustomSyntaxEdit.EditScrolling(this);
        }

        #endregion Scrolling

        #region Overrides

        protected override bool ScaleChildren {
            get { return false; }
        }

        /// <summary>
        /// Selection, display strings, text source and printing are replaced by their custom
        /// variants in these factory overrides.
        /// </summary>
        protected override Selection CreateSelection() {
            return new CustomSelection(this);
        }

        protected override DisplayStrings CreateDisplayStrings() {
            return new CustomDisplayStrings(this, Lines);
        }

        #endregion

        #region CreateSplitEdit

        /// <summary>
        /// The base class builds the new edit through CreateSyntaxEdit, so it is a CustomSyntaxEdit
        /// with the same owner. The code source, lexer, command bar and view settings are then
        /// copied into it.
        /// </summary>
        protected override ISyntaxEdit CreateSplitEdit(bool isVertical) {
            CustomSyntaxEdit syntax = base.CreateSplitEdit(isVertical) as CustomSyntaxEdit;
            syntax.SetCodeSource(this.source);
            syntax.Lexer = this.Lexer;
            syntax.SetCommandBar(commandBar);
            TransferOptions(syntax);
            return syntax;
        }

        /// <summary>
        /// ShowGutter marks the copy's gutter as set explicitly, so UpdateOptions in the split edit
        /// will not change its visibility. UpdateWordWrapOption reads ShowHScroll from the options
        /// service.
        /// </summary>
        private void TransferOptions(CustomSyntaxEdit a) {
            a.Outlining.AllowOutlining = this.Outlining.AllowOutlining;
            a.IsOutliningTouched = this.IsOutliningTouched;
            a.AcceptTabs = this.AcceptTabs;
            a.Source.UndoOptions = this.Source.UndoOptions;
            a.BackColor = this.BackColor;
            a.BorderStyle = this.BorderStyle;
            a.Font = this.Font;
            a.ShowGutter(this.Gutter.Visible);
            a.NavigateOptions = this.NavigateOptions;
            a.Selection.Options = this.Selection.Options;
            a.UpdateWordWrapOption(this.WordWrap);
            a.Gutter.Options = this.Gutter.Options;
            a.ShowLineNumbers = this.ShowLineNumbers;
            a.DoubleBuffer = this.DoubleBuffer;
            a.WhiteSpace.Visible = this.WhiteSpace.Visible;
        }

        #endregion CreateSplitEdit

        #region CreateTextSource

        protected override ITextSource CreateTextSource() {
            return new CustomTextSource();
        }

        #endregion CreateTextSource

        #region Dispose

        /// <summary>
        /// With disposing set, it stops the timer, frees the cached pen, detaches the notifier,
        /// releases the deferred image setup and unsubscribes from style and option events before
        /// the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (timerCaret != null) {
                    timerCaret.Stop();
                    timerCaret.Dispose();
                }
                if (edgePen != null) {
                    edgePen.Dispose();
                    edgePen = null;
                }
                if (noteSink != null) {
                    Source.RemoveNotifier(noteSink);
                    noteSink.Dispose();
                }
                if (setImagesDeferred != null) {
                    setImagesDeferred.Dispose();
                    setImagesDeferred = null;
                }
                var vss = ServiceManager.TryGetService<IVisualStyleService>();
                if (vss != null) {
                    vss.StyleChanged -= OnVisualStyleServiceStyleChanged;
                }

                // The option service is used here only when it is already loaded.
                if (ServiceManager.IsServiceLoaded<IOptionService>()) {
                    ServiceManager.Options.OptionsChanged -= OnOptionsChanged;
                }
            }
            base.Dispose(disposing);
        }

        #endregion //Dispose

        #region DoEditorDragDrop

        /// <summary>
        /// A read-only editor refuses the drop. Otherwise, when the editor is empty (TextLength of
        /// 0 or -1) or Ctrl is held, non-empty text in the CF_EXTENDED_QUERY format replaces the
        /// selection.
        /// </summary>
        protected virtual void DoEditorDragDrop(DragEventArgs e) {
            if (ReadOnly) {
                e.Effect = DragDropEffects.None;//we don't support another operation with readonly editor
                return;
            }
            if (source != null) {
                // Bit 8 of KeyState is the Ctrl key.
                bool ctrlPressed = (e.KeyState & 8) == 8;
                bool isEmptyText = ownerTextEditor.TextLength == 0 || ownerTextEditor.TextLength == -1;
                if ((isEmptyText || ctrlPressed) && Array.IndexOf(e.Data.GetFormats(), "CF_EXTENDED_QUERY") >= 0) {
                    string query = (string)e.Data.GetData("CF_EXTENDED_QUERY");
                    if (!string.IsNullOrEmpty(query)) {
                        Selection.Clear();
                        Selection.SelectedText = query;
                        // The effect is set to None once the text is placed, before
                        // base.OnDragDrop runs.
                        e.Effect = DragDropEffects.None;
                    }
                }
            }
        }

        #endregion DoEditorDragDrop

        #region Event overrides

        protected override void InternalProcessKey(char key) {
            base.InternalProcessKey(key);
            FireKeyAction();
        }

        /// <summary>
        /// When the control belongs to a document, file drops go to DragDropUtils. Any other drop
        /// focuses the editor and then passes through DoEditorDragDrop and the base handler.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e) {
            if (Document == null || !DragDropUtils.DragDropFile(e)) {
                if (CanFocus) {
                    Focus();
                }
                DoEditorDragDrop(e);
                base.OnDragDrop(e);
            }
        }

        /// <summary>
        /// When the control belongs to a document, file drags are left to DragDropUtils; the base
        /// class sees only other data.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e) {
            if (Document == null || !DragDropUtils.CheckFileDrag(e)) {
                base.OnDragOver(e);
            }
        }

        /// <summary>
        /// Unlike OnDragOver, this check also runs when the control has no document.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e) {
            if (!DragDropUtils.CheckFileDrag(e)) {
                base.OnDragEnter(e);
            }
        }

        /// <summary>
        /// The painter takes the new font before the base class reacts to the change.
        /// </summary>
        protected override void OnFontChanged(EventArgs e) {
            Painter.Font = Font;
            base.OnFontChanged(e);
        }

        /// <summary>
        /// Makes the owning editor the active one in the text editor service; the owner is assigned
        /// even when it is null.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) {
            ServiceManager.TextEditors.ActiveEditor = ownerTextEditor;
            base.OnGotFocus(e);
        }

        /// <summary>
        /// In a read-only editor Enter is marked handled; for every other key Handled is set to
        /// false.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            e.Handled = ReadOnly && e.KeyCode == Keys.Return;
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            if (KeyPressing != null) {
                KeyPressing(this, e);
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e) {
            base.OnKeyUp(e);
            // The Apps key opens the command bar one font height below the caret, or at the text
            // area's top-left corner when that point falls outside the text area. The owner is the
            // command target when present.
            if (e.KeyCode == Keys.Apps && commandBar != null) {
                Point point = DisplayToScreen(Position.X, Position.Y);
                point.Y += Font.Height;
                Rectangle textRect = UpdateWindowSizes();
                if (!textRect.Contains(point)) {
                    point = textRect.Location;
                }
                point = PointToScreen(point);
                ICommandTarget target;
                if (ownerTextEditor != null) {
                    target = ownerTextEditor;
                } else {
                    target = this as ICommandTarget;
                }
                commandBar.ShowPopup(point, target);
            }
        }

        /// <summary>
        /// Losing focus ends any incremental search.
        /// </summary>
        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
            if (InIncrementalSearch) {
                FinishIncrementalSearch();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            // Ctrl+click outside the selection selects the word there and puts the selection in
            // the SelectWord state.
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control && !Selection.IsPosInSelection(ScreenToText(e.Location))) {
                Selection.UpdateSelStart(false);
                Selection.SelectWord();
                Selection.StartSelection();
                Selection.SelectionState = SelectionState.SelectWord;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            // A right click focuses the editor and opens the command bar at the cursor position.
            if (commandBar != null && e.Button == MouseButtons.Right) {
                if (CanFocus) {
                    Focus();
                }
                ICommandTarget target;
                if (ownerTextEditor != null) {
                    target = ownerTextEditor;
                } else {
                    target = this as ICommandTarget;
                }
                commandBar.ShowPopup(Cursor.Position, target);
            }
        }

        /// <summary>
        /// Ctrl+wheel changes the font size through ModifyFontSize; otherwise the base class
        /// scrolls.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e) {
            if (!ModifyFontSize(e.Delta)) {
                base.OnMouseWheel(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            // A global WM_SYSCOLORCHANGE flag clears the painter and reloads the font. The first
            // editor that paints after the flag is set also resets it.
            if (ServiceManager.Globals.GetVariableExists("WM_SYSCOLORCHANGE") && (bool)ServiceManager.Globals["WM_SYSCOLORCHANGE"]) {
                Painter.Clear();
                Painter.Font = Font;
                ServiceManager.Globals["WM_SYSCOLORCHANGE"] = false;
            }
            // Shortcut setup waits for a paint where the dialog owner is not the main window, and
            // then runs once.
            if (!shortcutsInitialized && ServiceManager.Windows.DialogOwner.Handle != ServiceManager.MainWindow.Handle) {
                (KeyList as QWhale.Editor.KeyList).InitShortcuts();
                shortcutsInitialized = true;
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Skipped after disposal and while the lexer refresh below is running. A syntax change
        /// hands the lines to the code lexer and updates the delimiters; an incremental-search
        /// change updates the status bar.
        /// </summary>
        protected override void OnSourceStateChanged(NotifyState state, int first, int last) {
            if (IsDisposed || syntaxUpdating) {
                return;
            }
            ICodeLexer codeLexer = Lexer as ICodeLexer;
            if (codeLexer != null && (state & NotifyState.SyntaxChanged) == NotifyState.SyntaxChanged) {
                try {
                    syntaxUpdating = true;
                    codeLexer.SetStrings(Lines);
                    UpdateDelimiters(codeLexer);
                }
                finally {
                    syntaxUpdating = false;
                }
            }
            // The status shows the incremental string, adds the passed-end note once after a wrap,
            // and shows Ready once the search has ended.
            if (ServiceManager.TryGetService<IStatusBarService>() != null && (state & NotifyState.IncrementalSearchChanged) != 0) {
                if (InIncrementalSearch) {
                    string status = string.Format(CultureInfo.CurrentCulture, StringsRes.IncrementalSearchStatus, IncrementalSearchString);
                    if (!textPassedEnd) {
                        ServiceManager.StatusBar.SetText(status);
                    } else {
                        ServiceManager.StatusBar.SetText(status + " " + StringsRes.PassedEnd, true);
                        textPassedEnd = false;
                    }
                } else {
                    ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
                }
            }
            base.OnSourceStateChanged(state, first, last);
        }

        protected override void Select(bool directed, bool forward) {
            // When another edit on the shared source is active, focus goes to that edit instead of
            // this one.
            if (Source.ActiveEdit == this || Source.ActiveEdit == null) {
                base.Select(directed, forward);
                return;
            }
            (Source.ActiveEdit as Control).Select();
        }

        protected override void OnVisibleChanged(EventArgs e) {
            // Visibility changes during disposal are not passed to the base class.
            if (Disposing) {
                return;
            }
            base.OnVisibleChanged(e);
        }

        protected override void WndProc(ref Message m) {
            // For WM_NCPAINT with a single border and a set BorderColor, it draws the border and
            // returns 1 without default painting. The pen is cached and rebuilt only when the
            // color changes. If drawing throws, the exception is traced and default painting runs;
            // the window DC is released in both cases.
            if (m.Msg == WM_NCPAINT && BorderStyle == EditBorderStyle.FixedSingle && BorderColor != Color.Empty) {
                IntPtr dc = OSUtils.GetWindowDC(Handle);
                try {
                    using (Graphics graphics = Graphics.FromHdc(dc)) {
                        if (edgePen == null || edgePen.Color != BorderColor) {
                            if (edgePen != null) {
                                edgePen.Dispose();
                            }
                            edgePen = new Pen(BorderColor);
                        }
                        try {
                            NativeMethods.WINDOWPLACEMENT placement = default(NativeMethods.WINDOWPLACEMENT);
                            UnsafeNativeMethods.GetWindowPlacement(Handle, ref placement);
                            // The size comes from the window's normal-position rectangle. One is
                            // subtracted so the right and bottom edges fall inside the window.
                            graphics.DrawRectangle(edgePen, 0, 0, placement.rcNormalPosition_right - placement.rcNormalPosition_left - 1, placement.rcNormalPosition_bottom - placement.rcNormalPosition_top - 1);
                            m.Result = (IntPtr)1;
                            return;
                        }
                        catch (Exception ex) {
                            Tracer.WriteException(ex);
                        }
                    }
                }
                finally {
                    OSUtils.ReleaseDC(Handle, dc);
                }
            }
            base.WndProc(ref m);
        }

        protected override IPrinting CreatePrinting() {
            return new TextEditorPrintFormOptions(this);
        }

        #endregion

        #region ExecutionPointImages
        /// <summary>
        /// Runs once the debugger service is created. It assigns images from the shared image list
        /// to the debugger line styles that InitImages added. The type parameter is not used.
        /// </summary>
        private void SetDebuggerImages<TService>(TService service) {
            LineStyles[LineStyles.IndexOfName(TextMarkerType.DebuggerCurrentInstructionLineText.ToString())].ImageIndex = ServiceManager.Images.GetImageIndex(222);
            LineStyles[LineStyles.IndexOfName(TextMarkerType.DebuggerInstructionPointerReturnLineText.ToString())].ImageIndex = ServiceManager.Images.GetImageIndex(224);
            LineStyles[LineStyles.IndexOfName(TextMarkerType.DebuggerInstructionPointerFaultText.ToString())].ImageIndex = ServiceManager.Images.GetImageIndex(225);
            LineStyles[LineStyles.IndexOfName(TextMarkerType.DebuggerInstructionPointerInnerFrameText.ToString())].ImageIndex = ServiceManager.Images.GetImageIndex(223);
            LineStyles[LineStyles.IndexOfName(TextMarkerType.ExecutionPointerText.ToString())].ImageIndex = ServiceManager.Images.GetImageIndex(220);
            LineStyles[LineStyles.IndexOfName(TextMarkerType.RunningThreadText.ToString())].ImageIndex = ServiceManager.Images.GetImageIndex(221);
        }
        #endregion //ExecutionPointImages

        #region GutterClick
        /// <summary>
        /// Toggles a breakpoint at column 0 of the line under the mouse, for code editors that have
        /// a document and a registered breakpoint manager.
        /// </summary>
        private void OnGutterClick(object sender, EventArgs e) {
            ICodeEditor editor = ownerTextEditor as ICodeEditor;
            if (editor == null || editor.Document == null || !ServiceManager.IsServiceRegistered<IBreakpointManager>()) {
                return;
            }

            ServiceManager.GetService<IBreakpointManager>();
            Point mousePos = PointToClient(Control.MousePosition);
            int yLoc = ScreenToText(mousePos).Y;

            // Clicks above the first line or below the last line are ignored.
            if (yLoc < 0 || yLoc >= Lines.Count) {
                return;
            }

            if (editor != null) {
                editor.AddRemoveBreakpoint(source.Container, new Point(0, yLoc), true);
            }
        }
        #endregion //GutterClick

        #region KeyAction
        private void FireKeyAction() {
            if (KeyAction != null) {
                KeyAction(this, EventArgs.Empty);
            }
        }
        #endregion //KeyAction

        #region LastForegroundLine
        /// <summary>
        /// Finds the text lines on screen. The first comes from the vertical origin; the loop then
        /// adds one line height for each visible line until the client bottom is reached. With
        /// 16-pixel lines and a bottom of 400 it stops after 25 visible lines, so without collapsed
        /// lines last is first + 24. If the text ends earlier, last equals Lines.Count.
        /// </summary>
        private void LastForegroundLine() {
            Rectangle clientRect = GetClientRect(true);
            firstForegroundLine = DisplayLines.DisplayPointToPoint(0, Scrolling.WindowOriginY).Y;
            int controlHeight = 0;

            for (lastForegroundLine = firstForegroundLine; lastForegroundLine < Lines.Count; lastForegroundLine++) {
                // Collapsed lines are stepped over without adding height.
                if (Outlining.IsVisible(lastForegroundLine)) {
                    controlHeight = controlHeight + Painter.LineHeight;
                    if (controlHeight >= clientRect.Bottom) {
                        break;
                    }
                }
            }
        }
        #endregion //LastForegroundLine
        #region IsForegroundLine
        /// <summary>
        /// Both bounds are inclusive.
        /// </summary>
        private bool IsInForegroundRange(int index) {
            return index >= firstForegroundLine && !(index > lastForegroundLine);
        }
        #endregion //IsForegroundLine

        #region DrawContour
        /// <summary>
        /// Frames a span with the outline from GetMeasurePoints in the given color. Each drawn
        /// segment is excluded from the clip after it is drawn.
        /// </summary>
        private void DrawContour(IPainter painter, TextSpan span, Color highlightFramePenColor) {
            int topline = span.Start.Y;
            int bottomLine = span.End.Y;

            // A span is skipped only when it lies completely above or below the screen range; a
            // span that encloses the whole range is still drawn.
            if (!this.IsInForegroundRange(topline) && !this.IsInForegroundRange(bottomLine)) {
                if (topline > lastForegroundLine || bottomLine < firstForegroundLine) {
                    return;
                }
            }

            painter.ForeColor = highlightFramePenColor;

            Point p1 = TextToScreen(span.Start);
            Point p2 = TextToScreen(span.End);
            // do not show frame near gutters
            p1.X = Math.Max(p1.X, Gutter.Rect.Width);
            p2.X = Math.Max(p2.X, Gutter.Rect.Width);
            // An open-ended span runs to the right edge of the client area.
            if (span.Right == int.MaxValue) {
                p2.X = ClientRect.Right - 1;
            }

            Point[] pts = GetMeasurePoints(p1, p2, painter.LineHeight);
            if (pts == null || pts.Length == 0) {
                return;
            }

            // For a two-line span whose end column is left of its start column, the top and bottom
            // pieces do not overlap, so segments 2 and 6 are cut at the start and end X. When the
            // end column is also not right of the horizontal origin, segments 3 to 6 are skipped.
            bool skip = span.Bottom - span.Top == 1 && span.Right < span.Left;
            bool fullskip = skip && !(span.Right > Scrolling.WindowOriginX);

            for (int count = 0; count < pts.Length; count++) {
                if (fullskip && count > 2 && count < 7) {
                    continue;
                }
                // Segment i joins point i to point i+1; the last segment joins point 7 back to
                // point 0 and closes the outline.
                Point point = pts[count < pts.Length - 1 ? count : 0];
                Point point2 = pts[count < pts.Length - 1 ? count + 1 : count];

                // The endpoints are swapped when needed so the rectangle below has a non-negative
                // size.
                if (point.X > point2.X || point.Y > point2.Y) {
                    point2 = pts[count < pts.Length - 1 ? count : 0];
                    point = pts[count < pts.Length - 1 ? count + 1 : count];
                }

                if (skip && count == 2) {
                    point.X = p1.X;
                } else if (skip && count == 6) {
                    point2.X = p2.X;
                }

                // The excluded rectangle is at least one pixel wide and high.
                Rectangle rectangle = new Rectangle(point.X, point.Y, Math.Max(1, point2.X - point.X + 1), System.Math.Max(1, point2.Y - point.Y + 1));
                painter.DrawLine(point.X, point.Y, point2.X, point2.Y);
                painter.ExcludeClipRect(rectangle);
            }
        }
        #endregion //DrawContour

        #region CustomDrawWave
        /// <summary>
        /// Draws squiggles for the owner's markers on the line being painted. Inside text it draws
        /// wave markers and empty-marker bars; past the end of a line it draws a one-space wave for
        /// wave markers that continue beyond the text.
        /// </summary>
        private void CustomDrawWave(CustomDrawEventArgs e) {
            TextMarkerCollection myMarkers = (TextMarkerCollection)ParentEditor.Markers;
            if (myMarkers == null || myMarkers.Count == 0) {
                return;
            }

            DrawState state = e.DrawState;
            //If DrawState doesn't contain DrawState.Text - no sense to continue
            if ((state & (DrawState.Text | DrawState.BeyondEol)) == DrawState.None) {
                return;
            }

            Point linePoint;
            int lineIndex;
            Rectangle rect;
            if (!WordWrap) {
                linePoint = DisplayLines.DisplayPointToPoint(e.DrawInfo.Char, e.DrawInfo.Line);
                lineIndex = linePoint.Y;
            } else {
                //We need display point to get line index
                linePoint = DisplayLines.DisplayPointToPoint(e.DrawInfo.Char, e.DrawInfo.Line);
                lineIndex = linePoint.Y;
            }
            //Get markers on the line index
            IList<ITextMarker> textMarkers = myMarkers.GetMarkers(lineIndex);
            // Lines that carry no markers end the method here.
            if (textMarkers == null || textMarkers.Count == 0) {
                return;
            }

            if ((state & DrawState.Text) == DrawState.Text) {
                // The markers in this collection are cast to TextMarker. Any other marker type in the
                // list would throw here.
                foreach (TextMarker marker in textMarkers) {
                    rect = GetTextSpanRectangle(marker.TextSpan);
                    DrawWaveForRectangle(e, marker, rect);
                    DrawEmpnyMakerUnderline(e, marker, rect);
                }
            } else if ((state & DrawState.BeyondEol) == DrawState.BeyondEol) {
                foreach (TextMarker marker in textMarkers) {
                    rect = GetTextSpanRectangle(marker.TextSpan);
                    // Draws only on the marker's last display line, and only when the marker ends
                    // after that line's text.
                    if (marker.QWhaleMarkerType == QWhaleMarkerType.WaveLine && e.DrawInfo.Line == rect.Bottom && rect.Right > DisplayLines[e.DrawInfo.Line].Length) {
                        Rectangle rectBeyondEol = new Rectangle(e.Rect.Location, new Size(e.Painter.StringWidth(" "), e.Rect.Height));
                        // When whitespace is shown on the last line, the wave moves left by the
                        // painter's width for '\x0'.
                        if (
                            (bool)ServiceManager.Options.GetValue(OptionGroupId, "ShowWhiteSpaces")
                            && e.DrawInfo.Line == Lines.Count - 1
                        ) {
                            rectBeyondEol.X -= e.Painter.CharWidth('\x0', 1);
                        }
                        e.Painter.DrawWave(rectBeyondEol, GetSquigglyPenColor(marker.MarkerType));
                    }
                }
            }
        }

        /// <summary>
        /// Draws the part of the wave that falls inside the text chunk being painted. rect is in
        /// display columns and lines. For a marker spanning several lines, the first line runs from
        /// the start column to the line's end, the last line starts at column 0, and middle lines
        /// cover the whole line.
        /// </summary>
        private void DrawWaveForRectangle(CustomDrawEventArgs e, TextMarker marker, Rectangle rect) {
            int line = e.DrawInfo.Line;
            if (marker.QWhaleMarkerType != QWhaleMarkerType.WaveLine || line < rect.Top || line > rect.Bottom) {
                return;
            }
            if (rect.Top != rect.Bottom) {
                if (line == rect.Top) {
                    rect.Size = new Size(DisplayLines[line].Length - rect.X, 0);
                } else if (line == rect.Bottom) {
                    rect.Location = new Point(0, rect.Bottom);
                } else {
                    rect = new Rectangle(0, 0, DisplayLines[line].Length, 0);
                }
            }
            // Chunks that lie completely after the marker's end or completely before its start are
            // skipped.
            if (rect.Right < e.DrawInfo.Char) {
                return;
            }
            if (rect.X > e.DrawInfo.Char && rect.X >= e.DrawInfo.Char + e.DrawInfo.Text.Length) {
                return;
            }

            Rectangle waveRect = e.Rect;
            // Recalculate zero based X coordinate to screen based
            if (rect.X > e.DrawInfo.Char) {
                waveRect.X += e.Painter.StringWidth(e.DrawInfo.Text, 0, rect.X - e.DrawInfo.Char);
                waveRect.Width = e.Rect.Width - (waveRect.X - e.Rect.X);
            }

            if (rect.Right < e.DrawInfo.Char + e.DrawInfo.Text.Length) {
                waveRect.Width -= e.Painter.StringWidth(e.DrawInfo.Text, rect.Right - e.DrawInfo.Char, e.DrawInfo.Char + e.DrawInfo.Text.Length - rect.Right);
            }
            e.Painter.DrawWave(waveRect, GetSquigglyPenColor(marker.MarkerType));
        }

        /// <summary>
        /// For an empty-span marker whose line style has LineOnEmptyMarker, draws a one-pixel
        /// vertical bar in the style's back color at the marker's column on its first line.
        /// </summary>
        private void DrawEmpnyMakerUnderline(CustomDrawEventArgs e, TextMarker marker, Rectangle rect) {
            if (!marker.TextSpan.IsEmpty) {
                return;
            }
            int styleIndex = LineStyles.IndexOfName(marker.MarkerType.ToString());
            if (styleIndex < 0) {
                return;
            }
            IEditLineStyle style = LineStyles[styleIndex];
            if ((style.Options & LineStyleOptions.LineOnEmptyMarker) == LineStyleOptions.None) {
                return;
            }
            if (e.DrawInfo.Line == rect.Top) {
                int drawLinePos = e.DrawInfo.Char;
                int drawLineLen = e.DrawInfo.Text.Length;
                // The bar sits at the chunk's left edge when the marker is at the chunk start, or
                // after the measured width of the characters before it when the marker falls
                // inside the chunk.
                if (drawLinePos == rect.Left) {
                    e.Painter.DrawLine(e.Rect.X, e.Rect.Top, e.Rect.X, e.Rect.Bottom, style.BackColor, 1, DashStyle.Solid);
                } else if (drawLinePos < rect.Left && drawLinePos + drawLineLen > rect.Left) {
                    int width = e.Painter.StringWidth(e.DrawInfo.Text, 0, rect.Left - drawLinePos);
                    int x = e.Rect.X + width;
                    e.Painter.DrawLine(x, e.Rect.Top, x, e.Rect.Bottom, style.BackColor, 1, DashStyle.Solid);
                }
            }
        }

        #endregion //CustomDrawWave

        #region DrawBeyondEOL
        /// <summary>
        /// Draws the word-wrap arrow in the whitespace symbol color, in the space cleared by
        /// WhiteSpaceCustomDraw, and clears the flag so one arrow is drawn per cleared symbol.
        /// </summary>
        private void DrawBeyondEOL(CustomDrawEventArgs args) {
            if ((args.DrawState & DrawState.BeyondEol) == DrawState.None || !isEncounteredBeyondEOL) {
                return;
            }
            isEncounteredBeyondEOL = false;
            //Draw Arrow
            int rmWidth = args.Rect.Height;
            // The arrow is one and a half font widths wide, capped at the rect height. For
            // example, width 8 and height 16 give 12, placed 13 pixels in from the right and 5
            // below the top.
            int edgeWidth = Math.Min(args.Painter.FontWidth * 3 >> 1, rmWidth);
            int edgeX = args.Rect.Right - edgeWidth - 1;
            int edgeY = args.Rect.Top + (rmWidth >> 1) - (edgeWidth >> 2);
            CalculateEdgePoints(edgeWidth);
            args.Painter.BackColor = args.Painter.ForeColor = WhiteSpace.SymbolColor;
            // Points 3 onward form the stem and the curve; each pair is drawn from left to right.
            for (int i = 3; i < edgePoints.Length - 1; i++) {
                Point point1 = new Point(edgeX + edgePoints[i].X, edgeY + edgePoints[i].Y);
                Point point2 = new Point(edgeX + edgePoints[i + 1].X, edgeY + edgePoints[i + 1].Y);
                if (point1.X <= point2.X) {
                    args.Painter.DrawLine(point1.X, point1.Y, point2.X, point2.Y);
                } else {
                    args.Painter.DrawLine(point2.X, point2.Y, point1.X, point1.Y);
                }
            }
            // Points 0 to 2 form the filled arrow head.
            Point[] polygonPoints = new Point[] {
                 new Point(edgeX + edgePoints[0].X, edgeY + edgePoints[0].Y),
                 new Point(edgeX + edgePoints[1].X, edgeY + edgePoints[1].Y), 
                 new Point(edgeX + edgePoints[2].X, edgeY + edgePoints[2].Y)
            };
            args.Painter.DrawPolygon(polygonPoints, args.Painter.BackColor);
        }
        #endregion //DrawBeyondEOL

        #region GetMeasurePoints
        /// <summary>
        /// Builds the eight corners of a contour from the span's start and end screen points, or
        /// returns null when the two points are equal. On one line it is a rectangle one line high:
        /// (100,20) to (180,20) with offset 16 gives corners at x 100 and 180 and at y 20 and 36.
        /// Across several lines, the top edge runs to the right bound and the bottom edge back to
        /// the gutter.
        /// </summary>
        private Point[] GetMeasurePoints(Point point1, Point point2, int offset) {
            if (point1 == point2) {
                return null;
            }
            int gutterWidth = Gutter.Rect.Width;
            int rightBound = ClientRect.Right - 1;
            bool sameLine = point1.Y == point2.Y;
            // When the span ends at the first text column, the bottom stays at that line's top, so
            // the empty last line is not enclosed.
            bool lastPointIsOnFirstColumn = point2.X == gutterWidth;
            return new Point[] {
                point1,
                new Point(sameLine ? point2.X : rightBound, point1.Y),
                new Point(sameLine ? point2.X : rightBound, point2.Y),
                point2,
                new Point(point2.X, lastPointIsOnFirstColumn ? point2.Y : point2.Y + offset),
                new Point(sameLine? point1.X : gutterWidth, lastPointIsOnFirstColumn? point2.Y : point2.Y + offset),
                new Point(sameLine? point1.X : gutterWidth, point1.Y + offset),
                new Point(point1.X, point1.Y + offset)
            };
        }
        #endregion //GetMeasurePoints

        #region GetSquigglyPenColor
        /// <summary>
        /// Syntax and semantic errors use the active color, and every other marker uses the
        /// inactive one.
        /// </summary>
        private Color GetSquigglyPenColor(TextMarkerType markerType) {
            switch (markerType) {
                case TextMarkerType.SemanticError:
                case TextMarkerType.SyntaxError:
                    return borderColorActive;

                default:
                    return borderColorInactive;
            }
        }
        #endregion //GetSquigglyPenColor

        #region GetTextSpanRectangle
        /// <summary>
        /// Converts a text span into display coordinates: X and Y are the start column and line,
        /// and Right and Bottom are the end column and line.
        /// </summary>
        private Rectangle GetTextSpanRectangle(TextSpan span) {
            Point topLeft = DisplayLines.PointToDisplayPoint(span.Left, span.Top);
            Point bottomRight = DisplayLines.PointToDisplayPoint(span.Right, span.Bottom);
            return new Rectangle(topLeft, new Size(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
        }
        #endregion //GetTextSpanRectangle

        #region OnCustomDraw
        /// <summary>
        /// In the before stage, a line-highlight pass with a transparent painter fore color is
        /// suppressed, wrap symbols are blanked, and the control pass draws contours. In the after
        /// stage, it draws the block-selection edge and the wrap arrow, plus the owner's markers
        /// when there is an owner.
        /// </summary>
        private void OnCustomDraw(object sender, CustomDrawEventArgs e) {
            switch (e.DrawStage) {
                case DrawStage.Before: {
                        if (e.DrawState.HasFlag(DrawState.LineHighlight)) {
                            if (Painter.ForeColor == Color.Transparent) {
                                e.Handled = true;
                            }
                        } else {
                            if (WhiteSpaceCustomDraw(e)) {
                                break;
                            }
                            if (e.DrawState == DrawState.Control && this.ShowContours) {
                                IList<TextSpan> contours = source.Contours;
                                // The screen range must be current before DrawContour tests spans
                                // against it.
                                LastForegroundLine();
                                if (contours != null && contours.Count > 0) {
                                    foreach (TextSpan span in contours) {
                                        DrawContour(e.Painter, span, selectMarkerColor);
                                    }
                                }
                            }
                        }
                        break;
                    }

                case DrawStage.After: {
                        FillSpace();
                        DrawBeyondEOL(e);
                        if (ownerTextEditor != null) {
                            CustomDrawWave(e);
                        }
                        break;
                    }
            }
        }
        #endregion //OnCustomDraw

        #region FillSpace
        /// <summary>
        /// For non-stream selections more than one pixel tall, draws a vertical line in the
        /// selection color at the selection's left edge. That edge is computed from columns and
        /// lines multiplied by the font size, and nothing is drawn when it lies left of the text
        /// area.
        /// </summary>
        private void FillSpace() {
            Rectangle r = this.UpdateWindowSizes();
            int count = this.Selection.SelectedCount();
            Point a = new Point(r.X + (Selection.SelectionRect.X - Scrolling.WindowOriginX) * Painter.FontWidth, r.Y + (Selection.SelectionRect.Y - Scrolling.WindowOriginY) * Painter.FontHeight);
            Point b = new Point(a.X, a.Y + count * Painter.FontHeight);

            if ((a.X >= r.X) && ((b.Y - a.Y > 1) && (Selection.SelectionType != SelectionType.Stream))) {
                Painter.DrawLine(a.X, a.Y, b.X, b.Y, Selection.BackColor, 0, DashStyle.Solid);
            }

        }
        #endregion // FillSpace

        #region CalculateEdgePoints
        /// <summary>
        /// Rebuilds the arrow outline only when the size changes. For size 12 the head is (3,6),
        /// (6,3), (6,9); the polyline is (0,0), (9,0), the curve points (11,2) and (11,4), then
        /// (9,6) and (6,6).
        /// </summary>
        private void CalculateEdgePoints(int size) {
            if (this.prevEdgeSize == size) {
                return;
            }
            prevEdgeSize = size;

            int originalHalfSize = size >> 2;
            int edgeMiddlePos = size >> 1;
            int edgeRightPos = size * 3 >> 2;
            // Uses at least two curve points, so the array always has at least nine entries.
            int halfPointsCount = Math.Max(2, (originalHalfSize + 1) >> 1);

            int destPos = 0;
            edgePoints = new Point[halfPointsCount + 7];
            edgePoints[destPos++] = new Point(originalHalfSize, edgeMiddlePos);
            edgePoints[destPos++] = new Point(edgeMiddlePos, originalHalfSize);
            edgePoints[destPos++] = new Point(edgeMiddlePos, edgeRightPos);
            edgePoints[destPos++] = new Point(0, 0);
            edgePoints[destPos++] = new Point(edgeRightPos, 0);

            double angle = Math.PI / (halfPointsCount + 1d);
            double x0 = originalHalfSize;
            for (int i = 1; i <= halfPointsCount; ++i) {
                double newAngle = i * angle;
                edgePoints[destPos++] = new Point(edgeRightPos + (int)(Math.Sin(newAngle)*x0), originalHalfSize - (int)(Math.Cos(newAngle)*x0));
            }

            edgePoints[destPos++] = new Point(edgeRightPos, edgeMiddlePos);
            edgePoints[destPos++] = new Point(edgeMiddlePos, edgeMiddlePos);
        }
        #endregion //CalculateEdgePoints

        #region WhiteSpaceCustomDraw
        /// <summary>
        /// Blanks whitespace chunks that start with the wrap symbol and marks them handled, and
        /// sets the flag so the after stage draws the arrow. Returns true when it did this.
        /// </summary>
        private bool WhiteSpaceCustomDraw(CustomDrawEventArgs e) {
            if ((e.DrawState & DrawState.WhiteSpace) == DrawState.WhiteSpace &&
                e.DrawInfo.Text[0] == EditConsts.WordWrapSymbol) {
                isEncounteredBeyondEOL = true;
                e.Painter.FillRectangle(e.Rect);
                e.Handled = true;
                return true;
            }
            return false;
        }
        #endregion //WhiteSpaceCustomDraw

        #region InitMarkerIndices
        /// <summary>
        /// The table is sized by the enum's largest value, so any value up to that maximum is a
        /// valid index. Names without a matching line style stay at -1.
        /// </summary>
        private void InitMarkerIndices() {
            Type type = typeof(TextMarkerType);
            string[] names = System.Enum.GetNames(type);
            Array values = System.Enum.GetValues(type);

            //Determine max value in enum for the array size
            int maxVal = 0;
            for (int j = 0; j < values.Length; j++) {
                int val = (int)values.GetValue(j);
                if (val > maxVal) {
                    maxVal = val;
                }
            }
            markerTypeTable = new int[maxVal + 1];
            for (int i = 0; i < markerTypeTable.Length; i++) {
                markerTypeTable[i] = -1;
            }

            for (int i = 0; i < names.Length; i++) {
                String name = names[i];
                int index = LineStyles.IndexOfName(name);
                if (index >= 0) {
                    int val = (int)values.GetValue(i);
                    markerTypeTable[val] = index;
                }
            }
        }
        #endregion

        #region UpdateColorizer
        /// <summary>
        /// Style modifier called for each line. It asks the owner's Colorizer for a marker type;
        /// when that type is not Other and falls inside the table, prevState becomes that type's
        /// line style index, which may be -1. Without a colorizer, prevState is left unchanged.
        /// </summary>
        private void UpdateColorizer(int line, int state, ref int prevState) {
            ICustomizableTextEditor editor = ownerTextEditor as ICustomizableTextEditor;
            if (editor == null) {
                return;
            }
            if (editor.Colorizer == null) {
                return;
            }

            TextMarkerType newstate = TextMarkerType.Other;
            editor.Colorizer(line, state, ref newstate);
            int newStateInt = (int)newstate;
            if (newstate != TextMarkerType.Other && newStateInt >= 0 && newStateInt < markerTypeTable.Length) {
                prevState = markerTypeTable[newStateInt];
            }
        }
        #endregion //UpdateColorizer

        #region OnScrollingHorizontalScroll
        void OnScrollingHorizontalScroll(object sender, EventArgs e) {
            if (ShowContours) {
                Invalidate();
            }
        }
        #endregion //OnScrollingHorizontalScroll

        #region OnVisualStyleServiceStyleChanged
        private void OnVisualStyleServiceStyleChanged(object sender, System.EventArgs e) {
            this.UpdateColors((IVisualStyleService)sender);
            UpdateOptions();
        }
        #endregion //OnVisualStyleServiceStyleChanged

        #region UpdateColors
        /// <summary>
        /// One skin color serves as the gutter pen, the outline color and the border.
        /// ownerBackColor keeps the editor background for options whose color is Transparent.
        /// </summary>
        private void UpdateColors(IVisualStyleService service) {
            IGutter gutter = Gutter;
            gutter.PenColor =
            Outlining.OutlineColor =
            this.BorderColor = service.GetColor(SkinColors.TabLabelDark);
            gutter.BrushColor = service.GetColor(SkinColors.Background);
            gutter.LineNumbersBackColor = service.GetColor(SkinColors.EditorBackground);
            ForeColor = service.GetColor(SkinColors.Foreground);
            BackColor = ownerBackColor = service.GetColor(SkinColors.EditorBackground);
            ((ICodeCompletionWindow)CodeCompletionHint).PopupControl.BackColor = service.GetColor(SkinColors.Background);
            // The inactive squiggle color switches to a lighter blue on dark themes.
            borderColorInactive = service.IsDark ? Color.SkyBlue : Color.Navy;
        }
        #endregion //UpdateColors

        #region ModifyFontSize
        /// <summary>
        /// Acts only when Ctrl alone is held. A positive delta grows the font by one point up to
        /// 24, a negative delta shrinks it down to 6, and zero restores the default. The size is
        /// changed in the option group, not on this control's Font, and true tells OnMouseWheel
        /// that the wheel was used.
        /// </summary>
        internal bool ModifyFontSize(int delta) {
            if (Control.ModifierKeys == Keys.Control) {
                IOptionService options = ServiceManager.GetService<IOptionService>();
                IEditorStylesOptionGroup output = (IEditorStylesOptionGroup)options.StartEditGroup(this.OptionGroupId);
                if (output != null) {
                    if (delta > 0) {
                        if (output.FontSize < 24) {
                            output.FontSize += 1;
                        }
                    } else if (delta < 0) {
                        if (output.FontSize > 6) {
                            output.FontSize -= 1;
                        }
                    } else {
                        output.FontSize = TextElement.DefaultFontSize;
                    }
                    options.FinishEditGroup(this.OptionGroupId, true);
                    return true;
                }
            }
            return false;
        }
        #endregion //ModifyFontSize

        #region Options

        /// <summary>
        /// Toggles the line-number flag in the gutter options and then reruns word wrap.
        /// </summary>
        internal bool ShowLineNumbers {
            get {
                return (Gutter.Options & GutterOptions.PaintLineNumbers) == GutterOptions.PaintLineNumbers;
            }
            set {
                if (value) {
                    Gutter.Options |= GutterOptions.PaintLineNumbers;
                } else {
                    Gutter.Options &= ~GutterOptions.PaintLineNumbers;
                }
                ((IWordWrap)DisplayLines).UpdateWordWrap();
            }
        }

        /// <summary>
        /// Word wrap resets horizontal scrolling and hides the horizontal bar even when ShowHScroll
        /// is on.
        /// </summary>
        internal void UpdateWordWrapOption(bool value) {
            WordWrap = value;
            if (WordWrap) {
                Scrolling.WindowOriginX = 0;
                DisplayLines.UpdateNeeded();
            }
            Scrolling.BeginUpdate();
            try {
                UpdateShowHorizontal((bool)ServiceManager.Options.GetValue(OptionGroupId, "ShowHScroll") && !WordWrap);
            }
            finally {
                Scrolling.EndUpdate();
            }
        }

        /// <summary>
        /// When highlighting is on, the line color and a version of the element's back color with
        /// alpha 50 come from HighlightCurrentLineColor. A Transparent back color gives
        /// Color.Empty.
        /// </summary>
        internal void HighlightCurrentLine(bool highlight, SortedList<string, ColoredElement> elements) {
            if (highlight) {
                LineSeparator.Options |= SeparatorOptions.HighlightCurrentLine;
                if (elements != null && elements.ContainsKey("HighlightCurrentLineColor")) {
                    LineSeparator.LineColor = elements["HighlightCurrentLineColor"].ForeColor;
                    Color backColor = elements["HighlightCurrentLineColor"].BackColor;
                    LineSeparator.HighlightBackColor = backColor == Color.Transparent ? Color.Empty : Color.FromArgb(50, backColor);
                }
            } else {
                LineSeparator.Options &= ~SeparatorOptions.HighlightCurrentLine;
            }
        }

        /// <summary>
        /// After this call, UpdateOptions stops applying ShowIndicatorMargin to this edit.
        /// </summary>
        public void ShowGutter(bool visible) {
            showGutterTouched = true;
            Gutter.Visible = visible;
        }

        #endregion

        #region UpdateOptions
        /// <summary>
        /// Guards against nested UpdateOptions calls, including the one made through
        /// UpdateDelimiters.
        /// </summary>
        private bool optionsUpdating = false;
        /// <summary>
        /// Applies the option group inside a source update: style colors, line numbers, whitespace,
        /// braces, the selected-line style and word wrap. Except for inplaced editors without a
        /// lexer, it then applies font, gutter, indentation, tabs, scroll bars and marker colors.
        /// The finally block reruns word wrap, ends the update and repaints, even after the early
        /// return.
        /// </summary>
        internal void UpdateOptions() {
            if (optionsUpdating) {
                return;
            }
            IOptionGroup optionGroup = ServiceManager.Options.GetOptionGroup(OptionGroupId);
            optionsUpdating = true;
            Source.BeginUpdate();
            // FontColorsOptions must exist. SelectedLine and Code are read without a key check, so
            // the group has to contain them.
            SortedList<String, ColoredElement> elements = (SortedList<String, ColoredElement>)optionGroup.GetValue("FontColorsOptions");
            try {
                TextEditor texteditor = ownerTextEditor as TextEditor;

                if (Lexer != null) {
                    ILexScheme scheme = Lexer.Scheme;
                    for (int i = 0; i < scheme.Styles.Count; i++) {
                        if (elements.ContainsKey(scheme.Styles[i].Name)) {
                            TextElement element = (TextElement)elements[scheme.Styles[i].Name];
                            if ((element.EnabledControls & TextElementControls.ForeColor) == TextElementControls.ForeColor) {
                                // Transparent means the style has no override of its own and is
                                // stored as Color.Empty.
                                scheme.Styles[i].ForeColor = element.ForeColor != Color.Transparent ? element.ForeColor : Color.Empty;
                            }
                            if ((element.EnabledControls & TextElementControls.FontStyles) == TextElementControls.FontStyles) {
                                scheme.Styles[i].FontStyle = element.FontStyle;
                            }
                            if ((element.EnabledControls & TextElementControls.BackColor) == TextElementControls.BackColor) {
                                scheme.Styles[i].BackColor = element.BackColor != Color.Transparent ? element.BackColor : Color.Empty;
                            }
                        }
                    }
                }
                if (elements.ContainsKey("LineNumbers") && elements["LineNumbers"] != null) {
                    TextElement lineNumbers = (TextElement)elements["LineNumbers"];
                    Gutter.LineNumbersForeColor = lineNumbers.ForeColor;
                    // A Transparent line-number background falls back to the editor background.
                    Gutter.LineNumbersBackColor = lineNumbers.BackColor != Color.Transparent ? lineNumbers.BackColor : ownerBackColor;
                }
                if (elements.ContainsKey("Whitespace") && elements["Whitespace"] != null) {
                    TextElement whiteSpace = (TextElement)elements["Whitespace"];
                    WhiteSpace.SymbolColor = whiteSpace.ForeColor;
                }
                if (elements.ContainsKey("BraceMatching") && elements["BraceMatching"] != null) {
                    TextElement bm = (TextElement)elements["BraceMatching"];
                    Braces.BackColor = bm.BackColor;
                    Braces.FontStyle = bm.FontStyle;
                }
                // Copies the SelectedLine element's colors into the line style of the same name.
                TextElement errorElement = (TextElement)elements["SelectedLine"];
                foreach (IEditLineStyle myLineStyle in base.LineStyles) {
                    if (myLineStyle.Name == "SelectedLine") {
                        myLineStyle.ForeColor = errorElement.ForeColor;
                        myLineStyle.BackColor = errorElement.BackColor;
                        break;
                    }
                }

                // Editors that override a property through IsPropertyCustomized keep their own setting for it. The
                // shared option value is applied only where there is no override.
                if (texteditor == null || !texteditor.IsPropertyCustomized("WordWrap")) {
                    WordWrap = (bool)optionGroup.GetValue("WordWrap");
                    if (WordWrap) {
                        // A wrapped view has no horizontal offset, so the origin is reset.
                        Scrolling.WindowOriginX = 0;
                    }
                }
                // Inplaced editors without a lexer stop here; the finally block still runs.
                if (ownerTextEditor != null && (bool)ownerTextEditor.GetProperty("Inplaced") && this.Lexer == null) {
                    return;
                }

                if (texteditor != null) {
                    texteditor.ShowNavigationBar = (bool)optionGroup.GetValue("ShowNavigationBar");
                    texteditor.HideNavigationBarIfEmpty = (bool)optionGroup.GetValue("HideNavigationBarIfEmpty");
                }
                
                if (texteditor == null || !texteditor.IsPropertyCustomized("Font")) {
                    TextElement codeElement = (TextElement)elements["Code"];
                    this.ForeColor = codeElement.ForeColor;
                    WinUtils.FixFPU();
                    // A new Font is created only when the name, size or style differs.
                    if (Font.FontFamily.Name != codeElement.FontName || this.Font.Size != codeElement.FontSize || this.Font.Style != codeElement.FontStyle) {
                        this.Font = new Font(codeElement.FontName, codeElement.FontSize, codeElement.FontStyle);
                    }
                    this.BackColor = codeElement.BackColor != Color.Transparent ? codeElement.BackColor : ownerBackColor;
                }

                if (texteditor == null || !texteditor.IsPropertyCustomized("ShowLineNumbers")) {
                    ShowLineNumbers = (bool)optionGroup.GetValue("ShowLineNumbers");
                }
                if (texteditor == null || !texteditor.IsPropertyCustomized("ViewWhiteSpaces")) {
                    WhiteSpace.Visible = (bool)optionGroup.GetValue("ShowWhiteSpaces");
                }
                // Gutter visibility follows the option only until ShowGutter has been called.
                if (!showGutterTouched) {
                    Gutter.Visible = (bool)optionGroup.GetValue("ShowIndicatorMargin");
                }
                UpdateIndentStyle((int)optionGroup.GetValue("IndentStyle"));
                // Sets a single tab stop from TabSize. Turning KeepTabs off makes indentation use
                // spaces.
                Lines.TabStops = new Int32[] { (int)optionGroup.GetValue("TabSize") };
                UpdateVirtualSpacePosOption((bool)optionGroup.GetValue("VirtualWhitespace"));
                bool bracketMatching = (bool)optionGroup.GetValue("BracketMatching");
                this.ShowBracketHighlighting(bracketMatching);
                Lines.UseSpaces = !(bool)optionGroup.GetValue("KeepTabs");
                if (texteditor == null || !texteditor.IsPropertyCustomized("HighlightCurrentLine"))
                {
                    HighlightCurrentLine((bool)optionGroup.GetValue("HighlightCurrentLine"), elements);
                }
                Scrolling.BeginUpdate();
                try {
                    bool horizontalScroll = (bool)optionGroup.GetValue("ShowHScroll");
                    UpdateShowHorizontal(horizontalScroll && !WordWrap);
                    UpdateShowVertical((bool)optionGroup.GetValue("ShowVScroll"));
                }
                finally {
                    Scrolling.EndUpdate();
                }

                // Marker line styles take their colors only when the lexer is a syntax parser.
                // Bordered elements also set the pen color.
                if (Lexer is ISyntaxParser) {
                    for (int i = 0; i < LineStyles.Count; i++) {
                        if (elements.ContainsKey(LineStyles[i].Name)) {
                            TextElement element = (TextElement)elements[LineStyles[i].Name];
                            LineStyles[i].ForeColor = element.ForeColor;
                            LineStyles[i].BackColor = element.BackColor;
                            if (element.Bordered) {
                                LineStyles[i].PenColor = element.ForeColor;
                            }
                        }
                    }
                    if (elements.ContainsKey("Select Marker") && elements["Select Marker"] != null) {
                        selectMarkerColor = ((TextElement)elements["Select Marker"]).ForeColor;
                    }
                }
            }
            finally {
                // Word wrap is rerun before the update ends, so the new font and options are
                // reflected in the wrapped lines.
                if (WordWrap) {
                    UpdateWordWrap();
                }
                this.Source.EndUpdate();
                Invalidate();
                optionsUpdating = false;
            }
        }

        /// <summary>
        /// Only changes to this editor's own group trigger a reload.
        /// </summary>
        private void OnOptionsChanged(object sender, OptionsChangedEventArgs e) {
            if (e.OptionGroupId == OptionGroupId) {
                UpdateOptions();
            }
        }
        /// <summary>
        /// Turning highlighting off also removes any brace highlight already shown.
        /// </summary>
        private void ShowBracketHighlighting(bool pshowBracketHighlighting) {
            if (pshowBracketHighlighting) {
                Braces.BracesOptions = BracesOptions.HighlightBounds;
            } else {
                Braces.BracesOptions = BracesOptions.None;
                Braces.UnhighlightBraces();
            }
        }
        #endregion //UpdateOptions

        #region UpdateShowingScrollBars
        /// <summary>
        /// Both flags give both bars forced, one flag forces only that bar, and neither flag gives
        /// no bars.
        /// </summary>
        private void UpdateShowingScrollBars() {
            if (bOptHScroll && bOptVScroll) {
                Scrolling.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            } else if (bOptHScroll) {
                Scrolling.ScrollBars = RichTextBoxScrollBars.ForcedHorizontal;
            } else if (bOptVScroll) {
                Scrolling.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            } else {
                Scrolling.ScrollBars = RichTextBoxScrollBars.None;
            }
        }
        #endregion //UpdateShowingScrollBars

        #region UpdateShowHorizontal
        private void UpdateShowHorizontal(bool value) {
            bOptHScroll = value;
            UpdateShowingScrollBars();
        }
        #endregion //UpdateShowHorizontal

        #region UpdateIndentStyle
        /// <summary>
        /// 1 gives auto indent with jump, 2 adds smart indent, and any other value turns indenting
        /// off.
        /// </summary>
        private void UpdateIndentStyle(int indentStyle) {
            switch (indentStyle) {
                case 1:
                    IndentOptions = IndentOptions.AutoIndent | IndentOptions.JumpToIndent;
                    break;
                case 2:
                    IndentOptions = IndentOptions.AutoIndent | IndentOptions.SmartIndent | IndentOptions.JumpToIndent;
                    break;
                default:
                    IndentOptions = IndentOptions.None;
                    break;
            }
        }
        #endregion //UpdateIndentStyle

        #region UpdateShowVertical
        private void UpdateShowVertical(bool value) {
            bOptVScroll = value;
            UpdateShowingScrollBars();
            // When vertical bars are on and the owner's ScrollBars property includes
            // ShowScrollBlock, the vertical bar is placed on the left.
            if (bOptVScroll && ownerTextEditor != null && ownerTextEditor.IsPropertySupported("ScrollBars") && (((Devart.Shell.ScrollBars)ownerTextEditor.GetProperty("ScrollBars")) & Devart.Shell.ScrollBars.ShowScrollBlock) != 0) {
                Scrolling.Options |= ScrollingOptions.LeftVerticalScroll;
            }
        }
        #endregion //UpdateShowVertical

        #region UpdateVirtualSpacePosOption
        /// <summary>
        /// Virtual whitespace lets the caret move past line ends; GetBeyondEOLPosition clamps
        /// search starts for this case.
        /// </summary>
        private void UpdateVirtualSpacePosOption(bool value) {
            if (value) {
                NavigateOptions = NavigateOptions | NavigateOptions.BeyondEol;
            } else {
                NavigateOptions = NavigateOptions & (~NavigateOptions.BeyondEol);
            }
        }
        #endregion //UpdateVirtualSpacePosOption
        #region UpdateWindowSizes
        /// <summary>
        /// Text area in client coordinates. The height loses the horizontal bar, X moves right by
        /// the non-text width on the left and back by the vertical bar's width when it is visible,
        /// and the width is the text width.
        /// </summary>
        private Rectangle UpdateWindowSizes() {
            Rectangle rectangle = ClientRectangle;
            if (Scrolling.HorzScrollbarVisible) {
                rectangle.Height -= this.Scrolling.HScrollBar.Height;
            }
            rectangle.X += rectangle.Width - GetClientWidth(false);
            if (Scrolling.VertScrollbarVisible) {
                rectangle.X -= this.Scrolling.VScrollBar.Width;
            }
            rectangle.Width = GetClientWidth(false);
            return rectangle;
        }
        #endregion //UpdateWindowSizes
        #region UpdateDelimiters
        /// <summary>
        /// Sets the line delimiters from the lexer, reloads options for that lexer, and turns
        /// outlining on unless it was set explicitly.
        /// </summary>
        private void UpdateDelimiters(ICodeLexer myLexer) {
            IList<char> chars = myLexer.GetSupportedDelimiters(EditConsts.DefaultDelimiters);
            if (chars != null) {
                char[] delimiters = new char[chars.Count];
                chars.CopyTo(delimiters, 0);
                this.Lines.Delimiters = delimiters;
            }
            UpdateOptions();
            if (!isOutliningTouched) {
                Outlining.AllowOutlining = true;
                Outlining.OutlineOptions = OutlineOptions.DrawLines | OutlineOptions.DrawButtons | OutlineOptions.ShowHints;
            }
        }
        #endregion //UpdateDelimiters
        #region InitEdit
        /// <summary>
        /// Starting state before any options are read: single border, hidden gutter with bookmarks
        /// and line modificators, a 9.75-point monospace font, outlining off, grouped undo, no
        /// built-in menu, and smooth scrolling with both bars forced.
        /// </summary>
        private void InitEdit() {
            BorderStyle = EditBorderStyle.FixedSingle;
            Braces.BracesOptions = BracesOptions.None;
            Gutter.Visible = false;
            Gutter.Options = GutterOptions.PaintBookMarks | GutterOptions.PaintLineModificators;
            Gutter.Width = WinUtils.Scale(20);
            WinUtils.FixFPU();
            Font = new Font(VisualStyleConstants.FontMonotype.FontFamily, 9.75f);
            NavigateOptions = NavigateOptions.UpAtLineBegin | NavigateOptions.DownAtLineEnd | NavigateOptions.MoveOnRightButton;
            Outlining.AllowOutlining = false;
            Source.UndoOptions |= UndoOptions.SaveInGroups;
            Source.UndoOptions |= UndoOptions.GroupPrint;
            UseDefaultMenu = false;
            Scrolling.BeginUpdate();
            try {
                Scrolling.DefaultHorzScrollSize = 0;
                Scrolling.Options = ScrollingOptions.SmoothScroll;
                Scrolling.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            } finally {
                Scrolling.EndUpdate();
            }
        }
        #endregion //InitEdit
        #region InitImages
        /// <summary>
        /// Adds the named line styles that markers, InitMarkerIndices and UpdateColorizer look up
        /// by name. Debugger styles are added only for code editors with a registered debugger
        /// service, and their images are set later, when that service is created.
        /// </summary>
        private void InitImages() {
            Gutter.Images = ServiceManager.Images.Images.Images as ImageList;
            this.Gutter.BookMarkImageIndex = ServiceManager.Images.GetImageIndex(200);
            // Standart text styles
            LineStyles.AddLineStyle(TextMarkerType.Other.ToString()                                  , Color.Empty, Color.Empty                       , Color.Empty                       , -1, LineStyleOptions.None);
            LineStyles.AddLineStyle(TextMarkerType.ErrorText.ToString()                              , Color.FromArgb(255, 219, 163), Color.FromArgb(51, 153, 255),  Color.Empty                       , -1, LineStyleOptions.BeyondEol);
            LineStyles.AddLineStyle(TextMarkerType.UserErrorText.ToString()                          , Color.Empty                  , Color.LightSalmon              , BorderColor                       , -1, LineStyleOptions.DottedMarker);
            LineStyles.AddLineStyle(TextMarkerType.UserLineText.ToString()                           , Color.Empty                  , Color.LightGreen               , BorderColor                       , -1, LineStyleOptions.DottedMarker);
            LineStyles.AddLineStyle(TextMarkerType.UserLineWithOutlineText.ToString()                , Color.Empty                  , Color.LightGreen               , Color.LightGreen                  , -1, LineStyleOptions.LineOnEmptyMarker);
            LineStyles.AddLineStyle(TextMarkerType.UserLineWithOutlineAndDottedUnderscore.ToString() , Color.Empty                  , Color.LightGray                , Color.Black                       , -1, LineStyleOptions.LineOnEmptyMarker | LineStyleOptions.DottedMarker);
            LineStyles.AddLineStyle(TextMarkerType.UserLineWithLineOnEmptyMarker.ToString()          , Color.Empty                  , Color.LightBlue                , Color.Empty                       , -1, LineStyleOptions.LineOnEmptyMarker);
            LineStyles.AddLineStyle(TextMarkerType.ErrorWave.ToString()                              , Color.Red                    , Color.FromArgb(207, 216, 243)  , Color.Empty                       , -1, LineStyleOptions.BeyondEol);
            LineStyles.AddLineStyle(TextMarkerType.DefWave.ToString()                                , Color.FromArgb(29, 48, 122)  , Color.FromArgb(245, 201, 201)  , Color.Empty                       , -1, LineStyleOptions.BeyondEol);
            LineStyles.AddLineStyle(TextMarkerType.UserErrorWave.ToString()                          , Color.Empty                  , Color.FromArgb(65, 0, 150, 250), Color.Empty                       , -1, LineStyleOptions.BeyondEol);
            LineStyles.AddLineStyle(TextMarkerType.InactiveUserSelectionText.ToString()              , Color.Gray                   , Color.Empty                    , Color.Empty                       , -1, LineStyleOptions.None);
            LineStyles.AddLineStyle(TextMarkerType.ActiveUserSelectionText.ToString()                , Color.White                  , SystemColors.ActiveCaption     , Color.Empty                       , -1, LineStyleOptions.None);
            LineStyles.AddLineStyle(TextMarkerType.InactiveSelectionText.ToString()                  , Color.White                  , Color.Gray                     , Color.Empty                       , -1, LineStyleOptions.None);
            // Debugger text markers
            if (ownerTextEditor is ICodeEditor && ServiceManager.IsServiceRegistered<IDebuggerService>()) {
                LineStyles.AddLineStyle(TextMarkerType.DebuggerCurrentInstructionLineText.ToString(), Color.White, Color.DarkRed, Color.Empty, 0, LineStyleOptions.None);
                LineStyles.AddLineStyle(TextMarkerType.DebuggerInstructionPointerReturnLineText.ToString(), Color.White, Color.DarkRed, Color.Empty, 0, LineStyleOptions.None);
                LineStyles.AddLineStyle(TextMarkerType.DebuggerInstructionPointerFaultText.ToString(), Color.Empty, Color.Empty, Color.Empty, 0, LineStyleOptions.None);
                LineStyles.AddLineStyle(TextMarkerType.DebuggerInstructionPointerInnerFrameText.ToString(), Color.Empty, Color.Empty, Color.Empty, 0, LineStyleOptions.None);
                LineStyles.AddLineStyle(TextMarkerType.ExecutionPointerText.ToString(), Color.Black, Color.Yellow, Color.Empty, 0, LineStyleOptions.None);
                LineStyles.AddLineStyle(TextMarkerType.RunningThreadText.ToString(), Color.Black, Color.LightGreen, Color.Empty, 0, LineStyleOptions.None);
                setImagesDeferred = ServiceManager.DoWhenServiceCreated<IDebuggerService>(SetDebuggerImages<IDebuggerService>, null);
            }
        }
        #endregion //InitImages

        /// <summary>
        /// Works only while the gutter is visible. It adds a bookmark at the caret when the caret's
        /// line has none; otherwise it toggles each bookmark found on that line.
        /// </summary>
        public void ToggleBookmark() {
            if (Gutter.Visible) {
                List<IBookMark> bookMarks = new List<IBookMark>();
                Source.BookMarks.GetBookMarks(new Point(0, Position.Y), new Point(int.MaxValue, Position.Y), bookMarks);
                if (bookMarks.Count == 0) {
                    Source.BookMarks.SetBookMark(Position, int.MaxValue);
                    return;
                }
                foreach (IBookMark bookMark in bookMarks) {
                    this.Source.BookMarks.ToggleBookMark(bookMark);
                }
            }
        }

        #region Lines providers

        /// <summary>
        /// Provides the whole document's lines to the find engine. Writes through the indexer are
        /// ignored, and replacements go through the editor.
        /// </summary>
        private class EditLinesProvider : ITextByLinesProvider {
            protected CustomSyntaxEdit owner;
            private List<int> hiddenLines;
            private int hiddenIndex;

            public EditLinesProvider(CustomSyntaxEdit owner) {
                this.owner = owner;
            }

            public string this[int index] {
                get { return owner.Lines[index]; }
                set { }
            }

            public virtual Point End {
                get {
                    int last = owner.Lines.Count - 1;
                    return new Point(owner.Lines[last].Length, last);
                }
            }

            public virtual Point Start {
                get { return Point.Empty; }
            }

            /// <summary>
            /// Hidden lines are collected on first use. The index only moves forward, so callers
            /// must ask about lines in non-decreasing order.
            /// </summary>
            public bool IsLineHidden(int line) {
                if (hiddenLines == null) {
                    hiddenLines = GetHiddenLines();
                }
                if (hiddenLines.Count == 0) {
                    return false;
                }
                while (hiddenIndex < hiddenLines.Count && hiddenLines[hiddenIndex] < line) {
                    hiddenIndex++;
                }
                return hiddenIndex < hiddenLines.Count && hiddenLines[hiddenIndex] == line;
            }

            /// <summary>
            /// An empty span replaces the selection; otherwise the span is deleted and the text is
            /// inserted at its start. Returns the new text of the affected line.
            /// </summary>
            public virtual string Replace(string text, TextSpan span) {
                if (span.IsEmpty) {
                    ReplaceSelection(text);
                } else {
                    owner.DeleteBlock(span.ToRect());
                    owner.Position = span.Start;
                    owner.Insert(text);
                }
                return this[GetLineIndex(span)];
            }

            /// <summary>
            /// An empty span refers to the selection, so the selection's top line is used.
            /// </summary>
            protected int GetLineIndex(TextSpan span) {
                if (!span.IsEmpty) {
                    return span.Top;
                }
                return owner.Selection.SelectionRect.Top;
            }

            private void ReplaceSelection(string text) {
                owner.Source.BeginUpdate();
                owner.Selection.BeginUpdate();
                try {
                    owner.Selection.Delete();
                    owner.Insert(text);
                }
                finally {
                    owner.Selection.EndUpdate();
                    owner.Source.EndUpdate();
                }
            }

            /// <summary>
            /// Returns the lines inside collapsed outline ranges, and does no work when no line is
            /// hidden. Overlapping ranges can add a line twice, which IsLineHidden handles.
            /// </summary>
            private List<int> GetHiddenLines() {
                int hiddenCount = owner.Lines.Count - owner.DisplayLines.Count;
                if (hiddenCount <= 0) {
                    return new List<int>(0);
                }
                List<int> result = new List<int>(hiddenCount + 1);
                List<IRange> ranges = new List<IRange>();
                ((ICollapsable)owner.DisplayLines).GetOutlineRanges(ranges);
                foreach (IRange range in ranges) {
                    IOutlineRange outline = range as IOutlineRange;
                    if (outline != null && !outline.Visible) {
                        for (int line = range.StartPoint.Y; line <= range.EndPoint.Y; line++) {
                            result.Add(line);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Limits the search to the selection as it was when the provider was created. Replacements
        /// on its last line move the span's end.
        /// </summary>
        private class FindInSelectionProvider : EditLinesProvider {
            private TextSpan selectionSpan;

            public FindInSelectionProvider(CustomSyntaxEdit owner) : base(owner) {
                Rectangle selRect = owner.Selection.SelectionRect;
                selectionSpan = new TextSpan(selRect.Location, new Point(selRect.Right, selRect.Bottom));
            }

            public override Point End {
                get { return selectionSpan.End; }
            }

            public override Point Start {
                get { return selectionSpan.Start; }
            }

            /// <summary>
            /// Example: when the last line has 30 characters before a replacement and 32 after it,
            /// the span grows by 2 columns, so its end still marks the same text.
            /// </summary>
            public override string Replace(string text, TextSpan span) {
                int line = GetLineIndex(span);
                int length = 0;
                if (line == selectionSpan.Bottom) {
                    length = this[line].Length;
                }
                try {
                    return base.Replace(text, span);
                }
                finally {
                    if (length != 0) {
                        length = this[line].Length - length;
                        selectionSpan = selectionSpan.Increase(length, 0);
                    }
                }
            }
        }

        #endregion
    }
}
