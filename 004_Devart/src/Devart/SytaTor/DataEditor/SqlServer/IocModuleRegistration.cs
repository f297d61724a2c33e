using Devart.Shell;

namespace Devart.SytaTor.DataEditor.SqlServer
{
	[IocRegistration]
	public class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			// The SQL Server adapter is resolved both as the data editor's table adapter and as its
			// repository item factory.
			builder.Register<SqlDataEditorTableAdapter, DataEditorTableAdapter>();
			builder.Register<SqlDataEditorTableAdapter, IRepositoryItemFactory>();
		}
	}
}
