/*
 * Wraps a grid column held only as an object and reads its fields by name through the Get
 * extension. The column type is read once in the constructor and cached. Text format, index and
 * width are read from the wrapped object on every access, so they follow later changes to it.
 * Dispose only sets the wrapped reference to null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common.Utils;

namespace GridColumns
{
  class GridColumn : IGridColumn, IDisposable
  {
    /// <summary>
    /// Set only in the constructor, so it is not refreshed if the wrapped column's type changes
    /// later.
    /// </summary>
    int columnType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridColumn(object pColumnNative)
    {
      ColumnNative = pColumnNative;
      ColumnType = pColumnNative.Get<int>("m_myColType");
    }

    public int ColumnType
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => columnType;

      [MethodImpl(MethodImplOptions.NoInlining)]
      private set => columnType = value;
    }

    /// <summary>
    /// True only for the type codes 1 and 5; for example, a cached type of 3 gives false.
    /// </summary>
    public bool IsTextColumn
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => ColumnType == 5 || ColumnType == 1;
    }

    object                  columnNative;

    public object           ColumnNative
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => columnNative;

      [MethodImpl(MethodImplOptions.NoInlining)]
      private set => columnNative = value;
    }

    public TextFormatFlags  TextFormat        => ColumnNative.Get<TextFormatFlags>("m_textFormat");


    public int              ColumnIndex       => ColumnNative.Get<int>("m_myColumnIndex");
    public int              WidthInPixels     => ColumnNative.Get<int>("WidthInPixels");


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      ColumnNative = null;
    }
  }
} 
