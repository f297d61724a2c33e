/*
 * Opens SQL scripts in the SQL editor package loaded by GUID and connects those editors to a
 * database, reaching the editor's internals through reflection. Each supported open call builds a
 * script. Integration then either writes the script to a temporary file and opens that file as a
 * miscellaneous file, or opens it in an unsaved miscellaneous SQL buffer, and only after that
 * applies a connection. The connection step parses a connection string with the Devart builder and
 * copies it into a System.Data.SqlClient builder. It converts that builder into the editor's
 * connection info object and hands the object to the editor's connection strategy. Internal
 * members are found by name at run time, and most lookups end in null-conditional calls, so a
 * member that is not found skips that call.
 */
using Devart.Shell;
using System.Data.SqlClient;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Devart.SytaTor.Integration
{
    class SqlDocumentProvider : IOpenDocumentProvider
    {
        #region Public members

        /// <summary>
        /// Only the SQL-specific overloads are supported; opening a blank document this way always
        /// throws NotSupportedException.
        /// </summary>
        public Task<IDocument> OpenBlankDocumentAsync(string imageKey, string title, Guid contentTypeId, string description)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Opening an arbitrary file through this provider likewise always throws.
        /// </summary>
        public Task<IDocument> OpenDocumentFromFileAsync(string imageKey, string filePath, Guid contentTypeId,
            string description)
        {
            throw new NotSupportedException();
        }

        public Task<IDocument> OpenSqlDocumentAsync(string imageKey, string fileName, Guid contentTypeId)
        {
            // Overload resolution picks the script overload here, so imageKey is passed as the
            // script text, fileName takes the imageKey position and the description is null.
            return OpenSqlDocumentAsync(imageKey, fileName, contentTypeId, null);
        }

        public Task<IDocument> OpenSqlDocumentAsync(IDbObject dbObject, string imageKey, Guid contentTypeId, string description)
        {
            // The object's alter script (GetAlterText with both arguments null) becomes the editor
            // text and its FullName becomes the file path, so this overload takes the
            // temporary-file route.
            return Task.FromResult(CreateSqlEditorDocument(dbObject.GetAlterText(null, null), imageKey, description, dbObject.FullName));
        }

        public Task<IDocument> OpenSqlDocumentAsync(string script, string imageKey, Guid contentTypeId, string description)
        {
            // No file path is given, so the script opens in a new unsaved miscellaneous buffer
            // instead of a temporary file.
            return Task.FromResult(CreateSqlEditorDocument(script, imageKey, description));
        }

        #endregion

        #region Private methods

        private IDocument CreateSqlEditorDocument(string script, string imageKey, string documentName, string filePath = null)
        {
            // The package is loaded for every document; further down, imageKey serves as the
            // connection string and documentName as the database name.
            return Integration(LoadSqlEditorPackage(), script, imageKey, filePath, documentName);
        }

        internal static IVsPackage LoadSqlEditorPackage()
        {
            var packageGuid = new Guid("{fef13793-c947-4fb1-b864-c9f0be9d9cf6}");
            var shell = (IVsShell)ServiceManager.GetService<IPackageIntegration>().GetService<SVsShell>();
            IVsPackage package;
            // LoadPackage loads the package with this GUID if it is not loaded yet and returns its
            // instance through the out parameter.
            shell.LoadPackage(ref packageGuid, out package);
            return package;
        }

        #region Reflection helpers

        private string CreateTemporaryFileWithExtension(string fileName)
        {
            // GetTempPath ends with a directory separator, so plain concatenation yields a path
            // inside the temp folder.
            fileName = Path.GetTempPath() + fileName;
            // Any dot counts as an extension, so a name such as dbo.Orders is left as it is, while
            // Orders becomes Orders.sql.
            if (!Path.HasExtension(fileName))
            {
                fileName += ".sql";
            }
            return fileName;
        }

        private SqlConnectionStringBuilder CreateBuilder(string connectionString, string databaseName)
        {
            Devart.Data.SqlServer.SqlConnectionStringBuilder builder = null;

            // A null or empty connection string leaves builder null, and callers treat a null
            // result as "do not connect".
            if (!string.IsNullOrEmpty(connectionString))
            {
                builder = new Devart.Data.SqlServer.SqlConnectionStringBuilder(connectionString);

                // A non-empty database name overrides any database given in the connection string,
                // set through the base indexer under the key "database".
                if (!string.IsNullOrEmpty(databaseName))
                {
                    ((DbConnectionStringBuilder)builder)["database"] = databaseName;
                }
            }

            if (builder == null)
                return null;

            var reBuilder = new SqlConnectionStringBuilder();
            // Each pair is copied into the System.Data.SqlClient builder that the editor's
            // converter takes; keys that builder rejects throw from Add and are dropped by the
            // empty catch.
            foreach (KeyValuePair<string, object> param in builder)
            {
                try
                {
                    reBuilder.Add(param.Key, param.Value);
                }
                catch { }
            }
            return reBuilder;
        }

        private IDocument Integration(IVsPackage package, string script, string imageKey, string filePath, string documentName)
        {
            IDocument document;
            // With a file path, the script goes to a temp file and opens from there; without one,
            // it goes into an unsaved buffer.
            if (filePath != null)
            {
                filePath = CreateTemporaryFileWithExtension(filePath);
                document = CreateEditorFromFile(package, script, filePath);
            }
            else
            {
                document = CreateMiscFileEditor(package, script);
            }
            // The connection is applied after the editor opens, because SetConnection finds the
            // editor through the package's LastFocusedSqlEditor property at that moment, not
            // through the returned document.
            SetConnection(package, script, imageKey, documentName);
            return document;
        }

        private IDocument CreateMiscFileEditor(IVsPackage package, string textBody = "")
        {
            var myMethod = GetMyMethods("OpenNewMiscellaneousSqlFile").FirstOrDefault();
            // If OpenNewMiscellaneousSqlFile is not found, nothing opens, yet the currently active
            // document is still returned.
            myMethod?.Invoke(null, new object[] { ServiceProvider(package), textBody });
            return ServiceManager.Documents.ActiveDocument;
        }

        private IDocument CreateEditorFromFile(IVsPackage package, string text, string filePath)
        {
            System.IServiceProvider provider = ServiceProvider(package);
            string fileName = Path.GetFileNameWithoutExtension(filePath);

            string path = filePath;
            StreamWriter writer = null;
            try
            {
                writer = new StreamWriter(path);
                writer.Write(text);
                writer.Flush();
                writer.Close();
                // writer is set to null after Close, so the finally block closes it only when
                // writing threw part-way.
                writer = null;

                var myMethod = GetMyMethods("OpenAsMiscellaneousFile").FirstOrDefault();
                // OpenAsMiscellaneousFile receives the provider, the full temp path, the file name
                // without extension, a fixed GUID, an empty string and Guid.Empty.
                myMethod?.Invoke(
                    null,
                    new object[]
                        {
                            provider, path, fileName, new Guid("cc5d8df0-88f4-4bb2-9dbb-b48cee65c30a"), string.Empty,Guid.Empty
                        });

                return ServiceManager.Documents.FindDocument(filePath);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                // The temp file is deleted on success and on failure alike, so it exists only
                // while the open call runs.
                File.Delete(path);
            }
        }

        private void SetConnection(IVsPackage package, string script, string imageKey, string documentName)
        {
            // imageKey is parsed as the connection string and documentName as the database name;
            // with no connection string, nothing further happens.
            var builder = CreateBuilder(imageKey, documentName);
            if (builder == null)
                return;
            
            // The walk goes from the package through the non-public LastFocusedSqlEditor property,
            // then the public DocData property, to reach the document data of that editor.
            var sqlEditorPackage = package.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(property =>
                    property.Name == "LastFocusedSqlEditor")
                .FirstOrDefault()?.GetValue(package);
            var docData = sqlEditorPackage.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(property => property.Name == "DocData").FirstOrDefault()?.GetValue(sqlEditorPackage);
            SetConnection(package, docData, builder);
        }

        /// <summary>
        /// Connects the editor of that document data (SsmsWindowFrameView gives a window frame's); nothing
        /// connects when the connection string is null or empty.
        /// </summary>
        internal void SetConnection(IVsPackage package, object docData, string connectionString, string databaseName)
        {
            // The builder is built first, so an empty connection string stops before any
            // reflection on the package.
            var builder = CreateBuilder(connectionString, databaseName);
            if (builder != null)
                SetConnection(package, docData, builder);
        }

        private void SetConnection(IVsPackage package, object docData, SqlConnectionStringBuilder builder)
        {
            // GetAuxillaryDocData maps the document data to the object that holds the query
            // executor; if it returns null or cannot be found, no connection is made.
            var auxDocData = package.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(method => method.Name == "GetAuxillaryDocData").FirstOrDefault()?.Invoke(package, new[] { docData });
            if (auxDocData == null)
                return;

            // The chain continues from the auxiliary data to QueryExecutor and then
            // ConnectionStrategy, each read from a non-public instance property.
            var queryExecutor = auxDocData.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(property => property.Name == "QueryExecutor").FirstOrDefault()?.GetValue(auxDocData);

            var connectionStrategy = queryExecutor.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(property => property.Name == "ConnectionStrategy").FirstOrDefault()?.GetValue(queryExecutor);
            // SetConnectionInfo runs first, so that EnsureConnection(true) then works with the new
            // connection settings.
            connectionStrategy.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(method => method.Name == "SetConnectionInfo").FirstOrDefault()?.Invoke(connectionStrategy, new object[]{CreateConnectionInfoFromConnectionString(builder)});
            connectionStrategy.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(method => method.Name == "EnsureConnection").FirstOrDefault()?.Invoke(connectionStrategy, new object[] { true });

        }
        private System.IServiceProvider ServiceProvider(IVsPackage package)
        {
            // Wraps the package's non-public OleServiceProvider, which is the OLE IServiceProvider
            // per the alias above, in the managed ServiceProvider that the editor utility methods
            // are invoked with.
            return new ServiceProvider(package.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic)
                        .Where(p => p.Name == "OleServiceProvider").FirstOrDefault()?.GetValue(package) as IServiceProvider);
        }

        private IEnumerable<MethodInfo> GetMyMethods(string method)
        {
            // Only assemblies already loaded into the AppDomain are searched; the query is lazy,
            // runs when a caller takes FirstOrDefault, and yields every public static overload
            // with that name.
            return (from a in AppDomain.CurrentDomain.GetAssemblies().Where(p => p.GetName().Name == "Microsoft.VisualStudio.Data.Tools.SqlEditor")
                    from t in a.GetTypes()
                    where t.FullName == "Microsoft.VisualStudio.Data.Tools.SqlEditor.VSIntegration.SqlEditorUtilities"
                    from m in t.GetMethods(BindingFlags.Static | BindingFlags.Public)
                    select new { m, t, a })
                .Where(q => q.m.Name == method)
                .Select(r => r.m);
        }

        private object CreateConnectionInfoFromConnectionString(SqlConnectionStringBuilder builder) 
        {
            // Invokes the non-public static converter on BufferManager with the SqlClient builder;
            // the result is null when the assembly, type or method is absent.
            var connectionInfo = (from a in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Microsoft.VisualStudio.Data.Tools.Package")
                         from t in a.GetTypes()
                         where t.FullName == "Microsoft.VisualStudio.Data.Tools.Package.DesignerServices.BufferManager"
                         from m in t.GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                         select new { m, t, a, })
                .Where(a => a.m.Name == "CreateConnectionInfoFromConnectionString")
                .Select(a => a.m).FirstOrDefault()
                ?.Invoke(null, new object[] {builder});
            // A null Password is replaced by an empty string, so a connection string that carries
            // no password still hands on a non-null Password.
            if (connectionInfo != null && Devart.Shell.Common.Utils.Accessor.Get<string>(connectionInfo, "Password") == null)
                Devart.Shell.Common.Utils.Accessor.Set(connectionInfo, "Password", string.Empty);
            return connectionInfo;
        }
        #endregion

        #endregion
    }
}
