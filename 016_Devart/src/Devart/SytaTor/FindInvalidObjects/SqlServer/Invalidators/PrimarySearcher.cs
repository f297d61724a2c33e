/*
 * Finds database modules that reference objects which cannot be resolved, and modules that fail to
 * recompile. Search runs two passes in order over the shared results list. SearchInvalidReferences
 * fills the list with one model per candidate object from a single batch query and flags those
 * with unresolved references. RefreshModules then tries sys.sp_refreshsqlmodule on every model
 * still without errors and records each failure as an error on that model. A progress report
 * follows each pass, and every flagged model is added to invalidObjects with its error positions
 * recalculated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Devart.SytaTor;
using Devart.SytaTor.FindInvalidObjects;
using Devart.SytaTor.FindInvalidObjects.SqlServer;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators
{
    /// <summary>
    /// Searches the following invalid objects primary
    /// <para>
    /// 1 - refer to a non-existed entity
    /// </para>
    /// <para>
    /// 2 - actively involved into compiling process and not refreshed since.
    /// </para>
    /// </summary>
    internal class PrimarySearcher : InvalidObject
    {
        public PrimarySearcher(IIocContainer container) : base(container)
        {
            this.CurrentProgressName(FindInvalidObjectsSR.SearcherNamePrimary);
        }

        internal override void Search(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results, IProgress<InvalidObjectProgressEventArgs> progress)
        {
            // This pass must run first: RefreshModules only sees the models that it adds to
            // results.
            this.SearchInvalidReferences(cancellationToken, database, searchParameters, results);
            this.ProcessReport(progress);

            this.RefreshModules(cancellationToken, database, searchParameters, results);
            this.ProcessReport(progress);
        }

        private void SearchInvalidReferences(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results)
        {
            // Each type code from ObjectTypeConverter is wrapped in single quotes with inner
            // quotes doubled, and the codes are joined with commas. For codes P and V the list is
            // 'P','V', which feeds the final obj_type IN filter.
            var typeSpec = string.Join(",", ObjectTypeConverter.Convert(searchParameters.ObjectTypes).Select(x => string.Format("'{0}'", x?.Replace("'", "''"))));

            // The batch gathers rows in #objects, keyed by obj_id so that each object appears
            // once. The first insert takes objects with an unresolved dependency: not ambiguous,
            // not on a linked server, and with an object, user type or XML schema lookup that
            // returns NULL. Grouping by referencing_id with MAX keeps one broken name per object.
            // Names of four characters or fewer are dropped, as are trigger references to inserted
            // or deleted. The second insert adds unencrypted, non-schema-bound modules of types
            // IF, TF, V, TR, P or FN that are not already present, with no message.
            var q = $@"

SET NOCOUNT ON;
IF OBJECT_ID('tempdb.dbo.#objects') IS NOT NULL
    DROP TABLE #objects

CREATE TABLE #objects (
      obj_id INT PRIMARY KEY
    , full_obj_name NVARCHAR(1000)
    , obj_type CHAR(2)
    , broken_obj_name NVARCHAR(1000) NULL
    , err_message NVARCHAR(3000) NULL
    , source_text NVARCHAR(MAX) NULL
)

INSERT INTO #objects (obj_id, full_obj_name, obj_type, broken_obj_name, err_message, source_text )
SELECT 
      t.referencing_id
    , full_obj_name = QUOTENAME(DB_NAME()) + '.' + QUOTENAME(SCHEMA_NAME(o.[schema_id])) + '.' + QUOTENAME(o.name)
    , o.[type]
    , broken_obj_name = t.obj_name
    , err_message = 'Invalid object name ''' + t.obj_name + ''''
    , source_text = OBJECT_DEFINITION (t.referencing_id)
FROM (
    SELECT
          d.referencing_id
        , obj_name = MAX(COALESCE(d.referenced_database_name + '.', '') 
                + COALESCE(d.referenced_schema_name + '.', '') 
                + d.referenced_entity_name)
    FROM sys.sql_expression_dependencies d WITH (NOLOCK)
    WHERE d.is_ambiguous = 0
        AND d.referenced_id IS NULL
        AND d.referenced_server_name IS NULL -- ignore objects from Linked server
        AND CASE d.referenced_class -- if doesn’t exist
            WHEN 1 -- object
                THEN OBJECT_ID(
                    ISNULL(QUOTENAME(d.referenced_database_name), DB_NAME()) + '.' + 
                    ISNULL(QUOTENAME(d.referenced_schema_name), SCHEMA_NAME()) + '.' + 
                    QUOTENAME(d.referenced_entity_name))
            WHEN 6 -- or user datatype
                THEN TYPE_ID(
                    ISNULL(d.referenced_schema_name, SCHEMA_NAME()) + '.' + d.referenced_entity_name) 
            WHEN 10 -- or XML schema
                THEN (
                    SELECT 1 FROM sys.xml_schema_collections x WITH (NOLOCK)
                    WHERE x.name = d.referenced_entity_name
                        AND x.[schema_id] = ISNULL(SCHEMA_ID(d.referenced_schema_name), SCHEMA_ID())
                    )
            END IS NULL
    GROUP BY d.referencing_id
) t
JOIN sys.objects o WITH (NOLOCK) ON t.referencing_id = o.[object_id]
WHERE LEN(t.obj_name) > 4 -- hide valid aliases
      AND NOT (o.[type] = 'TR' AND UPPER(t.obj_name) IN ('INSERTED', 'DELETED')) -- hide system table names in triggers.


INSERT INTO #objects (obj_id, full_obj_name, obj_type, broken_obj_name, err_message, source_text)
    SELECT
          sm.[object_id]
        , QUOTENAME(DB_NAME()) + '.' + QUOTENAME(SCHEMA_NAME(o.[schema_id])) + '.' + QUOTENAME(o.name)
        , o.[type]
        , NULL
        , err_message = NULL
        , source_text = OBJECT_DEFINITION (sm.[object_id])
    FROM sys.sql_modules sm WITH (NOLOCK)
    JOIN sys.objects o WITH (NOLOCK) ON sm.[object_id] = o.[object_id]
    LEFT JOIN (
        SELECT s.referenced_id
        FROM sys.sql_expression_dependencies s WITH (NOLOCK)
        JOIN sys.objects o WITH (NOLOCK) ON o.object_id = s.referencing_id
        WHERE s.is_ambiguous = 0
            AND s.referenced_server_name IS NULL
            AND o.[type] IN ('C', 'D', 'U')
        GROUP BY s.referenced_id
    ) sed ON sed.referenced_id = sm.[object_id]
    WHERE sm.is_schema_bound = 0 -- objects without SCHEMABINDING
        AND sm.[object_id] NOT IN (SELECT o2.obj_id FROM #objects o2)
        AND OBJECTPROPERTY(sm.[object_id], 'IsEncrypted') = 0
        AND (
              o.[type] IN ('IF', 'TF', 'V', 'TR', 'P', 'FN')
       )

	   
SELECT obj_id, full_obj_name, obj_type, broken_obj_name, err_message, source_text
FROM #objects
WHERE obj_type in ({typeSpec})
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

                    var objId = reader.GetInt32(reader.GetOrdinal("obj_id"));
                    var fullObjName = reader.GetString(reader.GetOrdinal("full_obj_name"));
                    // obj_type is CHAR(2), so one-letter codes come back padded, such as 'P '.
                    // Trimming gives 'P' before the code is converted.
                    var objType = ObjectTypeConverter.Convert2Source(reader.GetString(reader.GetOrdinal("obj_type")).Trim());
                    var brokenObjName = reader.GetString(reader.GetOrdinal("broken_obj_name"));
                    var errMessage = reader.GetString(reader.GetOrdinal("err_message"));
                    var source = reader.GetString(reader.GetOrdinal("source_text"));

                    // Only rows from the first insert carry a message, so only they start with one
                    // error. Rows from the second insert start with an empty list and are left for
                    // RefreshModules.
                    var o = new InvalidObjectModel()
                    {
                        Id = objId,
                        FullName = fullObjName,
                        Type = objType,
                        Errors = !string.IsNullOrEmpty(errMessage) ? new List<InvalidObjectError>() { new InvalidObjectError() { Message = errMessage, BrokenObjectName = brokenObjName } } : new List<InvalidObjectError>(),
                        SourceText = source
                    };
                    // The keyed parts of the object's own name are stored here; their database and
                    // schema entries are then passed to GetObjectParts with each broken name.
                    foreach (var item in GetParts(fullObjName))
                    {
                        o.FullNameParts.Add(item.Item1, item.Item2);
                    }
                    foreach (var err in o.Errors)
                    {
                        // Requires GetParts to have produced "database" and "schema" keys, or the
                        // indexer throws.
                        foreach (var item in GetObjectParts(err.BrokenObjectName, o.FullNameParts["database"], o.FullNameParts["schema"]))
                        {
                            err.BrokenObjectNameParts.Add(item.Item1, item.Item2);
                        }
                    }

                    // Every row is added to results, flagged or not. Only flagged rows also go to
                    // invalidObjects.
                    results.Add(o);

                    if (o.Errors.Count > 0)
                    {
                        invalidObjects.Add(o);
                        recalculateErrorPosition(o);
                    }
                }
            }, database);
        }

        /// <summary>
        /// we run sys.sp_refreshsqlmodule against each module that has no errors yet.
        /// If it fails, the module is added into the result set as broken.
        /// </summary>
        private void RefreshModules(CancellationToken cancellationToken, string database, FindInvalidObjectParameters searchParameters, IList<InvalidObjectModel> results)
        {
            // The converter supplies the quoting of the module name for the two string literals in
            // the batch.
            var idents = IocContainerExtentions.Resolve<ISchemaObjectNameConverter>(this.Container());

            foreach (var item in results)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // Models already flagged by the first pass are not refreshed.
                if (item.Errors.Count > 0)
                {
                    continue;
                }

                // The refresh runs inside a transaction. It is rolled back on success and, if
                // still open, on failure, so the module's metadata is left as it was. Success
                // selects two NULLs; failure selects the error number, the message and the module
                // definition.
                var q = $@"

BEGIN TRY
  BEGIN TRANSACTION
    EXEC sys.sp_refreshsqlmodule @name = '{idents.DoubleStringQuote(item.FullName)}'
	SELECT NULL, NULL
  ROLLBACK TRANSACTION
END TRY
BEGIN CATCH
  IF XACT_STATE() != 0
     ROLLBACK TRANSACTION
	 SELECT ERROR_NUMBER(), ERROR_MESSAGE(), OBJECT_DEFINITION (OBJECT_ID(('{idents.DoubleStringQuote(item.FullName)}')))
END CATCH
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

                        var errNumber = reader.GetString(0);
                        var errMessage = reader.GetString(1);

                        // Error number 15165 is only written to the trace, and the module is not
                        // marked.
                        if (!string.IsNullOrEmpty(errNumber) && Convert.ToInt32(errNumber) == 15165)
                        {
                            Tracer.WriteErrorLine(errMessage);
                            return;
                        }

                        // An empty message, as on the success path, leaves the module unflagged.
                        if (string.IsNullOrEmpty(errMessage))
                        {
                            return;
                        }

                        // The first single-quoted text in the message is taken as the broken name.
                        // For the message Invalid object name 'dbo.Missing'. it is dbo.Missing. A
                        // message with no quoted text is traced and the module is not marked.
                        var regExp = new Regex("'(.*?)'");
                        string brokenObjName = null;
                        var matches = regExp.Matches(errMessage);
                        if (matches.Count > 0)
                        {
                            brokenObjName = matches[0].Value.Replace("'", "");
                        }

                        if (string.IsNullOrEmpty(brokenObjName))
                        {
                            Tracer.WriteErrorLine($"Could not parse a broken object name from the message {errMessage}");
                            return;
                        }

                        var err = new InvalidObjectError()
                        {
                            Message = System.Convert.ToString(errMessage),
                            BrokenObjectName = brokenObjName
                        };

                        item.Errors.Add(err);

                        // Source text read by the first pass is kept; the definition from this
                        // batch is used only when that text is missing.
                        if (string.IsNullOrEmpty(item.SourceText))
                        {
                            // The module's definition, which the failure path selects third.
                            item.SourceText = reader.GetString(2);
                        }

                        // The module had no errors before this pass, so this loop fills in the
                        // name parts of the error just added.
                        foreach (var knownError in item.Errors)
                        {
                            foreach (var namePart in GetObjectParts(knownError.BrokenObjectName, item.FullNameParts["database"], item.FullNameParts["schema"]))
                            {
                                knownError.BrokenObjectNameParts.Add(namePart.Item1, namePart.Item2);
                            }
                        }

                        invalidObjects.Add(item);
                        this.recalculateErrorPosition(item);
                    }
                }, database);
            }
        }
    }
}
