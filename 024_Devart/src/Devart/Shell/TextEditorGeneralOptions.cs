/*
 * Options page that shows the boolean settings of the "Text" option group as check boxes.
 * LoadToControls opens an edit group and fills the boxes from it. ApplyChanges writes the boxes
 * back and commits the group, while DiscardChanges closes it without saving. LoadToControls must
 * run before either of them, because it sets optionGroup. The constructor hides the scrollbar
 * boxes when a feature is unavailable and hides the navigation bar boxes when a global variable
 * exists.
 */
using System;
using Devart.Shell.Controls;

namespace Devart.Shell {

  [OptionPage(Id = "TextGeneral", Order = 0, Category = "TextEditor", Name = "General", Resource=typeof(GlossaryRes))]
  [TextEditorOptionPageCategory]
  class TextEditorGeneralOptions : BaseOptionsControl {
    IOptionGroup optionGroup;
    /// <summary>
    /// Set once in the constructor. When true, the two navigation bar keys are neither read nor
    /// written, so their stored values stay as they were.
    /// </summary>
    bool hideNavBarOptions;

    public TextEditorGeneralOptions() {
      InitializeComponent();
      InitializeStrings();
      // Hidden scrollbar boxes are still loaded and saved, so their values pass through unchanged.
      if (!ServiceManager.Features.IsAvailable("AdvancedTextEditorOptions"))
        HideScrollsOptions();
      if (hideNavBarOptions = ServiceManager.Globals.GetVariableExists("HideNavigationBarOptions"))
        HideNavigationBarOptions();
    }

    public override string HelpKeyword {
      get { return Common.CommonHelpKeywords.OptionsTextEditorGeneral; }
    }

    #region IOptionControl Members

    public override void LoadToControls() {
      // Stays null until this runs, so ApplyChanges before LoadToControls would throw.
      optionGroup = ServiceManager.Options.StartEditGroup("Text");
      // Unboxing to bool throws if a stored value is null or is not a bool.
      chkVirtualWhitespace.Checked = (bool)optionGroup.GetValue("VirtualWhitespace");
      chkBracketMatching.Checked = (bool)optionGroup.GetValue("BracketMatching");
      chkLineNumbers.Checked = (bool)optionGroup.GetValue("ShowLineNumbers");
      chkIndicatorMargin.Checked = (bool)optionGroup.GetValue("ShowIndicatorMargin");
      chkVScroll.Checked = (bool)optionGroup.GetValue("ShowVScroll");
      chkHScroll.Checked = (bool)optionGroup.GetValue("ShowHScroll");
      if (!hideNavBarOptions) {
        chkNavigationBar.Checked = (bool)optionGroup.GetValue("ShowNavigationBar");
        // Set explicitly because setting Checked may not fire CheckedChanged when the value is
        // unchanged.
        chkHideNavigationBarIfEmpty.Enabled = chkNavigationBar.Checked;
        chkHideNavigationBarIfEmpty.Checked = (bool)optionGroup.GetValue("HideNavigationBarIfEmpty");
      }
      chkHighlightCurrentLine.Checked = (bool)optionGroup.GetValue("HighlightCurrentLine");
    }

    public override void ApplyChanges() {
      optionGroup.SetValue("VirtualWhitespace", chkVirtualWhitespace.Checked);
      optionGroup.SetValue("BracketMatching", chkBracketMatching.Checked);
      optionGroup.SetValue("ShowLineNumbers", chkLineNumbers.Checked);
      optionGroup.SetValue("ShowIndicatorMargin", chkIndicatorMargin.Checked);
      optionGroup.SetValue("ShowVScroll", chkVScroll.Checked);
      optionGroup.SetValue("ShowHScroll", chkHScroll.Checked);
      if (!hideNavBarOptions) {
        optionGroup.SetValue("ShowNavigationBar", chkNavigationBar.Checked);
        optionGroup.SetValue("HideNavigationBarIfEmpty", chkHideNavigationBarIfEmpty.Checked);
      }
      optionGroup.SetValue("HighlightCurrentLine", chkHighlightCurrentLine.Checked);
      // Passing true commits the edits made through optionGroup.
      ServiceManager.Options.FinishEditGroup("Text", true);
    }

    public override void DiscardChanges() {
      base.DiscardChanges();
      // Passing false drops the edits of the group opened in LoadToControls.
      ServiceManager.Options.FinishEditGroup("Text", false);
    }
    #endregion

    internal void HideScrollsOptions() {
      chkVScroll.Visible = false;
      chkHScroll.Visible = false;
    }
    internal void HideNavigationBarOptions() {
      chkNavigationBar.Visible = false;
      chkHideNavigationBarIfEmpty.Visible = false;
    }

    /// <summary>
    /// A disabled box keeps its checked state, and ApplyChanges still saves that state.
    /// </summary>
    private void chkNavigationBar_CheckedChanged(object sender, EventArgs e) {
      chkHideNavigationBarIfEmpty.Enabled = chkNavigationBar.Checked;
    }


    #region Initializing strings
    /// <summary>
    /// Runs after InitializeComponent, so these resource strings replace the designer's captions.
    /// </summary>
    private void InitializeStrings() {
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

    #region Component Designer generated code

    System.ComponentModel.IContainer components;
    DevExpress.XtraEditors.LabelControl lbSettings;
    System.Windows.Forms.TableLayoutPanel layoutPanel;
    DevExpress.XtraEditors.CheckEdit chkVirtualWhitespace;
    DevExpress.XtraEditors.CheckEdit chkBracketMatching;
    DevExpress.XtraEditors.LabelControl lbDisplay;
    DevExpress.XtraEditors.CheckEdit chkLineNumbers;
    DevExpress.XtraEditors.CheckEdit chkIndicatorMargin;
    DevExpress.XtraEditors.CheckEdit chkVScroll;
    DevExpress.XtraEditors.CheckEdit chkHScroll;
    DevExpress.XtraEditors.CheckEdit chkNavigationBar;
    DevExpress.XtraEditors.CheckEdit chkHideNavigationBarIfEmpty;
    DevExpress.XtraEditors.CheckEdit chkHighlightCurrentLine;

    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out an eleven-row, single-column TableLayoutPanel with the controls in display order.
    /// The BeginInit and SuspendLayout calls at the start pair with the EndInit and ResumeLayout
    /// calls at the end.
    /// </summary>
    private void InitializeComponent() {
      lbDisplay = new DevExpress.XtraEditors.LabelControl();
      lbSettings = new DevExpress.XtraEditors.LabelControl();
      layoutPanel = new System.Windows.Forms.TableLayoutPanel();
      chkVirtualWhitespace = new DevExpress.XtraEditors.CheckEdit();
      chkBracketMatching = new DevExpress.XtraEditors.CheckEdit();
      chkLineNumbers = new DevExpress.XtraEditors.CheckEdit();
      chkIndicatorMargin = new DevExpress.XtraEditors.CheckEdit();
      chkVScroll = new DevExpress.XtraEditors.CheckEdit();
      chkHScroll = new DevExpress.XtraEditors.CheckEdit();
      chkNavigationBar = new DevExpress.XtraEditors.CheckEdit();
      chkHideNavigationBarIfEmpty = new DevExpress.XtraEditors.CheckEdit();
      chkHighlightCurrentLine = new DevExpress.XtraEditors.CheckEdit();
      layoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(chkVirtualWhitespace)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkVirtualWhitespace.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkBracketMatching)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkBracketMatching.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkLineNumbers)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkLineNumbers.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkIndicatorMargin)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkIndicatorMargin.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkVScroll)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkVScroll.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkHScroll)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkHScroll.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkNavigationBar)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkNavigationBar.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkHideNavigationBarIfEmpty)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkHideNavigationBarIfEmpty.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkHighlightCurrentLine)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkHighlightCurrentLine.Properties)).BeginInit();
      SuspendLayout();
      // 
      // lbDisplay
      // 
      lbDisplay.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      lbDisplay.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
      lbDisplay.Appearance.Options.UseFont = true;
      lbDisplay.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
      lbDisplay.LineLocation = DevExpress.XtraEditors.LineLocation.Center;
      lbDisplay.LineVisible = true;
      lbDisplay.Location = new System.Drawing.Point(0, 79);
      lbDisplay.Margin = new System.Windows.Forms.Padding(0, 16, 0, 8);
      lbDisplay.Name = "lbDisplay";
      lbDisplay.Size = new System.Drawing.Size(408, 13);
      lbDisplay.TabIndex = 3;
      lbDisplay.Text = "Display";
      // 
      // lbSettings
      // 
      lbSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      lbSettings.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
      lbSettings.Appearance.Options.UseFont = true;
      lbSettings.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
      lbSettings.LineLocation = DevExpress.XtraEditors.LineLocation.Center;
      lbSettings.LineVisible = true;
      lbSettings.Location = new System.Drawing.Point(0, 0);
      lbSettings.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      lbSettings.Name = "lbSettings";
      lbSettings.Size = new System.Drawing.Size(408, 13);
      lbSettings.TabIndex = 0;
      lbSettings.Text = "Settings";
      // 
      // layoutPanel
      // 
      layoutPanel.ColumnCount = 1;
      layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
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
      layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      layoutPanel.Location = new System.Drawing.Point(0, 0);
      layoutPanel.Margin = new System.Windows.Forms.Padding(0);
      layoutPanel.Name = "layoutPanel";
      layoutPanel.RowCount = 11;
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      layoutPanel.Size = new System.Drawing.Size(408, 304);
      layoutPanel.TabIndex = 0;
      // 
      // chkVirtualWhitespace
      // 
      chkVirtualWhitespace.Location = new System.Drawing.Point(8, 21);
      chkVirtualWhitespace.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
      chkVirtualWhitespace.Name = "chkVirtualWhitespace";
      chkVirtualWhitespace.Properties.AutoWidth = true;
      chkVirtualWhitespace.Properties.Caption = "Vi&rtual white space";
      chkVirtualWhitespace.Size = new System.Drawing.Size(112, 19);
      chkVirtualWhitespace.TabIndex = 1;
      // 
      // chkBracketMatching
      // 
      chkBracketMatching.Location = new System.Drawing.Point(8, 44);
      chkBracketMatching.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
      chkBracketMatching.Name = "chkBracketMatching";
      chkBracketMatching.Properties.AutoWidth = true;
      chkBracketMatching.Properties.Caption = "&Bracket matching";
      chkBracketMatching.Size = new System.Drawing.Size(104, 19);
      chkBracketMatching.TabIndex = 2;
      // 
      // chkLineNumbers
      // 
      chkLineNumbers.Location = new System.Drawing.Point(8, 100);
      chkLineNumbers.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
      chkLineNumbers.Name = "chkLineNumbers";
      chkLineNumbers.Properties.AutoWidth = true;
      chkLineNumbers.Properties.Caption = "&Line numbers";
      chkLineNumbers.Size = new System.Drawing.Size(85, 19);
      chkLineNumbers.TabIndex = 3;
      // 
      // chkIndicatorMargin
      // 
      chkIndicatorMargin.Location = new System.Drawing.Point(8, 123);
      chkIndicatorMargin.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
      chkIndicatorMargin.Name = "chkIndicatorMargin";
      chkIndicatorMargin.Properties.AutoWidth = true;
      chkIndicatorMargin.Properties.Caption = "&Indicator margin";
      chkIndicatorMargin.Size = new System.Drawing.Size(100, 19);
      chkIndicatorMargin.TabIndex = 4;
      // 
      // chkVScroll
      // 
      chkVScroll.Location = new System.Drawing.Point(8, 146);
      chkVScroll.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
      chkVScroll.Name = "chkVScroll";
      chkVScroll.Properties.AutoWidth = true;
      chkVScroll.Properties.Caption = "&Vertical scrollbar";
      chkVScroll.Size = new System.Drawing.Size(100, 19);
      chkVScroll.TabIndex = 5;
      // 
      // chkHScroll
      // 
      chkHScroll.Location = new System.Drawing.Point(8, 169);
      chkHScroll.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
      chkHScroll.Name = "chkHScroll";
      chkHScroll.Properties.AutoWidth = true;
      chkHScroll.Properties.Caption = "&Horizontal scrollbar";
      chkHScroll.Size = new System.Drawing.Size(113, 19);
      chkHScroll.TabIndex = 6;
      // 
      // chkNavigationBar
      // 
      chkNavigationBar.Location = new System.Drawing.Point(8, 192);
      chkNavigationBar.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
      chkNavigationBar.Name = "chkNavigationBar";
      chkNavigationBar.Properties.AutoWidth = true;
      chkNavigationBar.Properties.Caption = "&Navigation bar";
      chkNavigationBar.Size = new System.Drawing.Size(92, 19);
      chkNavigationBar.TabIndex = 7;
      chkNavigationBar.CheckedChanged += new System.EventHandler(chkNavigationBar_CheckedChanged);
      // 
      // chkHideNavigationBarIfEmpty
      // 
      chkHideNavigationBarIfEmpty.Location = new System.Drawing.Point(24, 215);
      chkHideNavigationBarIfEmpty.Margin = new System.Windows.Forms.Padding(24, 0, 0, 4);
      chkHideNavigationBarIfEmpty.Name = "chkHideNavigationBarIfEmpty";
      chkHideNavigationBarIfEmpty.Properties.AutoWidth = true;
      chkHideNavigationBarIfEmpty.Properties.Caption = "Hide if &empty";
      chkHideNavigationBarIfEmpty.Size = new System.Drawing.Size(85, 19);
      chkHideNavigationBarIfEmpty.TabIndex = 8;
      // 
      // chkHighlightCurrentLine
      // 
      chkHighlightCurrentLine.Location = new System.Drawing.Point(8, 230);
      chkHighlightCurrentLine.Margin = new System.Windows.Forms.Padding(8, 0, 0, 4);
      chkHighlightCurrentLine.Name = "chkHighlightCurrentLine";
      chkHighlightCurrentLine.Properties.AutoWidth = true;
      chkHighlightCurrentLine.Properties.Caption = "Highlight &current line";
      chkHighlightCurrentLine.Size = new System.Drawing.Size(85, 19);
      chkHighlightCurrentLine.TabIndex = 9;
      // 
      // TextEditorGeneralOptions
      // 
      Controls.Add(layoutPanel);
      Name = "TextEditorGeneralOptions";
      Size = new System.Drawing.Size(408, 304);
      layoutPanel.ResumeLayout(false);
      layoutPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(chkVirtualWhitespace.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkVirtualWhitespace)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkBracketMatching.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkBracketMatching)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkLineNumbers.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkLineNumbers)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkIndicatorMargin.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkIndicatorMargin)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkVScroll.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkVScroll)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkHScroll.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkHScroll)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkNavigationBar.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkNavigationBar)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkHideNavigationBarIfEmpty.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkHideNavigationBarIfEmpty)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkHighlightCurrentLine.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkHighlightCurrentLine)).EndInit();
      ResumeLayout(false);
    }

    #endregion
  }
}
