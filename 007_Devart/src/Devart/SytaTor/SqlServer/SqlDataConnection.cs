using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Devart.Common;
using Devart.Shell;
using Devart.SytaTor.Data;
using SqlClient = Devart.Data.SqlServer;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// A connection to a SQL Server by its connection string, through the maker's provider: it opens a connection to
  /// check the server, lends a connection to a database for each query and reads the database names. What no job of
  /// this program calls on a connection (scripts, data tables, object creation, killing sessions) is not supported.
  /// </summary>
  public class SqlDataConnection : IDataConnection, IDataConnectionSupport, IContainerObject
  {
    private readonly SqlClient.SqlConnectionStringBuilder builder;
    private SqlClient.SqlConnection connection;
    private SqlServerInformation serverInformation = new SqlServerInformation(null);

    /// <summary>A connection by its connection string; without one (the provider's connection support resolved with no
    /// arguments, as the summary registrator asks for its type) it names no server until one is set.</summary>
    public SqlDataConnection(string connectionString = null, string name = null)
    {
      builder = new SqlClient.SqlConnectionStringBuilder(connectionString);
      ConnectionString = connectionString;
      Name = name ?? GetDefaultName();
    }

    public event EventHandler Closing;

    public event EventHandler StateChange;

    public string Name { get; private set; }

    public Guid Provider
    {
      get { return Constants.SqlProviderId; }
    }

    public IDataConnectionSupport ConnectionSupport
    {
      get { return this; }
    }

    public IDataConnection DataConnection
    {
      get { return this; }
    }

    public string ConnectionString { get; private set; }

    public string Database
    {
      get { return builder.InitialCatalog; }
    }

    public string DisplayConnectionString
    {
      get { return GetDefaultName() + (Database.Length > 0 ? "." + Database : string.Empty); }
    }

    public string DisplayText
    {
      get { return Name; }
    }

    /// <summary>The connection's name: the text of the wizards' connection lists, which take the name from it.</summary>
    public override string ToString()
    {
      return Name;
    }

    public bool SuppressConnectForm { get; set; }

    public bool IsValid
    {
      get { return GetDefaultName().Length > 0; }
    }

    public Image Image
    {
      get { return null; }
    }

    public bool IsOpen
    {
      get { return connection != null && connection.State == ConnectionState.Open; }
    }

    public IServerInformation ServerInformation
    {
      get { return serverInformation; }
    }

    public SchemaType SchemaType { get; set; }

    public bool SupportKillIDbConnection
    {
      get { return false; }
    }

    public bool PromptForPassword
    {
      get { return false; }
    }

    public IHierarchy Hierarchy
    {
      get { return null; }
    }

    /// <summary>The node factory of the host's explorer that shows this connection (null: none).</summary>
    public INodeFactory DbObjectNodeFactory { get; set; }

    public void Open()
    {
      if (IsOpen)
        return;
      var opened = new SqlClient.SqlConnection(ConnectionString);
      try
      {
        opened.Open();
      }
      catch
      {
        opened.Dispose();
        throw;
      }
      connection = opened;
      serverInformation = new SqlServerInformation(connection.ServerVersion);
      StateChange?.Invoke(this, EventArgs.Empty);
    }

    public Task OpenAsync(CancellationToken cancellationToken)
    {
      return Task.Run(() => Open(), cancellationToken);
    }

    public void Close()
    {
      if (connection == null)
        return;
      Closing?.Invoke(this, EventArgs.Empty);
      connection.Dispose();
      connection = null;
      StateChange?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// A connection of its own for a query, opened to the given database (the connection's own when none is given).
    /// </summary>
    public IDbConnectionExtension LockIDbConnection(string database = null)
    {
      SqlConnectionExtension lent = CreateIDbConnection();
      try
      {
        lent.Open();
        if (!string.IsNullOrEmpty(database))
          lent.ChangeDatabase(database);
      }
      catch
      {
        lent.Dispose();
        throw;
      }
      return lent;
    }

    public void UnlockIDbConnection(IDbConnection lent, bool flag, bool otherFlag)
    {
      RemoveIDbConnection(lent);
    }

    IDbConnectionExtension IDataConnectionSupport.CreateIDbConnection()
    {
      return CreateIDbConnection();
    }

    public SqlConnectionExtension CreateIDbConnection()
    {
      return new SqlConnectionExtension(new SqlClient.SqlConnection(ConnectionString));
    }

    public void RemoveIDbConnection(IDbConnection lent)
    {
      lent?.Dispose();
    }

    public void ChangeDatabase(IDbConnection lent, string database)
    {
      lent.ChangeDatabase(database);
    }

    /// <summary>
    /// The names of the server's databases; with <paramref name="includeSystem"/> false, the system ones are left out.
    /// </summary>
    public string[] GetDatabaseNames(bool includeSystem)
    {
      var names = new List<string>();
      using (IDbConnectionExtension lent = LockIDbConnection())
      using (IDbCommand command = lent.CreateCommand())
      {
        command.CommandText = "SELECT name FROM sys.databases WHERE @includeSystem = 1 OR database_id > 4 ORDER BY name";
        IDbDataParameter parameter = command.CreateParameter();
        parameter.ParameterName = "@includeSystem";
        parameter.Value = includeSystem ? 1 : 0;
        command.Parameters.Add(parameter);
        using (IDataReader reader = command.ExecuteReader())
          while (reader.Read())
            names.Add(reader.GetString(0));
      }
      return names.ToArray();
    }

    public object GetProperty(string name)
    {
      return serverInformation.GetProperty(name);
    }

    public void Ping()
    {
      using (IDbConnectionExtension lent = LockIDbConnection())
      using (IDbCommand command = lent.CreateCommand())
      {
        command.CommandText = "SELECT 1";
        command.ExecuteScalar();
      }
    }

    public bool IsFatalError(Exception exception)
    {
      return exception is DbException && !IsOpen;
    }

    public bool LoginEquivalentTo(string connectionString)
    {
      var other = new SqlClient.SqlConnectionStringBuilder(connectionString);
      return string.Equals(Text(other, "Data Source"), Text(builder, "Data Source"), StringComparison.OrdinalIgnoreCase)
        && string.Equals(Text(other, "User ID"), Text(builder, "User ID"), StringComparison.OrdinalIgnoreCase);
    }

    public string GetDefaultName()
    {
      return Text(builder, "Data Source") ?? Text(builder, "Server") ?? string.Empty;
    }

    /// <summary>A command with the text, run on the connection that is lent to it (Connection).</summary>
    public IDbCommandExtension CreateCommand(string commandText)
    {
      return new SqlCommandExtension { CommandText = commandText };
    }

    public IDbScript CreateScript(string text)
    {
      throw new NotSupportedException();
    }

    public IDbObjectManager DbObjectManager { get; } = new DbObjectManager();

    public IDataConnectionFactory Factory => throw new NotSupportedException();

    public IDbObject FindDatabase(string name, IDbCommandExtension command)
    {
      throw new NotSupportedException();
    }

    /// <summary>A connection's children are its databases as objects of the model (SqlDatabase), which no part declares.</summary>
    public void CreateChildren(System.Collections.IList children, IDbCommandExtension command, bool forceRefresh, SchemaType schemaType, IAsyncOperation operation)
    {
      throw new NotSupportedException();
    }

    public void OpenFromAsyncOperation(IAsyncOperation operation)
    {
      Open();
    }

    /// <summary>
    /// The entries of the connection string that carry a secret (its password), which are cut from it where it is
    /// stored or shown (the execution history, the export's description).
    /// </summary>
    public Dictionary<string, string> GetSecurityInfo()
    {
      var values = new DbConnectionStringBuilder { ConnectionString = ConnectionString ?? string.Empty };
      var secrets = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      foreach (string key in values.Keys)
        if (string.Equals(key, "Password", StringComparison.OrdinalIgnoreCase) || string.Equals(key, "Pwd", StringComparison.OrdinalIgnoreCase))
          secrets[key] = Text(values, key);
      return secrets;
    }

    public void KillIDbConnection(IDbConnection lent)
    {
      throw new NotSupportedException();
    }

    public void KillIDbConnectionAsync(IDbConnection lent, Action<object[]> callback, object[] args)
    {
      throw new NotSupportedException();
    }

    public IDbDataTable CreateDataTable()
    {
      return new SqlClient.SqlDataTable();
    }

    /// <summary>
    /// An object named typeName of the type given, on this connection: a table (types "Table") of the database given in
    /// name, else of this connection's, not read from the server (the data import's new target table).
    /// </summary>
    public IDbObject CreateObjectByType(string typeName, bool firstFlag, bool secondFlag, bool thirdFlag, string name, params string[] types)
    {
      if (Array.IndexOf(types, "Table") < 0)
        throw new NotSupportedException();
      return new DbObjects.SqlServer.SqlTable(typeName, string.IsNullOrEmpty(name) ? Database : name) { ConnectionSupport = this, ServerInformation = ServerInformation };
    }

    private static string Text(DbConnectionStringBuilder values, string key)
    {
      object value;
      return values.TryGetValue(key, out value) ? Convert.ToString(value) : null;
    }
  }

  /// <summary>
  /// A connection of the maker's provider as the program's connection extension.
  /// </summary>
  public sealed class SqlConnectionExtension : IDbConnectionExtension
  {
    private readonly SqlClient.SqlConnection connection;

    public SqlConnectionExtension(SqlClient.SqlConnection connection)
    {
      this.connection = connection;
    }

    public bool LocalFailover { get; set; }

    /// <summary>Raised with the error when the connection fails to open.</summary>
    public event DbConnectionErrorEventHandler Error;

    public event ConnectionLostEventHandler ConnectionLost
    {
      add { connection.ConnectionLost += value; }
      remove { connection.ConnectionLost -= value; }
    }

    public string ConnectionString
    {
      get { return connection.ConnectionString; }
      set { connection.ConnectionString = value; }
    }

    public int ConnectionTimeout
    {
      get { return connection.ConnectionTimeout; }
    }

    public string Database
    {
      get { return connection.Database; }
    }

    public ConnectionState State
    {
      get { return connection.State; }
    }

    public IDbTransaction BeginTransaction()
    {
      return connection.BeginTransaction();
    }

    public IDbTransaction BeginTransaction(IsolationLevel il)
    {
      return connection.BeginTransaction(il);
    }

    public void ChangeDatabase(string databaseName)
    {
      connection.ChangeDatabase(databaseName);
    }

    public void Close()
    {
      connection.Close();
    }

    public IDbCommand CreateCommand()
    {
      return connection.CreateCommand();
    }

    public void Open()
    {
      try
      {
        connection.Open();
      }
      catch (DbException exception)
      {
        Error?.Invoke(this, new DbConnectionErrorEventArgs(exception));
        throw;
      }
    }

    public void Dispose()
    {
      connection.Dispose();
    }
  }

  /// <summary>
  /// A command of the program on a lent connection (IDbConnectionExtension): the provider's command is made by that
  /// connection when it is set, and given the text, timeout and type set before.
  /// </summary>
  public sealed class SqlCommandExtension : IDbCommandExtension
  {
    private IDbConnection connection;
    private IDbCommand command;
    private string commandText;
    private int commandTimeout = 30;
    private CommandType commandType = CommandType.Text;

    private IDbCommand Command => command ?? throw new InvalidOperationException("The command has no connection.");

    public IDbConnection Connection
    {
      get { return connection; }
      set
      {
        command?.Dispose();
        connection = value;
        command = value?.CreateCommand();
        if (command != null)
        {
          command.CommandText = commandText;
          command.CommandTimeout = commandTimeout;
          command.CommandType = commandType;
        }
      }
    }

    public string CommandText
    {
      get { return commandText; }
      set { commandText = value; if (command != null) command.CommandText = value; }
    }

    public int CommandTimeout
    {
      get { return commandTimeout; }
      set { commandTimeout = value; if (command != null) command.CommandTimeout = value; }
    }

    public CommandType CommandType
    {
      get { return commandType; }
      set { commandType = value; if (command != null) command.CommandType = value; }
    }

    public IDbTransaction Transaction
    {
      get { return Command.Transaction; }
      set { Command.Transaction = value; }
    }

    public IDataParameterCollection Parameters => Command.Parameters;

    public UpdateRowSource UpdatedRowSource
    {
      get { return Command.UpdatedRowSource; }
      set { Command.UpdatedRowSource = value; }
    }

    public void Cancel() => Command.Cancel();

    public IDbDataParameter CreateParameter() => Command.CreateParameter();

    public int ExecuteNonQuery() => Command.ExecuteNonQuery();

    public IDataReader ExecuteReader() => Command.ExecuteReader();

    public IDataReader ExecuteReader(CommandBehavior behavior) => Command.ExecuteReader(behavior);

    public object ExecuteScalar() => Command.ExecuteScalar();

    public void Prepare() => Command.Prepare();

    public void Dispose() => command?.Dispose();
  }
}
