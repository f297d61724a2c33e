using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Devart.SytaTor;

namespace DataImportWizards
{
    partial class XmlOptionsControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tlpOptions = new TableLayoutPanel();
            lbTags = new LabelControl();
            cbTags = new ComboBoxEdit();
            chkReadAttributes = new CheckEdit();
            encodingControl = new EncodingSelector();
            tlpOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)cbTags).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cbTags.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkReadAttributes).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkReadAttributes.Properties).BeginInit();
            SuspendLayout();
            // 
            // tlpOptions
            // 
            tlpOptions.AutoSize = true;
            tlpOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpOptions.ColumnCount = 1;
            tlpOptions.ColumnStyles.Add(new ColumnStyle());
            tlpOptions.Controls.Add(encodingControl, 0, 0);
            tlpOptions.Controls.Add(lbTags, 0, 1);
            tlpOptions.Controls.Add(cbTags, 0, 2);
            tlpOptions.Controls.Add(chkReadAttributes, 0, 3);
            tlpOptions.Location = new Point(0, 0);
            tlpOptions.Name = "tlpOptions";
            tlpOptions.RowCount = 4;
            tlpOptions.RowStyles.Add(new RowStyle());
            tlpOptions.RowStyles.Add(new RowStyle());
            tlpOptions.RowStyles.Add(new RowStyle());
            tlpOptions.RowStyles.Add(new RowStyle());
            tlpOptions.Size = new Size(374, 117);
            tlpOptions.TabIndex = 0;
            // 
            // lbTags
            // 
            lbTags.AutoSizeMode = LabelAutoSizeMode.Vertical;
            lbTags.Location = new Point(0, 53);
            lbTags.Margin = new Padding(0, 8, 0, 4);
            lbTags.Name = "lbTags";
            lbTags.Size = new Size(148, 13);
            lbTags.TabIndex = 3;
            lbTags.Text = "&Tag that identifies a table row:";
            // 
            // cbTags
            // 
            cbTags.Dock = DockStyle.Fill;
            cbTags.Location = new Point(0, 70);
            cbTags.Margin = new Padding(0);
            cbTags.Name = "cbTags";
            cbTags.Properties.Buttons.AddRange(new[] { new EditorButton(ButtonPredefines.Combo) });
            cbTags.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            cbTags.Size = new Size(374, 20);
            cbTags.TabIndex = 4;
            cbTags.SelectedValueChanged += new System.EventHandler(cbTags_SelectedValueChanged);
            // 
            // chkReadAttributes
            // 
            chkReadAttributes.Location = new Point(0, 98);
            chkReadAttributes.Margin = new Padding(0, 8, 0, 0);
            chkReadAttributes.Name = "chkReadAttributes";
            chkReadAttributes.Properties.AutoWidth = true;
            chkReadAttributes.Properties.Caption = "Consider tag &attributes as table fields";
            chkReadAttributes.Size = new Size(202, 19);
            chkReadAttributes.TabIndex = 5;
            // 
            // encodingControl
            // 
            encodingControl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            encodingControl.AutoSize = true;
            encodingControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            encodingControl.DataImport = null;
            encodingControl.Location = new Point(0, 0);
            encodingControl.Margin = new Padding(0);
            encodingControl.Name = "encodingControl";
            encodingControl.ScaleControls = true;
            encodingControl.Size = new Size(374, 37);
            encodingControl.TabIndex = 6;
            encodingControl.UseCustomActiveControlTracking = false;
            encodingControl.AddEncodingChanged(new EventHandler(encodingControl_EncodingChanged));
            // 
            // XmlOptionsControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(tlpOptions);
            Name = "XmlOptionsControl";
            Size = new Size(377, 120);
            tlpOptions.ResumeLayout(false);
            tlpOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)cbTags.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)cbTags).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkReadAttributes.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkReadAttributes).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private void InitializeResources() {
            lbTags.Text = DataExportImportRes.XmlOptionsControl_lbTags_Text;
            chkReadAttributes.Properties.Caption = DataExportImportRes.XmlOptionsControl_chkReadAttributes_Properties_Caption;
        }

        private ComboBoxEdit cbTags;
        private LabelControl lbTags;
        private CheckEdit chkReadAttributes;
        private EncodingSelector encodingControl;
        private TableLayoutPanel tlpOptions;

    }
}
