namespace ManualActivationUI
{
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class ManualActivationControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManualActivationControl));
            this.tlpLayout = new TableLayoutPanel();
            this.lbStep1 = new DevExpress.XtraEditors.LabelControl();
            this.edActivationRequest = new DevExpress.XtraEditors.MemoEdit();
            this.lbStep2 = new DevExpress.XtraEditors.LabelControl();
            this.btCopy = new DevExpress.XtraEditors.SimpleButton();
            this.btSave = new DevExpress.XtraEditors.SimpleButton();
            this.btLoad = new DevExpress.XtraEditors.SimpleButton();
            this.tlpLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edActivationRequest.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpLayout
            // 
            this.tlpLayout.AutoSize = true;
            this.tlpLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpLayout.ColumnCount = 2;
            this.tlpLayout.ColumnStyles.Add(new ColumnStyle());
            this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpLayout.Controls.Add(this.lbStep1, 0, 0);
            this.tlpLayout.Controls.Add(this.edActivationRequest, 0, 1);
            this.tlpLayout.Controls.Add(this.lbStep2, 0, 3);
            this.tlpLayout.Controls.Add(this.btCopy, 0, 2);
            this.tlpLayout.Controls.Add(this.btSave, 1, 2);
            this.tlpLayout.Controls.Add(this.btLoad, 0, 4);
            this.tlpLayout.Dock = DockStyle.Top;
            this.tlpLayout.Location = new Point(0, 0);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 5;
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpLayout.Size = new Size(320, 267);
            this.tlpLayout.TabIndex = 0;
            // 
            // lbStep1
            // 
            this.lbStep1.AllowHtmlString = true;
            this.lbStep1.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.lbStep1.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lbStep1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tlpLayout.SetColumnSpan(this.lbStep1, 2);
            this.lbStep1.Cursor = Cursors.Hand;
            this.lbStep1.Location = new Point(0, 0);
            this.lbStep1.Margin = new Padding(0, 0, 0, 8);
            this.lbStep1.Name = "lbStep1";
            this.lbStep1.Size = new Size(320, 26);
            this.lbStep1.TabIndex = 0;
            this.lbStep1.Text = "Copy the text in the box below and paste it into the <href=http://www.vendor.example/acti" +
    "vate-product.html>http://www.vendor.example/activate-product.html</href>";
            this.lbStep1.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.lbStep1_HyperlinkClick);
            // 
            // edActivationRequest
            // 
            this.tlpLayout.SetColumnSpan(this.edActivationRequest, 2);
            this.edActivationRequest.Dock = DockStyle.Fill;
            this.edActivationRequest.Location = new Point(0, 34);
            this.edActivationRequest.Margin = new Padding(0, 0, 0, 8);
            this.edActivationRequest.Name = "edActivationRequest";
            this.edActivationRequest.Properties.ReadOnly = true;
            this.edActivationRequest.Size = new Size(320, 130);
            this.edActivationRequest.TabIndex = 1;
            this.edActivationRequest.UseOptimizedRendering = true;
            // 
            // lbStep2
            // 
            this.lbStep2.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.lbStep2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.tlpLayout.SetColumnSpan(this.lbStep2, 2);
            this.lbStep2.Location = new Point(0, 223);
            this.lbStep2.Margin = new Padding(0, 32, 0, 8);
            this.lbStep2.Name = "lbStep2";
            this.lbStep2.Size = new Size(320, 13);
            this.lbStep2.TabIndex = 0;
            this.lbStep2.Text = "Upload the license file that you got on the Manual Activation Page.";
            // 
            // btCopy
            // 
            this.btCopy.Location = new Point(0, 168);
            this.btCopy.Margin = new Padding(0, 0, 4, 0);
            this.btCopy.Name = "btCopy";
            this.btCopy.Size = new Size(120, 23);
            this.btCopy.TabIndex = 2;
            this.btCopy.Text = "Copy &To Clipboard";
            this.btCopy.ToolTip = "Copy activation request to clipboard";
            this.btCopy.Click += new System.EventHandler(this.btCopy_Click);
            // 
            // btSave
            // 
            this.btSave.Location = new Point(124, 168);
            this.btSave.Margin = new Padding(0, 0, 0, 0);
            this.btSave.Name = "btSave";
            this.btSave.Size = new Size(120, 23);
            this.btSave.TabIndex = 2;
            this.btSave.Text = "&Save To File...";
            this.btSave.ToolTip = "Save activation request to file";
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btLoad
            // 
            this.btLoad.Location = new Point(0, 244);
            this.btLoad.Margin = new Padding(0, 0, 4, 0);
            this.btLoad.Name = "btLoad";
            this.btLoad.Size = new Size(120, 23);
            this.btLoad.TabIndex = 2;
            this.btLoad.Text = "&Load License...";
            this.btLoad.ToolTip = "Load license from file";
            this.btLoad.Click += new System.EventHandler(this.btLoad_Click);
            // 
            // ManualActivationControl
            // 
            this.Controls.Add(this.tlpLayout);
            this.Name = "ManualActivationControl";
            this.Size = new Size(320, 273);
            this.tlpLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.edActivationRequest.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tlpLayout;
        private DevExpress.XtraEditors.LabelControl lbStep1;
        private DevExpress.XtraEditors.MemoEdit edActivationRequest;
        private DevExpress.XtraEditors.LabelControl lbStep2;
        private DevExpress.XtraEditors.SimpleButton btCopy;
        private DevExpress.XtraEditors.SimpleButton btSave;
        private DevExpress.XtraEditors.SimpleButton btLoad;
    }
}
