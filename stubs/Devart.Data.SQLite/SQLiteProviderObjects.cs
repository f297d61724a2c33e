// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): the provider objects that 025's
// BackupMetadataFactory hands out beside its commands: connection-string builder, data adapter and command builder.
using System.Data;
using System.Data.Common;

namespace Devart.Data.SQLite
{
  public class SQLiteConnectionStringBuilder : DbConnectionStringBuilder
  {
    public SQLiteConnectionStringBuilder()
    {
    }

    public SQLiteConnectionStringBuilder(string connectionString)
    {
      ConnectionString = connectionString;
    }
  }

  public class SQLiteDataAdapter : DbDataAdapter
  {
    public SQLiteDataAdapter()
    {
    }

    public SQLiteDataAdapter(SQLiteCommand selectCommand)
    {
      SelectCommand = selectCommand;
    }

    /// <summary>Raised before each row's update command runs; a command builder fills the command here.</summary>
    public event System.EventHandler<RowUpdatingEventArgs> RowUpdating;

    protected override void OnRowUpdating(RowUpdatingEventArgs value)
    {
      RowUpdating?.Invoke(this, value);
    }
  }

  /// <summary>Builds the insert, update and delete commands of a SQLiteDataAdapter from its select command.</summary>
  public class SQLiteCommandBuilder : DbCommandBuilder
  {
    public SQLiteCommandBuilder()
    {
      QuotePrefix = "\"";
      QuoteSuffix = "\"";
    }

    protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
    {
    }

    protected override string GetParameterName(int parameterOrdinal)
    {
      return "@p" + parameterOrdinal;
    }

    protected override string GetParameterName(string parameterName)
    {
      return "@" + parameterName;
    }

    protected override string GetParameterPlaceholder(int parameterOrdinal)
    {
      return "@p" + parameterOrdinal;
    }

    protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
    {
      SQLiteDataAdapter sqliteAdapter = (SQLiteDataAdapter)adapter;
      if (sqliteAdapter == DataAdapter)
        sqliteAdapter.RowUpdating -= OnRowUpdating;
      else
        sqliteAdapter.RowUpdating += OnRowUpdating;
    }

    private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
    {
      RowUpdatingHandler(e);
    }
  }
}
