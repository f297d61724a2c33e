/*
 * Shows the options panel for a DBF import and feeds its preview grid. The host calls
 * CreatePreviewLoader to build a loader from the current, possibly unsaved, control values, calls
 * BeginLoadPreview to clear the grid, and passes the result to LoadPreview. Changing the encoding
 * or the deleted-rows checkbox raises ReloadPreview so the host can start a new load. LoadState
 * and SaveState copy values between the controls and a DbfImportOptions object. The
 * focusEncodingOnLoad flag, set by an encoding change and cleared by the next load that has rows,
 * links the change handlers to the preview.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Controls;

namespace DataImportWizards
{
	internal class DbfImportOptionsControl : ScalableControl, IPreviewHost
	{
		private DevExpress.XtraEditors.CheckEdit chkReadDeletedRows;

		private EncodingSelector encodingControl;

		private System.Windows.Forms.TableLayoutPanel tlpOptions;

		/// <summary>
		/// When set, the next LoadPreview that receives rows moves focus back to the encoding
		/// selector and clears the flag. An empty result leaves it set for a later load.
		/// </summary>
		private bool focusEncodingOnLoad;

		public event System.EventHandler ReloadPreview;

		public event System.EventHandler<StatusEventArgs> ShowInfo;

		public string HelpKeyword => Devart.SytaTor.DbHelpKeywords.DataImportDBFOptions;

		/// <summary>
		/// Only the encoding selector is consulted, so toggling the deleted-rows checkbox alone
		/// does not count as a modification.
		/// </summary>
		public bool Modified => encodingControl.IsEncodingModified();

		public System.Windows.Forms.Control PreviewControl
		{
			get;
			private set;
		}

		private Devart.SytaTor.DataImport.IDataImport DataImport
		{
			get;
			set;
		}

		public DbfImportOptionsControl(Devart.SytaTor.DataImport.IDataImport dataImport)
		{
			DataImport = dataImport;
			InitializeComponent();
			LocalizeComponent();
			encodingControl.DataImport = dataImport;
			// BeginLoadPreview and LoadPreview cast this to CustomGridControl, so any other
			// control type would throw InvalidCastException there.
			PreviewControl = PreviewControlFactory.CreatePreviewControl(PreviewControlKind.Workbook);
		}

		public BackgroundTask CreatePreviewLoader()
		{
			// The file name comes from the stored options, while ReadDeletedRows and Encoding come
			// from the controls, so the preview reflects edits before SaveState runs.
			return new DataReaderImportTask(new Devart.SytaTor.DataImport.DbfImportOptions
            {
                FileName = ((Devart.SytaTor.DataImport.DbfImportOptions)DataImport.Options).FileName,
                ReadDeletedRows = chkReadDeletedRows.Checked,
                Encoding = encodingControl.SelectedEncoding()
            }, DataImport, 50);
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

		public void LoadState(bool initial, IOptionGroup options)
		{
			// The encoding is applied before the cast below, so options of another type still
			// update the selector before InvalidCastException is thrown.
			encodingControl.LoadFromOptions(initial, options);
			Devart.SytaTor.DataImport.DbfImportOptions obj = (Devart.SytaTor.DataImport.DbfImportOptions)options;
			chkReadDeletedRows.Checked = obj.ReadDeletedRows;
		}

		public void SaveState(IOptionGroup options)
		{
			encodingControl.SaveToOptions(options);
			((Devart.SytaTor.DataImport.DbfImportOptions)options).ReadDeletedRows = chkReadDeletedRows.Checked;
		}

		public void LoadPreview(object data)
		{
			System.Data.DataTable dataTable = data as System.Data.DataTable;
			// Null, non-table and zero-row data return here, which leaves the grid as
			// BeginLoadPreview cleared it and keeps the focus flag pending.
			if (dataTable == null || dataTable.Rows.Count == 0)
			{
				return;
			}
			CustomGridControl customGridControl = (CustomGridControl)PreviewControl;
			CustomGridView customGridView = (CustomGridView)customGridControl.MainView;
			// EndUpdate sits in finally, so the view's update lock is released even if
			// PopulateColumns or the DataSource assignment throws.
			customGridView.BeginUpdate();
			try
			{
				customGridView.PopulateColumns(dataTable);
				customGridControl.DataSource = dataTable;
			}
			finally
			{
				customGridView.EndUpdate();
			}
			if (focusEncodingOnLoad)
			{
                encodingControl.Focus();
				focusEncodingOnLoad = false;
			}
		}

		private void OnReloadPreview()
		{
			ReloadPreview?.Invoke(this, System.EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			this.tlpOptions = new System.Windows.Forms.TableLayoutPanel();
			this.chkReadDeletedRows = new DevExpress.XtraEditors.CheckEdit();
			this.encodingControl = new EncodingSelector();
			this.tlpOptions.SuspendLayout();
			((ISupportInitialize)this.chkReadDeletedRows).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.chkReadDeletedRows.Properties).BeginInit();
            this.SuspendLayout();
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
            chkReadDeletedRows.Location = new System.Drawing.Point(0, 45);
            chkReadDeletedRows.Margin = new System.Windows.Forms.Padding(0, 8, 0, 8);
            chkReadDeletedRows.Name = "chkReadDeletedRows";
            chkReadDeletedRows.Properties.AutoWidth = true;
            chkReadDeletedRows.Properties.Caption = "&Read deleted rows";
            chkReadDeletedRows.Size = new System.Drawing.Size(112, 19);
            chkReadDeletedRows.TabIndex = 3;
			this.chkReadDeletedRows.CheckedChanged += new System.EventHandler(chkReadDeletedRows_CheckedChanged);
            encodingControl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left);
            encodingControl.AutoSize = true;
			this.encodingControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.encodingControl.DataImport = null;
            encodingControl.Location = new System.Drawing.Point(0, 0);
            encodingControl.Margin = new System.Windows.Forms.Padding(0);
            encodingControl.Name = "encodingControl";
			this.encodingControl.ScaleControls = true;
			this.encodingControl.SetReadOnly(false);
            encodingControl.Size = new System.Drawing.Size(260, 37);
            encodingControl.TabIndex = 4;
			this.encodingControl.UseCustomActiveControlTracking = false;
			this.encodingControl.AddEncodingChanged(new System.EventHandler(encodingControl_EncodingChanged));
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Controls.Add(this.tlpOptions);
            this.Name = "DbfOptionsControl";
            this.Size = new System.Drawing.Size(263, 83);
			this.tlpOptions.ResumeLayout(false);
			this.tlpOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.chkReadDeletedRows.Properties).EndInit();
			((ISupportInitialize)this.chkReadDeletedRows).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		private void LocalizeComponent()
		{
            chkReadDeletedRows.Properties.Caption = Devart.SytaTor.DataExportImportRes.DbfOptionsControl_chkReadDeletedRows_Properties_Caption;
		}

		private void chkReadDeletedRows_CheckedChanged(object sender, System.EventArgs e)
		{
			OnReloadPreview();
		}

		private void encodingControl_EncodingChanged(object sender, System.EventArgs e)
		{
			// The flag is raised before the reload request so that it is already set when the
			// resulting preview arrives.
			focusEncodingOnLoad = true;
			OnReloadPreview();
		}
	}
}
