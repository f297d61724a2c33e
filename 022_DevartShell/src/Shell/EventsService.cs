namespace Devart.Shell
{
  /// <summary>
  /// The shell's event aggregator: one shared instance of each event type.
  /// </summary>
  public sealed class EventsService : EventAggregator, IEventsService
  {
  }
}
