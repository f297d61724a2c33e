/*
 * Options page that edits the "Text" option group through check boxes. The constructor builds and
 * localizes the controls, then hides some of them depending on a feature flag and a global
 * variable. LoadToControls opens the edit group and copies each boolean into its box. ApplyChanges
 * writes the boxes back and commits the group, while DiscardChanges closes it without committing.
 * Both of those rely on LoadToControls having run first, because that is where the group is
 * obtained.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Controls;

namespace Devart.Shell.TextEditorPart {
  [OptionPage(Id = "TextGeneral",
    Category = "TextEditor",
    Name = "General",
    Resource = typeof(GlossaryRes),
    Order = 0)]
  [TextEditorOptionPageCategory]
  class TextGeneralOptions : BaseOptionsControl {

    public TextGeneralOptions() {
      InitializeComponent();
      Localize();

      // The scrollbar boxes are only hidden, so their values are still loaded and saved unchanged.
      if (!ServiceManager.Features.IsAvailable("AdvancedTextEditorOptions"))
        DisableAdvancedTextEditorOptions();
      // The result is kept in the field so that loading and saving also skip the navigation bar
      // keys.
      if (hideNavigationBarOptions = ServiceManager.Globals.GetVariableExists("HideNavigationBarOptions"))
        HideNavigationBarOptions();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    public override string HelpKeyword => CommonHelpKeywords.OptionsTextEditorGeneral;

    public override void LoadToControls() {
      settingsGroup = ServiceManager.Options.StartEditGroup("Text");
      // Each cast unboxes the stored value, so a key that does not hold a bool makes loading
      // throw.
      chkVirtualWhitespace.Checked = (bool)settingsGroup.GetValue("VirtualWhitespace");
      chkBracketMatching.Checked = (bool)settingsGroup.GetValue("BracketMatching");
      chkLineNumbers.Checked = (bool)settingsGroup.GetValue("ShowLineNumbers");
      chkIndicatorMargin.Checked = (bool)settingsGroup.GetValue("ShowIndicatorMargin");
      chkVScroll.Checked = (bool)settingsGroup.GetValue("ShowVScroll");
      chkHScroll.Checked = (bool)settingsGroup.GetValue("ShowHScroll");
      if (!hideNavigationBarOptions) {
        chkNavigationBar.Checked = (bool)settingsGroup.GetValue("ShowNavigationBar");
        // CheckedChanged fires only when the value changes, so the enabled state is set here
        // directly as well.
        chkHideNavigationBarIfEmpty.Enabled = chkNavigationBar.Checked;
        chkHideNavigationBarIfEmpty.Checked = (bool)settingsGroup.GetValue("HideNavigationBarIfEmpty");
      }
      chkHighlightCurrentLine.Checked = (bool)settingsGroup.GetValue("HighlightCurrentLine");
    }

    public override void ApplyChanges() {
      settingsGroup.SetValue("VirtualWhitespace", chkVirtualWhitespace.Checked);
      settingsGroup.SetValue("BracketMatching", chkBracketMatching.Checked);
      settingsGroup.SetValue("ShowLineNumbers", chkLineNumbers.Checked);
      settingsGroup.SetValue("ShowIndicatorMargin", chkIndicatorMargin.Checked);
      settingsGroup.SetValue("ShowVScroll", chkVScroll.Checked);
      settingsGroup.SetValue("ShowHScroll", chkHScroll.Checked);
      // When these boxes are hidden, the two keys are not written and keep their stored values.
      if (!hideNavigationBarOptions) {
        settingsGroup.SetValue("ShowNavigationBar", chkNavigationBar.Checked);
        settingsGroup.SetValue("HideNavigationBarIfEmpty", chkHideNavigationBarIfEmpty.Checked);
      }
      settingsGroup.SetValue("HighlightCurrentLine", chkHighlightCurrentLine.Checked);
      // Passing true commits the edited values; DiscardChanges passes false instead.
      ServiceManager.Options.FinishEditGroup("Text", true);
    }

    public override void DiscardChanges() {
      base.DiscardChanges();
      ServiceManager.Options.FinishEditGroup("Text", false);
    }

    internal void DisableAdvancedTextEditorOptions() {
      chkVScroll.Visible = false;
      chkHScroll.Visible = false;
    }

    internal void HideNavigationBarOptions() {
      chkNavigationBar.Visible = false;
      chkHideNavigationBarIfEmpty.Visible = false;
    }
    #region Component Designer generated code
    /// <summary>
    /// Lays out a one-column table with eleven auto-sized rows, from top to bottom: two group
    /// headers and the nine check boxes. Localize later replaces every caption and label text set
    /// here.
    /// </summary>
    private void InitializeComponent() {
      lbDisplay = new LabelControl();
      lbSettings = new LabelControl();
      layoutPanel = new TableLayoutPanel();
      chkVirtualWhitespace = new CheckEdit();
      chkBracketMatching = new CheckEdit();
      chkLineNumbers = new CheckEdit();
      chkIndicatorMargin = new CheckEdit();
      chkVScroll = new CheckEdit();
      chkHScroll = new CheckEdit();
      chkNavigationBar = new CheckEdit();
      chkHideNavigationBarIfEmpty = new CheckEdit();
      chkHighlightCurrentLine = new CheckEdit();
      layoutPanel.SuspendLayout();
      ((ISupportInitialize)chkVirtualWhitespace).BeginInit();
      ((ISupportInitialize)chkVirtualWhitespace.Properties).BeginInit();
      ((ISupportInitialize)chkBracketMatching).BeginInit();
      ((ISupportInitialize)chkBracketMatching.Properties).BeginInit();
      ((ISupportInitialize)chkLineNumbers).BeginInit();
      ((ISupportInitialize)chkLineNumbers.Properties).BeginInit();
      ((ISupportInitialize)chkIndicatorMargin).BeginInit();
      ((ISupportInitialize)chkIndicatorMargin.Properties).BeginInit();
      ((ISupportInitialize)chkVScroll).BeginInit();
      ((ISupportInitialize)chkVScroll.Properties).BeginInit();
      ((ISupportInitialize)chkHScroll).BeginInit();
      ((ISupportInitialize)chkHScroll.Properties).BeginInit();
      ((ISupportInitialize)chkNavigationBar).BeginInit();
      ((ISupportInitialize)chkNavigationBar.Properties).BeginInit();
      ((ISupportInitialize)chkHideNavigationBarIfEmpty).BeginInit();
      ((ISupportInitialize)chkHideNavigationBarIfEmpty.Properties).BeginInit();
      ((ISupportInitialize)chkHighlightCurrentLine).BeginInit();
      ((ISupportInitialize)chkHighlightCurrentLine.Properties).BeginInit();
      SuspendLayout();
      //
      // lbDisplay
      //
      lbDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      lbDisplay.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
      lbDisplay.Appearance.Options.UseFont = true;
      lbDisplay.AutoSizeMode = LabelAutoSizeMode.None;
      lbDisplay.LineLocation = LineLocation.Center;
      lbDisplay.LineVisible = true;
      lbDisplay.Location = new Point(0, 79);
      lbDisplay.Margin = new Padding(0, 16, 0, 8);
      lbDisplay.Name = "lbDisplay";
      lbDisplay.Size = new Size(408, 13);
      lbDisplay.TabIndex = 3;
      lbDisplay.Text = "Display";
      //
      // lbSettings
      //
      lbSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      lbSettings.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
      lbSettings.Appearance.Options.UseFont = true;
      lbSettings.AutoSizeMode = LabelAutoSizeMode.None;
      lbSettings.LineLocation = LineLocation.Center;
      lbSettings.LineVisible = true;
      lbSettings.Location = new Point(0, 0);
      lbSettings.Margin = new Padding(0, 0, 0, 8);
      lbSettings.Name = "lbSettings";
      lbSettings.Size = new Size(408, 13);
      lbSettings.TabIndex = 0;
      lbSettings.Text = "Settings";
      //
      // layoutPanel
      //
      layoutPanel.ColumnCount = 1;
      layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      layoutPanel.Controls.Add(lbSettings, 0, 0);
      layoutPanel.Controls.Add(chkVirtualWhitespace, 0, 1);
      layoutPanel.Controls.Add(chkBracketMatching, 0, 2);
      layoutPanel.Controls.Add(lbDisplay, 0, 3);
      layoutPanel.Controls.Add(chkLineNumbers, 0, 4);
      layoutPanel.Controls.Add(chkIndicatorMargin, 0, 5);
      layoutPanel.Controls.Add(chkVScroll, 0, 6);
      layoutPanel.Controls.Add(chkHScroll, 0, 7);
      layoutPanel.Controls.Add(chkNavigationBar, 0, 8);
      layoutPanel.Controls.Add(chkHideNavigationBarIfEmpty, 0, 9);
      layoutPanel.Controls.Add(chkHighlightCurrentLine, 0, 10);
      layoutPanel.Dock = DockStyle.Fill;
      layoutPanel.Location = new Point(0, 0);
      layoutPanel.Margin = new Padding(0);
      layoutPanel.Name = "layoutPanel";
      layoutPanel.RowCount = 11;
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.RowStyles.Add(new RowStyle());
      layoutPanel.Size = new Size(408, 304);
      layoutPanel.TabIndex = 0;
      //
      // chkVirtualWhitespace
      //
      chkVirtualWhitespace.Location = new Point(8, 21);
      chkVirtualWhitespace.Margin = new Padding(8, 0, 0, 4);
      chkVirtualWhitespace.Name = "chkVirtualWhitespace";
      chkVirtualWhitespace.Properties.AutoWidth = true;
      chkVirtualWhitespace.Properties.Caption = "Vi&rtual white space";
      chkVirtualWhitespace.Size = new Size(112, 19);
      chkVirtualWhitespace.TabIndex = 1;
      //
      // chkBracketMatching
      //
      chkBracketMatching.Location = new Point(8, 44);
      chkBracketMatching.Margin = new Padding(8, 0, 0, 0);
      chkBracketMatching.Name = "chkBracketMatching";
      chkBracketMatching.Properties.AutoWidth = true;
      chkBracketMatching.Properties.Caption = "&Bracket matching";
      chkBracketMatching.Size = new Size(104, 19);
      chkBracketMatching.TabIndex = 2;
      //
      // chkLineNumbers
      //
      chkLineNumbers.Location = new Point(8, 100);
      chkLineNumbers.Margin = new Padding(8, 0, 0, 4);
      chkLineNumbers.Name = "chkLineNumbers";
      chkLineNumbers.Properties.AutoWidth = true;
      chkLineNumbers.Properties.Caption = "&Line numbers";
      chkLineNumbers.Size = new Size(85, 19);
      chkLineNumbers.TabIndex = 3;
      //
      // chkIndicatorMargin
      //
      chkIndicatorMargin.Location = new Point(8, 123);
      chkIndicatorMargin.Margin = new Padding(8, 0, 0, 4);
      chkIndicatorMargin.Name = "chkIndicatorMargin";
      chkIndicatorMargin.Properties.AutoWidth = true;
      chkIndicatorMargin.Properties.Caption = "&Indicator margin";
      chkIndicatorMargin.Size = new Size(100, 19);
      chkIndicatorMargin.TabIndex = 4;
      //
      // chkVScroll
      //
      chkVScroll.Location = new Point(8, 146);
      chkVScroll.Margin = new Padding(8, 0, 0, 4);
      chkVScroll.Name = "chkVScroll";
      chkVScroll.Properties.AutoWidth = true;
      chkVScroll.Properties.Caption = "&Vertical scrollbar";
      chkVScroll.Size = new Size(100, 19);
      chkVScroll.TabIndex = 5;
      //
      // chkHScroll
      //
      chkHScroll.Location = new Point(8, 169);
      chkHScroll.Margin = new Padding(8, 0, 0, 4);
      chkHScroll.Name = "chkHScroll";
      chkHScroll.Properties.AutoWidth = true;
      chkHScroll.Properties.Caption = "&Horizontal scrollbar";
      chkHScroll.Size = new Size(113, 19);
      chkHScroll.TabIndex = 6;
      //
      // chkNavigationBar
      //
      chkNavigationBar.Location = new Point(8, 192);
      chkNavigationBar.Margin = new Padding(8, 0, 0, 4);
      chkNavigationBar.Name = "chkNavigationBar";
      chkNavigationBar.Properties.AutoWidth = true;
      chkNavigationBar.Properties.Caption = "&Navigation bar";
      chkNavigationBar.Size = new Size(92, 19);
      chkNavigationBar.TabIndex = 7;
      chkNavigationBar.CheckedChanged += new EventHandler(chkNavigationBar_CheckedChanged);
      //
      // chkHideNavigationBarIfEmpty
      //
      chkHideNavigationBarIfEmpty.Location = new Point(24, 215);
      chkHideNavigationBarIfEmpty.Margin = new Padding(24, 0, 0, 4);
      chkHideNavigationBarIfEmpty.Name = "chkHideNavigationBarIfEmpty";
      chkHideNavigationBarIfEmpty.Properties.AutoWidth = true;
      chkHideNavigationBarIfEmpty.Properties.Caption = "Hide if &empty";
      chkHideNavigationBarIfEmpty.Size = new Size(85, 19);
      chkHideNavigationBarIfEmpty.TabIndex = 8;
      //
      // chkHighlightCurrentLine
      //
      chkHighlightCurrentLine.Location = new Point(8, 230);
      chkHighlightCurrentLine.Margin = new Padding(8, 0, 0, 4);
      chkHighlightCurrentLine.Name = "chkHighlightCurrentLine";
      chkHighlightCurrentLine.Properties.AutoWidth = true;
      chkHighlightCurrentLine.Properties.Caption = "Highlight &current line";
      chkHighlightCurrentLine.Size = new Size(85, 19);
      chkHighlightCurrentLine.TabIndex = 9;
      //
      // TextEditorGeneralOptions
      //
      Controls.Add(layoutPanel);
      Name = "TextEditorGeneralOptions";
      Size = new Size(408, 304);
      layoutPanel.ResumeLayout(false);
      layoutPanel.PerformLayout();
      ((ISupportInitialize)chkVirtualWhitespace.Properties).EndInit();
      ((ISupportInitialize)chkVirtualWhitespace).EndInit();
      ((ISupportInitialize)chkBracketMatching.Properties).EndInit();
      ((ISupportInitialize)chkBracketMatching).EndInit();
      ((ISupportInitialize)chkLineNumbers.Properties).EndInit();
      ((ISupportInitialize)chkLineNumbers).EndInit();
      ((ISupportInitialize)chkIndicatorMargin.Properties).EndInit();
      ((ISupportInitialize)chkIndicatorMargin).EndInit();
      ((ISupportInitialize)chkVScroll.Properties).EndInit();
      ((ISupportInitialize)chkVScroll).EndInit();
      ((ISupportInitialize)chkHScroll.Properties).EndInit();
      ((ISupportInitialize)chkHScroll).EndInit();
      ((ISupportInitialize)chkNavigationBar.Properties).EndInit();
      ((ISupportInitialize)chkNavigationBar).EndInit();
      ((ISupportInitialize)chkHideNavigationBarIfEmpty.Properties).EndInit();
      ((ISupportInitialize)chkHideNavigationBarIfEmpty).EndInit();
      ((ISupportInitialize)chkHighlightCurrentLine.Properties).EndInit();
      ((ISupportInitialize)chkHighlightCurrentLine).EndInit();
      ResumeLayout(false);
    }
    #endregion
    #region Localization
    /// <summary>
    /// Must run after InitializeComponent, because it writes into the controls created there.
    /// </summary>
    private void Localize() {
      lbDisplay.Text = TextEditorRes.TextEditorGeneralOptions_lbDisplay_Text;
      lbSettings.Text = TextEditorRes.TextEditorGeneralOptions_lbSettings_Text;
      chkVirtualWhitespace.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkVirtualWhitespace_Properties_Caption;
      chkBracketMatching.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkBracketMatching_Properties_Caption;
      chkLineNumbers.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkLineNumbers_Properties_Caption;
      chkIndicatorMargin.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkIndicatorMargin_Properties_Caption;
      chkVScroll.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkVScroll_Properties_Caption;
      chkHScroll.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkHScroll_Properties_Caption;
      chkNavigationBar.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkNavigationBar_Properties_Caption;
      chkHideNavigationBarIfEmpty.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkHideNavigationBarIfEmpty_Properties_Caption;
      chkHighlightCurrentLine.Properties.Caption = TextEditorRes.TextEditorGeneralOptions_chkHighlightCurrentLine_Properties_Caption;
    }
    #endregion
    #region Events implementation
    /// <summary>
    /// Greys out "Hide if empty" while the navigation bar is off, but its checked value is still
    /// saved.
    /// </summary>
    private void chkNavigationBar_CheckedChanged(object sender, EventArgs e) {
      chkHideNavigationBarIfEmpty.Enabled = chkNavigationBar.Checked;
    }
    #endregion

    private IContainer components;
    private LabelControl lbSettings;
    private TableLayoutPanel layoutPanel;
    private CheckEdit chkVirtualWhitespace;
    private CheckEdit chkBracketMatching;
    private LabelControl lbDisplay;
    private CheckEdit chkLineNumbers;
    private CheckEdit chkIndicatorMargin;
    private CheckEdit chkVScroll;
    private CheckEdit chkHScroll;
    private CheckEdit chkNavigationBar;
    private CheckEdit chkHideNavigationBarIfEmpty;
    private CheckEdit chkHighlightCurrentLine;
    /// <summary>
    /// Assigned by LoadToControls and used by ApplyChanges; it is null before the first load.
    /// </summary>
    IOptionGroup settingsGroup;
    /// <summary>
    /// Fixed in the constructor; it is true when the global variable exists.
    /// </summary>
    bool hideNavigationBarOptions;
  }
}
