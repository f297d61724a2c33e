/*
 * Shared data export enumerations: column value kinds, a destination's position in a sequence,
 * cell alignments, and what to do on a row error or per exported row.
 */
namespace Devart.SytaTor.DataExport
{
    public enum ColumnInfoType
    {
        Default = 0,
        BlobStream = 1,
        TextStream = 2,
        TypeConvertertable = 3,
    }

    public enum DestinationSequence
    {
        None = 0,
        First = 1,
        Next = 2,
        Last = 4,
    }

    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    public enum RowErrorAction
    {
        ThrowException = 0,
        Retry = 1,
        Ignore = 2,
        Cancel = 3,
    }

    public enum RowExportAction
    {
        Continue = 0,
        Skip = 1,
        Cancel = 2,
    }

    public enum VerticalAlignment
    {
        Bottom = 0,
        Center = 1,
        Top = 2,
    }
}
