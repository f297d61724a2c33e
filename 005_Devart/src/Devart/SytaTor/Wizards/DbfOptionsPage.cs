/*
 * A wizard page for DBF export that lets the user choose a decimal scale and a text code page, and
 * copies both to and from the wizard's DbfOptions. The constructor builds a sorted list of system
 * encodings and adds combo items in that same order, so a combo index is also an index into the
 * list. LoadStateInternal puts the options into the controls, and SaveState reads them back
 * through that shared index.
 */
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Dbf;
using Devart.Shell.Wizards;

namespace Devart.SytaTor.Wizards
{
internal class DbfOptionsPage : WizardPage
{
	private DevExpress.XtraEditors.LabelControl lbScale;
	private DevExpress.XtraEditors.LabelControl lbDescription;
	private DevExpress.XtraEditors.LabelControl lbEncoding;
	private DevExpress.XtraEditors.ComboBoxEdit cbEncoding;
	private TableLayoutPanel tableLayoutPanel;
	private DevExpress.XtraEditors.SpinEdit edScale;
	private System.Collections.Generic.List<EncodingInfo> encodings;

	public DbfOptionsPage(Devart.Shell.IWizard wizard) : base(wizard)
	{
		InitializeComponent();
		InitializeStrings();
		encodings = new System.Collections.Generic.List<EncodingInfo>();
		// Skips the five Unicode encodings (UTF-16 in both byte orders, UTF-7, UTF-8 and UTF-32),
		// so only code-page encodings are offered.
		foreach (var info in Encoding.GetEncodings())
		{
			if (info.CodePage != Encoding.BigEndianUnicode.CodePage &&
				info.CodePage != Encoding.UTF7.CodePage &&
				info.CodePage != Encoding.UTF8.CodePage &&
				info.CodePage != Encoding.UTF32.CodePage &&
				info.CodePage != Encoding.Unicode.CodePage)
				encodings.Add(info);
		}
		// The list is sorted before the combo is filled, so combo index i and encodings[i] refer
		// to the same encoding.
		encodings.Sort((e1, e2) => e1.DisplayName.CompareTo(e2.DisplayName));
		foreach (EncodingInfo info in encodings)
		{
			cbEncoding.Properties.Items.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} - Codepage {1}", 
				info.DisplayName, info.CodePage));
			// Preselects the system default code page. If that code page was filtered out above,
			// nothing is preselected here.
			if (info.CodePage == System.Text.Encoding.Default.CodePage)
				cbEncoding.SelectedIndex = cbEncoding.Properties.Items.Count - 1;
		}
	}

	public override void SaveState()
	{
		base.SaveState();
		DbfOptions options = (DbfOptions)((DataExportWizard)Wizard).Export.FormatOptions;
		// InitializeComponent limits edScale to whole numbers with a maximum of 18, so the value
		// fits in a byte.
		options.Scale = (byte)edScale.Value;
		// If nothing is selected (SelectedIndex is -1), the current encoding is kept.
		if (cbEncoding.SelectedIndex >= 0)
			options.Encoding = Encoding.GetEncoding(encodings[cbEncoding.SelectedIndex].CodePage);
	}

	protected override void LoadStateInternal(bool reload)
	{
		base.LoadStateInternal(reload);
		DbfOptions options = (DbfOptions)((DataExportWizard)Wizard).Export.FormatOptions;
		edScale.Value = options.Scale;
		// If the saved code page is not in the list (for example UTF-8), the current selection is
		// left unchanged. If a code page appears more than once, the last match is selected.
		for (var i = 0; i < encodings.Count; i++)
			if (encodings[i].CodePage == options.Encoding.CodePage)
				cbEncoding.SelectedIndex = i;
	}

	private void InitializeComponent()
	{
		this.lbScale = new DevExpress.XtraEditors.LabelControl();
		this.lbDescription = new DevExpress.XtraEditors.LabelControl();
		this.edScale = new DevExpress.XtraEditors.SpinEdit();
		this.cbEncoding = new DevExpress.XtraEditors.ComboBoxEdit();
		this.lbEncoding = new DevExpress.XtraEditors.LabelControl();
		this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
		((System.ComponentModel.ISupportInitialize)(this.edScale.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.edScale)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.cbEncoding.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.cbEncoding)).BeginInit();
		this.tableLayoutPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// lbScale
		// 
		this.lbScale.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
		this.lbScale.Size = new System.Drawing.Size(67, 13);
		this.lbScale.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.lbScale.Location = new System.Drawing.Point(0, 32);
		this.lbScale.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
		this.lbScale.Name = "lbScale";
		this.lbScale.TabIndex = 1;
		this.lbScale.Text = "Decimal &scale:";
		// 
		// lbDescription
		// 
		this.lbDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
		this.lbDescription.Size = new System.Drawing.Size(311, 13);
		this.lbDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
		this.tableLayoutPanel.SetColumnSpan(this.lbDescription, 2);
		this.lbDescription.Location = new System.Drawing.Point(0, 0);
		this.lbDescription.Margin = new System.Windows.Forms.Padding(0, 0, 0, 16);
		this.lbDescription.Name = "lbDescription";
		this.lbDescription.TabIndex = 0;
		this.lbDescription.Text = "Specify the number of digits after the decimal point from 0 to 18.";
		// 
		// edScale
		// 
		this.edScale.EditValue = new decimal(new int[] {
			2,
			0,
			0,
			0});
		this.edScale.Location = new System.Drawing.Point(75, 29);
		this.edScale.Margin = new System.Windows.Forms.Padding(0);
		this.edScale.Name = "edScale";
		this.edScale.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton()});
		this.edScale.Properties.IsFloatValue = false;
		this.edScale.Properties.Mask.EditMask = "N00";
		this.edScale.Properties.MaxValue = new decimal(new int[] {
			18,
			0,
			0,
			0});
		this.edScale.Size = new System.Drawing.Size(74, 20);
		this.edScale.TabIndex = 2;
		// 
		// cbEncoding
		// 
		this.cbEncoding.Location = new System.Drawing.Point(75, 57);
		this.cbEncoding.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
		this.cbEncoding.Name = "cbEncoding";
		this.cbEncoding.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbEncoding.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
		this.cbEncoding.Size = new System.Drawing.Size(236, 20);
		this.cbEncoding.TabIndex = 3;
		// 
		// lbEncoding
		// 
		this.lbEncoding.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
		this.lbEncoding.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
		this.lbEncoding.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
		this.lbEncoding.Location = new System.Drawing.Point(0, 60);
		this.lbEncoding.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
		this.lbEncoding.Name = "lbEncoding";
		this.lbEncoding.TabIndex = 2;
		this.lbEncoding.Text = "&Encoding:";
		this.lbEncoding.Size = new System.Drawing.Size(47, 13);
		// 
		// tableLayoutPanel
		// 
		this.tableLayoutPanel.ColumnCount = 2;
		this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanel.Controls.Add(this.lbEncoding, 0, 2);
		this.tableLayoutPanel.Controls.Add(this.lbDescription, 0, 0);
		this.tableLayoutPanel.Controls.Add(this.cbEncoding, 1, 2);
		this.tableLayoutPanel.Controls.Add(this.edScale, 1, 1);
		this.tableLayoutPanel.Controls.Add(this.lbScale, 0, 1);
		this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel.Location = new System.Drawing.Point(8, 8);
		this.tableLayoutPanel.Name = "tableLayoutPanel";
		this.tableLayoutPanel.RowCount = 3;
		this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel.Size = new System.Drawing.Size(479, 127);
		this.tableLayoutPanel.TabIndex = 4;
		// 
		// DbfOptionsPage
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanel);
		this.Location = new System.Drawing.Point(0, 0);
		this.Name = "DbfOptionsPage";
		this.Padding = new System.Windows.Forms.Padding(8);
		this.Size = new System.Drawing.Size(495, 143);
		((System.ComponentModel.ISupportInitialize)(this.edScale.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.edScale)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.cbEncoding.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.cbEncoding)).EndInit();
		this.tableLayoutPanel.ResumeLayout(false);
		this.tableLayoutPanel.PerformLayout();
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Must run after InitializeComponent, because it replaces the literal label texts set there
	/// with resource strings.
	/// </summary>
	private void InitializeStrings()
	{
		this.lbDescription.Text = Devart.SytaTor.DataExportImportRes.DbfOptionsPage_lbDescription_Text;
		this.lbEncoding.Text = Devart.SytaTor.DataExportImportRes.DbfOptionsPage_lbEncoding_Text;
		this.lbScale.Text = Devart.SytaTor.DataExportImportRes.DbfOptionsPage_lbScale_Text;
	}
}
}
