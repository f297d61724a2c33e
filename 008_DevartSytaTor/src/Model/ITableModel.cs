using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>A table as a model (parts 008, 009): its columns in their order.</summary>
  public interface ITableModel : IDbObjectModel
  {
    IList<IColumnModel> Columns { get; }
  }

  /// <summary>A model with a data type (parts 008, 009): a reference to the type, holding the type's model when known.</summary>
  public interface ITypedObjectModel : IDbObjectModel
  {
    DbObjectModels.DbObjectReference DataType { get; }
  }

  /// <summary>A table's column as a model (parts 008, 009): its type, and whether it is in the primary key or an identity.</summary>
  public interface IColumnModel : ITypedObjectModel
  {
    bool IsPrimary { get; }

    bool IsAutoIncrement { get; }
  }
}
