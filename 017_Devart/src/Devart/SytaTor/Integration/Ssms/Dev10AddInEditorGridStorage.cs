/*
 * Reads row data from the native grid storage through reflected calls. The storage is fetched
 * once, from the control's m_gridStorage field. IsValid is false when that field was null or after
 * Dispose. The other members call into the storage directly.
 */
using System;
using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration.Ssms
{
  internal class Dev10AddInEditorGridStorage : IGridStorage, IDisposable
  {
    object nativeGrid;

    public Dev10AddInEditorGridStorage(object control)
    {
      this.nativeGrid = Devart.Shell.Common.Utils.Accessor.Get<object>(control, "m_gridStorage");
    }

    public void Dispose()
    {
      this.nativeGrid = null;
    }

    public bool IsValid => nativeGrid != null;

    /// <summary>
    /// RowsCount calls NumRows on every access. TotalNumberOfRows and SchemaTable are read as
    /// member values.
    /// </summary>
    public long RowsCount => Devart.Shell.Common.Utils.Accessor.Invoke<long>(this.nativeGrid, "NumRows");

    public long TotalNumberOfRows => Devart.Shell.Common.Utils.Accessor.Get<long>(this.nativeGrid, "TotalNumberOfRows");

    public System.Data.DataTable SchemaTable => Devart.Shell.Common.Utils.Accessor.Get<System.Data.DataTable>(this.nativeGrid, "m_schemaTable");

    public string GetCellDataAsString(long rowIndex, int colIndex)
    {
      return Devart.Shell.Common.Utils.Accessor.Invoke<string>(nativeGrid, "GetCellDataAsString", rowIndex, colIndex);
    }

    public object GetCellData(long rowPosition, int columnPosition)
    {
      return Devart.Shell.Common.Utils.Accessor.Invoke<object>(this.nativeGrid, "GetCellData", rowPosition, columnPosition);
    }
  }
}
