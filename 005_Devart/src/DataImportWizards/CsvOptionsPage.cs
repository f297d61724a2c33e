/*
 * Shows the CSV format options of the export wizard and writes them back. LoadStateInternal reads
 * the CsvOptions held in the wizard's export FormatOptions into the controls, and SaveState copies
 * the controls back into that same object. The Delimiter property turns the separator choice into
 * one char. The four separator check boxes share RadioGroupIndex 0, so they act as one radio
 * group. OnDelimiterChanged keeps the custom text box enabled only while Custom is checked.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Devart.SytaTor.DataExport.Csv;
using Devart.SytaTor.Wizards;

namespace DataImportWizards
{
	internal class CsvOptionsPage : Devart.Shell.Wizards.WizardPage
	{
		private TableLayoutPanel tlpTopPanel;
		private CheckEdit chkForceQuote;
		private TextEdit edQuoteString;
		private LabelControl lbQuoteString;
		private CheckEdit chShowTableHeader;
		private CheckEdit chUseUnicode;
		private GroupControl gbSplitting;
		private TableLayoutPanel tlpDelimiter;
		private TextEdit edDelimiter;
		private CheckEdit rbTab;
		private CheckEdit rbSpace;
		private CheckEdit rbComma;
		private CheckEdit rbCustomDelimiter;

		public CsvOptionsPage(Devart.Shell.IWizard wizard) : base(wizard)
		{
			this.InitializeComponent();
			// Must run after InitializeComponent, because it sets captions on controls that
			// InitializeComponent creates.
			this.LocalizeComponent();

			// The box keeps this ";" unless LoadStateInternal finds a custom separator and
			// overwrites it.
			this.edDelimiter.Text = ";";
		}

		protected override void LoadStateInternal(bool restored)
		{
			CsvOptions options = (CsvOptions) ((DataExportWizard) this.Wizard).Export.FormatOptions;
			// Only UTF8 checks the box. Any other encoding leaves it unchecked, and SaveState then
			// stores Encoding.Default, so loading UTF-16 and saving gives Default.
			this.chUseUnicode.Checked = options.Encoding == Encoding.UTF8;
			this.chShowTableHeader.Checked = options.ShowTableHeader;

			this.edQuoteString.Text = options.TextQuoteString.ToString();
			this.chkForceQuote.Checked = options.ForceTextQuoting;

			// A separator outside tab, space and comma falls through to Custom. For example, ';'
			// checks rbCustomDelimiter and puts ";" in the box.
			switch (options.ColumnSeparator)
			{
				case '\t':
					this.rbTab.Checked = true;
					break;

				case ' ':
					this.rbSpace.Checked = true;
					break;

				case ',':
					this.rbComma.Checked = true;
					break;

				default:
					this.rbCustomDelimiter.Checked = true;
					this.edDelimiter.Text = options.ColumnSeparator.ToString();
					break;
			}
		}

		public override void SaveState()
		{
			CsvOptions options = (CsvOptions) ((DataExportWizard) this.Wizard).Export.FormatOptions;
			options.Encoding = (this.chUseUnicode.Checked) ? Encoding.UTF8 : Encoding.Default;
			options.ShowTableHeader = this.chShowTableHeader.Checked;
			// An empty custom box keeps the separator that was stored before.
			char delimiter = this.Delimiter;
			if (delimiter != '\0')
			{
				options.ColumnSeparator = delimiter;
			}
			options.TextQuoteString = this.edQuoteString.Text;
			options.ForceTextQuoting = this.chkForceQuote.Checked;
		}

		/// <summary>
		/// Maps the checked radio option to its character, checking tab, space, comma and then
		/// Custom.
		/// </summary>
		private char Delimiter
		{
			get
			{
				// '\0' stands for no usable choice, which SaveState treats as "leave the stored
				// separator alone".
				char _columnSeparator = '\0';

				if (this.rbTab.Checked)
				{
					_columnSeparator = '\t';
				}
				else if (this.rbSpace.Checked)
				{
					_columnSeparator = ' ';
				}
				else if (this.rbComma.Checked)
				{
					_columnSeparator = ',';
				}
				else
				{
					// Reached when Custom is checked, or when no option is checked at all.
					string _s = this.edDelimiter.Text;

					if (!string.IsNullOrEmpty(_s))
					{
						// MaxLength 1 limits the box to one character, so taking the first one
						// loses nothing.
						_columnSeparator = _s[0];
					}
				}

				return _columnSeparator;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkForceQuote = new DevExpress.XtraEditors.CheckEdit();
			this.edQuoteString = new DevExpress.XtraEditors.TextEdit();
			this.lbQuoteString = new DevExpress.XtraEditors.LabelControl();
			this.chShowTableHeader = new DevExpress.XtraEditors.CheckEdit();
			this.chUseUnicode = new DevExpress.XtraEditors.CheckEdit();
			this.gbSplitting = new DevExpress.XtraEditors.GroupControl();
			this.tlpDelimiter = new System.Windows.Forms.TableLayoutPanel();
			this.rbTab = new DevExpress.XtraEditors.CheckEdit();
			this.rbSpace = new DevExpress.XtraEditors.CheckEdit();
			this.rbComma = new DevExpress.XtraEditors.CheckEdit();
			this.rbCustomDelimiter = new DevExpress.XtraEditors.CheckEdit();
			this.edDelimiter = new DevExpress.XtraEditors.TextEdit();
			this.tlpTopPanel = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.chkForceQuote)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkForceQuote.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edQuoteString)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edQuoteString.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chShowTableHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chShowTableHeader.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chUseUnicode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chUseUnicode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gbSplitting)).BeginInit();
			this.gbSplitting.SuspendLayout();
			this.tlpDelimiter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.rbTab)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbTab.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSpace)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSpace.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbComma)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbComma.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbCustomDelimiter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbCustomDelimiter.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edDelimiter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edDelimiter.Properties)).BeginInit();
			this.tlpTopPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkForceQuote
			// 
			this.chkForceQuote.Location = new System.Drawing.Point(0, 82);
			this.chkForceQuote.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.chkForceQuote.Name = "chkForceQuote";
			this.chkForceQuote.Properties.AutoWidth = true;
			this.chkForceQuote.Properties.Caption = "&Force quote";
			this.chkForceQuote.Size = new System.Drawing.Size(80, 19);
			this.chkForceQuote.TabIndex = 7;
			// 
			// edQuoteString
			// 
			this.edQuoteString.Location = new System.Drawing.Point(89, 54);
			this.edQuoteString.Margin = new System.Windows.Forms.Padding(8, 0, 0, 8);
			this.edQuoteString.Name = "edQuoteString";
			this.edQuoteString.Properties.MaxLength = 1;
			this.edQuoteString.Size = new System.Drawing.Size(38, 20);
			this.edQuoteString.TabIndex = 6;
			// 
			// lbQuoteString
			// 
			this.lbQuoteString.Anchor = AnchorStyles.Left;
			this.lbQuoteString.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbQuoteString.Location = new System.Drawing.Point(3, 57);
			this.lbQuoteString.Margin = new System.Windows.Forms.Padding(3, 0, 0, 8);
			this.lbQuoteString.Name = "lbQuoteString";
			this.lbQuoteString.Size = new System.Drawing.Size(64, 13);
			this.lbQuoteString.TabIndex = 5;
			this.lbQuoteString.Text = "&Quote string:";
			// 
			// chShowTableHeader
			// 
			this.tlpTopPanel.SetColumnSpan(this.chShowTableHeader, 2);
			this.chShowTableHeader.EditValue = true;
			this.chShowTableHeader.Location = new System.Drawing.Point(0, 27);
			this.chShowTableHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.chShowTableHeader.Name = "chShowTableHeader";
			this.chShowTableHeader.Properties.AutoWidth = true;
			this.chShowTableHeader.Properties.Caption = "S&how a table header";
			this.chShowTableHeader.Size = new System.Drawing.Size(121, 19);
			this.chShowTableHeader.TabIndex = 2;
			// 
			// chUseUnicode
			// 
			this.chUseUnicode.Location = new System.Drawing.Point(0, 0);
			this.chUseUnicode.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.chUseUnicode.Name = "chUseUnicode";
			this.chUseUnicode.Properties.AutoWidth = true;
			this.chUseUnicode.Properties.Caption = "Use &Unicode";
			this.chUseUnicode.Size = new System.Drawing.Size(81, 19);
			this.chUseUnicode.TabIndex = 1;
			// 
			// gbSplitting
			// 
			this.gbSplitting.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.gbSplitting.Controls.Add(this.tlpDelimiter);
			this.gbSplitting.Location = new System.Drawing.Point(175, 0);
			this.gbSplitting.Margin = new System.Windows.Forms.Padding(48, 0, 0, 0);
			this.gbSplitting.Name = "gbSplitting";
			this.gbSplitting.Padding = new System.Windows.Forms.Padding(8);
			this.tlpTopPanel.SetRowSpan(this.gbSplitting, 4);
			this.gbSplitting.Size = new System.Drawing.Size(180, 139);
			this.gbSplitting.TabIndex = 9;
			this.gbSplitting.Text = "Field separator";
			// 
			// tlpDelimiter
			// 
			this.tlpDelimiter.AutoSize = true;
			this.tlpDelimiter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpDelimiter.ColumnCount = 2;
			this.tlpDelimiter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpDelimiter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpDelimiter.Controls.Add(this.rbTab, 0, 0);
			this.tlpDelimiter.Controls.Add(this.rbSpace, 0, 1);
			this.tlpDelimiter.Controls.Add(this.rbComma, 0, 2);
			this.tlpDelimiter.Controls.Add(this.rbCustomDelimiter, 0, 3);
			this.tlpDelimiter.Controls.Add(this.edDelimiter, 1, 3);
			this.tlpDelimiter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpDelimiter.Location = new System.Drawing.Point(10, 28);
			this.tlpDelimiter.Margin = new System.Windows.Forms.Padding(0);
			this.tlpDelimiter.Name = "tlpDelimiter";
			this.tlpDelimiter.RowCount = 4;
			this.tlpDelimiter.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpDelimiter.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpDelimiter.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpDelimiter.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpDelimiter.Size = new System.Drawing.Size(184, 101);
			this.tlpDelimiter.TabIndex = 12;
			// 
			// rbTab
			// 
			this.rbTab.Location = new System.Drawing.Point(0, 0);
			this.rbTab.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.rbTab.Name = "rbTab";
			this.rbTab.Properties.AutoWidth = true;
			this.rbTab.Properties.Caption = "&Tab";
			this.rbTab.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio9;
			this.rbTab.Properties.RadioGroupIndex = 0;
			this.rbTab.Size = new System.Drawing.Size(40, 19);
			this.rbTab.TabIndex = 13;
			this.rbTab.TabStop = false;
			this.rbTab.CheckedChanged += new System.EventHandler(this.OnDelimiterChanged);
			// 
			// rbSpace
			// 
			this.rbSpace.Location = new System.Drawing.Point(0, 27);
			this.rbSpace.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.rbSpace.Name = "rbSpace";
			this.rbSpace.Properties.AutoWidth = true;
			this.rbSpace.Properties.Caption = "&Space";
			this.rbSpace.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio9;
			this.rbSpace.Properties.RadioGroupIndex = 0;
			this.rbSpace.Size = new System.Drawing.Size(51, 19);
			this.rbSpace.TabIndex = 14;
			this.rbSpace.TabStop = false;
			this.rbSpace.CheckedChanged += new System.EventHandler(this.OnDelimiterChanged);
			// 
			// rbComma
			// 
			this.rbComma.Location = new System.Drawing.Point(0, 54);
			this.rbComma.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.rbComma.Name = "rbComma";
			this.rbComma.Properties.AutoWidth = true;
			this.rbComma.Properties.Caption = "Co&mma";
			this.rbComma.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio9;
			this.rbComma.Properties.RadioGroupIndex = 0;
			this.rbComma.Size = new System.Drawing.Size(57, 19);
			this.rbComma.TabIndex = 15;
			this.rbComma.TabStop = false;
			this.rbComma.CheckedChanged += new System.EventHandler(this.OnDelimiterChanged);
			// 
			// rbCustomDelimiter
			// 
			this.rbCustomDelimiter.Location = new System.Drawing.Point(0, 81);
			this.rbCustomDelimiter.Margin = new System.Windows.Forms.Padding(0, 0, 61, 0);
			this.rbCustomDelimiter.Name = "rbCustomDelimiter";
			this.rbCustomDelimiter.Properties.AutoWidth = true;
			this.rbCustomDelimiter.Properties.Caption = "&Custom";
			this.rbCustomDelimiter.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio9;
			this.rbCustomDelimiter.Properties.RadioGroupIndex = 0;
			this.rbCustomDelimiter.Size = new System.Drawing.Size(58, 19);
			this.rbCustomDelimiter.TabIndex = 15;
			this.rbCustomDelimiter.TabStop = false;
			this.rbCustomDelimiter.CheckedChanged += new System.EventHandler(this.OnDelimiterChanged);
			// 
			// edDelimiter
			// 
			this.edDelimiter.Location = new System.Drawing.Point(146, 81);
			this.edDelimiter.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this.edDelimiter.Name = "edDelimiter";
			this.edDelimiter.Properties.MaxLength = 1;
			this.edDelimiter.Size = new System.Drawing.Size(38, 20);
			this.edDelimiter.TabIndex = 16;
			this.edDelimiter.TextChanged += new System.EventHandler(this.OnDelimiterChanged);
			// 
			// tlpTopPanel
			// 
			this.tlpTopPanel.AutoSize = true;
			this.tlpTopPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpTopPanel.ColumnCount = 3;
			this.tlpTopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpTopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpTopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpTopPanel.Controls.Add(this.lbQuoteString, 0, 2);
			this.tlpTopPanel.Controls.Add(this.gbSplitting, 2, 0);
			this.tlpTopPanel.Controls.Add(this.edQuoteString, 1, 2);
			this.tlpTopPanel.Controls.Add(this.chShowTableHeader, 0, 1);
			this.tlpTopPanel.Controls.Add(this.chkForceQuote, 0, 3);
			this.tlpTopPanel.Controls.Add(this.chUseUnicode, 0, 0);
			this.tlpTopPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpTopPanel.Location = new System.Drawing.Point(8, 8);
			this.tlpTopPanel.Margin = new System.Windows.Forms.Padding(0);
			this.tlpTopPanel.Name = "tlpTopPanel";
			this.tlpTopPanel.RowCount = 4;
			this.tlpTopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpTopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpTopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpTopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpTopPanel.Size = new System.Drawing.Size(513, 284);
			this.tlpTopPanel.TabIndex = 0;
			// 
			// CsvOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpTopPanel);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "CsvOptionsPage";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(529, 300);
			((System.ComponentModel.ISupportInitialize)(this.chkForceQuote.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkForceQuote)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edQuoteString.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edQuoteString)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chShowTableHeader.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chShowTableHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chUseUnicode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chUseUnicode)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gbSplitting)).EndInit();
			this.gbSplitting.ResumeLayout(false);
			this.gbSplitting.PerformLayout();
			this.tlpDelimiter.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.rbTab.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbTab)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSpace.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSpace)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbComma.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbComma)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbCustomDelimiter.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbCustomDelimiter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edDelimiter.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edDelimiter)).EndInit();
			this.tlpTopPanel.ResumeLayout(false);
			this.tlpTopPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private void LocalizeComponent()
		{
			this.lbQuoteString.Text = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_lbQuoteString_Text;
			this.gbSplitting.Text = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_gbSplitting_Text;
			this.chShowTableHeader.Properties.Caption = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_chShowTableHeader_Properties_Caption;
			this.chUseUnicode.Properties.Caption = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_chUseUnicode_Properties_Caption;
			this.rbTab.Properties.Caption = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_rbTab_Properties_Caption;
			this.rbSpace.Properties.Caption = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_rbSpace_Properties_Caption;
			this.rbComma.Properties.Caption = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_rbComma_Properties_Caption;
			this.rbCustomDelimiter.Properties.Caption = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_rbCustomDelimiter_Properties_Caption;
			this.chkForceQuote.Properties.Caption = Devart.SytaTor.DataExportImportRes.CsvOptionsPage_chkForceQuote_Properties_Caption;
		}

		/// <summary>
		/// Handles CheckedChanged of all four separator options and TextChanged of the custom box,
		/// so the box is disabled whenever a fixed separator is chosen.
		/// </summary>
		private void OnDelimiterChanged(object sender, EventArgs e)
		{
			this.edDelimiter.Enabled = this.rbCustomDelimiter.Checked;
		}
	}
}
