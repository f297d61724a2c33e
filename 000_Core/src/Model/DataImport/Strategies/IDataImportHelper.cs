using System;
using System.Collections.Generic;
using System.Data;

namespace Devart.SytaTor.DataImport.Strategies
{
  public interface IDataImportHelper
  {
    /// <summary>
    /// Reports an import error at a column and row of a statement (empty and -1 when there is none); the answer
    /// (repeat, continue, stop) decides how the import goes on. <paramref name="canContinue"/> offers going on.
    /// </summary>
    ErrorAction OnError(Exception exception, bool canContinue, string column, int row, string statement);

    /// <summary>Reports an error at a column and row; the handler sets the action (it comes in as the default).</summary>
    void ProcessError(Exception exception, ref ErrorAction action, bool canContinue, string column, int row);

    /// <summary>Which source column fills which target column (the SQL Server bulk copy and data reader).</summary>
    IEnumerable<ColumnMappingInfo> Mapping { get; }

    /// <summary>The value of a column of the source's current row, as the import reads it.</summary>
    object ReadValue(IDataReader reader, int columnIndex);
  }
}
