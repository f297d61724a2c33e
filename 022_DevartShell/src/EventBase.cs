using System;
using System.Collections.Generic;

namespace Devart.Shell
{
  /// <summary>
  /// Base of the loosely-coupled events handed out by <see cref="EventAggregator"/>: keeps the
  /// subscriptions and publishes arguments to every live one.
  /// </summary>
  public abstract class EventBase
  {
    private readonly List<IEventSubscription> subscriptions = new List<IEventSubscription>();

    /// <summary>
    /// The subscriptions; derived classes lock on it while they read or change it.
    /// </summary>
    protected ICollection<IEventSubscription> Subscriptions
    {
      get { return this.subscriptions; }
    }

    protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
    {
      if (eventSubscription == null)
      {
        throw new ArgumentNullException("eventSubscription");
      }

      eventSubscription.SubscriptionToken = new SubscriptionToken();
      lock (this.Subscriptions)
      {
        this.Subscriptions.Add(eventSubscription);
      }

      return eventSubscription.SubscriptionToken;
    }

    /// <summary>
    /// Drops the subscriptions whose subscriber was collected, then runs the others outside the lock.
    /// </summary>
    protected virtual void InternalPublish(params object[] arguments)
    {
      List<Action<object[]>> executionStrategies = this.PruneAndReturnStrategies();
      foreach (Action<object[]> executionStrategy in executionStrategies)
      {
        executionStrategy(arguments);
      }
    }

    public virtual void Unsubscribe(SubscriptionToken token)
    {
      lock (this.Subscriptions)
      {
        IEventSubscription subscription = this.subscriptions.Find(evt => object.Equals(evt.SubscriptionToken, token));
        if (subscription != null)
        {
          this.Subscriptions.Remove(subscription);
        }
      }
    }

    public virtual bool Contains(SubscriptionToken token)
    {
      lock (this.Subscriptions)
      {
        return this.subscriptions.Exists(evt => object.Equals(evt.SubscriptionToken, token));
      }
    }

    private List<Action<object[]>> PruneAndReturnStrategies()
    {
      List<Action<object[]>> returnList = new List<Action<object[]>>();
      lock (this.Subscriptions)
      {
        for (int i = this.subscriptions.Count - 1; i >= 0; i--)
        {
          Action<object[]> strategy = this.subscriptions[i].GetExecutionStrategy();
          if (strategy == null)
          {
            this.subscriptions.RemoveAt(i);
          }
          else
          {
            returnList.Insert(0, strategy);
          }
        }
      }

      return returnList;
    }
  }
}
