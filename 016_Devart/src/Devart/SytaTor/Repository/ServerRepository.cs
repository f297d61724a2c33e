using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Shell;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// The server as an object source (016's describer resolves it as "ServerSource"): its connection, the database it reads
  /// from first, and the server model it starts from.
  /// </summary>
  public class ServerSourceConnection : IDbObjectSourceConnection
  {
    public ServerSourceConnection(IDataConnectionSupport connection, string database)
    {
      Connection = connection;
      Database = database;
      Location = new ServerLocation(((IContainerObject)connection).Name, connection);
    }

    public IDataConnectionSupport Connection { get; private set; }

    public string Database { get; private set; }

    public IServerLocation Location { get; private set; }

    public IDbObjectModel InitialServer { get; set; }

    public IDictionary<DbObjectType, string> DefaultOwners { get; } = new Dictionary<DbObjectType, string>();
  }

  /// <summary>
  /// Reads the children of an object from a server source: the provider's readers run on one context, each after the
  /// readers it depends on, each query in the database being read.
  /// </summary>
  public class ServerObjectMapper : IServerObjectMapper, IRootObjectMapper
  {
    private readonly ServerSourceConnection source;

    public ServerObjectMapper(IDbObjectSourceConnection source)
    {
      this.source = (ServerSourceConnection)source;
    }

    public IServerReaderProvider ReaderProvider { get; set; }

    /// <summary>The server's model and its databases.</summary>
    public IList<IDbObjectModel> ReadRoots(IDictionary<DbObjectType, IDbObjectModel> roots)
    {
      IDbObjectModel server = ReaderProvider.GetServerModel(source.Location);
      roots[DbObjectType.Server] = server;
      var models = new List<IDbObjectModel> { server };
      models.AddRange(Read(server, roots));
      return models;
    }

    public IList<IDbObjectModel> Read(IDbObjectModel parent, IDictionary<DbObjectType, IDbObjectModel> roots)
    {
      var context = new ServerReaderContext(source, parent, roots);
      ReaderProvider.PrepareReaders(source.Connection, context);
      ReaderProvider.FillReaders(context);
      string database = context.GetDatabaseName();
      foreach (IServerReader reader in context.OrderedReaders())
      {
        reader.Context = context;
        string query = reader.GetQuery(database);
        reader.BeforeFetch();
        QueryHelper.ExecuteReader(source.Connection, query, null, dataReader =>
        {
          while (dataReader.Read())
            reader.Read(dataReader);
        }, database);
        reader.AfterFetch();
      }
      return context.Models;
    }

    // The readers read every property of a model as they read it; nothing is loaded later or written back.
    public void Load(IList<IDbObjectModel> objects, params string[] properties)
    {
    }

    public void Save(IList<IDbObjectModel> originalObjects, IList<IDbObjectModel> modifiedObjects)
    {
      throw new NotSupportedException();
    }

    private class ServerReaderContext : IServerReaderContext
    {
      private readonly ServerSourceConnection source;
      private readonly IDictionary<DbObjectType, IDbObjectModel> roots;
      private readonly List<IServerReader> readers = new List<IServerReader>();
      private readonly List<SortedList<DbObjectType, IDescribeModelCollection>> collections =
        new List<SortedList<DbObjectType, IDescribeModelCollection>>();

      public ServerReaderContext(ServerSourceConnection source, IDbObjectModel parent, IDictionary<DbObjectType, IDbObjectModel> roots)
      {
        this.source = source;
        this.roots = roots;
        Parent = parent;
        NameConverter = ServiceManager.GetContainer(source.Connection.Provider).Resolve<ISchemaObjectNameConverter>();
      }

      public List<IDbObjectModel> Models { get; } = new List<IDbObjectModel>();

      public IDbObjectModel Parent { get; private set; }

      public IServerInformation ServerInfo => source.Connection.ServerInformation;

      public ISchemaObjectNameConverter NameConverter { get; private set; }

      public IPropertiesCache PropertiesCache => null;

      public ServerReaderOptions Options { get; } = new ServerReaderOptions();

      /// <summary>The database whose children are read, or the source's own database when the server's are.</summary>
      public string GetDatabaseName()
      {
        return Parent.Type == DbObjectType.Database ? Parent.Name : source.Database;
      }

      public void AddReader(IServerReader reader)
      {
        readers.Add(reader);
      }

      public void AddModel(IDbObjectModel model)
      {
        Models.Add(model);
      }

      public IDbObjectModel GetRootModel(DbObjectType type)
      {
        IDbObjectModel model;
        return roots.TryGetValue(type, out model) ? model : null;
      }

      public void SetRootModel(IDbObjectModel model)
      {
        roots[model.Type] = model;
      }

      public IDescribeModelCollection GetCollection(IServerReader reader, DbObjectType type)
      {
        IDescribeModelCollection collection = null;
        collections.FirstOrDefault(c => c.TryGetValue(type, out collection));
        return collection;
      }

      public void SetCollection(IServerReader reader, SortedList<DbObjectType, IDescribeModelCollection> collection)
      {
        collections.Add(collection);
      }

      /// <summary>The readers, each after those it depends on that run in this context.</summary>
      public IEnumerable<IServerReader> OrderedReaders()
      {
        var done = new HashSet<string>();
        var waiting = new List<IServerReader>(readers);
        while (waiting.Count > 0)
        {
          IServerReader next = waiting.FirstOrDefault(r => r.DependsOn.All(d => done.Contains(d) || readers.All(o => o.Name != d)))
            ?? waiting[0];
          waiting.Remove(next);
          done.Add(next.Name);
          yield return next;
        }
      }
    }
  }

  /// <summary>
  /// The objects of a source: its mapper reads the root objects at Fill (a server and its databases, a script's schema and
  /// module), a server database's children when it is loaded up; errors while loading up go to the options' error handler.
  /// </summary>
  public class ObjectRepository : IObjectRepository
  {
    private readonly RepositoryOptions options;
    private readonly List<IDbObjectModel> models = new List<IDbObjectModel>();
    private readonly Dictionary<DbObjectType, IDbObjectModel> roots = new Dictionary<DbObjectType, IDbObjectModel>();

    public ObjectRepository(RepositoryOptions options)
    {
      this.options = options;
    }

    public IObjectMapper Mapper { get; set; }

    private IServerObjectMapper ServerMapper => (IServerObjectMapper)Mapper;

    public void Fill(object filter)
    {
      models.AddRange(((IRootObjectMapper)Mapper).ReadRoots(roots));
    }

    /// <summary>The objects read at Fill of the given kind (the server's databases, the script's schema).</summary>
    public IEnumerable<IDbObjectModel> GetRootObjects(DbObjectType type)
    {
      return models.Where(m => m.Type == type && (m.Parent == null || m.Parent.Type == DbObjectType.Server));
    }

    public void LoadUp(IList<ModelLoadUpInfo> loadUpModels)
    {
      foreach (ModelLoadUpInfo info in loadUpModels)
      {
        try
        {
          var loadRoots = new Dictionary<DbObjectType, IDbObjectModel>(roots);
          loadRoots[DbObjectType.Database] = info.Model;
          models.AddRange(ServerMapper.Read(info.Model, loadRoots));
        }
        catch (Exception ex) when (options.ErrorHandler != null)
        {
          if (!options.ErrorHandler.ProcessException(ex, ErrorCategory.GeneralError))
            throw;
        }
      }
    }

    /// <summary>The object whose names from its database down, joined with dots, are the given full name.</summary>
    public IDbObjectModel GetObject(string fullName)
    {
      return models.FirstOrDefault(m => m.Type != DbObjectType.Server && FullName(m.Parent, m.Name) == fullName);
    }

    public DbObjectModel Resolve(IDbObjectReference reference)
    {
      string fullName = FullName(reference.Parent, reference.Name);
      return (DbObjectModel)models.FirstOrDefault(m => m.Type == reference.Type && FullName(m.Parent, m.Name) == fullName);
    }

    public void Dispose()
    {
      models.Clear();
    }

    private static string FullName(IDbObjectReference parent, string name)
    {
      for (; parent != null && parent.Type != DbObjectType.Server; parent = parent.Parent)
        name = parent.Name + "." + name;
      return name;
    }
  }

  /// <summary>Registers the server source, its mapper and repository, which 016's describer resolves.</summary>
  [IocRegistration(Feature = "FindInvalidObjects")]
  internal class ServerRepositoryRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      builder.Register<ServerSourceConnection, IDbObjectSourceConnection>("ServerSource");
      builder.Register<ServerObjectMapper, IServerObjectMapper>();
      builder.Register<ObjectRepository, IObjectRepository>();
    }
  }
}
