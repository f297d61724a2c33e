/*
 * Hosts a source-code editor with an optional navigation bar of two image combos, objects and
 * members, filled by an ICodeNavigationBarProvider resolved from ServiceManager. Caret moves
 * restart a 300 ms timer; its tick asks the provider to synchronize to the caret and reselects the
 * combos. Picking a combo entry asks the provider to move the caret. The navigateToEditor and
 * navigateToCombos flags stop each direction from triggering the other. Text edits mark the
 * assigned ICodeSource dirty, and each assigned source gets a CodeEditorBuffer over this editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Devart.Common;

using Devart.Shell.LanguageService;

using QWhale.Editor;
using QWhale.Editor.TextSource;

using QWhale.Syntax.CodeCompletion;

namespace Devart.Shell {
  internal sealed class CodeEditor : TextEditor, ICodeEditor {
    /// <summary>
    /// Sent to suspend and resume painting while navigationBarProvider_SynchRequired refills the
    /// combos.
    /// </summary>
    private const int WM_SETREDRAW = 0x000B;

    /// <summary>
    /// The panel, both combos and navigationTimer stay null until ShowNavigationBar is first set to
    /// true while AllowNavigationBar holds.
    /// </summary>
    private System.Windows.Forms.Panel pnlCombo;
    private DevExpress.XtraEditors.ImageComboBoxEdit cbObjects;
    private DevExpress.XtraEditors.ImageComboBoxEdit cbMembers;

    private ICodeNavigationBarProvider navigationBarProvider;
    private ICodeSource source;
    /// <summary>
    /// False while the combos are reselected from the caret, so ComboChanged does not navigate the
    /// editor back.
    /// </summary>
    private bool navigateToEditor;
    /// <summary>
    /// False while the provider moves the caret, so the resulting caret change does not restart the
    /// timer.
    /// </summary>
    private bool navigateToCombos;
    private System.Windows.Forms.Timer navigationTimer;

    public CodeEditor() {
      navigateToEditor = true;
      navigateToCombos = true;

      syntaxEdit.Gutter.Visible = false;
      syntaxEdit.HighlightBreakpoints = true;

      // Turns contours on in every edit view over the shared text source, not just the primary
      // one.
      foreach (ISyntaxEdit edit in syntaxEdit.Source.Edits) {
        ((CustomSyntaxEdit)edit).ShowContours = true;
      }

      // Binds the MoveToNavigationBar command in the TextEditor context; MoveToDropDown_Update
      // enables it only while the bar is visible.
      RegisterCommandHandlers(
          "MoveToNavigationBar",
          "TextEditor",
          new CommandHandler(MoveToDropDown_Invoke),
          new CommandHandler(MoveToDropDown_Update)
      );
    }

    /// <summary>
    /// The timer and provider are created together in InitializeComponent, so both are torn down
    /// under the timer check. The combos are freed through components.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (navigationTimer != null) {
          navigationTimer.Tick -= new EventHandler(navigationTimer_Tick);
          navigationTimer.Dispose();
          navigationTimer = null;

          if (navigationBarProvider != null) {
            navigationBarProvider.SynchRequired -= new EventHandler(navigationBarProvider_SynchRequired);
                        navigationBarProvider.Dispose();
          }
        }

        if (cbMembers != null) {
          cbMembers.CloseUp -= new CloseUpEventHandler(combo_CloseUp);
          cbMembers.KeyDown -= new KeyEventHandler(combo_KeyDown);
        }
        if (cbObjects != null) {
          cbObjects.CloseUp -= new CloseUpEventHandler(combo_CloseUp);
          cbObjects.KeyDown -= new KeyEventHandler(combo_KeyDown);
        }

        if (source != null) {
          ((IDisposable)source).Dispose();
          source = null;
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// The first true value, with AllowNavigationBar, builds the bar controls and provider once.
    /// Later values only re-evaluate visibility.
    /// </summary>
    internal override bool ShowNavigationBar {
      set {
        base.ShowNavigationBar = value;
        if (value && AllowNavigationBar && pnlCombo == null) {
          InitializeComponent();
          InitializeStrings();
        }
        if (pnlCombo != null) {
          TryShowNavigationBar();
        }
      }
    }

    /// <summary>
    /// Re-evaluates visibility because the empty-bar rule may now hide or reveal the panel.
    /// </summary>
    internal override bool HideNavigationBarIfEmpty {
      set {
        base.HideNavigationBarIfEmpty = value;
        if (pnlCombo != null) {
          TryShowNavigationBar();
        }
      }
    }

    private bool IsNavigationBarVisible {
      get { return pnlCombo != null && pnlCombo.Visible; }
    }

    #region --- PropertyProvider ---

    public override object GetProperty(string propertyName) {
      // DrawStatementContours
      if (propertyName == "DrawStatementContours") {
        // Reads the primary edit only, while SetProperty writes every edit view.
        return syntaxEdit.ShowContours;
      }

      return base.GetProperty(propertyName);
    }
    #endregion

    public ITextSourceEventsProvider CreateEventsProvider() {
      return ((CustomTextStrings)syntaxEdit.Source.Lines).Events;
    }

    /// <summary>
    /// Clears CommandExecutionPending before the replace, then marks the source dirty. Returns true
    /// whatever the base call returns.
    /// </summary>
    public override bool ReplaceText(Point startPos, Point endPos, string text) {
      ((ITextNotify)syntaxEdit.Source).State &= ~NotifyState.CommandExecutionPending;
      base.ReplaceText(startPos, endPos, text);

      if (source != null) {
        source.IsDirty = true;
      }

      return true;
    }

    public override void SetProperty(string propertyName, object value) {
      // DrawStatementContours
      if (propertyName == "DrawStatementContours") {
        foreach (ISyntaxEdit edit in syntaxEdit.Source.Edits) {
          ((CustomSyntaxEdit)edit).ShowContours = (bool)value;
        }
      }
      else {
        base.SetProperty(propertyName, value);
      }
    }

    #region ITextEditorEx

    protected override IHelpContext CreateHelpContext() {
      IHelpContext result = base.CreateHelpContext();

      // Adds the source's own help context as a sub-context when it provides one.
      if (source != null) {
        IHelpContextProvider provider = source as IHelpContextProvider;
        if (provider != null && provider.HelpContext != null)
          result.SubContexts.Add(provider.HelpContext);
      }

      return result;
    }

    #endregion

    protected override void OnCaretPositionChanged(bool textChanged) {
      if (ShowNavigationBar && navigateToCombos) {
        // Stopping and restarting delays the sync, so a burst of caret moves yields one update 300
        // ms after the caret rests.
        navigationTimer.Stop();
        navigationTimer.Start();
      }

      base.OnCaretPositionChanged(textChanged);
    }

    protected override void OnSizeChanged(EventArgs e) {
      base.OnSizeChanged(e);
      NavCombosSizeSet();
    }

    protected override void OnTextChanged(int startLine, int startIndex, int oldEndLine, int oldEndIndex, int newEndLine, int newEndIndex) {
      if (source != null) {
        source.IsDirty = true;
      }

      base.OnTextChanged(startLine, startIndex, oldEndLine, oldEndIndex, newEndLine, newEndIndex);
    }

    #region --- UI ---

    private void NavCombosSizeSet() {
      if (pnlCombo != null) {
        pnlCombo.SuspendLayout();
        // Splits the width with a 6 px gap; for example, Width 900 gives two 447 px combos, and
        // members starts 453 px right of objects.
        int combosWidth = (this.Width / 2) - 3;
        cbObjects.Width = combosWidth;
        cbMembers.Width = combosWidth;
        cbMembers.Left = cbObjects.Left + combosWidth + 6;
        pnlCombo.ResumeLayout();
      }
    }

    /// <summary>
    /// Called only once pnlCombo exists, so the combos and timer exist too. When
    /// HideNavigationBarIfEmpty is set, fewer than 2 object entries (0 or 1) hide the bar. Stopping
    /// the timer drops any pending caret sync.
    /// </summary>
    private void TryShowNavigationBar() {
      bool visible = ShowNavigationBar;
      if (HideNavigationBarIfEmpty) {
        if (visible && cbObjects.Properties.Items.Count < 2) {
          visible = false;
        }
      }

      pnlCombo.Visible = visible;
      navigationTimer.Stop();
      NavCombosSizeSet();
    }

    /// <summary>
    /// The provider is resolved only if Source is already set. OnSizeChanged lays out the combos
    /// for the current width. The panel is sized to the combo height plus 4, and the objects combo
    /// is filled last, once the provider exists.
    /// </summary>
    private void InitializeComponent() {
      this.pnlCombo = new System.Windows.Forms.Panel();
      this.cbMembers = new DevExpress.XtraEditors.ImageComboBoxEdit();
      this.cbObjects = new DevExpress.XtraEditors.ImageComboBoxEdit();
      this.navigationTimer = new System.Windows.Forms.Timer();
      this.pnlCombo.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbMembers.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbObjects.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // pnlCombo
      // 
      this.pnlCombo.Controls.Add(this.cbMembers);
      this.pnlCombo.Controls.Add(this.cbObjects);
      this.pnlCombo.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlCombo.Location = new System.Drawing.Point(0, 0);
      this.pnlCombo.Name = "pnlCombo";
      this.pnlCombo.Size = new System.Drawing.Size(904, 26);
      this.pnlCombo.TabIndex = 3;
      // 
      // cbMembers
      // 
      this.cbMembers.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.cbMembers.EditValue = "";
      this.cbMembers.Location = new System.Drawing.Point(464, 2);
      this.cbMembers.Name = "cbMembers";
      this.cbMembers.ToolTip = "Subobjects";
            cbMembers.Properties.AutoComplete = true;
      cbMembers.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      cbMembers.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbMembers.Size = new System.Drawing.Size(440, 22);
      this.cbMembers.TabIndex = 2;
      this.cbMembers.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.combo_CloseUp);
      this.cbMembers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.combo_KeyDown);
      // 
      // cbObjects
      // 
      this.cbObjects.EditValue = "";
      this.cbObjects.Location = new System.Drawing.Point(0, 2);
      this.cbObjects.Name = "cbObjects";
      this.cbObjects.ToolTip = "Objects";
            cbObjects.Properties.AutoComplete = true;
      cbObjects.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      cbObjects.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbObjects.Size = new System.Drawing.Size(456, 22);
      this.cbObjects.TabIndex = 1;
      this.cbObjects.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.combo_CloseUp);
      this.cbObjects.KeyDown += new System.Windows.Forms.KeyEventHandler(this.combo_KeyDown);
      // 
      // navigationTimer
      // 
      this.navigationTimer.Interval = 300;
      this.navigationTimer.Tick += new System.EventHandler(this.navigationTimer_Tick);
      // 
      // CodeEditor
      // 
      this.Controls.Add(this.pnlCombo);
      this.pnlCombo.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.cbMembers.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbObjects.Properties)).EndInit();
      this.ResumeLayout(false);

      // Init navigationBarProvider
      InitNavigationBarProvider();
      if (navigationBarProvider != null) {
        navigationBarProvider.SynchRequired += new EventHandler(navigationBarProvider_SynchRequired);
        cbObjects.Properties.SmallImages = navigationBarProvider.ImageList.Images;
        cbMembers.Properties.SmallImages = navigationBarProvider.ImageList.Images;
      }

      OnSizeChanged(null);

      // Dispose items on dispose
      components.Add(cbMembers);
      components.Add(cbObjects);

      pnlCombo.Height = cbObjects.Height + 4;
      if (navigationBarProvider != null) {
        UpdateComboUI(cbObjects, navigationBarProvider.GetItems(CodeNavigationLevel.Objects));
      }
    }

    /// <summary>
    /// Replaces the designer's literal tooltips with resource strings.
    /// </summary>
    private void InitializeStrings() {
      cbMembers.ToolTip = TextEditorRes.CodeEditor_cbMembers_ToolTip;
      cbObjects.ToolTip = TextEditorRes.CodeEditor_cbObjects_ToolTip;
    }

    /// <summary>
    /// Clears and refills a combo. Each entry's Value keeps its ICodeNavigationBarItem so the
    /// CloseUp and KeyDown handlers can recover it. The text format level is chosen by which combo
    /// is passed. Ends by re-checking visibility, since the item count may cross the hide
    /// threshold.
    /// </summary>
    private void UpdateComboUI(ImageComboBoxEdit cbEdit, IList<ICodeNavigationBarItem> items) {
      if (navigationBarProvider == null) {
        return;
      }

      DevExpress.XtraEditors.Controls.ImageComboBoxItemCollection cbItems = cbEdit.Properties.Items;
      cbItems.Clear();

      if (items != null) {
        foreach (ICodeNavigationBarItem item in items) {
          DevExpress.XtraEditors.Controls.ImageComboBoxItem newItem = new DevExpress.XtraEditors.Controls.ImageComboBoxItem(
            navigationBarProvider.FormatItemText(cbEdit == cbObjects ? CodeNavigationLevel.Objects : CodeNavigationLevel.Members, item),
            item.ImageIndex);
          newItem.Value = item;
          cbItems.Add(newItem);
        }
      }

      TryShowNavigationBar();
    }

    /// <summary>
    /// The provider syncs to the caret first. The member list is rebuilt for the newly selected
    /// object before its index is applied, since that index refers to the new list.
    /// navigateToEditor is off so these selections do not navigate.
    /// </summary>
    private void UpdateCombosUISelection() {
      if (navigationBarProvider == null) {
        return;
      }

      navigateToEditor = false;

      navigationBarProvider.Synchronize(CaretPosition);

      cbObjects.SelectedIndex = navigationBarProvider.GetSelectedIndex(CodeNavigationLevel.Objects);
      UpdateComboUI(cbMembers, navigationBarProvider.GetItems(CodeNavigationLevel.Members));
      cbMembers.SelectedIndex = navigationBarProvider.GetSelectedIndex(CodeNavigationLevel.Members);

      navigateToEditor = true;
    }

    /// <summary>
    /// Navigate moves the caret with navigateToCombos off, so the timer is not restarted.
    /// Synchronize then aligns the provider with the new caret. Choosing an object refills the
    /// member list. A null item skips all of this but may still focus the editor.
    /// </summary>
    private void ComboChanged(ComboBoxEdit combo, ICodeNavigationBarItem item, bool gotoEditor) {
      if (item != null && navigationBarProvider != null) {
        if (navigateToEditor) {
          navigateToCombos = false;

          navigationBarProvider.Navigate(item);
          navigationBarProvider.Synchronize(CaretPosition);

          navigateToCombos = true;
        }
        if (combo == cbObjects) {
          UpdateComboUI(cbMembers, navigationBarProvider.GetItems(CodeNavigationLevel.Members));
        }
      }

      if (gotoEditor) {
        SyntaxEdit.Select();
      }
    }
    #endregion

    #region --- UI EventHandlers ---

    private void combo_CloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e) {
      ICodeNavigationBarItem item = null;
      // Only a normal close yields an item; a cancelled popup passes null, which skips navigation
      // but still returns focus to the editor.
      if (e.CloseMode == DevExpress.XtraEditors.PopupCloseMode.Normal) {
        if (e.Value is DevExpress.XtraEditors.Controls.ImageComboBoxItem) {
          item = (ICodeNavigationBarItem)((DevExpress.XtraEditors.Controls.ImageComboBoxItem)e.Value).Value;
        }
      }
      ComboChanged((ComboBoxEdit)sender, item, true);
    }

    private void combo_KeyDown(object sender, KeyEventArgs e) {
      DevExpress.XtraEditors.ImageComboBoxEdit cb = (DevExpress.XtraEditors.ImageComboBoxEdit)sender;
      // With the popup closed, Down opens it. Unmodified Return or Tab commits the selection.
      // Return always focuses the editor, while Tab does so only from the members combo.
      if (!cb.IsPopupOpen) {
        if (e.KeyCode == Keys.Down) {
          cb.ShowPopup();
          return;
        }
        if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Tab)) {
          if (e.Modifiers == 0) {
            ICodeNavigationBarItem item = null;
            if (cb.SelectedIndex >= 0) {
              item = (ICodeNavigationBarItem)cb.Properties.Items[cb.SelectedIndex].Value;
            }
            ComboChanged(cb, item, (e.KeyCode == Keys.Return) || (cb == cbMembers));
          }
        }
      }
    }

    /// <summary>
    /// Fires once per caret rest; the timer stops itself after the update.
    /// </summary>
    private void navigationTimer_Tick(object sender, EventArgs e) {
      UpdateCombosUISelection();

      navigationTimer.Stop();
    }

    /// <summary>
    /// Raised when the provider's item model changes. Painting is suspended on the editor and this
    /// control during the refill. The finally block re-enables painting even if the update throws,
    /// and Invalidate(true) repaints the children.
    /// </summary>
    private void navigationBarProvider_SynchRequired(object sender, EventArgs e) {
      IList<ICodeNavigationBarItem> navItems = navigationBarProvider.GetItems(CodeNavigationLevel.Objects);

      // block repaints
      UnsafeNativeMethods.SendMessage(syntaxEdit.Handle, WM_SETREDRAW, 0, 0);
      UnsafeNativeMethods.SendMessage(Handle, WM_SETREDRAW, 0, 0);
      try {
        UpdateComboUI(cbObjects, navItems);
        UpdateCombosUISelection();
      } finally {
        // unblock repaints
        UnsafeNativeMethods.SendMessage(syntaxEdit.Handle, WM_SETREDRAW, 1, 0);
        UnsafeNativeMethods.SendMessage(Handle, WM_SETREDRAW, 1, 0);
        this.Invalidate(true);
      }
    }
    #endregion

    #region --- ICodeEditor properties ---

    /// <summary>
    /// Assigning the same reference does nothing. The old source loses its TextBuffer. A new source
    /// gets a buffer over this editor and is pushed into syntaxEdit. Its help sub-context is added
    /// only if helpContext was already created.
    /// </summary>
    public ICodeSource Source {
      get { return source; }
      set {
        if (source != value) {
          if (source != null) {
            source.TextBuffer = null;
          }
          source = value;
          if (source != null) {
            source.TextBuffer = new CodeEditorBuffer(this);
            syntaxEdit.SetCodeSource(source);
            if (helpContext != null) {
              IHelpContextProvider provider = source as IHelpContextProvider;
              if (provider != null && provider.HelpContext != null)
                helpContext.SubContexts.Add(provider.HelpContext);
            }
          }
        }
      }
    }
    #endregion

    #region ICodeEditor methods

    public void CommentCode() {
      CommentCode(true);
    }

    public void InsertCodeSnippet(object codeSnippet) {
      // A null snippet opens the snippet chooser; otherwise the snippet is inserted at the caret,
      // with start and end both at that position.
      if (codeSnippet == null) {
        SyntaxEdit.CodeSnippets();
        return;
      }

      SyntaxEdit.InsertCodeSnippet(codeSnippet as ICodeSnippet,
        syntaxEdit.Position, syntaxEdit.Position, false);
    }

    /// <summary>
    /// Applies to each edit view that allows outlining. With currentBlockOnly, it flips the block
    /// at that view's caret line; otherwise it toggles outlining for the whole view.
    /// </summary>
    public void ToggleOutlining(bool currentBlockOnly) {
      foreach (ISyntaxEdit edit in syntaxEdit.Source.Edits) {
        if (edit.Outlining != null && edit.Outlining.AllowOutlining) {
          if (currentBlockOnly) {
            if (edit.Outlining.IsCollapsed(edit.Position.Y)) {
              edit.Outlining.Expand(edit.Position.Y);
            }
            else {
              edit.Outlining.Collapse(edit.Position.Y);
            }
          }
          else {
            edit.Outlining.ToggleOutlining();
          }
        }
      }
    }

    public void UncommentCode() {
      CommentCode(false);
    }
    #endregion

    #region ICodeEditor members

    public override void FinishCompoundAction() {
      // Clears the pending-command flag only when the source has changed.
      if (source != null && source.IsDirty) {
        ((ITextNotify)syntaxEdit.Source).State &= ~NotifyState.CommandExecutionPending;
      }

      base.FinishCompoundAction();
    }

    public override string CurrentWord {
      get {
        // With no Source assigned, the word is empty.
        if (source == null) {
          return string.Empty;
        }
        return source.GetWord(CaretPosition);
      }
    }
    #endregion

    #region MoveToNavigationBar

    private void MoveToDropDown_Update(ICommand command, ref CommandStatus status, object instance) {
      command.Enabled = IsNavigationBarVisible;
      status = CommandStatus.Ok;
    }

    private void MoveToDropDown_Invoke(ICommand command, ref CommandStatus status, object instance) {
      cbObjects.Focus();
    }
    #endregion

    /// <summary>
    /// Needs Source to be set and a provider registered. Runs at most once, since an existing
    /// provider is kept.
    /// </summary>
    private void InitNavigationBarProvider() {
      if (Source != null && navigationBarProvider == null
        && ServiceManager.Container.IsRegistered<ICodeNavigationBarProvider>()) {

        navigationBarProvider = ServiceManager.Container.Resolve<ICodeNavigationBarProvider>();
        if (navigationBarProvider != null) {
          navigationBarProvider.Initialize(Source);
        }
      }
    }

    /// <summary>
    /// Runs as one compound undo action. An empty selection first becomes the current line.
    /// Afterwards the selection is widened to whole lines. finally closes the compound action even
    /// if commenting throws.
    /// </summary>
    private void CommentCode(bool comment) {
      CustomSyntaxEdit edit = SyntaxEdit;
      string action = comment ? TextEditorSR.CommentBlockAction : TextEditorSR.UncommentBlockAction;
      StartCompoundAction(action);
      try {
        if (edit.Selection.IsEmpty) {
          edit.SelectCurrentLine();
        }

        if (comment) {
          edit.Selection.CommentSelection();
        } else {
          edit.Selection.UncommentSelection();
        }

        edit.ExtendSelectionToLines();
      } finally {
        FinishCompoundAction();
      }
    }

    /// <summary>
    /// Routes the interface events to the control's own KeyUp and KeyDown.
    /// </summary>
    event KeyEventHandler ITextEditor.KeyUp {
      add { this.KeyUp += value; }
      remove { this.KeyUp -= value; }
    }

    event KeyEventHandler ITextEditor.KeyDown {
      add { this.KeyDown += value; }
      remove { this.KeyDown -= value; }
    }
  }
}
