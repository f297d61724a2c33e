/*
 * Edits the text-format options of a data export wizard and shows a live preview of them.
 * LoadStateInternal copies a TextOptions object, reached through the wizard's
 * Export.FormatOptions, into the controls, and SaveState writes the controls back into that same
 * object. Changes to the header check box, the alignment combo and the four grid-symbol edits go
 * through OnOptionChanged to UpdateSample. UpdateSample rebuilds the preview text with
 * BuildSampleText, stores it in panelSample.Tag and invalidates the panel, so panelSample_Paint
 * draws it. The alignments array and the combo items share one index, so their order must stay in
 * step.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

using Devart.Shell;
using Devart.Shell.Wizards;
using Devart.SytaTor;
using Devart.SytaTor.DataExport;
using HorizontalAlignment = Devart.SytaTor.DataExport.HorizontalAlignment;

namespace DataImportWizards
{
  internal partial class TextOptionsPage : WizardPage
  {
    #region Constructor, Destructor

    public TextOptionsPage(IWizard wizard) : base(wizard)
    {
      InitializeComponent();
      InitializeLocale();
      // Index 0, 1 and 2 map to Left, Center and Right here and in the combo items added next;
      // SaveState and LoadStateInternal convert between the two through this index.
      this.alignments = new HorizontalAlignment[] { HorizontalAlignment.Left, HorizontalAlignment.Center, HorizontalAlignment.Right };
      this.cbTextAlignment.Properties.Items.AddRange(new object[] { DataEditorSR.TextOptionsPage_Left, DataEditorSR.TextOptionsPage_Center, DataEditorSR.TextOptionsPage_Right });
      // The combo's SelectedIndexChanged is wired to OnOptionChanged, so this also builds the
      // first preview text into panelSample.Tag.
      this.cbTextAlignment.SelectedIndex = 1;
      // MeasureTrailingSpaces keeps the padding spaces at the ends of preview lines in the
      // measured text, and centring on both axes places the block in the middle of the panel.
      this.sampleFormat = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);
      this.sampleFormat.Alignment = StringAlignment.Center;
      this.sampleFormat.LineAlignment = StringAlignment.Center;
      this.sampleFormat.Trimming = StringTrimming.None;
      RefreshSamplePanel();
    }

    #endregion

    #region Interface Implementation
    public override void SaveState()
    {
      // Both casts assume the page belongs to a DataExportWizard whose FormatOptions is a
      // TextOptions instance.
      Devart.SytaTor.DataExport.Text.TextOptions options = (Devart.SytaTor.DataExport.Text.TextOptions)((Devart.SytaTor.Wizards.DataExportWizard)this.Wizard).Export.FormatOptions;

      options.Encoding = this.chUseUnicode.Checked ? Encoding.UTF8 : Encoding.Default;
      options.ShowTableHeader = this.chShowTableHeader.Checked;
      options.ShowGrid = this.gbShowGrid.Checked;
      // With the grid off, the four grid symbols are not written, so the options keep their
      // earlier values; an empty edit is stored as '\0'.
      if (this.gbShowGrid.Checked)
      {
          options.VerticalGridHeaderSymbol = this.edVerticalHeader.Text.Length > 0 ? this.edVerticalHeader.Text[0] : '\0';
          options.HorizontalGridHeaderSymbol = this.edHorizontalHeader.Text.Length > 0 ? this.edHorizontalHeader.Text[0] : '\0';
          options.VerticalGridSymbol = this.edVertical.Text.Length > 0 ? this.edVertical.Text[0] : '\0';
          options.HorizontalGridSymbol = this.edHorizontal.Text.Length > 0 ? this.edHorizontal.Text[0] : '\0';
      }
      options.ColumnLength = int.Parse(this.edColumnLength.Text, CultureInfo.CurrentCulture);
      options.Alignment = this.alignments[this.cbTextAlignment.SelectedIndex];
      StringBuilder sb = new StringBuilder();
      // With Insert spaces chosen, a tab becomes that many spaces, for example a tab size of 4
      // gives four spaces; otherwise it stays a single tab character.
      options.TabString = this.rbInsertSpaces.Checked ? sb.Append(' ', int.Parse(this.edTabSize.Text, CultureInfo.InvariantCulture)).ToString() : "\t";
    }

    protected override void LoadStateInternal(bool flag)
    {
      Devart.SytaTor.DataExport.Text.TextOptions options = (Devart.SytaTor.DataExport.Text.TextOptions)((Devart.SytaTor.Wizards.DataExportWizard)this.Wizard).Export.FormatOptions;
      // Unicode is shown as on only when the stored encoding compares equal to Encoding.UTF8, the
      // value SaveState writes for it.
      this.chUseUnicode.Checked = options.Encoding == Encoding.UTF8;
      this.chShowTableHeader.Checked = options.ShowTableHeader;
      this.gbShowGrid.Checked = options.ShowGrid;
      char tmpChar;
      tmpChar = options.HorizontalGridHeaderSymbol;
      // A '\0' symbol means no symbol, so it appears as an empty edit, the reverse of SaveState.
      this.edHorizontalHeader.Text = tmpChar == '\0' ? string.Empty : tmpChar.ToString(); 
      tmpChar = options.VerticalGridHeaderSymbol;
      this.edVerticalHeader.Text = tmpChar == '\0' ? string.Empty : tmpChar.ToString(); 
      tmpChar = options.HorizontalGridSymbol;
      this.edHorizontal.Text = tmpChar == '\0' ? string.Empty : tmpChar.ToString(); 
      tmpChar = options.VerticalGridSymbol;
      this.edVertical.Text = tmpChar == '\0' ? string.Empty : tmpChar.ToString(); 
      this.edColumnLength.Text = options.ColumnLength.ToString(CultureInfo.InvariantCulture);
      // The stored alignment is turned back into a combo index through the alignments array.
      this.cbTextAlignment.SelectedIndex = Array.IndexOf<HorizontalAlignment>(this.alignments, options.Alignment);
      // Any tab string other than a single tab is read as spaces, and its length becomes the tab
      // size, so four spaces give 4; with real tabs the size box falls back to 2.
      this.rbInsertSpaces.Checked = options.TabString != "\t";
      if (this.rbInsertSpaces.Checked)
      {
        this.edTabSize.Text = options.TabString.Length.ToString(CultureInfo.InvariantCulture);
      }
      else
      {
        this.edTabSize.Text = "2";
      }
      this.rbKeepTabs.Checked = !this.rbInsertSpaces.Checked;
      this.edTabSize.Tag = this.edTabSize.Text;
      this.edHorizontalHeader.Tag = this.edHorizontalHeader.Text;
      this.edVerticalHeader.Tag = this.edVerticalHeader.Text;
      this.edHorizontal.Tag = this.edHorizontal.Text;
      this.edVertical.Tag = this.edVertical.Text;
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// The preview is three columns 11 characters wide with four separators, so each rule line is 3
    /// * 11 + 4 = 37 characters.
    /// </summary>
    private string BuildSampleText()
    {
      int charCount = 11;
      int alignmentIndex = this.cbTextAlignment.SelectedIndex;
      string verticalSymbol = " ";
      string horizontalHeaderSymbol = "";
      string horizontalSymbol = " ";
      string verticalHeaderSymbol = "";
      // Header rows are separated by the vertical-header edit, data rows by the vertical edit, and
      // the line after each data row comes from the horizontal edit; with the grid off the
      // separators stay spaces and there are no rule lines.
      if (this.gbShowGrid.Checked)
      {
        verticalSymbol = this.edVerticalHeader.Text.Length > 0 ? this.edVerticalHeader.Text : verticalSymbol;
        horizontalHeaderSymbol = this.edHorizontalHeader.Text;
        horizontalSymbol = this.edVertical.Text.Length > 0 ? this.edVertical.Text : horizontalSymbol;
        verticalHeaderSymbol = this.edHorizontal.Text;
      }
      // Padding totals 4 per header cell and 6 per data cell and is split by the alignment index,
      // which is expected to be 0, 1 or 2: Left gives {0,4,0,6}, Center {2,2,3,3}, Right
      // {4,0,6,0}.
      int[] alignmentInterval = new int[] { 2 * alignmentIndex, 2 * (2 - alignmentIndex), 3 * alignmentIndex, 3 * (2 - alignmentIndex) };
      StringBuilder internalBuilder = new StringBuilder((charCount * 3 + 4) * 5);
      if (this.chShowTableHeader.Checked)
      {
        if (!string.IsNullOrEmpty(horizontalHeaderSymbol))
        {
          internalBuilder.Append(horizontalHeaderSymbol[0], charCount * 3 + 4).AppendLine();
        }
        internalBuilder.Append(verticalSymbol).Append(' ', alignmentInterval[0]).AppendFormat(CultureInfo.CurrentCulture, Devart.SytaTor.Wizards.GraphicsBaseOptionsPage.HeaderString, "1").Append(' ', alignmentInterval[1]);
        internalBuilder.Append(verticalSymbol).Append(' ', alignmentInterval[0]).AppendFormat(CultureInfo.CurrentCulture, Devart.SytaTor.Wizards.GraphicsBaseOptionsPage.HeaderString, "2").Append(' ', alignmentInterval[1]);
        internalBuilder.Append(verticalSymbol).Append(' ', alignmentInterval[0]).AppendFormat(CultureInfo.CurrentCulture, Devart.SytaTor.Wizards.GraphicsBaseOptionsPage.HeaderString, "3").Append(' ', alignmentInterval[1]);
        internalBuilder.Append(verticalSymbol).AppendLine();
        if (!string.IsNullOrEmpty(horizontalHeaderSymbol))
        {
          internalBuilder.Append(horizontalHeaderSymbol[0], charCount * 3 + 4).AppendLine();
        }
        
      }
      else if (!string.IsNullOrEmpty(verticalHeaderSymbol))
      {
        internalBuilder.Append(verticalHeaderSymbol[0], charCount * 3 + 4).AppendLine();
      }

      StringBuilder dataBuilder = new StringBuilder();
      dataBuilder.Append(horizontalSymbol).Append(' ', alignmentInterval[2]).AppendFormat(CultureInfo.CurrentCulture, Devart.SytaTor.Wizards.GraphicsBaseOptionsPage.ItemString, "1").Append(' ', alignmentInterval[3]);
      dataBuilder.Append(horizontalSymbol).Append(' ', alignmentInterval[2]).AppendFormat(CultureInfo.CurrentCulture, Devart.SytaTor.Wizards.GraphicsBaseOptionsPage.ItemString, "2").Append(' ', alignmentInterval[3]);
      dataBuilder.Append(horizontalSymbol).Append(' ', alignmentInterval[2]).AppendFormat(CultureInfo.CurrentCulture, Devart.SytaTor.Wizards.GraphicsBaseOptionsPage.ItemString, "3").Append(' ', alignmentInterval[3]);
      dataBuilder.Append(horizontalSymbol).AppendLine();

      if (!string.IsNullOrEmpty(verticalHeaderSymbol))
      {
        dataBuilder.Append(verticalHeaderSymbol[0], charCount * 3 + 4).AppendLine();
      }

      // The data row and its optional rule line are appended twice to show two sample rows.
      string str = dataBuilder.ToString();
      internalBuilder.Append(str).Append(str);
      return internalBuilder.ToString();
    }

    private void UpdateSample()
    {
      // panelSample.Tag holds the text that panelSample_Paint draws; Invalidate only schedules
      // that repaint.
      this.panelSample.Tag = this.BuildSampleText();
      this.panelSample.Invalidate();
    }

    private void RefreshSamplePanel()
    {
      // Refresh repaints at once, so it is skipped until the panel has a window handle and is
      // shown.
      if (this.panelSample.IsHandleCreated && this.panelSample.Visible)
      {
        this.panelSample.Refresh();
      }
    }
    #endregion

    #region Event Handlers
    private void TextOptionsPage_Enter(object sender, EventArgs e)
    {
      this.edColumnLength.Refresh();
      this.edTabSize.Refresh();
    }

    private void rbInsertSpaces_CheckedChanged(object sender, EventArgs e)
    {
      // The tab size only matters when tabs are turned into spaces.
      this.edTabSize.Enabled = this.rbInsertSpaces.Checked;
    }

    private void gbShowGrid_CheckedChanged(object sender, EventArgs e)
    {
      UpdateSample();
    }

    private void panelSample_Resize(object sender, EventArgs e)
    {
    }

    private void panelSample_Paint(object sender, PaintEventArgs e)
    {
      using (SolidBrush sb = new SolidBrush(this.lbSample.ForeColor))
      {
        // The monospaced font keeps the padded columns and rule lines lined up, and the label's
        // colour makes the preview match the page text.
        e.Graphics.DrawString((string)this.panelSample.Tag, VisualStyleConstants.FontMonotype,
          sb, this.panelSample.ClientRectangle, this.sampleFormat);
      }
    }

    /// <summary>
    /// Shared handler for the header check box, alignment combo and the four grid-symbol edits.
    /// </summary>
    private void OnOptionChanged(object sender, EventArgs e)
    {
      UpdateSample();
    }

    #endregion
  }
}
