using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

// The host's query result grid as the add-in reads it (SSMS19/Contexts/Grid, Ssms/Dev10AddInEditorGrid*): its rows'
// storage, its columns and its keys, with the members their classes in this part hold; the grids of a query's results
// (QueryResultGridContainer) and each grid's parts (QueryResultGrid), with the members their callers use.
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

  /// <summary>The host grid's column types that IGridColumn.ColumnType gives (1 text, 5 hyperlink: the text columns).</summary>
  public static class ColumnType
  {
    public const int Button = 2;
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

  public interface IFocusable
  {
    bool IsFocused { get; }
  }

  public interface IScrollManager
  {
  }

  public interface IGridViewInfo
  {
  }

  public interface IBlockOfCells
  {
  }

  public interface IGridCell
  {
  }

  public interface ISelectionManager
  {
  }

  public interface IQueryResultGrid
  {
    IGridKeyboard Keyboard { get; }

    IScrollManager ScrollManager { get; }

    IGridStorage GridStorage { get; }

    IGridViewInfo GridViewInfo { get; }

    IGridColumns Columns { get; }

    ISelectionManager Selection { get; }
  }

  /// <summary>The grids of one query's results; plug-ins are handed it and follow its grids.</summary>
  public interface IQueryResultGridContainer
  {
    event EventHandler<GridsCollectionChangedEventArgs> GridsAdded;

    event EventHandler<GridsCollectionChangedEventArgs> GridsRemoved;
  }

  /// <summary>The grids added to or removed from a container.</summary>
  public class GridsCollectionChangedEventArgs : EventArgs
  {
    public GridsCollectionChangedEventArgs(IEnumerable<IQueryResultGrid> grids)
    {
      Grids = grids;
    }

    public IEnumerable<IQueryResultGrid> Grids { get; }
  }

  /// <summary>A grid's selection about to change: the number of cells it will hold.</summary>
  public class SelectionEventArgs : EventArgs
  {
    public SelectionEventArgs(long count)
    {
      Count = count;
    }

    public long Count { get; }
  }
}
