using Devart.Shell;

// ObjectModelName, DbObjectReference and DbObjectModel stand in 000_Core (Devart.SytaTor.DbObjectModels), shared with 008.

namespace Devart.SytaTor.DbObjectModels
{
  /// <summary>
  /// Where an object model lives: the server, by its name and connection.
  /// </summary>
  public interface IServerLocation : ILocation
  {
    string Name { get; }

    IDataConnectionSupport ConnectionSupport { get; }

    IDataConnectionSupport Connection { get; }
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

    public IDataConnectionSupport Connection => ConnectionSupport;

    public string Moniker => Name;

    public LocationType Type => LocationType.Server;
  }

  public class DatabaseModel : DbObjectModel
  {
    public DatabaseModel(ObjectModelName name, ILocation location)
      : base(name, DbObjectType.Database, location)
    {
    }
  }
}
