using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor
{
  public partial interface IDmlGenerator
  {
    // The statements of the DML generator (006's DmlGenerator, the SQL Server one of 007): INSERT, UPDATE, DELETE,
    // SELECT and the values list, for the object and columns of the parameters.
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
