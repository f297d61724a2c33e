/*
 * Parses an object's body as a script to find references and where they sit in the text.
 * GetExecSqlReferences builds a short-lived repository over the body and returns its body and
 * target references. GetReferenceToFragment then picks the span of the first reference whose name
 * matches a given fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Repository;
using Devart.Shell;
using Devart.SytaTor;
using Devart.Shell.Commands;
using Devart.Shell.Common;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators
{
    internal static class SqlStatementBlockHelper
    {
        internal static TextSpan GetFragment(IIocContainer container, string databaseName, string objectName, string body, string fragment)
        {
            return GetReferenceToFragment(GetExecSqlReferences(container, databaseName, objectName, body), fragment);
        }

        internal static List<IDbObjectReference> GetExecSqlReferences(IIocContainer container, string databaseName, string objectName, string body)
        {
            IObjectRepository repository = null;
            try
            {
                // A new GUID gives each parse its own script location name.
                ScriptLocation location = new ScriptLocation(Guid.NewGuid().ToString(), TextSpan.Empty, Constants.SqlProviderId);
                IDbObjectSourceConnection source = container.Resolve<IDbObjectSourceConnection>("ScriptSource", body, location);
                // The database name and objectName are added as the default Database and Schema
                // owners of the script source.
                source.DefaultOwners.Add(DbObjectType.Database, databaseName);
                source.DefaultOwners.Add(DbObjectType.Schema, objectName);
                RepositoryOptions options = new RepositoryOptions(source);
                // Dependency detection is switched on before the repository is resolved from these
                // options.
                options.DetectDependencies = true;
                repository = container.Resolve<IObjectRepository>(options);
                repository.Mapper = container.Resolve<IObjectMapper>("ScriptMapper", source);
                repository.Fill(null);
                // Walks schema roots to their members and then to their references, keeping only
                // those described as "BodyReference" or "TargetObject".
                var selectedObjects = repository.GetRootObjects(DbObjectType.Schema)
                    .SelectMany(s => s.Members)
                    .SelectMany(cc => cc.Value)
                    .SelectMany(x => x.References)
                    .Where(r => r.Description == "BodyReference" || r.Description == "TargetObject");
                // ToList materialises the query before the finally block disposes the repository,
                // which a deferred query would still depend on.
                return selectedObjects.ToList();
            }
            catch (Exception ex)
            {
                // The exception is traced and rethrown unchanged.
                Tracer.WriteException(ex);
                throw;
            }
            finally
            {
                repository.TryDispose();
            }
        }

        /// <summary>
        /// Checks each reference, in order, against the bare name, then schema.name, then
        /// database.schema.name, using a case-sensitive comparison. For example, fragment "dbo.T"
        /// matches a reference named T whose parent is schema dbo. The first match wins. A null
        /// span or no match gives TextSpan.Empty.
        /// </summary>
        private static TextSpan GetReferenceToFragment(List<IDbObjectReference> references, string fragment)
        {
            foreach (var reference in references)
            {
                if (string.Compare(reference.Name, fragment, false) == 0)
                {
                    return (reference.Location as ScriptLocation).Span ?? TextSpan.Empty;
                }
                if (reference.Parent != null && reference.Parent.Type == DbObjectType.Schema && string.Compare(reference.Parent.Name + "." + reference.Name, fragment, false) == 0)
                {
                    return (reference.Location as ScriptLocation).Span ?? TextSpan.Empty;
                }
                if (reference.Parent != null && reference.Parent.Type == DbObjectType.Schema && reference.Parent.Parent != null && reference.Parent.Parent.Type == DbObjectType.Database && string.Compare(reference.Parent.Parent.Name + "." + reference.Parent.Name + "." + reference.Name, fragment, false) == 0)
                {
                    return (reference.Location as ScriptLocation).Span ?? TextSpan.Empty;
                }
            }
            return TextSpan.Empty;
        }
    }
}
