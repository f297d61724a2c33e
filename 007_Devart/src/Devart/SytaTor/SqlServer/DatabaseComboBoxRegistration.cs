using Devart.Shell;
using Devart.SytaTor.Controls;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// The presenter that 020's connection pages resolve for their database combo box (SQL Server lists the
  /// connection's databases as they are).
  /// </summary>
  [IocRegistration]
  public class DatabaseComboBoxRegistration : IIocModuleRegistration
  {
    public void Register(IIocContainerBuilder builder)
    {
      builder.Register<DatabaseComboBoxPresenter, IDatabaseComboBoxPresenter>();
    }
  }
}
