using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// Published by the editor after a query ran; 012 records it, 013 hands it to its listeners.
  /// </summary>
  public class QueryExecutedEvent : CompositePresentationEventWithSender<QueryExecutedEventArgs>
  {
  }
}
