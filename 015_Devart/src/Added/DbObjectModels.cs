using Devart.Shell;

namespace Devart.SytaTor.DbObjectModels
{
  /// <summary>
  /// Where an object model lives: the server, by its name and connection.
  /// </summary>
  public interface IServerLocation : ILocation
  {
    string Name { get; }

    IDataConnectionSupport ConnectionSupport { get; }
  }

  public class ServerLocation : IServerLocation
  {
    public ServerLocation(string name, IDataConnectionSupport connectionSupport)
    {
      Name = name;
      ConnectionSupport = connectionSupport;
    }

    public string Name { get; private set; }

    public IDataConnectionSupport ConnectionSupport { get; private set; }
  }

  /// <summary>
  /// The name of an object model, with the converter of its server's naming rules.
  /// </summary>
  public class ObjectModelName
  {
    public ObjectModelName(ISchemaObjectNameConverter nameConverter)
    {
      NameConverter = nameConverter;
    }

    public ISchemaObjectNameConverter NameConverter { get; private set; }

    public string Name { get; set; }

    public override string ToString()
    {
      return Name;
    }
  }

  /// <summary>
  /// A link from an object model to its parent (the schema or database it belongs to).
  /// </summary>
  public class DbObjectReference
  {
    public DbObjectType Type { get; set; }

    public DbObjectModel Object { get; set; }

    public DbObjectReference Parent { get; set; }
  }

  /// <summary>
  /// A database object by name, type and location, under its parent.
  /// </summary>
  public class DbObjectModel : IDbObjectModel
  {
    public DbObjectModel(ObjectModelName name, DbObjectType type, ILocation location)
    {
      Name = name;
      Type = type;
      Location = location;
    }

    public ObjectModelName Name { get; private set; }

    public DbObjectType Type { get; private set; }

    public ILocation Location { get; private set; }

    public DbObjectReference Parent { get; set; }
  }

  public class DatabaseModel : DbObjectModel
  {
    public DatabaseModel(ObjectModelName name, ILocation location)
      : base(name, DbObjectType.Database, location)
    {
    }
  }
}
