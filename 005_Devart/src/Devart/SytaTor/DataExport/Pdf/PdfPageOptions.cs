/*
 * Page size and margins for PDF export. The values are stored as points in backing fields the base
 * class declares, and are shown to callers in the current SizeUnit. Each public margin setter
 * converts into points with the unit in force at that moment, and each getter converts back with
 * the current unit. Changing SizeUnit therefore changes the reported numbers without moving the
 * stored values. Width and Height have no setters here and change only when Format is assigned.
 */
using DataImportWizards;

#nullable enable
namespace Devart.SytaTor.DataExport.Pdf
{
    /// <summary>Represents the specific options of the page.</summary>
    public class PdfPageOptions :
    PageOptions<PageHeader, PdfSizeUnit, float>
    {
        /// <summary>
        /// SizeUnit is set first so that the margin setters below read 20 and 10 as millimetres
        /// before storing them as points.
        /// </summary>
        public PdfPageOptions()
        {
            SizeUnit = PdfSizeUnit.Millimeter;
            MarginLeft = 20f;
            MarginRight = 10f;
            MarginTop = 20f;
            MarginBottom = 20f;
        }

        /// <summary>
        /// These internal accessors work directly in points and skip unit conversion. The public
        /// properties go through them.
        /// </summary>
        internal float GetHeightValue()
        {
            return this.heightValue;
        }

        internal void SetHeightValue(float value)
        {
            this.heightValue = value;
        }

        internal float GetWidthValue()
        {
            return this.widthValue;
        }

        internal void SetWidthValue(float value)
        {
            this.widthValue = value;
        }

        internal float GetMarginBottomValue()
        {
            return this.marginBottomValue;
        }

        internal void SetMarginBottomValue(float value)
        {
            this.marginBottomValue = value;
        }

        internal float GetMarginTopValue()
        {
            return this.marginTopValue;
        }

        internal void SetMarginTopValue(float value)
        {
            this.marginTopValue = value;
        }

        internal float GetMarginLeftValue()
        {
            return this.marginLeftValue;
        }

        internal void SetMarginLeftValue(float value)
        {
            this.marginLeftValue = value;
        }

        internal float GetMarginRightValue()
        {
            return this.marginRightValue;
        }

        internal void SetMarginRightValue(float value)
        {
            this.marginRightValue = value;
        }

        /// <summary>Represents PDF page format.</summary>
        public override PageFormat Format
        {
            get
            {
                return base.Format;
            }
            set
            {
                // base.Format is stored first, then only the five listed formats compute a size.
                // Any other PageFormat value keeps the earlier width and height.
                base.Format = value;
                switch (value)
                {
                    case PageFormat.A4:
                        // Paper sizes are always given in millimetres, whatever SizeUnit is.
                        // Orientation is read at the moment Format is assigned. In portrait the
                        // paper's width becomes the page width; otherwise width and height are
                        // swapped.
                        this.SetWidthValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.A4Size.Width : ExportConstants.A4Size.Height));
                        this.SetHeightValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.A4Size.Height : ExportConstants.A4Size.Width));
                        break;
                    case PageFormat.A3:
                        this.SetWidthValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.A3Size.Width : ExportConstants.A3Size.Height));
                        this.SetHeightValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.A3Size.Height : ExportConstants.A3Size.Width));
                        break;
                    case PageFormat.B5:
                        this.SetWidthValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.B5Size.Width : ExportConstants.B5Size.Height));
                        this.SetHeightValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.B5Size.Height : ExportConstants.B5Size.Width));
                        break;
                    case PageFormat.Legal:
                        this.SetWidthValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.LegalSize.Width : ExportConstants.LegalSize.Height));
                        this.SetHeightValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.LegalSize.Height : ExportConstants.LegalSize.Width));
                        break;
                    case PageFormat.Letter:
                        this.SetWidthValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.LetterSize.Width : ExportConstants.LetterSize.Height));
                        this.SetHeightValue(PdfUnitConverter.ToPoints(PdfSizeUnit.Millimeter, this.Orientation == PageOrientation.Portrait ? ExportConstants.LetterSize.Height : ExportConstants.LetterSize.Width));
                        break;
                }
            }
        }

        /// <summary>Represents the height of the selected format.</summary>
        public override float Height
        {
            // Converted from the stored points with the current SizeUnit on every read, so it is
            // read-only here.
            get
            {
                return PdfUnitConverter.FromPoints(SizeUnit, this.GetHeightValue());
            }
        }

        /// <summary>Represents the width of the selected format.</summary>
        public override float Width
        {
            get
            {
                return PdfUnitConverter.FromPoints(SizeUnit, this.GetWidthValue());
            }
        }

        /// <summary>
        /// Represents the size of bottom margin of the page using the selected <see cref="T:Devart.SytaTor.DataExport.Pdf.PdfSizeUnit">PDF size unit</see> value.
        /// </summary>
        public override float MarginBottom
        {
            get
            {
                return PdfUnitConverter.FromPoints(SizeUnit, this.GetMarginBottomValue());
            }
            set
            {
                // Uses the unit current at assignment. For example, setting 1 while SizeUnit is
                // Inch and then switching to Millimeter reads back as the millimetre equivalent of
                // one inch.
                this.SetMarginBottomValue(PdfUnitConverter.ToPoints(SizeUnit, value));
            }
        }

        /// <summary>
        /// Represents the size of top margin of the page using the selected <see cref="T:Devart.SytaTor.DataExport.Pdf.PdfSizeUnit">PDF size unit</see> value.
        /// </summary>
        public override float MarginTop
        {
            get
            {
                return PdfUnitConverter.FromPoints(SizeUnit, this.GetMarginTopValue());
            }
            set
            {
                this.SetMarginTopValue(PdfUnitConverter.ToPoints(SizeUnit, value));
            }
        }

        /// <summary>
        /// Represents the size of left margin of the page using the selected <see cref="T:Devart.SytaTor.DataExport.Pdf.PdfSizeUnit">PDF size unit</see> value.
        /// </summary>
        public override float MarginLeft
        {
            get
            {
                return PdfUnitConverter.FromPoints(SizeUnit, this.GetMarginLeftValue());
            }
            set
            {
                // With the constructor's order, this stores the points equivalent of 20 mm. Later
                // reads convert it with whatever SizeUnit holds then.
                this.SetMarginLeftValue(PdfUnitConverter.ToPoints(SizeUnit, value));
            }
        }

        /// <summary>
        /// Represents the size of right margin of the page using the selected <see cref="T:Devart.SytaTor.DataExport.Pdf.PdfSizeUnit">PDF size unit</see> value.
        /// </summary>
        public override float MarginRight
        {
            get
            {
                return PdfUnitConverter.FromPoints(SizeUnit, this.GetMarginRightValue());
            }
            set
            {
                this.SetMarginRightValue(PdfUnitConverter.ToPoints(SizeUnit, value));
            }
        }

        /// <summary>
        /// A fixed 56 points, so the returned number changes with SizeUnit while the physical
        /// length stays the same.
        /// </summary>
        internal override float GetMarginDifference()
        {
            return PdfUnitConverter.FromPoints(SizeUnit, 56f);
        }
    }
}
