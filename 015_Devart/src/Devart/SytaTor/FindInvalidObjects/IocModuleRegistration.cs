/*
 * Registers this feature's services in the IoC container: the objects explorer navigator as a
 * singleton, and EmptyFindInvalidObjectProgress as the IFindInvalidObjectProgress through plain
 * Register rather than as a singleton.
 */
using Devart.SytaTor.FindInvalidObjects;
 using Devart.SytaTor.FindInvalidObjects.Actions;
 using Devart.SytaTor.FindInvalidObjects.Interfaces;
 using Devart.Shell;

 namespace Devart.SytaTor.FindInvalidObjects
{

	[IocRegistration(Feature = "FindInvalidObjects")]
	class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			builder.RegisterSingletone<ObjectsExplorerNavigator, IObjectsExplorerNavigator>();

			builder.Register<EmptyFindInvalidObjectProgress, IFindInvalidObjectProgress>();
		}
	}
}
