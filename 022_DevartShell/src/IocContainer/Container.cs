using System.Collections.Generic;
using System;

using Autofac;
using System.Linq;
using Devart.Shell.DocumentHistory;
using System.IO;

namespace Devart.Shell.IocContainer
{
    /// <summary>
    /// The class represents Inversion of Control Container
    /// </summary>
    public class Container : ICacheable, IIocContainerBuilder, IIocContainer, IDisposable, IIocContainerHierarchyItem
    {
        #region Serialization

        /// <summary>
        /// Loads the state from the string
        /// </summary>
        public void LoadFromCache(Stream stream)
        {
            // Reading settings
            Id = stream.ReadGuid();

            // Read module descriptios
            int size = stream.ReadInt();

            // The read order must match SaveToCache: id, module count, modules, child count,
            // children.
            modules = new Dictionary<string, IocModule>(size);
            for (int i = 0; i < size; ++i)
            {
                IocModule module = new IocModule();
                module.LoadFromCache(stream.ReadMemoryStream());

                modules.Add(module.Name, module);
            }

            // Read child containers
            size = stream.ReadInt();

            containers = new Dictionary<Guid, Container>(size);
            for (int i = 0; i < size; ++i)
            {
                Container container = new Container();
                // The native container is assigned before the child is loaded, so its resolution
                // handler is hooked up at the same time.
                container.AssignNativeContainer(nativeContainer);
                container.LoadFromCache(stream.ReadMemoryStream());

                // Children are serialised without their parent link, so it is restored here.
                container.parent = this;
                containers[container.Id] = container;
            }
        }

        /// <summary>
        /// Saves state of this object to the specified stream.
        /// </summary>
        public void SaveToCache(Stream stream)
        {
            // Write settigs
            stream.WriteValue(Id);

            // Writes descriptions of modules
            stream.WriteValue(modules.Count);

            foreach (var item in this.modules)
            {
                // Each module and child is written as its own memory stream, so loading can read
                // it back as one block.
                MemoryStream data = new MemoryStream();
                item.Value.SaveToCache(data);
                stream.WriteValue(data);
            }

            // Write descriptions of child containers
            stream.WriteValue(containers.Count);

            foreach (var item in containers)
            {
                MemoryStream data = new MemoryStream();
                item.Value.SaveToCache(data);
                stream.WriteValue(data);
            }
        }

        /// <summary>
        /// Clears the loaded data
        /// </summary>
        public void DiscardLoadedData()
        {
            // Discard own loaded data
            DiscardLoadedDataInternal();

            // Discard child container
            foreach (var container in containers)
            {
                // Children are discarded recursively before the map is cleared, so nested
                // containers also release their module data.
                container.Value.DiscardLoadedData();
            }

            containers.Clear();
        }

        /// Clears the loaded data of own modules
        private void DiscardLoadedDataInternal()
        {
            foreach (var item in this.modules)
            {
                item.Value.DiscardLoadedData();
            }

            this.modules.Clear();
        }

        #endregion

        /// <summary>
        /// Creates a new instance of the registry
        /// </summary>
        public Container()
            : this(Guid.Empty, null)
        {
        }

        /// <summary>
        /// Create a new instance of the registry
        /// </summary>
        public Container(Guid containerId, Container parentContainer)
        {
            // Guid.Empty marks the root-style id; child containers must have a non-empty id.
            Id = containerId;
            parent = parentContainer;
            containers = new Dictionary<System.Guid, Container>();
            modules = new Dictionary<string, IocModule>();
            // Resolved modules are dropped by default once they have registered their types.
            RemoveResolvedModule = true;
        }

        private Container parent;
        private Autofac.IContainer nativeContainer;

        private Dictionary<string, IocModule> modules;
        // Modules whose registrations are already in the native container: Autofac asks about each service on its first
        // lookup even when it is registered, and a module pushed twice would give its singletons twice.
        private readonly HashSet<IocModule> pushedModules = new HashSet<IocModule>();
        private Dictionary<Guid, Container> containers;

        private Guid id;
        private bool removeResolvedModule;

        /// <summary>
        /// Id of this container
        /// </summary>
        public Guid Id
        {
            get { return id; }
            private set { id = value; }
        }

        /// <summary>
        /// Specifies whether the contaier is root container
        /// </summary>
        public bool IsRoot
        {
            get { return parent == null; }
        }

        /// <summary>
        /// Specifies whether modules should be removed after container finished their resolution
        /// </summary>
        public bool RemoveResolvedModule
        {
            get { return this.removeResolvedModule; }
            set { this.removeResolvedModule = value; }
        }

        /// <summary>
        /// Gets the native container
        /// </summary>
        public Autofac.IContainer NativeContainer
        {
            get
            {
                return this.nativeContainer;
            }
        }

        /// <summary>
        /// Initializes native container with default value.
        /// </summary>
        public void SetDefaultNativeContainer()
        {
            var nativeContainer = new ContainerBuilder().Build();
            this.AssignNativeContainer(nativeContainer);
        }

        /// <summary>
        /// Assigns the specified native container to this instance
        /// </summary>
        public void AssignNativeContainer(Autofac.IContainer nativeContainer)
        {
            if (nativeContainer == null)
                throw new ArgumentNullException("nativeContainer");

            this.nativeContainer = nativeContainer;
            // The same Autofac container is shared by the whole hierarchy; each container adds its
            // own RegistrationNotFound handler.
            SetupWeaver(true);

            foreach (var container in this.containers.Values)
            {
                // Children pick up the new native container so the whole tree resolves through one
                // instance.
                container.AssignNativeContainer(nativeContainer);
            }
        }

        /// Setups or removes event handler that used to resolve modules
        private void SetupWeaver(bool setup)
        {
            // Without a native container there is nothing to subscribe to or unsubscribe from.
            if (this.nativeContainer == null)
                return;

            // Register handler for container events
            if (setup)
                this.nativeContainer.AddRegistrationNotFoundHandler(OnMissedRegistration);
            else
                this.nativeContainer.RemoveRegistrationNotFoundHandler(OnMissedRegistration);
        }

        private void RegisterCore(Type component, Type service, bool singleton, string serviceName)
        {
            if (service == null)
                throw new ArgumentNullException("service");

            if (component == null)
                throw new ArgumentNullException("component");

            IocModule module = null;

            // Registrations are grouped by assembly full name, so types from one assembly share a
            // module that is loaded as a whole.
            string moduleName;
            // Types splited by assemblies
            moduleName = component.Assembly.FullName;

            if (!modules.TryGetValue(moduleName, out module))
            {
                module = new IocModule(moduleName);
                modules[moduleName] = module;
            }

            module.AddRegistration(service, component, singleton, serviceName);
            // A module already pushed is not pushed again, so a registration added later goes to the native container at
            // once (the latest registration wins there; a service registered again gets a new singleton).
            if (pushedModules.Contains(module))
            {
                IocModule added = new IocModule(moduleName);
                added.AddRegistration(service, component, singleton, serviceName);
                added.UpdateContainer(this);
            }
        }

        /// WORKS LIKE Activator.CreateInstance
        private IEnumerable<Autofac.Core.Parameter> GetParameters(params object[] args)
        {
            // Arguments become PositionalParameters in the order they are given; null args
            // gives an empty list.
            List<Autofac.Core.Parameter> result = new List<Autofac.Core.Parameter>();
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    result.Add(new Autofac.PositionalParameter(i, args[i]));
                }
            }
            return result;
        }

        /// <summary>
        /// Every container in the tree gets this event; each one handles only keys aimed at it, and
        /// stops once another has set Handled.
        /// </summary>
        private void OnMissedRegistration(object sender, RegistrationNotFoundEventArgs e)
        {
            // It means that some of modules will handle it
            if (e.Handled)
                return;

            string foundModule = null;

            // A string key means a named lookup, which any container holding the module may
            // satisfy.
            if (e.Key is string)
            {
                // It means that service resolution is requested
                string serviceName = (string)e.Key;
                if (serviceName != null)
                {
                    foreach (var item in this.modules)
                    {
                        IocModule module = item.Value;
                        // Resolve type if it is registered
                        if (module.IsServiceRegistered(e.Service, serviceName))
                        {
                            // The module pushes its registrations into the native container, after
                            // which the retried lookup succeeds.
                            if (pushedModules.Add(module))
                                module.UpdateContainer(this);
                            foundModule = item.Key;
                            e.Handled = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // A null key is treated as Guid.Empty, so only the root answers unkeyed lookups.
                Guid containerID = (e.Key == null) ? Guid.Empty : (Guid)e.Key;
                if (this.Id.Equals(containerID))
                {
                    foreach (var item in this.modules)
                    {
                        IocModule module = item.Value;
                        // Resolve type locally, if it is registered
                        if (module.IsServiceRegistered(e.Service, null))
                        {
                            if (pushedModules.Add(module))
                                module.UpdateContainer(this);
                            foundModule = item.Key;
                            e.Handled = true;
                            break;
                        }
                    }
                }
            }

            // Remove the resolved module if needed
            if (RemoveResolvedModule && !String.IsNullOrEmpty(foundModule))
                this.modules.Remove(foundModule);
        }

        /// <summary>
        /// Creates a container builder that can be used to configure a container
        /// </summary>
        public IIocContainerBuilder CreateContainer(Guid id)
        {
            // Guid.Empty is rejected because it would clash with root lookups in
            // OnMissedRegistration.
            if (id == Guid.Empty)
                throw new ArgumentException("id");

            Container container = null;
            if (!this.containers.TryGetValue(id, out container))
            {
                container = new Container(id, this);
                this.containers[id] = container;
            }

            // A new child gets the native container only if the parent already has one; otherwise
            // AssignNativeContainer passes it down later.
            if (this.nativeContainer != null)
                container.AssignNativeContainer(this.nativeContainer);

            return container;
        }

        /// <summary>
        /// Registers the specified container as a child
        /// </summary>
        public void RegisterContainer(Container childContainer)
        {
            if (childContainer.Id == Guid.Empty)
                throw new ArgumentException("id");

            // An existing child with the same id is replaced without being disposed.
            this.containers[childContainer.Id] = childContainer;
            if (this.nativeContainer != null)
                childContainer.AssignNativeContainer(this.nativeContainer);
            childContainer.parent = this;
        }

        /// <summary>
        /// Registers the specified generic type as an implementation of the specified generic type
        /// </summary>
        public void Register(Type component, Type service)
        {
            RegisterCore(component, service, false, null);
        }

        /// <summary>
        /// Registers the specified generic type as an implementation of the specified generic type
        /// </summary>
        public void RegisterSingletone(Type component, Type service)
        {
            RegisterCore(component, service, true, null);
        }

        /// <summary>
        /// Registers the specified generic type as an implementation of the specified generic type
        /// </summary>
        public void Register(Type component, Type service, string serviceName)
        {
            RegisterCore(component, service, false, serviceName);
        }

        /// <summary>
        /// Registers the specified generic type as an implementation of the specified generic type
        /// </summary>
        public void RegisterSingletone(Type component, Type service, string serviceName)
        {
            RegisterCore(component, service, true, serviceName);
        }

        /// <summary>
        /// Determines whether the specified service  is registered
        /// </summary>
        public bool IsRegistered<T>()
        {
            bool result = false;

            // Checks the native registrations first, then modules not yet loaded, then the parent
            // chain.
            if (NativeContainer != null)
                result = IsRoot ? NativeContainer.IsRegistered<T>() : NativeContainer.IsRegisteredWithKey<T>(Id);

            if (!result)
            {
                foreach (var moduleInfo in this.modules)
                {
                    if (moduleInfo.Value.IsServiceRegistered(typeof(T)))
                        return true;
                }
            }

            if (!result && this.parent != null)
                return this.parent.IsRegistered<T>();

            return result;
        }

        /// <summary>
        /// Determines whether the specified service with specified name is registered
        /// </summary>
        public bool IsRegistered<T>(string serviceName)
        {
            bool result = false;

            // The native check looks up serviceName when one is given; the module check uses the
            // name as well.
            if (NativeContainer != null)
                result = String.IsNullOrEmpty(serviceName)
                    ? (IsRoot ? NativeContainer.IsRegistered<T>() : NativeContainer.IsRegisteredWithKey<T>(Id))
                    : NativeContainer.IsRegisteredWithName(serviceName, typeof(T));

            if (!result)
            {
                foreach (var moduleInfo in this.modules)
                {
                    if (moduleInfo.Value.IsServiceRegistered(typeof(T), serviceName))
                        return true;
                }
            }

            if (!result && this.parent != null)
                return this.parent.IsRegistered<T>(serviceName);

            return result;
        }

        /// <summary>
        /// Creates dependency
        /// </summary>
        public IIocDependency<T> CreateDependency<T>()
            where T : class
        {
            return new IocDependency<T>(this);
        }

        /// <summary>
        /// Resolves the specified service 
        /// </summary>
        public object Resolve(Type serviceType, string serviceName, params object[] args)
        {
            if (String.IsNullOrEmpty(serviceName))
                return Resolve(serviceType, args);

            try
            {
                // Check, trigger module loading, then check again; the second check sees whatever
                // a module just registered.
                if (this.nativeContainer.IsRegisteredWithName(serviceName, serviceType))
                    return this.nativeContainer.ResolveNamed(serviceName, serviceType, GetParameters(args));

                // Let the modules register the missing service
                this.nativeContainer.OnRegistrationNotFound(new Autofac.Core.KeyedService(serviceName, serviceType));

                if (this.nativeContainer.IsRegisteredWithName(serviceName, serviceType))
                    return this.nativeContainer.ResolveNamed(serviceName, serviceType, GetParameters(args));
            }
            catch (Autofac.Core.DependencyResolutionException ex)
            {
                // Unwraps Autofac's wrapper so callers see the component's own exception, or
                // ComponentNotRegisteredException when there is none.
                if (ex.InnerException == null)
                    throw new ComponentNotRegisteredException(ex.Message, ex);
                else
                    throw ex.InnerException;
            }

            // Falls back to the parent chain; only the root throws when the name is found nowhere.
            if (this.parent != null)
                return this.parent.Resolve(serviceType, serviceName, args);

            throw new InvalidOperationException("The named component is not registered.");
        }

        /// <summary>
        /// Resolves the specified service 
        /// </summary>
        public T Resolve<T>(string serviceName, params object[] args)
            where T : class
        {
            return (T)Resolve(typeof(T), serviceName, args);
        }

        /// <summary>
        /// Resolves the specified service 
        /// </summary>
        public object Resolve(Type serviceType, params object[] args)
        {
            object result = null;
            // Resolve services localy
            try
            {
                // The root resolves strictly and throws if the type is missing; children use an
                // optional keyed lookup so the search can go on to the parent.
                if (IsRoot)
                    return this.NativeContainer.Resolve(serviceType, GetParameters(args));

                result = this.NativeContainer.ResolveOptionalService(new Autofac.Core.KeyedService(this.Id, serviceType), GetParameters(args));
            }
            catch (Autofac.Core.DependencyResolutionException ex)
            {
                if (ex.InnerException == null)
                    throw new ComponentNotRegisteredException(ex.Message, ex);

                throw ex.InnerException;
            }

            if (result != null)
                return result;

            // Check parent's repository
            if (this.parent != null)
                return this.parent.Resolve(serviceType, args);

            // Only reached by a child whose chain found nothing; in practice the root throws
            // instead.
            return null;
        }

        /// <summary>
        /// Returns child service by ID if available
        /// </summary>
        public IIocContainer this[Guid id]
        {
            get
            {
                Container result;
                if (!this.containers.TryGetValue(id, out result))
                    return null;

                return result;
            }
        }

        /// <summary>
        /// Returns parent container if available
        /// </summary>
        public IIocContainer Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Returns collection of child containers
        /// </summary>
        public ICollection<IIocContainer> GetChilden()
        {
            IList<IIocContainer> result = new List<IIocContainer>(this.containers.Values.Count);
            foreach (var kvp in this.containers)
            {
                result.Add(kvp.Value);
            }

            return result;
        }

        /// <summary>
        /// Destroys the container and releases unmanaged resources
        /// </summary>
        public virtual void Dispose()
        {
            // Unsubscribing first stops module loading while the tree is being torn down.
            SetupWeaver(false);
            DiscardLoadedDataInternal();

            foreach (var container in this.containers.Values)
            {
                container.Dispose();
            }
            this.containers.Clear();

            if (this.nativeContainer != null)
            {
                // Every child disposes the shared native container too, so disposing is meant for
                // the whole tree at once.
                this.nativeContainer.Dispose();
                this.nativeContainer = null;
            }
        }
    }
}
