using System;
using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>
  /// The database objects of a connection, through which the renames and removals made to them are announced (the
  /// debugger follows them while a session runs). Those who rename and drop objects (the refactoring, the host's
  /// object explorer) are not built yet.
  /// </summary>
  public class DbObjectManager : IDbObjectManager
  {
    public event EventHandler<DbObjectEventArgs> ObjectRemoved;

    public event EventHandler<DbObjectRenamedEventArgs> ObjectRenamed;

    private readonly List<IDbObject> objects = new List<IDbObject>();

    public void AddObject(IDbObject dbObject)
    {
      objects.Add(dbObject);
    }
  }

  public partial interface IDbObjectManager
  {
    /// <summary>Takes an object created on the server (a table the data import made) into the connection's objects.</summary>
    void AddObject(IDbObject dbObject);
  }
}
