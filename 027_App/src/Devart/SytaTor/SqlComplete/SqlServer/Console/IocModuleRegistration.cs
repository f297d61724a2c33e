/*
 * Registers SqlCompleteProductInfo with the IoC container as the singleton implementation of
 * IProductInfo.
 */
using Devart.Shell;
using App.Products;

namespace Devart.SytaTor.SqlComplete.SqlServer.Console
{
	[IocRegistration]
	public class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			builder.RegisterSingletone<SqlCompleteProductInfo, IProductInfo>();
		}
	}
}
