using System;

namespace Devart.Shell
{
  /// <summary>
  /// Subscription of <see cref="CompositePresentationEventWithSender{TPayload}"/>: published with
  /// (sender, payload); the filter sees both, the action gets the payload.
  /// </summary>
  public class EventSubscription<TPayload> : IEventSubscription
  {
    private readonly IDelegateReference actionReference;
    private readonly IDelegateReference filterReference;

    public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
    {
      if (actionReference == null)
      {
        throw new ArgumentNullException("actionReference");
      }

      if (filterReference == null)
      {
        throw new ArgumentNullException("filterReference");
      }

      this.actionReference = actionReference;
      this.filterReference = filterReference;
    }

    public Action<TPayload> Action
    {
      get { return (Action<TPayload>)this.actionReference.Target; }
    }

    public Func<object, TPayload, bool> Filter
    {
      get { return (Func<object, TPayload, bool>)this.filterReference.Target; }
    }

    public SubscriptionToken SubscriptionToken { get; set; }

    public Delegate GetAction()
    {
      return this.Action;
    }

    /// <summary>
    /// Null when the subscriber or its filter was collected, so the event drops the subscription.
    /// </summary>
    public virtual Action<object[]> GetExecutionStrategy()
    {
      Action<TPayload> action = this.Action;
      Func<object, TPayload, bool> filter = this.Filter;
      if (action == null || filter == null)
      {
        return null;
      }

      return arguments =>
      {
        object sender = arguments != null && arguments.Length > 0 ? arguments[0] : null;
        TPayload payload = default(TPayload);
        if (arguments != null && arguments.Length > 1 && arguments[1] != null)
        {
          payload = (TPayload)arguments[1];
        }

        if (filter(sender, payload))
        {
          this.InvokeAction(action, payload);
        }
      };
    }

    /// <summary>
    /// Runs the action on the publisher's thread; derived subscriptions move it elsewhere.
    /// </summary>
    public virtual void InvokeAction(Action<TPayload> action, TPayload payload)
    {
      action(payload);
    }
  }

  /// <summary>
  /// Subscription of <see cref="CompositePresentationEvent{TPayload}"/>: published with the payload
  /// only; the filter and the action both get the payload.
  /// </summary>
  public class PresentationEventSubscription<TPayload> : IEventSubscription
  {
    private readonly IDelegateReference actionReference;
    private readonly IDelegateReference filterReference;

    public PresentationEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
    {
      if (actionReference == null)
      {
        throw new ArgumentNullException("actionReference");
      }

      if (filterReference == null)
      {
        throw new ArgumentNullException("filterReference");
      }

      this.actionReference = actionReference;
      this.filterReference = filterReference;
    }

    public Action<TPayload> Action
    {
      get { return (Action<TPayload>)this.actionReference.Target; }
    }

    public Predicate<TPayload> Filter
    {
      get { return (Predicate<TPayload>)this.filterReference.Target; }
    }

    public SubscriptionToken SubscriptionToken { get; set; }

    public Delegate GetAction()
    {
      return this.Action;
    }

    public virtual Action<object[]> GetExecutionStrategy()
    {
      Action<TPayload> action = this.Action;
      Predicate<TPayload> filter = this.Filter;
      if (action == null || filter == null)
      {
        return null;
      }

      return arguments =>
      {
        TPayload payload = default(TPayload);
        if (arguments != null && arguments.Length > 0 && arguments[0] != null)
        {
          payload = (TPayload)arguments[0];
        }

        if (filter(payload))
        {
          this.InvokeAction(action, payload);
        }
      };
    }

    public virtual void InvokeAction(Action<TPayload> action, TPayload payload)
    {
      action(payload);
    }
  }
}
