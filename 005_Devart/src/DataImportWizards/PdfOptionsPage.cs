/*
 * A PDF export options page: saving reads the export's PdfOptions from the wizard and writes the
 * table style with the entered border width, and loading fills the page from that table style.
 */
namespace DataImportWizards
{
    using System.Windows.Forms;
    using Devart.SytaTor.DataExport.Pdf;
    using Devart.SytaTor.Wizards;
    using Devart.Shell;

    internal class PdfOptionsPage : GraphicsBaseOptionsPage
    {
        public PdfOptionsPage(IWizard wizard) : base(wizard)
        {
            this.InitializeComponent();
        }

        public override void SaveState()
        {
            base.SaveState();
            // Both casts throw InvalidCastException unless the wizard is a DataExportWizard whose
            // format options are PdfOptions.
            PdfOptions options = (PdfOptions)((DataExportWizard)base.Wizard).Export.FormatOptions;
            // The cast to int truncates the edit's decimal value, so 2.7 is saved as 2.
            this.SaveToStyle<int>(options.TableStyle, (int)this.BorderWidthEdit.Value);
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            PdfOptions PdfOptions = (PdfOptions)((DataExportWizard)base.Wizard).Export.FormatOptions;
            this.LoadFromStyle<int>(PdfOptions.TableStyle);
            this.BorderWidthEdit.Value = (decimal)PdfOptions.TableStyle.LineWidth;
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            this.Preview.Location = new System.Drawing.Point(10, 28);
            this.Preview.Size = new System.Drawing.Size(482, 0);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "PdfOptionsPage";
            this.Size = new System.Drawing.Size(495, 268);
            base.ResumeLayout(false);
        }
    }
}
