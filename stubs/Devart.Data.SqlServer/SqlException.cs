// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): the server's errors and
// messages, written from the callers in 011, made from the ones System.Data.SqlClient reports.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using Client = System.Data.SqlClient;

namespace Devart.Data.SqlServer
{
  public class SqlException : DbException
  {
    internal SqlException(Client.SqlException inner)
      : base(inner.Message, inner)
    {
      Errors = ErrorsOf(inner.Errors);
      HResult = inner.HResult;
    }

    public SqlErrorCollection Errors { get; }

    /// <summary>The number of the first error, as the server gave it (0 for a network error).</summary>
    public int Number => Errors.Count > 0 ? Errors[0].Number : 0;

    internal static SqlErrorCollection ErrorsOf(Client.SqlErrorCollection errors)
    {
      List<SqlError> list = new List<SqlError>();
      foreach (Client.SqlError error in errors)
        list.Add(new SqlError(error));
      return new SqlErrorCollection(list);
    }
  }

  public class SqlError
  {
    internal SqlError(Client.SqlError error)
    {
      Number = error.Number;
      Class = error.Class;
      State = error.State;
      Message = error.Message;
      Procedure = error.Procedure;
      LineNumber = error.LineNumber;
      Server = error.Server;
    }

    public int Number { get; }
    /// <summary>Severity: 10 and below is a message, above that an error.</summary>
    public byte Class { get; }
    public byte State { get; }
    public string Message { get; }
    public string Procedure { get; }
    public int LineNumber { get; }
    public string Server { get; }

    public override string ToString() => Message;
  }

  public class SqlErrorCollection : ReadOnlyCollection<SqlError>
  {
    internal SqlErrorCollection(IList<SqlError> errors)
      : base(errors)
    {
    }
  }

  public class SqlInfoMessageEventArgs : EventArgs
  {
    internal SqlInfoMessageEventArgs(string message, SqlErrorCollection errors)
    {
      Message = message;
      Errors = errors;
    }

    public string Message { get; }
    public SqlErrorCollection Errors { get; }
  }

  public delegate void SqlInfoMessageEventHandler(object sender, SqlInfoMessageEventArgs e);
}
