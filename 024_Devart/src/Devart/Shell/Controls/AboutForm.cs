/*
 * Builds and shows a modal About dialog for a product. AboutFormInitParameters.FromProductInfo
 * reads strings, images, version and, where the product info also carries license data, trial
 * state from an IProductInfo. AboutForm.Show passes the result to the private constructor. The
 * constructor first lays out the controls, then applies resource texts and fonts, then overwrites
 * texts from the parameters. Optional rows (edition, usage warning, forum, gallery, status badge,
 * evaluation) become visible only when their value is non-empty. Every link is HTML href markup in
 * a label, and each link click goes through webLink_Click.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Controls
{
	#region AboutFormInitParameters

	/// <summary>
	/// Value type that carries everything the dialog displays; fields that are never assigned stay
	/// null, and the form treats null like empty.
	/// </summary>
	public struct AboutFormInitParameters
	{
		public string ProductTitle;
		public string ProductFullName;
		public string Edition;
		public string Localization;
		public string Status;
		public Version ProductVersion;
		public string ForumAddress;
		public string ProductPage;
		public string Support;
		public string VisualStudioGalleryLink;
		public string ProductUsageRestriction;
		public string Evaluation;
		public string AdditionalInfo;
		public string Copyright;
		public Image AboutImage;
		public Image ProductLogo;
		public IProductInfo ProductInfo;

		/// <summary>
		/// Evaluation and AdditionalInfo are filled only when productInfo also implements
		/// ILicenseInfo with evaluation enabled; otherwise they stay null and the form keeps the
		/// trial row hidden.
		/// </summary>
		public static AboutFormInitParameters FromProductInfo(IProductInfo productInfo)
		{
			AboutFormInitParameters result = new AboutFormInitParameters();
			result.ProductInfo = productInfo;
			result.ProductTitle = productInfo.GetString(ProductInfoString.ProductTitle);
			result.ProductFullName = result.ProductTitle;
			result.ProductVersion = productInfo.Version;

			result.ProductUsageRestriction = productInfo.GetString(ProductInfoString.ProductUsageRestriction);
			// Alpha, Beta and CTP map to glossary labels; any other build type yields an empty
			// status, so no badge is shown.
			switch (productInfo.BuildType)
			{
				case BuildType.Alpha:
					result.Status = GlossaryRes.Alpha;
					break;
				case BuildType.Beta:
					result.Status = GlossaryRes.Beta;
					break;
				case BuildType.CTP:
					result.Status = GlossaryRes.CTP;
					break;
				default:
					result.Status = string.Empty;
					break;
			}

			result.Edition = productInfo.GetString(ProductInfoString.Edition);
			// The English suffix is appended unless the shell culture's two-letter language is
			// "ru"; for example, "Professional" becomes "Professional Edition".
			if (!string.IsNullOrEmpty(result.Edition) &&
				!ServiceManager.Shell.Culture.TwoLetterISOLanguageName.Equals("ru", StringComparison.InvariantCultureIgnoreCase))
				result.Edition += " Edition";

			result.ForumAddress = productInfo.GetString(ProductInfoString.ForumAddress);
			result.ProductPage = productInfo.GetString(ProductInfoString.ProductPage);
			result.Support = productInfo.GetString(ProductInfoString.Support);
			result.VisualStudioGalleryLink = productInfo.GetString(ProductInfoString.VisualStudioGalleryLink);

			ILicenseInfo licenseInfo = productInfo as ILicenseInfo;
			if (licenseInfo != null && licenseInfo.EvaluationEnabled)
			{
				if (licenseInfo.EvaluationExpired)
					result.Evaluation = ShellSR.TrialExpired;
				else
				{
					// The resource text is a format string that receives EvaluationDaysLeft as its
					// first argument.
					var resAttr = new StringResourceAttribute(typeof(ControlsRes), ControlsSR.AboutFormTrialDays);
					result.Evaluation = string.Format(resAttr.GetValue(), licenseInfo.EvaluationDaysLeft);
				}
				result.AdditionalInfo = productInfo.GetString(ProductInfoString.AdditionalInfo);
			}

			result.Copyright = productInfo.GetString(ProductInfoString.Copyright);

			result.AboutImage = productInfo.GetImage(ProductImage.AboutImage);
			result.ProductLogo = productInfo.GetImage(ProductImage.ProductLogo);

			return result;
		}
	}

	#endregion

	public class AboutForm : SizeableDialog
	{
		#region Static

		/// <summary>
		/// Manifest resource names are lowercased before being searched for this substring, so the
		/// match ignores case.
		/// </summary>
		private static string AboutImageResourceName = "about";

		/// <summary>
		/// {0} is the link target and {1} the visible text; labels with AllowHtmlString render it
		/// as a clickable link and deliver the target in HyperlinkClickEventArgs.Link.
		/// </summary>
		private const string LinkFormat = "<href={0}>{1}</href>";

		/// <summary>
		/// Shows the application about box.
		/// </summary>
		/// <param name="parameters">The about form initialization parameters.</param>
		public static void Show(ref AboutFormInitParameters parameters)
		{
			AboutForm form = new AboutForm(ref parameters);
			IWindowService windowService = ServiceManager.GetService<IWindowService>();
			// The owner comes from IWindowService, and StartPosition is CenterParent, so the
			// dialog is centered over that owner.
			form.ShowDialog(windowService.DialogOwner);
		}


		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Most texts set here are replaced by InitializeResources, which the constructor calls
		/// right after this method.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbName = new DevExpress.XtraEditors.LabelControl();
			this.btOk = new DevExpress.XtraEditors.SimpleButton();
			this.btViewSysInfo = new Devart.Shell.Controls.AutoSizeSimpleButton();
			this.lbVersion = new DevExpress.XtraEditors.LabelControl();
			this.textEditVersion = new DevExpress.XtraEditors.TextEdit();
			this.lbRight = new DevExpress.XtraEditors.LabelControl();
			this.lbWeb = new DevExpress.XtraEditors.LabelControl();
			this.lbHomePageLink = new DevExpress.XtraEditors.LabelControl();
			this.lbVisualStudioGalleryLink = new DevExpress.XtraEditors.LabelControl();
			this.lbSupport = new DevExpress.XtraEditors.LabelControl();
			this.lbSupportLink = new DevExpress.XtraEditors.LabelControl();
			this.lbForumLink = new DevExpress.XtraEditors.LabelControl();
			this.lbEvaluationLink = new DevExpress.XtraEditors.LabelControl();
			this.lbWarning = new DevExpress.XtraEditors.LabelControl();
			this.lbStatus = new DevExpress.XtraEditors.LabelControl();
			this.lbEvaluation = new DevExpress.XtraEditors.LabelControl();
			this.pictureHead = new System.Windows.Forms.PictureBox();
			this.borderControl1 = new Devart.Shell.Controls.LineControl();
			this.lbEdition = new DevExpress.XtraEditors.LabelControl();
			this.lbEditionName = new DevExpress.XtraEditors.LabelControl();
			this.lbProduct = new DevExpress.XtraEditors.LabelControl();
			this.SuspendLayout();
			// 
			// lbName
			// 
			this.lbName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbName.Location = new System.Drawing.Point(100, 30);
			this.lbName.Size = new System.Drawing.Size(149, 22);
			this.lbName.Text = "<ProductName>";
			// 
			// lbEdition
			// 
			this.lbEdition.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbEdition.Location = new System.Drawing.Point(100, 85);
			this.lbEdition.Visible = false;
			this.lbEdition.Text = "Edition:";
			// 
			// lbEditionName
			// 
			this.lbEditionName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbEditionName.Location = new System.Drawing.Point(182, 85);
			this.lbEditionName.Visible = false;
			// 
			// btOk
			// 
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.Location = new System.Drawing.Point(405, 331);
			this.btOk.Size = new System.Drawing.Size(75, 25);
			this.btOk.TabIndex = 1;
			this.btOk.Text = "&Close";
			// 
			// btViewSysInfo
			// 
			this.btViewSysInfo.AutoSizeType = AutoSizeType.GrowWidth;
			this.btViewSysInfo.Location = new System.Drawing.Point(300, 331);
			this.btViewSysInfo.Size = new System.Drawing.Size(95, 25);
			this.btViewSysInfo.TabIndex = 0;
			this.btViewSysInfo.Text = "&View System Info";
			this.btViewSysInfo.Click += new System.EventHandler(this.btViewSysInfo_Click);
			// 
			// lbVersion
			// 
			this.lbVersion.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbVersion.Location = new System.Drawing.Point(100, 107);
			this.lbVersion.Text = "Version:";
			// 
			// textEditVersion
			// 
			this.textEditVersion.AutoSize = true;
			this.textEditVersion.Location = new System.Drawing.Point(180, 105);
			this.textEditVersion.Size = new System.Drawing.Size(60, 13);
			this.textEditVersion.Properties.ReadOnly = true;
			this.textEditVersion.Properties.AllowFocused = false;
			this.textEditVersion.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.textEditVersion.TabStop = false;
			// 
			// lbWarning
			// 
			this.lbWarning.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbWarning.Location = new System.Drawing.Point(100, 63);
			this.lbWarning.ForeColor = System.Drawing.Color.Red;
			this.lbWarning.Visible = false;
			// 
			// lbRight
			// 
			this.lbRight.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbRight.Location = new System.Drawing.Point(100, 250);
			// 
			// lbWeb
			// 
			this.lbWeb.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbWeb.Location = new System.Drawing.Point(100, 129);
			this.lbWeb.Size = new System.Drawing.Size(32, 16);
			this.lbWeb.Text = "Web:";
			// 
			// lbHomePageLink
			// 
			this.lbHomePageLink.AutoSize = true;
			this.lbHomePageLink.Location = new System.Drawing.Point(180, 129);
			this.lbHomePageLink.Size = new System.Drawing.Size(133, 14);
			this.lbHomePageLink.TabStop = true;
			this.lbHomePageLink.AllowHtmlString = true;
			this.lbHomePageLink.HyperlinkClick += new HyperlinkClickEventHandler(this.webLink_Click);
			// 
			// lbSupport
			// 
			this.lbSupport.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbSupport.Location = new System.Drawing.Point(100, 151);
			this.lbSupport.Size = new System.Drawing.Size(40, 16);
			this.lbSupport.Text = "Support: ";
			// 
			// lbSupportLink
			// 
			this.lbSupportLink.AutoSize = true;
			this.lbSupportLink.Location = new System.Drawing.Point(180, 151);
			this.lbSupportLink.Size = new System.Drawing.Size(110, 14);
			this.lbSupportLink.TabStop = true;
			this.lbSupportLink.AllowHtmlString = true;
			this.lbSupportLink.HyperlinkClick += new HyperlinkClickEventHandler(this.webLink_Click);
			// 
			// lbForumLink
			// 
			this.lbForumLink.AutoSize = true;
			this.lbForumLink.Location = new System.Drawing.Point(180, 173);
			this.lbForumLink.Size = new System.Drawing.Size(110, 14);
			this.lbForumLink.TabStop = true;
			this.lbForumLink.Visible = false;
			this.lbForumLink.AllowHtmlString = true;
			this.lbForumLink.HyperlinkClick += new HyperlinkClickEventHandler(this.webLink_Click);
			this.lbForumLink.Text = "Visit online forum...";
			// 
			// lbVisualStudioGalleryLink
			// 
			this.lbVisualStudioGalleryLink.AutoSize = true;
			this.lbVisualStudioGalleryLink.Location = new System.Drawing.Point(180, 195);
			this.lbVisualStudioGalleryLink.Size = new System.Drawing.Size(200, 14);
			this.lbVisualStudioGalleryLink.TabStop = true;
			this.lbVisualStudioGalleryLink.Visible = false;
			this.lbVisualStudioGalleryLink.AllowHtmlString = true;
			this.lbVisualStudioGalleryLink.HyperlinkClick += new HyperlinkClickEventHandler(this.webLink_Click);
			this.lbVisualStudioGalleryLink.Text = "Visit Visual Studio Marketplace...";
			// 
			// lbEvaluationLink
			// 
			this.lbEvaluationLink.AutoSize = true;
			this.lbEvaluationLink.Location = new System.Drawing.Point(180, 217);
			this.lbEvaluationLink.Size = new System.Drawing.Size(110, 14);
			this.lbEvaluationLink.TabStop = true;
			this.lbEvaluationLink.Visible = false;
			this.lbEvaluationLink.AllowHtmlString = true;
			this.lbEvaluationLink.HyperlinkClick += new HyperlinkClickEventHandler(this.webLink_Click);
			// 
			// lbStatus
			// 
			this.lbStatus.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbStatus.ForeColor = System.Drawing.Color.White;
			this.lbStatus.BackColor = System.Drawing.Color.Red;
			this.lbStatus.Location = new System.Drawing.Point(235, 106);
			this.lbStatus.Size = new System.Drawing.Size(30, 14);
			this.lbStatus.Visible = false;
			// 
			// lbEvaluation
			// 
			this.lbEvaluation.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbEvaluation.ForeColor = System.Drawing.Color.Red;
			this.lbEvaluation.Location = new System.Drawing.Point(100, 63);
			this.lbEvaluation.Size = new System.Drawing.Size(75, 14);
			this.lbEvaluation.Visible = false;
			// 
			// pictureHead
			// 
			this.pictureHead.Location = new System.Drawing.Point(1, 1);
			this.pictureHead.Size = new System.Drawing.Size(76, 366);
			this.pictureHead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureHead.TabStop = false;
			// 
			// borderControl1
			// 
			this.borderControl1.Location = new System.Drawing.Point(77, 320);
			this.borderControl1.Size = new System.Drawing.Size(415, 2);
			// 
			// lbProduct
			// 
			this.lbProduct.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lbProduct.Location = new System.Drawing.Point(100, 273);
			this.lbProduct.Size = new System.Drawing.Size(390, 56);
			this.lbProduct.Text = "Warning: This computer program is protected by copyright law and international treaties. Unauthorized " +
				"reproduction or distribution of this program, or any portion of it, may result in severe civil and criminal penalties, and " +
				"will be prosecuted to the maximum extent possible under the law.";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btOk;
			this.CancelButton = this.btOk;
			this.ClientSize = new System.Drawing.Size(492, 368);
			this.Controls.Add(this.borderControl1);
			this.Controls.Add(this.pictureHead);
			this.Controls.Add(this.lbEvaluation);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.btViewSysInfo);
			this.Controls.Add(this.lbStatus);
			this.Controls.Add(this.lbHomePageLink);
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.lbEdition);
			this.Controls.Add(this.lbEditionName);
			this.Controls.Add(this.lbVersion);
			this.Controls.Add(this.textEditVersion);
			this.Controls.Add(this.lbWarning);
			this.Controls.Add(this.lbWeb);
			this.Controls.Add(this.lbSupportLink);
			this.Controls.Add(this.lbSupport);
			this.Controls.Add(this.lbForumLink);
			this.Controls.Add(this.lbVisualStudioGalleryLink);
			this.Controls.Add(this.lbEvaluationLink);
			this.Controls.Add(this.lbProduct);
			this.Controls.Add(this.lbRight);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "About {0}";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		#endregion

		#region WinForm
		private System.ComponentModel.Container components = null;

		private Devart.Shell.Controls.AutoSizeSimpleButton btViewSysInfo;

		private Devart.Shell.Controls.LineControl borderControl1;

		/// <summary>
		/// Created in the constructor from the skin border color, used by OnPaint to frame the
		/// borderless form, and disposed in Dispose.
		/// </summary>
		private Pen borderPen;

		private DevExpress.XtraEditors.SimpleButton btOk;

		private DevExpress.XtraEditors.TextEdit textEditVersion;

		private DevExpress.XtraEditors.LabelControl lbRight;

		private DevExpress.XtraEditors.LabelControl lbVersion;

		private DevExpress.XtraEditors.LabelControl lbWeb;

		private DevExpress.XtraEditors.LabelControl lbHomePageLink;
		private DevExpress.XtraEditors.LabelControl lbSupport;
		private DevExpress.XtraEditors.LabelControl lbSupportLink;
		private DevExpress.XtraEditors.LabelControl lbForumLink;
		private DevExpress.XtraEditors.LabelControl lbVisualStudioGalleryLink;
		private DevExpress.XtraEditors.LabelControl lbWarning;
		private DevExpress.XtraEditors.LabelControl lbStatus;

		/// <summary>
		/// Kept for the View System Info button, which sends it on in ShowSystemInfoException.
		/// </summary>
		private Version productVersion;

		private System.Windows.Forms.PictureBox pictureHead;
		private DevExpress.XtraEditors.LabelControl lbName;
		private DevExpress.XtraEditors.LabelControl lbEdition;
		private DevExpress.XtraEditors.LabelControl lbEditionName;
		private DevExpress.XtraEditors.LabelControl lbEvaluation;
		private DevExpress.XtraEditors.LabelControl lbEvaluationLink;
		private DevExpress.XtraEditors.LabelControl lbProduct;
		/// <summary>
		/// Passed along with every clicked link to MiscUtils.OpenLinkNewWindow.
		/// </summary>
		private IProductInfo productInfo;

		private AboutForm(ref AboutFormInitParameters parameters)
		{
			// Order matters: controls must exist before resources and fonts are applied, and
			// parameter values set below must come after InitializeResources or they would be
			// overwritten.
			InitializeComponent();
			InitializeResources();
			AdjustFonts();

			IVisualStyleService vss = ServiceManager.TryGetService<IVisualStyleService>();
			// Falls back to SystemColors.ActiveBorder when no visual style service is registered.
			borderPen = new Pen(vss != null ? vss.GetColor(SkinColors.Border) : SystemColors.ActiveBorder);

			// The form title from the resources is used as a format string, with the product title
			// as {0}.
			Text = string.Format(Text, parameters.ProductTitle);
			lbName.Text = parameters.ProductFullName;
			if (ServiceManager.Shell.IdeType == IdeType.Host && WinUtils.IsWow64())
				lbName.Text += " 32-bit";
			// The usage-restriction warning is shown only when an edition is present; without an
			// edition, the rows below are moved up instead.
			if (string.IsNullOrEmpty(parameters.Edition))
				LayoutWithNoEdition();
			else
			{
				lbEdition.Visible = true;
				lbEditionName.Visible = true;
				lbEditionName.Text = parameters.Edition;
				if (!string.IsNullOrEmpty(parameters.ProductUsageRestriction))
				{
					lbWarning.Visible = true;
					lbWarning.Text = parameters.ProductUsageRestriction;
				}
			}
			productInfo = parameters.ProductInfo;
			lbHomePageLink.Text = string.Format(LinkFormat, parameters.ProductPage, ControlsSR.VisitProductPage);
			lbSupportLink.Text = string.Format(LinkFormat, parameters.Support, ControlsSR.VisitSupportPage);
			if (!string.IsNullOrEmpty(parameters.ForumAddress))
			{
				lbForumLink.Text = string.Format(LinkFormat, parameters.ForumAddress, ControlsSR.VisitOnlineForum);
				lbForumLink.Visible = true;
			}
			if (!string.IsNullOrEmpty(parameters.VisualStudioGalleryLink))
			{
				lbVisualStudioGalleryLink.Text = string.Format(LinkFormat, parameters.VisualStudioGalleryLink, ControlsRes.AboutForm_lbVisualStudioGalleryLink_Text);
				lbVisualStudioGalleryLink.Visible = true;
			}
			if (!string.IsNullOrEmpty(parameters.Status))
			{
				lbStatus.Visible = true;
				lbStatus.Text = parameters.Status.ToUpper();
			}

			productVersion = parameters.ProductVersion;
			string version = string.Format("{0}.{1}.{2}", productVersion.Major, productVersion.Minor, productVersion.Build);
			if (productVersion.Revision > 0)
				version += "." + productVersion.Revision;
			textEditVersion.Text = version;
			// Clears the selection so the read-only version text does not appear highlighted.
			textEditVersion.Select(0, 0);

			if (!string.IsNullOrEmpty(parameters.Evaluation))
			{
				lbEvaluation.Text = parameters.Evaluation;
				lbEvaluation.Visible = true;
				// The visible text comes from the "EvaluationLink" resource, and the link target
				// is AdditionalInfo.
				string link = new StringResourceAttribute(typeof(ControlsRes), "EvaluationLink").GetValue(); 
				lbEvaluationLink.Text = string.Format(LinkFormat, parameters.AdditionalInfo, link);
				lbEvaluationLink.Visible = true;
			}

			lbRight.Text =  parameters.Copyright;
			pictureHead.Image = parameters.AboutImage;
			// When no image is supplied, the first embedded resource of this assembly whose name
			// contains "about" is used.
			if (pictureHead.Image == null)
				pictureHead.Image = GetAboutImage(GetType().Assembly);

			// Matching the form's background and the label's foreground makes the borderless
			// read-only editor look like a plain label.
			textEditVersion.BackColor = BackColor;
			textEditVersion.ForeColor = lbVersion.ForeColor;
			btOk.Select();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
				borderPen.Dispose();
				components = null;
			}
			base.Dispose(disposing);
		}

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			e.Handled = true;
			base.OnHelpRequested(e);
		}

		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Uses Width - 1 and Height - 1 because a one-pixel pen drawing a rectangle covers
			// width + 1 pixels, so the full size would fall off the right and bottom edges.
			e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			lbProduct.Top = borderControl1.Top - lbProduct.Height - 4;
			lbRight.Top = lbProduct.Top - lbRight.Height - 8;
			base.OnSizeChanged(e);
		}

		protected override void AdjustControls()
		{
			base.AdjustControls();
			// The gap to the right of Close is reused between the two buttons. For example, Width
			// 492 and btOk.Right 480 give a padding of 12; with widths 75 and 95, the Left is 298,
			// so the 95-wide button ends 12 px before Close starts at 405.
			int leftPadding = Width - btOk.Right;
			btViewSysInfo.Left = Width - 2 * leftPadding - btOk.Width - btViewSysInfo.Width;
		}

		#region Tools

		/// <summary>
		/// Returns null when no resource name matches or when the stream cannot be read as an
		/// image.
		/// </summary>
		private Image GetAboutImage(Assembly assembly)
		{
			string[] resArray = assembly.GetManifestResourceNames();
			string resFound = string.Empty;

			foreach (string resName in resArray)
			{
				if (resName.ToLower().Contains(AboutImageResourceName))
				{
					resFound = resName;
					break;
				}
			}

			Image img = null;
			try
			{
				if (!string.IsNullOrEmpty(resFound))
					img = Image.FromStream(assembly.GetManifestResourceStream(resFound));
			}
			catch
			{
				return null;
			}
			return img;
		}

		private void LayoutWithNoEdition()
		{
			SuspendLayout();

			// The gap between the Edition and Version rows (107 - 85 = 22 in the designer) is
			// removed, so Version takes Edition's place and every row below moves up by the same
			// amount.
			int deltaTop = lbVersion.Top - lbEdition.Top;
			lbVersion.Top = lbVersion.Top - deltaTop;
			textEditVersion.Top = textEditVersion.Top - deltaTop;
			lbStatus.Top = lbStatus.Top - deltaTop;
			lbWeb.Top = lbWeb.Top - deltaTop;
			lbHomePageLink.Top = lbHomePageLink.Top - deltaTop;
			lbSupport.Top = lbSupport.Top - deltaTop;
			lbSupportLink.Top = lbSupportLink.Top - deltaTop;
			lbForumLink.Top = lbForumLink.Top - deltaTop;
			lbVisualStudioGalleryLink.Top = lbVisualStudioGalleryLink.Top - deltaTop;
			lbEvaluationLink.Top = lbEvaluationLink.Top - deltaTop;

			ResumeLayout(false);
		}

		private void AdjustFonts()
		{
			Font = VisualStyleConstants.FontUI;

			WinUtils.FixFPU();
			lbProduct.Font = new Font(VisualStyleConstants.FontUI.FontFamily, 7F, FontStyle.Regular, GraphicsUnit.Point);
			lbStatus.Font = VisualStyleConstants.FontUIBold;

			WinUtils.FixFPU();
			lbName.Font = new Font("Arial", 15.25F, FontStyle.Regular, GraphicsUnit.Point);
		}

		#endregion

		#region Event handlers

		private void webLink_Click(object sender, HyperlinkClickEventArgs e)
		{
			// e.Link is the href target taken from the LinkFormat markup of the clicked label.
			MiscUtils.OpenLinkNewWindow(productInfo, e.Link, "about");
		}

		private void btViewSysInfo_Click(object sender, System.EventArgs e)
		{
			// The request to show system info is passed to ServiceManager.HandleException as a
			// ShowSystemInfoException carrying the product version.
			ServiceManager.HandleException(this, new ShowSystemInfoException(productVersion));
		}

		#endregion

		#region Resource handling members

		private void InitializeResources()
		{
			lbName.Text = ControlsRes.AboutForm_lbName_Text;
			btOk.Text = ControlsRes.AboutForm_btOk_Text;
			lbVersion.Text = ControlsRes.AboutForm_lbVersion_Text;
			lbWeb.Text = ControlsRes.AboutForm_lbWeb_Text;
			lbProduct.Text = ControlsRes.AboutForm_lbWarning_Text;
			lbSupport.Text = ControlsRes.AboutForm_lbSupport_Text;
			lbForumLink.Text = ControlsRes.AboutForm_lbForumAddress_Text;
			Text = ControlsRes.AboutForm_this_Text;
			btViewSysInfo.Text = ControlsRes.AboutForm_btViewSysInfo_Text;
			lbVisualStudioGalleryLink.Text = ControlsRes.AboutForm_lbVisualStudioGalleryLink_Text;
			lbEdition.Text = ControlsRes.AboutForm_lbEdition_Text;
		}

		#endregion
	}
}
