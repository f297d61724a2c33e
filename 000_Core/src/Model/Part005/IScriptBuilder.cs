using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Devart.SytaTor
{
  /// <summary>
  /// Writes a DML script (parts 005, 006, 007): the provider's script builder, resolved from its container as "ScriptBuilder".
  /// </summary>
  public interface IScriptBuilder
  {
    /// <summary>Where the script is written.</summary>
    TextWriter Output { get; set; }

    /// <summary>The options of the script (the SQL export options).</summary>
    Devart.Shell.IOptionGroup Options { get; set; }

    void BeginScript(ScriptType scriptType, IServerInformation information, bool prepareSession = true);

    void EndScript();

    void BuildNewLine();

    /// <summary>Starts the statements of one table, whose columns the schema table describes.</summary>
    void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns, DataTable schemaTable);

    /// <summary>Writes the statement of one row.</summary>
    void ProcessDmlValues(IList<object> values);

    void EndDmlForObject();
  }
}
