using System;
using System.Collections.Generic;

namespace Devart.Shell
{
  /// <summary>
  /// Coordinates between publisher and subscribers of different loosely-coupled events. 
  /// </summary>
  public class EventAggregator : IEventAggregator
  {
    private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

    /// <summary>
    /// Gets an instance of an event type.
    /// </summary>
    /// <typeparam name="TEventType">Type of event.</typeparam>
    /// <returns>An instance of an event object of type <typeparamref name="TEventType"/>.</returns>
    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
      EventBase existingEvent = null;
      // Events are keyed by their exact type, so each event type has one shared instance. The
      // first request creates and stores it, and later requests return that same object.
      if (!events.TryGetValue(typeof(TEventType), out existingEvent))
      {
        TEventType newEvent = new TEventType();
        events[typeof(TEventType)] = newEvent;
        return newEvent;
      }
      return (TEventType)existingEvent;
    }
  }
}
