/*
 * Splits a dependency-injection container into two parts. A builder registers component types
 * against service types, optionally under a name and optionally as singletons, and can create
 * child containers by Guid. A resolving container resolves services by type or name with extra
 * arguments, looks up child containers by Guid and hands out lazily obtained dependencies.
 * IIocModuleRegistration lets a module add its registrations to a builder, and
 * IIocContainerHierarchyItem links a container to its parent and children.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Devart.Shell {
    [Guid("D11F54A3-F1D1-44ea-B57A-7E15E4A67E77")]
    public interface IIocContainer : IIocContainerBuilder, IDisposable {
        IIocContainer this[Guid id] { get; }
        Guid Id { get; }

        /// <summary>
        /// CreateDependency wraps T in an IIocDependency that exposes it through Value, and T must
        /// be a reference type.
        /// </summary>
        IIocDependency<T> CreateDependency<T>() where T : class;

        /// <summary>
        /// The Resolve overloads take trailing arguments as params object[], so callers can pass
        /// none or several.
        /// </summary>
        object Resolve(Type serviceType, params object[] args);
        T Resolve<T>(string serviceName, params object[] args) where T : class;
        object Resolve(Type serviceType, string serviceName, params object[] args);
    }

    public interface IIocContainerBuilder {
        IIocContainerBuilder CreateContainer(Guid id);
        bool IsRegistered<T>();
        bool IsRegistered<T>(string serviceName);
        void Register(Type component, Type service);
        void Register(Type component, Type service, string serviceName);
        void RegisterSingletone(Type component, Type service);
        void RegisterSingletone(Type component, Type service, string serviceName);
    }

    public interface IIocContainerHierarchyItem {
        IIocContainer Parent { get; }
        ICollection<IIocContainer> GetChilden();
    }

    public interface IIocDependency<T> where T : class {
        T Value { get; }
    }

    public interface IIocModuleRegistration {
        void Register(IIocContainerBuilder builder);
    }
}
