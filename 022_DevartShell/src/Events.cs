/*
 * Delegate-reference and subscription helpers for the presentation events. WeakDelegateReference
 * holds either a strong delegate or a weak reference to the target plus the method and delegate
 * type, and rebuilds a delegate on each read of Target.
 * PresentationEventClassReferenceImplementation keeps its listeners through it and drops dead
 * entries. The subscription subclasses override InvokeAction to run the action on the thread pool
 * or hand it to an IEventDispatcher, and DefaultEventDispatcher forwards to
 * ServiceManager.SyncInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Devart.Shell
{
  internal class WeakDelegateReference : IDelegateReference
  {
    private readonly Delegate strongDelegate;
    private readonly WeakReference weakReference;
    private readonly MethodInfo method;
    private readonly Type delegateType;

    /// <summary>
    /// With keepRef true only strongDelegate is set, and Target returns it before GetTarget is ever
    /// reached.
    /// </summary>
    public WeakDelegateReference(Delegate @delegate, bool keepRef)
    {
      if (@delegate == null)
      {
        throw new ArgumentNullException("delegate");
      }

      if (keepRef)
      {
        this.strongDelegate = @delegate;
        return;
      }

      // Only the target object is held weakly; the method and delegate type are kept so a delegate
      // can be rebuilt later.
      this.weakReference = new WeakReference(@delegate.Target);
      this.method = @delegate.Method;
      this.delegateType = @delegate.GetType();
    }

    public Delegate Target
    {
      get
      {
        if (this.strongDelegate != null)
        {
          return this.strongDelegate;
        }

        return this.GetTarget();
      }
    }

    /// <summary>
    /// Each call creates a new delegate instance, so comparisons with its result must use delegate
    /// equality rather than reference identity.
    /// </summary>
    private Delegate GetTarget()
    {
      // A static method has no target that can be collected, so its delegate can always be
      // rebuilt.
      if (this.method.IsStatic)
      {
        return Delegate.CreateDelegate(this.delegateType, null, this.method);
      }
          
      object target = this.weakReference.Target;
      if (target != null)
      {
        return Delegate.CreateDelegate(this.delegateType, target, this.method);
      }

      // Null means the target object has been garbage collected.
      return null;
    }
  }

  internal class PresentationEventClassReferenceImplementation
  {
    private readonly List<WeakDelegateReference> listeners = new List<WeakDelegateReference>();

    public void AddListener(Delegate listener)
    {
      this.listeners.Add(new WeakDelegateReference(listener, false));
    }

    public void RemoveListener(Delegate listener)
    {
      // Also prunes entries whose target has already been collected.
      this.listeners.RemoveAll(reference =>
        {
          var instance = reference.Target;
          return listener.Equals(instance) || instance == null;
        });
    }

    public void Raise(params object[] args)
    {
      // Drops dead listeners first; the Where below still skips targets collected between the two
      // steps.
      this.listeners.RemoveAll(listener => listener.Target == null);

      // ToList snapshots the list, so handlers that add or remove listeners do not disturb this
      // loop.
      var listenerDelegates = this.listeners.ToList().Select(listener => listener.Target).Where(listener => listener != null);
      foreach (Delegate listenerDelegate in listenerDelegates)
        listenerDelegate.DynamicInvoke(args);
    }
  }

  internal class DefaultEventDispatcher : IEventDispatcher
  {
    public void BeginInvoke(Delegate method, object argument)
    {
      // The single argument is wrapped in an array to match the delegate's one parameter.
      ServiceManager.SyncInvoke.BeginInvoke(method, new object[] { argument });
    }
  }

  internal class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
  {
    public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
      : base(actionReference, filterReference)
    {
    }

    public override void InvokeAction(Action<TPayload> action, TPayload payload)
    {
      // Queues the call and returns at once; the action runs later on a pool thread.
      ThreadPool.QueueUserWorkItem(o => action(payload));
    }
  }

  internal class UIEventSubscription<TPayload> : EventSubscription<TPayload>
  {
    private readonly IEventDispatcher dispatcher;

    public UIEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, IEventDispatcher dispatcher) : base(actionReference, filterReference)
    {
      this.dispatcher = dispatcher;
    }

    public override void InvokeAction(Action<TPayload> action, TPayload payload)
    {
      // Passes the action and payload to the dispatcher instead of calling the action here.
      this.dispatcher.BeginInvoke(action, payload);
    }
  }

  internal class BackgroundPresentationEventSubscription<TPayload>
    : PresentationEventSubscription<TPayload>
  {
    public BackgroundPresentationEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
      : base(actionReference, filterReference)
    {
    }

    public override void InvokeAction(Action<TPayload> action, TPayload payload)
    {
      ThreadPool.QueueUserWorkItem(o => action(payload));
    }
  }

  internal class UIPresentationEventSubscription<TPayload>
    : PresentationEventSubscription<TPayload>
  {
    private readonly IEventDispatcher dispatcher;

    public UIPresentationEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, IEventDispatcher dispatcher)
      : base(actionReference, filterReference)
    {
      this.dispatcher = dispatcher;
    }

    public override void InvokeAction(Action<TPayload> action, TPayload payload)
    {
      this.dispatcher.BeginInvoke(action, payload);
    }
  }
}
