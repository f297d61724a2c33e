/*
 * Binds the SQL Server implementations of the invalid-object search services into the IoC
 * container for the FindInvalidObjects feature. The strategy, searcher and view model elsewhere
 * resolve these interfaces from that container.
 */
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Actions;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Interfaces;
using Devart.SytaTor.FindInvalidObjects.SqlServer.ViewModel;
using Devart.SytaTor.Repository;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer
{
    [IocRegistration(Feature = "FindInvalidObjects")]
    class IocModuleRegistration : IIocModuleRegistration
    {
        public void Register(IIocContainerBuilder builder)
        {
            // The reader provider is registered under the key "FindInvalidObjectsReaderProvider".
            // The registrations after it are bound by interface alone.
            builder.Register<SqlServerReaderProvider, IServerReaderProvider>("FindInvalidObjectsReaderProvider");
            builder.Register<ServerObjectModelDescriber, Devart.SytaTor.FindInvalidObjects.SqlServer.Interfaces.IDbObjectModelDescriber>();
            // SqlInvalidObjectsSearcher resolves this creator with the connection support as its
            // constructor argument.
            builder.Register<SqlInvalidObjectsCreator, IDbObjectModelCreator>();
            builder.Register<SqlFindInvalidObjectFastStrategy, IFindInvalidObjectStrategy>();
            builder.Register<SqlInvalidObjectsSearcher, IInvalidObjectsSearcher>();
            builder.Register<SqlFindInvalidObjectTypesProvider, IFindInvalidObjectConnectionProvider>();
            builder.Register<SqlFixScriptGenerator, IFixScriptGenerator>();
            builder.Register<SqlServerInvalidObjectResultViewModel, IInvalidObjectResultViewModel>();
        }
    }
}
