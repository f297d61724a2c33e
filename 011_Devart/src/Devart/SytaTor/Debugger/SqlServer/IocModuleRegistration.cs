/*
 * Binds the debugger feature's implementations to their interfaces in the IoC container. The
 * SqlServerExpressionProvider from the Debugging namespace, the debugger and the data-type helper
 * go through RegisterSingletone, while the debug context and the table destination presenter go
 * through plain Register.
 */
using Devart.SytaTor.Debugger;
using Devart.Shell;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger.SqlServer
{
	[IocRegistration(Feature = "Debugger")]
	public class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			builder.RegisterSingletone<Debugging.SqlServerExpressionProvider, IExpressionProvider>();
			builder.RegisterSingletone<Devart.SytaTor.Debugger.Debugger, IDebugger>();
			builder.Register<SqlServerDebugContext, IDebugContext>();
			builder.RegisterSingletone<SqlDataTypeHelper, IDataTypeHelper>();
			builder.Register<SqlTableDestinationPresenter, Devart.SytaTor.UI.Interfaces.ITableDestinationPresenter>();
		}
	}
}
