using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>
  /// A column of a generated DML statement (parts 003, 005-008, 020): its name, type and the type its values are
  /// converted to, its values (one per row), and how the generator uses it (condition of the WHERE clause, selectable,
  /// orderable, an expression rather than a column, already formatted).
  /// </summary>
  public partial class DmlColumnInfo : ICloneable
  {
    public DmlColumnInfo()
    {
    }

    /// <summary>
    /// A column of the statement's rows, named in its column list (selectable), as the import, the SQL export and
    /// Generate Script make the columns of their INSERTs.
    /// </summary>
    public DmlColumnInfo(string columnName, string columnType, string convertType, IList values, bool isConditional = false)
    {
      IsSelectable = true;
      ColumnName = columnName;
      ColumnType = columnType;
      ConvertType = convertType;
      Values = values;
      IsConditional = isConditional;
    }

    public string ColumnName { get; set; }

    public string ColumnType { get; set; }

    public string ConvertType { get; set; }

    public string ColumnCollation { get; set; }

    public int ColumnIndex { get; set; }

    public int? ColumnLength { get; set; }

    public int? ColumnPrecision { get; set; }

    public int? ColumnScale { get; set; }

    public string DefaultValue { get; set; }

    public string Expression { get; set; }

    public IList Values { get; set; }

    public bool IsConditional { get; set; }

    public bool IsExpression { get; set; }

    public bool IsSelectable { get; set; }

    public bool IsOrderable { get; set; }

    public bool IsAlreadyFormatted { get; set; }

    public IDictionary<string, object> ExtendedProperties { get; private set; } = new Dictionary<string, object>();

    /// <summary>A copy with its own extended properties; the values list is shared.</summary>
    public object Clone()
    {
      var copy = (DmlColumnInfo)MemberwiseClone();
      copy.ExtendedProperties = new Dictionary<string, object>(ExtendedProperties);
      return copy;
    }
  }
}
