/*
 * Marks a module for the Debugger feature; Register adds nothing to the container.
 */
using Devart.Shell;
using Devart.Shell.Debugger;
using StringComparer = System.StringComparer;

namespace Devart.SytaTor.Debugger
{
	[IocRegistration(Feature = "Debugger")]
	public class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
		}
	}
}
