using System.Data;

namespace Devart.SytaTor.Data
{
  /// <summary>What the data editor (003) reads of a table's info: how it was fetched and on which connection.</summary>
  public partial class DataTableInfo
  {
    /// <summary>The fetch connection stays open after the rows are read (more rows may be fetched on it).</summary>
    public bool KeepConnection { get; set; }

    /// <summary>The connection the rows are read on while the fetch goes on.</summary>
    public IDbConnection FetchConnection { get; set; }

    /// <summary>A connection opened for this table alone, which the executor runs on instead of its own.</summary>
    public IDbConnection DedicatedConnection { get; set; }

    /// <summary>The reader the rows are fetched from.</summary>
    public IDataReader DataReader { get; set; }

    /// <summary>The key columns are read after the rows (the query was run without its key information).</summary>
    public bool GetKeyInfoLater { get; set; }

    /// <summary>The table's query may be run again to refresh it.</summary>
    public bool CanRefreshData { get; set; }

    /// <summary>The rows were fetched a page at a time: a page of PageLength rows from the row PageOffset.</summary>
    public bool PaginalModeUsed { get; set; }

    public int PageLength { get; set; }

    public int PageOffset { get; set; }

    /// <summary>How the editor opens this table, when the one who filled it chose (else the editor's option decides).</summary>
    public DataEditorInitialMode? InitialEditorMode { get; set; }

    /// <summary>The kind of the statement that filled the table (a table filled by other than a SELECT is not edited).</summary>
    public SqlStatementType StatementType { get; set; }
  }
}
