using System.Collections;
using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers
{
  /// <summary>
  /// Builds the parameters and column descriptions that the DML generator writes statements from (DmlGeneratorHelper,
  /// the SQL Server one of 007).
  /// </summary>
  public interface IDmlGeneratorHelper
  {
    IServerInformation ServerInformation { get; set; }

    DmlParameters CreateDmlParameters(IDbObject table, bool isUseFullName = true);

    IList<DmlColumnInfo> CreateDmlColumns(bool isSource, IList<IDbColumn> columns, IList<IDbColumn> mappedColumns,
      IList<object[]> values, bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options);

    DmlColumnInfo CreateDmlColumnInfo(bool forSource, string name, IDbColumnType columnType, IDbColumnType convertType, IList values,
      bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options);
  }
}
