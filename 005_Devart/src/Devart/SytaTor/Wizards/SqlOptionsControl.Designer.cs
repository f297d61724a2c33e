using System;
using System.Windows.Forms;
using System.Drawing;
using Devart.Shell;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.Wizards
{
    partial class SqlOptionsControl
    {
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbMode = new DevExpress.XtraEditors.LabelControl();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.chkDatabasePrefix = new DevExpress.XtraEditors.CheckEdit();
            this.tlpTableName = new System.Windows.Forms.TableLayoutPanel();
            this.edTableName = new DevExpress.XtraEditors.TextEdit();
            this.lbTableName = new DevExpress.XtraEditors.LabelControl();
            this.pnMode = new DevExpress.XtraEditors.GroupControl();
            this.tlpMode = new System.Windows.Forms.TableLayoutPanel();
            this.lbMerge = new DevExpress.XtraEditors.LabelControl();
            this.rbMerge = new DevExpress.XtraEditors.CheckEdit();
            this.lbDelete = new DevExpress.XtraEditors.LabelControl();
            this.rbDelete = new DevExpress.XtraEditors.CheckEdit();
            this.lbUpdate = new DevExpress.XtraEditors.LabelControl();
            this.rbUpdate = new DevExpress.XtraEditors.CheckEdit();
            this.lbInsert = new DevExpress.XtraEditors.LabelControl();
            this.rbInsert = new DevExpress.XtraEditors.CheckEdit();
            this.tlpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkDatabasePrefix)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkDatabasePrefix.Properties)).BeginInit();
            this.tlpTableName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edTableName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTableName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnMode)).BeginInit();
            this.pnMode.SuspendLayout();
            this.tlpMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbMerge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbMerge.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbDelete)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbDelete.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbUpdate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbUpdate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbInsert)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbInsert.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lbMode
            // 
            this.lbMode.Location = new System.Drawing.Point(24, 268);
            this.lbMode.Name = "lbMode";
            this.lbMode.Size = new System.Drawing.Size(0, 13);
            this.lbMode.TabIndex = 12;
            // 
            // tlpMain
            // 
            this.tlpMain.AutoSize = true;
            this.tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.Controls.Add(this.tlpTableName, 0, 0);
            this.tlpMain.Controls.Add(this.pnMode, 0, 2);
            this.tlpMain.Controls.Add(this.chkDatabasePrefix, 0, 1);
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.Size = new System.Drawing.Size(584, 265);
            this.tlpMain.TabIndex = 14;
            // 
            // chkDatabasePrefix
            // 
            this.chkDatabasePrefix.Location = new System.Drawing.Point(0, 28);
            this.chkDatabasePrefix.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.chkDatabasePrefix.Name = "chkDatabasePrefix";
            this.chkDatabasePrefix.Properties.AutoWidth = true;
            this.chkDatabasePrefix.Properties.Caption = "Include &database name in script";
            this.chkDatabasePrefix.Size = new System.Drawing.Size(174, 19);
            this.chkDatabasePrefix.TabIndex = 17;
            // 
            // tlpTableName
            // 
            this.tlpTableName.AutoSize = true;
            this.tlpTableName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpTableName.ColumnCount = 3;
            this.tlpTableName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTableName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTableName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpTableName.Controls.Add(this.edTableName, 1, 0);
            this.tlpTableName.Controls.Add(this.lbTableName, 0, 0);
            this.tlpTableName.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpTableName.Location = new System.Drawing.Point(0, 0);
            this.tlpTableName.Margin = new System.Windows.Forms.Padding(0);
            this.tlpTableName.Name = "tlpTableName";
            this.tlpTableName.RowCount = 1;
            this.tlpTableName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTableName.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpTableName.Size = new System.Drawing.Size(584, 28);
            this.tlpTableName.TabIndex = 15;
            // 
            // edTableName
            // 
            this.edTableName.Location = new System.Drawing.Point(122, 0);
            this.edTableName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.edTableName.Name = "edTableName";
            this.edTableName.Size = new System.Drawing.Size(146, 20);
            this.edTableName.TabIndex = 2;
            // 
            // lbTableName
            // 
            this.lbTableName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbTableName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbTableName.Location = new System.Drawing.Point(4, 0);
            this.lbTableName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.lbTableName.Name = "lbTableName";
            this.lbTableName.Size = new System.Drawing.Size(114, 20);
            this.lbTableName.TabIndex = 3;
            this.lbTableName.Text = "Destination &table name:";
            // 
            // pnMode
            // 
            this.pnMode.AutoSize = true;
            this.pnMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnMode.Controls.Add(this.tlpMode);
            this.pnMode.Location = new System.Drawing.Point(0, 55);
            this.pnMode.Margin = new System.Windows.Forms.Padding(0, 0, 64, 0);
            this.pnMode.MaximumSize = new System.Drawing.Size(520, 0);
            this.pnMode.MinimumSize = new System.Drawing.Size(520, 0);
            this.pnMode.Name = "pnMode";
            this.pnMode.Padding = new System.Windows.Forms.Padding(8);
            this.pnMode.Size = new System.Drawing.Size(520, 210);
            this.pnMode.TabIndex = 16;
            this.pnMode.Text = "Statement type:";
            // 
            // tlpMode
            // 
            this.tlpMode.AutoSize = true;
            this.tlpMode.ColumnCount = 1;
            this.tlpMode.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMode.Controls.Add(this.lbMerge, 0, 7);
            this.tlpMode.Controls.Add(this.rbMerge, 0, 6);
            this.tlpMode.Controls.Add(this.lbDelete, 0, 5);
            this.tlpMode.Controls.Add(this.rbDelete, 0, 4);
            this.tlpMode.Controls.Add(this.lbUpdate, 0, 3);
            this.tlpMode.Controls.Add(this.rbUpdate, 0, 2);
            this.tlpMode.Controls.Add(this.lbInsert, 0, 1);
            this.tlpMode.Controls.Add(this.rbInsert, 0, 0);
            this.tlpMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpMode.Location = new System.Drawing.Point(10, 28);
            this.tlpMode.MaximumSize = new System.Drawing.Size(500, 172);
            this.tlpMode.Name = "tlpMode";
            this.tlpMode.RowCount = 8;
            this.tlpMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMode.Size = new System.Drawing.Size(500, 172);
            this.tlpMode.TabIndex = 10;
            // 
            // lbMerge
            // 
            this.lbMerge.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbMerge.Location = new System.Drawing.Point(20, 155);
            this.lbMerge.Margin = new System.Windows.Forms.Padding(20, 4, 0, 4);
            this.lbMerge.Name = "lbMerge";
            this.lbMerge.Size = new System.Drawing.Size(0, 13);
            this.lbMerge.TabIndex = 5;
            // 
            // rbMerge
            // 
            this.rbMerge.Location = new System.Drawing.Point(0, 132);
            this.rbMerge.Margin = new System.Windows.Forms.Padding(0);
            this.rbMerge.Name = "rbMerge";
            this.rbMerge.Properties.Caption = "&MERGE";
            this.rbMerge.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.rbMerge.Properties.RadioGroupIndex = 0;
            this.rbMerge.Size = new System.Drawing.Size(162, 19);
            this.rbMerge.TabIndex = 4;
            this.rbMerge.TabStop = false;
            this.rbMerge.CheckedChanged += new System.EventHandler(radioButtonCheckedChanged);
            // 
            // lbDelete
            // 
            this.lbDelete.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbDelete.Location = new System.Drawing.Point(20, 111);
            this.lbDelete.Margin = new System.Windows.Forms.Padding(20, 4, 0, 8);
            this.lbDelete.Name = "lbDelete";
            this.lbDelete.Size = new System.Drawing.Size(0, 13);
            this.lbDelete.TabIndex = 6;
            // 
            // rbDelete
            // 
            this.rbDelete.Location = new System.Drawing.Point(0, 88);
            this.rbDelete.Margin = new System.Windows.Forms.Padding(0);
            this.rbDelete.Name = "rbDelete";
            this.rbDelete.Properties.Caption = "&DELETE";
            this.rbDelete.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.rbDelete.Properties.RadioGroupIndex = 0;
            this.rbDelete.Size = new System.Drawing.Size(162, 19);
            this.rbDelete.TabIndex = 3;
            this.rbDelete.TabStop = false;
            this.rbDelete.CheckedChanged += new System.EventHandler(radioButtonCheckedChanged);
            // 
            // lbUpdate
            // 
            this.lbUpdate.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbUpdate.Location = new System.Drawing.Point(20, 67);
            this.lbUpdate.Margin = new System.Windows.Forms.Padding(20, 4, 0, 8);
            this.lbUpdate.Name = "lbUpdate";
            this.lbUpdate.Size = new System.Drawing.Size(0, 13);
            this.lbUpdate.TabIndex = 7;
            // 
            // rbUpdate
            // 
            this.rbUpdate.EditValue = true;
            this.rbUpdate.Location = new System.Drawing.Point(0, 44);
            this.rbUpdate.Margin = new System.Windows.Forms.Padding(0);
            this.rbUpdate.Name = "rbUpdate";
            this.rbUpdate.Properties.Caption = "&UPDATE";
            this.rbUpdate.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.rbUpdate.Properties.RadioGroupIndex = 0;
            this.rbUpdate.Size = new System.Drawing.Size(162, 19);
            this.rbUpdate.TabIndex = 2;
            this.rbUpdate.CheckedChanged += new System.EventHandler(radioButtonCheckedChanged);
            // 
            // lbInsert
            // 
            this.lbInsert.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbInsert.Location = new System.Drawing.Point(20, 23);
            this.lbInsert.Margin = new System.Windows.Forms.Padding(20, 4, 0, 8);
            this.lbInsert.Name = "lbInsert";
            this.lbInsert.Size = new System.Drawing.Size(0, 13);
            this.lbInsert.TabIndex = 8;
            // 
            // rbInsert
            // 
            this.rbInsert.Location = new System.Drawing.Point(0, 0);
            this.rbInsert.Margin = new System.Windows.Forms.Padding(0);
            this.rbInsert.Name = "rbInsert";
            this.rbInsert.Properties.Caption = "&INSERT";
            this.rbInsert.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.rbInsert.Properties.RadioGroupIndex = 0;
            this.rbInsert.Size = new System.Drawing.Size(162, 19);
            this.rbInsert.TabIndex = 1;
            this.rbInsert.TabStop = false;
            this.rbInsert.CheckedChanged += new System.EventHandler(radioButtonCheckedChanged);
            // 
            // SqlOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpMain);
            this.Controls.Add(this.lbMode);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SqlOptionsControl";
            this.Size = new System.Drawing.Size(584, 268);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkDatabasePrefix.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkDatabasePrefix)).EndInit();
            this.tlpTableName.ResumeLayout(false);
            this.tlpTableName.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edTableName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTableName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnMode)).EndInit();
            this.pnMode.ResumeLayout(false);
            this.pnMode.PerformLayout();
            this.tlpMode.ResumeLayout(false);
            this.tlpMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbMerge.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbMerge)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbDelete.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbDelete)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbUpdate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbUpdate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbInsert.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbInsert)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private LabelControl lbMode;
        private TableLayoutPanel tlpMain;
        private CheckEdit chkDatabasePrefix;
        private TableLayoutPanel tlpTableName;
        private TextEdit edTableName;
        private LabelControl lbTableName;
        private GroupControl pnMode;
        private TableLayoutPanel tlpMode;
        private LabelControl lbMerge;
        private CheckEdit rbMerge;
        private LabelControl lbDelete;
        private CheckEdit rbDelete;
        private LabelControl lbUpdate;
        private CheckEdit rbUpdate;
        private LabelControl lbInsert;
        private CheckEdit rbInsert;
    }
}
