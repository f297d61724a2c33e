// Stand-in for DevExpress WinForms (not served): the server-mode list contract and its descriptors, as the data
// editor's server-mode wrapper of a table (DataTableGridWrapper) implements them, written from that caller.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
  /// <summary>A sort of a server-mode list: the expression sorted on and its direction.</summary>
  public partial class ServerModeOrderDescriptor
  {
    public ServerModeOrderDescriptor(CriteriaOperator sortExpression, bool isDesc) { SortExpression = sortExpression; IsDesc = isDesc; }
    public CriteriaOperator SortExpression { get; }
    public bool IsDesc { get; }

    public override string ToString() => CriteriaOperator.ToString(SortExpression) + (IsDesc ? " DESC" : string.Empty);

    public static string ToString(ServerModeOrderDescriptor[] descriptors) => descriptors == null ? string.Empty : string.Join(";", descriptors.Select(d => d.ToString()));
  }

  /// <summary>A summary asked of a server-mode list.</summary>
  public class ServerModeSummaryDescriptor
  {
  }

  /// <summary>A group of rows of a server-mode list.</summary>
  public class ListSourceGroupInfo
  {
  }

  public class ServerModeExceptionThrownEventArgs : EventArgs
  {
    public ServerModeExceptionThrownEventArgs(Exception exception) { Exception = exception; }
    public Exception Exception { get; }
  }

  public class ServerModeInconsistencyDetectedEventArgs : EventArgs
  {
    public bool Handled { get; set; }
  }

  /// <summary>A list whose filter and sort are applied by its source (the server), not by the grid.</summary>
  public interface IListServer : IList
  {
    void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor[]> sortInfo, int groupCount,
      ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfo);

    event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;

    event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;
  }
}
