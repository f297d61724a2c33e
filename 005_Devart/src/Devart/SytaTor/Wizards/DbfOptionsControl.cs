/*
 * Shows the DBF import options page, which has an encoding selector, a "read deleted rows"
 * checkbox and a grid preview of the file. Changing either option raises ReloadPreview. The host
 * then calls CreatePreviewLoader, which puts the file name from the import's current options and
 * the control's unsaved choices into new DbfImportOptions. The host clears the grid with
 * BeginLoadPreview and passes the loaded DataTable to LoadPreview. LoadState and SaveState copy
 * values between the controls and a DbfImportOptions group, and hand the encoding part to the
 * encoding control.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.SytaTor.DataExportImport.DataImport.Interfaces;
using Devart.SytaTor.DataExportImport.DataImport.Wizards.Controls;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System.Drawing;

namespace Devart.SytaTor.Wizards
{
    internal class DbfOptionsControl : ScalableControl, IOptionsView
    {
        public event EventHandler ReloadPreview;

        public event EventHandler<InfoMessageEventArgs> ShowInfo;

        public DbfOptionsControl(IDataImport dataImport)
        {
            DataImport = dataImport;
            InitializeComponent();
            localizeComponents();

            // This is set after InitializeComponent, because the designer code sets the encoding
            // control's DataImport to null.
            encodingControl.DataImport = dataImport;
            // The preview grid is built here rather than by the designer and is exposed through
            // PreviewControl. Nothing in this class adds it to its own controls.
            PreviewControl = ControlsUtils.CreatePreview(PreviewType.Grid);
        }

        public string HelpKeyword
        {
            get { return DbHelpKeywords.DataImportDBFOptions; }
        }

        /// <summary>
        /// Only the encoding control's state counts here, so toggling the checkbox alone does not
        /// make Modified true.
        /// </summary>
        public bool Modified
        {
            get { return encodingControl.Modified; }
        }

        public Control PreviewControl
        {
            get { return previewControl; }
            private set { previewControl = value; }
        }

        private IDataImport DataImport
        {
            get { return _dataImport; }
            set { _dataImport = value; }
        }

        public PreviewLoader CreatePreviewLoader()
        {
            // Fresh options are built so the preview follows the current, unsaved UI choices
            // without changing DataImport.Options. The cast throws if those options are not
            // DbfImportOptions.
            return new GridPreviewLoader(new DbfImportOptions { FileName = ((DbfImportOptions)DataImport.Options).FileName,
                ReadDeletedRows = chkReadDeletedRows.Checked,
                Encoding = encodingControl.SelectedEncoding }, DataImport, 50);
        }

        public void BeginLoadPreview()
        {
            ((CustomGridControl)PreviewControl).DataSource = null;
        }

        public void OnPreviewLoaderError(System.IO.ErrorEventArgs e)
        {
        }

        public void EndWait()
        {
        }

        public void BeginWait()
        {
        }

        public void LoadState(bool reload, IOptionGroup options)
        {
            encodingControl.LoadState(reload, options);

            // The options must be DbfImportOptions, or this cast throws after the encoding has
            // already been loaded.
            DbfImportOptions o = (DbfImportOptions)options;
            chkReadDeletedRows.Checked = o.ReadDeletedRows;
        }

        public void SaveState(IOptionGroup options)
        {
            encodingControl.SaveState(options);
            ((DbfImportOptions)options).ReadDeletedRows = chkReadDeletedRows.Checked;
        }

        public void LoadPreview(object data)
        {
            DataTable dt = data as DataTable;

            // Null, non-table or empty data returns early and leaves the grid unchanged, which
            // after BeginLoadPreview means no data source.
            if (dt == null || dt.Rows.Count == 0)
                return;

            CustomGridControl gridControl = ((CustomGridControl)PreviewControl);
            CustomGridView gridView = (CustomGridView)gridControl.MainView;
            // Columns are rebuilt from the table inside an update block, and EndUpdate runs in
            // finally so the view is unlocked even if binding throws.
            gridView.BeginUpdate();
            try
            {
                gridView.PopulateColumns(dt);
                gridControl.DataSource = dt;
            }
            finally
            {
                gridView.EndUpdate();
            }

            // The flag is set only by an encoding change, so focus goes back to the selector once
            // that reload's data arrives. The early return on empty data keeps the flag set until
            // a later non-empty load.
            if (_focusEncodingControl)
            {
                encodingControl.Focus();
                _focusEncodingControl = false;
            }
        }

        #region Help methods

        private void RaiseShowInfo(bool forceShow, string infoMessage, bool showMessageBox)
        {
            if (ShowInfo != null)
                ShowInfo(this, new InfoMessageEventArgs(forceShow, infoMessage, showMessageBox));
        }

        private void RaiseReloadPreview()
        {
            if (ReloadPreview != null)
                ReloadPreview(this, EventArgs.Empty);
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpOptions = new System.Windows.Forms.TableLayoutPanel();
            this.chkReadDeletedRows = new DevExpress.XtraEditors.CheckEdit();
            this.encodingControl = new Devart.SytaTor.Wizards.EncodingControl();
            this.tlpOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkReadDeletedRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkReadDeletedRows.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpOptions
            // 
            this.tlpOptions.AutoSize = true;
            this.tlpOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpOptions.ColumnCount = 1;
            this.tlpOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpOptions.Controls.Add(this.encodingControl, 0, 0);
            this.tlpOptions.Controls.Add(this.chkReadDeletedRows, 0, 1);
            this.tlpOptions.Location = new System.Drawing.Point(0, 0);
            this.tlpOptions.Name = "tlpOptions";
            this.tlpOptions.RowCount = 2;
            this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpOptions.Size = new System.Drawing.Size(260, 80);
            this.tlpOptions.TabIndex = 0;
            // 
            // chkReadDeletedRows
            // 
            this.chkReadDeletedRows.Location = new System.Drawing.Point(0, 45);
            this.chkReadDeletedRows.Margin = new System.Windows.Forms.Padding(0, 8, 0, 8);
            this.chkReadDeletedRows.Name = "chkReadDeletedRows";
            this.chkReadDeletedRows.Properties.AutoWidth = true;
            this.chkReadDeletedRows.Properties.Caption = "&Read deleted rows";
            this.chkReadDeletedRows.Size = new System.Drawing.Size(112, 19);
            this.chkReadDeletedRows.TabIndex = 3;
            this.chkReadDeletedRows.CheckedChanged += new System.EventHandler(this.chkReadDeletedRows_CheckedChanged);
            // 
            // encodingControl
            // 
            this.encodingControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.encodingControl.AutoSize = true;
            this.encodingControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.encodingControl.DataImport = null;
            this.encodingControl.Location = new System.Drawing.Point(0, 0);
            this.encodingControl.Margin = new System.Windows.Forms.Padding(0);
            this.encodingControl.Name = "encodingControl";
            this.encodingControl.ScaleControls = true;
            this.encodingControl.ShowUnicode = false;
            this.encodingControl.Size = new System.Drawing.Size(260, 37);
            this.encodingControl.TabIndex = 4;
            this.encodingControl.UseCustomActiveControlTracking = false;
            this.encodingControl.EncodingChanged += new System.EventHandler(this.encodingControl_EncodingChanged);
            // 
            // DbfOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tlpOptions);
            this.Name = "DbfOptionsControl";
            this.Size = new System.Drawing.Size(263, 83);
            this.tlpOptions.ResumeLayout(false);
            this.tlpOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkReadDeletedRows.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkReadDeletedRows)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void localizeComponents()
        {
            // This replaces the designer caption with the localized resource, so it must run after
            // InitializeComponent.
            chkReadDeletedRows.Properties.Caption = DataExportImportRes.DbfOptionsControl_chkReadDeletedRows_Properties_Caption;
        }

        #endregion

        #region Event Handling

        private void chkReadDeletedRows_CheckedChanged(object sender, System.EventArgs e)
        {
            RaiseReloadPreview();
        }

        private void encodingControl_EncodingChanged(object sender, EventArgs e)
        {
            _focusEncodingControl = true;
            RaiseReloadPreview();
        }

        #endregion

        #region Control Declaration
        
        private CheckEdit chkReadDeletedRows;
        private EncodingControl encodingControl;
        private System.Windows.Forms.TableLayoutPanel tlpOptions;
        private bool _focusEncodingControl;
        private Control previewControl;
        private IDataImport _dataImport;
        #endregion
    }
}
