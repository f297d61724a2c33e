using System;
using System.Collections.Generic;
using Devart.SytaTor.DbObjectModels;

namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// Objects read from an object source (a script, a server) with their members and references, as 016 walks them: its
  /// mapper fills it with the root objects, loads up the members of the objects asked for, and finds or resolves an object
  /// by its full name or by a reference.
  /// </summary>
  public interface IObjectRepository : IDisposable
  {
    IObjectMapper Mapper { get; set; }

    void Fill(object filter);

    IEnumerable<IDbObjectModel> GetRootObjects(DbObjectType type);

    void LoadUp(IList<ModelLoadUpInfo> models);

    IDbObjectModel GetObject(string fullName);

    DbObjectModel Resolve(IDbObjectReference reference);
  }

  /// <summary>
  /// An object whose members a repository is to load.
  /// </summary>
  public class ModelLoadUpInfo
  {
    public ModelLoadUpInfo(IDbObjectModel model)
    {
      Model = model;
    }

    public IDbObjectModel Model { get; private set; }
  }

  /// <summary>
  /// What a repository reads and how, and who is told of the errors it meets on the way.
  /// </summary>
  public class RepositoryOptions
  {
    public RepositoryOptions(IDbObjectSourceConnection source)
    {
      Source = source;
    }

    public IDbObjectSourceConnection Source { get; private set; }

    public bool DetectDependencies { get; set; }

    public IErrorHandler ErrorHandler { get; set; }
  }
}

namespace Devart.SytaTor
{
  /// <summary>
  /// Is told of an error a repository meets while it reads, and answers whether the reading goes on (016's describer).
  /// </summary>
  public interface IErrorHandler
  {
    bool ProcessException(Exception exception, Devart.Shell.ErrorCategory category);
  }
}
