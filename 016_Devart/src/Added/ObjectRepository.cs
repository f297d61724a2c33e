using System;
using System.Collections.Generic;

namespace Devart.SytaTor.Repository
{
  /// <summary>
  /// Objects read from an object source (a script, a server) with their members and references, as 016 walks them.
  /// </summary>
  public interface IObjectRepository : IDisposable
  {
    IObjectMapper Mapper { get; set; }

    void Fill(object filter);

    IEnumerable<IRepositoryObject> GetRootObjects(DbObjectType type);
  }

  /// <summary>
  /// An object of a repository: its members by type and the references it makes.
  /// </summary>
  public interface IRepositoryObject
  {
    IDictionary<DbObjectType, IList<IRepositoryObject>> Members { get; }

    IList<IDbObjectReference> References { get; }
  }

  /// <summary>
  /// What a repository reads and how.
  /// </summary>
  public class RepositoryOptions
  {
    public RepositoryOptions(IDbObjectSourceConnection source)
    {
      Source = source;
    }

    public IDbObjectSourceConnection Source { get; private set; }

    public bool DetectDependencies { get; set; }
  }
}
