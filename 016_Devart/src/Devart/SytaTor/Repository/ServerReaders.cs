using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.DbObjectModels;

namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// Reads one kind of object from a server with one query (016's readers): the query for a database, the rows read one
  /// by one between BeforeFetch and AfterFetch, and the names of the readers whose objects it needs first.
  /// </summary>
  public interface IServerReader
  {
    string Name { get; }

    IServerReaderContext Context { get; set; }

    IList<string> DependsOn { get; }

    string GetQuery(string databaseName);

    void BeforeFetch();

    void Read(IDataReader reader);

    void AfterFetch();
  }

  /// <summary>
  /// What the readers of one object (the server, or a database) share while they read: the object, the server, the
  /// models read so far by kind, the root model of each kind, and the readers still to run.
  /// </summary>
  public interface IServerReaderContext
  {
    IDbObjectModel Parent { get; }

    IServerInformation ServerInfo { get; }

    ISchemaObjectNameConverter NameConverter { get; }

    IPropertiesCache PropertiesCache { get; }

    ServerReaderOptions Options { get; }

    string GetDatabaseName();

    void AddReader(IServerReader reader);

    void AddModel(IDbObjectModel model);

    IDbObjectModel GetRootModel(DbObjectType type);

    void SetRootModel(IDbObjectModel model);

    IDescribeModelCollection GetCollection(IServerReader reader, DbObjectType type);

    void SetCollection(IServerReader reader, SortedList<DbObjectType, IDescribeModelCollection> collection);
  }

  /// <summary>Properties kept across readers; none of 016's readers keeps any.</summary>
  public interface IPropertiesCache
  {
  }

  /// <summary>How the readers compare names.</summary>
  public class ServerReaderOptions
  {
    public bool IsDatabaseNameCaseSensitive { get; set; }
  }

  /// <summary>The models one reader read of one kind, in the order of its query.</summary>
  public interface IDescribeModelCollection : IList<IDbObjectModel>
  {
  }

  public class ListModelCollection : List<IDbObjectModel>, IDescribeModelCollection
  {
  }

  /// <summary>
  /// Gives the server's model and the readers that read the children of an object (the server's, or a database's).
  /// </summary>
  public interface IServerReaderProvider
  {
    IDbObjectModel GetServerModel(ILocation location);

    void PrepareReaders(IDataConnectionSupport connection, IServerReaderContext context);

    void FillReaders(IServerReaderContext context);
  }

  /// <summary>
  /// The mapper of a server source: reads the children of an object with the readers of its provider.
  /// </summary>
  public interface IServerObjectMapper : IObjectMapper
  {
    IServerReaderProvider ReaderProvider { get; set; }

    IList<IDbObjectModel> Read(IDbObjectModel parent, IDictionary<DbObjectType, IDbObjectModel> roots);
  }

  /// <summary>Finds a schema among the schemas read, by name, from the position of the last one found.</summary>
  public static class SchemaHelper
  {
    public static IDbObjectModel FindFirst(IDescribeModelCollection schemas, string schemaName, ref int position)
    {
      for (int index = position; schemas != null && index < schemas.Count; ++index)
      {
        if (schemas[index].Name == schemaName)
        {
          position = index;
          return schemas[index];
        }
      }
      return null;
    }
  }

  /// <summary>What a server answered does not fit together (a database asked for is not among the server's).</summary>
  public class InconsistentMetadataException : Exception
  {
    public InconsistentMetadataException(string message)
      : base(message)
    {
    }
  }

  /// <summary>A reader was to bind a reference to a model that was not read.</summary>
  public class BindServerModelsException : Exception
  {
  }

  /// <summary>Options of the models a reader creates: where they were read from and how their names are written.</summary>
  public class DbObjectModelOptions
  {
    public DbObjectModelOptions(ILocation location, ISchemaObjectNameConverter nameConverter)
    {
      Location = location;
      NameConverter = nameConverter;
    }

    public ILocation Location { get; private set; }

    public ISchemaObjectNameConverter NameConverter { get; private set; }
  }
}

namespace Devart.SytaTor
{
  public static class CollectionUtils
  {
    public static IList<T> GetEmptyList<T>()
    {
      return new T[0];
    }
  }
}
