namespace ActivationUI
{
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class ActivationControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbInfo = new DevExpress.XtraEditors.LabelControl();
            this.lbTitle = new DevExpress.XtraEditors.LabelControl();
            this.tlpLayout = new TableLayoutPanel();
            this.edSerialNumber = new DevExpress.XtraEditors.MemoEdit();
            this.lbHowToActivate = new DevExpress.XtraEditors.LabelControl();
            this.btnPaste = new DevExpress.XtraEditors.SimpleButton();
            this.tlpLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edSerialNumber.Properties)).BeginInit();
            this.SuspendLayout();           
            // 
            // lbInfo
            // 
            this.lbInfo.AllowHtmlString = true;
            this.lbInfo.Appearance.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lbInfo.Appearance.Options.UseFont = true;
            this.lbInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tlpLayout.SetColumnSpan(this.lbInfo, 2);
            this.lbInfo.Location = new Point(0, 29);
            this.lbInfo.Margin = new Padding(0, 0, 0, 30);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new Size(328, 32);
            this.lbInfo.TabIndex = 0;
            this.lbInfo.Text = "The <b>activation key</b> was sent to the email address specified upon registration.";
            // 
            // lbTitle
            // 
            this.lbTitle.Appearance.Font = new Font("Tahoma", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lbTitle.Appearance.Options.UseFont = true;
            this.tlpLayout.SetColumnSpan(this.lbTitle, 2);
            this.lbTitle.Location = new Point(0, 0);
            this.lbTitle.Margin = new Padding(0, 0, 0, 4);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new Size(232, 25);
            this.lbTitle.TabIndex = 1;
            this.lbTitle.Text = "Enter your activation key";
            // 
            // tlpLayout
            // 
            this.tlpLayout.AutoSize = true;
            this.tlpLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpLayout.ColumnCount = 2;
            this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 156F));
            this.tlpLayout.Controls.Add(this.lbTitle, 0, 0);
            this.tlpLayout.Controls.Add(this.lbInfo, 0, 1);
            this.tlpLayout.Controls.Add(this.edSerialNumber, 0, 2);
            this.tlpLayout.Controls.Add(this.lbHowToActivate, 1, 3);
            this.tlpLayout.Controls.Add(this.btnPaste, 0, 3);
            this.tlpLayout.Dock = DockStyle.Top;
            this.tlpLayout.Location = new Point(0, 0);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 4;
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.Size = new Size(328, 224);
            this.tlpLayout.TabIndex = 2;
            // 
            // edSerialNumber
            // 
            this.tlpLayout.SetColumnSpan(this.edSerialNumber, 2);
            this.edSerialNumber.Dock = DockStyle.Fill;
            this.edSerialNumber.Location = new Point(0, 91);
            this.edSerialNumber.Margin = new Padding(0);
            this.edSerialNumber.Name = "edSerialNumber";
            this.edSerialNumber.Properties.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.edSerialNumber.Properties.Appearance.Options.UseFont = true;
            this.edSerialNumber.Properties.ScrollBars = ScrollBars.None;
            this.edSerialNumber.Size = new Size(328, 86);
            this.edSerialNumber.TabIndex = 2;
            this.edSerialNumber.EditValueChanged += new System.EventHandler(this.edSerialNumber_EditValueChanged);
            // 
            // lbHowToActivate
            // 
            this.lbHowToActivate.AllowHtmlString = true;
            this.lbHowToActivate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.lbHowToActivate.Appearance.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lbHowToActivate.Appearance.Options.UseFont = true;
            this.lbHowToActivate.Cursor = Cursors.Hand;
            this.lbHowToActivate.Location = new Point(234, 188);
            this.lbHowToActivate.Margin = new Padding(0, 8, 0, 16);
            this.lbHowToActivate.Name = "lbHowToActivate";
            this.lbHowToActivate.Size = new Size(94, 16);
            this.lbHowToActivate.TabIndex = 3;
            this.lbHowToActivate.Text = "<href>How to activate?</href>";
            this.lbHowToActivate.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.lbHowToActivate_HyperlinkClick);
            // 
            // btnPaste
            // 
            this.btnPaste.Location = new Point(0, 185);
            this.btnPaste.Margin = new Padding(0, 8, 0, 16);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.Size = new Size(75, 23);
            this.btnPaste.TabIndex = 4;
            this.btnPaste.Text = "&Paste";
            this.btnPaste.Click += new System.EventHandler(this.edPaste_Click);
            // 
            // ActivationControl
            // 
            this.Controls.Add(this.tlpLayout);
            this.Name = "ActivationControl";
            this.Size = new Size(328, 231);
            this.tlpLayout.ResumeLayout(false);
            this.tlpLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edSerialNumber.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl lbInfo;
        private DevExpress.XtraEditors.LabelControl lbTitle;
        private TableLayoutPanel tlpLayout;
        private DevExpress.XtraEditors.MemoEdit edSerialNumber;
        private DevExpress.XtraEditors.LabelControl lbHowToActivate;
        private DevExpress.XtraEditors.SimpleButton btnPaste;
    }
}
