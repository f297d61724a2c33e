using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.ExecutionHistory
{
  /// <summary>
  /// Defines an <see cref="CompositePresentationEventWithSender{T}"/> object broadcasts when new executed query information arrived.
  /// </summary>
  internal class QueryInfoAddedEvent : CompositePresentationEventWithSender<IExecutedQueryInfo[]>
  {
    /// <summary>
    /// The payload array carries every query record added in one notification, so subscribers
    /// should handle more than one item per call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public QueryInfoAddedEvent() { }
  }
}
