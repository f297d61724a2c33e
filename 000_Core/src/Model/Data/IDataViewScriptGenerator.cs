using System.Collections.Generic;
using System.Data;

namespace Devart.SytaTor.Data
{
  /// <summary>
  /// Writes selected rows of the data editor as a script (its Generate Script As commands): the columns are the rows of
  /// the query's schema table, each value array a row's values in that order. A provider's container gives it, made
  /// with the connection's server information.
  /// </summary>
  public interface IDataViewScriptGenerator
  {
    string ScriptAsWhereIn(DataRow[] schemaColumns, IEnumerable<object[]> values);

    string ScriptAsWhereAndOr(DataRow[] schemaColumns, IEnumerable<object[]> values);

    string ScriptAsInsertTmpTable(DataRow[] schemaColumns, IEnumerable<object[]> values);

    string ScriptAsInsert(DataRow[] schemaColumns, IEnumerable<object[]> values);

    string ScriptAsBulkInsert(DataRow[] schemaColumns, IEnumerable<object[]> values);

    /// <summary>UPDATE statements for the rows, keyed by the columns at uniqueIndexes.</summary>
    string ScriptAsUpdate(DataRow[] schemaColumns, IEnumerable<object[]> values, IEnumerable<int> uniqueIndexes);
  }
}
