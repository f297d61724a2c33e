/*
 * Registers the export feature's services in ServiceManager's container: the ODBC and OLE DB
 * provider adapters under the keys "Odbc" and "Oledb", the data import service, and the export
 * wizard under "DataExportWizard".
 */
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
            ServiceManager.Container.Register<OdbcProviderAdapter, IDbProviderAdapter>("Odbc");
            ServiceManager.Container.Register<OleDbProviderAdapter, IDbProviderAdapter>("Oledb");
            ServiceManager.RegisterService<DataImport.IDataImportService, DataImportWizards.DataImportService>();
            // The data editor opens the export wizard by this name from the connection provider's container.
            ServiceManager.Container.Register<Wizards.DataExportWizard, IWizard>("DataExportWizard");
        }
    }
}
