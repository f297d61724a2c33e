/*
 * Describes one registered service: the interface GUID that identifies it, the interface and
 * implementation type names, whether it is cacheable, and its instance once created. The
 * type-based constructors take the names from the types and mark the holder cacheable when the
 * implementation is ICacheable, while the name-based constructor alone leaves both Type properties
 * null. CreationOrderNumber starts at -1, so Loaded stays false until a non-negative order number
 * is set while Instance is non-null.
 */
using System;
using System.Diagnostics;

namespace Devart.Shell
{
  [DebuggerDisplay("{Service}")]
  internal class ServiceHolder : IServiceHolder
  {
    private string _service;
    private string _interface;
    private bool canBeReplaced;
    private int creationOrderNumber;

    public ServiceHolder(Type @interface, Type service)
      : this(@interface.GUID, @interface.AssemblyQualifiedName, service.AssemblyQualifiedName, typeof(ICacheable).IsAssignableFrom(service))
    {
      this.InterfaceType = @interface;
      this.ServiceType = service;
    }

    public ServiceHolder(Type @interface, object service)
      : this(@interface.GUID, @interface.AssemblyQualifiedName, service.GetType().FullName, service is ICacheable)
    {
      this.InterfaceType = @interface;
      this.ServiceType = service.GetType();
      Instance = service;
    }

    public ServiceHolder(Guid identifier, string interfaceTypeName, string serviceTypeName, bool cacheable)
    {
      this.Identifier = identifier;
      this.Interface = interfaceTypeName;
      this.Service = serviceTypeName;
      Cacheable = cacheable;
      CreationOrderNumber = -1;
    }

    public Guid Identifier { get; private set; }

    public string Service
    {
      get => this._service;
      private set => this._service = value;
    }

    public string Interface
    {
      get => this._interface;
      private set => this._interface = value;
    }

    public Type ServiceType { get; private set; }

    public Type InterfaceType { get; set; }

    public bool Cacheable { get; private set; }

    public object Instance { get; set; }

    /// <summary>
    /// Both parts are needed: an instance supplied at registration does not count as loaded until
    /// an order number is assigned.
    /// </summary>
    public bool Loaded => (Instance != null) && (CreationOrderNumber >= 0);

    internal bool CanBeReplaced
    {
      get => this.canBeReplaced;
      set => this.canBeReplaced = value;
    }

    internal int CreationOrderNumber
    {
      get => this.creationOrderNumber;
      set => this.creationOrderNumber = value;
    }
  }
}
