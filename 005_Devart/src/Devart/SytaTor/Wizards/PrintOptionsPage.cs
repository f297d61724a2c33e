/*
 * Lets the user edit page layout settings (orientation, paper format, four margins, table header
 * repetition, header and footer text) for the wizard's export when its format options are Excel,
 * RTF or PDF options. Other option types are left untouched. LoadStateInternal copies the options
 * into the editors and the PagePreviewControl, which holds the working values while the page is
 * open. Editor events push each change into the preview. SaveState copies the preview's values
 * back into the options and posts a margin validation message. The unit, millimeters or inches,
 * comes from the original region info on every load and is written into the options' SizeUnit on
 * both load and save.
 */
using Devart.SytaTor.Controls;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Excel;
using Devart.SytaTor.DataExport.Pdf;
using Devart.SytaTor.DataExport.Rtf;
using Devart.Shell;
using Devart.Shell.Wizards;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
	public class PrintOptionsPage : WizardPage
	{
		private GroupControl gbPreview;

		private LabelControl lbPageSize;

		private ComboBoxEdit cbPageSize;

		private GroupControl gbOrientation;

		private CheckEdit rbLandscape;

		private CheckEdit rbPortrait;

		private GroupControl gbMargins;

		private LabelControl lbBottom;

		private LabelControl lbRight;

		private LabelControl lbTop;

		private LabelControl lbLeft;

		private CheckEdit chkRepeatHeader;

		private GroupControl gbFooterHeader;

		private TextEdit edFooter;

		private LabelControl lbFooter;

		private LabelControl lbHeader;

		private TextEdit edHeader;

		private SpinEdit edLeft;

		private SpinEdit edTop;

		private SpinEdit edRight;

		private SpinEdit edBottom;

		/// <summary>
		/// Holds the current orientation, format and margins. Saving and validation read these from
		/// here, not from the spin editors.
		/// </summary>
		private PagePreviewControl pagePreview;

		/// <summary>
		/// Set on every load from the region info. Decides the unit written to SizeUnit, the margin
		/// caption and mask, and whether ValidateMargins converts inches to millimeters.
		/// </summary>
		private bool isMetric;

		private TableLayoutPanel tlpLayout;

		private TableLayoutPanel tlpOrientation;

		private TableLayoutPanel tlpFooterHeader;

		private TableLayoutPanel tlpMargins;

		public PrintOptionsPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			LocalizeComponent();
		}

		/// <summary>
		/// Returns an empty string when the printable area is at least 25 mm wide and 25 mm high,
		/// otherwise one message line per failing direction. Example: page width 100, left 40 and
		/// right 40 leaves 20, which is under 25, so only the left/right message is appended.
		/// </summary>
		private string ValidateMargins()
		{
			float topMargin = ((!isMetric) ? PagePreviewControl.InchToMillimeters(pagePreview.TopMargin) : pagePreview.TopMargin);
			float bottomMargin = ((!isMetric) ? PagePreviewControl.InchToMillimeters(pagePreview.BottomMargin) : pagePreview.BottomMargin);
			float leftMargin = ((!isMetric) ? PagePreviewControl.InchToMillimeters(pagePreview.LeftMargin) : pagePreview.LeftMargin);
			float rightMargin = ((!isMetric) ? PagePreviewControl.InchToMillimeters(pagePreview.RightMargin) : pagePreview.RightMargin);
			float pageWidth = ((!isMetric) ? PagePreviewControl.InchToMillimeters(pagePreview.PageWidth) : pagePreview.PageWidth);
			float pageHeight = ((!isMetric) ? PagePreviewControl.InchToMillimeters(pagePreview.PageHeight) : pagePreview.PageHeight);
			// Both minimums are in millimeters, which is why every value above is converted first
			// when the unit is inches.
			float minWidth = 25f;
			float minHeight = 25f;
			StringBuilder stringBuilder = new StringBuilder();
			if (pageWidth - (leftMargin + rightMargin) < minWidth)
			{
				stringBuilder.AppendLine(DataEditorSR.PrintOptionsPage_LiftRightError);
			}
			if (pageHeight - (topMargin + bottomMargin) < minHeight)
			{
				stringBuilder.AppendLine(DataEditorSR.PrintOptionsPage_TopBottomError);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The size unit is set before the values are copied, and truncation runs after the copy
		/// because the copy overwrites the texts. Excel texts are cut to 200 characters and PDF
		/// texts to 95; RTF texts are not cut. For example, a 100-character PDF header keeps its
		/// first 95 characters. The margin check runs for every format, and its result is handed to
		/// the wizard even when it is empty.
		/// </summary>
		public override void SaveState()
		{
			base.SaveState();
			IOptionGroup formatOptions = ((DataExportWizard)base.Wizard).Export.FormatOptions;
			int pdfTextLimit = 95;
			int excelTextLimit = 200;
			if (formatOptions is ExcelOptions excelOptions)
			{
				excelOptions.PageOptions.SizeUnit = (isMetric ? ExcelSizeUnit.Millimeter : ExcelSizeUnit.Inch);
				SavePageOptions(excelOptions.PageOptions, excelOptions.PageOptions.PageHeader, excelOptions.PageOptions.PageFooter);
				if (excelOptions.PageOptions.PageHeader.Text.Length > excelTextLimit)
				{
					excelOptions.PageOptions.PageHeader.Text = excelOptions.PageOptions.PageHeader.Text.Remove(excelTextLimit);
				}
				if (excelOptions.PageOptions.PageFooter.Text.Length > excelTextLimit)
				{
					excelOptions.PageOptions.PageFooter.Text = excelOptions.PageOptions.PageFooter.Text.Remove(excelTextLimit);
				}
			}
			else if (formatOptions is RtfOptions rtfOptions)
			{
				rtfOptions.PageOptions.SizeUnit = (isMetric ? RtfSizeUnit.Millimeter : RtfSizeUnit.Inch);
				SavePageOptions(rtfOptions.PageOptions, rtfOptions.PageOptions.PageHeader, rtfOptions.PageOptions.PageFooter);
			}
			else if (formatOptions is PdfOptions pdfOptions)
			{
				pdfOptions.PageOptions.SizeUnit = (isMetric ? PdfSizeUnit.Millimeter : PdfSizeUnit.Inch);
				SavePageOptions(pdfOptions.PageOptions, pdfOptions.PageOptions.PageHeader, pdfOptions.PageOptions.PageFooter);
				// The separator line is drawn only when the editor text is non-empty.
				pdfOptions.PageOptions.PageHeader.DrawLine = edHeader.Text.Length > 0;
				pdfOptions.PageOptions.PageFooter.DrawLine = edFooter.Text.Length > 0;
				if (pdfOptions.PageOptions.PageHeader.Text.Length > pdfTextLimit)
				{
					pdfOptions.PageOptions.PageHeader.Text = pdfOptions.PageOptions.PageHeader.Text.Remove(pdfTextLimit);
				}
				if (pdfOptions.PageOptions.PageFooter.Text.Length > pdfTextLimit)
				{
					pdfOptions.PageOptions.PageFooter.Text = pdfOptions.PageOptions.PageFooter.Text.Remove(pdfTextLimit);
				}
			}
			((DataExportWizard)base.Wizard).SetValidationMessage(ValidateMargins());
		}

		/// <summary>
		/// The unit is settled first so the preview, the mask and the caption already use it when
		/// the stored margins are loaded into the preview.
		/// </summary>
		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			IOptionGroup formatOptions = ((DataExportWizard)base.Wizard).Export.FormatOptions;
			isMetric = ServiceManager.OriginalRegionInfo.IsMetric;
			pagePreview.IsMetric = isMetric;
			if (isMetric)
			{
				// In metric mode the four margin editors get the mask "D". In inch mode they keep
				// the mask set in InitializeComponent.
				edTop.Properties.EditMask = (edBottom.Properties.EditMask = (edLeft.Properties.EditMask = (edRight.Properties.EditMask = "D")));
				gbMargins.Text = string.Format(CultureInfo.CurrentCulture, DataEditorSR.PrintOptionsPageMarginsCaption, DataEditorSR.PrintOptionsPageMarginsMillimeter);
			}
			else
			{
				gbMargins.Text = string.Format(CultureInfo.CurrentCulture, DataEditorSR.PrintOptionsPageMarginsCaption, DataEditorSR.PrintOptionsPageMarginsInch);
			}
			if (formatOptions is ExcelOptions excelOptions)
			{
				// The options' unit is forced to the region's unit before its margins are read.
				excelOptions.PageOptions.SizeUnit = (isMetric ? ExcelSizeUnit.Millimeter : ExcelSizeUnit.Inch);
				LoadPageOptions(excelOptions.PageOptions, excelOptions.PageOptions.PageHeader, excelOptions.PageOptions.PageFooter);
			}
			else if (formatOptions is RtfOptions rtfOptions)
			{
				rtfOptions.PageOptions.SizeUnit = (isMetric ? RtfSizeUnit.Millimeter : RtfSizeUnit.Inch);
				LoadPageOptions(rtfOptions.PageOptions, rtfOptions.PageOptions.PageHeader, rtfOptions.PageOptions.PageFooter);
			}
			else if (formatOptions is PdfOptions pdfOptions)
			{
				pdfOptions.PageOptions.SizeUnit = (isMetric ? PdfSizeUnit.Millimeter : PdfSizeUnit.Inch);
				LoadPageOptions(pdfOptions.PageOptions, pdfOptions.PageOptions.PageHeader, pdfOptions.PageOptions.PageFooter);
			}
			// Shows the loaded preview margins in the spin editors once all values are in place.
			UpdateMarginEditors();
		}

		/// <summary>
		/// A single generic method serves all three option types. The margins come from the
		/// preview, so the editors' text must already have been pushed into it by
		/// edMargin_ValueChanged.
		/// </summary>
		private void SavePageOptions<THeader, TSizeUnit, TValue>(PageOptions<THeader, TSizeUnit, TValue> options, BasePageHeader header, BasePageHeader footer) where THeader : IOptionGroup, new()
		{
			options.Orientation = pagePreview.PageOrientation;
			options.Format = pagePreview.PageFormat;
			options.MarginTop = pagePreview.TopMargin;
			options.MarginBottom = pagePreview.BottomMargin;
			options.MarginLeft = pagePreview.LeftMargin;
			options.MarginRight = pagePreview.RightMargin;
			options.RepeatTableHeader = chkRepeatHeader.Checked;
			// The header and footer text always follow the editors. Clearing the field also
			// clears text that was saved earlier.
			header.Text = edHeader.Text;
			footer.Text = edFooter.Text;
		}

		/// <summary>
		/// Checking a radio button here raises rbOrientation_CheckedChanged before the new margins
		/// are set. The final UpdateMarginEditors call in LoadStateInternal therefore refreshes the
		/// editors again.
		/// </summary>
		private void LoadPageOptions<THeader, TSizeUnit, TValue>(PageOptions<THeader, TSizeUnit, TValue> options, BasePageHeader header, BasePageHeader footer) where THeader : IOptionGroup, new()
		{
			rbPortrait.Checked = options.Orientation == PageOrientation.Portrait;
			rbLandscape.Checked = options.Orientation == PageOrientation.Landscape;
			pagePreview.PageOrientation = options.Orientation;
			// PageFormat and the combo index are cast into each other in both directions. The item
			// order A3, A4, Executive, Legal, Letter must therefore match the enum order. Setting
			// the index can raise cbPageSize_SelectedIndexChanged, which updates the margin
			// limits.
			cbPageSize.SelectedIndex = (int)options.Format;
			pagePreview.TopMargin = options.MarginTop;
			pagePreview.BottomMargin = options.MarginBottom;
			pagePreview.LeftMargin = options.MarginLeft;
			pagePreview.RightMargin = options.MarginRight;
			chkRepeatHeader.Checked = options.RepeatTableHeader;
			edHeader.Text = header.Text;
			edFooter.Text = footer.Text;
		}

		/// <summary>
		/// The current culture is used here and in edMargin_ValueChanged, so the text written here
		/// parses back to the same value.
		/// </summary>
		private void UpdateMarginEditors()
		{
			edRight.Text = pagePreview.RightMargin.ToString(CultureInfo.CurrentCulture);
			edLeft.Text = pagePreview.LeftMargin.ToString(CultureInfo.CurrentCulture);
			edTop.Text = pagePreview.TopMargin.ToString(CultureInfo.CurrentCulture);
			edBottom.Text = pagePreview.BottomMargin.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Top and bottom may not exceed the page height, and left and right may not exceed the
		/// page width, in the preview's unit. The limits are recomputed after a format or
		/// orientation change because either one changes these dimensions.
		/// </summary>
		private void UpdateMarginLimits()
		{
			edTop.Properties.MaxValue = (decimal)pagePreview.PageHeight;
			edBottom.Properties.MaxValue = (decimal)pagePreview.PageHeight;
			edLeft.Properties.MaxValue = (decimal)pagePreview.PageWidth;
			edRight.Properties.MaxValue = (decimal)pagePreview.PageWidth;
		}

		/// <summary>
		/// Sets up the layout and default values: an A4 portrait metric preview with 15 on every
		/// margin, header and footer editors capped at 100 characters, and margin editors capped at
		/// 200 until UpdateMarginLimits runs. The captions set here are replaced by
		/// LocalizeComponent.
		/// </summary>
		private void InitializeComponent()
		{
			gbPreview = new DevExpress.XtraEditors.GroupControl();
			pagePreview = new Devart.SytaTor.Controls.PagePreviewControl();
			lbPageSize = new DevExpress.XtraEditors.LabelControl();
			cbPageSize = new DevExpress.XtraEditors.ComboBoxEdit();
			gbOrientation = new DevExpress.XtraEditors.GroupControl();
			tlpOrientation = new System.Windows.Forms.TableLayoutPanel();
			rbLandscape = new DevExpress.XtraEditors.CheckEdit();
			rbPortrait = new DevExpress.XtraEditors.CheckEdit();
			gbMargins = new DevExpress.XtraEditors.GroupControl();
			tlpMargins = new System.Windows.Forms.TableLayoutPanel();
			edBottom = new DevExpress.XtraEditors.SpinEdit();
			lbLeft = new DevExpress.XtraEditors.LabelControl();
			lbBottom = new DevExpress.XtraEditors.LabelControl();
			edLeft = new DevExpress.XtraEditors.SpinEdit();
			edRight = new DevExpress.XtraEditors.SpinEdit();
			lbTop = new DevExpress.XtraEditors.LabelControl();
			lbRight = new DevExpress.XtraEditors.LabelControl();
			edTop = new DevExpress.XtraEditors.SpinEdit();
			chkRepeatHeader = new DevExpress.XtraEditors.CheckEdit();
			gbFooterHeader = new DevExpress.XtraEditors.GroupControl();
			tlpFooterHeader = new System.Windows.Forms.TableLayoutPanel();
			edFooter = new DevExpress.XtraEditors.TextEdit();
			lbHeader = new DevExpress.XtraEditors.LabelControl();
			lbFooter = new DevExpress.XtraEditors.LabelControl();
			edHeader = new DevExpress.XtraEditors.TextEdit();
			tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)gbPreview).BeginInit();
			gbPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)cbPageSize.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)cbPageSize).BeginInit();
			((System.ComponentModel.ISupportInitialize)gbOrientation).BeginInit();
			gbOrientation.SuspendLayout();
			tlpOrientation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)rbLandscape.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbLandscape).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbPortrait.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbPortrait).BeginInit();
			((System.ComponentModel.ISupportInitialize)gbMargins).BeginInit();
			gbMargins.SuspendLayout();
			tlpMargins.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)edBottom.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)edBottom).BeginInit();
			((System.ComponentModel.ISupportInitialize)edLeft.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)edLeft).BeginInit();
			((System.ComponentModel.ISupportInitialize)edRight.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)edRight).BeginInit();
			((System.ComponentModel.ISupportInitialize)edTop.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)edTop).BeginInit();
			((System.ComponentModel.ISupportInitialize)chkRepeatHeader.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)chkRepeatHeader).BeginInit();
			((System.ComponentModel.ISupportInitialize)gbFooterHeader).BeginInit();
			gbFooterHeader.SuspendLayout();
			tlpFooterHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)edFooter.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)edFooter).BeginInit();
			((System.ComponentModel.ISupportInitialize)edHeader.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)edHeader).BeginInit();
			tlpLayout.SuspendLayout();
			SuspendLayout();
			gbPreview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			gbPreview.Controls.Add(pagePreview);
			gbPreview.Location = new System.Drawing.Point(534, 28);
			gbPreview.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			gbPreview.Name = "gbPreview";
			gbPreview.Padding = new System.Windows.Forms.Padding(12);
			tlpLayout.SetRowSpan(gbPreview, 2);
			gbPreview.Size = new System.Drawing.Size(141, 182);
			gbPreview.TabIndex = 19;
			gbPreview.Text = "Preview";
			lbPageSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
			lbPageSize.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			lbPageSize.Location = new System.Drawing.Point(3, 3);
			lbPageSize.Name = "lbPageSize";
			lbPageSize.Size = new System.Drawing.Size(49, 13);
			lbPageSize.TabIndex = 0;
			lbPageSize.Text = "Page &size:";
			cbPageSize.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			tlpLayout.SetColumnSpan(cbPageSize, 2);
			cbPageSize.EditValue = "A4";
			cbPageSize.Location = new System.Drawing.Point(63, 0);
			cbPageSize.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
			cbPageSize.Name = "cbPageSize";
			cbPageSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			cbPageSize.Properties.Items.AddRange(new object[5] { "A3", "A4", "Executive", "Legal", "Letter" });
			cbPageSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			cbPageSize.Size = new System.Drawing.Size(463, 20);
			cbPageSize.TabIndex = 1;
			cbPageSize.SelectedIndexChanged += new System.EventHandler(cbPageSize_SelectedIndexChanged);
			gbOrientation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			gbOrientation.AutoSize = true;
			gbOrientation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpLayout.SetColumnSpan(gbOrientation, 2);
			gbOrientation.Controls.Add(tlpOrientation);
			gbOrientation.Location = new System.Drawing.Point(0, 28);
			gbOrientation.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			gbOrientation.Name = "gbOrientation";
			gbOrientation.Padding = new System.Windows.Forms.Padding(8);
			gbOrientation.Size = new System.Drawing.Size(109, 87);
			gbOrientation.TabIndex = 2;
			gbOrientation.Text = "Orientation";
			tlpOrientation.AutoSize = true;
			tlpOrientation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpOrientation.ColumnCount = 1;
			tlpOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpOrientation.Controls.Add(rbLandscape, 0, 1);
			tlpOrientation.Controls.Add(rbPortrait, 0, 0);
			tlpOrientation.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpOrientation.Location = new System.Drawing.Point(10, 29);
			tlpOrientation.Margin = new System.Windows.Forms.Padding(0);
			tlpOrientation.Name = "tlpOrientation";
			tlpOrientation.RowCount = 2;
			tlpOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpOrientation.Size = new System.Drawing.Size(89, 48);
			tlpOrientation.TabIndex = 23;
			rbLandscape.Location = new System.Drawing.Point(0, 27);
			rbLandscape.Margin = new System.Windows.Forms.Padding(0, 0, 16, 0);
			rbLandscape.Name = "rbLandscape";
			rbLandscape.Properties.AutoWidth = true;
			rbLandscape.Properties.Caption = "&Landscape";
			rbLandscape.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			rbLandscape.Properties.RadioGroupIndex = 0;
			rbLandscape.Size = new System.Drawing.Size(73, 19);
			rbLandscape.TabIndex = 3;
			rbLandscape.TabStop = false;
			rbLandscape.CheckedChanged += new System.EventHandler(rbOrientation_CheckedChanged);
			rbPortrait.EditValue = true;
			rbPortrait.Location = new System.Drawing.Point(0, 0);
			rbPortrait.Margin = new System.Windows.Forms.Padding(0, 0, 16, 8);
			rbPortrait.Name = "rbPortrait";
			rbPortrait.Properties.AutoWidth = true;
			rbPortrait.Properties.Caption = "&Portrait";
			rbPortrait.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			rbPortrait.Properties.RadioGroupIndex = 0;
			rbPortrait.Size = new System.Drawing.Size(58, 19);
			rbPortrait.TabIndex = 4;
			rbPortrait.CheckedChanged += new System.EventHandler(rbOrientation_CheckedChanged);
			gbMargins.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			gbMargins.AutoSize = true;
			gbMargins.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			gbMargins.Controls.Add(tlpMargins);
			gbMargins.Location = new System.Drawing.Point(117, 28);
			gbMargins.Margin = new System.Windows.Forms.Padding(8, 8, 8, 0);
			gbMargins.Name = "gbMargins";
			gbMargins.Padding = new System.Windows.Forms.Padding(8);
			gbMargins.Size = new System.Drawing.Size(409, 87);
			gbMargins.TabIndex = 5;
			gbMargins.Text = "Margins";
			tlpMargins.AutoSize = true;
			tlpMargins.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpMargins.ColumnCount = 5;
			tlpMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tlpMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 38.46154f));
			tlpMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.07693f));
			tlpMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tlpMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 38.46154f));
			tlpMargins.Controls.Add(edBottom, 4, 1);
			tlpMargins.Controls.Add(lbLeft, 0, 0);
			tlpMargins.Controls.Add(lbBottom, 3, 1);
			tlpMargins.Controls.Add(edLeft, 1, 0);
			tlpMargins.Controls.Add(edRight, 4, 0);
			tlpMargins.Controls.Add(lbTop, 0, 1);
			tlpMargins.Controls.Add(lbRight, 3, 0);
			tlpMargins.Controls.Add(edTop, 1, 1);
			tlpMargins.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpMargins.Location = new System.Drawing.Point(10, 29);
			tlpMargins.Name = "tlpMargins";
			tlpMargins.RowCount = 2;
			tlpMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpMargins.Size = new System.Drawing.Size(389, 48);
			tlpMargins.TabIndex = 23;
			edBottom.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			edBottom.EditValue = new decimal(new int[4] { 0, 0, 0, 0 });
			edBottom.Location = new System.Drawing.Point(265, 28);
			edBottom.Margin = new System.Windows.Forms.Padding(0);
			edBottom.Name = "edBottom";
			edBottom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1] { new DevExpress.XtraEditors.Controls.EditorButton() });
			edBottom.Properties.Mask.EditMask = "F1";
			edBottom.Properties.Mask.UseMaskAsDisplayFormat = true;
			edBottom.Properties.MaxValue = new decimal(new int[4] { 200, 0, 0, 0 });
			edBottom.Size = new System.Drawing.Size(124, 20);
			edBottom.TabIndex = 13;
			edBottom.ValueChanged += new System.EventHandler(edMargin_ValueChanged);
			lbLeft.Anchor = System.Windows.Forms.AnchorStyles.Left;
			lbLeft.Location = new System.Drawing.Point(0, 3);
			lbLeft.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			lbLeft.Name = "lbLeft";
			lbLeft.Size = new System.Drawing.Size(23, 13);
			lbLeft.TabIndex = 6;
			lbLeft.Text = "L&eft:";
			lbBottom.Location = new System.Drawing.Point(223, 28);
			lbBottom.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
			lbBottom.Name = "lbBottom";
			lbBottom.Size = new System.Drawing.Size(38, 13);
			lbBottom.TabIndex = 12;
			lbBottom.Text = "B&ottom:";
			edLeft.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			edLeft.EditValue = new decimal(new int[4] { 0, 0, 0, 0 });
			edLeft.Location = new System.Drawing.Point(27, 0);
			edLeft.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			edLeft.Name = "edLeft";
			edLeft.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1] { new DevExpress.XtraEditors.Controls.EditorButton() });
			edLeft.Properties.Mask.EditMask = "F1";
			edLeft.Properties.Mask.UseMaskAsDisplayFormat = true;
			edLeft.Properties.MaxValue = new decimal(new int[4] { 200, 0, 0, 0 });
			edLeft.Size = new System.Drawing.Size(123, 20);
			edLeft.TabIndex = 7;
			edLeft.ValueChanged += new System.EventHandler(edMargin_ValueChanged);
			edRight.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			edRight.EditValue = new decimal(new int[4] { 0, 0, 0, 0 });
			edRight.Location = new System.Drawing.Point(265, 0);
			edRight.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			edRight.Name = "edRight";
			edRight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1] { new DevExpress.XtraEditors.Controls.EditorButton() });
			edRight.Properties.Mask.EditMask = "F1";
			edRight.Properties.Mask.UseMaskAsDisplayFormat = true;
			edRight.Properties.MaxValue = new decimal(new int[4] { 200, 0, 0, 0 });
			edRight.Size = new System.Drawing.Size(124, 20);
			edRight.TabIndex = 9;
			edRight.ValueChanged += new System.EventHandler(edMargin_ValueChanged);
			lbTop.Location = new System.Drawing.Point(0, 28);
			lbTop.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
			lbTop.Name = "lbTop";
			lbTop.Size = new System.Drawing.Size(22, 13);
			lbTop.TabIndex = 10;
			lbTop.Text = "&Top:";
			lbRight.Anchor = System.Windows.Forms.AnchorStyles.Left;
			lbRight.Location = new System.Drawing.Point(223, 3);
			lbRight.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			lbRight.Name = "lbRight";
			lbRight.Size = new System.Drawing.Size(29, 13);
			lbRight.TabIndex = 8;
			lbRight.Text = "&Right:";
			edTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			edTop.EditValue = new decimal(new int[4] { 0, 0, 0, 0 });
			edTop.Location = new System.Drawing.Point(27, 28);
			edTop.Margin = new System.Windows.Forms.Padding(0);
			edTop.Name = "edTop";
			edTop.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1] { new DevExpress.XtraEditors.Controls.EditorButton() });
			edTop.Properties.Mask.EditMask = "F1";
			edTop.Properties.Mask.UseMaskAsDisplayFormat = true;
			edTop.Properties.MaxValue = new decimal(new int[4] { 200, 0, 0, 0 });
			edTop.Size = new System.Drawing.Size(123, 20);
			edTop.TabIndex = 11;
			edTop.ValueChanged += new System.EventHandler(edMargin_ValueChanged);
			chkRepeatHeader.Location = new System.Drawing.Point(538, 0);
			chkRepeatHeader.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			chkRepeatHeader.Name = "chkRepeateHeader";
			chkRepeatHeader.Properties.AutoWidth = true;
			chkRepeatHeader.Properties.Caption = "Repeat a table hea&der";
			chkRepeatHeader.Size = new System.Drawing.Size(130, 19);
			chkRepeatHeader.TabIndex = 21;
			gbFooterHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			gbFooterHeader.AutoSize = true;
			gbFooterHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpLayout.SetColumnSpan(gbFooterHeader, 3);
			gbFooterHeader.Controls.Add(tlpFooterHeader);
			gbFooterHeader.Location = new System.Drawing.Point(0, 123);
			gbFooterHeader.Margin = new System.Windows.Forms.Padding(0, 8, 8, 0);
			gbFooterHeader.Name = "gbFooterHeader";
			gbFooterHeader.Padding = new System.Windows.Forms.Padding(8);
			gbFooterHeader.Size = new System.Drawing.Size(526, 87);
			gbFooterHeader.TabIndex = 14;
			gbFooterHeader.Text = "Footer/Header";
			tlpFooterHeader.AutoSize = true;
			tlpFooterHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpFooterHeader.ColumnCount = 2;
			tlpFooterHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tlpFooterHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpFooterHeader.Controls.Add(edFooter, 1, 1);
			tlpFooterHeader.Controls.Add(lbHeader, 0, 0);
			tlpFooterHeader.Controls.Add(lbFooter, 0, 1);
			tlpFooterHeader.Controls.Add(edHeader, 1, 0);
			tlpFooterHeader.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpFooterHeader.Location = new System.Drawing.Point(10, 29);
			tlpFooterHeader.Name = "tlpFooterHeader";
			tlpFooterHeader.RowCount = 2;
			tlpFooterHeader.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpFooterHeader.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpFooterHeader.Size = new System.Drawing.Size(506, 48);
			tlpFooterHeader.TabIndex = 23;
			edFooter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			edFooter.Location = new System.Drawing.Point(66, 28);
			edFooter.Margin = new System.Windows.Forms.Padding(0);
			edFooter.Name = "edFooter";
			edFooter.Properties.MaxLength = 100;
			edFooter.Size = new System.Drawing.Size(440, 20);
			edFooter.TabIndex = 18;
			edFooter.Validated += new System.EventHandler(edHeaderFooter_Validated);
			lbHeader.Anchor = System.Windows.Forms.AnchorStyles.Left;
			lbHeader.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			lbHeader.Location = new System.Drawing.Point(0, 3);
			lbHeader.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			lbHeader.Name = "lbHeader";
			lbHeader.Size = new System.Drawing.Size(62, 13);
			lbHeader.TabIndex = 15;
			lbHeader.Text = "&Header text:";
			lbFooter.Anchor = System.Windows.Forms.AnchorStyles.Left;
			lbFooter.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			lbFooter.Location = new System.Drawing.Point(0, 31);
			lbFooter.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
			lbFooter.Name = "lbFooter";
			lbFooter.Size = new System.Drawing.Size(59, 13);
			lbFooter.TabIndex = 17;
			lbFooter.Text = "&Footer text:";
			edHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			edHeader.Location = new System.Drawing.Point(66, 0);
			edHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			edHeader.Name = "edHeader";
			edHeader.Properties.MaxLength = 100;
			edHeader.Size = new System.Drawing.Size(440, 20);
			edHeader.TabIndex = 16;
			edHeader.Validated += new System.EventHandler(edHeaderFooter_Validated);
			tlpLayout.ColumnCount = 4;
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tlpLayout.Controls.Add(lbPageSize, 0, 0);
			tlpLayout.Controls.Add(gbPreview, 3, 1);
			tlpLayout.Controls.Add(gbFooterHeader, 0, 2);
			tlpLayout.Controls.Add(gbMargins, 2, 1);
			tlpLayout.Controls.Add(chkRepeatHeader, 3, 0);
			tlpLayout.Controls.Add(gbOrientation, 0, 1);
			tlpLayout.Controls.Add(cbPageSize, 1, 0);
			tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpLayout.Location = new System.Drawing.Point(8, 8);
			tlpLayout.Name = "tlpLayout";
			tlpLayout.RowCount = 4;
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			tlpLayout.Size = new System.Drawing.Size(675, 326);
			tlpLayout.TabIndex = 22;
			pagePreview.BottomMargin = 15f;
			pagePreview.Dock = System.Windows.Forms.DockStyle.Fill;
			pagePreview.HasFooter = false;
			pagePreview.HasHeader = false;
			pagePreview.IsMetric = true;
			pagePreview.LeftMargin = 15f;
			pagePreview.Location = new System.Drawing.Point(14, 33);
			pagePreview.Name = "pagePreview";
			pagePreview.PageFormat = Devart.SytaTor.DataExport.PageFormat.A4;
			pagePreview.PageOrientation = Devart.SytaTor.DataExport.PageOrientation.Portrait;
			pagePreview.RightMargin = 15f;
			pagePreview.Size = new System.Drawing.Size(113, 135);
			pagePreview.TabIndex = 20;
			pagePreview.TopMargin = 15f;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(tlpLayout);
			base.Location = new System.Drawing.Point(0, 0);
			base.Name = "PrintOptionsPage";
			base.Padding = new System.Windows.Forms.Padding(8);
			base.Size = new System.Drawing.Size(691, 342);
			base.Enter += new System.EventHandler(OnPageEnter);
			((System.ComponentModel.ISupportInitialize)gbPreview).EndInit();
			gbPreview.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)cbPageSize.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)cbPageSize).EndInit();
			((System.ComponentModel.ISupportInitialize)gbOrientation).EndInit();
			gbOrientation.ResumeLayout(false);
			gbOrientation.PerformLayout();
			tlpOrientation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)rbLandscape.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)rbLandscape).EndInit();
			((System.ComponentModel.ISupportInitialize)rbPortrait.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)rbPortrait).EndInit();
			((System.ComponentModel.ISupportInitialize)gbMargins).EndInit();
			gbMargins.ResumeLayout(false);
			gbMargins.PerformLayout();
			tlpMargins.ResumeLayout(false);
			tlpMargins.PerformLayout();
			((System.ComponentModel.ISupportInitialize)edBottom.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)edBottom).EndInit();
			((System.ComponentModel.ISupportInitialize)edLeft.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)edLeft).EndInit();
			((System.ComponentModel.ISupportInitialize)edRight.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)edRight).EndInit();
			((System.ComponentModel.ISupportInitialize)edTop.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)edTop).EndInit();
			((System.ComponentModel.ISupportInitialize)chkRepeatHeader.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)chkRepeatHeader).EndInit();
			((System.ComponentModel.ISupportInitialize)gbFooterHeader).EndInit();
			gbFooterHeader.ResumeLayout(false);
			gbFooterHeader.PerformLayout();
			tlpFooterHeader.ResumeLayout(false);
			tlpFooterHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)edFooter.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)edFooter).EndInit();
			((System.ComponentModel.ISupportInitialize)edHeader.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)edHeader).EndInit();
			tlpLayout.ResumeLayout(false);
			tlpLayout.PerformLayout();
			ResumeLayout(false);
		}

		/// <summary>
		/// Runs after InitializeComponent so resource strings replace the captions set there. The
		/// margins caption is replaced again on load with a unit-specific text.
		/// </summary>
		private void LocalizeComponent()
		{
			gbPreview.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_gbPreview_Text;
			lbPageSize.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_lbPageSize_Text;
			gbOrientation.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_gbOrientation_Text;
			gbMargins.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_gbMargins_Text;
			lbBottom.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_lbBottom_Text;
			lbRight.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_lbRight_Text;
			lbTop.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_lbTop_Text;
			lbLeft.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_lbLeft_Text;
			gbFooterHeader.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_gbFooterHeader_Text;
			lbFooter.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_lbFooter_Text;
			lbHeader.Text = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_lbHeader_Text;
			rbLandscape.Properties.Caption = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_rbLandscape_Properties_Caption;
			rbPortrait.Properties.Caption = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_rbPortrait_Properties_Caption;
			chkRepeatHeader.Properties.Caption = global::Devart.SytaTor.DataExportImportRes.PrintOptionsPage_chkRepeateHeader_Properties_Caption;
		}

		/// <summary>
		/// Repaints the four margin editors whenever the page gets focus.
		/// </summary>
		private void OnPageEnter(object sender, EventArgs e)
		{
			edLeft.Refresh();
			edTop.Refresh();
			edRight.Refresh();
			edBottom.Refresh();
		}

		/// <summary>
		/// The preview recalculates its page size, and the margin limits follow the new dimensions.
		/// </summary>
		private void cbPageSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			PageFormat pageFormat = (PageFormat)cbPageSize.SelectedIndex;
			pagePreview.PageFormat = pageFormat;
			UpdateMarginLimits();
		}

		/// <summary>
		/// Both radio buttons share this handler. The event from the button being unchecked is
		/// ignored, so the work runs once per switch.
		/// </summary>
		private void rbOrientation_CheckedChanged(object sender, EventArgs e)
		{
			if (((CheckEdit)sender).Checked)
			{
				pagePreview.PageOrientation = ((sender != rbPortrait) ? PageOrientation.Landscape : PageOrientation.Portrait);
				UpdateMarginEditors();
				UpdateMarginLimits();
			}
		}

		/// <summary>
		/// One handler serves all four spin editors and picks the margin by sender. It parses the
		/// displayed text with the current culture.
		/// </summary>
		private void edMargin_ValueChanged(object sender, EventArgs e)
		{
			if (sender == edTop)
			{
				pagePreview.TopMargin = Convert.ToSingle(edTop.Text, CultureInfo.CurrentCulture);
			}
			else if (sender == edBottom)
			{
				pagePreview.BottomMargin = Convert.ToSingle(edBottom.Text, CultureInfo.CurrentCulture);
			}
			else if (sender == edLeft)
			{
				pagePreview.LeftMargin = Convert.ToSingle(edLeft.Text, CultureInfo.CurrentCulture);
			}
			else if (sender == edRight)
			{
				pagePreview.RightMargin = Convert.ToSingle(edRight.Text, CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// Runs on Validated, so the preview's header or footer band toggles when focus leaves the
		/// field, not on each keystroke. An empty text turns the band off.
		/// </summary>
		private void edHeaderFooter_Validated(object sender, EventArgs e)
		{
			if (sender == edFooter)
			{
				pagePreview.HasFooter = edFooter.Text.Length > 0;
			}
			else if (sender == edHeader)
			{
				pagePreview.HasHeader = edHeader.Text.Length > 0;
			}
		}
	}
}
