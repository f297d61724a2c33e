/*
 * Builds an object repository for one server connection, loads a chosen database into it and looks
 * up objects by key. Describe must run before GetDbObjectModel, which guards against a missing
 * repository. Repository errors come back through IErrorHandler and are passed to ServiceManager.
 */
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Interfaces;
using Devart.SytaTor.Repository;
using Devart.Shell;
using Devart.Shell.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;
namespace Devart.SytaTor.FindInvalidObjects.SqlServer
{
    internal class ServerObjectModelDescriber : IDbObjectModelDescriber, IErrorHandler
    {
        private IIocContainer container;
        private IObjectRepository repository;
        private IDbObjectSourceConnection conn;
        public ServerObjectModelDescriber(IDataConnectionSupport connection)
        {
            // The container is chosen by the connection's provider, and the source connection is
            // resolved under the name "ServerSource".
            container = ServiceManager.GetContainer(connection.Provider);
            conn = container.Resolve<IDbObjectSourceConnection>("ServerSource", connection, connection.Database);
        }

        public bool ModelsDescribed
        {
            get { return repository != null; }
        }

        public void Describe(string obj)
        {
            IDbObjectModel initialServer;

            #region Filling

            // The repository is built and filled only once. Later calls reuse it and only switch
            // and load the initial database.
            if (repository == null)
            {
                repository = container.Resolve<IObjectRepository>(new RepositoryOptions(conn) { ErrorHandler = this });
                IServerObjectMapper omap = container.Resolve<IServerObjectMapper>(conn);
                omap.ReaderProvider = container.Resolve<IServerReaderProvider>("FindInvalidObjectsReaderProvider");
                repository.Mapper = omap;
                repository.Fill(null);
            }

            // Names are matched with ==, which is case-sensitive; if nothing matches,
            // initialServer is null and is passed on as is.
            initialServer = repository.GetRootObjects(DbObjectType.Database).Where(d => d.Name == obj).FirstOrDefault();
            conn.InitialServer = initialServer;
            #endregion Filling

            #region LoadUp
            repository.LoadUp(new List<ModelLoadUpInfo> { new ModelLoadUpInfo(initialServer) });
            #endregion LoadUp

        }

        public IDbObjectModel GetDbObjectModel(string connectionString)
        {
            Guard.ArgumentNotNull(repository, "repository");
            // The parameter named connectionString is the key used for the repository lookup.
            IDbObjectModel myEditTarget = repository.GetObject(connectionString);
            if (myEditTarget == null)
            {
                return null;
            }

            IDbObjectReference parent = myEditTarget.Parent;
            // Walks up to the topmost reference and resolves its object if needed, so the root is
            // loaded before the target is returned.
            while (parent.Parent != null)
            {
                parent = parent.Parent;
            }

            if (parent.Object == null)
            {
                parent.Object = repository.Resolve(parent);
            }

            return myEditTarget;
        }

        bool IErrorHandler.ProcessException(Exception exception, ErrorCategory category)
        {
            ServiceManager.HandleException(this, exception);

            // Every exception is reported as handled after it is passed to ServiceManager.
            return true;
        }
    }

}
