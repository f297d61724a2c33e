using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using Devart.Shell;
using System.Data;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer
{
    /// <summary>
    /// A reader for retrieving database's triggers
    /// </summary>
    internal class DMLTriggerReader : SQLServerSchemaReader
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public DMLTriggerReader()
            : base("DML Triggers")
        {
        }

        /// <summary>
        /// Gets the query that returns all database's triggers
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns>query that returns all database's triggers</returns>
        public override string GetQuery(string databaseName)
        {
            // parent_class = 1 keeps only triggers on objects, which excludes database-level DDL
            // triggers. The {0} placeholder is filled by the type list for tables and views.
            string query = "SELECT\r\n      SCHEMA_NAME(o.schema_id) AS schema_name\r\n    , t.name AS trigger_name\r\n    , o.name AS parent_object_name\r\n    , RTRIM(o.type) AS parent_object_type\r\n    , t.parent_id\r\n    , t.object_id\r\nFROM sys.triggers t WITH(NOLOCK)\r\nJOIN sys.objects o WITH(NOLOCK) ON o.object_id = t.parent_id\r\nWHERE RTRIM(o.type) IN ({0}) AND parent_class = 1\r\nORDER BY schema_name, trigger_name";

            return string.Format(query, GetSqlTypeList(DbObjectType.Table | DbObjectType.View));
        }

        /// <summary>
        /// Parses a resulted data row and creates an object model instance out of it
        /// </summary>
        /// <remarks>
        /// This method is called for each row of the query result
        /// </remarks>
        /// <param name="dataReader"> that contains the current database's value</param>
        public override void Read(IDataReader dataReader)
        {
            string schemaName = dataReader.GetString(dataReader.GetOrdinal("schema_name"));
            SqlTriggerModel model = new SqlTriggerModel(new ObjectModelName(base.Context.NameConverter), base.CreateDefaultOptions());
            model.Name = dataReader.GetString(dataReader.GetOrdinal("trigger_name"));

            string parentObjectName = dataReader.GetString(dataReader.GetOrdinal("parent_object_name"));
            // RTRIM in the query matters here, because sys.objects type codes are char(2) and
            // one-letter codes such as "U" come padded with a trailing space.
            var type = GetObject_DbObjectType(dataReader.GetString(dataReader.GetOrdinal("parent_object_type")), true);
            model.Target = base.CreateReference(schemaName, parentObjectName, type, "TargetObject");
            // A trigger is attached only if its schema is found in the schema cache; otherwise the
            // row is dropped without error.
            base.FinalizeChild(model, schemaName, DbObjectType.Schema);
        }
    }
    /// <summary>
    /// A base class for retrieving database schema
    /// </summary>
    internal abstract class SQLServerSchemaReader : SQLServerReader
    {
        private IDescribeModelCollection cache;
        /// <summary>
        /// cachePosition is carried across rows so the lookup can resume. The trigger query sorts
        /// by schema name to match the sorted schema list.
        /// </summary>
        private int cachePosition;

        /// <summary>
        /// Class constructor
        /// </summary>
        public SQLServerSchemaReader(string name)
            : base(name)
        {
        }

        /// <summary>
        /// A method to be called before database's schemas is fetched
        /// </summary>
        public override void BeforeFetch()
        {
            base.BeforeFetch();
            // Schemas read by the earlier reader are taken here; this reader must depend on the
            // schema reader so the collection is filled first.
            this.cache = base.Context.GetCollection(this, DbObjectType.Schema);
        }

        /// <summary>
        /// Links specified database's model to its parent
        /// </summary>
        /// <param name="model">model to be linked</param>
        /// <param name="schemaName">schema name</param>
        /// <param name="propertyName">the type of specified database's model</param>
        protected void FinalizeChild(IDbObjectModel model, string schemaName, DbObjectType propertyName = null)
        {
            // FindFirst gets the position by ref and may advance it for later rows.
            var files = SchemaHelper.FindFirst(cache, schemaName, ref this.cachePosition);
            if (files != null)
            {
                model.ModelName.Parts.Add("schema", schemaName);
                model.ModelName.Parts.Add("name", model.Name);
                model.RootUID = model.ParentUID = files.UID;
                model.Parent = CreateReference(files.Name, DbObjectType.Schema, null);
                Finalize(model, propertyName);
            }
        }
    }
    /// <summary>
    /// A reader for retrieving databases schemas
    /// </summary>
    internal class SchemaReader : SQLServerReader
    {
        private IDbObjectModel databaseModel;

        /// <summary>
        /// Class constructor
        /// </summary>
        public SchemaReader()
            : base("Schemas")
        {
        }

        /// <summary>
        /// Gets the query that returns all database's schemas
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns>query that returns all database's schemas</returns>
        public override string GetQuery(string databaseName)
        {
            return "SELECT\r\ns.name\r\nFROM sys.schemas s WITH(NOLOCK)\r\nORDER BY s.name";
        }

        /// <summary>
        /// A method to be called before database's schemas' reader is fetched
        /// </summary>
        public override void BeforeFetch()
        {
            base.BeforeFetch();
            // The root database is the one DatabaseReader matched against the requested name; this
            // is null if no match was found.
            this.databaseModel = Context.GetRootModel(DbObjectType.Database);
        }

        /// <summary>
        /// Parses a resulted data row and creates an object model instance out of it
        /// </summary>
        /// <remarks>
        /// This method is called for each row of the query result
        /// </remarks>
        /// <param name="dataReader"> that contains the current database's schema value</param>
        public override void Read(IDataReader dataReader)
        {
            SqlSchemaModel model = new SqlSchemaModel(base.CreateDefaultOptions());
            model.Name = dataReader.GetString(dataReader.GetOrdinal("name"));
            // Schema names are qualified by the single root database, so every schema belongs to
            // that database.
            model.ModelName.Parts.Add("database", this.databaseModel.Name);
            model.ModelName.Parts.Add("name", model.Name);
            this.FinalizeChild(model);
        }

        /// <summary>
        /// Links specified database's schema model to its parent
        /// </summary>
        /// <param name="model">model to be linked</param>
        private void FinalizeChild(IDbObjectModel model)
        {
            model.RootUID = model.ParentUID = this.databaseModel.UID;
            model.Parent = CreateReference(this.databaseModel.Name, DbObjectType.Database, null);
            Finalize(model, null);
        }
    }
    /// <summary>
    /// A reader for retrieving a server attributes
    /// </summary>
    internal class ServerReader : SQLServerReader
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public ServerReader()
            : base("Server")
        {
        }

        /// <summary>
        /// Gets the query that returns the required server parameters
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns>Query that is required to return the server parameters</returns>
        public override string GetQuery(string databaseName)
        {
            return "SELECT\r\nSERVERPROPERTY('ProductLevel'),\r\nSERVERPROPERTY('Edition'),\r\nSERVERPROPERTY('EngineEdition'),\r\nSERVERPROPERTY('ProductVersion');";
        }

        /// <summary>
        /// Assigns the value to the server's attributes
        /// </summary>
        /// <param name="dataReader">Data Reader that contains the server's values</param>
        public override void Read(IDataReader dataReader)
        {
            SqlServerModel existingModel = (SqlServerModel)Context.GetRootModel(DbObjectType.Server);
            IServerInformation serverInfo = Context.ServerInfo;

            existingModel.ServerVersion = serverInfo.ServerVersionNumber;

            // Both casts assume the server model's Location implements IServerLocation;
            // InvalidCastException otherwise.
            existingModel.DefaultDatabase = ((IServerLocation)existingModel.Location).Connection.Database;
            existingModel.ServerName = ((IServerLocation)existingModel.Location).Connection.DataConnection.Name;

            // Columns are read by position, so their order must match the SELECT order in
            // GetQuery.
            existingModel.ProductLevel = dataReader.GetString(0);
            existingModel.Edition = dataReader.GetString(1);
            existingModel.EngineEdition = dataReader.GetInt32(2);
            existingModel.ProductVersion = dataReader.GetString(3);
        }
    }
    /// <summary>
    /// A provider for describing the database models and SQL Server
    /// </summary>
    internal class SqlServerReaderProvider : IServerReaderProvider
    {
        #region IOdbReaderProvider

        /// <summary>
        /// Returns the instance of the SQLServer model
        /// </summary>
        /// <param name="location">server location</param>
        /// <returns>Returns the instance of the SQLServer model</returns>
        public IDbObjectModel GetServerModel(ILocation location)
        {
            return new SqlServerModel(location);
        }

        /// <summary>
        /// Performs the necessary preparations before the model starts parsing
        /// </summary>
        /// <param name="connection">connection of the parsed model being described</param>
        /// <param name="context">context of the query reader</param>
        public void PrepareReaders(IDataConnectionSupport connection, IServerReaderContext context)
        {
        }

        /// <summary>
        /// Fills the description models with SQL Server data
        /// </summary>
        /// <param name="context">context of the query reader</param>
        public void FillReaders(IServerReaderContext context)
        {
            // Version numbers below 9000000 are rejected before any reader is created.
            if (context.ServerInfo.ServerVersionNumber < 9000000)
            {
                throw new NotSupportedException("Sql Server version is not supported");
            }

            if (context.Parent.Type == DbObjectType.Server)
            {
                this.CreateServerReaders(context);
            }
            else if (context.Parent.Type == DbObjectType.Database)
            {
                // The new DatabaseReader is never added to the context; only its Name is used, so
                // schemas depend on the name "Databases".
                DatabaseReader databaseReader = new DatabaseReader();
                this.CreateDatabaseReaders(context, databaseReader);
            }
        }

        /// <summary>
        /// Create and adds readers for Server model
        /// </summary>
        /// <param name="context"></param>
        private void CreateServerReaders(IServerReaderContext context)
        {
            ServerReader reader = new ServerReader();
            context.AddReader(reader);
            //create a reader that read the children of specified Top Entity and add to the ContextReader(db.name)
            DatabaseReader dataBaseReader = new DatabaseReader();
            // Databases are read after the server row, so serverModel is available in BeforeFetch.
            dataBaseReader.SetDependent(reader.Name);
            context.AddReader(dataBaseReader);
        }

        /// <summary>
        /// Create and adds readers for Database model
        /// </summary>
        /// <param name="context"></param>
        /// <param name="databaseReader"></param>
        private void CreateDatabaseReaders(IServerReaderContext context, DatabaseReader databaseReader)
        {
            //create a reader that read the children of specified Database and add to the ContextReader(schemata)
            SchemaReader schemaReader = new SchemaReader();
            schemaReader.SetDependent(databaseReader.Name);
            context.AddReader(schemaReader);

            DMLTriggerReader triggerReader = new DMLTriggerReader();
            // Triggers depend on schemas, since FinalizeChild looks schemas up in the cache.
            triggerReader.SetDependent(schemaReader.Name);
            context.AddReader(triggerReader);
        }

        #endregion IOdbReaderProvider
    }
    /// <summary>
    /// A reader for retrieving databases
    /// </summary>
    internal class DatabaseReader : SQLServerReader
    {
        private IDbObjectModel serverModel;

        private string realDatabaseName;

        /// <summary>
        /// Class constructor
        /// </summary>
        public DatabaseReader()
            : base("Databases")
        {
        }

        /// <summary>
        /// Gets the query that returns all server's databases
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns>Query that returns all server's databases</returns>
        public override string GetQuery(string databaseName)
        {
            // The requested name is stored here and used for matching in Read; the query itself
            // always lists every database.
            realDatabaseName = databaseName;
            return "SELECT\r\n  db.name\r\nFROM sys.databases AS db WITH(NOLOCK)\r\nORDER BY db.name";
        }

        /// <summary>
        /// A method to be called before server's databases reader is fetched
        /// </summary>
        public override void BeforeFetch()
        {
            base.BeforeFetch();
            this.serverModel = Context.GetRootModel(DbObjectType.Server);
        }

        /// <summary>
        /// A method to be called after server's databases reader has been fetched
        /// </summary>
        public override void AfterFetch()
        {
            base.AfterFetch();

            // Fails early when no row matched the requested database, and lists the names that
            // were found.
            if (Context.GetRootModel(DbObjectType.Database) == null)
            {
                IEnumerable<IDbObjectModel> collection = Context.GetCollection(this, DbObjectType.Database);
                // The list is joined with ";" and is empty when the collection is null.
                string availableDatabases = (collection != null) ? string.Join(";", collection.Select(d => d.Name)) : string.Empty;
                throw new InconsistentMetadataException("Repository retrieving failed: database \"" + realDatabaseName + "\" was not found in list of \"" + availableDatabases + "\"!");
            }
        }

        /// <summary>
        /// Parses a resulted data row and creates an object model instance out of it
        /// </summary>
        /// <remarks>
        /// This method is called for each row of the query result
        /// </remarks>
        /// <param name="dataReader"> that contains the current database's value</param>
        public override void Read(IDataReader dataReader)
        {
            SqlDatabaseModel model = new SqlDatabaseModel(new ObjectModelName(Context.NameConverter), CreateDefaultOptions());
            // Only schemas are loaded below each database.
            model.Members.LoadUpMask = DbObjectType.Schema;

            model.Name = dataReader.GetString(dataReader.GetOrdinal("name"));
            model.IsSystem = IsSystemDatabaseName(model.Name);

            // The third argument is ignoreCase, so the match is case-insensitive unless the
            // options say names are case-sensitive.
            if (string.Compare(model.Name, realDatabaseName, !Options.IsDatabaseNameCaseSensitive) == 0)
            {
                Context.SetRootModel(model);
            }

            model.RootUID = model.ParentUID = serverModel.UID;
            model.Parent = new DbObjectReference()
            {
                Type = DbObjectType.Server
            };

            Finalize(model, null);
        }

        /// <summary>
        /// Validates that a specified's database name equals one of the system databases names
        /// </summary>
        /// <param name="value">database name</param>
        public static bool IsSystemDatabaseName(string value)
        {
            // Only these four names count as system databases, matched without regard to case.
            return string.Equals(value, "master", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "tempdb", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "model", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "msdb", StringComparison.OrdinalIgnoreCase);
        }
    }
}
