/*
 * Registers the SQL Server execution-listener services: a singleton transaction service and
 * exactly one of two warning parsers, chosen by the ExecutionWarningsDynamicCategory feature.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Devart.Shell;

    [IocRegistration(Feature = "ExecutionListener")]
    public class IocModuleRegistration : IIocModuleRegistration
    {
        public void Register(IIocContainerBuilder builder)
        {
            builder.RegisterSingletone<SqlServerTransactionService, IExecutionTransactionService>();

            if (ServiceManager.Features.IsAvailable("ExecutionWarningsDynamicCategory"))
            {
                // With dynamic categories, rules check enablement per target database when they
                // fire, so the parser that runs all available rules is used.
                builder.Register<ExecutionWarningsParser, IExecutionWarningsParser>();
            }
            else
            {
                builder.Register<ExecutionWarningParserWithResolveCategories, IExecutionWarningsParser>();
            }
        }
    }
}
