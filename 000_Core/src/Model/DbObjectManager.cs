using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// The database objects of a connection, through which the renames and removals made to them are announced (the
  /// debugger follows them while a session runs). Those who rename and drop objects (006's refactoring, the host's
  /// object explorer) are not built yet.
  /// </summary>
  public partial class DbObjectManager : IDbObjectManager
  {
    public event EventHandler<DbObjectEventArgs> ObjectRemoved;

    public event EventHandler<DbObjectRenamedEventArgs> ObjectRenamed;
  }
}
