using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Autofac;

using Devart.Shell.Common;

namespace Devart.Shell
{
  /// <summary>
  /// Stores service holders by GUID and creates services through the IoC container; it is itself
  /// registered as a cacheable service.
  /// </summary>
  internal class ServiceRepository : IServiceContainer, IEnumerable<ServiceHolder>, ICacheable
  {
    private IocContainer.Container container;
    private bool cacheFileWasWritten;
    private Dictionary<Guid, ServiceHolder> registry = new Dictionary<Guid, ServiceHolder>();

    public ServiceRepository()
    {
      this.container = new IocContainer.Container();
      //Это нужно, чтобы сервисы, зарегистрированные в IoC-контейнере (например, ViewModel), не удалялись в момент вызова Resolve
      this.container.RemoveResolvedModule = false;
      this.container.SetDefaultNativeContainer();
      //Так сервисы будут синхронизироваться тем же объектом, что и при загрузке
      SyncRoot = ServiceManager.ServicesAndModulesSyncRoot;
    }

    public object SyncRoot { get; set; }

    public IEnumerable<IServiceHolder> Services
    {
      get
      {
        lock (this.SyncRoot)
        {
          ServiceHolder[] services = new ServiceHolder[this.registry.Count];
          this.registry.Values.CopyTo(services, 0);
          return services;
        }
      }
    }

    /// <summary>
    /// Not locked here; callers take ServicesAndModulesSyncRoot. Add throws on a duplicate
    /// identifier.
    /// </summary>
    public void RegisterService(ServiceHolder service)
    {
      if (service.Instance == null)
      {
        // Only type registrations go to the container; holders with an instance are returned
        // directly by CreateService.
        this.container.RegisterSingletone(service.ServiceType, service.InterfaceType);
      }
      this.registry.Add(service.Identifier, service);
    }

    public void Clear()
    {
      this.registry.Clear();
    }

    public void Remove(Guid id)
    {
      lock (this.SyncRoot)
      {
        this.registry.Remove(id);
      }
    }

    public bool ContainsService(Guid serviceId)
    {
      lock (this.SyncRoot)
      {
        return this.registry.ContainsKey(serviceId);
      }
    }

    /// <summary>
    /// Holders restored from cache carry only a type name, so the interface type is resolved from
    /// it on first creation.
    /// </summary>
    public object CreateService(ServiceHolder serviceHolder)
    {
      if (serviceHolder.Instance != null)
      {
        return serviceHolder.Instance;
      }

      if (serviceHolder.InterfaceType == null)
      {
        serviceHolder.InterfaceType = Type.GetType(serviceHolder.Interface);
      }
      serviceHolder.Instance = this.container.Resolve(serviceHolder.InterfaceType);
      return serviceHolder.Instance;
    }

    public bool TryFindServiceById(Guid identifier, out ServiceHolder holder)
    {
      lock (this.SyncRoot)
      {
        return this.registry.TryGetValue(identifier, out holder);
      }
    }

    /// <summary>
    /// Only loaded services are listed, ordered by creation number, e.g. numbers 2, 0, 1 give the
    /// start order 0, 1, 2.
    /// </summary>
    public IEnumerable<IServiceHolder> GetBootSequenceOfServices()
    {
      List<ServiceHolder> holders = new List<ServiceHolder>();
      foreach (ServiceHolder serviceHolder in this)
      {
        if (serviceHolder.Loaded)
        {
          holders.Add(serviceHolder);
        }
      }
      holders.Sort((x, y) => x.CreationOrderNumber.CompareTo(y.CreationOrderNumber));
      return holders;
    }

    public IEnumerable<Guid> GetBootSequenceOfServiceIds()
    {
      lock (this.SyncRoot)
      {
        // The cast holds because GetBootSequenceOfServices returns a List.
        IList<ServiceHolder> holders = (IList<ServiceHolder>)this.GetBootSequenceOfServices();
        Guid[] ids = new Guid[holders.Count];
        for (int i = 0; i < ids.Length; ++i)
        {
          ids[i] = holders[i].Identifier;
        }
        return ids;
      }
    }

    /// <summary>
    /// Overwrites or adds without checking; callers decide whether replacement is allowed.
    /// </summary>
    public void ReplaceService(Guid id, ServiceHolder holder)
    {
      // A type registration goes to the container again, so the new holder gets a new instance rather than the
      // singleton the container made for the replaced one.
      if (holder.Instance == null)
        this.container.RegisterSingletone(holder.ServiceType, holder.InterfaceType);
      this.registry[id] = holder;
    }

    public IEnumerator<ServiceHolder> GetEnumerator()
    {
      return this.registry.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.registry.Values.GetEnumerator();
    }

    public void SaveToCache(Stream output)
    {
      // Marks that data was written this session so a later LoadFromCache does not overwrite it.
      this.cacheFileWasWritten = true;

      this.container.SaveToCache(output);

      // Count is written as a short, so the format expects fewer than 32768 registrations.
      StreamHelper.WriteShort(output, this.registry.Count);
      foreach (KeyValuePair<Guid, ServiceHolder> pair in this.registry)
      {
        StreamHelper.WriteString(output, pair.Value.Identifier.ToString());
        StreamHelper.WriteString(output, pair.Value.Interface);
        StreamHelper.WriteString(output, pair.Value.Service);
        StreamHelper.WriteBool(output, pair.Value.Cacheable);
      }
    }

    public void LoadFromCache(Stream input)
    {
      // Once this session has written the cache, reading it back is skipped.
      if (this.cacheFileWasWritten)
        return;

      this.container.LoadFromCache(input);

      // Records must be read in the same order SaveToCache writes them: identifier, interface,
      // service, cacheable flag.
      int lenght = StreamHelper.ReadShort(input);
      for (int i = 0; i < lenght; ++i)
      {
        Guid identifier = new Guid(StreamHelper.ReadString(input));
        string @interface = StreamHelper.ReadString(input);
        string service = StreamHelper.ReadString(input);
        bool cacheable = StreamHelper.ReadBool(input);

        //Если сервис был загружен в предыдущей сессии, не нужно его регистрировать, если же такой идентификатор уже зарегистрирован,
        //значит регистрация этого сервиса уже состоялась в этой сессии
        //В противном случае, регистрация сервиса из данного кэша могла бы привести к тому, что регистрация самим модулем или модулем другой библиотеки, работавшей ранее по шаблону Common Service Locator,
        //потерпела бы неудачу
        if (!this.registry.ContainsKey(identifier))
        {
          ServiceHolder holder = new ServiceHolder(identifier, @interface, service, cacheable);
          this.registry.Add(holder.Identifier, holder);
        }
      }
    }

    public void DiscardLoadedData()
    {
    }
  }
}
