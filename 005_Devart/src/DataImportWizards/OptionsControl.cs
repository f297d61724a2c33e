/*
 * Hosts an options panel chosen by file format above a preview area, and drives the asynchronous
 * loading of that preview. The panel's ReloadPreview event, or LoadState with storage, starts a
 * reload that waits on tmStartPreviewLoader before asking the panel for a BackgroundTask. While
 * the task runs, tmShowWait brings up a centered wait control only if loading outlasts its
 * interval, and progress reports update the wait text. On completion the result goes to the panel
 * and to PreviewCompleted subscribers, while results and errors from a superseded loader are
 * dropped and that loader is disposed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.SytaTor.DataImport;
using Devart.SytaTor;
using DevExpress.XtraEditors;
using System.Globalization;
using ErrorEventArgs = System.IO.ErrorEventArgs;

namespace DataImportWizards {

    internal class OptionsControl : ScalableControl {

        protected System.Windows.Forms.TableLayoutPanel MainLayout;
		private WaitControl waitControl;
		private System.Windows.Forms.Control loadedControl;
        protected DevExpress.XtraEditors.LabelControl PreviewLabel;
        protected DevExpress.XtraEditors.PanelControl PreviewPanel;
        private InfoPanel infoPanel;
		private System.Windows.Forms.Timer tmShowWait;
		/// <summary>
		/// The loader whose results are shown. Any other loader that reports back has been
		/// superseded and is only disposed.
		/// </summary>
		private BackgroundTask previewLoader;
		private System.Windows.Forms.Timer tmStartPreviewLoader;
		private int imageInfoIndex;
		private int imageWarningIndex;
		private IContainer components;
		private EventHandler previewStarting;
		private Action<object, object> previewCompleted;

		private IDataImport dataImport;
		private IDataImport DataImport { get { return dataImport; } }
		public bool IsModified() { return fcFormatPanel.Modified; }
		public string GetHelpKeyword() { return fcFormatPanel.HelpKeyword; }
		private IPreviewHost fcFormatPanel;

		/// <summary>
		/// InitializeComponent must run first because it creates MainLayout. The format panel then
		/// takes row 0, above the preview label, preview panel and info panel rows.
		/// </summary>
		public OptionsControl(IDataImport dataImport) {
            InitializeComponent();
            LocalizeControls();
			InitializeImages();
			this.dataImport = dataImport;
			fcFormatPanel = CreateFormatPanel(dataImport.Format);
			fcFormatPanel.ReloadPreview += fcFormatPanel_ReloadPreview;
			fcFormatPanel.ShowInfo += fcFormatPanel_ShowInfo;
			Control control = (Control)fcFormatPanel;
			control.Margin = new Padding(0);
			control.Dock = DockStyle.Fill;
			MainLayout.Controls.Add((Control)fcFormatPanel, 0, 0);
		}

		/// <summary>
		/// Disposing components also disposes both timers, since they were created in that
		/// container. Any running preview loader is cancelled.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				if (previewLoader != null) {
					previewLoader.Cancel();
					previewLoader = null;
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// With useStorage, the panel's preview control is moved into PreviewPanel and docked to
		/// fill it, and a preview loads at once if this control is enabled. Without it, only the
		/// panel's own state is loaded.
		/// </summary>
		public void LoadState(bool useStorage, IOptionGroup state) {
			fcFormatPanel.LoadState(useStorage, state);
			if (useStorage) {
				if (loadedControl != null)
					loadedControl.Dispose();
				loadedControl = null;
                PreviewPanel.Controls.Add(fcFormatPanel.PreviewControl);
                fcFormatPanel.PreviewControl.Dock = DockStyle.Fill;
				if (Enabled)
					ReloadPreviewForce();
			}
		}

		/// <summary>
		/// After the panel state is saved, any running loader is cancelled, and previewLoader stays
		/// set.
		/// </summary>
		public void SaveState(IOptionGroup state) {
			fcFormatPanel.SaveState(state);
			if (previewLoader != null)
				previewLoader.Cancel();
		}

        #region Methods

		protected override void AdjustControls() {
			base.AdjustControls();
			AdjustWaitControlPosition();
		}

		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			AdjustWaitControlPosition();
		}

		/// <summary>
		/// Requests are batched through tmStartPreviewLoader: several calls inside its 200 ms
		/// interval, while it is still enabled, lead to one loader on its next tick. The info panel
		/// stays hidden until the format panel reports a new status.
		/// </summary>
		private void ReloadPreviewForce() {
			fcFormatPanel.BeginLoadPreview();
			OnPreviewStarting();
			ShowInfoPanel(false, string.Empty, false);
			tmStartPreviewLoader.Enabled = true;
		}

		/// <summary>
		/// Reached only for the current loader, with a null result when that loader failed.
		/// Disabling tmShowWait keeps the wait control from appearing when loading finished within
		/// its interval.
		/// </summary>
		private void PreviewLoaderCompleted(object result) {
			OnPreviewCompleted(result);
			fcFormatPanel.LoadPreview(result);
			tmShowWait.Enabled = false;
			HideWaitControl();
		}

        /// <summary>
        /// Reached only for the current loader. The panel reacts before the error message box is
        /// shown.
        /// </summary>
        private void PreviewLoaderError(ErrorEventArgs e) {
			fcFormatPanel.OnPreviewLoaderError(e);
			ServiceManager.Messages.ShowError(this, e.GetException().Message);
		}


		/// <summary>
		/// warning selects the warning icon, otherwise the info icon. Both indexes stay 0 when no
		/// image repository was registered.
		/// </summary>
		private void ShowInfoPanel(bool visible, string text, bool warning) {
			infoPanel.Visible = visible;
			infoPanel.Text = text;
			infoPanel.SetImageIndex(warning ? imageWarningIndex : imageInfoIndex);
		}

		private void ShowWaitControl() {
			AdjustWaitControlPosition();
			waitControl.Visible = true;
			waitControl.BringToFront();
			fcFormatPanel.BeginWait();
		}

		private void HideWaitControl() {
			waitControl.Visible = false;
			fcFormatPanel.EndWait();
		}

		/// <summary>
		/// Excel and Excel2007 share one control type. Any other unlisted format throws
		/// NotImplementedException, so the constructor fails for it.
		/// </summary>
		private IPreviewHost CreateFormatPanel(FileFormats format) {
			IPreviewHost control = null;
			switch (format) {
				case FileFormats.Csv:
					control = new CsvOptionsControl(DataImport);
					((Control)control).Name = "csvOptions";
					break;
				case FileFormats.Text:
					control = new TextOptionsControl(DataImport);
					((Control)control).Name = "textOptions";
					break;
				case FileFormats.Excel:
				case FileFormats.Excel2007:
					control = new ExcelOptionsControl(DataImport);
					((Control)control).Name = "excelOptions";
					break;
				case FileFormats.GoogleSheets:
					control = new GoogleSheetsOptionsControl(DataImport);
					((Control)control).Name = "googleSheetsOptions";
					break;
				case FileFormats.Dbf:
					control = new DbfImportOptionsControl(DataImport);
					((Control)control).Name = "dbfOptions";
					break;
				case FileFormats.Xml:
					control = new XmlOptionsControl(DataImport);
					((Control)control).Name = "xmlOptions";
					break;
				case FileFormats.Json:
					control = new JsonOptionsControl(DataImport);
					((Control)control).Name = "jsonOptions";
					break;
				default:
					throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "Unsupported options format '{0}'", format.ToString()));
			}
			return control;
		}

		private void InitializeImages() {
			if (!ServiceManager.IsServiceRegistered<IImageRepository>())
				return;
			imageInfoIndex = ServiceManager.Images.GetImageIndex(22);
			imageWarningIndex = ServiceManager.Images.GetImageIndex(20);
		}

		/// <summary>
		/// Centers waitControl in PreviewPanel using integer halves. A 489x265 panel and a 196x63
		/// control give Left 244-98=146 and Top 132-31=101. It does nothing while waitControl is
		/// still null.
		/// </summary>
		private void AdjustWaitControlPosition() {
			if (waitControl != null) {
				waitControl.Left = PreviewPanel.Width / 2 - waitControl.Width / 2;
				waitControl.Top = PreviewPanel.Height / 2 - waitControl.Height / 2;
			}
		}

		/// <summary>
		/// Every handler is detached before the loader is cancelled and disposed, so none of this
		/// control's handlers are reached by that loader afterwards.
		/// </summary>
		private void SafeDisposePreviewLoader(BackgroundTask loader) {
			if (loader != null) {
				loader.RemoveCompletedHandler(PreviewLoaderRunWorkerCompleted);
				loader.RemoveProgressChangedHandler(PreviewLoaderProgressChanged);
				loader.RemoveErrorHandler(new EventHandler<ErrorEventArgs>(PreviewLoaderError));
				loader.Cancel();
				loader.Dispose();
			}
		}

		public void AddPreviewStarting(EventHandler handler) {
			previewStarting += handler;
		}

		public void RemovePreviewStarting(EventHandler handler) {
			previewStarting -= handler;
		}

		// Raises the preview starting notification
		private void OnPreviewStarting() {
			// The delegate is copied so that a handler removed between the check and the call
			// cannot cause a null invocation. Subscribers receive the format panel as sender, not
			// this control.
			EventHandler handler = previewStarting;
			if (handler != null)
				handler(fcFormatPanel, EventArgs.Empty);
		}

		public void AddPreviewCompleted(Action<object, object> handler) {
			previewCompleted += handler;
		}

		public void RemovePreviewCompleted(Action<object, object> handler) {
			previewCompleted -= handler;
		}

		// Raises the preview completed notification
		private void OnPreviewCompleted(object result) {
			// Subscribers receive the format panel as sender and the loader result, possibly null,
			// as the second argument.
			Action<object, object> handler = previewCompleted;
			if (handler != null)
				handler(fcFormatPanel, result);
		}
		#endregion

        #region Event Handlers

		void PreviewLoaderProgressChanged(object sender, ProgressChangedEventArgs e) {
			// The percentage is appended to the localized description, so a report of 45 shows
			// that text followed by 45%.
			waitControl.Description = Devart.SytaTor.DataExportImportRes.OptionsControl_waitControl_Description + e.ProgressPercentage.ToString() + "%";
		}

		void PreviewLoaderRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			// A loader replaced in OnTimer still raises completion, and comparing it with
			// previewLoader discards its result and only disposes it. A failed current loader also
			// completes, with a null result, so the wait control still gets hidden.
			if (previewLoader == sender) {
				if (e.Error != null)
					PreviewLoaderCompleted(null);
				else
					PreviewLoaderCompleted(e.Result);
				SafeDisposePreviewLoader(previewLoader);
				previewLoader = null;
			}
			else
				SafeDisposePreviewLoader((BackgroundTask)sender);
		}

		void PreviewLoaderError(object sender, ErrorEventArgs e) {
			if (sender == previewLoader)
				PreviewLoaderError(e);
		}

		// EventHandler fcFormatPanel.ShowInfo
		void fcFormatPanel_ShowInfo(object sender, StatusEventArgs e) {
			// An invalid status shows the warning icon.
			ShowInfoPanel(e.GetIsActive(), e.GetStatusMessage(), !e.GetIsValid());
		}

		// EventHandler fcFormatPanel.ReloadPreview
		void fcFormatPanel_ReloadPreview(object sender, EventArgs e) {
			ReloadPreviewForce();
		}

		// EventHandler tmShowWait.Tick, tmStartPreviewLoader.Tick
		void OnTimer(object sender, EventArgs e) {
			// tmShowWait fires at most once per load, because its first tick disables it and
			// completion disables it as well.
			if (sender == tmShowWait) {
				tmShowWait.Enabled = false;
				ShowWaitControl();
				return;
			}//wait timer
			if (sender == tmStartPreviewLoader) {
				// The previous loader is cancelled but keeps its handlers. Its later completion is
				// recognized as stale and disposed.
				tmStartPreviewLoader.Enabled = false;
				if (previewLoader != null) {
					previewLoader.Cancel();
					previewLoader = null;
				}
				previewLoader = fcFormatPanel.CreatePreviewLoader();
				previewLoader.AddCompletedHandler(PreviewLoaderRunWorkerCompleted);
				previewLoader.AddProgressChangedHandler(PreviewLoaderProgressChanged);
				previewLoader.AddErrorHandler(new EventHandler<ErrorEventArgs>(PreviewLoaderError));
				previewLoader.Start();
				// The wait control appears only if completion has not disabled this timer within
				// its interval.
				tmShowWait.Enabled = true;
			}//loader timer
		}
        #endregion

		#region Component Designer generated code

		/// <summary>
		/// Replaces the designer text with localized resources, so it must run after
		/// InitializeComponent has created these controls.
		/// </summary>
		private void LocalizeControls() {
			PreviewLabel.Text = Devart.SytaTor.DataExportImportRes.OptionsControl_lbPreview_Text;
			waitControl.Description = Devart.SytaTor.DataExportImportRes.OptionsControl_waitControl_Description;
			waitControl.Caption = Devart.SytaTor.DataExportImportRes.OptionsControl_waitControl_Caption;
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.waitControl = new Devart.Shell.Controls.WaitControl();
			this.PreviewLabel = new DevExpress.XtraEditors.LabelControl();
			this.PreviewPanel = new DevExpress.XtraEditors.PanelControl();
			this.infoPanel = new InfoPanel();
			this.tmShowWait = new System.Windows.Forms.Timer(this.components);
			this.tmStartPreviewLoader = new System.Windows.Forms.Timer(this.components);
			this.MainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.PreviewPanel.SuspendLayout();
			this.MainLayout.SuspendLayout();
			this.SuspendLayout();
            // 
            // waitControl
            // 
            this.waitControl.Active = false;
            this.waitControl.AutoSize = true;
            this.waitControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.waitControl.Caption = "Please Wait";
            this.waitControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.waitControl.Description = "Loading preview...";
            this.waitControl.DrawBorder = true;
            this.waitControl.Location = new System.Drawing.Point(167, 27);
            this.waitControl.Margin = new System.Windows.Forms.Padding(0);
            this.waitControl.Name = "waitControl";
            this.waitControl.Padding = new System.Windows.Forms.Padding(8);
            this.waitControl.Size = new System.Drawing.Size(196, 63);
            this.waitControl.SkinBackColor = Devart.Shell.SkinColors.ControlBackColor;
            this.waitControl.SkinForeColor = Devart.Shell.SkinColors.ControlForeColor;
            this.waitControl.TabIndex = 1;
            this.waitControl.Visible = false;
            // 
            // lbPreview
            // 
            this.PreviewLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.PreviewLabel.Location = new System.Drawing.Point(0, 26);
            this.PreviewLabel.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.PreviewLabel.Name = "lbPreview";
            this.PreviewLabel.Size = new System.Drawing.Size(42, 13);
            this.PreviewLabel.TabIndex = 20;
            this.PreviewLabel.Text = "Preview:";
            // 
            // pnPreview
            // 
            this.PreviewPanel.Controls.Add(this.waitControl);
            this.PreviewPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.PreviewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreviewPanel.Location = new System.Drawing.Point(0, 43);
            this.PreviewPanel.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.PreviewPanel.Name = "pnPreview";
            this.PreviewPanel.Size = new System.Drawing.Size(489, 265);
            this.PreviewPanel.TabIndex = 21;
            this.PreviewPanel.TabStop = true;
            // 
            // infoPanel
            // 
            this.infoPanel.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
            this.infoPanel.Appearance.Options.UseForeColor = true;
            this.infoPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.infoPanel.SetImageIndex(-1);
            this.infoPanel.Location = new System.Drawing.Point(0, 241);
            this.infoPanel.Name = "panelInfo";
            this.infoPanel.ScaleControls = true;
            this.infoPanel.Size = new System.Drawing.Size(489, 24);
            this.infoPanel.TabIndex = 0;
            this.infoPanel.TabStop = false;
            this.infoPanel.UseCustomActiveControlTracking = false;
            this.infoPanel.Visible = false;
            // 
            // tmShowWait
            // 
            this.tmShowWait.Interval = 200;
            this.tmShowWait.Tick += new System.EventHandler(this.OnTimer);
            // 
            // tmStartPreviewLoader
            // 
            this.tmStartPreviewLoader.Interval = 200;
            this.tmStartPreviewLoader.Tick += new System.EventHandler(this.OnTimer);
            // 
            // mainTable
            // 
            this.MainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.MainLayout.Controls.Add(this.PreviewLabel, 0, 1);
            this.MainLayout.Controls.Add(this.PreviewPanel, 0, 2);
            this.MainLayout.Controls.Add(this.infoPanel, 0, 3);
            this.MainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainLayout.Location = new System.Drawing.Point(0, 0);
            this.MainLayout.Name = "tlpOptions";
            this.MainLayout.RowCount = 1;
            this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.MainLayout.Size = new System.Drawing.Size(489, 288);
            this.MainLayout.TabIndex = 1;
            // 
            // OptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.MainLayout);
            this.Name = "OptionsControl";
            this.Size = new System.Drawing.Size(489, 288);
            this.PreviewPanel.ResumeLayout(false);
            this.PreviewPanel.PerformLayout();
            this.MainLayout.ResumeLayout(false);
            this.MainLayout.PerformLayout();
            this.ResumeLayout(false);
        }

		#endregion
    }
}
