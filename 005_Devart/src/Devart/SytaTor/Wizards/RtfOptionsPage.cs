/*
 * Edits RTF export options in the data export wizard. It adds a Unicode check box to the inherited
 * table-style page. Loading and saving first let the base page run, then copy the Unicode flag and
 * the table style between the controls and RtfOptions.
 */
using System.Windows.Forms;

using Devart.Shell;

using DevExpress.XtraEditors;


namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Summary description for RtfOptionsPage.
	/// </summary>
	internal class RtfOptionsPage : GraphicsBaseOptionsPage
	{
		private CheckEdit chkUseUnicode;

		public RtfOptionsPage(IWizard wizard) : base(wizard)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, which creates the check box; it replaces the
			// designer caption with the localized resource string.
			InitializeLocalization();
		}

		public override void SaveState()
		{
			base.SaveState();

			DataExport.Rtf.RtfOptions options = (DataExport.Rtf.RtfOptions)((DataExportWizard)Wizard).Export.FormatOptions;
			options.UseUnicode = chkUseUnicode.Checked;

			// The border width editor's value is cast to int, so any fractional part is dropped.
			SaveTableStyle(options.TableStyle, (int)edBorderWidth.Value);
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);

			DataExport.Rtf.RtfOptions options = (DataExport.Rtf.RtfOptions)((DataExportWizard)Wizard).Export.FormatOptions;
			chkUseUnicode.Checked = options.UseUnicode;

			LoadTableStyle(options.TableStyle);
			// LineWidth is converted to decimal so it can be assigned to the editor's Value.
			edBorderWidth.Value = (decimal)options.TableStyle.LineWidth;
		}

		private void InitializeComponent()
		{
			this.chkUseUnicode = new DevExpress.XtraEditors.CheckEdit();
			((System.ComponentModel.ISupportInitialize)(this.chkUseUnicode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUseUnicode.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// chkUseUnicode
			// 
			this.chkUseUnicode.Location = new System.Drawing.Point(332, 106);
			this.chkUseUnicode.Margin = new System.Windows.Forms.Padding(16, 8, 0, 0);
			this.chkUseUnicode.Name = "chkUseUnicode";
			this.chkUseUnicode.Properties.AutoWidth = true;
			this.chkUseUnicode.Properties.Caption = "Use &Unicode";
			this.chkUseUnicode.Size = new System.Drawing.Size(81, 19);
			this.chkUseUnicode.TabIndex = 24;
			this.tlpLayout.Controls.Add(this.chkUseUnicode, 1, 1);
			// 
			// RtfOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "RtfOptionsPage";
			((System.ComponentModel.ISupportInitialize)(this.chkUseUnicode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUseUnicode)).EndInit();
			this.ResumeLayout(false);
		}

		private void InitializeLocalization()
		{
			chkUseUnicode.Properties.Caption = Devart.SytaTor.DataExportImportRes.RtfOptionsPage_chkUseUnicode_Properties_Caption;
		}
	}
}
