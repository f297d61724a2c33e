/*
 * An Excel options page that replaces the base page's border-width editor with an image combo of
 * eight line styles. Combo index i shows the image of the i-th style added, and SaveState and
 * LoadStateInternal convert between that index and LineStyles by casting. Changing the selection
 * updates the table preview straight away.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Excel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;

namespace Devart.SytaTor.Wizards
{
	internal class ExcelOptionsPage : GraphicsBaseOptionsPage
	{
		private ImageComboBoxEdit cbLineWidth;

		public ExcelOptionsPage(Devart.Shell.IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			InitializeStrings();
			this.tablePreview.ExcelStyle = true;
		}

		public override void SaveState()
		{
			base.SaveState();
			ExcelOptions options = (ExcelOptions)((DataExportWizard)Wizard).Export.FormatOptions;
			// The cast relies on the combo's item order None, Thin, Medium, Dashed, Dotted, Thick,
			// Double, Hair matching the numeric values of LineStyles.
			SaveTableStyle<LineStyles>(options.TableStyle, (LineStyles)cbLineWidth.SelectedIndex);
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			ExcelOptions options = (ExcelOptions)((DataExportWizard)Wizard).Export.FormatOptions;
			LoadTableStyle<LineStyles>(options.TableStyle);
			cbLineWidth.SelectedIndex = (int)options.TableStyle.LineWidth;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.borderGroupLayout.SuspendLayout();
			this.cbLineWidth = new DevExpress.XtraEditors.ImageComboBoxEdit();
			// 
			// cbLineWidth
			// 
			this.cbLineWidth.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cbLineWidth.Location = new System.Drawing.Point(105, 0);
			this.cbLineWidth.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.cbLineWidth.Name = "cbBorderStyle";
			this.cbLineWidth.Properties.SmallImages = Devart.SytaTor.DataEditorSR.ExcelOptionsPage_LineWidthNone;
			ImageCollection images = new ImageCollection();
			images.ImageSize = new System.Drawing.Size(25, 5);
			images.IsDpiAware = DevExpress.Utils.DefaultBoolean.True;
			images.AddImage(GetLineImage(LineStyles.None,
				this.cbLineWidth.ForeColor));
			images.AddImage(GetLineImage(LineStyles.Thin,
				this.cbLineWidth.ForeColor));
			images.AddImage(GetLineImage(LineStyles.Medium, this.cbLineWidth.ForeColor));
			images.AddImage(GetLineImage(LineStyles.Dashed, this.cbLineWidth.ForeColor));
			images.AddImage(GetLineImage(LineStyles.Dotted,
			                             this.cbLineWidth.ForeColor));
			images.AddImage(GetLineImage(LineStyles.Thick, this.cbLineWidth.ForeColor));
			images.AddImage(GetLineImage(LineStyles.Double,
			                             this.cbLineWidth.ForeColor));
			images.AddImage(GetLineImage(LineStyles.Hair,
				this.cbLineWidth.ForeColor));

			this.cbLineWidth.Properties.SmallImages = images;
			this.cbLineWidth.Properties.Items.Add(
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Empty, 1, 0));
			this.cbLineWidth.Properties.Items.Add(
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Empty, 2, 1));
			this.cbLineWidth.Properties.Items.Add(
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Empty, 3, 2));
			this.cbLineWidth.Properties.Items.Add(
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Empty, 4, 3));
			this.cbLineWidth.Properties.Items.Add(
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Empty, 5, 4));
			this.cbLineWidth.Properties.Items.Add(
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Empty, 6, 5));
			this.cbLineWidth.Properties.Items.Add(
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Empty, 7, 6));
			this.cbLineWidth.Properties.Items.Add(
				new DevExpress.XtraEditors.Controls.ImageComboBoxItem(string.Empty, 8, 7));
			this.cbLineWidth.Properties.AllowFocused = false;
			this.cbLineWidth.Size = new System.Drawing.Size(53, 20);
			this.cbLineWidth.TabIndex = 20;
			this.cbLineWidth.SelectedIndexChanged += delegate(object sender, EventArgs args)
			{
				this.tablePreview.LineStyle = (LineStyles) this.cbLineWidth.SelectedIndex;
			};
			this.borderGroupLayout.Controls.Remove(this.edBorderWidth);
			this.borderGroupLayout.Controls.Add(this.cbLineWidth, 1, 0);
			this.lbBorderWidth.Text = "&Style:";

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ExcelOptionsPage";
			this.borderGroupLayout.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void InitializeStrings()
		{
			this.lbBorderWidth.Text = Devart.SytaTor.DataExportImportRes.ExcelOptionsPage_lbBorderWidth_Text;
		}
		
		/// <summary>
		/// Draws a 25x5 sample for one style. None gives a blank bitmap, Double gives two lines at
		/// y=1 and y=3, and every other style gives one line at y=2.
		/// </summary>
		private System.Drawing.Bitmap GetLineImage(LineStyles style, System.Drawing.Color clr)
		{
			var pen = TablePreviewControl.CreateExcelPen(style, clr);
			System.Drawing.Bitmap image = new System.Drawing.Bitmap(25, 5);
			var gr = System.Drawing.Graphics.FromImage(image);
			if (style == LineStyles.None)
				return image;
			if (style == LineStyles.Double)
			{
				gr.DrawLine(pen, 0, 1, 25, 1);
				gr.DrawLine(pen, 0, 3, 25, 3);
			}
			else
				gr.DrawLine(pen, 0, 2, 25, 2);
			return image;
		}

	}
}
