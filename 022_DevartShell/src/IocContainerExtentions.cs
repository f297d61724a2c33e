namespace Devart.Shell
{
  /// <summary>
  /// Thin generic wrappers over IIocContainerBuilder and IIocContainer.
  /// </summary>
  public static class IocContainerExtentions
  {
    #region Methods
    // register component of type TComponent for service of type TService
    // service must be base type or interface implemented by TComponent
    public static void Register<TComponent, TService>(this IIocContainerBuilder container)
      where TComponent : TService
    {
      // The where constraint turns a component that isn't assignable to the service into a compile
      // error rather than a container failure.
      container.Register(typeof(TComponent), typeof(TService));
    }

    // named service
    public static void Register<TComponent, TService>(this IIocContainerBuilder container, string serviceName)
      where TComponent : TService
    {
      container.Register(typeof(TComponent), typeof(TService), serviceName);
    }
    
    // register instance of type TComponent as singletone for service of type TService
    // service must be base type or interface implemented by TComponent
    public static void RegisterSingletone<TComponent, TService>(this IIocContainerBuilder container)
      where TComponent : TService
    {
      // Same constraint as Register. How the single instance is kept is up to the builder's
      // RegisterSingletone.
      container.RegisterSingletone(typeof(TComponent), typeof(TService));
    }

    // named service
    public static void RegisterSingletone<TComponent, TService>(this IIocContainerBuilder container, string serviceName)
      where TComponent : TService
    {
      container.RegisterSingletone(typeof(TComponent), typeof(TService), serviceName);
    }

    // resolve service of type T
    public static T Resolve<T>(this IIocContainer container, params object[] args)
    {
      // The cast throws InvalidCastException if the container returns something that isn't a T.
      // args are passed through unchanged.
      return (T)container.Resolve(typeof(T), args);
    }
    #endregion
  }
}
