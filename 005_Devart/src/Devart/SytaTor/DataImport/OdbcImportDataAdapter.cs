/*
 * Supplies the ODBC provider adapter, resolved from the service container under the key "Odbc"
 * with the connection string the options hold at that moment.
 */
using System.Data.Common;
using Devart.SytaTor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	internal class OdbcImportDataAdapter : DbImportDataAdapter
	{
		public OdbcImportDataAdapter(DbImportOptions options)
			: base(options)
		{
		}

		protected override IDbProviderAdapter CreateProviderAdapter()
		{
			return ServiceManager.Container.Resolve<IDbProviderAdapter>("Odbc", Options.ConnectionString);
		}
	}
}
