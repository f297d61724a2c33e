using System.Collections.Generic;

namespace Devart.SytaTor.DbObjectModels
{
  /// <summary>A table's model (parts 008, 009), as the CRUD engine and the snapshot writer take it.</summary>
  public class TableModel : DbObjectModel, ITableModel
  {
    public TableModel(ObjectModelName name, ILocation location)
      : base(name, DbObjectType.Table, location)
    {
    }

    public IList<IColumnModel> Columns { get; } = new List<IColumnModel>();
  }

  /// <summary>A column's model (parts 008, 009).</summary>
  public class ColumnModel : DbObjectModel, IColumnModel
  {
    public ColumnModel(ObjectModelName name, ILocation location)
      : base(name, DbObjectType.FromString("Column"), location)
    {
    }

    public DbObjectReference DataType { get; set; }

    public bool IsPrimary { get; set; }

    public bool IsAutoIncrement { get; set; }
  }
}
