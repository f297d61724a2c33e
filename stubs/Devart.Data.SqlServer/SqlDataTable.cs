// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): its data table, written from the
// data editor's calls: it runs its select command and reads the rows a Fill asks for from the command's reader,
// raising RowFetched for each and FetchFinished at the end; a table whose rows are added directly has nothing to fetch.
using System;
using System.Data;
using Devart.Common;
using Devart.SytaTor.Data;

namespace Devart.Data.SqlServer
{
  public class SqlDataTable : DbDataTable, IDbDataTable
  {
    private IDataReader reader;
    private bool suspended;

    public SqlDataTable() { }

    public SqlDataTable(IDbCommand selectCommand) { SelectCommand = selectCommand; }

    public IDbCommand SelectCommand { get; set; }

    public IDbConnection Connection
    {
      get => SelectCommand?.Connection;
      set { if (SelectCommand != null) SelectCommand.Connection = value; }
    }

    /// <summary>Whether the select command has been run.</summary>
    public bool Active { get; private set; }

    /// <summary>Whether no row is left to read: the reader is at its end, or the command never ran.</summary>
    public bool IsFetchFinished => reader == null;

    public bool QueryRecordCount { get; set; }

    public int RecordCount => Rows.Count;

    public RefreshRowMode RefreshMode { get; set; }

    public string UpdatingTable { get; set; }

    /// <summary>Whether row changes are kept until the table is saved.</summary>
    public bool CachedUpdates { get; set; }

    public bool ReturnProviderSpecificTypes { get; set; }

    /// <summary>AddWithKey reads the key columns of the result too (CommandBehavior.KeyInfo).</summary>
    public MissingSchemaAction MissingSchemaAction { get; set; } = MissingSchemaAction.Add;

    public event EventHandler RowFetched;

    public event EventHandler FetchFinished;

    /// <summary>Raised before an edited row is written back; the stand-in writes no rows back.</summary>
    public event DbRowUpdatingEventHandler RowUpdating;

    /// <summary>Runs the select command (opening its connection) and makes the columns of its result.</summary>
    public void Prepare()
    {
      if (Active)
        return;
      if (SelectCommand.Connection.State != ConnectionState.Open)
        SelectCommand.Connection.Open();
      reader = SelectCommand.ExecuteReader(MissingSchemaAction == MissingSchemaAction.AddWithKey ? CommandBehavior.KeyInfo : CommandBehavior.Default);
      Active = true;
      SchemaTable = reader.GetSchemaTable();
      if (Columns.Count == 0)
        for (int i = 0; i < reader.FieldCount; i++)
          Columns.Add(reader.GetName(i), reader.GetFieldType(i));
    }

    /// <summary>Reads rows until the table holds endRow of them or the result ends; a table not filled yet (no
    /// columns) runs its select command first.</summary>
    public void Fill(int endRow)
    {
      suspended = false;
      if (!Active && SelectCommand != null && Columns.Count == 0)
        Prepare();
      while (reader != null && !suspended && Rows.Count < endRow)
      {
        if (!reader.Read())
        {
          CancelFetch();
          return;
        }
        object[] values = new object[reader.FieldCount];
        reader.GetValues(values);
        LoadDataRow(values, true);
        RowFetched?.Invoke(this, EventArgs.Empty);
      }
    }

    public void SuspendFill() => suspended = true;

    protected override void FetchTo(int rowCount) => Fill(rowCount);

    /// <summary>Closes the reader; the rows read so far stay.</summary>
    public void CancelFetch()
    {
      if (reader == null)
        return;
      reader.Close();
      reader = null;
      FetchFinished?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Reads the schema of the select command's result again.</summary>
    public void RefreshSchemaTable()
    {
      using (IDataReader schemaReader = SelectCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
        SchemaTable = schemaReader.GetSchemaTable();
    }

    protected override DataTable CreateInstance() => new SqlDataTable(SelectCommand);
  }
}
