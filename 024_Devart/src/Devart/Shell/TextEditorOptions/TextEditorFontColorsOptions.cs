/*
 * Provides the text editor's "Font and Colors" options page on top of a shared editor-styles base
 * control. The constructor asks GDI for all installed fixed-pitch font families and stores their
 * names, so those fonts appear in bold both in the font list and in the font combo itself.
 * Selecting a display item loads its bold and italic flags and which controls it allows. Toggling
 * a checkbox writes the style back to that element and redraws the sample. For an element marked
 * Bordered, the fore color is drawn as a frame around the sample text rather than used as the text
 * color. The loading and internalChange flags stop handlers from reacting to changes made by the
 * code itself.
 */
namespace Devart.Shell.TextEditorOptions
{
	using System;
	using System.Drawing;
    using System.Windows.Forms;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using Devart.Common;
    using Devart.Shell;
    using Devart.Shell.Common;
    using Devart.Shell.Common.Utils;
    using DevExpress.XtraEditors;

	/// <summary>
	/// Options page "Options|Text Editor|Font and Colors"
	/// </summary>
	[OptionPage(Id = "TextFontColors", Order = 30, Category = "TextEditor",
	  Name = "OptionsForm_FontAndColors", Resource = typeof(TextEditorSR))]
    [TextEditorOptionPageCategory]
    internal class TextEditorFontColorsOptions : EditorStylesOptionsControl
	{
        private CheckEdit chkItalic;

        private CheckEdit chkBold;

        private FlowLayoutPanel pnFontSettings;

        private Font boldFont;

		private Font regularFont;

		/// <summary>
		/// Used only as a set of family names: values are always null and only ContainsKey is
		/// consulted.
		/// </summary>
		private SortedList<string, string> fixedPitchFonts;

        /// <summary>
        /// Color.Empty means the current element has no border; any other value makes
        /// lbFontSample_Paint draw a frame in that color.
        /// </summary>
        private Color borderColor;

		public TextEditorFontColorsOptions()
		{
		    borderColor = Color.Empty;
            boldFont = VisualStyleConstants.FontUIBold;
			regularFont = VisualStyleConstants.FontUI;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		    LocalizeComponent();
            DefaultBackColorButtonVisible = true;
            DefaultForeColorButtonVisible = true;
			// read fonts
			fixedPitchFonts = new SortedList<string, string>(50);
		    // This LOGFONT is the filter passed to EnumFontFamiliesEx, which calls
		    // EnumFontFamiliesCallback once per matching face before it returns.
		    NativeMethods.LogFont lf = new NativeMethods.LogFont();

            lf.lfCharSet = 1; // DEFAULT_CHARSET
            lf.lfPitchAndFamily = 1; // Fixed pitch family
            using (Graphics dc = CreateGraphics())
            {
                // The HDC is released right after the enumeration, while the Graphics that owns it
                // is still alive inside the using block.
                IntPtr hdc = dc.GetHdc();
                UnsafeNativeMethods.EnumFontFamiliesEx(hdc, ref lf, EnumFontFamiliesCallback, 0, 0);
                dc.ReleaseHdc(hdc);
            }
		}

		/// <summary>
		/// Adds a face only if its name differs from lastFamily, its fixed-pitch bit is set, and it
		/// is not already stored, because the same face can be reported more than once. Returning a
		/// nonzero value lets the enumeration continue.
		/// </summary>
		private int EnumFontFamiliesCallback(ref NativeMethods.ENUMLOGFONT lpelf, IntPtr pntm, int dwFontType, IntPtr lParam)
		{
			if (string.Compare(lpelf.elfFullName, this.lastFamily, StringComparison.CurrentCulture) != 0							// to be compatible with GDI+
                && ((lpelf.elfLogFont.lfPitchAndFamily & 1) != 0)																	// only fixed-pitch
                && (!fixedPitchFonts.ContainsKey(lpelf.elfFullName)))
				fixedPitchFonts.Add(lpelf.elfFullName, null);
			return 1;	// continue enumeration
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		public override bool CustomResetPageDefault 
        { 
            get
		    {
                return true;
            }
		}

		public override string HelpKeyword
		{
			get { return CommonHelpKeywords.OptionsTextEditorFontColors; }
		}

        public override string OptionGroupId
        {
            get { return "Text"; }
        }

		public override void LoadToControls()
		{
			base.LoadToControls();
            // Starts the page on the plain text element, so an element is selected when the page
            // opens.
            lbItems.SelectedIndex = lbItems.FindString(TextEditorSR.TextEditorOption_PlainText);
		}

		#region DrawFont
		/// <summary>
		/// Resets the sample colors to the layout's colors, then overrides them with the combo
		/// colors unless those are Transparent or Empty. For a bordered element the fore color goes
		/// to borderColor instead of the text. A new Font is built only when family, size or style
		/// actually changed. An ArgumentException from the Font constructor is rethrown as a
		/// MessageException.
		/// </summary>
		protected override void DrawFont()
		{
			TextElement element = (items[this.GetCurrentElementKey()] as TextElement);
            lbFontSample.ForeColor = tlpLayout.ForeColor;
			if (element.Bordered)
			{
				borderColor = cbForeColor.Color;
			}
			else if ((this.cbForeColor.Color != Color.Transparent) && (this.cbForeColor.Color != Color.Empty))
				lbFontSample.ForeColor = this.cbForeColor.Color;
		    lbFontSample.BackColor = tlpLayout.BackColor;
			if ((this.cbBackColor.Color != Color.Transparent) && (this.cbBackColor.Color != Color.Empty))
                lbFontSample.BackColor = this.cbBackColor.Color;

			if ((lbFontSample.Font.FontFamily.Name != this.currentFontName) || (lbFontSample.Font.Size != this.currentFontSize)
				|| (element.FontStyle != lbFontSample.Font.Style))
			{
				WinUtils.FixFPU();	// very important: to avoid bug inside FontFamily constructor, that raises SEH 15h
                try
                {
                    lbFontSample.Font = new Font(this.currentFontName, this.currentFontSize, element.FontStyle);
                }
                catch (ArgumentException e)
                {
                    throw new MessageException(e.Message, e);
                }
			}
		}
		#endregion

        #region Component Designer generated code
		private void InitializeComponent()
        {
            this.chkItalic = new CheckEdit();
            this.chkBold = new CheckEdit();
            this.pnFontSettings = new FlowLayoutPanel();
            this.SuspendLayout();
            this.pnFontSettings.SuspendLayout();
            this.tlpLayout.SuspendLayout();
            // 
            // pnFontSettings
            // 
            this.pnFontSettings.Name = "pnFontSettings";
            this.pnFontSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnFontSettings.AutoSize = true;
            this.pnFontSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnFontSettings.Margin = new Padding(0, 8, 0, 0);
            this.pnFontSettings.WrapContents = false;
            this.pnFontSettings.Controls.Add(this.chkBold);
            this.pnFontSettings.Controls.Add(this.chkItalic);
            // 
            // tlpLayout
            // 
            this.tlpLayout.Controls.Clear();
            this.tlpLayout.RowStyles.Clear();
            this.tlpLayout.Controls.Add(this.lbFontName, 0, 0);
            this.tlpLayout.Controls.Add(this.lbFontSize, 2, 0);
            this.tlpLayout.Controls.Add(this.cbFontFamily, 0, 1);
            this.tlpLayout.Controls.Add(this.cbSize, 2, 1);
            this.tlpLayout.Controls.Add(this.btDefaultFont, 3, 1);
            this.tlpLayout.Controls.Add(this.lbDisplayItems, 0, 2);
            this.tlpLayout.Controls.Add(this.lbItems, 0, 3);
            this.tlpLayout.SetRowSpan(this.lbItems, 4);
            this.tlpLayout.Controls.Add(this.lbForeColor, 2, 2);
            this.tlpLayout.Controls.Add(this.cbForeColor, 2, 3);
            this.tlpLayout.Controls.Add(this.btDefaultForeColor, 3, 3);
            this.tlpLayout.Controls.Add(this.lbBackColor, 2, 4);
            this.tlpLayout.Controls.Add(this.cbBackColor, 2, 5);
            this.tlpLayout.Controls.Add(this.btDefaultBackColor, 3, 5);
            this.tlpLayout.Controls.Add(this.pnFontSettings, 2, 6);
            this.tlpLayout.SetColumnSpan(this.pnFontSettings, 2);
            this.tlpLayout.Controls.Add(this.lbFontSampleSignature, 0, 7);
            this.tlpLayout.Controls.Add(this.pnFontSample, 0, 8);
            this.tlpLayout.SetColumnSpan(this.pnFontSample, 4);
            this.tlpLayout.RowCount = 9;
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());            
			// 
			// chkItalic
			// 
			this.chkItalic.Name = "chkItalic";
			this.chkItalic.TabIndex = 5;
			this.chkItalic.Properties.AutoWidth = true;
			this.chkItalic.Margin = new Padding(8, 0, 0, 0);
			this.chkItalic.CheckedChanged += new EventHandler(this.chkFontStyle_CheckedChanged);
			this.chkItalic.Text = "&Italic";
			// 
			// chkBold
			// 
			this.chkBold.Margin = new Padding(0);
			this.chkBold.Name = "chkBold";
			this.chkBold.Properties.AutoWidth = true;
			this.chkBold.TabIndex = 6;
			this.chkBold.CheckedChanged += new EventHandler(this.chkFontStyle_CheckedChanged);
			this.chkBold.Text = "&Bold";
			// 
			// cbFontFamily
			// 
			this.cbFontFamily.DrawItem += new ListBoxDrawItemEventHandler(this.cbFontFamily_DrawItem);
			// 
			// lbFontSample
			// 
			this.lbFontSample.Paint += new PaintEventHandler(this.lbFontSample_Paint);
			// 
			// lbFontName
			// 
			this.lbFontName.Text = @"&Font (bold type indicates fixed-width fonts):";
			// 
			// TextEditorFontColorsOptions
			// 
			this.Name = "TextEditorFontColorsOptions";
            this.pnFontSettings.ResumeLayout(false);
            this.pnFontSettings.PerformLayout();
            this.tlpLayout.ResumeLayout(false);
            this.tlpLayout.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}		

        /// <summary>
        /// Replaces the designer's literal texts with resource strings. It must run after
        /// InitializeComponent, which creates these controls.
        /// </summary>
        private void LocalizeComponent()
        {
            this.chkItalic.Text = TextEditorRes.TextEditorFontColorsOptions_chkItalic_Text;
            this.chkBold.Text = TextEditorRes.TextEditorFontColorsOptions_chkBold_Text;
            this.lbFontName.Text = TextEditorRes.TextEditorFontColorsOptions_lbFontName_Text;
        }
        #endregion

		#region Event Handlers

		/// <summary>
		/// Shows the combo's own text in bold when the selected family is fixed-pitch, matching how
		/// cbFontFamily_DrawItem renders the list. internalChange blocks re-entry while the font is
		/// swapped. It is cleared in finally, before the base handler runs.
		/// </summary>
		protected override void OnFontSelectedIndexChanged(object sender, EventArgs e)
		{
			if (internalChange)
				return;

            try
            {
                internalChange = true;
                FontStyle style = FontStyle.Regular;
                if ((fixedPitchFonts != null) && fixedPitchFonts.ContainsKey((string)cbFontFamily.SelectedItem))
                    style = FontStyle.Bold;
                cbFontFamily.Font = (style == FontStyle.Regular) ? regularFont : boldFont;
            }
            finally
            {
                internalChange = false;
            }
		    base.OnFontSelectedIndexChanged(sender, e);
		}

		protected override void OnItemsSelectedIndexChanged(object sender, EventArgs e)
		{
			base.OnItemsSelectedIndexChanged(sender, e);

			// Relabels the fore color caption as a border color for bordered elements.
			TextElement item = (items[GetCurrentElementKey()] as TextElement);
            lbForeColor.Text = item.Bordered ? 
            	TextEditorSR.BorderColor_Text : 
            	TextEditorSR.ForeColor_Text;
            UpdateControlsState(item);

			// While loading is set, chkFontStyle_CheckedChanged ignores the checkbox updates, so
			// loading an element does not write its style back. For example, Bold|Italic checks
			// both boxes.
			loading = true;
			try
			{
                this.chkBold.Checked = (item.FontStyle & FontStyle.Bold) != 0;
				this.chkItalic.Checked = (item.FontStyle & FontStyle.Italic) != 0;
				if (item.Bordered)
				{
                    borderColor = item.ForeColor;
					// A bordered element's text is drawn in the "Code" element's fore color, and
					// the element's own fore color is used for the frame.
					lbFontSample.ForeColor = items["Code"].ForeColor;
				}
				else
					borderColor = Color.Empty;
				lbFontSample.Invalidate();
			}
			finally
			{
				loading = false;
			}
	    }

	    /// <summary>
	    /// Each EnabledControls flag enables its own control; bold and italic share the single
	    /// FontStyle flag.
	    /// </summary>
	    private void UpdateControlsState(Devart.Shell.Common.TextElement element)
        {
            cbForeColor.Enabled = (element.EnabledControls & TextElementControls.ForeColor) != 0;
            cbBackColor.Enabled = (element.EnabledControls & TextElementControls.BackColor) != 0;
            chkBold.Enabled = chkItalic.Enabled = (element.EnabledControls & TextElementControls.FontStyle) != 0;
        }

        private void cbFontFamily_DrawItem(object sender, ListBoxDrawItemEventArgs e)
        {
            if (e.Index == -1)
                return; // we don't need this if there're no items.

            Font font = regularFont;

            if (fixedPitchFonts.ContainsKey((string)e.Item))
                font = boldFont;
            e.Appearance.Font = font;
        }

		private void chkFontStyle_CheckedChanged(object sender, EventArgs e)
		{
			if (loading)
				return;
			TextElement element = (items[GetCurrentElementKey()] as TextElement);
			// Rebuilds the style from the two boxes only: Bold alone gives Bold, both give
			// Bold|Italic, neither gives Regular. Any other style bits the element had are
			// dropped.
			FontStyle fs = FontStyle.Regular;
			if (chkBold.Checked)
				fs |= FontStyle.Bold;
			if (chkItalic.Checked)
				fs |= FontStyle.Italic;
			element.FontStyle = fs;
			this.DrawFont();
		}

	    private void lbFontSample_Paint(object sender, PaintEventArgs e)
	    {

	        if (borderColor == Color.Empty)
	        {
	            return;
	        }

	        // Text is measured wrapped to the client width less 4 pixels. The rectangle is then
	        // centered, for example client 200x50 with text 100x20 gives a frame at (50,15) sized
	        // 100x20.
	        SizeF size = e.Graphics.MeasureString(lbFontSample.Text, lbFontSample.Font, lbFontSample.ClientSize.Width - 4);
	        PointF pos = (PointF) (lbFontSample.ClientSize - size);
            pos.X /= 2;
            pos.Y /= 2;

            Rectangle r = new Rectangle(
		        (int)pos.X,
		        (int)pos.Y,
		        (int)size.Width,
		        (int)size.Height
		    );
	        using (Pen p = new Pen(borderColor, 1))
	        {
	            e.Graphics.DrawRectangle(p, r);
	        }
        }
        #endregion
	}
}
