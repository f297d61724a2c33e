using System;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// An asynchronous run of SQL on a connection support: the shell's asynchronous operation
  /// with its SQL, database and paging, raising ShowData with the result tables and StatementExecuting per statement.
  /// </summary>
  public partial interface IAsyncSqlOperation : IAsyncOperation
  {
    IDataConnectionSupport ConnectionSupport { get; set; }

    string Database { get; set; }

    string Moniker { get; set; }

    string Sql { get; set; }

    string FragmentText { get; set; }

    int PageOffset { get; set; }

    int PageLength { get; set; }

    bool NavigateToError { get; set; }

    void SetProperty(string name, object value);

    void TryDispose();

    event EventHandler<ShowDataEventArgs> ShowData;

    event EventHandler<StatementExecutingEventArgs> StatementExecuting;

    /// <summary>Where the operation reports its errors (the data import's direct strategy takes them).</summary>
    Devart.Shell.IErrorProvider ErrorProvider { get; set; }

    /// <summary>The statement of a script that FragmentText holds.</summary>
    Devart.SytaTor.Data.ISqlStatement FragmentSqlStatement { get; set; }
  }
}
