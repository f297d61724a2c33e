using Devart.SytaTor;
using DevExpress.XtraEditors;

namespace DataImportWizards
{
    internal partial class XmlOptionsPage
    {
        private CheckEdit chUseUnicode;
        private System.Windows.Forms.TableLayoutPanel tlpLayout;
        private LabelControl lbComment;
        private void InitializeComponent()
        {
            chUseUnicode = new CheckEdit();
            lbComment = new LabelControl();
            tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)chUseUnicode).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chUseUnicode.Properties).BeginInit();
            tlpLayout.SuspendLayout();
            SuspendLayout();
            chUseUnicode.Location = new System.Drawing.Point(16, 29);
            chUseUnicode.Margin = new System.Windows.Forms.Padding(16, 0, 0, 8);
            chUseUnicode.Name = "chUseUnicode";
            chUseUnicode.Properties.AutoWidth = true;
            chUseUnicode.Properties.Caption = "Use &Unicode";
            chUseUnicode.Size = new System.Drawing.Size(81, 19);
            chUseUnicode.TabIndex = 1;
            lbComment.AutoSizeMode = LabelAutoSizeMode.Vertical;
            lbComment.Location = new System.Drawing.Point(0, 0);
            lbComment.Margin = new System.Windows.Forms.Padding(0, 0, 0, 16);
            lbComment.Name = "lbComment";
            lbComment.Size = new System.Drawing.Size(241, 13);
            lbComment.TabIndex = 0;
            lbComment.Text = "Specify format options for data export to XML file.";
            tlpLayout.ColumnCount = 1;
            tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpLayout.Controls.Add(lbComment, 0, 0);
            tlpLayout.Controls.Add(chUseUnicode, 0, 1);
            tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpLayout.Location = new System.Drawing.Point(8, 8);
            tlpLayout.Name = "tlpLayout";
            tlpLayout.RowCount = 3;
            tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpLayout.Size = new System.Drawing.Size(479, 252);
            tlpLayout.TabIndex = 3;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tlpLayout);
            Location = new System.Drawing.Point(0, 0);
            Name = "XmlOptionsPage";
            Padding = new System.Windows.Forms.Padding(8);
            Size = new System.Drawing.Size(495, 268);
            ((System.ComponentModel.ISupportInitialize)chUseUnicode.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)chUseUnicode).EndInit();
            tlpLayout.ResumeLayout(false);
            tlpLayout.PerformLayout();
            ResumeLayout(false);
        }

        private void InitializeCustomComponent()
        {
            lbComment.Text = DataExportImportRes.XmlOptionsPage_lbComment_Text;
            chUseUnicode.Properties.Caption = DataExportImportRes.XmlOptionsPage_chUseUnicode_Properties_Caption;
        }
    }
}
