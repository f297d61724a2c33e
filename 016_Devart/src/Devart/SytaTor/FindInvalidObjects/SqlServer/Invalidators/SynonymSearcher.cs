/*
 * Reports synonyms whose base object cannot be resolved in the current database.
 * SearchBrokenSynonyms runs only when Synonym is among the requested object types. It reads each
 * such synonym from sys.synonyms and builds a model whose source is a synthesized CREATE SYNONYM
 * statement, with the error span placed over the base name. Each model is added to results.
 * Because each one carries exactly one error, it is also added to invalidObjects with its
 * positions recalculated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using Devart.SytaTor;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.SqlServer;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.Utils;
using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators
{
    /// <summary>
    /// Searches broken links in synonyms i.e. links to the non existing objects
    /// </summary>
    internal class SynonymSearcher : InvalidObject
    {
        public SynonymSearcher(IIocContainer container)
          : base(container)
        {
            this.CurrentProgressName(FindInvalidObjectsSR.SearcherNameSynonym);
        }

        internal override void Search(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results, IProgress<InvalidObjectProgressEventArgs> progress)
        {
            this.SearchBrokenSynonyms(cancellationToken, database, searchParameters, results);
            this.ProcessReport(progress);
        }

        private void SearchBrokenSynonyms(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results)
        {
            // The test uses string equality, so it is exact and case-sensitive.
            if (!searchParameters.ObjectTypes.Any(t => t == "Synonym"))
                return;

            // For each synonym, a PATINDEX result of zero strips every occurrence of the quoted
            // server name plus a dot from the base name before OBJECT_ID is called. Otherwise the
            // base name is used as stored. A NULL OBJECT_ID marks the synonym as broken.
            var q = @"
SELECT synonym_id = s.object_id
      ,synonym_db = QUOTENAME(DB_NAME())
      ,synonym_name = QUOTENAME(SCHEMA_NAME(s.[schema_id])) + '.' + QUOTENAME(s.name)
      ,broken_obj_name = s.base_object_name
FROM sys.synonyms s WITH (NOLOCK)
WHERE OBJECT_ID(
    CASE PATINDEX(s.base_object_name, QUOTENAME(@@servername) + '.')
        WHEN 0 THEN REPLACE(s.base_object_name, QUOTENAME(@@servername) + '.', '')
        ELSE s.base_object_name
    END) IS NULL
";
            QueryHelper.ExecuteReader(searchParameters.ConnectionSupport, q, null, (reader) =>
            {
                while (reader.Read())
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        reader.TryDispose();
                        return;
                    }

                    var synonymId = reader.GetInt32(reader.GetOrdinal("synonym_id"));
                    var synonymDb = reader.GetString(reader.GetOrdinal("synonym_db"));
                    var synonymName = reader.GetString(reader.GetOrdinal("synonym_name"));
                    var synonymType = "Synonym";
                    var brokenObjName = reader.GetString(reader.GetOrdinal("broken_obj_name"));
                    // fullName joins the quoted database with the quoted schema and name, giving
                    // for example [Db].[dbo].[Syn].
                    var fullName = synonymDb + "." + synonymName;
                    // The source is synthesized rather than read from the server, so the error
                    // span can be computed from string lengths alone.
                    var source = "CREATE SYNONYM " + synonymName + " FOR ";


                    // The span starts right after the prefix. For [dbo].[S] the prefix CREATE
                    // SYNONYM [dbo].[S] FOR is 29 characters long, so a 14-character base name
                    // covers X 29 to 43 with Y 0.
                    var brokenLocation = new TextSpan(new Point(source.Length, 0),
                      new Point(source.Length + brokenObjName.Length, 0));

                    // The base name and semicolon are appended only after the span is taken, so
                    // the prefix length is the span's start.
                    source += brokenObjName + ";";

                    var o = new InvalidObjectModel()
                    {
                        Id = synonymId,
                        FullName = fullName,
                        Type = synonymType,
                        Errors = new List<InvalidObjectError>()
                       {
                           new InvalidObjectError()
                           {
                               Message = "The base object '" + brokenObjName + "' does not exist for the synonym "+synonymName,
                               BrokenObjectName = brokenObjName,
                               Position = brokenLocation
                           }
                       },
                        SourceText = source
                    };
                    // The synonym's own name parts are stored here; their database and schema
                    // entries are then used when splitting the base object name.
                    foreach (var item in GetParts(fullName))
                    {
                        o.FullNameParts.Add(item.Item1, item.Item2);
                    }
                    foreach (var err in o.Errors)
                    {
                        // Relies on GetParts having supplied "database" and "schema" keys; the indexer
                        // throws otherwise.
                        foreach (var item in GetObjectParts(err.BrokenObjectName, o.FullNameParts["database"], o.FullNameParts["schema"]))
                        {
                            err.BrokenObjectNameParts.Add(item.Item1, item.Item2);
                        }
                    }

                    results.Add(o);

                    if (o.Errors.Count > 0)
                    {
                        invalidObjects.Add(o);
                        recalculateErrorPosition(o);
                    }
                }
            }, database);
        }
    }
}
