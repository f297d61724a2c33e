/*
 * Holds the RTF export settings. RtfPageOptions stores page size and margins as integer twips,
 * which RtfPageLayout writes unchanged, and its float properties convert to and from the current
 * SizeUnit on every get and set. Setting Format computes width and height from the paper size in
 * millimeters and swaps them for landscape. RtfOptions adds the Unicode switch and a default table
 * line width.
 */
using Devart.SytaTor;
using Devart.SytaTor.DataExport.Rtf;
using Devart.Shell;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Rtf
{
	public class RtfPageOptions : PageOptions<PageHeader, RtfSizeUnit, int>
	{
		public RtfPageOptions() : base()
		{
			// SizeUnit must be set before the margins, because each margin setter converts with
			// the current SizeUnit. The defaults are 20 mm, except for the 10 mm right margin.
			SizeUnit = RtfSizeUnit.Millimeter;
			MarginBottom = 20;
			MarginLeft = 20;
			MarginTop = 20;
			MarginRight = 10;
		}

		internal int GetHeightValue()
		{
			return heightValue;
		}

		internal void SetHeightValue(int value)
		{
			heightValue = value;
		}

		internal int GetWidthValue()
		{
			return widthValue;
		}

		internal void SetWidthValue(int value)
		{
			widthValue = value;
		}

		internal int GetMarginBottomValue()
		{
			return marginBottomValue;
		}

		internal void SetMarginBottomValue(int value)
		{
			marginBottomValue = value;
		}

		internal int GetMarginTopValue()
		{
			return marginTopValue;
		}

		internal void SetMarginTopValue(int value)
		{
			marginTopValue = value;
		}

		internal int GetMarginLeftValue()
		{
			return marginLeftValue;
		}

		internal void SetMarginLeftValue(int value)
		{
			marginLeftValue = value;
		}

		internal int GetMarginRightValue()
		{
			return marginRightValue;
		}

		internal void SetMarginRightValue(int value)
		{
			marginRightValue = value;
		}

		public override PageFormat Format
		{
			get { return base.Format; }
			set
			{
				base.Format = value;
				// The orientation in effect when Format is assigned decides which side becomes the
				// width. Formats not listed leave the stored size unchanged.
				switch (value)
				{
					case PageFormat.A4:
						SetWidthValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.A4Size.Width : ExportConstants.A4Size.Height));
						SetHeightValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.A4Size.Height : ExportConstants.A4Size.Width));
						break;
					case PageFormat.Letter:
						SetWidthValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.LetterSize.Width : ExportConstants.LetterSize.Height));
						SetHeightValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.LetterSize.Height : ExportConstants.LetterSize.Width));
						break;
					case PageFormat.Legal:
						SetWidthValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.LegalSize.Width : ExportConstants.LegalSize.Height));
						SetHeightValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.LegalSize.Height : ExportConstants.LegalSize.Width));
						break;
					case PageFormat.A3:
						SetWidthValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.A3Size.Width : ExportConstants.A3Size.Height));
						SetHeightValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.A3Size.Height : ExportConstants.A3Size.Width));
						break;
					case PageFormat.B5:
						SetWidthValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.B5Size.Width : ExportConstants.B5Size.Height));
						SetHeightValue(RtfUnits.ToTwips(RtfSizeUnit.Millimeter, Orientation == PageOrientation.Portrait ? ExportConstants.B5Size.Height : ExportConstants.B5Size.Width));
						break;
				}
			}
		}

		/// <summary>
		/// Height and Width have no setter here; they change only through Format or the internal
		/// setters.
		/// </summary>
		public override float Height
		{
			get { return RtfUnits.FromTwips(SizeUnit, GetHeightValue()); }
		}

		public override float Width
		{
			get { return RtfUnits.FromTwips(SizeUnit, GetWidthValue()); }
		}

		public override float MarginBottom
		{
			get { return RtfUnits.FromTwips(SizeUnit, GetMarginBottomValue()); }
			// The stored value is a whole number of twips, so a margin read back can differ
			// slightly from the one set.
			set { SetMarginBottomValue(RtfUnits.ToTwips(SizeUnit, value)); }
		}
		public override float MarginTop
		{
			get { return RtfUnits.FromTwips(SizeUnit, GetMarginTopValue()); }
			set { SetMarginTopValue(RtfUnits.ToTwips(SizeUnit, value)); }
		}
		public override float MarginLeft
		{
			get { return RtfUnits.FromTwips(SizeUnit, GetMarginLeftValue()); }
			set { SetMarginLeftValue(RtfUnits.ToTwips(SizeUnit, value)); }
		}
		public override float MarginRight
		{
			get { return RtfUnits.FromTwips(SizeUnit, GetMarginRightValue()); }
			set { SetMarginRightValue(RtfUnits.ToTwips(SizeUnit, value)); }
		}

		/// <summary>
		/// A fixed 1134 twips, expressed in the current unit.
		/// </summary>
		internal override float GetMarginDifference()
		{
			return RtfUnits.FromTwips(SizeUnit, 1134);
		}
	}

	public class RtfOptions : PrintableFormatOptions<TableStyle<float>, RtfPageOptions>
	{
        bool useUnicode;

	    public RtfOptions()
	    {
	        // RtfExport multiplies this line width by 20 to get the border width.
	        this.TableStyle.LineWidth = 1;
	    }

        [Persistent]
        public bool UseUnicode { get => useUnicode;
            set => useUnicode = value; }
    }
}
