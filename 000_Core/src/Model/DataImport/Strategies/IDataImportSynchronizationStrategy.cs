using System;
using System.Collections.Generic;
using System.Data;
using Devart.Shell;

namespace Devart.SytaTor.DataImport.Strategies
{
  public partial interface IDataImportSynchronizationStrategy
  {
    // An import's way to the target (006's direct and script strategies, their SQL Server forms in 007): the table's
    // script begun, its rows written per DML statement, then committed or rolled back, as 005's Import drives it.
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
