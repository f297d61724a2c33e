using Devart.SytaTor;
using Devart.SytaTor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.DataExport
{
    [IocRegistration(Feature = "DataExport")]
    public class IocModuleRegistration : IIocModuleRegistration
    {
        public void Register(IIocContainerBuilder builder)
        {
            // Adapters are registered under the keys "Odbc" and "Oledb"; code resolving an
            // IDbProviderAdapter by name must use these exact keys.
            ServiceManager.Container.Register<OdbcProviderAdapter, IDbProviderAdapter>("Odbc");
            ServiceManager.Container.Register<OleDbProviderAdapter, IDbProviderAdapter>("Oledb");
            ServiceManager.RegisterService<DataImport.IDataImportService, DataImportWizards.DataImportService>();
        }
    }
}
