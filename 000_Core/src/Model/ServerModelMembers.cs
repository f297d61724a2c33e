using System;
using Devart.SytaTor.DbObjectModels;

namespace Devart.SytaTor
{
  /// <summary>
  /// What the server readers set on a model as they read it: its own id, the ids of its root and parent, the references
  /// that point at it, and where it was read from.
  /// </summary>
  public partial interface IDbObjectModel
  {
    ILocation Location { get; }

    Guid UID { get; }

    Guid RootUID { get; set; }

    Guid ParentUID { get; set; }

    void AddReference(IDbObjectReference reference);
  }

  /// <summary>The object a reference stands for, once the repository has resolved it (the server describer).</summary>
  public partial interface IDbObjectReference
  {
    DbObjectModel Object { get; set; }
  }

  /// <summary>The server model a server source starts from (the server describer sets the database it loads).</summary>
  public partial interface IDbObjectSourceConnection
  {
    IDbObjectModel InitialServer { get; set; }
  }
}

namespace Devart.SytaTor.DbObjectModels
{
  public partial class DbObjectModel
  {
    public Guid UID { get; } = Guid.NewGuid();

    public Guid RootUID { get; set; }

    public Guid ParentUID { get; set; }

    public void AddReference(IDbObjectReference reference)
    {
      References.Add(reference);
    }
  }
}
