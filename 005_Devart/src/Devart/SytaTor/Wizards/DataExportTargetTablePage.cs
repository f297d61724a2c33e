/*
 * Wizard page where the user picks the export target: an existing table from a list loaded in the
 * background, or a new table by name. On reload, the format options decide whether to look up
 * existing tables. If so, a BackgroundWorker reads DbProviderAdapter.Tables, and a timer shows a
 * wait indicator only if the lookup takes longer than half a second. The completion handler fills
 * the list, preselects a table whose key or value matches the name box, and sets the radio
 * buttons. SaveState writes the choice into the Access or ODBC options and the table name
 * property, and notifies the wizard when CreateTable flips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Shell.Wizards;
using Devart.Shell.Controls;
using Devart.Shell;
using Devart.SytaTor;
using DevExpress.XtraEditors;
using Devart.SytaTor.DataExport.Odbc;
using Devart.SytaTor.DataExport.Access;

namespace Devart.SytaTor.Wizards
{
  internal class DataExportTargetTablePage : WizardPage
  {
    private WaitControl waitControl;
    /// <summary>
    /// The worker for the current lookup. Each reload creates a new one, and cancelling sets this
    /// to null, so completion results from any older worker are ignored.
    /// </summary>
    private System.ComponentModel.BackgroundWorker bw;
    /// <summary>
    /// Delays showing the wait control by 500 ms; if the lookup finishes first, the completion
    /// handler disables it and no indicator appears.
    /// </summary>
    private System.Windows.Forms.Timer timer;
    private CheckEdit rbTable;
    private CheckEdit rbNewTable;
    private ImageListBoxWithFilter lbxTables;
    private TextEdit edNewTableName;
    private DataExportWizard dataExportWizard;
    private System.ComponentModel.IContainer components;
    private TableLayoutPanel tlpLayout;
    /// <summary>
    /// Image index for list items. It stays 0 when no image repository service is available.
    /// </summary>
    private int tableImageIndex;
    public DataExportTargetTablePage(Devart.Shell.IWizard wizard)
      : base(wizard)
    {
      InitializeComponents();
      InitializeControls();
      // The wait control is placed over the table list, where it covers the list while tables are
      // loading.
      waitControl = WaitControl.PlaceStandardWaitControl(this.lbxTables, CommonServicesSR.PleaseWait);
      // Without the repository service, the list gets no ImageList and items keep the default
      // image index.
      IImageRepository imageRepository = ServiceManager.TryGetService<IImageRepository>();
      if (imageRepository != null)
      {
        tableImageIndex = imageRepository.GetImageIndex(1009);
        lbxTables.ImageList = ServiceManager.Images.ImageList;
      }
      dataExportWizard = (DataExportWizard) Wizard;
    }

    protected override void Dispose(bool disposing)
    {
      // Cancels and detaches a running lookup before disposal, so its completion handler skips
      // every UI update and only unhooks itself.
      CancelBgWorker();
      base.Dispose(disposing);
    }

    public override void SaveState()
    {
      base.SaveState();
      // If Existing table is checked but nothing is selected, the name stays null and a new table
      // is requested.
      string tableName = null;
      bool createNewTable = true;
      if (this.rbTable.Checked)
      {
        var item = this.lbxTables.SelectedItem;

        if (item != null)
        {
          tableName = (string)item.Value;
          createNewTable = false;
        }
      }
      else
      {
        tableName = this.edNewTableName.Text;
      }
      // Set when CreateTable changes value, so the wizard is notified only on an actual switch
      // between existing and new table.
      bool flag = false;

      if (dataExportWizard.Export.ExportFormat == FileFormats.Access)
      {
        AccessOptions options = (AccessOptions)dataExportWizard.Export.FormatOptions;
        flag = options.CreateTable != createNewTable;
        options.CreateTable = createNewTable;
      }
      else
      {
        // Every format other than Access is treated as ODBC here, and FormatOptions must then be
        // OdbcOptions or the cast throws.
        OdbcOptions options = (OdbcOptions)dataExportWizard.Export.FormatOptions;
        flag = options.CreateTable != createNewTable;
        options.CreateTable = createNewTable;
      }

      if (flag)
        dataExportWizard.OnTargetTableChanged();

      Wizard.SetProperty("WizardPropertyTableName", tableName);
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);

      // All work happens only on reload; a plain state load keeps the current list and radio
      // state.
      if (reload)
      {
        // The first time the page is shown, the flag is set and the wizard buttons are refreshed.
        if (!dataExportWizard.TargetTableShown)
        {
          dataExportWizard.TargetTableShown = true;
          UpdateButtons();
        }

        this.edNewTableName.Text = Wizard.GetProperty("WizardPropertyTableName") as string;
        this.lbxTables.Clear();
        bool searchByName = false;

        if (dataExportWizard.Export.ExportFormat == FileFormats.Access)
        {
          // For Access, existing tables can only be listed when the database file already exists.
          // Example: empty Path gives searchByName false, so New table is checked whatever
          // CreateTable says.
          AccessOptions options = dataExportWizard.Export.FormatOptions as AccessOptions;

          if (!string.IsNullOrEmpty(options.Path) && System.IO.File.Exists(options.Path))
            searchByName = true;

          rbNewTable.Checked = options.CreateTable || !searchByName;
          
        }
        else
        {
          // ODBC targets always look up existing tables; the radio state follows the saved
          // CreateTable value.
          searchByName = true;
          rbNewTable.Checked = ((OdbcOptions)dataExportWizard.Export.FormatOptions).CreateTable;
        }

        if (searchByName)
        {
          // The list and its radio stay disabled while loading; the completion handler re-enables
          // them if any tables come back.
          this.rbTable.Enabled = this.lbxTables.Enabled = false;
          InitBgWorker();
          this.timer.Enabled = true;
          bw.RunWorkerAsync();
        }
        else
        {
          this.rbTable.Enabled = this.lbxTables.Enabled = false;
        }

        if (dataExportWizard.MultipleResults)
          this.rbTable.Enabled = this.lbxTables.Enabled = this.edNewTableName.Enabled = this.rbNewTable.Enabled = false;
      }
    }

    private void InitBgWorker()
    {
      bw = new System.ComponentModel.BackgroundWorker();
      this.bw.DoWork += this.bw_DoWork;
      this.bw.RunWorkerCompleted += this.bw_RunWorkerCompleted;
      bw.WorkerSupportsCancellation = true;
    }

    /// <summary>
    /// A worker that is not busy is left in place. A busy one is asked to cancel and dropped, so
    /// its later completion fails the tempBw == bw check.
    /// </summary>
    private void CancelBgWorker()
    {
      if (bw != null && bw.IsBusy)
      {
        bw.CancelAsync();
        bw = null;
      }
    }

    /// <summary>
    /// Final enable state after a load: both radios are enabled, and each input follows its own
    /// radio, unless multiple results lock everything.
    /// </summary>
    private void UpdateUI()
    {
      if (dataExportWizard.MultipleResults)
        this.rbTable.Enabled = this.lbxTables.Enabled = this.edNewTableName.Enabled = this.rbNewTable.Enabled = false;
      else
      {
        this.rbTable.Enabled = this.rbNewTable.Enabled = true;
        this.lbxTables.Enabled = this.rbTable.Checked;
        this.edNewTableName.Enabled = this.rbNewTable.Checked;
      }
    }

    private void InitializeComponents()
    {
        this.components = new System.ComponentModel.Container();
        this.rbTable = new DevExpress.XtraEditors.CheckEdit();
        this.lbxTables = new Devart.Shell.Controls.ImageListBoxWithFilter();
        this.rbNewTable = new DevExpress.XtraEditors.CheckEdit();
        this.edNewTableName = new DevExpress.XtraEditors.TextEdit();
        this.timer = new System.Windows.Forms.Timer(this.components);
        this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
        ((System.ComponentModel.ISupportInitialize)(this.rbTable)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.rbTable.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.rbNewTable)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.rbNewTable.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.edNewTableName)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.edNewTableName.Properties)).BeginInit();
        this.tlpLayout.SuspendLayout();
        this.SuspendLayout();
        // 
        // rbTable
        // 
        this.rbTable.EditValue = true;
        // All selection controls start disabled and are enabled only by the load logic or the
        // completion handler.
        this.rbTable.Enabled = false;
        this.rbTable.Location = new System.Drawing.Point(0, 0);
        this.rbTable.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
        this.rbTable.Name = "rbTable";
        this.rbTable.Properties.AutoWidth = true;
        this.rbTable.Properties.Caption = "E&xisting table";
        this.rbTable.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
        // Both radios share group index 0, so checking one unchecks the other, and each change
        // fires rbTable_CheckedChanged.
        this.rbTable.Properties.RadioGroupIndex = 0;
        this.rbTable.Size = new System.Drawing.Size(86, 19);
        this.rbTable.TabIndex = 1;
        this.rbTable.CheckedChanged += new System.EventHandler(this.rbTable_CheckedChanged);
        // 
        // lbxTables
        // 
        this.lbxTables.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.lbxTables.Enabled = false;
        this.lbxTables.Font = new System.Drawing.Font("Tahoma", 8.25F);
        this.lbxTables.ForceSelectionOnFocus = false;
        this.lbxTables.HorizontalScrollbar = true;
        this.lbxTables.ImageList = null;
        this.lbxTables.Location = new System.Drawing.Point(16, 23);
        this.lbxTables.Margin = new System.Windows.Forms.Padding(16, 0, 0, 8);
        this.lbxTables.MinimumSize = new System.Drawing.Size(50, 100);
        this.lbxTables.Name = "lbxTables";
        this.lbxTables.ScaleControls = true;
        this.lbxTables.SelectedIndex = -1;
        this.lbxTables.SelectionMode = System.Windows.Forms.SelectionMode.One;
        this.lbxTables.Size = new System.Drawing.Size(528, 291);
        this.lbxTables.TabIndex = 3;
        this.lbxTables.UseCustomActiveControlTracking = false;
        // 
        // rbNewTable
        // 
        this.rbNewTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.rbNewTable.Enabled = false;
        this.rbNewTable.Location = new System.Drawing.Point(0, 322);
        this.rbNewTable.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
        this.rbNewTable.Name = "rbNewTable";
        this.rbNewTable.Properties.AutoWidth = true;
        this.rbNewTable.Properties.Caption = "New &table";
        this.rbNewTable.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
        this.rbNewTable.Properties.RadioGroupIndex = 0;
        this.rbNewTable.Size = new System.Drawing.Size(70, 19);
        this.rbNewTable.TabIndex = 2;
        this.rbNewTable.TabStop = false;
        this.rbNewTable.CheckedChanged += new System.EventHandler(this.rbTable_CheckedChanged);
        // 
        // edNewTableName
        // 
        this.edNewTableName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.edNewTableName.Enabled = false;
        this.edNewTableName.Location = new System.Drawing.Point(16, 345);
        this.edNewTableName.Margin = new System.Windows.Forms.Padding(16, 0, 0, 0);
        this.edNewTableName.Name = "edNewTableName";
        this.edNewTableName.Size = new System.Drawing.Size(528, 20);
        this.edNewTableName.TabIndex = 4;
        // 
        // timer
        // 
        this.timer.Interval = 500;
        this.timer.Tick += new System.EventHandler(this.timer_Tick);
        // 
        // tlpLayout
        // 
        this.tlpLayout.ColumnCount = 1;
        this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tlpLayout.Controls.Add(this.rbTable, 0, 0);
        this.tlpLayout.Controls.Add(this.edNewTableName, 0, 3);
        this.tlpLayout.Controls.Add(this.rbNewTable, 0, 2);
        this.tlpLayout.Controls.Add(this.lbxTables, 0, 1);
        this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tlpLayout.Location = new System.Drawing.Point(8, 8);
        this.tlpLayout.Name = "tlpLayout";
        this.tlpLayout.RowCount = 4;
        this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // Only the list row is percent-sized, so the list takes all the height left after the
        // radios and the name box.
        this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tlpLayout.Size = new System.Drawing.Size(544, 365);
        this.tlpLayout.TabIndex = 5;
        // 
        // DataExportTargetTablePage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tlpLayout);
        this.Location = new System.Drawing.Point(0, 0);
        this.Name = "DataExportTargetTablePage";
        this.Padding = new System.Windows.Forms.Padding(8);
        this.Size = new System.Drawing.Size(560, 381);
        ((System.ComponentModel.ISupportInitialize)(this.rbTable.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.rbTable)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.rbNewTable.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.rbNewTable)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.edNewTableName.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.edNewTableName)).EndInit();
        this.tlpLayout.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    private void InitializeControls()
    {
      // Resource strings replace the captions set in the designer code.
      this.rbTable.Properties.Caption = Devart.SytaTor.DataExportImportRes.DataExportTargetTablePage_rbTable_Properties_Caption;
      this.rbNewTable.Properties.Caption = Devart.SytaTor.DataExportImportRes.DataExportTargetTablePage_rbNewTable_Properties_Caption;
    }

    /// <summary>
    /// Shared handler for both radios: enables both, then enables only the input that belongs to
    /// the checked one.
    /// </summary>
    private void rbTable_CheckedChanged(object sender, System.EventArgs e)
    {
      this.rbTable.Enabled = true;
      this.rbNewTable.Enabled = true;
      this.lbxTables.Enabled = rbTable.Checked;
      this.edNewTableName.Enabled = rbNewTable.Checked;
    }

    /// <summary>
    /// Runs on a worker thread and reads the provider's table collection. Cancellation surfaces as
    /// Cancelled; any other exception becomes e.Error for the completion handler.
    /// </summary>
    private void bw_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        e.Result =
          dataExportWizard.DbProviderAdapter.Tables;
      }
      catch (OperationCanceledException)
      {
        e.Cancel = true;
      }
    }

    private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // The sender is compared with the current worker so that results from a cancelled or
      // replaced lookup are discarded.
      BackgroundWorker tempBw = (BackgroundWorker)sender;
      if (tempBw == bw)
      {
          // The timer and wait control are reset even if the page is no longer current; the list
          // and radios change only while this page is shown.
          this.timer.Enabled = false;
          this.waitControl.Visible = false;
        
        if (Wizard.CurrentPage == this)
        {
          if (e.Error == null && !e.Cancelled)
          {
            // Any result that is not a string dictionary leaves the list untouched, but UpdateUI
            // still runs.
            IDictionary<string, string> tables = e.Result as IDictionary<string, string>;
            if (tables != null)
            {
              this.lbxTables.BeginUpdate();
              try
              {
                int selectedIndex = -1;
                IList<ImageListBoxItem> values = new List<ImageListBoxItem>();
                foreach (KeyValuePair<string, string> table in tables)
                {
                  // Only the first match counts. The index is taken before the item is added, so
                  // it equals the item's position. Example: with the name box at "B" and tables A
                  // then B, B matches at Count 1 and gets index 1.
                  if (selectedIndex == -1)
                  {
                    // Ordinal comparison, so the match is case-sensitive against either the key or
                    // the value.
                    if (string.CompareOrdinal(this.edNewTableName.Text, table.Key) == 0 ||
                      string.CompareOrdinal(this.edNewTableName.Text, table.Value) == 0)
                    {
                      selectedIndex = values.Count;
                    }
                  }

                  values.Add(new ImageListBoxItem(table.Value, tableImageIndex, table.Key));
                }
                lbxTables.SetValues(values);
                // No tables: the Existing option is disabled and New table is forced.
                if (lbxTables.ItemCount == 0)
                {
                  this.rbTable.Enabled = this.lbxTables.Enabled = false;
                  this.rbNewTable.Checked = true;
                }
                else
                {
                  this.rbTable.Enabled = this.lbxTables.Enabled = true;
                  // Without a match, the first table is still preselected in case the user
                  // switches, but New table stays checked.
                  if (selectedIndex == -1)
                  {
                    lbxTables.SetSelected(0, true);
                    this.rbNewTable.Checked = true;
                  }
                  else
                  {
                    lbxTables.SetSelected(selectedIndex, true);
                    this.rbTable.Checked = true;
                  }
                }
              }
              finally
              {
                lbxTables.EndUpdate();
              }
            }
            UpdateUI();
          }
          else
          {
            // On an error or cancellation, the page falls back to a new table, and the list stays
            // disabled from the reload.
            this.rbNewTable.Checked = true;
          }

          // Cancellation is not reported; only real errors go to the shell's exception handler.
          if (e.Error != null && !e.Cancelled)
          {
            ServiceManager.HandleException(this, e.Error);
          }
        }
      }

      // Handlers are removed from every finished worker, current or stale, so the worker no longer
      // references this page.
      tempBw.DoWork -= new System.ComponentModel.DoWorkEventHandler(this.bw_DoWork);
      tempBw.RunWorkerCompleted -= new
        System.ComponentModel.RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);
    }

    /// <summary>
    /// Fires once after 500 ms: disables itself and shows the wait indicator for a lookup that is
    /// still running.
    /// </summary>
    private void timer_Tick(object sender, System.EventArgs e)
    {
      timer.Enabled = false;
      this.waitControl.Visible = true;
    }
  }
}
