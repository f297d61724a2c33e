/*
 * Extends the CSV options page for text imports with three column-splitting modes: manual markers,
 * fixed width and delimiter. Radio-button and width changes go through ChangeState and
 * PlaceMarkers, which reconfigure the preview control and write new marker positions into the
 * import's TextImportOptions. LoadState copies stored options into the editors, with internalLoad
 * set during the base load so that a ChangeState raised then leaves the stored markers untouched.
 * SaveState writes the editors and preview markers back. Modified compares the editors and the
 * preview markers with the stored options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;

namespace DataImportWizards
{
  class TextOptionsControl : CsvOptionsControl
  {
    // control's variables
    // ----------------------------------------

    private CheckEdit rbManual;
    private CheckEdit rbFixedWidth;
    private CheckEdit rbDelimiter;
    private SpinEdit edFixedWidth;

    private CheckEdit chkImportEvenLinesOnly;

    // component's variables
    // ----------------------------------------

    private IContainer components = null;

    // flag used in LoadState method
    // ----------------------------------------
    private bool internalLoad;

    #region ○ Constructor ○

    public TextOptionsControl(Devart.SytaTor.DataImport.IDataImport dataImport) : base(dataImport)
    {
      InitializeComponent();
      // Runs after InitializeComponent, so the resource captions replace the literal captions set
      // by the designer code.
      LoadCaptions();

      splittingGroup.Text = DataExportImportSR.Splitting;
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region ■ Properties ■

    #region Column Splitting Type

    /// <summary>
    /// The getter falls back to FixedWidth when neither Manual nor Delimiter is checked. The setter
    /// leaves the radios unchanged for any value other than the three handled ones.
    /// </summary>
    public override TextImportColumnSplitting ColumnSplittingType
    {
      get
      {
        if (rbManual.Checked)
          return TextImportColumnSplitting.Custom;
        if (rbDelimiter.Checked)
          return TextImportColumnSplitting.Delimiter;
        return TextImportColumnSplitting.FixedWidth;
      }
      set
      {
        if (value == TextImportColumnSplitting.Custom)
          rbManual.Checked = true;
        else if (value == TextImportColumnSplitting.Delimiter)
          rbDelimiter.Checked = true;
        else if (value == TextImportColumnSplitting.FixedWidth)
          rbFixedWidth.Checked = true;
      }
    }

    #endregion

    #region Modified

    public override bool Modified
    {
      get
      {
        if (base.Modified)
          return true;

        // Checked only after the base comparison finds no change, so the delimiter, header and
        // skip-line checks below can be reached only when nothing else has changed.
        var options = (TextImportOptions)DataImport.Options;
        if (ColumnSplittingType != options.ColumnSplittingType || GetFixedWidth() != options.ColumnWidth ||
          options.ImportEvenLinesOnly != chkImportEvenLinesOnly.Checked)
          return true;
        // Markers are compared only in the positional modes, position by position. For example,
        // stored [0,10,20] against preview positions [0,10,25] reports a change, and a different
        // count does too.
        if (options.Markers != null && ColumnSplittingType != TextImportColumnSplitting.Delimiter)
        {
          var str = options.Markers;
          if (GetPreviewControl().Markers.Count != str.Length)
            return true;
          for (var i = 0; i < GetPreviewControl().Markers.Count; i++)
          {
            if (str[i] != GetPreviewControl().Markers[i].Position)
              return true;
          }
        }

        if (options.Delimiter != Delimiter ||
          options.HeaderPosition != HeaderPosition ||
          options.SkipLinesCount != GetSkipLinesCount())
          return true;
        return false;
      }
    }
    #endregion

    #region Column Width

    public int GetFixedWidth()
    {
      // The spinner holds whole numbers only and has a minimum of 1, so this cast does not drop a
      // fraction.
      return (int)edFixedWidth.Value;
    }

    #endregion

    #region HelpKeyword

    public override string HelpKeyword
    {
      get { return Devart.SytaTor.DbHelpKeywords.DataImportTextOptions; }
    }

    #endregion

    #endregion

    #region ● Public Methods ●

    public override void LoadState(bool loading, IOptionGroup options)
    {
      // The flag makes ChangeState skip PlaceMarkers while the base class restores the shared
      // options.
      internalLoad = true;
      base.LoadState(loading, options);
      internalLoad = false;

      var textOptions = (TextImportOptions)options;
      // On load every editor is filled from the options. Otherwise only Custom mode is reapplied,
      // rebuilding the preview markers from the stored ones.
      if (loading)
      {
        ColumnSplittingType = textOptions.ColumnSplittingType;
        edFixedWidth.Value = textOptions.ColumnWidth;
        chkImportEvenLinesOnly.Checked = textOptions.ImportEvenLinesOnly;
        if (ColumnSplittingType == TextImportColumnSplitting.Custom)
        {
          GetPreviewControl().CopyMarkers(textOptions.Markers);
        }
      }
      else
      {
        if (textOptions.ColumnSplittingType == TextImportColumnSplitting.Custom)
        {
          ColumnSplittingType = TextImportColumnSplitting.Custom;
          textOptions.Markers = PlaceMarkers(ColumnSplittingType, textOptions.Markers);
        }
      }
    }

    public override void SaveState(IOptionGroup options)
    {
      var textOptions = (TextImportOptions)options;
      // Column mappings are reset only when the mode crosses between delimiter and a positional
      // mode. Switching between fixed width and manual keeps the mappings.
      if (textOptions.ColumnSplittingType == TextImportColumnSplitting.Delimiter &&
        ColumnSplittingType != TextImportColumnSplitting.Delimiter ||
        textOptions.ColumnSplittingType != TextImportColumnSplitting.Delimiter &&
        ColumnSplittingType == TextImportColumnSplitting.Delimiter)
      {
        ((Import)DataImport).GetColumnMappings().Reset();
      }
      textOptions.Delimiter = Delimiter;
      textOptions.ColumnWidth = (int)edFixedWidth.Value;
      textOptions.ImportEvenLinesOnly = chkImportEvenLinesOnly.Checked;
      // Stores the preview's current marker positions under the "Markers" key before the base
      // class saves its own values.
      SaveMarkers(options);
      base.SaveState(options);
    }
    public override void LoadPreview(object data)
    {
      base.LoadPreview(data);
      // Caps the width at the longest preview line, replacing the designer's limit of 99999.
      edFixedWidth.Properties.MaxValue = GetPreviewControl().MaxLineLength;
    }

    #endregion

    #region ● Protected Methods ●

    /// <summary>
    /// Returns the marker positions for a mode and also places them in the preview. Any other mode
    /// value throws.
    /// </summary>
    protected override int[] PlaceMarkers(TextImportColumnSplitting splittingType, int[] markers)
    {
      if (splittingType == TextImportColumnSplitting.Delimiter)
        return base.PlaceMarkers(splittingType, markers);
      if (splittingType == TextImportColumnSplitting.FixedWidth)
        return GetFixedWidthMarkers(GetFixedWidth());
      if (splittingType == TextImportColumnSplitting.Custom)
      {
        // Resetting first clears stale markers. Stored markers are reused only when there are at
        // least two; otherwise the positions left by the reset are returned.
        GetPreviewControl().ResetMarkers(GetPreviewControl().MaxLineLength);
        if (markers != null && markers.Length >= 2)
        {
          GetPreviewControl().CopyMarkers(markers);
          return markers;
        }
        return GetPreviewControl().Markers.Select(m => m.Position).ToArray();
      }
      throw new NotImplementedException();
    }

    #endregion

    #region ● Eventhandling Code ●

    private void SaveMarkers(IOptionGroup options)
    {
      // Copies positions in preview order, so the saved array matches what Modified compares index
      // by index.
      var markers = new int[GetPreviewControl().Markers.Count];
      for (var i = 0; i < GetPreviewControl().Markers.Count; i++)
      {
        markers[i] = GetPreviewControl().Markers[i].Position;
      }
      options.SetValue("Markers", markers);
    }

    protected override void OnDelimiterChanged(object sender, EventArgs e)
    {
      ChangeState();
    }

    void ChangeState()
    {
      // Delimiter choices can be edited only in delimiter mode with auto-detect off; the custom
      // delimiter text also needs its checkbox checked.
      spaceCheck.Enabled = customCheck.Enabled = ColumnSplittingType == TextImportColumnSplitting.Delimiter && !autoDetectCheck.Checked;
      tabCheck.Enabled = spaceCheck.Enabled;
      customDelimiterEdit.Enabled = customCheck.Checked && customCheck.Enabled;

      if (ColumnSplittingType == TextImportColumnSplitting.Delimiter)
      {
        // Delimiter mode highlights the delimiter characters and hides the markers by drawing them
        // transparent.
        GetPreviewControl().AddCharInfo(DelimiterMarkerKey, Delimiter.ToCharArray(), DelimiterMarkerColor);
        GetPreviewControl().MarkerColor = Color.Transparent;
      }
      else
      {
        GetPreviewControl().RemoveCharInfo(DelimiterMarkerKey);
        GetPreviewControl().MarkerColor = SystemColors.ControlDarkDark;
      }

      // Only manual mode lets the user move markers. The ruler appears in both positional modes.
      GetPreviewControl().ReadOnly = ColumnSplittingType != TextImportColumnSplitting.Custom;
      GetPreviewControl().RulerVisible = ColumnSplittingType == TextImportColumnSplitting.Custom ||
        ColumnSplittingType == TextImportColumnSplitting.FixedWidth;
      if (!internalLoad)
      {
        var options = (TextImportOptions)DataImport.Options;
        options.Markers = PlaceMarkers(ColumnSplittingType, options.Markers);
      }
    }

    /// <summary>
    /// CheckedChanged fires on the radio being cleared as well as the one being set, so acting only
    /// on the checked one runs ChangeState once per switch.
    /// </summary>
    private void rbDelimiter_CheckedChanged(object sender, EventArgs e)
    {
      if (((CheckEdit)sender).Checked)
      {
        ChangeState();
      }
    }

    private void rbFixedWidth_CheckedChanged(object sender, EventArgs e)
    {
      // Runs on both transitions, so the width editor is disabled as soon as another mode is
      // chosen.
      edFixedWidth.Enabled = rbFixedWidth.Checked;
      if (((CheckEdit)sender).Checked)
      {
        ChangeState();
      }
    }

    private void rbManual_CheckedChanged(object sender, EventArgs e)
    {
      if (((CheckEdit)sender).Checked)
      {
        ChangeState();
      }
    }

    /// <summary>
    /// Recomputes the markers for whatever mode is current, not only for fixed width.
    /// </summary>
    private void edFixedWidth_ValueChanged(object sender, EventArgs e)
    {
      var options = (TextImportOptions)DataImport.Options;
      options.Markers = PlaceMarkers(ColumnSplittingType, options.Markers);
    }

    #endregion

    #region ● Private Methods ●

    /// <summary>
    /// Resets the preview markers and returns null when the preview has no lines or the width is 0.
    /// Otherwise it places a marker every columnWidth characters and closes with one at the line
    /// end. For example, a line length of 25 and a width of 10 give [0,10,20,25]. A line length of
    /// 20 gives [0,10,20], because the last step already lands on the end.
    /// </summary>
    private int[] GetFixedWidthMarkers(int columnWidth)
    {
      var maxLength = GetPreviewControl().MaxLineLength;
      GetPreviewControl().ResetMarkers(maxLength);
      if (GetPreviewControl().Lines.Count == 0 || columnWidth == 0)
        return null;
      var markers = new List<int>();
      var pos = 0;
      do
      {
        markers.Add(pos);
        pos += columnWidth;
      }
      while (pos <= maxLength);
      if (markers[markers.Count - 1] != maxLength)
      {
        markers.Add(maxLength);
      }
      GetPreviewControl().CopyMarkers(markers);
      return markers.ToArray();
    }

    #endregion

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      rbManual = new DevExpress.XtraEditors.CheckEdit();
      rbFixedWidth = new DevExpress.XtraEditors.CheckEdit();
      rbDelimiter = new DevExpress.XtraEditors.CheckEdit();
      edFixedWidth = new DevExpress.XtraEditors.SpinEdit();
      chkImportEvenLinesOnly = new DevExpress.XtraEditors.CheckEdit();
      optionsLayout.SuspendLayout();
      delimiterPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(rbManual)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(rbManual.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(rbFixedWidth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(rbFixedWidth.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(rbDelimiter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(rbDelimiter.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(edFixedWidth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(edFixedWidth.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkImportEvenLinesOnly)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(chkImportEvenLinesOnly.Properties)).BeginInit();
      SuspendLayout();
      // 
      // chkImportEvenLinesOnly
      // 
      chkImportEvenLinesOnly.Margin = new Padding(0, 4, 0, 0);
      chkImportEvenLinesOnly.Name = "chkImportEvenLinesOnly";
      chkImportEvenLinesOnly.Properties.AutoWidth = true;
      chkImportEvenLinesOnly.Properties.Caption = "&Import even lines only";
      chkImportEvenLinesOnly.Size = new System.Drawing.Size(128, 19);
      chkImportEvenLinesOnly.TabIndex = 9;
      // 
      // rbManual
      // 
      rbManual.Margin = new Padding(0, 0, 0, 4);
      rbManual.Name = "rbManual";
      rbManual.Properties.AutoWidth = true;
      rbManual.Properties.Caption = "&Manual";
      rbManual.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      rbManual.Properties.RadioGroupIndex = 0;
      rbManual.TabIndex = 1;
      rbManual.CheckedChanged += new EventHandler(rbManual_CheckedChanged);
      // 
      // rbFixedWidth
      // 
      rbFixedWidth.Margin = new Padding(0, 0, 0, 0);
      rbFixedWidth.Anchor = System.Windows.Forms.AnchorStyles.Left;
      rbFixedWidth.Name = "rbFixedWidth";
      rbFixedWidth.Properties.AutoWidth = true;
      rbFixedWidth.Properties.Caption = "&Fixed width";
      rbFixedWidth.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      rbFixedWidth.Properties.RadioGroupIndex = 0;
      rbFixedWidth.Size = new System.Drawing.Size(77, 19);
      rbFixedWidth.TabIndex = 2;
      rbFixedWidth.TabStop = false;
      rbFixedWidth.CheckedChanged += new EventHandler(rbFixedWidth_CheckedChanged);
      // 
      // edFixedWidth
      // 
      edFixedWidth.Dock = System.Windows.Forms.DockStyle.Fill;
      edFixedWidth.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
      edFixedWidth.Enabled = false;
      edFixedWidth.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      edFixedWidth.Margin = new Padding(0, 0, 0, 0);
      edFixedWidth.Name = "edFixedWidth";
      edFixedWidth.Properties.Appearance.Options.UseTextOptions = true;
      edFixedWidth.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
      edFixedWidth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      edFixedWidth.Properties.IsFloatValue = false;
      edFixedWidth.Properties.Mask.EditMask = "\\d{1,5}";
      edFixedWidth.Properties.Mask.MaskType = MaskType.RegEx;
      edFixedWidth.Properties.MaxValue = new decimal(new int[] {
            99999,
            0,
            0,
            0});
      edFixedWidth.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
      edFixedWidth.Size = new System.Drawing.Size(75, 20);
      edFixedWidth.TabIndex = 4;
      edFixedWidth.ValueChanged += new EventHandler(edFixedWidth_ValueChanged);
      // 
      // rbDelimiter
      // 
      rbDelimiter.Margin = new Padding(0, 4, 0, 0);
      rbDelimiter.Name = "rbDelimiter";
      rbDelimiter.Properties.AutoWidth = true;
      rbDelimiter.Properties.Caption = "&Delimiter";
      rbDelimiter.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      rbDelimiter.Properties.RadioGroupIndex = 0;
      rbDelimiter.Size = new System.Drawing.Size(63, 19);
      rbDelimiter.TabIndex = 4;
      rbDelimiter.TabStop = false;
      rbDelimiter.CheckedChanged += new EventHandler(rbDelimiter_CheckedChanged);
      // 
      // tabCheck
      // 
      tabCheck.Margin = new Padding(16, 0, 0, 0);
      tabCheck.TabIndex = 5;
      // 
      // spaceCheck
      // 
      spaceCheck.Margin = new Padding(16, 0, 0, 0);
      spaceCheck.TabIndex = 6;
      // 
      // commaCheck
      // 
      commaCheck.Visible = false;
      // 
      // autoDetectCheck
      // 
      autoDetectCheck.Margin = new Padding(16, 0, 0, 0);
      customCheck.Margin = new Padding(16, 0, 0, 0);
      customCheck.TabIndex = 7;
      customDelimiterEdit.TabIndex = 8;
      // 
      // delimiterPanel
      // 
      delimiterPanel.RowStyles.Clear();
      delimiterPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
      delimiterPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
      delimiterPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
      delimiterPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
      delimiterPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
      delimiterPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
      delimiterPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
      delimiterPanel.Controls.Add(rbManual, 0, 0);
      delimiterPanel.Controls.Add(rbFixedWidth, 0, 1);
      delimiterPanel.Controls.Add(edFixedWidth, 1, 1);
      delimiterPanel.Controls.Add(rbDelimiter, 0, 2);
      delimiterPanel.Controls.Add(tabCheck, 0, 3);
      delimiterPanel.Controls.Add(spaceCheck, 0, 4);
      delimiterPanel.Controls.Add(customCheck, 0, 5);
      delimiterPanel.Controls.Add(customDelimiterEdit, 1, 5);
      delimiterPanel.Controls.Add(autoDetectCheck, 0, 6);
      // 
      // optionsLayout
      // 
      optionsLayout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
      optionsLayout.Controls.Add(chkImportEvenLinesOnly, 0, 8);
      optionsLayout.SetRowSpan(splittingGroup, 9);
      // 
      // TextOptionsControl
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Name = "TextOptionsControl";
      ((System.ComponentModel.ISupportInitialize)(rbManual.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(rbManual)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(rbFixedWidth.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(rbFixedWidth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(rbDelimiter.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(rbDelimiter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(edFixedWidth.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(edFixedWidth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkImportEvenLinesOnly.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(chkImportEvenLinesOnly)).EndInit();
      optionsLayout.ResumeLayout(false);
      optionsLayout.PerformLayout();
      delimiterPanel.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();

    }

    /// <summary>
    /// Captions come from the resource class, so these strings override the literals set earlier in
    /// InitializeComponent.
    /// </summary>
    private void LoadCaptions()
    {
      rbManual.Properties.Caption = DataExportImportRes.TextOptionsControl_rbManual_Properties_Caption;
      rbFixedWidth.Properties.Caption = DataExportImportRes.TextOptionsControl_rbFixedWidth_Properties_Caption;
      rbDelimiter.Properties.Caption = DataExportImportRes.TextOptionsControl_rbDelimiter_Properties_Caption;
      chkImportEvenLinesOnly.Properties.Caption = DataExportImportRes.TextOptionsControl_chkImportEvenLinesOnly_Properties_Caption;
    }

    #endregion
  }
}
