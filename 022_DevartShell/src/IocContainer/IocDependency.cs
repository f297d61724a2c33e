namespace Devart.Shell.IocContainer
{
    /// <summary>
    /// The class represents IOC container dependency (service that should be resolved when class is created)
    /// </summary>
    public class IocDependency<T> : IIocDependency<T>
        where T : class
    {
        public IocDependency(Container container)
        {
            this.container = container;
        }

        Container container;

        /// <summary>
        /// Value of the dependency. Normally, it is service.
        /// </summary>
        public T Value
        {
            // Resolves again on every read, and the serviceName overload takes the unnamed path;
            // nothing is cached here.
            get { return container.Resolve<T>(); }
        }
    }
}
