/*
 * Adds a Unicode checkbox to the inherited graphics options page and maps it and the border width
 * to and from the wizard's RTF format options. Both state methods run the base version first, then
 * cast the wizard's format options to RtfOptions.
 */
using DevExpress.XtraEditors;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.DataExport.Rtf;
using Devart.SytaTor.Wizards;
using System.Drawing;

namespace DataImportWizards
{
    internal class RtfOptionsPage : GraphicsBaseOptionsPage
    {
        private CheckEdit chkUseUnicode;

        public RtfOptionsPage(Devart.Shell.IWizard wizard)
          : base(wizard)
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because it overwrites the caption set there.
            this.LocalizeComponent();
        }

        public override void SaveState()
        {
            base.SaveState();
            RtfOptions formatOptions = (RtfOptions) ((DataExportWizard) this.Wizard).Export.FormatOptions;
            formatOptions.UseUnicode = this.chkUseUnicode.Checked;
            // The decimal border width is truncated to a whole number, so 2.7 is saved as 2.
            this.SaveToStyle<float>(formatOptions.TableStyle, (int) this.BorderWidthEdit.Value);
        }

        protected override void LoadStateInternal(bool expandSettings)
        {
            base.LoadStateInternal(expandSettings);
            RtfOptions formatOptions = (RtfOptions) ((DataExportWizard) this.Wizard).Export.FormatOptions;
            this.chkUseUnicode.Checked = formatOptions.UseUnicode;
            this.LoadFromStyle<float>(formatOptions.TableStyle);
            // Assigned after LoadFromStyle, so this is the width the editor ends up showing.
            this.BorderWidthEdit.Value = (decimal) formatOptions.TableStyle.LineWidth;
        }

        /// <summary>
        /// Places the checkbox in column 1, row 1 of the inherited MainLayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkUseUnicode = new CheckEdit();
            ((ISupportInitialize) this.chkUseUnicode).BeginInit();
            ((ISupportInitialize) this.chkUseUnicode.Properties).BeginInit();
            this.SuspendLayout();
            this.chkUseUnicode.Location = new System.Drawing.Point(332, 106);
            this.chkUseUnicode.Margin = new Padding(16, 8, 0, 0);
            this.chkUseUnicode.Name = "chkUseUnicode";
            this.chkUseUnicode.Properties.AutoWidth = true;
            this.chkUseUnicode.Properties.Caption = "Use &Unicode";
            this.chkUseUnicode.Size = new Size(81, 19);
            this.chkUseUnicode.TabIndex = 24;
            this.MainLayout.Controls.Add((Control) this.chkUseUnicode, 1, 1);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = nameof (RtfOptionsPage);
            ((ISupportInitialize) this.chkUseUnicode.Properties).EndInit();
            ((ISupportInitialize) this.chkUseUnicode).EndInit();
            this.ResumeLayout(false);
        }

        private void LocalizeComponent()
        {
            this.chkUseUnicode.Properties.Caption = DataExportImportRes.RtfOptionsPage_chkUseUnicode_Properties_Caption;
        }
    }
}
