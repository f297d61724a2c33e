using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Devart.Shell;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor
{
  /// <summary>
  /// Makes a provider's objects by name (IDatabaseProvider.CreateObject("Factory")): its table destination control.
  /// </summary>
  public interface IDatabaseProviderObjectFactory
  {
    object CreateObject(string name);
  }

  /// <summary>
  /// The database providers the program knows (IDatabaseProviderService), registered by the program at start: a
  /// provider is one whose IoC container is registered (ServiceManager.GetContainer); they are listed in the order of
  /// the connections the program keeps, and one asked for by id joins the list.
  /// </summary>
  public class DatabaseProviderService : IDatabaseProviderService
  {
    private readonly List<IDatabaseProvider> providers = new List<IDatabaseProvider>();

    public int Count => Providers.Count;

    public IDatabaseProvider this[int index] => Providers[index];

    /// <summary>The provider with this id; null when it has no container.</summary>
    public IDatabaseProvider this[Guid provider]
    {
      get
      {
        IDatabaseProvider found = providers.Find(p => p.Guid == provider);
        if (found == null && ServiceManager.GetContainer(provider) != null)
        {
          found = new DatabaseProvider(provider);
          providers.Add(found);
        }
        return found;
      }
    }

    private List<IDatabaseProvider> Providers
    {
      get
      {
        IDataConnectionService connections = ServiceManager.TryGetService<IDataConnectionService>();
        if (connections != null)
          foreach (Guid provider in connections.Select(connection => connection.Provider).Distinct().ToList())
            _ = this[provider];
        return providers;
      }
    }

    public IEnumerator<IDatabaseProvider> GetEnumerator() => Providers.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// A provider: its object factory ("Factory"), else the object registered under the name in its container.
    /// </summary>
    private sealed class DatabaseProvider : IDatabaseProvider, IDatabaseProviderObjectFactory
    {
      public DatabaseProvider(Guid guid)
      {
        Guid = guid;
      }

      public Guid Guid { get; }

      public object CreateObject(string name)
      {
        switch (name)
        {
          case "Factory":
            return this;
          case "TableDestinationControl":
            IIocContainer container = ServiceManager.GetContainer(Guid);
            var control = new TableDestinationControl(false);
            control.SetProperty(DestinationProperty.Provider, Guid);
            if (container.IsRegistered<UI.Interfaces.ITableDestinationPresenter>())
              control.DestinationPresenter = (UI.Interfaces.ITableDestinationPresenter)container.Resolve(typeof(UI.Interfaces.ITableDestinationPresenter));
            return control;
          default:
            return ServiceManager.GetContainer(Guid).Resolve(typeof(object), name);
        }
      }
    }
  }
}
