using System;
using System.Data;

namespace Devart.SytaTor
{
  /// <summary>
  /// A stored procedure or function: the command text that calls it, and its parameters with the
  /// values last given to them.
  /// </summary>
  public interface IDbProcedure : IDbObject
  {
    IDataParameterCollection Parameters { get; }

    string GetCommandText(CommandType commandType);
  }

  /// <summary>The database objects of a connection, and the renames and removals made to them.</summary>
  public partial interface IDbObjectManager
  {
    event EventHandler<DbObjectEventArgs> ObjectRemoved;

    event EventHandler<DbObjectRenamedEventArgs> ObjectRenamed;
  }

  public partial interface IDataConnectionSupport
  {
    IDbObjectManager DbObjectManager { get; }
  }

  public class DbObjectEventArgs : EventArgs
  {
    public DbObjectEventArgs(IDbObject dbObject)
    {
      DbObject = dbObject;
    }

    public IDbObject DbObject { get; private set; }
  }

  public class DbObjectRenamedEventArgs : DbObjectEventArgs
  {
    public DbObjectRenamedEventArgs(IDbObject dbObject, string oldFullName, string newFullName)
      : base(dbObject)
    {
      OldFullName = oldFullName;
      NewFullName = newFullName;
    }

    public string OldFullName { get; private set; }

    public string NewFullName { get; private set; }
  }
}
