using System;

using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;

namespace DataImportWizards
{
	#region DataImportService
	class DataImportService : IDataImportService
	{
		public IDataImport CreateImport(FileFormats format)
		{
			Import import = new Import();
			import.Format = format;

			return import;
		}

		public IWizard ShowImportWizard(IDataConnectionSupport dataConnection, 
			string database, IDbTable dbTable)
		{
			DataImportWizard2 impWizard = new DataImportWizard2();
			if (dataConnection != null)
				impWizard.SetProviderId(dataConnection.Provider);
			else
			{
				// With no connection, the first registered provider is taken. If none is
				// registered, no provider is set.
				foreach (IDatabaseProvider provider in ServiceManager.GetService<IDatabaseProviderService>())
				{
					impWizard.SetProviderId(provider.Guid);
					break;
				}
			}
			impWizard.ConnectionSupport = dataConnection;
			impWizard.Database = database;
			impWizard.SetTargetTable(dbTable);

			impWizard.Execute();

			return impWizard;
		}

		public void ShowImportWizard(Guid provider)
		{
			DataImportWizard2 wizard = new DataImportWizard2();

			if (provider != Guid.Empty)
				wizard.SetProviderId(provider);
			else
			{
				foreach (IDatabaseProvider p in ServiceManager.GetService<IDatabaseProviderService>())
				{
					wizard.SetProviderId(p.Guid);
					break;
				}
			}

			IDataConnection connection = SytaTorUtils.GetCurrentConnection(true);
			if (connection != null)
				wizard.SetProperty("ConnectionSupport", connection.ConnectionSupport);

			wizard.Execute();
			return;
		}
	}
	#endregion
}
