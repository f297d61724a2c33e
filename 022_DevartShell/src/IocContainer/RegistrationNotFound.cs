using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autofac;
using Autofac.Core;

namespace Devart.Shell.IocContainer
{
  /// <summary>
  /// A service was asked of the native container that has no registration for it yet. Handlers
  /// register it (and set Handled) so that the lookup finds it.
  /// </summary>
  public class RegistrationNotFoundEventArgs : EventArgs
  {
    public RegistrationNotFoundEventArgs(Autofac.Core.Service service)
    {
      var typed = service as IServiceWithType;
      Service = typed != null ? typed.ServiceType : null;
      var keyed = service as KeyedService;
      Key = keyed != null ? keyed.ServiceKey : null;
    }

    /// <summary>The type of the service asked for.</summary>
    public Type Service { get; private set; }

    /// <summary>The name or key of the service asked for; null for a plain typed lookup.</summary>
    public object Key { get; private set; }

    public bool Handled { get; set; }
  }

  /// <summary>
  /// Gives an Autofac container the "registration not found" notification the shell's containers
  /// use to load their modules on demand: a registration source that, when Autofac first looks a
  /// service up, tells the handlers, which may register the service meanwhile.
  /// </summary>
  public static class RegistrationNotFoundExtensions
  {
    private static readonly ConditionalWeakTable<IComponentRegistry, NotifyingSource> Sources = new ConditionalWeakTable<IComponentRegistry, NotifyingSource>();

    public static void AddRegistrationNotFoundHandler(this IContainer container, EventHandler<RegistrationNotFoundEventArgs> handler)
    {
      NotifyingSource source;
      lock (Sources)
      {
        if (!Sources.TryGetValue(container.ComponentRegistry, out source))
        {
          source = new NotifyingSource(container);
          Sources.Add(container.ComponentRegistry, source);
          container.ComponentRegistry.AddRegistrationSource(source);
        }
      }
      source.Add(handler);
    }

    public static void RemoveRegistrationNotFoundHandler(this IContainer container, EventHandler<RegistrationNotFoundEventArgs> handler)
    {
      NotifyingSource source;
      lock (Sources)
      {
        if (!Sources.TryGetValue(container.ComponentRegistry, out source))
          return;
      }
      source.Remove(handler);
    }

    /// <summary>
    /// Tells the handlers that the service is missing; returns whether one of them handled it.
    /// </summary>
    public static bool OnRegistrationNotFound(this IContainer container, Autofac.Core.Service service)
    {
      NotifyingSource source;
      lock (Sources)
      {
        if (!Sources.TryGetValue(container.ComponentRegistry, out source))
          return false;
      }
      return source.Raise(service);
    }

    private sealed class NotifyingSource : IRegistrationSource
    {
      private readonly IContainer container;
      private readonly List<EventHandler<RegistrationNotFoundEventArgs>> handlers = new List<EventHandler<RegistrationNotFoundEventArgs>>();

      public NotifyingSource(IContainer container)
      {
        this.container = container;
      }

      public bool IsAdapterForIndividualComponents
      {
        get { return false; }
      }

      public void Add(EventHandler<RegistrationNotFoundEventArgs> handler)
      {
        lock (this.handlers)
          this.handlers.Add(handler);
      }

      public void Remove(EventHandler<RegistrationNotFoundEventArgs> handler)
      {
        lock (this.handlers)
          this.handlers.Remove(handler);
      }

      public bool Raise(Autofac.Core.Service service)
      {
        EventHandler<RegistrationNotFoundEventArgs>[] current;
        lock (this.handlers)
          current = this.handlers.ToArray();

        var args = new RegistrationNotFoundEventArgs(service);
        if (args.Service == null)
          return false;
        foreach (var handler in current)
          handler(this.container, args);
        return args.Handled;
      }

      /// <summary>
      /// The handlers register what they find straight into the registry, so this source itself
      /// provides nothing.
      /// </summary>
      public IEnumerable<IComponentRegistration> RegistrationsFor(Autofac.Core.Service service, Func<Autofac.Core.Service, IEnumerable<IComponentRegistration>> registrationAccessor)
      {
        Raise(service);
        return Enumerable.Empty<IComponentRegistration>();
      }
    }
  }
}
