/*
 * Provides the ODBC import's provider adapter by resolving the name "Odbc" from the service
 * container, passing the options' connection string as its constructor argument.
 */
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Interfaces;

namespace DataImportWizards
{
    internal class OdbcDataImport : DbImportDataAdapter
    {
        public OdbcDataImport(DbImportOptions options)
            : base(options)
        {
        }

        protected override IDbProviderAdapter CreateProviderAdapter()
        {
            return Devart.Shell.ServiceManager.Container.Resolve<IDbProviderAdapter>("Odbc", new object[] { this.Options.ConnectionString });
        }
    }
}
