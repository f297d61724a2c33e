using Devart.Shell;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// The SQL Server connection that the command-line providers (000_Core's ConnectableCommandLineProvider: 021's
  /// `execute` and `script`) resolve from the provider's container with the connection string of /connection.
  /// </summary>
  [IocRegistration]
  public class SqlDataConnectionRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      builder.Register<SqlDataConnection, IDataConnectionSupport>();
    }
  }
}
