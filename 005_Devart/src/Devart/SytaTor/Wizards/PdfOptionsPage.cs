/*
 * Edits the PDF table style in the data export wizard: LoadStateInternal fills the inherited
 * table-style editors and border width from the PDF options, and SaveState writes them back, each
 * after the base page runs.
 */
using Devart.Shell;

using DevExpress.XtraLayout;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Summary description for PdfOptionsPage.
	/// </summary>
	internal class PdfOptionsPage : GraphicsBaseOptionsPage
	{
		public PdfOptionsPage(IWizard wizard) : base(wizard)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public override void SaveState()
		{
			base.SaveState();

			// The cast throws InvalidCastException unless the export's format options are
			// PdfOptions.
			DataExport.Pdf.PdfOptions options = (DataExport.Pdf.PdfOptions)((DataExportWizard)Wizard).Export.FormatOptions;
			SaveTableStyle(options.TableStyle, (int)edBorderWidth.Value);
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);

			DataExport.Pdf.PdfOptions options = (DataExport.Pdf.PdfOptions)((DataExportWizard)Wizard).Export.FormatOptions;
			LoadTableStyle(options.TableStyle);
			edBorderWidth.Value = options.TableStyle.LineWidth;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// tablePreview
			// 
			this.tablePreview.Location = new System.Drawing.Point(10, 28);
			this.tablePreview.Size = new System.Drawing.Size(482, 0);
			// 
			// PdfOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "PdfOptionsPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}
	}
}
