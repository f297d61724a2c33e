using System.Collections.Generic;

namespace Devart.SytaTor.DbObjectControllers
{
  public partial class DmlGenerator
  {
    /// <summary>
    /// Writes a statement that inserts the row or replaces the one with the same key: REPLACE INTO with the column
    /// list and values of an INSERT. A server without REPLACE writes its own form (SQL Server: MERGE).
    /// </summary>
    protected virtual void GenerateReplace(OutputProvider output, DmlParameters dmlParams, IList<DmlColumnInfo> dmlValues)
    {
      CheckObjectName(dmlParams);
      this.clauseType = ClauseType.Replace;
      output.Write("REPLACE INTO ");
      output.Write(dmlParams.ObjectFullName);
      GenerateInsert(output, true, dmlParams, dmlValues);
    }
  }
}
