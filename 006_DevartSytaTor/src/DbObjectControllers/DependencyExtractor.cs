using System;
using System.Collections.Generic;
using Devart.SytaTor.Data;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers
{
	/// <summary>
	/// Defines contract for DependencyExtractor.
	/// </summary>
	public abstract class DependencyExtractor : IDependencyExtractor
	{
        #region IDependencyExtractor Members

        /// <summary>
        /// Method for extracting dependent objects for some object.
        /// </summary>
        /// <param name="asyncOperation">Operation.</param>
        /// <param name="allDatabases">Search the objects for all databases or only for the current one.</param>
        /// <param name="skipNonSource">Extracts only objects which has corresponding source code.</param>
        /// <param name="objectType">Type of object.</param>
        /// <param name="objectOwner">Object owner.</param>
        /// <param name="objectName">Name of the object.</param>
		/// <param name="parentObjectName">Name of parent object (if subobject).</param>
        /// <param name="getBodyAction">Method that return object's body (if it is impossible to get it from another parameters).</param>
        /// <returns>Returns reference to dependent objects.</returns>
        public abstract IList<DbDependencyInfo> GetDependentObjects(IAsyncOperation asyncOperation, bool allDatabases, bool skipNonSource, string objectType, string objectOwner, string objectName, string parentObjectName = null, GetBodyAction getBodyAction = null, IDbObject dbObject = null);

        /// <summary>
        /// Returns the objects the named object depends on; a command may be passed in so the
        /// lookup can run on an existing one.
        /// </summary>
        public abstract IList<DbDependencyInfo> GetDependencies(IAsyncOperation asyncOperation, string objectType, string objectName, string owner, IDbCommandExtension command = null, IDbObject dbObject = null);

	    /// <summary>
	    /// Exposes the source text parsed during the last extraction; only derived classes can set
	    /// it.
	    /// </summary>
	    public string ParsedSource { get; protected set; }

	    #endregion

        #region Constructors

		/// <summary>
		/// The server information is read once here, so a derived extractor keeps the value taken
		/// at construction time.
		/// </summary>
		public DependencyExtractor(IIocContainer container, IDataConnectionSupport connectionSupport)
        {
            this.ConnectionSupport = connectionSupport;
	        this.ServerInfo = connectionSupport.ServerInformation;
	        // The name converter is resolved from the container given here, not from a global
	        // container.
	        this.NameConverter = container.Resolve<ISchemaObjectNameConverter>();
        }
        #endregion

        #region Properties

		protected IDataConnectionSupport ConnectionSupport { get; private set; }

	    protected IServerInformation ServerInfo { get; private set; }

        protected ISchemaObjectNameConverter NameConverter { get; private set; }

        #endregion
    }
}
