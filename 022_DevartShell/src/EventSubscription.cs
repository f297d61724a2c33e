using System;

namespace Devart.Shell
{
  /// <summary>
  /// What both subscriptions share: the weak or strong references to the action and the filter,
  /// the token, and how the action is invoked. TFilter is the filter's delegate type.
  /// </summary>
  public abstract class EventSubscriptionBase<TPayload, TFilter> : IEventSubscription where TFilter : class
  {
    private readonly IDelegateReference actionReference;
    private readonly IDelegateReference filterReference;

    protected EventSubscriptionBase(IDelegateReference actionReference, IDelegateReference filterReference)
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

    public TFilter Filter
    {
      get { return (TFilter)(object)this.filterReference.Target; }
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
      TFilter filter = this.Filter;
      if (action == null || filter == null)
      {
        return null;
      }

      return arguments =>
      {
        if (this.Accepts(filter, arguments, out TPayload payload))
        {
          this.InvokeAction(action, payload);
        }
      };
    }

    /// <summary>
    /// Reads the payload from the published arguments and asks the filter.
    /// </summary>
    protected abstract bool Accepts(TFilter filter, object[] arguments, out TPayload payload);

    protected static TPayload PayloadAt(object[] arguments, int index)
    {
      return arguments != null && arguments.Length > index && arguments[index] != null ? (TPayload)arguments[index] : default(TPayload);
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
  /// Subscription of <see cref="CompositePresentationEventWithSender{TPayload}"/>: published with
  /// (sender, payload); the filter sees both, the action gets the payload.
  /// </summary>
  public class EventSubscription<TPayload> : EventSubscriptionBase<TPayload, Func<object, TPayload, bool>>
  {
    public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
      : base(actionReference, filterReference)
    {
    }

    protected override bool Accepts(Func<object, TPayload, bool> filter, object[] arguments, out TPayload payload)
    {
      object sender = arguments != null && arguments.Length > 0 ? arguments[0] : null;
      payload = PayloadAt(arguments, 1);
      return filter(sender, payload);
    }
  }

  /// <summary>
  /// Subscription of <see cref="CompositePresentationEvent{TPayload}"/>: published with the payload
  /// only; the filter and the action both get the payload.
  /// </summary>
  public class PresentationEventSubscription<TPayload> : EventSubscriptionBase<TPayload, Predicate<TPayload>>
  {
    public PresentationEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
      : base(actionReference, filterReference)
    {
    }

    protected override bool Accepts(Predicate<TPayload> filter, object[] arguments, out TPayload payload)
    {
      payload = PayloadAt(arguments, 0);
      return filter(payload);
    }
  }
}
