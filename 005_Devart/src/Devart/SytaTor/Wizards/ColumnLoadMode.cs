using System;

namespace Devart.SytaTor.Wizards
{
  /// <summary>
  /// What the export wizard still has to do with the source's columns before the columns page: describe the tables, refresh
  /// the column mapping (RefreshMap is the same flag under the name the destination control uses); Loaded once the columns
  /// page filled the mapping, Preserve to keep it as the user left it.
  /// </summary>
  [Flags]
  internal enum ColumnLoadMode
  {
    None = 0,
    DescribeTable = 1,
    RefreshColumnMapping = 2,
    RefreshMap = RefreshColumnMapping,
    Default = DescribeTable | RefreshColumnMapping,
    Loaded = 4,
    Preserve = 8
  }
}
