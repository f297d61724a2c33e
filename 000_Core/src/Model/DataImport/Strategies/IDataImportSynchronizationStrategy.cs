using System;
using System.Collections.Generic;
using System.Data;
using Devart.Shell;

namespace Devart.SytaTor.DataImport.Strategies
{
  /// <summary>
  /// An import's way to the target (the direct and script strategies and their SQL Server forms): the table's
  /// script begun, its rows written per DML statement, then committed or rolled back, as the data import drives it.
  /// </summary>
  public interface IDataImportSynchronizationStrategy
  {
    event EventHandler<EventArgs<long>> RecordsProcessed;

    long ImportedRecordsCount { get; }

    void Initialize(IOptionGroup dataImportOptions, IDataImportHelper dataImportHelper, IDbConnection connection, bool useUnicode);

    bool ProcessWholeReader(IDataReader reader, IAsyncOperation operation);

    void BeginScript(IDbTable table);

    void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns);

    void ProcessDmlValues(IList<object> values);

    void EndDmlForObject();

    void Rollback();

    void Commit();

    void EndScript();
  }
}
