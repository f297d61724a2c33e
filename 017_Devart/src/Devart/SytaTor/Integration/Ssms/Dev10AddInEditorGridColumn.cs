/*
 * Wraps a native grid column object and exposes its type, index, width and text format through
 * reflection. ColumnType is read once at construction. The other properties read the native fields
 * on every access.
 */
using System;
using System.Windows.Forms;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Integration.Ssms
{
  internal class Dev10AddInEditorGridColumn : IGridColumn, IDisposable
  {
    object nativeColumn;

    public Dev10AddInEditorGridColumn(object nativeColumn)
    {
      this.nativeColumn = nativeColumn;
      this.ColumnType = Accessor.Get<int>(nativeColumn, "m_myColType");
    }

    public void Dispose()
    {
      nativeColumn = null;
    }

    public int ColumnType { get; private set; }

    /// <summary>
    /// Only the type codes 5 and 1 count as text columns.
    /// </summary>
    public bool IsTextColumn => this.ColumnType == 5 || this.ColumnType == 1;

    public object ColumnNative
    {
      get { return this.nativeColumn; }
    }

    public TextFormatFlags TextFormat
    {
      get { return Accessor.Get<TextFormatFlags>(this.ColumnNative, "m_textFormat"); }
    }

    public int ColumnIndex
    {
      get { return Accessor.Get<int>(this.ColumnNative, "m_myColumnIndex"); }
    }

    public int WidthInPixels
    {
      get { return Accessor.Get<int>(this.ColumnNative, "WidthInPixels"); }
    }
  }
}
