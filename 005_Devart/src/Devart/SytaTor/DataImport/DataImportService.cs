/*
 * Creates Import objects for a format and opens the data import wizard. Both ShowImportWizard
 * overloads take the provider from their argument when one is given, otherwise from the first
 * provider the IDatabaseProviderService enumerates. The first overload also passes the caller's
 * connection, database and target table, then returns the wizard after Execute. The second looks
 * up the current connection and passes its ConnectionSupport when there is one.
 */
using System;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using R = Devart.SytaTor.DataExportImportSR;

namespace Devart.SytaTor.DataImport
{
    internal class DataImportService : IDataImportService
    {
        public DataImportService()
        {
        }
        #region IDataImportService Members

        public IDataImport CreateImport(FileFormats format)
        {
            return new Import() { Format = format };
        }

        public IWizard ShowImportWizard(IDataConnectionSupport connectionSupport, string databaseName, IDbTable target)
        {
            DataImportWizard wizard = new DataImportWizard();
            if (connectionSupport != null)
                wizard.Provider = connectionSupport.Provider;
            else
            {
                // Only the first enumerated provider is used; with no providers, Provider is not
                // set.
                foreach (IDatabaseProvider item in ServiceManager.GetService<IDatabaseProviderService>())
                {
                    wizard.Provider = item.Guid;
                    break;
                }
            }
            wizard.ConnectionSupport = connectionSupport;
            wizard.Database = databaseName;
            wizard.Target = target;
            wizard.Execute();

            return wizard;
        }

        public void ShowImportWizard(Guid provider)
        {
            var wizard = new DataImportWizard();
            if (provider != Guid.Empty)
                wizard.Provider = provider;
            else
            {
                // Guid.Empty means no provider was chosen, so the first enumerated one is taken,
                // as in the other overload.
                foreach (IDatabaseProvider item in ServiceManager.GetService<IDatabaseProviderService>())
                {
                    wizard.Provider = item.Guid;
                    break;
                }
            }
            IDataConnection connection = SytaTorUtils.GetCurrentConnection(true);
            // Without a current connection the wizard gets no ConnectionSupport property.
            if (connection != null)
                wizard.SetProperty("ConnectionSupport", connection.ConnectionSupport);

            wizard.Execute();
        }
        #endregion
    }
}
