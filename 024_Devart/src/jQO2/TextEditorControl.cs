/*
 * Wraps a syntax-highlighting edit component in a WinForms tool-window control and exposes it to
 * the shell as a text editor with commands, properties, clipboard, search and split-view support.
 * The constructor builds the main edit, creates the markers and subscribes to edit, options and
 * command events, and split edits are subscribed later as they appear. Most per-view calls go
 * through GetActiveEdit, while the text, bookmarks and many options live on the main edit and its
 * shared Source. Low-level edit notifications pass through a two-slot pending-change queue and
 * become shell TextChanged events with a computed span. Each edit window is subclassed on handle
 * creation to raise MouseAction and Activated, and native calls reposition the scroll bars around
 * an optional corner panel.
 */
namespace jQO2
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Text;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using DevExpress.XtraEditors;
    using QWhale.Syntax.Lexer;
    using QWhale.Syntax;
    using QWhale.Editor;
    using QWhale.Editor.TextSource;
    using QWhale.Common;
    using Devart.Shell;
    using Devart.Shell.Controls;
    using Devart.Shell.Common;
    using Devart.Shell.Common.Utils;
    using Devart.Common;
    using Devart.Shell.LanguageService;
    using System.Xml;

    /// <summary>
    /// Implements the shell editor interfaces over one main CustomSyntaxEdit. Split views share its
    /// Source, so text, undo and bookmarks are common to all views, while caret, selection and
    /// scrolling belong to whichever edit GetActiveEdit returns.
    /// </summary>
    internal class TextEditorControl : Devart.Shell.Controls.ToolWindowControl, 
        Devart.Shell.ITextEditor, 
        Devart.Shell.IPropertyProvider, 
        Devart.Shell.ICommandTarget, 
        Devart.Shell.ISplittableEditor, 
        Devart.Shell.IHelpContextProvider, 
        Devart.Shell.IStatusBarUser, 
        Devart.Shell.ITextSearchProvider, 
        Devart.Shell.IFilterCommands, 
        Devart.Shell.ICustomizableTextEditor, 
        Devart.Shell.IDocumentViewControl, 
        Devart.Shell.IClipboardUser, 
        Devart.Shell.ITextEditorEx,
        Devart.Shell.ILineStylesProvider
    {
        /// <summary>
        /// One entry per subclassed edit window: the control, the procedure that was installed
        /// before ours, and the delegate installed over it. Holding WindowProc in a field keeps the
        /// delegate reachable for as long as native code can call it through the window.
        /// </summary>
        private class HookedWindow
        {
            public System.Windows.Forms.Control Control;
            public System.IntPtr OldWindowProc;
            public Devart.Common.UnsafeNativeMethods.WndProc WindowProc;
        }

        /// <summary>
        /// Snapshot of one edit notification plus the caret position read when it arrived;
        /// RaiseTextChanged later derives the old span and the new end from that position and the
        /// notification's deltas.
        /// </summary>
        private class PendingChange
        {
            public PendingChange(QWhale.Editor.PositionChangedEventArgs args, System.Drawing.Point position)
            {
                this.Args = args;
                this.Position = position;
            }

            public QWhale.Editor.PositionChangedEventArgs Args { get; private set; }

            public System.Drawing.Point Position { get; private set; }
        }

        /// <summary>
        /// Holds at most two changes: current, which has not been raised yet, and previous, the
        /// last one before it, whose reason IsSuppressedChange consults when current is flushed.
        /// </summary>
        private class PendingChangeQueue
        {
            private PendingChange current;
            private PendingChange previous;

            public PendingChange Current
            {
                get
                {
                    return this.current;
                }
            }

            public bool IsEmpty
            {
                get
                {
                    return this.current == null;
                }
            }

            /// <summary>
            /// With nothing recorded this reports Navigate, which IsSuppressedChange treats like
            /// every reason other than Break, so a change with no predecessor is never suppressed.
            /// </summary>
            public QWhale.Editor.TextSource.UpdateReason PreviousReason
            {
                get
                {
                    if (this.previous == null)
                    {
                        return QWhale.Editor.TextSource.UpdateReason.Navigate;
                    }
                    return this.previous.Args.Reason;
                }
            }

            /// <summary>
            /// Pushing over an unflushed change moves it to previous without raising it, so it is
            /// lost to listeners; pushing onto an empty queue keeps the previous entry that Commit
            /// left behind.
            /// </summary>
            public void Push(PendingChange change)
            {
                if (this.current != null)
                {
                    this.previous = this.current;
                }
                this.current = change;
            }

            /// <summary>
            /// OnEditTextChanged calls this once the source has no update open, so the previous
            /// reason from one finished batch cannot suppress a change in the next batch.
            /// </summary>
            public void Clear()
            {
                this.current = null;
                this.previous = null;
            }

            /// <summary>
            /// Marks current as handled: it becomes previous for the next suppression check and
            /// current empties, which turns IsEmpty true.
            /// </summary>
            public void Commit()
            {
                this.previous = this.current;
                this.current = null;
            }
        }

        /// <summary>
        /// Shell document shown in this editor; Modified uses it to count a new, non-empty document
        /// as modified, and printing uses its name.
        /// </summary>
        private Devart.Shell.IDocument document;

        /// <summary>
        /// Runs once per process before any instance exists and sets the editor library's
        /// end-of-file and end-of-line marker characters, which are static and so shared by every
        /// edit of that library in the process.
        /// </summary>
        static TextEditorControl()
        {
            QWhale.Editor.EditConsts.EofSymbol = '▫';
            QWhale.Editor.EditConsts.EolSymbol = '\0';
        }

        /// <summary>
        /// Only while true does SetInfo push line and column to the status bar; setting the
        /// Inplaced property makes it the opposite of inplaced.
        /// </summary>
        private bool useStatusBar;
        private System.Windows.Forms.Panel editorPanel;

        /// <summary>
        /// Main edit created in CreateSyntaxEdit; its Source is shared with split edits. Dispose
        /// sets it to null, after which Text, Font and Focused use their fallbacks.
        /// </summary>
        protected CustomSyntaxEdit syntaxEdit;
        protected AkgG markers;
        protected System.ComponentModel.IContainer components;
        /// <summary>
        /// Cleared after the first split event in each direction, so the split edit is subscribed
        /// and announced through SplitEditorAdded once; later split events in that direction only
        /// focus it.
        /// </summary>
        private bool firstHorzSplit = true;
        private bool firstVertSplit = true;
        /// <summary>
        /// Created on first read of UndoManager over the main edit's Source, so all split views
        /// share one undo manager.
        /// </summary>
        private Devart.Shell.TextUndoManager undoManager;

        protected Devart.Shell.IHelpContext helpContext;
        /// <summary>
        /// Set through the IsInitializing property; while true, Text returns only the first line.
        /// </summary>
        private bool isInitializing;
        private bool allowSplit;

        private Devart.Shell.SymbolColorizerDelegate colorizer;
        /// <summary>
        /// Names of properties given a non-null value through SetProperty (Font, WordWrap,
        /// ShowLineNumbers, HighlightCurrentLine, ViewWhiteSpaces); a null value removes the name
        /// where the case allows it. IsPropertyCustomized answers from this list.
        /// </summary>
        private List<string> customizedProperties;
        private bool hideNavigationBarIfEmpty;
        private bool showNavigationBar;
        private bool allowNavigationBar;
        /// <summary>
        /// While true, OnTextChanged raises nothing; InitializeText sets it around its replacement
        /// and restores the earlier value afterwards.
        /// </summary>
        private bool suppressTextChanged;
        private PanelControl cornerPanel;
        /// <summary>
        /// Which scroll bars of the active edit were visible when UpdateScrollBarsLayout last got
        /// past its early return; GetProperty reports it as VisibleScrollBars.
        /// </summary>
        private System.Windows.Forms.ScrollBars visibleScrollBars;
        /// <summary>
        /// Shell scroll bar flags. ApplyScrollBars maps them onto the edit's scrolling object, and
        /// the SplitVertically bit alone decides whether the vertical bar sits on the left.
        /// </summary>
        private Devart.Shell.ScrollBars scrollBars = Devart.Shell.ScrollBars.Visible | Devart.Shell.ScrollBars.SplitBoth;
        private bool inplaced = true;
        private bool showErrorHints = true;
        private bool allowBookmarks = true;
        /// <summary>
        /// Edit windows currently subclassed: an entry is added when an edit's handle is created
        /// and removed when it is destroyed, and Dispose restores whatever remains.
        /// </summary>
        private List<HookedWindow> hookedWindows = new List<HookedWindow>();
        private PendingChangeQueue pendingChanges = new PendingChangeQueue();

        /// <summary>
        /// Order matters: the main edit must exist before the markers are created and before events
        /// are subscribed, and AllowSplit is set last because SetProperty walks the edits of the
        /// source that CreateSyntaxEdit set up.
        /// </summary>
        public TextEditorControl()
        {
            this.UseSkinForeColor = false;
            this.InitializeComponent();

            // With this false, ShowNavigationBar reads false whatever was requested, until the
            // AllowNavigationBar property turns it on.
            this.allowNavigationBar = false;

            this.customizedProperties = new List<string>();
            CreateSyntaxEdit();
            this.markers = new AkgG(this);

            // TextChanged and SourceStateChanged are subscribed on the main edit only;
            // SubscribeEditorEvents attaches the per-view handlers, which split edits also receive
            // on their first split.
            this.syntaxEdit.TextChanged += new EventHandler(this.OnEditTextChanged);
            this.syntaxEdit.SourceStateChanged += new QWhale.Editor.NotifyEvent(this.OnEditSourceStateChanged);
            SubscribeEditorEvents(this.syntaxEdit);

            // This subscription is removed in Dispose; while it exists the options service holds a
            // reference to this control.
            Devart.Shell.ServiceManager.Options.OptionsChanged += new System.EventHandler<Devart.Shell.OptionsChangedEventArgs>(this.OnOptionsChanged);
            // Each command gets an execute handler and an update handler that sets Visible,
            // Enabled or Checked; the three font size commands pass null for the update handler.
            this.RegisterCommandHandlers("Delete", "Standard", new Devart.Shell.CommandHandler(this.OnDeleteCommand), new Devart.Shell.CommandHandler(this.OnUpdateTextCommand));
            this.RegisterCommandHandlers("SelectAll", "Standard", new Devart.Shell.CommandHandler(this.OnSelectAllCommand), new Devart.Shell.CommandHandler(this.OnUpdateTextCommand));
            this.RegisterCommandHandlers("Print", "Standard", new Devart.Shell.CommandHandler(this.OnPrintCommand), new Devart.Shell.CommandHandler(this.OnUpdatePrintCommand));
            RegisterCommandHandlers("GotoLine", "TextEditor", new Devart.Shell.CommandHandler(OnGotoLineCommand), new Devart.Shell.CommandHandler(OnUpdateGotoLineCommand));
            RegisterCommandHandlers("LineCut", "TextEditor", new Devart.Shell.CommandHandler(OnLineCutCommand), new Devart.Shell.CommandHandler(OnUpdateLineCutCommand));
            RegisterCommandHandlers("MakeUpper", "TextEditor", new Devart.Shell.CommandHandler(OnMakeUpperCommand), new Devart.Shell.CommandHandler(OnUpdateChangeCaseCommand));
            RegisterCommandHandlers("MakeLower", "TextEditor", new Devart.Shell.CommandHandler(OnMakeLowerCommand), new Devart.Shell.CommandHandler(OnUpdateChangeCaseCommand));
            RegisterCommandHandlers("DecreaseIndent", "TextEditor", new Devart.Shell.CommandHandler(OnDecreaseIndentCommand), new Devart.Shell.CommandHandler(OnUpdateIndentCommand));
            RegisterCommandHandlers("IncreaseIndent", "TextEditor", new Devart.Shell.CommandHandler(OnIncreaseIndentCommand), new Devart.Shell.CommandHandler(OnUpdateIndentCommand));
            RegisterCommandHandlers("ToggleBookmark", "TextEditor", new Devart.Shell.CommandHandler(OnToggleBookmarkCommand), new Devart.Shell.CommandHandler(OnUpdateToggleBookmarkCommand));
            RegisterCommandHandlers("PrevBookmark", "TextEditor", new Devart.Shell.CommandHandler(OnPrevBookmarkCommand), new Devart.Shell.CommandHandler(OnUpdateBookmarkNavigationCommand));
            RegisterCommandHandlers("NextBookmark", "TextEditor", new Devart.Shell.CommandHandler(OnNextBookmarkCommand), new Devart.Shell.CommandHandler(OnUpdateBookmarkNavigationCommand));
            RegisterCommandHandlers("ClearBookmarks", "TextEditor", new Devart.Shell.CommandHandler(OnClearBookmarksCommand), new Devart.Shell.CommandHandler(OnUpdateBookmarkNavigationCommand));
            RegisterCommandHandlers("ViewSpaces", "TextEditor", new Devart.Shell.CommandHandler(OnViewSpacesCommand), new Devart.Shell.CommandHandler(OnUpdateViewSpacesCommand));
            RegisterCommandHandlers("ShowLineNumbers", "TextEditor", new Devart.Shell.CommandHandler(OnShowLineNumbersCommand), new Devart.Shell.CommandHandler(OnUpdateShowLineNumbersCommand));
            RegisterCommandHandlers("WordWrap", "TextEditor", new Devart.Shell.CommandHandler(OnWordWrapCommand), new Devart.Shell.CommandHandler(OnUpdateWordWrapCommand));
            RegisterCommandHandlers("IncrementFontSize", "TextEditor", new Devart.Shell.CommandHandler(OnIncrementFontSizeCommand), null);
            RegisterCommandHandlers("DecrementFontSize", "TextEditor", new Devart.Shell.CommandHandler(OnDecrementFontSizeCommand), null);
            RegisterCommandHandlers("SetDefaultFontSize", "TextEditor", new Devart.Shell.CommandHandler(OnSetDefaultFontSizeCommand), null);
            // allowSplit starts false, so this call gets past SetProperty's no-change check,
            // subscribes the split events and enables both split directions.
            this.SetProperty("AllowSplit", true);
        }

        /// <summary>
        /// Unsubscribes from the options service, restores the original procedure of each hooked
        /// window that is not disposed, then disposes the markers, the main edit and the designer
        /// container. TryGetService is used so disposal still works when the service is no longer
        /// available.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Devart.Shell.IOptionService serviceOrNull = Devart.Shell.ServiceManager.TryGetService<Devart.Shell.IOptionService>();
                if (serviceOrNull != null)
                {
                    serviceOrNull.OptionsChanged -= new System.EventHandler<Devart.Shell.OptionsChangedEventArgs>(this.OnOptionsChanged);
                }
                // This runs before the edit is disposed; afterwards its controls would report
                // IsDisposed and UnhookWindow would skip them, leaving the windows on our
                // procedure.
                this.hookedWindows.ForEach(new Action<HookedWindow>(this.UnhookWindow));
                this.markers.Dispose();
                
                if (this.syntaxEdit != null)
                {
                    this.syntaxEdit.Dispose();
                    this.syntaxEdit = null;
                }
                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }

            }
            base.Dispose(disposing);
        }

        public override string ShortcutContext
        {
            get
            {
                return "TextEditor";
            }
        }

        /// <summary>
        /// Reports the main edit's focus, not that of a split edit; OnUpdateIndentCommand uses this
        /// to enable indentation.
        /// </summary>
        public override bool Focused
        {
            get
            {
                if (this.syntaxEdit != null)
                {
                    return this.syntaxEdit.Focused;
                }
                return base.Focused;
            }
        }

        /// <summary>
        /// The getter reads the main edit; the setter copies the font to every edit sharing the
        /// source, so split views keep the same font. Without an edit the base control's font is
        /// used.
        /// </summary>
        public override System.Drawing.Font Font
        {
            get
            {
                if (this.syntaxEdit != null)
                {
                    return this.syntaxEdit.Font;
                }
                return base.Font;
            }
            set
            {
                if (syntaxEdit != null)
                {
                    foreach (ISyntaxEdit edit in syntaxEdit.Source.Edits)
                    {
                        ((System.Windows.Forms.Control)edit).Font = value;
                    }
                }
                else
                {
                    base.Font = value;
                }
            }
        }

        /// <summary>
        /// Bookmarks belong to the shared source, so they are the same in every split view.
        /// </summary>
        internal QWhale.Editor.TextSource.IBookMarks Bookmarks
        {
            get
            {
                return syntaxEdit.Source.BookMarks;
            }
        }

        /// <summary>
        /// Falls back to the main edit when no edit is active or the active one is not an CustomSyntaxEdit.
        /// </summary>
        internal CustomSyntaxEdit GetActiveEdit()
        {
            if (syntaxEdit == null || syntaxEdit.Source.ActiveEdit == null)
                return syntaxEdit;

            // An active edit that is not a CustomSyntaxEdit yields null from this cast.
            return syntaxEdit.Source.ActiveEdit as CustomSyntaxEdit;
        }

        #region Navigation Bar
        /// <summary>
        /// Reads true only when the bar is both allowed and requested. The setter stores the
        /// request even while not allowed, so allowing the bar later shows it if it had been asked
        /// for.
        /// </summary>
        internal virtual bool ShowNavigationBar
        {
            get
            {
                return this.allowNavigationBar && this.showNavigationBar;
            }
            set
            {
                this.showNavigationBar = value;
            }
        }

        internal virtual bool HideNavigationBarIfEmpty
        {
            get
            {
                return this.hideNavigationBarIfEmpty;
            }
            set
            {
                this.hideNavigationBarIfEmpty = value;
            }
        }

        protected bool AllowNavigationBar
        {
            get
            {
                return this.allowNavigationBar;
            }
        }

        /// <summary>
        /// Returning false leaves Tab handling to the edit rather than this container.
        /// </summary>
        protected override bool CanProcessTab
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Multireplace
        /// <summary>
        /// Replaces many spans inside one update of the active edit. FindReplaceUtils reads and
        /// writes text through GetSpanText and ReplaceText and receives the caret by reference;
        /// whatever it leaves there is written back. EndUpdate in finally keeps the edit's update
        /// count balanced if a replacement throws.
        /// </summary>
        public void MultiReplace(IEnumerable<KeyValuePair<Devart.Shell.TextSpan, string>> spans)
        {
            this.GetActiveEdit().BeginUpdate();
            try
            {
                System.Drawing.Point cursorPosition = this.CaretPosition;
                FindReplaceUtils.MultiReplace(delegate (Point start, Point end)
                {
                    return this.GetSpanText(new Devart.Shell.TextSpan(start, end));
                }, delegate (Point start, Point end, string text)
                {
                    return this.ReplaceText(start, end, text);
                }, ref cursorPosition, spans);
                this.CaretPosition = cursorPosition;
            }
            finally
            {
                this.GetActiveEdit().EndUpdate();
            }
        }
        #endregion

        #region FormatOnPaste
        /// <summary>
        /// A null or empty name returns false without searching the list.
        /// </summary>
        internal bool IsPropertyCustomized(string propertyName)
        {
            return !string.IsNullOrEmpty(propertyName) && this.customizedProperties.Contains(propertyName);
        }
        #endregion

        /// <summary>
        /// Moves focus from this container to whichever edit view is active, so keyboard input
        /// reaches the text.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.GetActiveEdit().Focus();
        }

        /// <summary>
        /// Layout is redone on becoming visible because the scroll bar windows may have changed
        /// while hidden.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                this.UpdateScrollBarsLayout();
            }
        }

        /// <summary>
        /// Selection by Tab order or code lands on the active edit, whatever the direction.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            this.GetActiveEdit().Select();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.UpdateScrollBarsLayout();
        }

        /// <summary>
        /// Message 11 is sent with 0 before and with 1 after the resize, bracketing the layout
        /// work; the layout step runs only when the active edit has a handle, since
        /// UpdateScrollBarsLayout reads native handles and window rectangles.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            UnsafeNativeMethods.SendMessage(this.Handle, 11, 0, 0);
            base.OnSizeChanged(e);
            if (GetActiveEdit() != null && GetActiveEdit().IsHandleCreated)
            {
                UpdateScrollBarsLayout();
            }
            UnsafeNativeMethods.SendMessage(this.Handle, 11, 1, 0);
            // Repaints this control and all its children after the bracketed resize.
            this.Invalidate(true);
        }

        /// <summary>
        /// Each time the control is reparented, ForeColor goes back to the WinForms default rather
        /// than inheriting the new parent's color.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            this.ForeColor = System.Windows.Forms.Control.DefaultForeColor;
        }

        /// <summary>
        /// Returns null when there is no help service; HelpContext then tries again on each read
        /// because it only caches a non-null result.
        /// </summary>
        protected virtual Devart.Shell.IHelpContext CreateHelpContext()
        {
            Devart.Shell.IHelpService helpService = Devart.Shell.ServiceManager.Help;
            if (helpService != null)
            {
                return helpService.CreateEmptyHelpContext();
            }
            return null;
        }

        /// <summary>
        /// Puts the main edit inside a filling panel rather than directly in this control; for the
        /// main edit that panel is the native parent that UpdateScrollBarsLayout reparents scroll
        /// bars into. Layout is suspended around the adds and resumed without forcing a layout
        /// pass.
        /// </summary>
        protected virtual void CreateSyntaxEdit()
        {
            this.editorPanel = new System.Windows.Forms.Panel();
            editorPanel.Dock = DockStyle.Fill;
            this.syntaxEdit = new CustomSyntaxEdit(this);

            base.SuspendLayout();

            this.syntaxEdit.Name = "mainSyntaxEdit";
            this.syntaxEdit.Dock = System.Windows.Forms.DockStyle.Fill;

            this.Controls.Add(this.editorPanel);
            this.editorPanel.Controls.Add(this.syntaxEdit);

            base.ResumeLayout(false);
        }

        /// <summary>
        /// Attaches the per-view handlers to one edit; called for the main edit in the constructor
        /// and for each split edit on its first split. If the edit's handle already exists, the
        /// creation handler is called directly so the window still gets hooked.
        /// </summary>
        protected virtual void SubscribeEditorEvents(CustomSyntaxEdit contentEdit)
        {
            contentEdit.Scrolling.HorizontalScroll += new System.EventHandler(this.OnEditHorizontalScroll);
            contentEdit.Scrolling.VerticalScroll += new System.EventHandler(this.OnEditVerticalScroll);
            contentEdit.Selection.SelectionChanged += new System.EventHandler(this.OnEditSelectionChanged);
            contentEdit.Paint += new System.Windows.Forms.PaintEventHandler(this.OnEditPaint);
            contentEdit.HandleCreated += new System.EventHandler(this.OnEditHandleCreated);
            contentEdit.HandleDestroyed += new System.EventHandler(this.OnEditHandleDestroyed);
            if (contentEdit.IsHandleCreated)
            {
                this.OnEditHandleCreated(contentEdit, System.EventArgs.Empty);
            }
            contentEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnEditKeyDown);
            contentEdit.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnEditKeyUp);
            contentEdit.LkYF(new System.EventHandler(this.OnEditKeyPressed));
            contentEdit.mkYC(new System.Windows.Forms.KeyPressEventHandler(this.OnEditKeyPressing));
            contentEdit.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnEditDragDrop);
            contentEdit.DragOver += new System.Windows.Forms.DragEventHandler(this.OnEditDragOver);
        }

        /// <summary>
        /// Only position changes are handled: the status bar is refreshed, the first help
        /// subcontext is marked dirty, and CaretPositionChanged is raised with a flag telling
        /// whether the same notification also carried an edit.
        /// </summary>
        protected virtual void OnSourceStateChanged(QWhale.Editor.NotifyEventArgs e)
        {
            if ((e.State & NotifyState.PositionChanged) == NotifyState.PositionChanged)
            {
                this.SetInfo();
                if (this.helpContext != null && this.helpContext.SubContexts.Count > 0)
                {
                    this.helpContext.SubContexts[0].IsDirty = true;
                }
                OnCaretPositionChanged((e.State & NotifyState.Edit) != 0);
            }
        }

        #region Scroll bars
        private System.Windows.Forms.ScrollBars VisibleScrollBars
        {
            get
            {
                return this.visibleScrollBars;
            }
        }
        /// <summary>
        /// The SplitVertically bit of scrollBars puts the vertical bar on the left; ApplyScrollBars
        /// adds LeftVerticalScroll from the same bit.
        /// </summary>
        private bool IsVerticalScrollBarOnLeft()
        {
            return (this.scrollBars & Devart.Shell.ScrollBars.SplitVertically) == Devart.Shell.ScrollBars.SplitVertically;
        }
        /// <summary>
        /// Created on first read and kept. Its child controls' total height decides how far the
        /// vertical bar is shortened, so adding or removing a child reruns the layout.
        /// </summary>
        private System.Windows.Forms.Control CornerPanel
        {
            get
            {
                if (this.cornerPanel == null)
                {
                    this.cornerPanel = new PanelControl();
                    this.cornerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                    this.cornerPanel.Margin = new Padding(0);
                    this.cornerPanel.ControlAdded += new ControlEventHandler(this.OnCornerPanelControlsChanged);
                    this.cornerPanel.ControlRemoved += new ControlEventHandler(this.OnCornerPanelControlsChanged);
                }
                return this.cornerPanel;
            }
        }
        /// <summary>
        /// Moves the active edit's native scroll bar windows so the corner panel fits below the
        /// vertical bar, and with the bar on the left shifts the text window right and reparents
        /// the bar. Nothing happens when the panel has no content and the bar is on the right. The
        /// rectangles are captured before any move so every position is computed from the original
        /// geometry.
        /// </summary>
        protected void UpdateScrollBarsLayout()
        {
            // Total height of the corner panel's children; reading CornerPanel here creates the
            // panel if it does not exist yet.
            int num = 0;
            if (this.CornerPanel != null)
            {
                foreach (System.Windows.Forms.Control item in cornerPanel.Controls)
                {
                    num += item.Height;
                }
            }
            // With no panel content and the bar on the right, the edit's own layout is left as it
            // is.
            if (num == 0 && !IsVerticalScrollBarOnLeft())
            {
                return;
            }
            CustomSyntaxEdit text = this.GetActiveEdit();
            IntPtr handle = text.Handle;
            IntPtr parent = UnsafeNativeMethods.GetParent(handle);
            // Bounds are read once, before any SetWindowPos, so a move made below does not change
            // the numbers used for the other windows.
            Dictionary<IntPtr, Rectangle> dictionary = new Dictionary<IntPtr, Rectangle>();
            IntPtr handle2 = ((System.Windows.Forms.Control)text.Scrolling.VScrollBar).Handle;
            IntPtr handle3 = ((System.Windows.Forms.Control)text.Scrolling.HScrollBar).Handle;
            dictionary.Add(handle2, ((System.Windows.Forms.Control)text.Scrolling.VScrollBar).Bounds);
            dictionary.Add(handle3, ((System.Windows.Forms.Control)text.Scrolling.HScrollBar).Bounds);
            dictionary.Add(handle, text.Bounds);
            // The horizontal bar counts as visible only when it has a handle and its Visible is
            // true; the vertical bar is added with the same test.
            if (handle3 == System.IntPtr.Zero || ((System.Windows.Forms.Control)text.Scrolling.HScrollBar).Visible != true)
            {
                this.visibleScrollBars = System.Windows.Forms.ScrollBars.None;
            }
            else
            {
                this.visibleScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            }
            if (handle2 != System.IntPtr.Zero && ((System.Windows.Forms.Control)text.Scrolling.VScrollBar).Visible)
            {
                this.visibleScrollBars |= System.Windows.Forms.ScrollBars.Vertical;
            }
            // Without a visible vertical bar there is no column for the panel, so it is hidden and
            // no window is moved.
            if ((this.visibleScrollBars & System.Windows.Forms.ScrollBars.Vertical) == System.Windows.Forms.ScrollBars.None)
            {
                if (this.cornerPanel != null)
                {
                    this.cornerPanel.Visible = false;
                }
                return;
            }
            if (IsVerticalScrollBarOnLeft())
            {
                // Shifts the text window right by the vertical bar's width and keeps its size; a
                // bar 17 wide puts the text window at x 17.
                UnsafeNativeMethods.SetWindowPos(handle, System.IntPtr.Zero, dictionary[handle2].Right - dictionary[handle2].Left, 0, dictionary[handle].Right - dictionary[handle].Left, dictionary[handle].Bottom - dictionary[handle].Top, 4u);
            }
            else
            {
                UnsafeNativeMethods.GetParent(handle);
                System.Drawing.Point control = new System.Drawing.Point(dictionary[handle].Left, dictionary[handle].Top);
                // On the right side a text window that is not at x 0, as the left layout leaves
                // it, is moved back to x 0 with its size kept.
                if (control.X > 0)
                {
                    UnsafeNativeMethods.SetWindowPos(handle, System.IntPtr.Zero, 0, 0, dictionary[handle].Right - dictionary[handle].Left, dictionary[handle].Bottom - dictionary[handle].Top, 4u);
                }
            }
            Devart.Common.NativeMethods.RECT lpRect = default(Devart.Common.NativeMethods.RECT);
            UnsafeNativeMethods.GetWindowRect(handle2, ref lpRect);
            // Left edge of the vertical bar: 0 on the left, otherwise text width minus bar width,
            // so a 500-wide text window and a 17-wide bar give x 483.
            int x = IsVerticalScrollBarOnLeft() ? 0 : (dictionary[handle].Right - dictionary[handle].Left - (dictionary[handle2].Right - dictionary[handle2].Left));
            // Height left for the vertical bar: text window height minus panel content minus the
            // horizontal bar's height when visible; 300 - 40 - 17 gives 243.
            int num2 = dictionary[handle].Bottom - dictionary[handle].Top - num - (((visibleScrollBars & System.Windows.Forms.ScrollBars.Horizontal) != System.Windows.Forms.ScrollBars.None) ? (dictionary[handle3].Bottom - dictionary[handle3].Top) : 0);
            if (IsVerticalScrollBarOnLeft())
            {
                // On the left the bar is moved into the text window's parent, so x 0 is that
                // parent's left edge, beside the shifted text window.
                UnsafeNativeMethods.SetParent(handle2, parent);
            }
            UnsafeNativeMethods.SetWindowPos(handle2, System.IntPtr.Zero, x, 0, dictionary[handle2].Right - dictionary[handle2].Left, num2, 4u);
            bool flag = IsVerticalScrollBarOnLeft() && handle3 != System.IntPtr.Zero;
            if ((flag && (this.visibleScrollBars & System.Windows.Forms.ScrollBars.Horizontal) != System.Windows.Forms.ScrollBars.None))
            {
                // With the bar on the left the horizontal bar goes to x 0 at the bottom of the
                // text window's original rectangle, keeping its size.
                UnsafeNativeMethods.SetWindowPos(handle3, System.IntPtr.Zero, 0, dictionary[handle].Bottom - (dictionary[handle3].Bottom - dictionary[handle3].Top), dictionary[handle3].Right - dictionary[handle3].Left, dictionary[handle3].Bottom - dictionary[handle3].Top, 4u);
            }
            // The panel fills the slot under the vertical bar: as wide as the bar and as tall as
            // the visible horizontal bar plus the panel content, so with the numbers above it sits
            // at (483, 243) and is 17 by 57. It is parented where the bar lives: the edit's parent
            // on the left, the edit window itself on the right.
            if (flag | num > 0)
            {
                this.cornerPanel.Location = new System.Drawing.Point(x, num2);
                this.cornerPanel.Size = new System.Drawing.Size((dictionary[handle2].Right - dictionary[handle2].Left), (((this.visibleScrollBars & System.Windows.Forms.ScrollBars.Horizontal) != System.Windows.Forms.ScrollBars.None) ? (dictionary[handle3].Bottom - dictionary[handle3].Top) : 0) + num);
                if (parent != System.IntPtr.Zero)
                {
                    UnsafeNativeMethods.SetParent(this.cornerPanel.Handle, IsVerticalScrollBarOnLeft() ? parent : handle);
                }
                this.cornerPanel.Visible = true;
                return;
            }
            if (this.cornerPanel != null)
            {
                this.cornerPanel.Visible = false;
            }
        }

        private void OnCornerPanelControlsChanged(object sender, ControlEventArgs e)
        {
            this.UpdateScrollBarsLayout();
        }
        #endregion

        /// <summary>
        /// Window procedure installed on each hooked edit window. Mouse messages become MouseAction
        /// events, and a handler that sets Handled swallows the message by returning 0 without
        /// calling the original procedure. Message 7 runs the original first and then raises
        /// Activated. All other messages, and mouse messages nobody handled, go to the stored
        /// original. Exceptions are passed to the shell and reported as 0 so none unwinds into the
        /// native caller.
        /// </summary>
        private int HookedWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                switch (msg)
                {
                    case 512:
                        // A move is reported with the Left button whatever buttons are down, and
                        // the coordinates come from Control.MousePosition, which is in screen
                        // coordinates, not from lParam.
                        if (this.RaiseMouseAction(new Devart.Shell.TextMouseEventArgs(Devart.Shell.TextMouseAction.Move, System.Windows.Forms.MouseButtons.Left, false, System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y)))
                        {
                            return 0;
                        }
                        break;
                    case 513:
                    case 514:
                        {
                            // 513 maps to Down and 514 to Up for the left button; 516 and 517 do
                            // the same for the right button, and 515 is the only message reported
                            // as a double click.
                            Devart.Shell.TextMouseAction action = (msg == 513) ? Devart.Shell.TextMouseAction.Down : Devart.Shell.TextMouseAction.Up;
                            if (this.RaiseMouseAction(new Devart.Shell.TextMouseEventArgs(action, System.Windows.Forms.MouseButtons.Left, false, System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y)))
                            {
                                return 0;
                            }
                            break;
                        }
                    case 516:
                    case 517:
                        {
                            Devart.Shell.TextMouseAction action2 = (msg == 516) ? Devart.Shell.TextMouseAction.Down : Devart.Shell.TextMouseAction.Up;
                            if (this.RaiseMouseAction(new Devart.Shell.TextMouseEventArgs(action2, System.Windows.Forms.MouseButtons.Right, false, System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y)))
                            {
                                return 0;
                            }
                            break;
                        }
                    case 515:
                        if (this.RaiseMouseAction(new Devart.Shell.TextMouseEventArgs(Devart.Shell.TextMouseAction.DblClick, System.Windows.Forms.MouseButtons.Left, false, System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y)))
                        {
                            return 0;
                        }
                        break;
                    case 7:
                        {
                            int result = Devart.Common.UnsafeNativeMethods.CallWindowProc(this.FindHookedWindow(hWnd).OldWindowProc, hWnd, msg, wParam, lParam);
                            this.RaiseActivated();
                            return result;
                        }
                }
            }
            catch (Exception exception)
            {
                Devart.Shell.ServiceManager.HandleException(this, exception);
                return 0;
            }
            return Devart.Common.UnsafeNativeMethods.CallWindowProc(this.FindHookedWindow(hWnd).OldWindowProc, hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Linear search by handle over the hooked windows; returns null when the window is not in
        /// the list.
        /// </summary>
        private HookedWindow FindHookedWindow(System.IntPtr handle)
        {
            foreach (HookedWindow current in this.hookedWindows)
            {
                if (current.Control.Handle == handle)
                {
                    return current;
                }
            }
            return null;
        }
        private void RaiseActivated()
        {
            if (this.Activated != null)
            {
                this.Activated(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns whether a handler marked the event handled; with no subscribers it is false and
        /// the message reaches the original procedure.
        /// </summary>
        private bool RaiseMouseAction(Devart.Shell.TextMouseEventArgs eventArgs)
        {
            if (this.MouseAction != null)
            {
                this.MouseAction(this, eventArgs);
                return eventArgs.Handled;
            }
            return false;
        }

        /// <summary>
        /// Reports the selection as a start and an end point, the end being (Right, Bottom) of the
        /// selection rectangle; a rectangle at (2, 3) with size (5, 1) gives end (7, 4).
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                SelectionChanged(this, new Devart.Shell.TextSelectionChangedEventArgs(this.Selection.Location, new System.Drawing.Point(this.Selection.Right, this.Selection.Bottom)));
            }
        }

        protected virtual void OnCaretPositionChanged(bool alt)
        {
            if (this.CaretPositionChanged != null)
            {
                CaretPositionChanged(this, new Devart.Shell.CaretPositionChangedEventArgs(this.CaretPosition, alt));
            }
        }

        /// <summary>
        /// Raises the shell TextChanged with the old span and the new end, then Changed and the
        /// base control's TextChanged. OnEditTextChanged passes all -1 when no span is known. While
        /// suppressTextChanged is set nothing here runs.
        /// </summary>
        protected virtual void OnTextChanged(int lineStart, int offsetStart, int lineEnd, int offsetEnd, int newLineStart, int newOffsetEnd)
        {
            if (!this.suppressTextChanged)
            {
                if (this.TextChanged != null)
                {
                    TextChanged(this, new Devart.Shell.TextChangedEventArgs(lineStart, offsetStart, lineEnd, offsetEnd, newLineStart, newOffsetEnd, (GetActiveEdit().qkYI())));
                }
                GetActiveEdit().hkYh(Devart.Shell.TextChangedReason.NotValid);
                RaiseChanged();
                this.OnTextChanged(System.EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Reacts only to the Text option group: the navigation bar settings are stored and the
        /// scroll bar layout is redone.
        /// </summary>
        private void OnOptionsChanged(object sender, Devart.Shell.OptionsChangedEventArgs changes)
        {
            if (changes.OptionGroupId == "Text")
            {
                this.ShowNavigationBar = changes.OptionGroup.GetValue<bool>("ShowNavigationBar");
                this.HideNavigationBarIfEmpty = changes.OptionGroup.GetValue<bool>("HideNavigationBarIfEmpty");
                this.UpdateScrollBarsLayout();
            }
        }

        /// <summary>
        /// Installs windowProc at index -4 and returns what was there, which the caller keeps as
        /// OldWindowProc. The Unicode or ANSI call is chosen to match the window, and the
        /// pointer-sized call is used in 64-bit processes (IntPtr.Size 8), where a 32-bit value
        /// cannot hold a procedure address.
        /// </summary>
        private System.IntPtr SubclassWindow(System.IntPtr handle, Devart.Common.UnsafeNativeMethods.WndProc windowProc)
        {
            if (Devart.Common.UnsafeNativeMethods.IsWindowUnicode(handle))
            {
                if (System.IntPtr.Size == 8)
                {
                    return Devart.Common.UnsafeNativeMethods.SetWindowLongPtrW(handle, -4, windowProc);
                }
                return Devart.Common.UnsafeNativeMethods.SetWindowLongW(handle, -4, windowProc);
            }
            else
            {
                if (System.IntPtr.Size == 8)
                {
                    return Devart.Common.UnsafeNativeMethods.SetWindowLongPtrA(handle, -4, windowProc);
                }
                return Devart.Common.UnsafeNativeMethods.SetWindowLongA(handle, -4, windowProc);
            }
        }

        /// <summary>
        /// Mirror of SubclassWindow with the same variant choice; in a 32-bit process the pointer
        /// is cast to int, which fits because IntPtr.Size is 4 there.
        /// </summary>
        private void RestoreWindowProc(System.IntPtr handle, System.IntPtr oldWindowProc)
        {
            if (Devart.Common.UnsafeNativeMethods.IsWindowUnicode(handle))
            {
                if (System.IntPtr.Size == 8)
                {
                    Devart.Common.UnsafeNativeMethods.SetWindowLongPtrW(handle, -4, oldWindowProc);
                    return;
                }
                Devart.Common.UnsafeNativeMethods.SetWindowLongW(handle, -4, (int)oldWindowProc);
                return;
            }
            else
            {
                if (System.IntPtr.Size == 8)
                {
                    Devart.Common.UnsafeNativeMethods.SetWindowLongPtrA(handle, -4, oldWindowProc);
                    return;
                }
                Devart.Common.UnsafeNativeMethods.SetWindowLongA(handle, -4, (int)oldWindowProc);
                return;
            }
        }

        /// <summary>
        /// Points are (column, line). The setter scrolls the target into view before moving the
        /// caret of the active edit.
        /// </summary>
        public System.Drawing.Point CaretPosition
        {
            get
            {
                return this.GetActiveEdit().Position;
            }
            set
            {
                this.GetActiveEdit().MakeVisible(value, true);
                this.GetActiveEdit().Position = value;
            }
        }

        public virtual string CurrentWord
        {
            get
            {
                return this.GetActiveEdit().GetTextAtCursor();
            }
        }

        public virtual Devart.Shell.IDocument Document
        {
            get
            {
                return  document;
            }
            set
            {
                 document = value;
            }
        }

        public System.IntPtr TextWindowHandle
        {
            get
            {
                return this.syntaxEdit.Handle;
            }
        }

        /// <summary>
        /// A read-only editor never reports modified. Otherwise a new document counts as modified
        /// once it has text even when the edit's own flag is clear; the setter changes only that
        /// flag, so setting false on a non-empty new document still reads true.
        /// </summary>
        public bool Modified
        {
            get
            {
                return !this.ReadOnly && (this.syntaxEdit.Modified || (this.document != null && this.document.IsNew && !this.IsEmpty));
            }
            set
            {
                this.syntaxEdit.Modified = value;
            }
        }

        public virtual bool ReadOnly
        {
            get
            {
                return this.syntaxEdit.ReadOnly;
            }
            set
            {
                this.syntaxEdit.ReadOnly = value;
            }
        }

        public int LinesCount
        {
            get
            {
                int num = this.syntaxEdit.Source.Lines.Count;
                if (num == 0)
                {
                    return 1;
                }
                return num;
            }
        }

        /// <summary>
        /// Empty once the edit is gone; while initializing only the first line is returned.
        /// </summary>
        public override string Text
        {
            get
            {
                if (this.syntaxEdit == null)
                {
                    return string.Empty;
                }
                if (this.isInitializing && this.syntaxEdit.Lines.Count > 0)
                {
                    return this.syntaxEdit.Lines[0];
                }
                return this.syntaxEdit.Text;
            }
            set
            {
                // Skips all work when the text is unchanged; the length test catches most
                // differences cheaply before the full string comparison. A null value counts as
                // length 0.
                var valueLength = string.IsNullOrEmpty(value) ? 0 : value.Length;
                if (TextLength != valueLength || Text != value)
                {
                    // Scroll updates are frozen and the window origin saved so replacing the whole
                    // text does not jump the view; finally restores the origin and refreshes
                    // scrolling and caret even if setting the text throws.
                    this.GetActiveEdit().Scrolling.DisableUpdate();
                    var WindowOriginX = GetActiveEdit().Scrolling.WindowOriginX;
                    var WindowOriginY = GetActiveEdit().Scrolling.WindowOriginY;
                    try
                    {
                        // Markers are removed because their positions refer to the text being
                        // replaced.
                        this.markers.RemoveAll();
                        var newCaretPosition = CaretPosition;
                        this.syntaxEdit.Text = value;
                        if (newCaretPosition.Y >= syntaxEdit.Lines.Count)
                        {
                            newCaretPosition.Y = syntaxEdit.Lines.Count - 1;
                        }
                        int length = GetLine(newCaretPosition.Y).Length;
                        if (newCaretPosition.X > length)
                        {
                            newCaretPosition.X = length;
                        }
                        CaretPosition = newCaretPosition;
                    }
                    finally
                    {
                        GetActiveEdit().Scrolling.WindowOriginX = WindowOriginX;
                        GetActiveEdit().Scrolling.WindowOriginY = WindowOriginY;
                        GetActiveEdit().Scrolling.EnableUpdate();
                        GetActiveEdit().Scrolling.UpdateScroll();
                        GetActiveEdit().UpdateCaret();
                    }
                }
            }
        }

        /// <summary>
        /// Known only when the source's line list implements IStringListEx; otherwise 0, and the
        /// Text setter then decides by string comparison.
        /// </summary>
        public int TextLength
        {
            get
            {
                var textLength = (syntaxEdit.Source != null) ? syntaxEdit.Source.Lines as Devart.Shell.IStringListEx : null;
                if (textLength != null)
                    return textLength.TextLength;
                // If nothing else, return Zero
                return 0;
             }
        }
        
        /// <summary>
        /// True when there is no edit, no source, or a line list without IStringListEx.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                var textLength = (syntaxEdit != null && syntaxEdit.Source != null) ? syntaxEdit.Source.Lines as Devart.Shell.IStringListEx : null;
                if (textLength != null)
                    return textLength.IsEmpty;
                // If nothing else, return True
                return true;
            }
        }

        public virtual string SelectedText
        {
            get
            {
                return this.GetActiveEdit().Selection.SelectedText;
            }
        }

        public System.Drawing.Rectangle Selection
        {
            get
            {
                return this.GetActiveEdit().Selection.SelectionRect;
            }
            set
            {
                if (value != System.Drawing.Rectangle.Empty)
                {
                    this.GetActiveEdit().MakeVisible(value.Location, true);
                }
                this.GetActiveEdit().Selection.SetSelection(QWhale.Editor.SelectionType.Stream, value);
            }
        }

        public bool IsBlockSelection
        {
            get
            {
                return this.GetActiveEdit().Selection.SelectionType == QWhale.Editor.SelectionType.Block;
            }
        }

        public virtual Devart.Shell.ITextMarkerCollection Markers
        {
            get
            {
                return this.markers;
            }
        }

        public override Devart.Shell.IHelpContext HelpContext
        {
            get
            {
                if (this.helpContext == null)
                {
                    this.helpContext = this.CreateHelpContext();
                }
                return this.helpContext;
            }
        }

        public object UndoManager
        {
            get
            {
                if (this.undoManager == null && this.syntaxEdit != null)
                {
                    this.undoManager = new Devart.Shell.TextUndoManager(this.syntaxEdit.Source);
                }
                return this.undoManager;
            }
        }

        /// <summary>
        /// Out-of-range lines report length 0 instead of throwing.
        /// </summary>
        public int GetLineLength(int line)
        {
            if (line < 0 || line >= syntaxEdit.Lines.Count)
            {
                return 0;
            }
            return this.syntaxEdit.Lines[line].Length;
        }

        /// <summary>
        /// Out of range gives null, except that on an empty list every index gives an empty string;
        /// the Text setter relies on that for line -1.
        /// </summary>
        public virtual string GetLine(int line)
        {
            int count = syntaxEdit.Lines.Count;
            if (line < 0 || line >= count)
            {
                if (count != 0)
                {
                    return null;
                }
                return string.Empty;
            }
            else
            {
                return this.syntaxEdit.Lines[line];
            }
        }

        /// <summary>
        /// Returns null for an invalid span. Columns past a line's end are clamped to its length
        /// and lines are joined with Environment.NewLine. Lines "abc" and "defg" with span
        /// (1,0)-(2,1) give "bc", a newline, then "de"; on one line "abc" with (1,0)-(9,0) gives
        /// "bc".
        /// </summary>
        public string GetSpanText(Devart.Shell.TextSpan span)
        {
            if (!this.IsValidSpan(span))
            {
                return null;
            }
            string result = string.Empty;
            if (span.Start.Y == span.End.Y)
            {
                string text = this.syntaxEdit.Lines[span.Start.Y];
                int startX = System.Math.Min(span.Start.X, text.Length);
                int length = System.Math.Min(span.End.X - startX, text.Length - startX);
                result = text.Substring(startX, length);
            }
            else
            {
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = span.Start.Y; i <= span.End.Y; i++)
                {
                    string text2 = this.syntaxEdit.Lines[i];
                    if (i == span.Start.Y)
                    {
                        stringBuilder.Append(text2.Substring(System.Math.Min(span.Start.X, text2.Length)));
                    }
                    else
                    {
                        stringBuilder.Append(System.Environment.NewLine);
                        if (i == span.End.Y)
                        {
                            stringBuilder.Append(this.syntaxEdit.Lines[i].Substring(0, System.Math.Min(span.End.X, text2.Length)));
                        }
                        else
                        {
                            stringBuilder.Append(this.syntaxEdit.Lines[i]);
                        }
                    }
                }
                result = stringBuilder.ToString();
            }
            return result;
        }
        /// <summary>
        /// Both lines must lie in 0..LinesCount-1 and the end must not come before the start; on
        /// one line End.X may equal Start.X, an empty span. With 3 lines, (5,1)-(0,2) is valid and
        /// (5,1)-(4,1) is not.
        /// </summary>
        private bool IsValidSpan(Devart.Shell.TextSpan span)
        {
            if (span == null)
            {
                return false;
            }
            int linesCount = this.LinesCount;
            if (span.Start.Y < 0 || span.Start.Y >= linesCount || span.End.Y < 0 || span.End.Y >= linesCount)
            {
                return false;
            }
            if (span.End.Y > span.Start.Y)
            {
                return true;
            }
            if (span.End.Y == span.Start.Y)
            {
                return span.End.X >= span.Start.X;
            }
            return false;
        }

        #region Text Modification
        /// <summary>
        /// Always reports true; the append goes through the main edit.
        /// </summary>
        public virtual bool AppendText(string text)
        {
            this.syntaxEdit.qkio(text);
            return true;
        }

        public void InitializeText(string text)
        {
            var oldReloadTextFlag = suppressTextChanged;
            suppressTextChanged = true;
            try
            {
                int lineCount = LinesCount - 1;
                int lineLength = GetLineLength(lineCount);
                ReplaceText(new Point(0, 0), new Point(lineLength, lineCount), text);
            }
            finally
            {
                suppressTextChanged = oldReloadTextFlag;
            }
        }

        /// <summary>
        /// Reports true regardless of the outcome; the replacement goes through the active edit.
        /// </summary>
        public virtual bool ReplaceText(System.Drawing.Point start, System.Drawing.Point end, string text)
        {
            GetActiveEdit().Oki9(start, end, text);
            return true;
        }

        public virtual bool ReloadText(Point start, Point end, string text)
        {
            var result = this.ReplaceText(start, end, text);
            return result;
        }
        #endregion

        #region Meta operations
        /// <summary>
        /// Opens an update on the display lines and then a named compound action on a
        /// CustomTextSource or a plain update on another source. Each call needs one
        /// FinishCompoundAction; the command handlers pair them with try/finally.
        /// </summary>
        public void StartCompoundAction(string actionName)
        {
            syntaxEdit.DisplayLines.BeginUpdate();
            if (syntaxEdit.Source is CustomTextSource)
            {
                ((CustomTextSource)syntaxEdit.Source).StartCompoundAction(actionName);
            }
            else
            {
                syntaxEdit.Source.BeginUpdate();
            }
        }

        /// <summary>
        /// Closes in reverse order, source first and then display lines. Whether the selection is
        /// non-empty is checked before closing, and such a selection is wrapped in its own update
        /// that finally ends even if closing throws.
        /// </summary>
        public virtual void FinishCompoundAction()
        {
            var hasSelection = !syntaxEdit.Selection.IsEmpty;
            if (hasSelection)
            {
                syntaxEdit.Selection.BeginUpdate();
            }
            try
            {
                if (syntaxEdit.Source is CustomTextSource)
                {
                    ((CustomTextSource)syntaxEdit.Source).FinishCompoundAction();
                }
                else
                {
                    syntaxEdit.Source.EndUpdate();
                }
                syntaxEdit.DisplayLines.EndUpdate();
            }
            finally
            {
                if (hasSelection)
                {
                    syntaxEdit.Selection.EndUpdate();
                }
            }
        }
        #endregion

        #region Translations
        public System.Drawing.Point PosToClient(int pos, int line)
        {
            System.Drawing.Point result = GetActiveEdit().TextToScreen(line, pos);
            return result;
        }

        public System.Drawing.Point ClientToPos(int x, int y)
        {
            System.Drawing.Point result = GetActiveEdit().ScreenToText(x, y);
            return result;
        }

        /// <summary>
        /// Hit-tests a point in the active edit's coordinates and returns (column, line), or (-1,
        /// -1) when the point is not over text.
        /// </summary>
        public System.Drawing.Point ScreenToText(int x, int y)
        {
            QWhale.Editor.HitTestInfo hitTestInfo = new QWhale.Editor.HitTestInfo();
            GetActiveEdit().GetHitTest(x, y, hitTestInfo);
            if (hitTestInfo.HitTest != QWhale.Editor.HitTest.Text)
            {
                return new System.Drawing.Point(-1, -1);
            }
            return new System.Drawing.Point(hitTestInfo.Pos, hitTestInfo.Line);
        }

        /// <summary>
        /// Converts through the active edit's client coordinates, then to the screen.
        /// </summary>
        public System.Drawing.Point TextToScreen(int pos, int line)
        {
            System.Drawing.Point point = GetActiveEdit().TextToScreen(pos, line);
            return ClientToScreen(point);
        }

        public System.Drawing.Point OffsetToLineColumn(int offset)
        {
            System.Drawing.Point result = GetActiveEdit().Source.AbsolutePositionToTextPoint(offset);
            return result;
        }

        /// <summary>
        /// The arguments come line first, but the library point is (column, line), hence the swap.
        /// </summary>
        public int LineColumnToOffset(int line, int column)
        {
            int result = GetActiveEdit().Source.TextPointToAbsolutePosition(new System.Drawing.Point(column, line));
            return result;
        }
        #endregion

        /// <summary>
        /// Lines is cast through the library's string list to its import interface, which reads the
        /// file into the shared source.
        /// </summary>
        public bool LoadFromFile(string fileName)
        {
            return ((QWhale.Syntax.IImport)(QWhale.Syntax.IStringList)Lines).LoadFile(fileName);
        }

        bool Devart.Shell.ITextEditor.LoadFromFile(string fileName, Encoding encoding)
        {
            return ((QWhale.Syntax.IImport)(QWhale.Syntax.IStringList)Lines).LoadFile(fileName, encoding);
        }

        #region Scrolling
        /// <summary>
        /// All outputs start at 0 and stay 0 when the requested bar object is missing. For the
        /// vertical bar linesInPage is lines per page; for the horizontal bar it is characters per
        /// width.
        /// </summary>
        public void GetScrollInfo(bool vert, out int nMinPos, out int nMaxPos, out int nPos, out int linesInPage)
        {
            nMinPos = 0;
            nMaxPos = 0;
            nPos = 0;
            linesInPage = 0;
            CustomSyntaxEdit edit = GetActiveEdit();
            if (vert)
            {
                ScrollBarBase vScrollBar = edit.Scrolling.VScrollBar;
                if (vScrollBar != null)
                {
                    nMinPos = vScrollBar.Minimum;
                    nMaxPos = vScrollBar.Maximum;
                    nPos = vScrollBar.Value;
                    linesInPage = edit.LinesInHeight;
                }
            }
            else
            {
                ScrollBarBase hScrollBar = edit.Scrolling.HScrollBar;
                if (hScrollBar != null)
                {
                    nMinPos = hScrollBar.Minimum;
                    nMaxPos = hScrollBar.Maximum;
                    nPos = hScrollBar.Value;
                    linesInPage = edit.CharsInWidth;
                }
            }
        }

        /// <summary>
        /// Sets the active edit's window origin directly, in the same units GetScrollInfo reports.
        /// </summary>
        public void SetScrollPosition(bool vert, int nPos)
        {
            if (vert)
            {
                GetActiveEdit().Scrolling.WindowOriginY = nPos;
            }
            else
            {
                GetActiveEdit().Scrolling.WindowOriginX = nPos;
            }
        }
        #endregion

        /// <summary>
        /// Centers the dialog over this control and makes it the owner, so the dialog stays above
        /// the editor.
        /// </summary>
        public DialogResult ShowWinFormsDialog(Form dialog)
        {
            dialog.StartPosition = FormStartPosition.CenterParent;
            return dialog.ShowDialog(this);
        }

        #region IPI Requirements
        public bool IsValidText(System.Drawing.Point pos)
        {
            return this.syntaxEdit.IsValidText(pos);
        }

        /// <summary>
        /// Reads the style byte stored for the character and returns it minus one, or -1 for a
        /// missing line, a column outside the data, a zero byte or an index past the style list. A
        /// position at the end of the line uses the last character, so a caret after it reports
        /// that character's style. A byte 3 gives style 2 when there are more than 2 styles.
        /// </summary>
        public int GetLexerStyle(System.Drawing.Point pos)
        {
            ILexStyles styles = this.syntaxEdit.Lexer.Scheme.Styles;
            IStringItem item = this.syntaxEdit.Lines.GetItem(pos.Y);
            if (item == null)
            {
                return -1;
            }
            if (pos.X == item.String.Length)
            {
                pos.X--;
            }
            if (pos.X < 0 || pos.X >= item.TextData.Length)
            {
                return -1;
            }
            int num = (byte)item.TextData[pos.X] - 1;
            if (num < 0 || num >= styles.Count)
            {
                return -1;
            }
            return num;
        }
        #endregion

        #region IEditorControl Members
        public event EventHandler<Devart.Shell.TextSelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Hides Control.TextChanged; OnTextChanged raises this shell event first and then the base
        /// event.
        /// </summary>
        public new event EventHandler<Devart.Shell.TextChangedEventArgs> TextChanged;

        public event EventHandler<Devart.Shell.CaretPositionChangedEventArgs> CaretPositionChanged;

        public event EventHandler<Devart.Shell.TextMouseEventArgs> MouseAction;

        public event EventHandler<Devart.Shell.TextPaintEventArgs> TextPainted;

        public event EventHandler KeyPressed;
         
        public event KeyPressEventHandler KeyPressing;

        public event Devart.Shell.ScrollChangesEventHandler ScrollChanged;

        public event DragEventHandler DragOverEditor;

        public event DragEventHandler DragDropEditor;
        #endregion

        #region IClipboardUser Members
        public event EventHandler<Devart.Shell.StringEventArgs> TextCopied;

        public event EventHandler<Devart.Shell.StringEventArgs> TextCut;

        public event EventHandler<Devart.Shell.PasteEventArgs> TextPasted;
        #endregion



        #region ICustomizableTextEditor Members
        public SymbolColorizerDelegate Colorizer
        {
            get
            {
                return colorizer;
            }
            // Besides storing the delegate, the setter passes to skYZ whether a colorizer is set.
            set
            {
                colorizer = value;
                this.syntaxEdit.skYZ(value != null);
            }
        }

        /// <summary>
        /// Compares the name with every public field value of TextEditorProperty through
        /// reflection, so a new constant there counts without changes here; IsInitializing is
        /// accepted in addition.
        /// </summary>
        public bool IsPropertySupported(string propertyName)
        {
            FieldInfo[] fields = typeof(TextEditorProperty).GetFields();
            foreach (FieldInfo fieldInfo in fields)
            {
                if ((string)fieldInfo.GetValue(null) == propertyName)
                {
                    return true;
                }
            }
            return propertyName == "IsInitializing";
        }

        /// <summary>
        /// Reads from the main edit or this control's fields and throws ArgumentException for an
        /// unknown name. Some answers are fixed: IsCaretChangedAfterModifications is false and
        /// HasRightBorderLine is true. Reading CornerPanel creates the panel.
        /// </summary>
        public virtual object GetProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "AllowOutlining":
                    return this.syntaxEdit.Outlining.AllowOutlining;
                case "AcceptTabs":
                    return this.syntaxEdit.AcceptTabs;
                case "AllowUndo":
                    return (((IUndo)this.syntaxEdit.Source).UndoOptions & UndoOptions.AllowUndo) != 0;
                case "BorderVisible":
                    return this.syntaxEdit.BorderStyle != QWhale.Common.EditBorderStyle.None;
                case "Font":
                    return this.Font;
                case "GutterVisible":
                    return this.syntaxEdit.Gutter.Visible;
                case "GutterWidth":
                    return this.syntaxEdit.Gutter.DisplayWidth;
                case "HoldCaret":
                    return (this.syntaxEdit.NavigateOptions & NavigateOptions.KeepCaret) != 0;
                case "NavigateBeyondEol":
                    return (this.syntaxEdit.NavigateOptions & NavigateOptions.BeyondEol) != 0;
                case "SelectWordEnabled":
                    // SelectWordEnabled is true while DeselectOnDblClick is clear, the inverse of
                    // the setter.
                    return (this.syntaxEdit.Selection.Options & SelectionOptions.DeselectOnDblClick) == 0;
                case "WordWrap":
                    return this.syntaxEdit.WordWrap;
                case "BackColor":
                    return this.syntaxEdit.BackColor;
                case "ForeColor":
                    return this.syntaxEdit.ForeColor;
                case "ScrollBars":
                    return this.scrollBars;
                case "ShowNavigationBar":
                    return this.ShowNavigationBar;
                case "HideNavigationBarIfEmpty":
                    return this.HideNavigationBarIfEmpty;
                case "AllowNavigationBar":
                    return this.allowNavigationBar;
                case "PopupMenuBar":
                    return this.syntaxEdit.TkYo();
                case "AllowSplit":
                    return this.allowSplit;
                case "Inplaced":
                    return this.inplaced;
                case "ShowErrorHints":
                    return this.showErrorHints;
                case "ShowLineNumbers":
                    return this.syntaxEdit.ShowLineNumbers;
                case "LineHeight":
                    return this.syntaxEdit.Painter.LineHeight;
                case "TextAreaHeight":
                    return this.syntaxEdit.ClientHeight;
                case "CornerPanel":
                    return this.CornerPanel;
                case "ClientSize":
                    return this.syntaxEdit.ClientRect.Size;
                case "VisibleScrollBars":
                    return this.VisibleScrollBars;
                case "IsVerticalScrollBarInChars":
                    // Vertical scrolling counts in characters whenever the edit is not scrolling
                    // by pixels.
                    return !this.syntaxEdit.Scrolling.ScrollByPixels;
                case "IsCaretChangedAfterModifications":
                    return false;
                case "HasRightBorderLine":
                    return true;
                case "DoubleBuffer":
                    return this.syntaxEdit.DoubleBuffer;
                case "ViewWhiteSpaces":
                    return this.syntaxEdit.WhiteSpace.Visible;
                case "EolSymbol":
                    return this.syntaxEdit.WhiteSpace.EolSymbol;
                case "IsInitializing":
                    return this.isInitializing;
            }
            throw new System.ArgumentException("Try to read unknown TextEditorProperty.");
        }

        /// <summary>
        /// Runs the switch once for each edit sharing the source, so cases that write to current
        /// reach split views too; cases that write to this control or the main edit do the same
        /// work on each pass. Unknown names are ignored, unlike GetProperty, and values are cast
        /// directly, so a value of the wrong type throws.
        /// </summary>
        public virtual void SetProperty(string propertyName, object propertyValue)
        {
            foreach (CustomSyntaxEdit current in this.syntaxEdit.Source.Edits)
            {
                switch (propertyName)
                {
                    case "AllowOutlining":
                        current.Outlining.AllowOutlining = (bool)propertyValue;
                        current.hkYl(true);
                        break;
                    case "AcceptTabs":
                        current.AcceptTabs = (bool)propertyValue;
                        break;
                    case "AllowUndo":
                        if ((bool)propertyValue)
                        {
                            ((IUndo)current.Source).UndoOptions |= UndoOptions.AllowUndo;
                        }
                        else
                        {
                            ((IUndo)current.Source).UndoOptions &= ~UndoOptions.AllowUndo;
                        }
                        break;
                    case "BackColor":
                        current.BackColor = (System.Drawing.Color)propertyValue;
                        break;
                    case "ForeColor":
                        current.ForeColor = (System.Drawing.Color)propertyValue;
                        break;
                    case "BorderVisible":
                        current.BorderStyle = ((bool)propertyValue) ? QWhale.Common.EditBorderStyle.FixedSingle : QWhale.Common.EditBorderStyle.None;
                        break;
                    case "Font":
                        // The Font setter already applies the font to every edit. A null value
                        // keeps the current font and only drops the customized mark; either way
                        // scrolling and the bar layout are refreshed for the new line metrics.
                        if (propertyValue != null)
                        {
                            this.Font = (System.Drawing.Font)propertyValue;
                            if (!customizedProperties.Contains("Font"))
                            {
                                customizedProperties.Add("Font");
                            }
                        }
                        else
                        {
                            customizedProperties.Remove("Font");
                        }
                        if (syntaxEdit != null)
                        {
                            syntaxEdit.Scrolling.UpdateScroll();
                        }
                        this.UpdateScrollBarsLayout();
                        break;
                    case "GutterVisible":
                        current.KkiI((bool)propertyValue);
                        break;
                    case "HoldCaret":
                        if ((bool)propertyValue)
                        {
                            current.NavigateOptions |= NavigateOptions.KeepCaret;
                        }
                        else
                        {
                            current.NavigateOptions &= ~NavigateOptions.KeepCaret;
                        }
                        break;
                    case "NavigateBeyondEol":
                        if ((bool)propertyValue)
                        {
                            current.SetNavigateOptions(current.NavigateOptions | NavigateOptions.BeyondEol);
                        }
                        else
                        {
                            current.SetNavigateOptions(current.NavigateOptions & ~NavigateOptions.BeyondEol);
                        }
                        break;
                    case "SelectWordEnabled":
                        if ((bool)propertyValue)
                        {
                            current.Selection.Options &= ~SelectionOptions.DeselectOnDblClick;
                        }
                        else
                        {
                            current.Selection.Options |= SelectionOptions.DeselectOnDblClick;
                        }
                        break;
                    case "WordWrap":
                        // A null value leaves wrapping as it is and only drops the customized
                        // mark; the layout is redone because wrapping changes whether the
                        // horizontal bar shows.
                        if (propertyValue != null)
                        {
                            current.nkiQ((bool)propertyValue);
                            if (!customizedProperties.Contains("WordWrap"))
                            {
                                customizedProperties.Add("WordWrap");
                            }
                        }
                        else
                        {
                            customizedProperties.Remove("WordWrap");
                        }
                        this.UpdateScrollBarsLayout();
                        break;
                    case "DrawLineModifiers":
                        if ((bool)propertyValue)
                        {
                            current.Gutter.Options |= GutterOptions.PaintLineModificators;
                        }
                        else
                        {
                            current.Gutter.Options &= ~GutterOptions.PaintLineModificators;
                        }
                        break;
                    case "ScrollBars":
                        // Stores the flags, maps them onto the edit's scrolling, then repositions
                        // the native windows since bar visibility or side may have changed.
                        this.scrollBars = (Devart.Shell.ScrollBars)propertyValue;
                        this.ApplyScrollBars(current);
                        this.UpdateScrollBarsLayout();
                        break;
                    case "ShowNavigationBar":
                        this.ShowNavigationBar = (bool)propertyValue;
                        break;
                    case "HideNavigationBarIfEmpty":
                        this.HideNavigationBarIfEmpty = (bool)propertyValue;
                        break;
                    case "AllowNavigationBar":
                        this.allowNavigationBar = (bool)propertyValue;
                        break;
                    case "PopupMenuBar":
                        syntaxEdit.QkY9((ICommandBar)propertyValue);
                        break;
                    case "Inplaced":
                        this.inplaced = (bool)propertyValue;
                        // An inplaced editor does not report to the status bar; a standalone one
                        // does.
                        this.useStatusBar = !this.inplaced;
                        this.syntaxEdit.Hkih();
                        break;
                    case "AllowSplit":
                        {
                            bool flag = (bool)propertyValue;
                            // Setting the same value does nothing, so handlers are never
                            // subscribed twice; unsubscribing works because delegates to the same
                            // method and target compare equal.
                            if (flag == this.allowSplit)
                            {
                                break;
                            }
                            this.allowSplit = flag;
                            if (this.allowSplit)
                            {
                                this.syntaxEdit.SplitHorz += new System.EventHandler(this.OnSplitHorz);
                                this.syntaxEdit.SplitVert += new System.EventHandler(this.OnSplitVert);
                                this.syntaxEdit.Scrolling.Options |= ScrollingOptions.AllowSplitHorz | ScrollingOptions.AllowSplitVert;
                            }
                            else
                            {
                                this.syntaxEdit.SplitHorz -= new System.EventHandler(this.OnSplitHorz);
                                this.syntaxEdit.SplitVert -= new System.EventHandler(this.OnSplitVert);
                                this.syntaxEdit.Scrolling.Options &= ~(ScrollingOptions.AllowSplitHorz | ScrollingOptions.AllowSplitVert);
                            }
                            break;
                        }
                    case "ShowErrorHints":
                        this.showErrorHints = (bool)propertyValue;
                        break;
                    case "AllowBookmarks":
                        this.allowBookmarks = (bool)propertyValue;
                        break;
                    case "AllowLineBookmarks":
                        // Applied to the main edit only.
                        this.syntaxEdit.Gutter.DrawLineBookmarks = (bool)propertyValue;
                        break;
                    case "ShowLineNumbers":
                        if (propertyValue != null)
                        {
                            current.ShowLineNumbers = (bool)propertyValue;
                            if (!this.customizedProperties.Contains("ShowLineNumbers"))
                            {
                                this.customizedProperties.Add("ShowLineNumbers");
                            }
                        }
                        else
                        {
                            this.customizedProperties.Remove("ShowLineNumbers");
                        }
                        break;
                    case "HighlightCurrentLine":
                        if (propertyValue != null)
                        {
                            current.rkik((bool)propertyValue, null);
                            if (!customizedProperties.Contains("HighlightCurrentLine"))
                            {
                                customizedProperties.Add("HighlightCurrentLine");
                            }
                        }
                        else
                        {
                            customizedProperties.Remove("HighlightCurrentLine");
                        }
                        break;
                    case "DoubleBuffer":
                        this.syntaxEdit.DoubleBuffer = (bool)propertyValue;
                        break;
                    case "ViewWhiteSpaces":
                        current.WhiteSpace.Visible = (bool)propertyValue;
                        if (!customizedProperties.Contains("ViewWhiteSpaces"))
                        {
                            customizedProperties.Add("ViewWhiteSpaces");
                        }
                        break;
                    case "EolSymbol":
                        // The value must be a char; a string throws on the cast.
                        current.WhiteSpace.EolSymbol = (char)propertyValue;
                        break;
                    case "IsInitializing":
                        this.isInitializing = (bool)propertyValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Maps shell flags onto the WinForms RichTextBoxScrollBars value used by the edit's
        /// scrolling; zero flags give None. The default Visible | SplitBoth passes the Visible and
        /// SplitBoth tests, so it yields at least ForcedHorizontal | ForcedVertical.
        /// </summary>
        void ApplyScrollBars(CustomSyntaxEdit edit)
        {
            System.Windows.Forms.RichTextBoxScrollBars richTextBoxScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            if (scrollBars != 0)
            {
                if (scrollBars.HasFlag(Devart.Shell.ScrollBars.Visible))
                {
                    richTextBoxScrollBars |= System.Windows.Forms.RichTextBoxScrollBars.ForcedHorizontal;
                }
                if (scrollBars.HasFlag(Devart.Shell.ScrollBars.SplitBoth))
                {
                    richTextBoxScrollBars |= System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
                }
                if (scrollBars.HasFlag(Devart.Shell.ScrollBars.Horizontal) || (scrollBars.HasFlag(Devart.Shell.ScrollBars.Enabled)) || (scrollBars.HasFlag(Devart.Shell.ScrollBars.Disabled)))
                {
                    richTextBoxScrollBars |= System.Windows.Forms.RichTextBoxScrollBars.Horizontal;
                }
                if (scrollBars.HasFlag(Devart.Shell.ScrollBars.Vertical) || (scrollBars.HasFlag(Devart.Shell.ScrollBars.SplitVertically)) || (scrollBars.HasFlag(Devart.Shell.ScrollBars.SplitHorizontally)))
                {
                    richTextBoxScrollBars |= System.Windows.Forms.RichTextBoxScrollBars.Vertical;
                }
            }
            edit.Scrolling.BeginUpdate();
            try
            {
                edit.Scrolling.ScrollBars = richTextBoxScrollBars;
                // The same SplitVertically bit that IsVerticalScrollBarOnLeft reads.
                if (scrollBars.HasFlag(Devart.Shell.ScrollBars.SplitVertically))
                {
                    edit.Scrolling.Options |= ScrollingOptions.LeftVerticalScroll;
                }
                edit.Scrolling.UpdateScroll();
            }
            finally
            {
                edit.Scrolling.EnableUpdate();
            }
        }
        #endregion

        #region Commands filtering
        /// <summary>
        /// Filters go to the command helper that handles this control's registered commands.
        /// </summary>
        public void AddCommandsFilter(Devart.Shell.ICommandTarget filter)
        {
            commandHelper.AddCommandsFilter(filter);
        }

        public void RemoveCommandsFilter(Devart.Shell.ICommandTarget filter)
        {
            commandHelper.RemoveCommandsFilter(filter);
        }
        #endregion

        #region IStatusBarUser Members
        public bool UseStatusBar
        {
            get
            {
                return this.useStatusBar;
            }
            set
            {
                this.useStatusBar = value;
            }
        }

        public void SetInfo()
        {
            if (this.useStatusBar)
            {
                QWhale.Editor.ISyntaxEdit activeEdit = GetActiveEdit();
                int num = activeEdit.Position.Y + 1;
                int result = ((QWhale.Editor.TextSource.ITabulation)activeEdit.Lines).TabPosToPos(((System.Collections.Generic.IList<string>)activeEdit.Lines)[activeEdit.Position.Y], activeEdit.Position.X) + 1;
                int num2 = activeEdit.Position.X + 1;
                Devart.Shell.ServiceManager.StatusBar.SetLineColumnChar(num, result, num2);
            }
        }
        #endregion

        #region IClipboardUser Members
        public bool CanCopy
        {
            get
            {
                return this.GetActiveEdit().Selection.CanCopy();
            }
        }

        /// <summary>
        /// With nothing selected the whole caret line is selected first, so copying acts on the
        /// line. The text is read before copying so TextCopied carries what was copied.
        /// </summary>
        public void Copy()
        {
            if (GetActiveEdit().Selection.IsEmpty)
            {
                GetActiveEdit().Selection.SelectLine();
            }
            string text = GetActiveEdit().Selection.SelectedText;
            GetActiveEdit().Selection.Copy();
            if (this.TextCopied != null)
            {
                TextCopied(this, new Devart.Shell.StringEventArgs(text));
            }
        }

        public bool CanPaste
        {
            get
            {
                return !ReadOnly && GetActiveEdit().Selection.CanPaste();
            }
        }

        /// <summary>
        /// Records where the paste begins: the caret when nothing is selected, otherwise the
        /// selection's top-left. beyondEol is true when that point is not valid text. The paste
        /// runs inside an update opened with InsertBlock, and the caret afterwards becomes the span
        /// end given to TextPasted.
        /// </summary>
        public void Paste()
        {
            System.Drawing.Point point = GetActiveEdit().Selection.IsEmpty ? CaretPosition : new System.Drawing.Point(GetActiveEdit().Selection.SelectionRect.X, GetActiveEdit().Selection.SelectionRect.Y);
            bool beyondEol = !IsValidText(point);
            Devart.Shell.TextSpan textSpan = new Devart.Shell.TextSpan(point, point);
            // On a CustomTextSource this reason is what CanFlushChanges sees while the paste is in
            // progress.
            GetActiveEdit().Source.BeginUpdate(QWhale.Editor.TextSource.UpdateReason.InsertBlock);
            try
            {
                GetActiveEdit().Selection.Paste();
            }
            finally
            {
                GetActiveEdit().Source.EndUpdate();
            }
            textSpan.End = GetActiveEdit().Position;
            RaiseTextPasted(textSpan, beyondEol);
        }

        void RaiseTextPasted(Devart.Shell.TextSpan textSpan, bool beyondEol)
        {
            if (this.TextPasted != null)
            {
                this.TextPasted(this, new Devart.Shell.PasteEventArgs(null, textSpan, beyondEol));
            }
        }

        public bool CanCut
        {
            get
            {
                return GetActiveEdit().Selection.CanCut();
            }
        }

        /// <summary>
        /// Same flow as Copy, but nothing happens when cutting is not possible.
        /// </summary>
        public void Cut()
        {
            if (!CanCut)
            {
                return;
            }
            if (GetActiveEdit().Selection.IsEmpty)
            {
                GetActiveEdit().Selection.SelectLine();
            }
            string text = GetActiveEdit().Selection.SelectedText;
            GetActiveEdit().Selection.Cut();
            if (TextCut != null)
            {
                TextCut(this, new Devart.Shell.StringEventArgs(text));
            }
        }
        #endregion

        #region IFilterCommands Members
        /// <summary>
        /// Delegates to the active edit; 0 when there is no search target.
        /// </summary>
        public int ItemCount
        {
            get
            {
                if (this.SearchTarget == null)
                {
                    return 0;
                }
                return this.SearchTarget.ItemCount;
            }
        }
        #endregion

        #region ITextSearchProvider Members
        /// <summary>
        /// No chained search target: search stays in this editor.
        /// </summary>
        public Devart.Shell.ITextSearchProvider NextTarget
        {
            get
            {
                return null;
            }
        }

        public virtual Devart.Shell.ITextSearchProvider SearchTarget
        {
            get
            {
                return GetActiveEdit();
            }
        }
        #endregion

        #region Init Component Region

        /// <summary>
        /// Designer setup only: fill docking, no margin and the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            base.SuspendLayout();

            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TextEditor";
            this.TabIndex = 0;

            this.ResumeLayout(false);
        }
        #endregion

        #region Commands
        private void OnDeleteCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            // Delete goes through the edit's key processing, so it behaves like the Delete key.
            GetActiveEdit().ProcessKey(System.Windows.Forms.Keys.Delete);
        }

        private void OnSelectAllCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            GetActiveEdit().SelectAll();
        }

        /// <summary>
        /// Delete and Select All are enabled only while there is text.
        /// </summary>
        private void OnUpdateTextCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            command.Visible = true;
            command.Enabled = !this.IsEmpty;
        }

        private void OnUpdatePrintCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            command.Visible = true;
            command.Enabled = true;
        }

        /// <summary>
        /// With a document, its name is centered in the page header and its file name without
        /// extension names the print job; a name Path rejects leaves the job name as it was. Colors
        /// and syntax are turned on, the dialog is owned by the shell's dialog owner, and printing
        /// starts only on OK. A Win32Exception whose message reports success is swallowed, and an
        /// invalid printer becomes a MessageException.
        /// </summary>
        private void OnPrintCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            try
            {
                if (Document != null)
                {
                    PageHeader pageHeader = new PageHeader();
                    pageHeader.CenterText = Document.Name;
                    syntaxEdit.Printing.Header = pageHeader;
                    try
                    {
                        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(Document.Name);
                        syntaxEdit.Printing.PrintDocument.DocumentName = fileNameWithoutExtension;
                    }
                    catch
                    {
                    }
                }
                syntaxEdit.Printing.Options |= PrintOptions.UseColors | PrintOptions.UseSyntax;
                DialogResult dialogResult = syntaxEdit.Printing.ExecutePrintDialog(Devart.Shell.ServiceManager.Windows.DialogOwner);
                if (dialogResult == DialogResult.OK)
                {
                    syntaxEdit.Printing.Print();
                }
            }
            catch (Win32Exception ex)
            {
                if (ex.Message != "The operation completed successfully")
                {
                    throw;
                }
            }
            catch (InvalidPrinterException ex2)
            {
                throw new Devart.Shell.MessageException(ex2.Message, ex2);
            }
        }

        private void OnUpdateGotoLineCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            command.Enabled = command.Visible = true;
        }

        /// <summary>
        /// The dialog receives the caret line and the line count, and on OK the active edit moves
        /// to the line SkxO returns.
        /// </summary>
        private void OnGotoLineCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            rkxV dialog = new rkxV();
            dialog.Okxe(CaretPosition.Y);
            dialog.UkxN(syntaxEdit.Lines.Count);
            if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                GetActiveEdit().MoveToLine(dialog.SkxO());
            }
        }

        private void OnUpdateChangeCaseCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            command.Enabled = !ReadOnly;
        }

        private void OnLineCutCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            if (GetActiveEdit().Lines.Count == 1 && GetActiveEdit().Lines[0].Length == 0)
            {
                return;
            }
            StartCompoundAction(TextEditorSR.CutLine);
            try
            {
                if (CaretPosition.Y == GetActiveEdit().Lines.Count - 1)
                {
                    Rectangle selection;
                    int num = this.CaretPosition.Y - 1;
                    if (num < 0)
                    {
                        selection = new Rectangle(0, 0, GetActiveEdit().DisplayLines.Lines[0].Length, 0);
                    }
                    else
                    {
                        int length = GetActiveEdit().DisplayLines.Lines[num].Length;
                        selection = new Rectangle(length, num, GetActiveEdit().DisplayLines.Lines[num + 1].Length, 1);
                    }
                    CaretPosition = selection.Location;
                    GetActiveEdit().Selection.SetSelection(QWhale.Editor.SelectionType.Stream, selection);
                    GetActiveEdit().Selection.Cut();
                }
                else
                {
                    GetActiveEdit().Selection.CutLine();
                }
            }
            finally
            {
                FinishCompoundAction();
            }
        }

        private void OnUpdateLineCutCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            command.Enabled = !ReadOnly;
        }

        private void OnMakeUpperCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            StartCompoundAction(TextEditorSR.ChangeCaseAction);
            try
            {
                GetActiveEdit().Selection.UpperCase();
            }
            finally
            {
                FinishCompoundAction();
            }
        }

        private void OnMakeLowerCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            StartCompoundAction(TextEditorSR.ChangeCaseAction);
            try
            {
                GetActiveEdit().Selection.LowerCase();
            }
            finally
            {
                FinishCompoundAction();
            }
        }

        private void OnUpdateIndentCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            // Indentation needs an editable text and focus on the main edit.
            command.Enabled = (!ReadOnly && Focused);
        }

        private void OnDecreaseIndentCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            ChangeIndent(false);
        }

        private void OnIncreaseIndentCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            ChangeIndent(true);
        }

        /// <summary>
        /// Indent or unindent of the selection runs as one compound action named for the direction;
        /// ikir follows only when a selection remains.
        /// </summary>
        private void ChangeIndent(bool increase)
        {
            string actionName = increase ? TextEditorSR.IncreaseIndentAction : TextEditorSR.DecreaseIndentAction;
            StartCompoundAction(actionName);
            try
            {
                CustomSyntaxEdit edit = GetActiveEdit();
                if (increase)
                {
                    edit.Selection.Indent();
                }
                else
                {
                    edit.Selection.UnIndent();
                }
                if (!edit.Selection.IsEmpty)
                {
                    edit.ikir();
                }
            }
            finally
            {
                FinishCompoundAction();
            }
        }

        private void OnToggleBookmarkCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            syntaxEdit.ToggleBookmark();
        }

        private void OnUpdateToggleBookmarkCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            // Hidden when bookmarks are disabled; otherwise enabled only if the text is editable,
            // the main window is enabled and focus is inside this control.
            command.Visible = allowBookmarks;
            if (allowBookmarks)
            {
                command.Enabled = !ReadOnly && Devart.Common.UnsafeNativeMethods.IsWindowEnabled(Devart.Shell.ServiceManager.MainWindow.Handle) && this.ContainsFocus;
            }
        }

        private void OnPrevBookmarkCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            syntaxEdit.Source.BookMarks.GotoPrevBookMark();
        }

        private void OnUpdateBookmarkNavigationCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            // Bookmark navigation and clearing need at least one bookmark in the shared source.
            command.Enabled = !ReadOnly && Bookmarks.Count > 0;
        }

        private void OnNextBookmarkCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            syntaxEdit.Source.BookMarks.GotoNextBookMark();
        }

        private void OnClearBookmarksCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            syntaxEdit.Source.BookMarks.ClearAllBookMarks();
        }

        private void OnUpdateShowLineNumbersCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            command.Enabled = true;
            // These toggles read and flip the shared Text option rather than this control's
            // property; the new value reaches editors through the options service.
            command.Checked = command.Enabled && (bool)Devart.Shell.ServiceManager.Options.GetValue("Text", "ShowLineNumbers");
        }

        private void OnShowLineNumbersCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            bool value = (bool)Devart.Shell.ServiceManager.Options.GetValue("Text", "ShowLineNumbers");
            Devart.Shell.ServiceManager.Options.SetValue("Text", "ShowLineNumbers", !value);
        }

        private void OnUpdateViewSpacesCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            // Enabled only when the shell's active window is a document window.
            command.Enabled = Devart.Shell.ServiceManager.Windows.ActiveWindow is Devart.Shell.IDocumentWindow;
            command.Checked = command.Enabled && (bool)Devart.Shell.ServiceManager.Options.GetValue("Text", "ShowWhiteSpaces");
        }

        private void OnViewSpacesCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            bool value = (bool)Devart.Shell.ServiceManager.Options.GetValue("Text", "ShowWhiteSpaces");
            Devart.Shell.ServiceManager.Options.SetValue("Text", "ShowWhiteSpaces", !value);
        }

        private void OnUpdateWordWrapCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            command.Enabled = true;
            command.Checked = command.Enabled && (bool)Devart.Shell.ServiceManager.Options.GetValue("Text", "WordWrap");
        }

        private void OnWordWrapCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            bool value = (bool)Devart.Shell.ServiceManager.Options.GetValue("Text", "WordWrap");
            Devart.Shell.ServiceManager.Options.SetValue("Text", "WordWrap", !value);
        }

        private void OnIncrementFontSizeCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            // The font size commands call OkiB with 1, -1 and 0.
            syntaxEdit.OkiB(1);
        }

        private void OnDecrementFontSizeCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            syntaxEdit.OkiB(-1);
        }

        private void OnSetDefaultFontSizeCommand(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
        {
            syntaxEdit.OkiB(0);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// The split edit is subscribed and announced only on the first horizontal split; every
        /// split event then focuses it.
        /// </summary>
        private void OnSplitHorz(object sender, System.EventArgs e)
        {
            CustomSyntaxEdit containerForSelectionPoint = syntaxEdit.HorzSplitEdit as CustomSyntaxEdit;
            if (containerForSelectionPoint != null && this.firstHorzSplit)
            {
                AttachSplitEditor(containerForSelectionPoint);
            }
            firstHorzSplit = false;
            if (containerForSelectionPoint != null)
            {
                containerForSelectionPoint.Focus();
            }
        }

        private void OnSplitVert(object sender, System.EventArgs e)
        {
            CustomSyntaxEdit containerForSelectionPoint = syntaxEdit.VertSplitEdit as CustomSyntaxEdit;
            if (containerForSelectionPoint != null && this.firstVertSplit)
            {
                AttachSplitEditor(containerForSelectionPoint);
            }
            firstVertSplit = false;
            if (containerForSelectionPoint != null)
            {
                containerForSelectionPoint.Focus();
            }
        }

        /// <summary>
        /// Subscribing first means the edit's handlers are in place before SplitEditorAdded
        /// listeners see it.
        /// </summary>
        private void AttachSplitEditor(CustomSyntaxEdit edit)
        {
            SubscribeEditorEvents(edit);
            RaiseSplitEditorAdded(edit);
        }

        private void RaiseSplitEditorAdded(System.Windows.Forms.Control editor)
        {
            if (this.SplitEditorAdded != null && editor != null)
            {
                this.SplitEditorAdded(this, new ControlEventArgs(editor));
            }
        }

        /// <summary>
        /// Handlers receive the painting edit as sender and an empty rectangle; exceptions are
        /// traced and not rethrown, so a throwing handler does not break the edit's painting.
        /// </summary>
        private void OnEditPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (TextPainted != null)
            {
                try
                {
                    Graphics graphics = e.Graphics;
                    System.Drawing.Rectangle emptyRect = Rectangle.Empty;
                    TextPainted(this, new Devart.Shell.TextPaintEventArgs(this, sender, graphics, emptyRect));
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
            }
        }

        /// <summary>
        /// Null, Other and Navigate do not count as text changes.
        /// </summary>
        private bool IsTextChangeReason(QWhale.Editor.PositionChangedEventArgs args)
        {
            return args != null && args.Reason != QWhale.Editor.TextSource.UpdateReason.Other && !(args.Reason == QWhale.Editor.TextSource.UpdateReason.Navigate);
        }

        /// <summary>
        /// A DeleteBlock that moved nothing (both deltas 0) is ignored; every other reason counts
        /// even with zero deltas.
        /// </summary>
        private bool IsEffectiveChange(QWhale.Editor.PositionChangedEventArgs args)
        {
            return args != null && (args.Reason != QWhale.Editor.TextSource.UpdateReason.DeleteBlock || args.DeltaX != 0 || args.DeltaY != 0);
        }

        /// <summary>
        /// Flushing is allowed outside any update, or inside one whose reason on a CustomTextSource
        /// is not Navigate; other sources wait until their update closes.
        /// </summary>
        private bool CanFlushChanges()
        {
            if (syntaxEdit.Source.UpdateCount == 0)
            {
                return true;
            }
            CustomTextSource customTextSource = syntaxEdit.Source as CustomTextSource;
            return customTextSource != null && customTextSource.UpdateReason != QWhale.Editor.TextSource.UpdateReason.Navigate;
        }

        /// <summary>
        /// Each notification first flushes the change queued by the previous one when allowed, then
        /// queues itself if it is an effective text change. When no update is open, that change is
        /// flushed too and the queue cleared. Typing one character outside an update queues an
        /// Insert and raises it at once; inside an update that allows flushing, notifications are
        /// raised one step behind until the update ends.
        /// </summary>
        internal void OnEditTextChanged(object sender, System.EventArgs e)
        {
            if (this.CanFlushChanges())
            {
                this.FlushPendingChange();
            }
            QWhale.Editor.PositionChangedEventArgs positionChangedEventArgs = e as QWhale.Editor.PositionChangedEventArgs;
            if (this.IsTextChangeReason(positionChangedEventArgs) && this.IsEffectiveChange(positionChangedEventArgs))
            {
                this.pendingChanges.Push(new PendingChange(positionChangedEventArgs, this.CaretPosition));
            }
            if (syntaxEdit.Source.UpdateCount == 0)
            {
                // The -1 event fires only when no change was queued, so listeners still learn that
                // the text changed.
                if (!this.FlushPendingChange() && this.pendingChanges.IsEmpty)
                {
                    OnTextChanged(-1, -1, -1, -1, -1, -1);
                }
                this.pendingChanges.Clear();
            }
        }

        /// <summary>
        /// Raises the current change unless suppressed, then commits it either way, so a suppressed
        /// change still becomes the previous one. Returns whether a change was present, raised or
        /// not.
        /// </summary>
        private bool FlushPendingChange()
        {
            PendingChange change = this.pendingChanges.Current;
            if (change != null && !IsSuppressedChange(change, this.pendingChanges.PreviousReason))
            {
                RaiseTextChanged(change);
            }
            this.pendingChanges.Commit();
            return change != null;
        }

        /// <summary>
        /// After a Break, a following Insert is relabelled Other in the shared event args, which
        /// sends it to the default branch in RaiseTextChanged, and a following DeleteBlock is
        /// dropped.
        /// </summary>
        private bool IsSuppressedChange(PendingChange change, QWhale.Editor.TextSource.UpdateReason previousReason)
        {
            if (previousReason == QWhale.Editor.TextSource.UpdateReason.Break)
            {
                if (change.Args.Reason == QWhale.Editor.TextSource.UpdateReason.Insert)
                {
                    change.Args.Reason = QWhale.Editor.TextSource.UpdateReason.Other;
                }
                else if (change.Args.Reason == QWhale.Editor.TextSource.UpdateReason.DeleteBlock)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Derives the old span and the new end from the caret recorded with the change. For
        /// deletions the old end is that caret moved by the negated deltas and the new end stays at
        /// the caret; otherwise the old span is empty at the caret and the new end adds the deltas.
        /// Insert at (4,2) with DeltaX 3 gives start and end (4,2) and new end (7,2); Delete at
        /// (4,2) with DeltaX -3 gives end (7,2).
        /// </summary>
        private void RaiseTextChanged(PendingChange change)
        {
            System.Drawing.Point position = change.Position;
            System.Drawing.Point start = position;
            System.Drawing.Point end = position;
            System.Drawing.Point newEnd = position;
            if (change.Args.Reason == QWhale.Editor.TextSource.UpdateReason.Delete || change.Args.Reason == QWhale.Editor.TextSource.UpdateReason.DeleteBlock)
            {
                end.Offset(-change.Args.DeltaX, -change.Args.DeltaY);
            }
            else
            {
                newEnd.Offset(change.Args.DeltaX, change.Args.DeltaY);
            }
            if (change.Args.Reason == QWhale.Editor.TextSource.UpdateReason.Break || change.Args.Reason == QWhale.Editor.TextSource.UpdateReason.Insert || change.Args.Reason == QWhale.Editor.TextSource.UpdateReason.InsertBlock)
            {
                start = end;
            }
            // During an undo hkYh gets Undo whatever the update reason; otherwise the value comes
            // from the update reason, with unlisted reasons giving NotValid.
            if ((GetActiveEdit().Source.State & QWhale.Editor.TextSource.NotifyState.Undo) == QWhale.Editor.TextSource.NotifyState.Undo)
            {
                GetActiveEdit().hkYh(Devart.Shell.TextChangedReason.Undo);
            }
            else
            {
                switch (change.Args.Reason)
                {
                    case QWhale.Editor.TextSource.UpdateReason.Break:
                        GetActiveEdit().hkYh(Devart.Shell.TextChangedReason.Paste);
                        break;
                    case QWhale.Editor.TextSource.UpdateReason.Delete:
                    case QWhale.Editor.TextSource.UpdateReason.UnBreak:
                    case QWhale.Editor.TextSource.UpdateReason.DeleteBlock:
                        GetActiveEdit().hkYh(Devart.Shell.TextChangedReason.Replace);
                        break;
                    case QWhale.Editor.TextSource.UpdateReason.Insert:
                        GetActiveEdit().hkYh(Devart.Shell.TextChangedReason.Delete);
                        break;
                    default:
                        GetActiveEdit().hkYh(Devart.Shell.TextChangedReason.NotValid);
                        break;
                }
            }
            // Arguments go line first, then column, as OnTextChanged expects.
            OnTextChanged(start.Y, start.X, end.Y, end.X, newEnd.Y, newEnd.X);
        }

        private void OnEditDragOver(object sender, DragEventArgs e)
        {
            if (this.DragOverEditor != null)
            {
                this.DragOverEditor(this, e);
            }
        }

        private void OnEditDragDrop(object sender, DragEventArgs e)
        {
            if (this.DragDropEditor != null)
            {
                this.DragDropEditor(this, e);
            }
        }

        private void OnEditSourceStateChanged(object sender, QWhale.Editor.NotifyEventArgs e)
        {
            this.OnSourceStateChanged(e);
        }

        private void OnEditKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        private void OnEditKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }

        private void OnEditKeyPressed(object sender, System.EventArgs e)
        {
            if (this.KeyPressed != null)
            {
                this.KeyPressed(this, System.EventArgs.Empty);
            }
        }

        private void OnEditKeyPressing(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (this.KeyPressing != null)
            {
                this.KeyPressing(sender, e);
            }
        }

        private void OnEditHorizontalScroll(object sender, System.EventArgs e)
        {
            if (this.ScrollChanged != null)
            {
                this.ScrollChanged(this, false);
            }
        }

        private void OnEditVerticalScroll(object sender, System.EventArgs e)
        {
            if (this.ScrollChanged != null)
            {
                this.ScrollChanged(this, true);
            }
        }

        /// <summary>
        /// Subclasses each edit window as its handle appears, including a recreated handle, and
        /// records it so the original procedure can be restored; the layout then runs because it
        /// needs the handle.
        /// </summary>
        private void OnEditHandleCreated(object sender, System.EventArgs e)
        {
            HookedWindow hookedWindow = new HookedWindow();
            hookedWindow.Control = (System.Windows.Forms.Control)sender;
            hookedWindow.WindowProc = new Devart.Common.UnsafeNativeMethods.WndProc(this.HookedWindowProc);
            hookedWindow.OldWindowProc = this.SubclassWindow(hookedWindow.Control.Handle, hookedWindow.WindowProc);
            this.hookedWindows.Add(hookedWindow);
            UpdateScrollBarsLayout();
        }

        /// <summary>
        /// Restores the original procedure while the handle is still valid and forgets the window,
        /// so a recreated handle is hooked again.
        /// </summary>
        private void OnEditHandleDestroyed(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Control control = (System.Windows.Forms.Control)sender;
            System.IntPtr handle = control.Handle;
            HookedWindow hookedWindow = this.FindHookedWindow(handle);
            this.RestoreWindowProc(handle, hookedWindow.OldWindowProc);
            this.hookedWindows.Remove(hookedWindow);
        }

        private void OnEditSelectionChanged(object sender, System.EventArgs e)
        {
            this.OnSelectionChanged();
        }

        /// <summary>
        /// Disposed controls are skipped because their windows no longer exist.
        /// </summary>
        private void UnhookWindow(HookedWindow hookedWindow)
        {
            if (!hookedWindow.Control.IsDisposed)
            {
                this.RestoreWindowProc(hookedWindow.Control.Handle, hookedWindow.OldWindowProc);
            }
        }
        #endregion

        #region ISerializeToString members

        /// <summary>
        /// Serialization has data whenever the editor holds text.
        /// </summary>
        public bool HasDataToSerialize
        {
            get
            {
                return !IsEmpty;
            }            
        }

        public event EventHandler Changed;

        public void LoadFromXml(XmlReader reader)
        {
        }

        public void SaveToXml(XmlWriter writer, bool allData = false)
        {
        }
        #endregion

        #region ISerializeToString members

        /// <summary>
        /// Raised from OnTextChanged after the shell TextChanged event.
        /// </summary>
        private void RaiseChanged()
        {
            if (this.Changed != null)
                this.Changed(this, EventArgs.Empty);
        }

        #endregion

        #region ITextEditor members
        /// <summary>
        /// Lines of the main edit, which are the shared source lines for every view.
        /// </summary>
        public System.Collections.Generic.IList<string> Lines
        {
            get { return syntaxEdit.Lines; }
        }

        /// <summary>
        /// Focuses the main edit, whereas OnGotFocus focuses the active edit.
        /// </summary>
        public virtual void Activate()
        {
            syntaxEdit.Focus();
        }

        public double GetLineHeight()
        {
            return syntaxEdit.Painter.LineHeight;
        }

        /// <summary>
        /// Refresh repaints at once; Invalidate only marks the edit for the next paint.
        /// </summary>
        public void Redraw(bool direct)
        {
            if (direct)
            {
                GetActiveEdit().Refresh();
            }
            else
            {
                GetActiveEdit().Invalidate();
            }
        }

        public System.Drawing.Point ClientToScreen(System.Drawing.Point pos)
        {
            return GetActiveEdit().PointToScreen(pos);
        }

        public System.Drawing.Point ScreenToClient(System.Drawing.Point pos)
        {
            return GetActiveEdit().PointToClient(pos);
        }

        /// <summary>
        /// Maps a point in the active edit's display lines to a point in the source lines.
        /// </summary>
        public System.Drawing.Point DisplayPointToRealPoint(System.Drawing.Point pos)
        {
            return GetActiveEdit().DisplayLines.DisplayPointToPoint(pos);
        }

        /// <summary>
        /// Clears the main edit's selection only; split views keep theirs.
        /// </summary>
        public void ResetSelection()
        {
            if (syntaxEdit != null && syntaxEdit.Selection != null)
                syntaxEdit.Selection.Clear();
        }

        public event EventHandler Activated;
        #endregion

        #region ISplittableEditor Members
        public System.Windows.Forms.Control ActiveEditor
        {
            get
            {
                return GetActiveEdit();
            }
        }

        /// <summary>
        /// A lazy iterator: the edits are read from the shared source when enumerated, not when the
        /// property is read.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Editors
        {
            get
            {
                foreach (QWhale.Editor.ISyntaxEdit current in syntaxEdit.Source.Edits)
                {
                    yield return (System.Windows.Forms.Control)current;
                }
                yield break;
            }
        }

        public event EventHandler<ControlEventArgs> SplitEditorAdded;
        #endregion

        #region ILineStylesProvider

        /// <summary>
        /// Unknown style names are ignored here and in the fore color setter.
        /// </summary>
        void ILineStylesProvider.SetLineStyleBackColor(string styleName, Color color)
        {
            int index = syntaxEdit.LineStyles.IndexOfName(styleName);
            if (index < 0) return;
            syntaxEdit.LineStyles[index].BackColor = color;
        }
        
        void ILineStylesProvider.SetLineStyleForeColor(string styleName, Color color)
        {
            int index = syntaxEdit.LineStyles.IndexOfName(styleName);
            if (index < 0) return;
            syntaxEdit.LineStyles[index].ForeColor = color;
        }

        /// <summary>
        /// Returns the index the library assigns, with an empty third color and the BeyondEol
        /// option.
        /// </summary>
        int ILineStylesProvider.AddLineStyle(string styleName, Color foreColor, Color backColor, int fontStyle)
        {
            return syntaxEdit.LineStyles.AddLineStyle(styleName, foreColor, backColor, Color.Empty, fontStyle, LineStyleOptions.BeyondEol);
        } 
        #endregion

        #region IDocumentViewControl
        public Bitmap GetScreenshot()
        {
            return syntaxEdit.jkiR();
        }
        #endregion

        /// <summary>
        /// These explicit interface events forward to the control's own KeyUp and KeyDown, which
        /// OnEditKeyUp and OnEditKeyDown raise for key events from every subscribed edit.
        /// </summary>
        event KeyEventHandler ITextEditor.KeyUp
        {
            add { this.KeyUp += value; }
            remove { this.KeyUp -= value; }
        }
        
        event KeyEventHandler ITextEditor.KeyDown
        {
            add { this.KeyDown += value; }
            remove { this.KeyDown -= value; }
        }
    }
}
