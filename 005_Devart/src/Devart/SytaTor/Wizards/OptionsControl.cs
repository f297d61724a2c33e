/*
 * Hosts an options view chosen by the import's file format and shows a live preview of the data
 * below it. The constructor picks the view, docks it into row 0 of a four-row table and subscribes
 * to its ReloadPreview and ShowInfo events. A reload request arms a 200 ms timer. When that timer
 * fires, any running PreviewLoader is cancelled and a new one is created and started, and a second
 * 200 ms timer shows the wait panel only if the load has not finished by then. Events from
 * superseded loaders lead only to their disposal, so only the newest loader's result reaches the
 * view and the PreviewLoadCompleted subscribers.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace Devart.SytaTor.Wizards
{
	using Devart.SytaTor.DataImport;

	using DataExportImport.DataImport.Interfaces;
	using Shell.Controls;
	using Shell.Wizards;

	/// <summary>
	/// Represents base control that defines data import options and options
	/// that are shared for all data source types.
	/// </summary>
	internal class OptionsControl : Shell.Controls.ScalableControl
	{
		/// <summary>
		/// Initializes a new instance of the OptionsControl class.
		/// </summary>
		public OptionsControl(IDataImport dataImport)
		{
			// InitializeControls must come first, because tlpOptions, pnPreview, panelInfo and the
			// timers used below are created there. FetchImageIndexes leaves both image indexes at
			// 0 when no image repository is registered.
			InitializeControls();
			LocalizeControls();
			FetchImageIndexes();

			// This is assigned before GetOptionsViewByType, because that method passes DataImport
			// into each view's constructor.
			this.dataImport = dataImport;

			// An unsupported format throws NotImplementedException here, so construction fails
			// instead of yielding a control with no options view.
			optionsView = GetOptionsViewByType(dataImport.Format);

			optionsView.ReloadPreview += new EventHandler(OnReloadPreview);
			optionsView.ShowInfo += new EventHandler<InfoMessageEventArgs>(
				OnOptionsViewShowInfo);

			var ctrl = (Control)optionsView;
			ctrl.Margin = new Padding(0);
			ctrl.Dock = DockStyle.Fill;

			// Row 0 is left empty by InitializeControls for the options view; rows 1 to 3 hold the
			// preview label, the preview panel and the info panel.
			tlpOptions.Controls.Add(ctrl, 0, 0);
		}

		public bool Modified
		{
			get { return this.optionsView.Modified; }
		}

		private IDataImport DataImport
		{
			get { return this.dataImport; }
		}

		public string HelpKeyword
		{
			get { return this.optionsView.HelpKeyword; }
		}

		/// <summary>
		/// The options are always forwarded to the view. Only when reload is true is the view's
		/// PreviewControl put into the preview panel and, if this control is enabled, a new preview
		/// load started.
		/// </summary>
		public void LoadState(bool reload, Shell.IOptionGroup options)
		{
			this.optionsView.LoadState(reload, options);

			if (reload == false)
				return;

			if (this.preViewControl != null)
				this.preViewControl.Dispose();
			this.preViewControl = null;

			// The preview control shares pnPreview with waitControl, and ShowWaitControl calls
			// BringToFront so the wait panel draws over the preview.
			this.pnPreview.Controls.Add(this.optionsView.PreviewControl);
			this.optionsView.PreviewControl.Dock = DockStyle.Fill;

			if (this.Enabled)
				LoadPreViewAsync();
		}

		/// <summary>
		/// Saving cancels a load in progress but leaves previewLoader set, so its completion is
		/// still handled by OnPreviewLoaderCompleted.
		/// </summary>
		public void SaveState(Shell.IOptionGroup options)
		{
			this.optionsView.SaveState(options);

			if (this.previewLoader != null)
				this.previewLoader.CancelLoadPreviewAsync();
		}

		#region Implementation

		protected TableLayoutPanel tlpOptions;
		protected LabelControl lbPreview;
		protected PanelControl pnPreview;
		
		private IContainer components;
		private Control preViewControl;
		private WaitControl waitControl;
		private InfoPanelControl panelInfo;

		/// <summary>
		/// Both timers share OnTimerTick, which tells them apart by the sender.
		/// </summary>
		private System.Windows.Forms.Timer timerWaitAppearing;
		private System.Windows.Forms.Timer timerPreViewReload;

		/// <summary>
		/// This is the only loader whose results are wanted; handlers compare each event's sender
		/// against this field to drop superseded loaders.
		/// </summary>
		private PreviewLoader previewLoader;

		private IDataImport dataImport;
		private IOptionsView optionsView;

		/// <summary>
		/// pictNoPrew holds the Information image index and pictPrew the Warning one. Both stay 0
		/// when no image repository is registered.
		/// </summary>
		private int pictNoPrew;
		private int pictPrew;

		/// <summary>
		/// Occurs when preview loading is started.
		/// </summary>
		public event EventHandler PreviewLoadStarted;

		/// <summary>
		/// Occurs when preview loading is completed.
		/// </summary>
		public event Action<object, object> PreviewLoadCompleted;

		/// <summary>
		/// Releases the unmanaged resources used by the OptionsControl and optionally releases
		/// the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged
		/// resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				// Here the loader is only cancelled; its handlers stay attached.
				if (this.previewLoader != null)
				{
					this.previewLoader.CancelLoadPreviewAsync();
					this.previewLoader = null;
				}
			}
			base.Dispose(disposing);
		}

		private void FetchImageIndexes()
		{
			if (!Shell.ServiceManager.IsServiceRegistered<Shell.IImageRepository>())
				return;
			pictNoPrew = Shell.ServiceManager.Images.GetImageIndex(
				Shell.ResourceImages.Information);
			pictPrew = Shell.ServiceManager.Images.GetImageIndex(
				Shell.ResourceImages.Warning);
		}

		protected override void AdjustControls()
		{
			base.AdjustControls();

			AdjustWaitControl();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			AdjustWaitControl();
		}

		private void AdjustWaitControl()
		{
			if (this.waitControl != null)
			{
				// This centers waitControl in pnPreview using integer division. With the designer
				// sizes 489x265 and 196x63, Left is 244-98=146 and Top is 132-31=101.
				this.waitControl.Left = (this.pnPreview.Width / 2 - this.waitControl.Width / 2);
				this.waitControl.Top = (this.pnPreview.Height / 2 - this.waitControl.Height / 2);
			}
		}

		/// <summary>
		/// The loader is not created here but on the reload timer's tick. Re-enabling a timer that
		/// is already running does not restart it, so several calls within 200 ms lead to one
		/// loader, although each call still notifies the view and the PreviewLoadStarted
		/// subscribers.
		/// </summary>
		private void LoadPreViewAsync()
		{
			optionsView.BeginLoadPreview();

			OnPreviewLoadStarted();

			SetInfoMessage(false, String.Empty, false);

			timerPreViewReload.Enabled = true;
		}

		/// <summary>
		/// The data is null when the load failed. Disabling timerWaitAppearing keeps the wait panel
		/// from appearing after a load that finished within 200 ms.
		/// </summary>
		private void EndLoadPreView(object data)
		{
			OnPreviewLoadCompleted(data);
			
			optionsView.LoadPreview(data);
			timerWaitAppearing.Enabled = false;

			HideWaitControl();
		}

		private void ProcessPreviewLoaderError(ErrorEventArgs e)
		{
			optionsView.OnPreviewLoaderError(e);

			// The view is told first, and then the exception message is shown in an error box
			// owned by this control.
			Shell.ServiceManager.Messages.ShowError(this, e.GetException().Message);
		}

		private void SetInfoMessage(bool show, String message, bool isOk)
		{
			this.panelInfo.Visible = show;
			this.panelInfo.Text = message;
			// When isOk is true the Warning index is used, and when it is false the Information
			// index is used; OnOptionsViewShowInfo passes !IsError as isOk.
			this.panelInfo.ImageIndex = isOk ? pictPrew : pictNoPrew;
		}

		private void ShowWaitControl()
		{
			AdjustWaitControl();

			waitControl.Visible = true;
			waitControl.BringToFront();

			// This is paired with EndWait in HideWaitControl, and it runs only from the wait
			// timer's tick.
			optionsView.BeginWait();
		}

		private void HideWaitControl()
		{
			waitControl.Visible = false;

			optionsView.EndWait();
		}

		private IOptionsView GetOptionsViewByType(Devart.SytaTor.FileFormats type)
		{
			IOptionsView ofCtrl = null;
			switch (type)
			{
				case FileFormats.Csv:
					{
						ofCtrl = new CsvOptionsControl(DataImport);
						((Control)ofCtrl).Name = "csvOptions";
					}
					break;
				case FileFormats.Text:
					{
						ofCtrl = new TextOptionsControl(DataImport);
						((Control)ofCtrl).Name = "textOptions";
					}
					break;
				// Excel and Excel2007 share one options control.
				case FileFormats.Excel:
				case FileFormats.Excel2007:
					{
						ofCtrl = new ExcelOptionsControl(DataImport);
						((Control)ofCtrl).Name = "excelOptions";
					}
					break;
				case FileFormats.GoogleSheets:
					{
						ofCtrl = new GoogleSheetsOptionsControl(DataImport);
						((Control)ofCtrl).Name = "googleSheetsOptions";
					}
					break;
				case FileFormats.Dbf:
					{
						ofCtrl = new DbfOptionsControl(DataImport);
						((Control)ofCtrl).Name = "dbfOptions";
					}
					break;
				case FileFormats.Xml:
					{
						ofCtrl = new XmlOptionsControl(DataImport);
						((Control)ofCtrl).Name = "xmlOptions";
					}
					break;
				case FileFormats.Json:
					{
						ofCtrl = new JsonOptionsControl(DataImport);
						((Control)ofCtrl).Name = "jsonOptions";
					}
					break;
				default:
					throw new NotImplementedException(String.Format(
						System.Globalization.CultureInfo.InvariantCulture, "Unsupported options format '{0}'", type.ToString()));
			}

			return ofCtrl;
		}

		private void InitializeControls()
		{
			this.components = new System.ComponentModel.Container();
			this.waitControl = new WaitControl();
			this.lbPreview = new LabelControl();
			this.pnPreview = new DevExpress.XtraEditors.PanelControl();
			this.panelInfo = new InfoPanelControl();
			// Both timers belong to components, so Dispose(true) disposes them too.
			this.timerWaitAppearing = new System.Windows.Forms.Timer(this.components);
			this.timerPreViewReload = new System.Windows.Forms.Timer(this.components);
			this.tlpOptions = new TableLayoutPanel();
			this.pnPreview.SuspendLayout();
			tlpOptions.SuspendLayout();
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
			this.waitControl.SkinBackColor = Shell.SkinColors.Empty;
			this.waitControl.SkinForeColor = Shell.SkinColors.Auto;
			this.waitControl.TabIndex = 1;
			this.waitControl.Visible = false;
			// 
			// lbPreview
			// 
			this.lbPreview.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lbPreview.Location = new System.Drawing.Point(0, 26);
			this.lbPreview.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
			this.lbPreview.Name = "lbPreview";
			this.lbPreview.Size = new System.Drawing.Size(42, 13);
			this.lbPreview.TabIndex = 20;
			this.lbPreview.Text = "Preview:";
			// 
			// pnPreview
			// 
			this.pnPreview.Controls.Add(this.waitControl);
			this.pnPreview.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.pnPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnPreview.Location = new System.Drawing.Point(0, 43);
			this.pnPreview.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.pnPreview.Name = "pnPreview";
			this.pnPreview.Size = new System.Drawing.Size(489, 265);
			this.pnPreview.TabIndex = 21;
			this.pnPreview.TabStop = true;
			// 
			// panelInfo
			// 
			this.panelInfo.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panelInfo.Appearance.Options.UseForeColor = true;
			this.panelInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			// The value -1 shows no image until SetInfoMessage assigns an index.
			this.panelInfo.ImageIndex = -1;
			this.panelInfo.Location = new System.Drawing.Point(0, 241);
			this.panelInfo.Name = "panelInfo";
			this.panelInfo.ScaleControls = true;
			this.panelInfo.Size = new System.Drawing.Size(489, 24);
			this.panelInfo.TabIndex = 0;
			this.panelInfo.TabStop = false;
			this.panelInfo.UseCustomActiveControlTracking = false;
			this.panelInfo.Visible = false;
			// 
			// timerWaitAppearing
			// 
			this.timerWaitAppearing.Interval = 200;
			this.timerWaitAppearing.Tick += new System.EventHandler(this.OnTimerTick);
			// 
			// timerPreViewReload
			// 
			this.timerPreViewReload.Interval = 200;
			this.timerPreViewReload.Tick += new System.EventHandler(this.OnTimerTick);
			// 
			// tlpOptions
			// 
			this.tlpOptions.ColumnStyles.Add(
				new ColumnStyle(SizeType.Percent, 100f));
			this.tlpOptions.Controls.Add(lbPreview, 0, 1);
			this.tlpOptions.Controls.Add(pnPreview, 0, 2);
			this.tlpOptions.Controls.Add(panelInfo, 0, 3);
			this.tlpOptions.Dock = DockStyle.Fill;
			this.tlpOptions.Location = new Point(0, 0);
			this.tlpOptions.Name = "tlpOptions";
			this.tlpOptions.RowCount = 1;
			this.tlpOptions.RowStyles.Add(
				new RowStyle());
			this.tlpOptions.RowStyles.Add(
				new RowStyle());
			// Only row 2, the preview panel, takes the leftover height through its 100 percent
			// style; the other rows size to their content.
			this.tlpOptions.RowStyles.Add(
				new RowStyle(SizeType.Percent, 100F));
			this.tlpOptions.RowStyles.Add(
				new RowStyle());
			this.tlpOptions.Size = new System.Drawing.Size(489, 288);
			this.tlpOptions.TabIndex = 1;
			// 
			// OptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(tlpOptions);
			this.Name = "OptionsControl";
			this.Size = new System.Drawing.Size(489, 288);
			this.pnPreview.ResumeLayout(false);
			this.pnPreview.PerformLayout();
			tlpOptions.ResumeLayout(false);
			tlpOptions.PerformLayout();
			this.ResumeLayout(false);
		}

		private void LocalizeControls()
		{
			// These resource strings overwrite the designer text, so this must run after
			// InitializeControls.
			lbPreview.Text = DataExportImportRes.OptionsControl_lbPreview_Text;
			waitControl.Description = DataExportImportRes.OptionsControl_waitControl_Description;
			waitControl.Caption = DataExportImportRes.OptionsControl_waitControl_Caption;
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			if (sender == timerWaitAppearing)
			{
				// Each timer disables itself on its first tick, so both act as one-shot delays.
				timerWaitAppearing.Enabled = false;
				ShowWaitControl();
			}
			else if (sender == timerPreViewReload)
			{
				timerPreViewReload.Enabled = false;
				// A running loader is cancelled but stays subscribed. Its later completion no
				// longer matches previewLoader, so OnPreviewLoaderCompleted disposes it through
				// the stale branch.
				if (previewLoader != null)
				{
					this.previewLoader.CancelLoadPreviewAsync();
					this.previewLoader = null;
				}
				this.previewLoader = optionsView.CreatePreviewLoader();
				// Handlers are attached before LoadPreviewDataAsync, so no event from the new
				// loader is missed.
				this.previewLoader.PreviewLoaderCompleted += OnPreviewLoaderCompleted;
				this.previewLoader.ProgressChanged += OnPreviewLoaderProgressChanged;
				this.previewLoader.Error += OnPreviewLoaderError;

				this.previewLoader.LoadPreviewDataAsync();

				// The wait timer starts only once loading has begun, so the wait panel appears 200
				// ms later unless EndLoadPreView disables the timer first.
				timerWaitAppearing.Enabled = true;
			}
		}

		private void OnPreviewLoaderProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// For example, a ProgressPercentage of 40 gives the localized description followed by
			// "40%".
			waitControl.Description = 
				DataExportImportRes.OptionsControl_waitControl_Description + e.ProgressPercentage + "%";
		}

		/// <summary>
		/// Only the current loader's result is delivered, and a failed load delivers null. A stale
		/// loader is unsubscribed, cancelled and disposed, and its result is discarded.
		/// </summary>
		private void OnPreviewLoaderCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (this.previewLoader == sender)
			{
				if (e.Error != null)
				{
					EndLoadPreView(null);
				}
				else
					EndLoadPreView(e.Result);

				DisposePreviewLoader(this.previewLoader);
				this.previewLoader = null;
			}
			else
			{
				DisposePreviewLoader((PreviewLoader)sender);
			}
		}

		private void OnPreviewLoaderError(object sender, ErrorEventArgs e)
		{
			// Errors from superseded loaders are dropped without any message.
			if (sender == this.previewLoader)
			{
				ProcessPreviewLoaderError(e);
			}
		}

		private void DisposePreviewLoader(PreviewLoader loader)
		{
			if (loader != null)
			{
				// Detaching first means no further event from this loader reaches this control.
				loader.PreviewLoaderCompleted -= this.OnPreviewLoaderCompleted;
				loader.ProgressChanged -= this.OnPreviewLoaderProgressChanged;
				loader.Error -= this.OnPreviewLoaderError;

				loader.CancelLoadPreviewAsync();
				loader.Dispose();
			}
		}

		private void OnOptionsViewShowInfo(object sender, InfoMessageEventArgs e)
		{
			SetInfoMessage(e.Show, e.Message, !e.IsError);
		}

		private void OnReloadPreview(object sender, EventArgs e)
		{
			LoadPreViewAsync();
		}

		private void OnPreviewLoadStarted()
		{
			// Subscribers receive the options view, not this control, as the sender; the same
			// holds for PreviewLoadCompleted.
			if (this.PreviewLoadStarted != null)
			{
				this.PreviewLoadStarted(this.optionsView, EventArgs.Empty);
			}
		}

		private void OnPreviewLoadCompleted(object data)
		{
			if (this.PreviewLoadCompleted != null)
			{
				this.PreviewLoadCompleted(this.optionsView, data);
			}
		}

		#endregion Implementation
	}
}
