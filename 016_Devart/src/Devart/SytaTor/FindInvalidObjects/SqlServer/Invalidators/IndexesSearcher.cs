/*
 * Reports references to indexes that the database does not have. SearchBrokenIndexes walks the
 * module models already in results and skips any that have errors or no source text. For the rest
 * it parses the source for object references and, for each reference typed as an index, counts the
 * rows in sys.indexes with that name. A count of zero produces a separate Index-typed model, which
 * is added to invalidObjects and has its error position recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Devart.SytaTor;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.SqlServer;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.Utils;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators
{
    /// <summary>
    /// Finds broken indexes 
    /// </summary>
    internal class IndexesSearcher : InvalidObject
    {
        public IndexesSearcher(IIocContainer container) : base(container)
        {
            this.CurrentProgressName(FindInvalidObjectsSR.SearcherNameIndexes);
        }

        internal override void Search(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results, IProgress<InvalidObjectProgressEventArgs> progress)
        {
        }

        /// <summary>
        /// Cancellation is checked once per module, so all of a module's index references are
        /// examined before a pending cancel takes effect.
        /// </summary>
        private void SearchBrokenIndexes(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results)
        {
            foreach (var item in results)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // Modules that an earlier step has already flagged are not examined again here.
                if (item.Errors.Count > 0)
                {
                    continue;
                }

                var source = item.SourceText;

                if (string.IsNullOrEmpty(source))
                {
                    continue;
                }

                var objectRefs = SqlStatementBlockHelper.GetExecSqlReferences(this.Container(), database, "dbo", source);
                foreach (var objectRef in objectRefs)
                {
                    if (objectRef.Type != DbObjectType.Index)
                        continue;

                    // The lookup matches by index name only, across every table of the database,
                    // so an index with that name on any table counts as existing. Single quotes
                    // are doubled, so O'Brien_IX becomes O''Brien_IX inside the literal. A null
                    // name becomes an empty literal through the null-conditional call, which
                    // matches no index and so is reported.
                    var c = Convert.ToInt32(QueryHelper.ExecuteScalar(searchParameters.ConnectionSupport, string.Format(@"
SELECT  count(*) FROM sys.indexes WITH (NOLOCK)
WHERE name = '{0}'
-- AND object_id = OBJECT_ID('Schema.YourTableName')
", objectRef.Name?.Replace("'", "''")), database));

                    if (c == 0)
                    {
                        var broker_obj_name = objectRef.Name;

                        var InvalidObjectErrors = new List<InvalidObjectError>();
                        InvalidObjectErrors.Add(new InvalidObjectError()
                        {
                            Message = $"The index {broker_obj_name} does not exist.",
                            BrokenObjectName = broker_obj_name,
                            Position = (objectRef.Location as ScriptLocation).Span
                        });

                        // A new model is built instead of flagging the module, so the module's own
                        // Errors list stays empty. The new model takes the module's name and
                        // source so that the span points into that text. It goes to invalidObjects
                        // but not to results.
                        var o = new InvalidObjectModel()
                        {
                            FullName = item.FullName,
                            Type = "Index",
                            Errors = InvalidObjectErrors,
                            SourceText = source
                        };


                        invalidObjects.Add(o);
                        recalculateErrorPosition(o);
                    }
                }
            }
        }
    }
}
