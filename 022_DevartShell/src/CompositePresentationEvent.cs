/*
 * Two loosely-coupled event types built on EventBase: one whose filter also sees the sender, and
 * one that carries the payload alone. Every Subscribe overload funnels into the four-argument
 * virtual overload, which wraps the action and the filter in WeakDelegateReference objects, picks
 * a subscription class by ThreadOption and registers it through InternalSubscribe. Publish hands
 * the data to InternalPublish. Unsubscribe and Contains search the Subscriptions collection under
 * a lock by comparing each subscription's action with the given delegate.
 */
using System;
using System.Linq;

namespace Devart.Shell
{
  /// <summary>
  /// Loosely-coupled event whose payload is published together with its sender.
  /// </summary>
  /// <typeparam name="TPayload">Type of the payload.</typeparam>
  public class CompositePresentationEventWithSender<TPayload> : EventBase
  {
    /// <summary>
    /// Set by the UIDispatcher getter the first time a UI-thread subscription is made, then shared
    /// by all later UI subscriptions of this event instance.
    /// </summary>
    private IEventDispatcher uiDispatcher;

    /// <summary>
    /// Lazily creates a DefaultEventDispatcher on first read and returns the same instance on every
    /// later read.
    /// </summary>
    private IEventDispatcher UIDispatcher
    {
      get
      {
        if (this.uiDispatcher == null)
        {
          this.uiDispatcher = new DefaultEventDispatcher();
        }

        return this.uiDispatcher;
      }
    }

    /// <summary>
    /// Shortest form: runs on the publisher thread, holds the subscriber weakly and uses no filter.
    /// </summary>
    public SubscriptionToken Subscribe(Action<TPayload> action)
    {
      return this.Subscribe(action, ThreadOption.PublisherThread);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
    {
      return this.Subscribe(action, threadOption, false);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
    {
      return this.Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
    {
      return this.Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
    }

    /// <summary>
    /// Here the filter receives the sender as well as the payload.
    /// </summary>
    public SubscriptionToken Subscribe(Action<TPayload> action, Func<object, TPayload, bool> filter)
    {
      return this.Subscribe(action, ThreadOption.PublisherThread, false, filter);
    }

    /// <summary>
    /// With keepSubscriberReferenceAlive false, only a weak reference to the action's target is
    /// held, so once the subscriber object is collected its delegate can no longer be rebuilt; true
    /// keeps the delegate itself.
    /// </summary>
    public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Func<object, TPayload, bool> filter)
    {
      IDelegateReference actionReference = new WeakDelegateReference(action, keepSubscriberReferenceAlive);
      IDelegateReference filterReference;
      if (filter != null)
      {
        filterReference = new WeakDelegateReference(filter, keepSubscriberReferenceAlive);
      }
      else
      {
        // The default accept-everything filter is held strongly because no other object keeps it
        // alive.
        filterReference = new WeakDelegateReference(new Func<object, TPayload, bool>((sender, payload) => true), true);
      }

      EventSubscription<TPayload> subscription;
      // Background subscriptions queue the action on the thread pool, UI subscriptions pass it to
      // the dispatcher, and any other option uses the plain EventSubscription.
      switch (threadOption)
      {
        case ThreadOption.BackgroundThread:
          subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
          break;
        case ThreadOption.UIThread:
          subscription = new UIEventSubscription<TPayload>(actionReference, filterReference, this.UIDispatcher);
          break;
        default:
          subscription = new EventSubscription<TPayload>(actionReference, filterReference);
          break;
      }

      // Registration and creation of the returned token happen in EventBase.InternalSubscribe.
      return this.InternalSubscribe(subscription);
    }

    /// <summary>
    /// Sender and payload are passed to InternalPublish as two separate arguments.
    /// </summary>
    public virtual void Publish(object sender, TPayload payload)
    {
      this.InternalPublish(sender, payload);
    }

    /// <summary>
    /// The lock makes the search and the removal one step for other code locking the same
    /// collection; only the first matching subscription is removed, and a delegate that matches
    /// nothing is ignored.
    /// </summary>
    public virtual void Unsubscribe(Action<TPayload> subscriber)
    {
      lock (this.Subscriptions)
      {
        IEventSubscription subscription = this.Subscriptions.Cast<EventSubscription<TPayload>>()
          .FirstOrDefault(evt => evt.GetAction() == (Delegate)subscriber);
        if (subscription != null)
        {
          this.Subscriptions.Remove(subscription);
        }
      }
    }

    /// <summary>
    /// Same lookup under the same lock as Unsubscribe, but nothing is removed.
    /// </summary>
    public virtual bool Contains(Action<TPayload> subscriber)
    {
      IEventSubscription subscription;
      lock (this.Subscriptions)
      {
        subscription = this.Subscriptions.Cast<EventSubscription<TPayload>>()
          .FirstOrDefault(evt => evt.GetAction() == (Delegate)subscriber);
      }

      return subscription != null;
    }
  }

  /// <summary>
  /// Loosely-coupled event that publishes a payload to its subscribers.
  /// </summary>
  /// <typeparam name="TPayload">Type of the payload.</typeparam>
  public class CompositePresentationEvent<TPayload> : EventBase
  {
    /// <summary>
    /// Same lazy dispatcher scheme as in the sender-aware event above.
    /// </summary>
    private IEventDispatcher uiDispatcher;

    private IEventDispatcher UIDispatcher
    {
      get
      {
        if (this.uiDispatcher == null)
        {
          this.uiDispatcher = new DefaultEventDispatcher();
        }

        return this.uiDispatcher;
      }
    }

    public SubscriptionToken Subscribe(Action<TPayload> action)
    {
      return this.Subscribe(action, ThreadOption.PublisherThread);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
    {
      return this.Subscribe(action, threadOption, false);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
    {
      return this.Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
    {
      return this.Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
    }

    /// <summary>
    /// In this type the filter sees only the payload.
    /// </summary>
    public SubscriptionToken Subscribe(Action<TPayload> action, Predicate<TPayload> filter)
    {
      return this.Subscribe(action, ThreadOption.PublisherThread, false, filter);
    }

    public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
    {
      IDelegateReference actionReference = new WeakDelegateReference(action, keepSubscriberReferenceAlive);
      IDelegateReference filterReference;
      if (filter != null)
      {
        filterReference = new WeakDelegateReference(filter, keepSubscriberReferenceAlive);
      }
      else
      {
        // Held strongly for the same reason as the default filter of the sender-aware event.
        filterReference = new WeakDelegateReference(new Predicate<TPayload>(payload => true), true);
      }

      // Subscriptions come from the PresentationEventSubscription family, and Unsubscribe and
      // Contains cast to that type.
      PresentationEventSubscription<TPayload> subscription;
      switch (threadOption)
      {
        case ThreadOption.BackgroundThread:
          subscription = new BackgroundPresentationEventSubscription<TPayload>(actionReference, filterReference);
          break;
        case ThreadOption.UIThread:
          subscription = new UIPresentationEventSubscription<TPayload>(actionReference, filterReference, this.UIDispatcher);
          break;
        default:
          subscription = new PresentationEventSubscription<TPayload>(actionReference, filterReference);
          break;
      }

      return this.InternalSubscribe(subscription);
    }

    /// <summary>
    /// The payload is wrapped in a one-element array for InternalPublish.
    /// </summary>
    public virtual void Publish(TPayload payload)
    {
      this.InternalPublish(new object[] { payload });
    }

    /// <summary>
    /// Removes the first subscription whose action equals the delegate; with no match the
    /// collection is left unchanged.
    /// </summary>
    public virtual void Unsubscribe(Action<TPayload> subscriber)
    {
      lock (this.Subscriptions)
      {
        IEventSubscription subscription = this.Subscriptions.Cast<PresentationEventSubscription<TPayload>>()
          .FirstOrDefault(evt => evt.GetAction() == (Delegate)subscriber);
        if (subscription != null)
        {
          this.Subscriptions.Remove(subscription);
        }
      }
    }

    public virtual bool Contains(Action<TPayload> subscriber)
    {
      IEventSubscription subscription;
      lock (this.Subscriptions)
      {
        subscription = this.Subscriptions.Cast<PresentationEventSubscription<TPayload>>()
          .FirstOrDefault(evt => evt.GetAction() == (Delegate)subscriber);
      }

      return subscription != null;
    }
  }
}
