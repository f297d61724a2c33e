using System;

namespace Devart.SytaTor.DataImport.Strategies
{
  public partial interface IDataImportHelper
  {
    /// <summary>
    /// Reports an import error at a column and row of a statement (empty and -1 when there is none); the answer
    /// (repeat, continue, stop) decides how the import goes on. <paramref name="canContinue"/> offers going on.
    /// </summary>
    ErrorAction OnError(Exception exception, bool canContinue, string column, int row, string statement);
  }
}
