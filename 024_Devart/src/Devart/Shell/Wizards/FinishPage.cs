/*
 * Builds the wizard's last page, which reports the outcome and offers follow-up actions.
 * LoadStateInternal reads Wizard.Result to set the header, icon and description. Each optional
 * control (open-result box, its description, log file button, do-not-show box, repeat button) is
 * shown or hidden by named wizard properties. The check boxes write their state back with
 * Wizard.SetProperty, and the buttons open the log file or rerun the wizard. The description box's
 * colours follow the visual style service, whose StyleChanged event is subscribed in the
 * constructor and released in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;

using Devart.Shell.Images;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Wizards
{
	/// <summary>
	/// Provides a finite step used to finish what we started with the wizard.
	/// </summary>
	public class FinishPage : WizardPage
	{
		#region Variables and constants

		/// <summary>
		/// Width and height in pixels of the result icon, matching the 32x32 picture box.
		/// </summary>
		private const int ImageSize = 32;

		private PictureBox pbPicture;
		private LabelControl lbResultHeader;
		private MemoEdit meResultText;
		protected LabelControl lbOpenDescription;
		protected CheckEdit chkOpen;
		protected CheckEdit chkCloseFinishPage;
		private SimpleButton btShowLogfile;
		protected SimpleButton btRepeat;
		protected TableLayoutPanel tlPageLayout;
		/// <summary>
		/// Path opened by the log file button; stays null until LogFilePath is set.
		/// </summary>
		private string logfilePath = null;
		#endregion

		#region Constructors

		/// <summary>
		/// Initialize an instance of the FinishPage class.
		/// </summary>
		/// <param name="wizard">Wizard instance.</param>
		public FinishPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			// Runs after InitializeComponent and replaces the designer's fixed English captions
			// with resource strings.
			LocalizeComponent();

			Devart.Shell.Common.Utils.WinUtils.FixFPU();

			lbResultHeader.Appearance.Font = new Font(VisualStyleConstants.FontUI.FontFamily, 12, FontStyle.Bold);

			IVisualStyleService visualStyleService = ServiceManager.GetService<IVisualStyleService>();
			// Colours are applied once now and again on every style change; Dispose removes this
			// handler.
			visualStyleService.StyleChanged += new EventHandler(VisualStyleService_StyleChanged);

			ApplyVisualStyle(visualStyleService);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the path to logfile.
		/// </summary>
		/// <value>The path to logfile.</value>
		protected string LogFilePath
		{
			get { return logfilePath; }
			set { logfilePath = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the pressing on
		/// Show log file button should open logfile or not.
		/// </summary>
		protected bool OpenLogFileButtonEnabled
		{
			get { return btShowLogfile.Enabled; }
			set { btShowLogfile.Enabled = value; }
		}

		#endregion

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A new delegate for the same method and target removes the subscription made in
				// the constructor.
				ServiceManager.GetService<IVisualStyleService>().StyleChanged -= new EventHandler(VisualStyleService_StyleChanged);
			}

			base.Dispose(disposing);
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);

			WizardResult result = Wizard.Result;
			SetImage(result);

			string text = result.Description;
			// The description box shows only non-empty text, trimmed of surrounding spaces and
			// line breaks.
			meResultText.Visible = !string.IsNullOrEmpty(text);
			if (meResultText.Visible)
			{
				meResultText.Text = text.Trim(new char[] { ' ', '\r', '\n' });
			}

			// GetProperty results are cast directly, so each supported property must return the
			// bool or string type used here.
			chkOpen.Visible = Wizard.IsPropertySupported("VisibleOpenResult") && (bool)Wizard.GetProperty("VisibleOpenResult");
			if (chkOpen.Visible)
			{
				chkOpen.Text = (string)Wizard.GetProperty("OpenResultText");
				chkOpen.Enabled = (bool)Wizard.GetProperty("EnabledOpenResult");
				chkOpen.Checked = (bool)Wizard.GetProperty("OpenResult");
			}

			lbOpenDescription.Visible = Wizard.IsPropertySupported("OpenResultDescription");
			if (lbOpenDescription.Visible)
			{
				lbOpenDescription.Text = (string)Wizard.GetProperty("OpenResultDescription");
			}

			if (Wizard.IsPropertySupported("ShowLogFileVisible"))
			{
				btShowLogfile.Visible = (bool)Wizard.GetProperty("ShowLogFileVisible");
			}
			else
			{
				btShowLogfile.Visible = false;
			}

			// The do-not-show box appears only when the result state equals OK exactly and both of
			// its properties are supported.
			if (IsWizardSuccessfullyFinished() && Wizard.IsPropertySupported("WizardPropertyVisibleShowFinishPage")
				&& Wizard.IsPropertySupported("WizardPropertyCheckedShowFinishPage"))
			{
				chkCloseFinishPage.Visible = (bool)Wizard.GetProperty("WizardPropertyVisibleShowFinishPage");
				chkCloseFinishPage.Checked = (bool)Wizard.GetProperty("WizardPropertyCheckedShowFinishPage");
			}
			else
			{
				chkCloseFinishPage.Visible = false;
			}

			if (Wizard.IsPropertySupported("RepeatTextVisible") && (bool)Wizard.GetProperty("RepeatTextVisible"))
			{
				btRepeat.Visible = true;
				btRepeat.Text = Wizard.GetProperty("RepeatText").ToString();
			}
			else
			{
				btRepeat.Visible = false;
			}
		}

		#endregion

		#region Methods

		// returns true if wizard is successfully finished
		private bool IsWizardSuccessfullyFinished()
		{
			return Wizard.Result.State == WizardResultState.OK;
		}

		private void SetImage(WizardResult result)
		{
			// An empty summary hides both the header and the icon.
			bool showImage = !string.IsNullOrEmpty(result.Summary);

			lbResultHeader.Visible = pbPicture.Visible = showImage;

			if (!showImage)
				return;

			// set icon and caption:
			lbResultHeader.Text = result.Summary;
			// set image
			if ((result.State & WizardResultState.Failed) == WizardResultState.Failed)
				pbPicture.Image = XamlImage.Load(ShellImages.Error, ImageSize, ImageSize, true);
			else if ((result.State & WizardResultState.Warning) == WizardResultState.Warning)
				pbPicture.Image = XamlImage.Load(ShellImages.Warning, ImageSize, ImageSize, true);
			else
				pbPicture.Image = XamlImage.Load(ShellImages.Success, ImageSize, ImageSize, true);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lbResultHeader = new DevExpress.XtraEditors.LabelControl();
            this.meResultText = new DevExpress.XtraEditors.MemoEdit();
            this.lbOpenDescription = new DevExpress.XtraEditors.LabelControl();
            this.chkOpen = new DevExpress.XtraEditors.CheckEdit();
            this.chkCloseFinishPage = new DevExpress.XtraEditors.CheckEdit();
            this.pbPicture = new System.Windows.Forms.PictureBox();
            this.btRepeat = new DevExpress.XtraEditors.SimpleButton();
            this.btShowLogfile = new DevExpress.XtraEditors.SimpleButton();
            this.tlPageLayout = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.meResultText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meResultText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOpen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCloseFinishPage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCloseFinishPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPicture)).BeginInit();
            this.tlPageLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbResultHeader
            // 
            this.lbResultHeader.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbResultHeader.Location = new System.Drawing.Point(44, 13);
            this.lbResultHeader.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lbResultHeader.Name = "lbResultHeader";
            this.lbResultHeader.Size = new System.Drawing.Size(0, 13);
            this.lbResultHeader.TabIndex = 1;
            this.lbResultHeader.Visible = false;
            // 
            // meResultText
            // 
            this.meResultText.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.meResultText.Location = new System.Drawing.Point(44, 40);
            this.meResultText.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.meResultText.Name = "meResultText";
            this.meResultText.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.meResultText.Properties.ReadOnly = true;
            this.meResultText.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.meResultText.Size = new System.Drawing.Size(179, 96);
            this.meResultText.TabIndex = 2;
            this.meResultText.SizeChanged += new System.EventHandler(this.meResultText_SizeChanged);
            this.meResultText.TextChanged += new System.EventHandler(this.meResultText_TextChanged);
            // 
            // lbOpenDescription
            // 
            this.lbOpenDescription.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.lbOpenDescription.AutoEllipsis = true;
            this.lbOpenDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbOpenDescription.Location = new System.Drawing.Point(43, 192);
            this.lbOpenDescription.Margin = new System.Windows.Forms.Padding(3, 24, 0, 0);
            this.lbOpenDescription.Name = "lbOpenDescription";
            this.lbOpenDescription.Size = new System.Drawing.Size(180, 0);
            this.lbOpenDescription.TabIndex = 0;
            this.lbOpenDescription.Visible = false;
            // 
            // chkOpen
            // 
            this.chkOpen.Location = new System.Drawing.Point(56, 199);
            this.chkOpen.Margin = new System.Windows.Forms.Padding(16, 8, 0, 0);
            this.chkOpen.Name = "chkOpen";
            this.chkOpen.Properties.AutoWidth = true;
            this.chkOpen.Size = new System.Drawing.Size(69, 19);
            this.chkOpen.TabIndex = 1;
            this.chkOpen.CheckedChanged += new System.EventHandler(this.OnOpenResultCheckedChanged);
            // 
            // chkCloseFinishPage
            // 
            this.chkCloseFinishPage.Location = new System.Drawing.Point(43, 221);
            this.chkCloseFinishPage.Name = "chkCloseFinishPage";
            this.chkCloseFinishPage.Properties.AutoWidth = true;
            this.chkCloseFinishPage.Properties.Caption = "Do not &show this page next time";
            this.chkCloseFinishPage.Size = new System.Drawing.Size(177, 19);
            this.chkCloseFinishPage.TabIndex = 3;
            this.chkCloseFinishPage.CheckedChanged += new System.EventHandler(this.chkCloseFinishPage_CheckedChanged);
            // 
            // pbPicture
            // 
            this.pbPicture.Location = new System.Drawing.Point(0, 0);
            this.pbPicture.Margin = new System.Windows.Forms.Padding(0, 0, 8, 8);
            this.pbPicture.Name = "pbPicture";
            this.pbPicture.Size = new System.Drawing.Size(32, 32);
            this.pbPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbPicture.TabIndex = 0;
            this.pbPicture.TabStop = false;
            this.pbPicture.Visible = false;
            // 
            // btRepeat
            // 
            this.btRepeat.Location = new System.Drawing.Point(40, 251);
            this.btRepeat.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.btRepeat.Name = "btRepeat";
            this.btRepeat.Size = new System.Drawing.Size(125, 23);
            this.btRepeat.TabIndex = 20;
            this.btRepeat.Visible = false;
            this.btRepeat.Click += new System.EventHandler(this.OnRepeatClick);
            // 
            // btShowLogfile
            // 
            this.btShowLogfile.Location = new System.Drawing.Point(40, 144);
            this.btShowLogfile.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.btShowLogfile.Name = "btShowLogFile";
            this.btShowLogfile.Size = new System.Drawing.Size(125, 23);
            this.btShowLogfile.TabIndex = 2;
            this.btShowLogfile.Text = "Show &log file...";
            this.btShowLogfile.Visible = false;
            this.btShowLogfile.Click += new System.EventHandler(this.OnShowLogfileClick);
            // 
            // tlPageLayout
            // 
            this.tlPageLayout.ColumnCount = 2;
            this.tlPageLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlPageLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlPageLayout.Controls.Add(this.pbPicture, 0, 0);
            this.tlPageLayout.Controls.Add(this.lbResultHeader, 1, 0);
            this.tlPageLayout.Controls.Add(this.meResultText, 1, 1);
            this.tlPageLayout.Controls.Add(this.btShowLogfile, 1, 2);
            this.tlPageLayout.Controls.Add(this.lbOpenDescription, 1, 3);
            this.tlPageLayout.Controls.Add(this.chkOpen, 1, 4);
            this.tlPageLayout.Controls.Add(this.chkCloseFinishPage, 1, 5);
            this.tlPageLayout.Controls.Add(this.btRepeat, 1, 6);
            this.tlPageLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlPageLayout.Location = new System.Drawing.Point(32, 32);
            this.tlPageLayout.Name = "tlPageLayout";
            this.tlPageLayout.RowCount = 7;
            this.tlPageLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPageLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPageLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPageLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPageLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPageLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPageLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlPageLayout.Size = new System.Drawing.Size(194, 336);
            this.tlPageLayout.TabIndex = 0;
            // 
            // FinishPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlPageLayout);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "FinishPage";
            this.Padding = new System.Windows.Forms.Padding(32);
            this.Size = new System.Drawing.Size(258, 400);
            ((System.ComponentModel.ISupportInitialize)(this.meResultText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meResultText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOpen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCloseFinishPage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCloseFinishPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPicture)).EndInit();
            this.tlPageLayout.ResumeLayout(false);
            this.tlPageLayout.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

		private void LocalizeComponent()
		{
            btShowLogfile.Text = WizardFormRes.FinishPage_btShowLogFile_Text;
            chkCloseFinishPage.Properties.Caption = WizardFormRes.FinishPage_chkCloseFinishPage_Properties_Caption;
		}
		#endregion

		#region Event Handlers

		private void ApplyVisualStyle(IVisualStyleService visualStyleService)
		{
			meResultText.BackColor = visualStyleService.GetColor(SkinColors.Background);
			meResultText.ForeColor = visualStyleService.GetColor(SkinColors.ControlText);
		}

		/// <summary>
		/// Measures the text wrapped to the box's client width and turns on the vertical scroll bar
		/// only when that height reaches the client height. For example, 120 px of text in a 96 px
		/// box gets one, and 80 px does not.
		/// </summary>
		private void AdjustScrollBars()
		{
			using (Graphics g = Graphics.FromHwnd(Handle))
			{
				int textHeight = (int)Math.Ceiling(g.MeasureString(meResultText.Text, meResultText.Font, meResultText.ClientSize.Width).Height);
				meResultText.Properties.ScrollBars = (textHeight < meResultText.ClientSize.Height) ? System.Windows.Forms.ScrollBars.None : System.Windows.Forms.ScrollBars.Vertical;
			}
		}

		private void OnOpenResultCheckedChanged(object sender, EventArgs e)
		{
			// Skips the write-back while IsLoading is set, so assigning chkOpen.Checked from the
			// wizard's own value is not echoed back.
			if (!IsLoading)
			{
				Wizard.SetProperty("OpenResult", chkOpen.Checked);
			}
		}

		private void OnShowLogfileClick(object sender, EventArgs e)
		{
			// Without a path the click raises a MessageException. A failure to start the file is
			// shown as a warning instead of propagating.
			if (string.IsNullOrEmpty(LogFilePath))
				throw new MessageException(WizardSR.WizardFinishPage_NotSpecifiedLogFilePath);

			System.Diagnostics.Process process = new System.Diagnostics.Process();
			process.StartInfo.FileName = LogFilePath;

			try
            {
                process.Start();
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				ServiceManager.Messages.ShowWarning(this, ex.Message);
			}
		}

        private void OnRepeatClick(object sender, EventArgs e)
        {
			((Wizard)Wizard).ExecuteAgain();
        }

		private void meResultText_SizeChanged(object sender, EventArgs e)
		{
			// Size and text changes both re-evaluate whether the box needs a scroll bar.
			AdjustScrollBars();
		}

		private void meResultText_TextChanged(object sender, EventArgs e)
		{
			AdjustScrollBars();
		}

		private void VisualStyleService_StyleChanged(object sender, EventArgs e)
		{
			// The sender is taken to be the style service itself.
			ApplyVisualStyle((IVisualStyleService)sender);
		}

		private void chkCloseFinishPage_CheckedChanged(object sender, EventArgs e)
		{
			// Unlike the open-result box, this writes back on every change, including those made
			// in LoadStateInternal.
			if (Wizard.IsPropertySupported("WizardPropertyCheckedShowFinishPage"))
			{
			    Wizard.SetProperty("WizardPropertyCheckedShowFinishPage", chkCloseFinishPage.Checked);
			}
		}

		#endregion
	}
}
