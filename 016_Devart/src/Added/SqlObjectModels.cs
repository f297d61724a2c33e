namespace Devart.SytaTor.DbObjectModels.SqlServer
{
  /// <summary>
  /// Kinds of SQL Server functions.
  /// </summary>
  public enum FunctionType
  {
    Scalar,
    TableValued,
    Aggregate
  }

  /// <summary>
  /// Object models of SQL Server tables, triggers and functions, as the object model creator makes them.
  /// </summary>
  public class SqlTableModel : DbObjectModel
  {
    public SqlTableModel(ObjectModelName name, ILocation location)
      : base(name, DbObjectType.Table, location)
    {
    }
  }

  public class TriggerModel : DbObjectModel
  {
    public TriggerModel(ObjectModelName name, ILocation location)
      : base(name, DbObjectType.Trigger, location)
    {
    }
  }

  public class SqlFunctionModel : DbObjectModel
  {
    public SqlFunctionModel(ObjectModelName name, DbObjectType type, ILocation location)
      : base(name, type, location)
    {
    }

    public FunctionType FunctionType { get; set; }
  }
}
