/*
 * Records service-to-component registrations as assembly-qualified type names, writes and reads
 * that list through BinStream, and replays it onto a container on demand. UpdateContainer builds a
 * fresh Autofac ContainerBuilder from every stored record and applies it with Update. Unnamed
 * services become plain registrations on the root container and are keyed by the container's Id on
 * any other container. A per-container flag, kept under a lock, lets a nested call for the same
 * container do the update, after which the outer call stops and skips its own Update.
 */
using System;
using System.Collections.Generic;
using Autofac;

namespace Devart.Shell.IocContainer
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class IocModule : ICacheable
    {
        #region Fields
        /// <summary>
        /// Types are held as assembly-qualified name strings, so records can be cached and reloaded
        /// without resolving them; UpdateContainer turns them back into types with Type.GetType.
        /// </summary>
        List<ComponentRegistrationInfo> registeredComponents;
        /// <summary>
        /// Marks each container now being updated. The flag turns true once a nested
        /// UpdateContainer call for that container has applied the registrations, and the outer
        /// call then removes the entry.
        /// </summary>
        Dictionary<Container, bool> updatingContainers;
        #endregion

        public IocModule() : this(String.Empty) { }
        public IocModule(string name)
        {
            Name = name;
            registeredComponents = new List<ComponentRegistrationInfo>();
            updatingContainers = new Dictionary<Container, bool>();
        }

        public string Name { get; private set; }

        /// <summary>
        /// Appends without a duplicate check, so a repeated registration is kept and replayed
        /// twice.
        /// </summary>
        public void AddRegistration(Type service, Type component, bool isSingletone, string serviceName)
        {
            ComponentRegistrationInfo info = new ComponentRegistrationInfo()
            {
                Service = GetTypeString(service),
                ServiceName = serviceName,
                Component = GetTypeString(component),
                IsSingletone = isSingletone
            };
            registeredComponents.Add(info);
        }

        public bool IsServiceRegistered(string service, string serviceName)
        {
            // A null or empty name matches only records without a name; otherwise the name must
            // match exactly by ordinal comparison. Service strings include the assembly version,
            // so the same type from another assembly version counts as another service.
            if (String.IsNullOrEmpty(serviceName))
                return registeredComponents.FindIndex(
                    delegate(ComponentRegistrationInfo component) { return component.Service == service && String.IsNullOrEmpty(component.ServiceName); }) >= 0;

            return registeredComponents.FindIndex(
                delegate(ComponentRegistrationInfo component) { return component.Service == service && String.Equals(component.ServiceName, serviceName, StringComparison.Ordinal); }) >= 0;
        }

        public bool IsServiceRegistered(Type service)
        {
            return IsServiceRegistered(service, null);
        }

        public bool IsServiceRegistered(Type service, string serviceName)
        {
            return IsServiceRegistered(GetTypeString(service), serviceName);
        }

        public void UpdateContainer(Container container)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            // C# locks are reentrant and the whole update holds this one, so the container can
            // already be present only when the same thread re-enters for it before the first call
            // ends.
            lock (updatingContainers)
            {
                ContainerBuilder builder = new ContainerBuilder();
                bool reupdate = false;
                if (updatingContainers.ContainsKey(container))
                    reupdate = true;
                else
                    updatingContainers.Add(container, reupdate);

                try
                {

                foreach (ComponentRegistrationInfo registration in registeredComponents)
                {
                    Type component = Type.GetType(registration.Component);
                    // The resolved parameter hands this container to any constructor parameter
                    // whose type it is an instance of; ExternallyOwned keeps Autofac from
                    // disposing the components it creates.
                    var componentRegistraion = builder.RegisterType(component).WithParameter(new Autofac.Core.ResolvedParameter((p, c) => p.ParameterType.IsInstanceOfType(container), (p, c) => container)).ExternallyOwned();

                    // Example: the outer call adds the container with false. A nested call finds
                    // it, sets reupdate, registers everything, applies Update and flips the flag
                    // to true. Back here, the outer loop sees true, breaks, and the check below
                    // skips its own Update.
                    if (!reupdate && updatingContainers[container])
                        break;

                    Type service = Type.GetType(registration.Service);
                    if (String.IsNullOrEmpty(registration.ServiceName))
                    {
                        if (container.IsRoot)
                        {
                            componentRegistraion = componentRegistraion.As(service);
                        }
                        else
                        {
                            // Unnamed services on a child container are keyed by its Id, which
                            // keeps them apart from the root's and from other children's.
                            componentRegistraion = componentRegistraion.Keyed(container.Id, service);
                        }
                    }
                    else
                    {
                        componentRegistraion = componentRegistraion.Named(registration.ServiceName, service);
                    }
                    if (registration.IsSingletone)
                        componentRegistraion.SingleInstance();
                    else
                        componentRegistraion.InstancePerDependency();
                }

                if (reupdate || !updatingContainers[container])
                    builder.Update(container.NativeContainer);
                }
                finally
                {

                // Runs even when registration throws: a nested call leaves the entry flagged for
                // the outer call, and the outer call removes it.
                if (reupdate)
                    updatingContainers[container] = true;

                else
                    updatingContainers.Remove(container);
                }
            }
        }

        #region Implementation
        private string GetTypeString(Type t)
        {
            return t.AssemblyQualifiedName;
        }
        #endregion

        /// <summary>
        /// Writes the module name, then each record's fields back to back with no count, so
        /// LoadFromCache reads records until the stream ends.
        /// </summary>
        public void SaveToCache(System.IO.Stream stream)
        {
            System.IO.BinarySerialization.BinStream.Write(stream, Name);
            foreach (ComponentRegistrationInfo registration in registeredComponents)
                registration.SaveToCache(stream);
        }

        /// <summary>
        /// Needs a seekable stream holding only this module's data, since it compares Position with
        /// Length and treats every remaining byte as records; loaded records are added after any
        /// already present.
        /// </summary>
        public void LoadFromCache(System.IO.Stream stream)
        {
            Name = System.IO.BinarySerialization.BinStream.ReadString(stream);
            while (stream.Position < stream.Length)
            {
                ComponentRegistrationInfo registration = new ComponentRegistrationInfo();
                registration.LoadFromCache(stream);
                registeredComponents.Add(registration);
            }
        }

        public void DiscardLoadedData()
        {
            Name = null;
            registeredComponents.Clear();
        }

        [System.Diagnostics.DebuggerDisplay("{Service}")]
        private class ComponentRegistrationInfo : ICacheable
        {
            public string Service { get; set; }
            public string ServiceName { get; set; }
            public string Component { get; set; }
            public bool IsSingletone { get; set; }

            /// <summary>
            /// BinStream writes a null ServiceName as an empty string, so it reads back as empty,
            /// which the IsNullOrEmpty checks treat the same as null.
            /// </summary>
            public void SaveToCache(System.IO.Stream stream)
            {
                System.IO.BinarySerialization.BinStream.Write(stream, Service);
                System.IO.BinarySerialization.BinStream.Write(stream, ServiceName);
                System.IO.BinarySerialization.BinStream.Write(stream, Component);
                System.IO.BinarySerialization.BinStream.Write(stream, IsSingletone);
            }

            public void LoadFromCache(System.IO.Stream stream)
            {
                Service = System.IO.BinarySerialization.BinStream.ReadString(stream);
                ServiceName = System.IO.BinarySerialization.BinStream.ReadString(stream);
                Component = System.IO.BinarySerialization.BinStream.ReadString(stream);
                IsSingletone = System.IO.BinarySerialization.BinStream.ReadBool(stream);
            }

            public void DiscardLoadedData()
            {
            }
        }
    }
}
