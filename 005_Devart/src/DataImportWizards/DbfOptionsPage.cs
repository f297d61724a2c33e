/*
 * Builds the option pages for two export formats: DBF, with a decimal scale and a text encoding,
 * and Excel, with a table border line style. Each page's LoadStateInternal copies the export's
 * FormatOptions into its controls, and SaveState copies them back. Both casts assume the wizard is
 * a DataExportWizard whose FormatOptions match the page's format. The DBF page's encoding combo
 * and its encodingInfo list are built together, so a combo position maps to a code page through
 * the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Wizards;
using Devart.SytaTor;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.DataExport.Dbf;
using Devart.SytaTor.DataExport.Excel;
using AppearanceObject = DevExpress.Utils.AppearanceObject;
using Control = System.Windows.Forms.Control;
using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;

namespace DataImportWizards {
  using InfoHelper=Devart.SytaTor.InfoHelper;

    internal class DbfOptionsPage : WizardPage {
        LabelControl lbScale;
        LabelControl lbDescription;
        LabelControl lbEncoding;
        ComboBoxEdit cbEncoding;
        TableLayoutPanel tableLayoutPanel;
        SpinEdit edScale;
        /// <summary>
        /// Index-aligned with cbEncoding items: entry i describes combo item i, which is how
        /// SaveState and LoadStateInternal convert between a selection and a code page.
        /// </summary>
        List<EncodingInfo> encodingInfo;

        public DbfOptionsPage(IWizard wiz)
            : base(wiz) {
            InitializeComponent();
            LocalizeComponents();

            encodingInfo = new List<EncodingInfo>();
            foreach(EncodingInfo ei in Encoding.GetEncodings()) {
                // Drops the UTF-16 (both byte orders), UTF-7, UTF-8 and UTF-32 code pages, so only
                // the remaining encodings can be chosen.
                if(ei.CodePage != Encoding.BigEndianUnicode.CodePage &&
                  ei.CodePage != Encoding.UTF7.CodePage &&
                  ei.CodePage != Encoding.UTF8.CodePage &&
                  ei.CodePage != Encoding.UTF32.CodePage &&
                  ei.CodePage != Encoding.Unicode.CodePage) {
                    encodingInfo.Add(ei);
                }
            }
            // The sort must happen before the combo is filled; sorting afterwards would break the
            // index alignment with cbEncoding.
            encodingInfo.Sort(delegate(EncodingInfo e1, EncodingInfo e2) { return e1.DisplayName.CompareTo(e2.DisplayName); });
            
            foreach (EncodingInfo ei in encodingInfo) {
                cbEncoding.Properties.Items.Add(string.Format(CultureInfo.CurrentCulture, "{0} - Codepage {1}", ei.DisplayName, ei.CodePage));
                // Preselects the default code page when it is in the list; otherwise the combo
                // stays at -1 until LoadStateInternal runs.
                if (ei.CodePage == Encoding.Default.CodePage) {
                    cbEncoding.SelectedIndex = cbEncoding.Properties.Items.Count - 1;
                }
            }
        }

        public override void SaveState() {
            base.SaveState();
            DbfOptions options = (DbfOptions)((DataExportWizard)this.Wizard).Export.FormatOptions;
            // MaxValue of 18 and the integer mask set in InitializeComponent keep this cast within
            // a byte.
            options.Scale = (byte)edScale.Value;
            // Relies on SelectedIndex matching the encodingInfo order; with nothing selected (-1)
            // the current encoding is kept.
            if(cbEncoding.SelectedIndex >= 0)
                options.Encoding = Encoding.GetEncoding(encodingInfo[cbEncoding.SelectedIndex].CodePage);
        }

        protected override void LoadStateInternal(bool restore) {
            base.LoadStateInternal(restore);
            DbfOptions options = (DbfOptions)((DataExportWizard)this.Wizard).Export.FormatOptions;
            edScale.Value = options.Scale;

            // No break, so if several entries share the code page the last one is selected; if
            // none matches, the previous selection is left as it was.
            for(int i = 0; i < encodingInfo.Count; i++) {
                if(encodingInfo[i].CodePage == options.Encoding.CodePage) {
                    cbEncoding.SelectedIndex = i;
                }
            }
        }

        void InitializeComponent() {
            this.lbScale = new LabelControl();
            this.lbDescription = new LabelControl();
            this.edScale = new SpinEdit();
            this.cbEncoding = new ComboBoxEdit();
            this.lbEncoding = new LabelControl();
            this.tableLayoutPanel = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.edScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edScale.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEncoding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEncoding.Properties)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // lbScale
            // 
            this.lbScale.Anchor = AnchorStyles.Left;
            this.lbScale.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.lbScale.Location = new System.Drawing.Point(0, 32);
            this.lbScale.Margin = new Padding(0, 0, 8, 0);
            this.lbScale.Name = "lbScale";
            this.lbScale.Size = new System.Drawing.Size(67, 13);
            this.lbScale.TabIndex = 1;
            this.lbScale.Text = "Decimal &scale:";

            // 
            // lbDescription
            // 
            this.lbDescription.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            this.lbDescription.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.tableLayoutPanel.SetColumnSpan(this.lbDescription, 2);
            this.lbDescription.Location = new System.Drawing.Point(0, 0);
            this.lbDescription.Margin = new Padding(0, 0, 0, 16);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(311, 13);
            this.lbDescription.TabIndex = 0;
            this.lbDescription.Text = "Specify the number of digits after the decimal point from 0 to 18.";

            // 
            // edScale
            // 
            this.edScale.EditValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.edScale.Location = new System.Drawing.Point(75, 29);
            this.edScale.Margin = new Padding(0);
            this.edScale.Name = "edScale";
            this.edScale.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton()});
            this.edScale.Properties.IsFloatValue = false;
            this.edScale.Properties.Mask.EditMask = "N00";
            this.edScale.Properties.MaxValue = new decimal(new int[] {
            18,
            0,
            0,
            0});
            this.edScale.Size = new System.Drawing.Size(74, 20);
            this.edScale.TabIndex = 2;

            // 
            // cbEncoding
            //
            this.cbEncoding.Location = new System.Drawing.Point(75, 57);
            this.cbEncoding.Margin = new Padding(0, 8, 0, 0);
            this.cbEncoding.Name = "cbEncoding";
            this.cbEncoding.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.cbEncoding.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.cbEncoding.Size = new System.Drawing.Size(236, 20);
            this.cbEncoding.TabIndex = 3;

            // 
            // lbEncoding
            // 
            this.lbEncoding.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            this.lbEncoding.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            this.lbEncoding.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.lbEncoding.Location = new System.Drawing.Point(0, 60);
            this.lbEncoding.Margin = new Padding(0, 8, 0, 0);
            this.lbEncoding.Name = "lbEncoding";
            this.lbEncoding.Size = new System.Drawing.Size(47, 13);
            this.lbEncoding.TabIndex = 2;
            this.lbEncoding.Text = "&Encoding:";

            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lbEncoding, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lbDescription, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.cbEncoding, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.edScale, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.lbScale, 0, 1);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(8, 8);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(479, 127);
            this.tableLayoutPanel.TabIndex = 4;

            // 
            // DbfOptionsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "DbfOptionsPage";
            this.Padding = new Padding(8);
            this.Size = new System.Drawing.Size(495, 143);
            ((System.ComponentModel.ISupportInitialize)(this.edScale.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEncoding.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEncoding)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        void LocalizeComponents() {
            this.lbDescription.Text = DataExportImportRes.DbfOptionsPage_lbDescription_Text;
            this.lbEncoding.Text = DataExportImportRes.DbfOptionsPage_lbEncoding_Text;
            this.lbScale.Text = DataExportImportRes.DbfOptionsPage_lbScale_Text;
        }
    }

	class ExcelOptionsPage : GraphicsBaseOptionsPage {
	    ImageComboBoxEdit cbBorderStyle;

		public ExcelOptionsPage(IWizard wiz)
			: base(wiz) {
			InitializeComponent();
			LocalizeComponents();
			Preview.UseLineStyle = true;
		}

		public override void SaveState() {
			base.SaveState();
			var options = (ExcelOptions)((DataExportWizard)this.Wizard).Export.FormatOptions;
			// Casts the combo position straight to LineStyles, so item order must follow the
			// enum's numeric order (None, Thin, Medium, Dashed, Dotted, Thick, Double, Hair as
			// built below).
			SaveToStyle(options.TableStyle, (LineStyles)cbBorderStyle.SelectedIndex);
		}

		protected override void LoadStateInternal(bool restore) {
			base.LoadStateInternal(restore);
			var options = (ExcelOptions)((DataExportWizard)this.Wizard).Export.FormatOptions;
			LoadFromStyle<LineStyles>(options.TableStyle);
			// Reverse of SaveState: LineWidth is read as a combo position, relying on the same
			// numbering.
			cbBorderStyle.SelectedIndex = (int)options.TableStyle.LineWidth;
		}
		#region Inherited Methods

		/// <summary>
		/// Replaces the base page's BorderWidthEdit with an image combo in the same cell (column 1,
		/// row 0); item values 1..8 are never read, only SelectedIndex.
		/// </summary>
		void InitializeComponent() {
            this.SuspendLayout();
			this.BorderLayout.SuspendLayout();
			cbBorderStyle = new ImageComboBoxEdit();
			// 
			// cbBorderStyle
			//
			this.cbBorderStyle.Anchor = ((AnchorStyles.Top | AnchorStyles.Right));
			this.cbBorderStyle.Location = new System.Drawing.Point(105, 0);
			this.cbBorderStyle.Margin = new Padding(0, 0, 0, 8);
			this.cbBorderStyle.Name = "cbBorderStyle";
			this.cbBorderStyle.Size = new System.Drawing.Size(53, 20);
			this.cbBorderStyle.TabIndex = 20;
			this.cbBorderStyle.Properties.SmallImages = DataEditorSR.ExcelOptionsPage_LineWidthNone;
			this.cbBorderStyle.SelectedIndexChanged += new EventHandler(cbStyle_SelectedIndexChanged);
            var imageCollection = new ImageCollection();
            imageCollection.ImageSize = new Size(25, 5);
            imageCollection.IsDpiAware = DefaultBoolean.True;
		    imageCollection.AddImage(CreateImage(LineStyles.None, this.cbBorderStyle.ForeColor));
		    imageCollection.AddImage(CreateImage(LineStyles.Thin, this.cbBorderStyle.ForeColor));
		    imageCollection.AddImage(CreateImage(LineStyles.Medium, this.cbBorderStyle.ForeColor));
		    imageCollection.AddImage(CreateImage(LineStyles.Dashed, this.cbBorderStyle.ForeColor));
		    imageCollection.AddImage(CreateImage(LineStyles.Dotted, this.cbBorderStyle.ForeColor));
            imageCollection.AddImage(CreateImage(LineStyles.Thick, this.cbBorderStyle.ForeColor));
            imageCollection.AddImage(CreateImage(LineStyles.Double, this.cbBorderStyle.ForeColor));
            imageCollection.AddImage(CreateImage(LineStyles.Hair, this.cbBorderStyle.ForeColor));
			cbBorderStyle.Properties.SmallImages = imageCollection;
		    cbBorderStyle.Properties.Items.Add(new ImageComboBoxItem(string.Empty, 1, 0));
            cbBorderStyle.Properties.Items.Add(new ImageComboBoxItem(string.Empty, 2, 1));
            cbBorderStyle.Properties.Items.Add(new ImageComboBoxItem(string.Empty, 3, 2));
            cbBorderStyle.Properties.Items.Add(new ImageComboBoxItem(string.Empty, 4, 3));
            cbBorderStyle.Properties.Items.Add(new ImageComboBoxItem(string.Empty, 5, 4));
            cbBorderStyle.Properties.Items.Add(new ImageComboBoxItem(string.Empty, 6, 5));
            cbBorderStyle.Properties.Items.Add(new ImageComboBoxItem(string.Empty, 7, 6));
            cbBorderStyle.Properties.Items.Add(new ImageComboBoxItem(string.Empty, 8, 7));
            cbBorderStyle.Properties.AllowFocused = false;
			BorderLayout.Controls.Remove(BorderWidthEdit);
			BorderLayout.Controls.Add(this.cbBorderStyle, 1, 0);
			BorderWidthLabel.Text = "&Style:";
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "ExcelOptionsPage";
			this.BorderLayout.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		private void cbStyle_SelectedIndexChanged(object sender, EventArgs e) {
			// Keeps the preview's border style in step with the combo as the user changes it.
			Preview.LineStyle = (LineStyles)cbBorderStyle.SelectedIndex;
		}

		/// <summary>
		/// Draws a 25x5 icon, the image size of the combo's collection, using the same pen as the
		/// preview. None returns a blank bitmap, Double draws lines at y=1 and y=3, and every other
		/// style draws one line at y=2.
		/// </summary>
		private Bitmap CreateImage(LineStyles style, Color foreColor) {
			Pen pen = TablePreviewControl.CreatePen(style, foreColor);
			Bitmap img = new Bitmap(25, 5);
			using(Graphics g = Graphics.FromImage(img)) {
				if(style == LineStyles.None) {
					return img;
				} else if(style == LineStyles.Double) {
                    g.DrawLine(pen, 0, 1, 25, 1);
				    g.DrawLine(pen, 0, 3, 25, 3);
				} else {
					g.DrawLine(pen, 0, 2, 25, 2);
				}
			}
			return img;
		}

		private void LocalizeComponents() {
			// Runs after InitializeComponent in the constructor, so this text replaces the
			// "&Style:" set there.
			BorderWidthLabel.Text = DataExportImportRes.ExcelOptionsPage_lbBorderWidth_Text;
		}
		#endregion
	}
}
