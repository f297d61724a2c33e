using Devart.Shell;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// SQL Server's naming rules and its code formatter (a stand-in, SqlCodeFormatter), and the SQL Server provider's container (ServiceManager.GetContainer(
  /// Constants.SqlProviderId)) that callers resolve the provider's services from. The shell runs every registration on
  /// its own container, so the SQL Server layer's classes (007's IocModuleRegistration ...) stand there, and the
  /// provider's container reaches them, and the name converter they are made with, through its parent. The provider's
  /// container makes its connection (SqlDataConnection) from a connection string and a name.
  /// </summary>
  [IocRegistration]
  internal class SqlServerProviderRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      builder.RegisterSingletone<SqlServerNameConverter, ISchemaObjectNameConverter>();
      builder.RegisterSingletone<SqlCodeFormatter, ICodeFormatter>();
      builder.CreateContainer(Constants.SqlProviderId).Register(typeof(SqlDataConnection), typeof(IDataConnectionSupport));
    }
  }
}
