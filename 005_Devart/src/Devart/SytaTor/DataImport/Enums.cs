/*
 * Data import enumerations for data direction, delimiter choice, Excel file version, header
 * location and text column splitting.
 */
namespace Devart.SytaTor.DataImport
{
    public enum DataDirection
    {
        DataInRows = 0,
        DataInColumns = 1,
    }

    public enum DelimiterMode
    {
        Tab = 0,
        Space = 1,
        Comma = 2,
        Custom = 3,
        /// <summary>
        /// AutoDefined is the delimiter mode that follows the four fixed choices.
        /// </summary>
        AutoDefined = 4,
    }

    public enum ExcelVersion
    {
        Xls = 0,
        Xlsx = 1,
    }

    public enum HeaderLocation
    {
        None = 0,
        FirstRowInRange = 1,
        ByPosition = 2,
    }

    public enum TextImportColumnSplitting
    {
        Delimiter = 0,
        FixedWidth = 1,
        Custom = 2,
    }
}
