using System.Collections.Generic;
using Devart.SytaTor.Repository;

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

  /// <summary>
  /// The models 016's server readers read (SqlServer/SqlServerObjectReaders.cs): the server with its properties, its databases, their
  /// schemas and their DML triggers with the object each is on.
  /// </summary>
  public class SqlTriggerModel : TriggerModel
  {
    public SqlTriggerModel(ObjectModelName name, DbObjectModelOptions options)
      : base(name, options.Location)
    {
    }

    public IDbObjectReference Target { get; set; }
  }

  public class SqlSchemaModel : DbObjectModel
  {
    public SqlSchemaModel(DbObjectModelOptions options)
      : base(new ObjectModelName(options.NameConverter), DbObjectType.Schema, options.Location)
    {
    }
  }

  /// <summary>A database; its members say which kinds of object are loaded up below it.</summary>
  public class SqlDatabaseModel : DatabaseModel, IDbObjectModel
  {
    public SqlDatabaseModel(ObjectModelName name, DbObjectModelOptions options)
      : base(name, options.Location)
    {
    }

    public new ModelMembers Members { get; } = new ModelMembers();

    IDictionary<DbObjectType, IList<IDbObjectModel>> IDbObjectModel.Members => Members;

    public bool IsSystem { get; set; }
  }

  public class ModelMembers : Dictionary<DbObjectType, IList<IDbObjectModel>>
  {
    public DbObjectType LoadUpMask { get; set; }
  }

  public class ServerModel : DbObjectModel
  {
    public ServerModel(ILocation location)
      : base(new ObjectModelName(null), DbObjectType.Server, location)
    {
    }

    public long ServerVersion { get; set; }

    public string ServerName { get; set; }
  }

  public class SqlServerModel : ServerModel
  {
    public SqlServerModel(ILocation location)
      : base(location)
    {
    }

    public string DefaultDatabase { get; set; }

    public string ProductLevel { get; set; }

    public string Edition { get; set; }

    public int EngineEdition { get; set; }

    public string ProductVersion { get; set; }
  }
}
