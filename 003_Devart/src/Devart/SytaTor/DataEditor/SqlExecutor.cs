using System;
using System.Collections.Generic;
using System.Data;
using Devart.Shell;
using Devart.Shell.Common.AsyncOperation;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.DataEditor
{
  /// <summary>
  /// The data editor's SQL executor (ISqlExecutor, resolved from the provider's container): it runs the query on the
  /// external connection, else on one the connection lends for the database, into a table the connection makes, reads
  /// the page asked for (PageOffset, PageLength; all rows when PageLength is 0) and hands the table on by ShowData. A
  /// failure is given to the error provider and ends the operation as failed.
  /// </summary>
  public class SqlExecutor : AsyncOperation, ISqlExecutor
  {
    private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

    public SqlExecutor()
      : base(null)
    {
      name = "SqlExecutor";
    }

    public IDataConnectionSupport ConnectionSupport { get; set; }
    public string Database { get; set; }
    public string Moniker { get; set; }
    public string Sql { get; set; }
    public string FragmentText { get; set; }
    public ISqlStatement FragmentSqlStatement { get; set; }
    public int PageOffset { get; set; }
    public int PageLength { get; set; }
    public bool NavigateToError { get; set; }
    public IErrorProvider ErrorProvider { get; set; }
    public IDataParameterCollection Parameters { get; } = new Devart.SytaTor.DbObjects.DbParameterList();
    public IDbConnection ExternalConnection { get; set; }
    public bool ShowErrorMessages { get; set; }
    public bool IsFragmentaryExecute { get; set; }
    public OutputLevel OutputLevel { get; set; }
    public bool ParameterCheck { get; set; }

    public event EventHandler<ShowDataEventArgs> ShowData;
    public event EventHandler<StatementExecutingEventArgs> StatementExecuting;

    /// <summary>Keeps a setting of the executor (the data editor's key-info and output-level requests).</summary>
    public void SetProperty(string name, object value) => properties[name] = value;

    public void TryDispose()
    {
    }

    protected override void DoWork()
    {
      IDbConnection connection = ExternalConnection;
      bool lent = connection == null;
      try
      {
        if (lent)
        {
          ConnectionSupport.Open();
          connection = ConnectionSupport.LockIDbConnection(Database);
        }
        else if (connection.State != ConnectionState.Open)
          connection.Open();
        IDbDataTable table = ConnectionSupport.CreateDataTable();
        IDbCommand command = connection.CreateCommand();
        command.CommandText = Sql;
        foreach (object parameter in Parameters)
          command.Parameters.Add(parameter);
        table.SelectCommand = command;
        if (properties.TryGetValue("PropertyEnforceKeyInfo", out object keyInfo) && true.Equals(keyInfo))
          table.MissingSchemaAction = MissingSchemaAction.AddWithKey;
        table.Prepare();
        for (int skipped = 0; skipped < PageOffset && !table.IsFetchFinished; skipped++)
        {
          table.Fill(1);
          table.Rows.Clear();
        }
        table.Fill(PageLength > 0 ? PageLength : int.MaxValue);
        DataTableInfo info = table.GetInfo();
        info.DataConnectionSupport = ConnectionSupport;
        info.Database = Database;
        info.Schema = (table as Devart.Common.DbDataTable)?.SchemaTable;
        info.StatementType = SqlStatementType.Select;
        info.CanRefreshData = true;
        info.PaginalModeUsed = PageLength > 0;
        info.PageLength = PageLength;
        info.PageOffset = PageOffset;
        ExecuteInMainThread(new Action(() => ShowData?.Invoke(this, new ShowDataEventArgs(new[] { (DataTable)table }))));
      }
      catch (Exception exception) when (!(exception is OperationCanceledException))
      {
        ErrorProvider?.AddError(ErrorCategory.Error, exception.Message, Moniker, new TextSpan(0, 0, 0, 0));
        throw;
      }
      finally
      {
        if (lent && connection != null)
          ConnectionSupport.UnlockIDbConnection(connection, true, false);
      }
    }
  }
}
