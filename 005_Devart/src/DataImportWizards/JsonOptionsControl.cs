/*
 * Builds the options page for JSON import: an encoding selector above a worksheet-style preview
 * grid, plus a read-only grid view that shows byte-array cells as hex or as a placeholder. The
 * control hands out a JsonImportTask built from the importer's options as its preview loader,
 * clears the grid before a load, and fills it from a DataTable when data arrives. Changing the
 * encoding sets a flag and raises ReloadPreview. The next LoadPreview that gets a table moves
 * focus back to the encoding selector and clears the flag. Loader errors are passed on through
 * ShowInfo as error status messages.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using DevExpress.Utils;
using ErrorEventArgs = System.IO.ErrorEventArgs;

namespace DataImportWizards
{
  #region CustomGridView
  /// <summary>
  /// Read-only, single-selection grid with no grouping panel, sorting, filtering or column moving;
  /// only column resizing is allowed, and its display-text handler formats byte arrays.
  /// </summary>
  class BinaryGridView : CustomGridView
  {
    public BinaryGridView()
    {
      this.UseGdiPlusPainter = true;

      this.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.OptionsSelection.EnableAppearanceFocusedRow = false;
      this.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;

      this.OptionsView.ShowGroupPanel = false;
      this.OptionsView.ShowIndicator = false;

            OptionsSelection.MultiSelect = false;
      this.OptionsView.ColumnAutoWidth = false;

      this.OptionsCustomization.AllowColumnMoving = false;
      this.OptionsCustomization.AllowColumnResizing = true;
      this.OptionsCustomization.AllowSort = false;
      this.OptionsCustomization.AllowFilter = false;

      this.OptionsView.RowAutoHeight = false;
            OptionsBehavior.Editable = false;
      this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.OptionsNavigation.UseTabKey = false;

      this.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.OnCustomColumnDisplayText);
    }

    /// <summary>
    /// Values that are not byte arrays keep their default text. A 201-byte value shows the Data
    /// glossary label in parentheses, while a 200-byte value is still converted with
    /// MiscUtils.ToHex.
    /// </summary>
    void OnCustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
    {
      byte[] val = e.Value as byte[];
      if (val != null)
      {
        // check long LOBs and avoid undesired time/memory consumption for big values
        if (val.LongLength > 200L)
        {
          e.DisplayText = String.Format(System.Globalization.CultureInfo.CurrentCulture, "({0})", GlossaryRes.Data);
        }
        else
        {
          e.DisplayText = MiscUtils.ToHex(val, true);
        }
      }
    }
  }
  #endregion CustomGridView

  class JsonOptionsControl : ScalableControl, IPreviewHost
  {
    private CustomGridView gridView;
    private EncodingSelector encodingControl;
    private TableLayoutPanel tableLayoutPanel;
    private bool focusEncodingOnLoad;

    public event EventHandler ReloadPreview;
    public event EventHandler<StatusEventArgs> ShowInfo;

    /// <summary>
    /// InitializeComponent creates encodingControl, so the importer can only be handed to it
    /// afterwards; PreviewControl stays null until CreatePreviewControl runs last.
    /// </summary>
    public JsonOptionsControl(IDataImport importer)
    {
      DataImport = importer;
      InitializeComponent();
      InitializeEvents();
      encodingControl.DataImport = importer;
      CreatePreviewControl();
    }

    /// <summary>
    /// Reports only whether the encoding selector says its encoding was changed.
    /// </summary>
    public bool Modified
    {
      get
      {
        return encodingControl.IsEncodingModified();
      }
    }

    public string HelpKeyword
    {
      get
      {
        return Devart.SytaTor.DbHelpKeywords.DataImportXMLOptions;
      }
    }

    private IDataImport DataImport { get { return dataImport; } set { dataImport = value; } }

    IDataImport dataImport;

    public Control PreviewControl
    {
      get { return previewControl; }
      private set { previewControl = value; }
    }
    Control previewControl;

    #region IPreviewHost Members

    /// <summary>
    /// Each call builds a new JsonImportTask from DataImport.Options as they are at that moment.
    /// </summary>
    public BackgroundTask CreatePreviewLoader()
    {
      return new JsonImportTask(DataImport.Options);
    }

    #endregion

    public void LoadState(bool setDefaults, Devart.Shell.IOptionGroup source)
    {
      encodingControl.LoadFromOptions(setDefaults, source);
    }

    public void SaveState(Devart.Shell.IOptionGroup destination)
    {
      encodingControl.SaveToOptions(destination);
    }

    /// <summary>
    /// Detaches the old table so the grid is empty while a new preview loads; the cast relies on
    /// PreviewControl being the grid made in CreatePreviewControl.
    /// </summary>
    public void BeginLoadPreview()
    {
      ((CustomGridControl)(object)PreviewControl).DataSource = null;
    }

    /// <summary>
    /// Null or non-DataTable input is ignored and leaves the focus flag set. Columns are rebuilt
    /// inside BeginUpdate/EndUpdate so the grid redraws once. The loop indexes view.Columns by
    /// position, relying on PopulateColumns making one column per table column in the same order;
    /// each width is the best fit plus 10, e.g. 74 for a best width of 64.
    /// </summary>
    public void LoadPreview(object data)
    {
      DataTable dt = data as DataTable;
      if (dt == null)
        return;

      CustomGridControl grid = (CustomGridControl)(object)PreviewControl;
      CustomGridView view = (CustomGridView)(object)grid.MainView;

      view.BeginUpdate();
      try
      {
        view.PopulateColumns(dt);
        grid.DataSource = dt;

        for (var i = 0; i < dt.Columns.Count; i++)
        {
          view.Columns[i].OptionsColumn.AllowEdit = false;
          view.Columns[i].OptionsColumn.AllowGroup = DefaultBoolean.False;
          view.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.False;
          view.Columns[i].Caption = dt.Columns[i].Caption;
          int minimalColumnWidth = view.Columns[i].GetBestWidth();
          view.Columns[i].Width = minimalColumnWidth + 10;
        }
      }
      finally
      {
        view.EndUpdate();
      }

      // Focus returns to the selector only on the first load after an encoding change, then the
      // flag resets.
      if (focusEncodingOnLoad)
      {
        encodingControl.Focus();
        focusEncodingOnLoad = false;
      }
    }

    /// <summary>
    /// Passes the loader exception's message on as an error status with recreate set to false.
    /// </summary>
    void IPreviewHost.OnPreviewLoaderError(ErrorEventArgs ex)
    {
      OnShowInfo(true, ex.GetException().Message, false);
    }

    public void EndWait()
    {
    }

    public void BeginWait()
    {
    }

    /// <summary>
    /// Both event raisers do nothing when no handler is subscribed.
    /// </summary>
    private void OnShowInfo(bool error, string message, bool recreate)
    {
      if (ShowInfo != null)
      {
        ShowInfo(this, new StatusEventArgs(error, message, recreate));
      }
    }

    private void OnReloadPreview()
    {
      if (ReloadPreview != null)
      {
        ReloadPreview(this, EventArgs.Empty);
      }
    }

    #region Inititalization

    /// <summary>
    /// Keeps the grid's main view in gridView and exposes the grid itself as PreviewControl.
    /// </summary>
    private void CreatePreviewControl()
    {
      CustomGridControl grid = (CustomGridControl)(object)PreviewControlFactory.CreatePreviewControl(PreviewControlKind.Worksheet);
      gridView = (CustomGridView)grid.MainView;

      PreviewControl = grid;
    }

    private void InitializeComponent()
    {
      tableLayoutPanel = new TableLayoutPanel();
      encodingControl = new EncodingSelector();
      tableLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel
      // 
      this.tableLayoutPanel.AutoSize = true;
      this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel.Controls.Add(this.encodingControl, 0, 0);
      this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel.Name = "tlpOptions";
      this.tableLayoutPanel.RowCount = 1;
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.Size = new System.Drawing.Size(260, 45);
      this.tableLayoutPanel.TabIndex = 0;
      // 
      // encodingControl
      // 
      this.encodingControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right);
      this.encodingControl.AutoSize = true;
      this.encodingControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.encodingControl.DataImport = null;
      this.encodingControl.Location = new System.Drawing.Point(0, 0);
      this.encodingControl.Margin = new Padding(0);
      this.encodingControl.Name = "encodingControl";
      this.encodingControl.ScaleControls = true;
      this.encodingControl.SetReadOnly(false);
      this.encodingControl.Size = new System.Drawing.Size(260, 37);
      this.encodingControl.TabIndex = 1;
      this.encodingControl.UseCustomActiveControlTracking = false;
      this.encodingControl.AddEncodingChanged(new System.EventHandler(this.OnEncodingChanged));
      // 
      // JsonOptionsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.tableLayoutPanel);
      this.Name = "JsonOptionsControl";
      this.Size = new System.Drawing.Size(263, 48);
      tableLayoutPanel.ResumeLayout(false);
      tableLayoutPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private void InitializeEvents()
    { }

    /// <summary>
    /// The flag is set before ReloadPreview is raised, so the LoadPreview that follows can give
    /// focus back to the selector.
    /// </summary>
    private void OnEncodingChanged(object sender, EventArgs e)
    {
      focusEncodingOnLoad = true;
      OnReloadPreview();
    }

    #endregion
  }
}
