/*
 * OLE DB import adapter that resolves its provider adapter under the name "Oledb". It forwards
 * authentication-required subscriptions to that adapter and copies the adapter's password into the
 * options after connecting.
 */
using System;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Interfaces;

namespace DataImportWizards
{
    internal class OleDbDataImport : DbImportDataAdapter
    {
        public OleDbDataImport(DbImportOptions options)
            : base(options)
        {
        }

        protected override IDbProviderAdapter CreateProviderAdapter()
        {
            return Devart.Shell.ServiceManager.Container.Resolve<IDbProviderAdapter>("Oledb", new object[] { this.Options.ConnectionString });
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if the resolved adapter does not implement
        /// the authentication interface.
        /// </summary>
        public void AddAuthRequiredHandler(EventHandler<AuthEventArgs> handler)
        {
            ((IAuthRequiredDbProviderAdapter)GetProviderAdapter()).AuthRequired += handler;
        }

        public void RemoveAuthRequiredHandler(EventHandler<AuthEventArgs> handler)
        {
            ((IAuthRequiredDbProviderAdapter)GetProviderAdapter()).AuthRequired -= handler;
        }

        public override void Connect()
        {
            // The password is copied only after base.Connect returns, so a failed connect throws
            // before the options change; the Options cast requires AccessImportOptions.
            base.Connect();
            ((AccessImportOptions)Options).Password = ((IPasswordHolderProviderAdapter)GetProviderAdapter()).Password;
        }
    }
}
