using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// The statements of the DML generator (DmlGenerator, and the SQL Server one): INSERT, UPDATE, DELETE,
  /// SELECT and the values list, for the object and columns of the parameters.
  /// </summary>
  public interface IDmlGenerator
  {
    IOptionGroup Options { get; set; }

    ICodeFormatter Formatter { get; set; }

    List<string> SetSessionOptions(IOptionGroup options, IServerInformation serverInformation);

    void PrepareForDmlGeneration(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues);

    string GenerateValuesList(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues);

    string GenerateInsert(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues);

    string GenerateUpdate(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues);

    string GenerateDelete(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues);

    string GenerateReplace(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues);

    string GenerateSelect(DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues);

    string FormatValue(DmlParameters dmlParams, DmlColumnInfo dmlColumn, object value);
  }
}
