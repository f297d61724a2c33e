/*
 * Excel writer enumerations covering cell protection and type, font escapement and family,
 * alignments, border line styles, underline types, used attributes, size units, and workbook list
 * kinds.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    public enum CellProtection
    {
        Locked = 1,
        FormulaHidden = 2,
        StyleXF = 4,
    }

    public enum CellTypes
    {
        SST = 0,
        Numeric = 1,
        Blank = 2,
    }

    public enum EscTypes
    {
        None = 0,
        Superscript = 1,
        Subscript = 2,
    }

    public enum ExcelSizeUnit
    {
        Inch = 0,
        Millimeter = 1,
        Centimeter = 2,
    }

    public enum FontFamilys
    {
        None = 0,
        Roman = 1,
        Swiss = 2,
        Modern = 3,
        Script = 4,
        Decorative = 5,
    }

    public enum HorAlign
    {
        General = 0,
        Left = 1,
        Centred = 2,
        Right = 3,
        Filled = 4,
        Justified = 5,
        CentredSelection = 6,
        Distributed = 7,
    }

    public enum LengthSize
    {
        None = 0,
        Bit8 = 1,
        Bit16 = 2,
    }

    public enum LineStyles
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
    }

    public enum UnderlineTypes
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 33,
        DoubleAccounting = 34,
    }

    public enum UsedAttrib
    {
        NumberFormat = 1,
        Font = 2,
        AlignAndWrap = 4,
        BorderLines = 8,
        BackStyle = 16,
        CellProtection = 18,
    }

    public enum VerAlign
    {
        Top = 0,
        Centred = 1,
        Bottom = 2,
        Justified = 3,
        Distributed = 4,
    }

    /// <summary>
    /// Numbers the workbook lists from 0 to 3: fonts, formats, Xf entries and sheets.
    /// </summary>
    public enum WorkbookList
    {
        Font = 0,
        Format = 1,
        Xf = 2,
        Sheet = 3,
    }
}
