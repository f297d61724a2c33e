using Devart.Shell;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// The SQL Server provider's container (ServiceManager.GetContainer(Constants.SqlProviderId)) with SQL Server's naming
  /// rules; the services registered on the shell's container are reached through it too.
  /// </summary>
  [IocRegistration]
  internal class SqlServerProviderRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      builder.CreateContainer(Constants.SqlProviderId).RegisterSingletone<SqlSchemaObjectNameConverter, ISchemaObjectNameConverter>();
    }
  }
}
