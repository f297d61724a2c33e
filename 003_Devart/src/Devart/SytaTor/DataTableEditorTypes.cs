using System;
using System.Data;
using Devart.SytaTor.Data;

namespace Devart.SytaTor
{
  /// <summary>The state of the data editor as a field of the control keeps it.</summary>
  public enum DataEditorState
  {
  }

  /// <summary>The kind of a pattern (masked value) column of the data editor.</summary>
  public enum PatternKind
  {
  }

  /// <summary>A filter condition offered in the extended data editor's list of conditions.</summary>
  public class AltFilterCondition
  {
  }

  /// <summary>What the data editor does once the rows it waits for are fetched.</summary>
  internal enum DataEditorOperationMode
  {
    None,
    MoveLast,
    ExportData
  }

  /// <summary>How the data editor refreshes after its paging mode changes.</summary>
  [Flags]
  internal enum DataEditorControlRefreshOption
  {
    None = 0,
    NoFill = 1,
    RefreshWhenVisible = 2
  }

  /// <summary>The element a data report is made for.</summary>
  public enum ReportElementType
  {
    Report,
    Chart
  }

  /// <summary>Makes data reports and charts of a query (the reporting feature's service).</summary>
  [System.Runtime.InteropServices.Guid("c6cd677a-c253-4a30-9d2d-fc60f6ceeff1")]
  public interface IDataReportService
  {
    void CreateReport(string name, string database, IDbCommand command, IDataConnectionSupport connectionSupport, ReportElementType elementType = ReportElementType.Report);
  }

  /// <summary>A document that runs SQL: its operation and the statement being executed.</summary>
  public interface IExecutableDocument
  {
    IAsyncSqlOperation AsyncSqlOperation { get; }

    event EventHandler<StatementExecutingEventArgs> StatementExecutingSync;
  }

  /// <summary>A document that gives the connection its data editors fetch on.</summary>
  public interface IDbConnectionSource
  {
    IDbConnectionExtension Connection { get; }
  }

  /// <summary>A view that takes the result sets of an operation as text.</summary>
  public interface IDataConsumer
  {
    void BeginConsume();

    void EndConsume();

    int AcceptReader(IAsyncSqlOperation sender, IDataReader reader);

    bool IsBusy { get; }
  }

  /// <summary>Something whose running work can be cancelled.</summary>
  public interface ICancellable
  {
    void Cancel();
  }
}

namespace Devart.SytaTor
{
  /// <summary>The editor of a column whose values follow a pattern (the extended data editor's pattern columns).</summary>
  public class PatternEditColumn : DevExpress.XtraEditors.Repository.RepositoryItemTextEdit
  {
  }

  /// <summary>A row of the grid that has detail rows (a master row).</summary>
  internal class MasterRow
  {
  }
}

namespace Devart.SytaTor
{
  /// <summary>Asks for the caption of a row indicator: the column the row stands for, and the caption to show.</summary>
  public class RowIndicatorCaptionEventArgs : EventArgs
  {
    private readonly DevExpress.XtraGrid.Columns.GridColumn column;

    public RowIndicatorCaptionEventArgs(DevExpress.XtraGrid.Columns.GridColumn column) { this.column = column; }

    public string Caption { get; private set; }

    public DevExpress.XtraGrid.Columns.GridColumn GetColumn() => column;

    public void SetCaption(string caption) => Caption = caption;
  }
}
