/*
 * Holds Excel page setup, keeping every length in inches and converting it to or from the unit
 * named by SizeUnit on each access. Setting Format writes the page width and height from the
 * millimetre sizes in ExportConstants, so paper size does not pass through the unit-aware setters.
 * The constructor fixes SizeUnit first and then gives defaults in that unit. The internal Read and
 * Write pairs move raw inch values with no conversion, so their callers must supply and expect
 * inches.
 */
using Devart.Shell;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Excel
{
  public class ExcelPageOptions : PageOptions<BasePageHeader, ExcelSizeUnit, double>
  {
    /// <summary>
    /// The base value is stored first, then width and height are written in inches; a format with
    /// no case below keeps the previous width and height.
    /// </summary>
    public override PageFormat Format { get => base.Format; set {
                base.Format = value;
                switch (value)
                {
                    case PageFormat.A3:
                        WritePageWidth(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.A3Size.Width));
                        WritePageHeight(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.A3Size.Height));
                        break;
                    // Example: if A4Size.Width is 210 mm, ToInches gives about 8.27, which Width
                    // later reports back as about 210 while SizeUnit stays Millimeter.
                    case PageFormat.A4:
                        WritePageWidth(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.A4Size.Width));
                        WritePageHeight(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.A4Size.Height));
                        break;
                    case PageFormat.B5:
                        WritePageWidth(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.B5Size.Width));
                        WritePageHeight(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.B5Size.Height));
                        break;
                    case PageFormat.Legal:
                        WritePageWidth(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.LegalSize.Width));
                        WritePageHeight(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.LegalSize.Height));
                        break;
                    case PageFormat.Letter:
                        WritePageWidth(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.LetterSize.Width));
                        WritePageHeight(UnitConverter.ToInches(ExcelSizeUnit.Millimeter, ExportConstants.LetterSize.Height));
                        break;
                }
            } }
    /// <summary>
    /// Number indicates the distance from the bottom edge of the page to the footer section in the current measurement system.
    /// </summary>
    [PersistentAttribute]
    public float FooterOffset { get => (float)UnitConverter.FromInches(this.SizeUnit, footerOffset); set => footerOffset = UnitConverter.ToInches(this.SizeUnit, value); }

    /// <summary>
    /// Number indicates the distance from the top edge of the page to the header section in the current measurement system.
    /// </summary>
    [PersistentAttribute]
    public float HeaderOffset { get => (float)UnitConverter.FromInches(this.SizeUnit, headerOffset); set => headerOffset = UnitConverter.ToInches(this.SizeUnit, value); }

    /// <summary>
    /// Width and Height have no setter here; in this class they change through Format or
    /// WritePageWidth and WritePageHeight, and the float cast drops some precision of the stored
    /// double.
    /// </summary>
    public override float Height { get => (float)UnitConverter.FromInches(this.SizeUnit, heightValue); }
    public override float Width { get => (float)UnitConverter.FromInches(this.SizeUnit, widthValue); }

    /// <summary>
    ///The value of the bottom margin in the current measurement system.
    /// </summary>
    public override float MarginBottom { get => (float)UnitConverter.FromInches(this.SizeUnit, marginBottomValue); set => marginBottomValue = UnitConverter.ToInches(this.SizeUnit, value); }

    /// <summary>
    /// The value of the top margin in the current measurement system.
    /// </summary>
    public override float MarginTop { get => (float)UnitConverter.FromInches(this.SizeUnit, marginTopValue); set => marginTopValue = UnitConverter.ToInches(this.SizeUnit, value); }

    /// <summary>
    /// The value of the left margin in the current measurement system.
    /// </summary>
    public override float MarginLeft { get => (float)UnitConverter.FromInches(this.SizeUnit, marginLeftValue); set => marginLeftValue = UnitConverter.ToInches(this.SizeUnit, value); }

    /// <summary>
    /// The value of the right margin in the current measurement system.
    /// </summary>
    public override float MarginRight { get => (float)UnitConverter.FromInches(this.SizeUnit, marginRightValue); set => marginRightValue = UnitConverter.ToInches(this.SizeUnit, value); }

    /// <summary>
    /// Returns a fixed 0.78 inches expressed in the current unit, about 19.8 when SizeUnit is
    /// Millimeter.
    /// </summary>
    internal override float GetMarginDifference() => (float)UnitConverter.FromInches(this.SizeUnit, 0.78);

    public ExcelPageOptions()
    {
      // SizeUnit must be set before the other assignments, because each setter converts its
      // argument from SizeUnit; after this, 10f and 20f mean millimetres and are stored as about
      // 0.39 and 0.79 inches. Changing SizeUnit later leaves the stored inches as they are and
      // only changes the numbers the getters report.
      this.SizeUnit = ExcelSizeUnit.Millimeter;
      this.HeaderOffset = 10f;
      this.FooterOffset = 10f;
      this.MarginBottom = 20f;
      this.MarginLeft = 20f;
      this.MarginTop = 20f;
      this.MarginRight = 10f;
    }

    /// <summary>
    /// These accessors read and write the inch fields directly, skipping SizeUnit; a value written
    /// here in millimetres would be taken as inches.
    /// </summary>
    internal double ReadFooterOffset() => footerOffset;
    internal void WriteFooterOffset(double value) => footerOffset = value;

    internal double ReadHeaderOffset() => headerOffset;
    internal void WriteHeaderOffset(double value) => headerOffset = value;

    internal double ReadPageHeight() => heightValue;
    internal void WritePageHeight(double value) => heightValue = value;

    internal double ReadPageWidth() => widthValue;
    internal void WritePageWidth(double value) => widthValue = value;

    internal double ReadMarginBottom() => marginBottomValue;
    internal void WriteMarginBottom(double value) => marginBottomValue = value;

    internal double ReadMarginTop() => marginTopValue;
    internal void WriteMarginTop(double value) => marginTopValue = value;

    internal double ReadMarginLeft() => marginLeftValue;
    internal void WriteMarginLeft(double value) => marginLeftValue = value;

    internal double ReadMarginRight() => marginRightValue;
    internal void WriteMarginRight(double value) => marginRightValue = value;

    /// <summary>
    /// Backing stores for HeaderOffset and FooterOffset, held in inches whatever SizeUnit is.
    /// </summary>
    private double headerOffset { get; set; }
    private double footerOffset { get; set; }
  }
}
