/*
 * Supplies the OLE DB provider adapter. After each connect it copies the adapter's password into
 * the options, which must be AccessImportOptions.
 */
using System;
using Devart.SytaTor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	internal class OleDbImportDataAdapter : DbImportDataAdapter
	{
		public OleDbImportDataAdapter(DbImportOptions options)
			: base(options)
		{
		}

		protected override IDbProviderAdapter CreateProviderAdapter()
		{
			return ServiceManager.Container.Resolve<IDbProviderAdapter>("Oledb", Options.ConnectionString);
		}

		public event EventHandler<AuthEventArgs> AuthRequired
		{
			// Subscribing creates the provider adapter if it does not exist yet. The adapter must
			// implement IAuthRequiredDbProviderAdapter, or the cast throws.
			add { ((IAuthRequiredDbProviderAdapter)ProviderAdapter).AuthRequired += value; }
			remove { ((IAuthRequiredDbProviderAdapter)ProviderAdapter).AuthRequired -= value; }
		}

		public override void Connect()
		{
			base.Connect();
			((AccessImportOptions)Options).Password = ((IPasswordHolderProviderAdapter)ProviderAdapter).Password;
		}
	}
}
