using DevExpress.XtraEditors;
using Devart.SytaTor;
using System.Windows.Forms;

namespace DataImportWizards
{
    partial class AccessOptionsPage
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.edPassword = new TextEdit();
            this.lbPassword = new LabelControl();
            this.lbDescription = new LabelControl();
            this.tlpLayout = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)this.edPassword).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.edPassword.Properties).BeginInit();
            this.tlpLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // edPassword
            // 
            this.edPassword.Location = new System.Drawing.Point(0, 38);
            this.edPassword.Margin = new Padding(4);
            this.edPassword.Name = "edPassword";
            this.edPassword.Properties.MaxLength = 20;
            this.edPassword.Properties.UseSystemPasswordChar = true;
            this.edPassword.Size = new System.Drawing.Size(209, 20);
            this.edPassword.TabIndex = 2;
            this.edPassword.TextChanged += new System.EventHandler(this.edPassword_TextChanged);
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbPassword.Location = new System.Drawing.Point(3, 21);
            this.lbPassword.Margin = new Padding(4);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Padding = new Padding(0, 0, 0, 4);
            this.lbPassword.Size = new System.Drawing.Size(50, 17);
            this.lbPassword.TabIndex = 1;
            this.lbPassword.Text = "P&assword:";
            // 
            // lbDescription
            // 
            this.lbDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbDescription.Location = new System.Drawing.Point(3, 0);
            this.lbDescription.Margin = new Padding(4);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Padding = new Padding(0, 0, 0, 8);
            this.lbDescription.Size = new System.Drawing.Size(364, 21);
            this.lbDescription.TabIndex = 0;
            this.lbDescription.Text = "Specify a database security password to create Microsoft Access database.";
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 1;
            this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpLayout.Controls.Add(this.edPassword, 0, 2);
            this.tlpLayout.Controls.Add(this.lbPassword, 0, 1);
            this.tlpLayout.Controls.Add(this.lbDescription, 0, 0);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(8, 8);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 3;
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpLayout.Size = new System.Drawing.Size(432, 190);
            this.tlpLayout.TabIndex = 3;
            // 
            // AccessOptionsPage
            // 
            this.Controls.Add(this.tlpLayout);
            this.Name = "AccessOptionsPage";
            this.Padding = new Padding(8);
            this.Size = new System.Drawing.Size(448, 206);
            ((System.ComponentModel.ISupportInitialize)this.edPassword.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.edPassword).EndInit();
            this.tlpLayout.ResumeLayout(false);
            this.tlpLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private void InitializeResources() {
			this.lbPassword.Text = DataExportImportRes.AccessOptionsPage_lbPassword_Text;
			this.lbDescription.Text = DataExportImportRes.AccessOptionsPage_lbDescription_Text;
		}

        private TextEdit edPassword;
        private LabelControl lbPassword;
        private LabelControl lbDescription;
        private TableLayoutPanel tlpLayout;

	}
}
