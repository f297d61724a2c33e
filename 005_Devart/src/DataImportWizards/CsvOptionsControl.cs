/*
 * Keeps the CSV import options page in step with the import's TextImportOptions: LoadState copies
 * the options into the controls, SaveState copies them back, and Modified compares the two.
 * Changing the encoding, header line or skipped lines raises ReloadPreview so the host reads the
 * file again through the loader from CreatePreviewLoader, while changing the delimiter only
 * redraws its highlight in the text preview. The members are virtual so a derived control can add
 * its own column splitting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Devart.Shell;
using Devart.Shell.Controls;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using ErrorEventArgs = System.IO.ErrorEventArgs;

namespace DataImportWizards
{
  /// <summary>
  /// The options of a CSV import (the TextOptionsControl adds the column splitting of a plain text file): the file's
  /// encoding, the header line, the lines skipped and the delimiter (tab, space, comma, another one, or detected), with
  /// the file's first lines in a text preview where the delimiter shows highlighted.
  /// </summary>
  internal class CsvOptionsControl : ScalableControl, IPreviewHost
  {
    /// <summary>
    /// Key under which the delimiter highlight is added to and removed from the preview, so each
    /// new highlight replaces the last.
    /// </summary>
    protected const string DelimiterMarkerKey = "delimiter";
    protected static readonly Color DelimiterMarkerColor = Color.LightSkyBlue;

    protected TableLayoutPanel optionsLayout;
    protected GroupControl splittingGroup;
    protected TableLayoutPanel delimiterPanel;
    protected CheckEdit tabCheck;
    protected CheckEdit spaceCheck;
    protected CheckEdit commaCheck;
    protected CheckEdit customCheck;
    protected TextEdit customDelimiterEdit;
    protected CheckEdit autoDetectCheck;
    private EncodingSelector encodingControl;
    private LabelControl lbHeaderPosition;
    private SpinEdit edHeaderPosition;
    private LabelControl lbSkipLines;
    private SpinEdit edSkipLines;
    private readonly TextPreviewControl previewControl;

    public event EventHandler ReloadPreview;
    public event EventHandler<StatusEventArgs> ShowInfo;

    public CsvOptionsControl(IDataImport dataImport)
    {
      DataImport = dataImport;
      InitializeComponent();
      encodingControl.DataImport = dataImport;
      encodingControl.AddEncodingChanged(OnOptionChanged);
      previewControl = (TextPreviewControl)PreviewControlFactory.CreatePreviewControl(PreviewControlKind.Text);
    }

    protected IDataImport DataImport { get; }

    /// <summary>
    /// This page only splits by delimiter, so the setter ignores any value.
    /// </summary>
    public virtual TextImportColumnSplitting ColumnSplittingType
    {
      get { return TextImportColumnSplitting.Delimiter; }
      set { }
    }

    /// <summary>The delimiter chosen: tab, space, comma or the one typed.</summary>
    public string Delimiter
    {
      get
      {
        // Checked in the order tab, space, comma, so the typed text is used only when none of the
        // three is checked; with auto-detect on, the last chosen radio still decides the result.
        if (tabCheck.Checked)
          return "\t";
        if (spaceCheck.Checked)
          return " ";
        if (commaCheck.Checked)
          return ",";
        return customDelimiterEdit.Text;
      }
    }

    /// <summary>The line (from 1) that holds the columns' names; 0 for none.</summary>
    public int HeaderPosition
    {
      get { return (int)edHeaderPosition.Value; }
    }

    public int GetSkipLinesCount()
    {
      return (int)edSkipLines.Value;
    }

    protected TextPreviewControl GetPreviewControl()
    {
      return previewControl;
    }

    #region IPreviewHost

    public virtual bool Modified
    {
      get
      {
        var options = (TextImportOptions)DataImport.Options;
        // Any one difference is enough. Auto-detect is compared as a flag on both sides, so
        // options in Comma mode with a comma delimiter and an unchecked auto-detect with comma
        // chosen count as unchanged.
        return encodingControl.IsEncodingModified() || options.HeaderPosition != HeaderPosition ||
          options.SkipLinesCount != GetSkipLinesCount() || options.Delimiter != Delimiter ||
          (options.DelimiterMode == DelimiterMode.AutoDefined) != autoDetectCheck.Checked;
      }
    }

    public virtual string HelpKeyword
    {
      get { return DbHelpKeywords.DataImportTextOptions; }
    }

    public Control PreviewControl
    {
      get { return previewControl; }
    }

    public virtual void LoadState(bool loading, IOptionGroup options)
    {
      encodingControl.LoadFromOptions(loading, options);
      // When not loading, only the encoding selector is updated and the other controls keep what
      // the user entered.
      if (!loading)
        return;
      var textOptions = (TextImportOptions)options;
      edHeaderPosition.Value = textOptions.HeaderPosition;
      edSkipLines.Value = textOptions.SkipLinesCount;
      autoDetectCheck.Checked = textOptions.DelimiterMode == DelimiterMode.AutoDefined;
      // A null delimiter is read as empty, which matches no radio, so custom is checked with an
      // empty text.
      string delimiter = textOptions.Delimiter ?? string.Empty;
      tabCheck.Checked = delimiter == "\t";
      spaceCheck.Checked = delimiter == " ";
      commaCheck.Checked = delimiter == ",";
      customCheck.Checked = !tabCheck.Checked && !spaceCheck.Checked && !commaCheck.Checked;
      customDelimiterEdit.Text = customCheck.Checked ? delimiter : string.Empty;
      // Called directly so the enabled states and the highlight match the loaded values.
      OnDelimiterChanged(this, EventArgs.Empty);
    }

    public virtual void SaveState(IOptionGroup options)
    {
      var textOptions = (TextImportOptions)options;
      encodingControl.SaveToOptions(options);
      textOptions.HeaderPosition = HeaderPosition;
      textOptions.SkipLinesCount = GetSkipLinesCount();
      // Auto-detect takes precedence over the radios; the Delimiter string is still saved as
      // chosen.
      textOptions.DelimiterMode = autoDetectCheck.Checked ? DelimiterMode.AutoDefined
        : tabCheck.Checked ? DelimiterMode.Tab : spaceCheck.Checked ? DelimiterMode.Space
        : commaCheck.Checked ? DelimiterMode.Comma : DelimiterMode.Custom;
      textOptions.Delimiter = Delimiter;
    }

    public BackgroundTask CreatePreviewLoader()
    {
      return new TextPreviewLoader(DataImport.Options);
    }

    public void BeginLoadPreview()
    {
      // Clears the lines shown while a new load runs.
      previewControl.Lines = null;
    }

    /// <summary>Shows the lines read (anything else clears the preview).</summary>
    public virtual void LoadPreview(object data)
    {
      previewControl.Lines = data as System.Collections.Generic.IList<string>;
      // The delimiter highlight is laid over the new lines again.
      OnDelimiterChanged(this, EventArgs.Empty);
    }

    public void OnPreviewLoaderError(ErrorEventArgs e)
    {
      ShowInfo?.Invoke(this, new StatusEventArgs(true, e.GetException().Message, false));
    }

    public void BeginWait()
    {
    }

    public void EndWait()
    {
    }

    #endregion

    /// <summary>The column borders for the splitting type; with a delimiter the columns follow it, and the markers stay.</summary>
    protected virtual int[] PlaceMarkers(TextImportColumnSplitting splittingType, int[] markers)
    {
      return markers;
    }

    /// <summary>The delimiter shows highlighted in the preview, unless it is detected from the file.</summary>
    protected virtual void OnDelimiterChanged(object sender, EventArgs e)
    {
      customDelimiterEdit.Enabled = customCheck.Checked && !autoDetectCheck.Checked;
      tabCheck.Enabled = spaceCheck.Enabled = commaCheck.Enabled = customCheck.Enabled = !autoDetectCheck.Checked;
      // The old highlight is removed first, so with auto-detect on or an empty delimiter nothing
      // stays marked.
      previewControl.RemoveCharInfo(DelimiterMarkerKey);
      if (!autoDetectCheck.Checked && !string.IsNullOrEmpty(Delimiter))
        previewControl.AddCharInfo(DelimiterMarkerKey, Delimiter.ToCharArray(), DelimiterMarkerColor);
    }

    private void OnOptionChanged(object sender, EventArgs e)
    {
      ReloadPreview?.Invoke(this, EventArgs.Empty);
    }

    private void OnDelimiterCheckChanged(object sender, EventArgs e)
    {
      // The radios share one group, so a switch fires CheckedChanged for the one unchecked and for
      // the one checked; the uncheck is skipped so the work runs once, but auto-detect is no radio
      // and its uncheck must re-enable the radios.
      if (sender is CheckEdit check && !check.Checked && check != autoDetectCheck)
        return;
      OnDelimiterChanged(sender, e);
    }

    private static CheckEdit CreateRadio(string name, string caption)
    {
      var check = new CheckEdit { Name = name, Margin = new Padding(0, 2, 0, 2) };
      check.Properties.Caption = caption;
      check.Properties.AutoWidth = true;
      check.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      // Every radio made here gets group 0, so checking one unchecks the others.
      check.Properties.RadioGroupIndex = 0;
      return check;
    }

    private void InitializeComponent()
    {
      optionsLayout = new TableLayoutPanel { Name = "optionsLayout", Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
      splittingGroup = new GroupControl { Name = "splittingGroup", Dock = DockStyle.Fill, Text = DataExportImportRes.CsvOptionsPage_gbSplitting_Text };
      delimiterPanel = new TableLayoutPanel { Name = "delimiterPanel", Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
      tabCheck = CreateRadio("tabCheck", DataExportImportRes.CsvOptionsPage_rbTab_Properties_Caption);
      spaceCheck = CreateRadio("spaceCheck", DataExportImportRes.CsvOptionsPage_rbSpace_Properties_Caption);
      commaCheck = CreateRadio("commaCheck", DataExportImportRes.CsvOptionsPage_rbComma_Properties_Caption);
      customCheck = CreateRadio("customCheck", DataExportImportRes.CsvOptionsPage_rbCustomDelimiter_Properties_Caption);
      customDelimiterEdit = new TextEdit { Name = "customDelimiterEdit", Width = 40 };
      autoDetectCheck = new CheckEdit { Name = "autoDetectCheck" };
      autoDetectCheck.Properties.Caption = DataExportImportRes.ExcelOptionsControl_chkAutoDetect_Properties_Caption;
      autoDetectCheck.Properties.AutoWidth = true;
      encodingControl = new EncodingSelector { Name = "encodingControl", Dock = DockStyle.Fill };
      lbHeaderPosition = new LabelControl { Name = "lbHeaderPosition", Text = DataExportImportRes.CsvOptionsControl_lbHeaderPosition_Text };
      edHeaderPosition = new SpinEdit { Name = "edHeaderPosition" };
      edHeaderPosition.Properties.MaxValue = 99999;
      lbSkipLines = new LabelControl { Name = "lbSkipLines", Text = DataExportImportRes.CsvOptionsControl_lbSkipLines_Text };
      edSkipLines = new SpinEdit { Name = "edSkipLines" };
      edSkipLines.Properties.MaxValue = 99999;

      SuspendLayout();
      delimiterPanel.Controls.Add(tabCheck, 0, 0);
      delimiterPanel.Controls.Add(spaceCheck, 0, 1);
      delimiterPanel.Controls.Add(commaCheck, 0, 2);
      delimiterPanel.Controls.Add(customCheck, 0, 3);
      delimiterPanel.Controls.Add(customDelimiterEdit, 1, 3);
      delimiterPanel.Controls.Add(autoDetectCheck, 0, 4);
      splittingGroup.Controls.Add(delimiterPanel);
      optionsLayout.Controls.Add(encodingControl, 0, 0);
      optionsLayout.Controls.Add(lbHeaderPosition, 0, 1);
      optionsLayout.Controls.Add(edHeaderPosition, 0, 2);
      optionsLayout.Controls.Add(lbSkipLines, 0, 3);
      optionsLayout.Controls.Add(edSkipLines, 0, 4);
      optionsLayout.Controls.Add(splittingGroup, 1, 0);
      optionsLayout.SetRowSpan(splittingGroup, 5);
      Controls.Add(optionsLayout);
      Name = "CsvOptionsControl";
      ResumeLayout(false);

      foreach (CheckEdit check in new[] { tabCheck, spaceCheck, commaCheck, customCheck, autoDetectCheck })
        check.CheckedChanged += OnDelimiterCheckChanged;
      customDelimiterEdit.TextChanged += OnDelimiterChanged;
      edHeaderPosition.EditValueChanged += OnOptionChanged;
      edSkipLines.EditValueChanged += OnOptionChanged;
    }
  }
}
