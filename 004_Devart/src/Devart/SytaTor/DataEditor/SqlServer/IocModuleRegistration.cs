using Devart.Shell;

namespace Devart.SytaTor.DataEditor.SqlServer
{
	[IocRegistration]
	public class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			// Both registrations share the first type argument; what it stands for is not shown
			// here.
			builder.Register<KWl.mjb, DataEditorTableAdapter>();
			builder.Register<KWl.mjb, IRepositoryItemFactory>();
		}
	}
}
