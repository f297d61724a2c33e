using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.ExecutionHistory
{
  /// <summary>
  /// Defines an <see cref="CompositePresentationEventWithSender{T}"/> object broadcasts when query info is removed.
  /// </summary>
  internal class QueryInfoRemovedEvent : CompositePresentationEventWithSender<IExecutedQueryInfo[]>
  {
    /// <summary>
    /// The payload array carries every query record removed in one notification, so a single event
    /// may cover several records.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public QueryInfoRemovedEvent() { }
  }
}
