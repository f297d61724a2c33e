/*
 * Finds database modules whose code refers to things that do not exist, using two passes over one
 * list. The first pass runs a single batch against the dependency catalog and turns each returned
 * row into an InvalidObjectModel in the caller's foundObjects. Rows that already carry an
 * unresolved reference are also reported as found. The second pass walks that same list and asks
 * the server to refresh each object that still has no errors, recording any failure as an error.
 * The second pass reads the list the first one fills, so Search must run them in that order.
 */
namespace App.InvalidObjects
{
    using Devart.SytaTor;
    using Devart.SytaTor.FindInvalidObjects;
    using Devart.SytaTor.FindInvalidObjects.Models;
    using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
    using Devart.SytaTor.Utils;
    using Devart.Shell;
    using Devart.Shell.Common;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// Every hit goes into the inherited InvalidObjects collection and raises OnInvalidObjectFound.
    /// foundObjects also keeps objects without errors so the second pass can test them.
    /// </summary>
    internal class InvalidObjectSearch: SearchBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InvalidObjectSearch(IIocContainer container): base(container)
        {
            SetSearcherName(FindInvalidObjectsSR.SearcherNamePrimary);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void Search(CancellationToken token, string logId, FindInvalidObjectParameters fiop, IList<InvalidObjectModel> foundObjects, IProgress<InvalidObjectProgressEventArgs> progress)
        {
            // Must run first because it fills foundObjects, including error-free objects, which
            // FindInvalidObjects then checks one by one.
            this.FindInvalidRangsInExpressions(token, logId, fiop, foundObjects);
            // Progress is reported after each pass, so twice per search.
            this.ReportProgress(progress);

            this.FindInvalidObjects(token, logId, fiop, foundObjects);
            this.ReportProgress(progress);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FindInvalidRangsInExpressions(CancellationToken token, string logId, FindInvalidObjectParameters fiop, IList<InvalidObjectModel> foundObjects)
        {
            // Type codes are wrapped in single quotes and comma-joined for the IN list of the
            // final SELECT; for example, codes P and V give 'P','V'.
            string objectTypes = string.Join(",", ObjectTypeMapper.GetTypeCodes(fiop.ObjectTypes).Select(x => $"'{x}'"));
            // The temp table is filled in two steps. First come objects with a reference that is
            // not ambiguous, not on a linked server, and does not resolve as an object, user type
            // or XML schema collection. MAX keeps one broken name per object, and names of four
            // characters or fewer, and inserted/deleted in triggers, are skipped. Second come
            // other unencrypted, non-schema-bound modules of types IF, TF, V, TR, P and FN with a
            // NULL error, for the refresh pass to test. Only rows of the requested types come
            // back.
            string srv = $@"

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
    FROM sys.sql_expression_dependencies d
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
                    SELECT 1 FROM sys.xml_schema_collections x 
                    WHERE x.name = d.referenced_entity_name
                        AND x.[schema_id] = ISNULL(SCHEMA_ID(d.referenced_schema_name), SCHEMA_ID())
                    )
            END IS NULL
    GROUP BY d.referencing_id
) t
JOIN sys.objects o ON t.referencing_id = o.[object_id]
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
    FROM sys.sql_modules sm
    JOIN sys.objects o ON sm.[object_id] = o.[object_id]
    LEFT JOIN (
        SELECT s.referenced_id
        FROM sys.sql_expression_dependencies s
        JOIN sys.objects o ON o.object_id = s.referencing_id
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
WHERE obj_type in ({objectTypes})
";

            QueryHelper.ExecuteReader(fiop.ConnectionSupport, srv, null,
                reader =>
                {
                    while (reader.Read())
                    {
                        // On cancellation the reader is disposed and the lambda returns, so
                        // objects read up to that point stay in foundObjects.
                        if (token.IsCancellationRequested)
                        {
                            reader.TryDispose();
                            return;
                        }
                        var id = reader.GetInt32(reader.GetOrdinal("obj_id"));
                        var fulName = reader.GetString(reader.GetOrdinal("full_obj_name"));
                        // The CHAR(2) column pads one-letter codes with a space, so the code is
                        // trimmed before it is mapped to a type string.
                        var type = reader.GetString(reader.GetOrdinal("obj_type")).Trim().GetObjecyTypeString();
                        var bName = reader.GetString(reader.GetOrdinal("broken_obj_name"));
                        var em = reader.GetString(reader.GetOrdinal("err_message"));
                        var sourceText = reader.GetString(reader.GetOrdinal("source_text"));

                        // A non-empty err_message gives exactly one error; otherwise Errors starts
                        // empty, which marks the object for the refresh pass.
                        var invalidObject = new InvalidObjectModel(this.TextCache)
                        {
                            Id = id,
                            FullName = fulName,
                            Type = type,
                            Errors = !string.IsNullOrEmpty(em)
                            ? new List<InvalidObjectError>()
                            {
                                new InvalidObjectError { Message = em, BrokenObjectName = bName }
                            }
                            : new List<InvalidObjectError>()
                        };
                        invalidObject.SourceText = sourceText;
                        // SplitFullName yields name/value pairs; the loop below reads the
                        // "database" and "schema" keys from them.
                        foreach (var name in SplitFullName(fulName))
                        {
                            invalidObject.FullNameParts.Add(name.Item1, name.Item2);
                        }

                        foreach (var error in invalidObject.Errors)
                        {
                            string dbName = invalidObject.FullNameParts["database"];
                            string ownerName = invalidObject.FullNameParts["schema"];
                            // The broken name is split together with the owning object's database
                            // and schema, taken from the parts just filled, so this loop must
                            // follow the one above.
                            foreach (var name in SplitBrokenObjectName(error.BrokenObjectName, dbName, ownerName))
                            {
                                error.BrokenObjectNameParts.Add(name.Item1, name.Item2);
                            }
                        }

                        // Every row goes into foundObjects, but only rows with an error are added
                        // to InvalidObjects and raise the event.
                        foundObjects.Add(invalidObject);

                        if (invalidObject.Errors.Count > 0)
                        {
                            this.InvalidObjects.Add(invalidObject);
                            this.OnInvalidObjectFound(invalidObject);
                        }
                    }
                }, logId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FindInvalidObjects(CancellationToken token, string logId, FindInvalidObjectParameters fiop, IList<InvalidObjectModel> foundObjects)
        {
            // The converter is resolved once and reused for every query built in the loop.
            var converter = this.GetContainer().Resolve<ISchemaObjectNameConverter>(new object[0]);
            foreach (var invalidObject in foundObjects)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                // Objects already flagged by the expression pass are not refreshed; only those
                // with an empty Errors list are checked.
                if (invalidObject.Errors.Count > 0)
                    continue;

                // sp_refreshsqlmodule runs inside a transaction that is rolled back in both
                // branches, so the module's metadata is left as it was. Success returns a row of
                // two NULLs, and failure returns the error number, the message and the object's
                // definition. The converted full name is placed inside single-quoted literals.
                var query = $@"

BEGIN TRY
  BEGIN TRANSACTION
    EXEC sys.sp_refreshsqlmodule @name = '{converter.DoubleStringQuote(invalidObject.FullName)}'
	SELECT NULL, NULL
  ROLLBACK TRANSACTION
END TRY
BEGIN CATCH
  IF XACT_STATE() != 0
     ROLLBACK TRANSACTION
	 SELECT ERROR_NUMBER(), ERROR_MESSAGE(), OBJECT_DEFINITION (OBJECT_ID(('{converter.DoubleStringQuote(invalidObject.FullName)}')))
END CATCH
";
                QueryHelper.ExecuteReader(fiop.ConnectionSupport, query, null,
                    reader =>
                    {
                        while (reader.Read())
                        {
                            if (token.IsCancellationRequested)
                            {
                                reader.TryDispose();
                                return;
                            }
                            var param1 = reader.GetString(0);// err_number
                            var param2 = reader.GetString(1);// err_message
                            // Error number 15165 is written to the trace and ends reading for this
                            // object without recording an error.
                            if (!string.IsNullOrEmpty(param1) && Convert.ToInt32(param1) == 15165)
                            {
                                Tracer.WriteErrorLine(param2);
                                return;
                            }
                            if (!string.IsNullOrEmpty(param2))
                            {
                                string broken_obj_name = null;
                                // The first single-quoted span in the message is taken as the
                                // broken name; for Invalid object name 'dbo.Orders'. the match is
                                // 'dbo.Orders', and removing the quotes leaves dbo.Orders.
                                MatchCollection matches = Regex.Matches(param2, "'(.*?)'");
                                if (matches.Count > 0)
                                    broken_obj_name = matches[0].Value.Replace("'", "");
                                // A message with no quoted text records nothing for this object;
                                // the failure is only traced.
                                if (string.IsNullOrEmpty(broken_obj_name))
                                {
                                    Tracer.WriteErrorLine("Could not parse a broken object name from the message " + param2);
                                    return;
                                }

                                var invalidObjectError = new InvalidObjectError { Message = Convert.ToString(param2), BrokenObjectName = broken_obj_name };
                                invalidObject.Errors.Add(invalidObjectError);
                                // Source text from the first pass is kept, and the definition in
                                // column 2 is used only when that text is empty.
                                if (string.IsNullOrEmpty(invalidObject.SourceText))
                                {
                                    invalidObject.SourceText = reader.GetString(2);
                                }
                                // The object had no errors before this query, so this loop splits
                                // the name of the error just added, using the owner's database and
                                // schema.
                                foreach (var error in invalidObject.Errors)
                                {
                                    string dbName = invalidObject.FullNameParts["database"];
                                    string ownerName = invalidObject.FullNameParts["schema"];
                                    foreach (var name in SplitBrokenObjectName(error.BrokenObjectName, dbName, ownerName))
                                    {
                                        error.BrokenObjectNameParts.Add(name.Item1, name.Item2);
                                    }
                                }
                                // Refresh failures are reported the same way as first-pass hits:
                                // the object is added to InvalidObjects and the event is raised.
                                this.InvalidObjects.Add(invalidObject);
                                this.OnInvalidObjectFound(invalidObject);
                            }
                        }
                    }, logId);
            }
        }
    }
}
