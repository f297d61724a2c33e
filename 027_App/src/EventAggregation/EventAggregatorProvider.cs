/*
 * Hands out one process-wide wrapper around a single EventAggregator, created on the first
 * GetInstance call, so every caller of GetEvent reaches the same aggregator.
 */
using Devart.Shell;

namespace EventAggregation
{
  internal class EventAggregatorProvider : IEventAggregator
  {
    private EventAggregator eventAggregator;
    private static EventAggregatorProvider instance;

    /// <summary>
    /// Initializes a new instance of the <see cref="EventAggregatorProvider" /> class.
    /// </summary>
    protected EventAggregatorProvider()
    {
      this.eventAggregator = new EventAggregator();
    }

    public static IEventAggregator GetInstance()
    {
      if(EventAggregatorProvider.instance == null)
      {
        EventAggregatorProvider.instance = new EventAggregatorProvider();
      }
      return EventAggregatorProvider.instance;
    }

    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
      // Delegates with no caching of its own; any reuse of event objects comes from the wrapped
      // aggregator.
      return this.eventAggregator.GetEvent<TEventType>();
    }
  }
}
