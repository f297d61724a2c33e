using System;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// An error met while describing or scripting database objects (parts 006, 020): the objects, the exception, the
  /// action the handler chooses (abort, ignore, retry ...), whether a handler took it, and the group being read.
  /// </summary>
  public partial class DbObjectErrorEventArgs : EventArgs
  {
    public DbObjectErrorEventArgs(bool handled, Exception exception, IDbObject[] dbObjects, ErrorAction action)
    {
      Handled = handled;
      Exception = exception;
      DbObjects = dbObjects;
      Action = action;
    }

    public bool Handled { get; set; }

    public Exception Exception { get; }

    public IDbObject[] DbObjects { get; }

    public ErrorAction Action { get; set; }

    public string GroupName { get; set; }
  }
}
