using System;
using System.Collections.Generic;
using System.IO;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// Writes a data script (parts 005, 006, 007, 020): DML statements for rows of one object after another, DDL and
  /// comments between them, in or out of a transaction, to its output or, for direct execution, statement by statement
  /// through StatementReady. 006's ScriptBuilder is the base; 007 registers the SQL Server one by name.
  /// </summary>
  public interface IScriptBuilder
  {
    event EventHandler<StatementReadyEventArgs> StatementReady;

    event EventHandler RecordProcessed;

    bool DirectWrite { get; set; }

    TextWriter Output { get; set; }

    bool IsDirectExecution { get; set; }

    DmlType CurrentDmlType { get; }

    IOptionGroup Options { get; set; }

    bool ExternalTransactionHandling { get; set; }

    bool SessionChangedIrreversibly { get; }

    long RecordsProcessed { get; }

    int DeleteCriteriaLength { get; set; }

    void BeginScript(ScriptType scriptType, IServerInformation information, bool prepareSession = true);

    void BeginScript(ScriptType scriptType, IServerInformation information, IEnumerable<IDbTable> preprocessObjects, bool prepareSession = true);

    void EndScript();

    void EndDml();

    void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns);

    void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns, object table);

    void EndDmlForObject();

    void ProcessDmlStatement();

    void ProcessDmlValues(IList<object> values);

    void ProcessDmlValues(IList<DmlColumnInfo> dmlValues);

    void ProcessDdlStatement(string statement);

    void ProcessCustomStatement(string statement, int providerSpecificOptions = 0);

    void BuildNewLine();

    void ProcessComment(string comment, bool format = false);

    void ProcessPrintComment(string comment, bool format = false);

    void StartTransaction();

    void Commit();

    void Rollback();
  }
}
