	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using Devart.Shell.Controls;
	using Devart.Shell.Wizards;
	using Devart.SytaTor.DataExport;
	//
	using Devart.Shell;
	//
	namespace Devart.SytaTor.Wizards
	{
		internal partial class GraphicsBaseOptionsPage : WizardPage
		{
			#region Methods

			#region Constructor
			public GraphicsBaseOptionsPage()
				: this(null)
			{
			}

			public GraphicsBaseOptionsPage(IWizard wizard)
				: base(wizard)
			{
				InitializeComponent();
				//
				InitStrings();

				tablePreview.HeaderString = HeaderString;
				tablePreview.ItemString = ItemString;
			}
			#endregion

			#region Common
			protected void LoadTableStyle<TLineWidth>(TableStyle<TLineWidth> tableStyle)
			{
				gbHeader.Checked = tableStyle.PrintHeader;
				//
				cbHeaderTextColor.Color = tableStyle.HeaderForeColor;
				cbHeaderBackColor.Color = tableStyle.HeaderBackColor;
				cbRowTextColor.Color = tableStyle.ForeColor;
				cbRowBackColor.Color = tableStyle.BackColor;
				cbRowAltTextColor.Color = tableStyle.AlternatingForeColor;
				cbRowAltBackColor.Color = tableStyle.AlternatingBackColor;
				cbBorderColor.Color = tableStyle.BorderColor;
				//
				ShowFont(lbRowFont, tableStyle.Font);
				ShowFont(lbHeaderFont, tableStyle.HeaderFont);
				tablePreview.HeaderFont = tableStyle.HeaderFont;
				tablePreview.TextFont = tableStyle.Font;
			}

			protected void SaveTableStyle<TLineWidth>(TableStyle<TLineWidth> tableStyle, TLineWidth width)
			{
				tableStyle.PrintHeader = gbHeader.Checked;
				//
				tableStyle.HeaderForeColor = cbHeaderTextColor.Color;
				tableStyle.HeaderBackColor = cbHeaderBackColor.Color;
				tableStyle.ForeColor = cbRowTextColor.Color;
				tableStyle.BackColor = cbRowBackColor.Color;
				tableStyle.AlternatingForeColor = cbRowAltTextColor.Color;
				tableStyle.AlternatingBackColor = cbRowAltBackColor.Color;
				tableStyle.BorderColor = cbBorderColor.Color;
				//
				tableStyle.Font = (Font)lbRowFont.Tag;
				tableStyle.HeaderFont = (Font)lbHeaderFont.Tag;
				tableStyle.LineWidth = width;
			}

			private static void ShowFont(DevExpress.XtraEditors.LabelControl label, Font font)
			{
				label.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}; {1}; {{{2}}}", font.Name, Convert.ToInt16(font.Size), font.Style);
				label.Tag = font;
			}
			#endregion

			#endregion

			#region Control Events

			#region OnPageEnter
			void GraphicsBaseOptionsPage_Enter(object sender, EventArgs e)
			{
				edBorderWidth.Refresh();
			}
			#endregion

			#region GraphicsBaseOptionsPage_btFonts_Click
			private void GraphicsBaseOptionsPage_btFonts_Click(object sender, System.EventArgs e)
			{
				FontDialog dlg = new FontDialog();
				bool isHeaderFont = sender == btHeaderFont;
				dlg.Font = (isHeaderFont ? tablePreview.HeaderFont : tablePreview.TextFont);
				//
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
					return;
				//
				if (isHeaderFont)
				{
					tablePreview.HeaderFont = dlg.Font;
					ShowFont(lbHeaderFont, dlg.Font);
				}
				else
				{
					tablePreview.TextFont = dlg.Font;
					ShowFont(lbRowFont, dlg.Font);
				}
			}
			#endregion

			#region GraphicsBaseOptionsPage_CheckedChanged
			private void GraphicsBaseOptionsPage_CheckedChanged(object sender, System.EventArgs e)
			{
				tablePreview.PrintHeader = gbHeader.Checked;
			}
			#endregion

			#region NumericUpDown1_ValueChanged
			private void NumericUpDown1_ValueChanged(object sender, EventArgs e)
			{
				tablePreview.BorderWidth = (int)edBorderWidth.Value;
			}
			#endregion

			#region GraphicsBaseOptionsPage_ColorChanged
			private void GraphicsBaseOptionsPage_ColorChanged(object sender, System.EventArgs e)
			{
				if (sender == cbHeaderTextColor)
					tablePreview.HeaderTextColor = cbHeaderTextColor.Color;
				else if (sender == cbHeaderBackColor)
					tablePreview.HeaderBackColor = cbHeaderBackColor.Color;
				else if (sender == cbRowTextColor)
					tablePreview.RowTextColor = cbRowTextColor.Color;
				else if (sender == cbRowBackColor)
					tablePreview.RowBackColor = cbRowBackColor.Color;
				else if (sender == cbRowAltTextColor)
					tablePreview.RowAltTextColor = cbRowAltTextColor.Color;
				else if (sender == cbRowAltBackColor)
					tablePreview.AltRowBackColor = cbRowAltBackColor.Color;
				else if (sender == cbBorderColor)
					tablePreview.BorderColor = cbBorderColor.Color;
			}
			#endregion
			#endregion

			#region Fields
			public static string HeaderString = "column{0}";
			public static string ItemString = "item{0}";
			#endregion
		}
	}
