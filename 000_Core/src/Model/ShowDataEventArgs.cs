using System;
using System.Collections.Generic;
using System.Data;

namespace Devart.SytaTor
{
  /// <summary>IAsyncSqlOperation.ShowData: the result tables of the statements run (parts 003, 006).</summary>
  public class ShowDataEventArgs : EventArgs
  {
    public ShowDataEventArgs(IList<DataTable> tables)
    {
      Tables = tables;
    }

    public IList<DataTable> Tables { get; }
  }
}
