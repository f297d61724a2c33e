using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

// The host's query result grid as the add-in reads it (SSMS19/Contexts/Grid, X3wr/Dev10AddInEditorGrid*): its rows'
// storage, its columns and its keys, with the members their classes in this part hold.
namespace Devart.SytaTor.Integration.Interfaces
{
  public interface IGridStorage
  {
    bool IsValid { get; }

    long RowsCount { get; }

    long TotalNumberOfRows { get; }

    DataTable SchemaTable { get; }

    string GetCellDataAsString(long rowIndex, int colIndex);

    object GetCellData(long rowPosition, int columnPosition);
  }

  public interface IGridColumn
  {
    int ColumnType { get; }

    bool IsTextColumn { get; }

    object ColumnNative { get; }

    TextFormatFlags TextFormat { get; }

    int ColumnIndex { get; }

    int WidthInPixels { get; }
  }

  public interface IGridColumns
  {
    event EventHandler ColumnsReordered;

    IList<IGridColumn> Columns { get; }

    bool HasNonScrollableColumns { get; }

    int GetColumnIndexSnapShot(int columnIndex);
  }

  public interface IGridKeyboard
  {
    event EventHandler<StandardKeyProcessingEventArgs> StandardKeyProcessing;
  }

  /// <summary>A key the grid is about to handle itself; a listener may take it (ShouldHandle false).</summary>
  public abstract class StandardKeyProcessingEventArgs : EventArgs
  {
    protected StandardKeyProcessingEventArgs(Keys key, Keys modifiers)
    {
      Key = key;
      Modifiers = modifiers;
    }

    public Keys Key { get; }

    public Keys Modifiers { get; }

    public abstract bool ShouldHandle { get; set; }
  }
}
