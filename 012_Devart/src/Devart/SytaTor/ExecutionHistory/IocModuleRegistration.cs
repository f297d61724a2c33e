/*
 * Registers the history services for the ExecutionHistory feature: one shared
 * ExecutionHistoryRecorder serves IExecutionHistoryService, and IExecutionHistoryOptions resolves
 * to ExecutionHistoryOptionGroup.
 */
using Devart.SytaTor.ExecutionHistory;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using ExecutionHistory;
namespace Devart.SytaTor.ExecutionHistory
{
  [IocRegistration(Feature = "ExecutionHistory")]
  public class IocModuleRegistration : IIocModuleRegistration
  {
    public void Register( IIocContainerBuilder builder )
    {
      ServiceManager.Container.RegisterSingletone<ExecutionHistoryRecorder, IExecutionHistoryService>();
      ServiceManager.Container.Register<ExecutionHistoryOptionGroup, IExecutionHistoryOptions>();
    }
  }
}
