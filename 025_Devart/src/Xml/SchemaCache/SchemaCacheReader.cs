/*
 * Reads XML schema collection metadata over a backup metadata connection and serves it to builder
 * objects. At construction it loads every collection with id above 65535, with its namespace ids,
 * into a keyed set, giving each namespace a builder keyed by collection and namespace id. Later
 * lookups go through lazily created, reused parameterized commands or freshly built commands that
 * embed comma-separated id lists produced by GetComponentIdList. Disposing releases only the
 * cached commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Text;
using Devart.Data.SQLite;
using Devart.SqlBackupReader;
using TokenAssembly;
using XmlSchemaTree;
using NullMetadata;
using CodePoints;
using StringPairs;

namespace Xml.SchemaCache
{
  internal sealed class SchemaCacheReader : IDisposable
  {
    /// <summary>
    /// Used by every command here; this class does not dispose it.
    /// </summary>
    readonly BackupMetadataConnection connection;
    readonly NullSchemaReader cache;
    readonly SchemaCollectionSet collections;

    /// <summary>
    /// Cached commands, each created on first use by its accessor method and released in Dispose.
    /// </summary>
    SQLiteCommand namespaceNameCommand;
    SQLiteCommand componentIdsCommand;
    SQLiteCommand namespaceIdsCommand;
    SQLiteCommand wildcardNamespacesCommand;

    public SchemaCacheReader(BackupMetadataConnection connection)
    {
      this.connection = connection;

      // The connection must be assigned before LoadCollections, which queries at once; the
      // constructor therefore throws if the collection or namespace queries fail.
      cache = new NullSchemaReader(this);
      collections = LoadCollections(cache);
    }

    /// <summary>
    /// The finalizer path disposes the cached commands too, since Dispose(false) does not skip
    /// them.
    /// </summary>
    ~SchemaCacheReader() { Dispose(false); }

    public NullSchemaReader Cache() { return cache; }

    /// <summary>
    /// Looks up the (schema, collection) pair and returns the assembler's built text, or null when
    /// no collection matched, including when none were loaded.
    /// </summary>
    public string FindCollectionName(string schemaName, string collectionName)
    {
      TokenAssembler collection;
      if (collections.TryGetCollection(new NamePair(schemaName, collectionName), out collection))
        return collection.Build();
      return null;
    }

    /// <summary>
    /// Joins namespace rows with single spaces; a NULL or empty namespace becomes ##local. Example:
    /// rows urn:a and NULL give "urn:a ##local". With no rows it returns null, not an empty string.
    /// </summary>
    public string GetWildcardNamespaces(int componentId)
    {
      StringBuilder result = new StringBuilder();

      WildcardNamespacesCommand().Parameters["xmlComponentId"].Value = componentId;

      using (DbDataReader reader = WildcardNamespacesCommand().ExecuteReader())
      {
        while (reader.Read())
        {
          int ordinal = reader.GetOrdinal("namespace");
          string ns = null;
          if (!reader.IsDBNull(ordinal))
            ns = reader.GetString(ordinal);
          if (string.IsNullOrEmpty(ns))
            ns = "##local";
          if (result.Length > 0)
            result.Append(" ");
          result.Append(ns);
        }
      }

      if (result.Length == 0)
        return null;
      return result.ToString();
    }

    public string GetNamespaceName(CodePointPair pair)
    {
      // A Start of -1 is mapped to collection 1; any other Start is used as is. ExecuteScalar
      // yields null when no row matches, so the result is then null.
      NamespaceNameCommand().Parameters["collectionId"].Value = (pair.Start == -1) ? 1 : pair.Start;
      NamespaceNameCommand().Parameters["namespaceId"].Value = pair.End;
      return (string)NamespaceNameCommand().ExecuteScalar();
    }

    /// <summary>
    /// ids is inserted verbatim into the IN list, so it must be a comma-separated list of integers
    /// such as GetComponentIdList returns.
    /// </summary>
    public DbCommand BuildFacetsCommand(string ids)
    {
      DbCommand command = connection.CreateCommand();
      command.CommandText =
        string.Format(@"SELECT * FROM xml_schema_facets
        WHERE xml_component_id IN ({0}) ORDER BY xml_component_id", ids);
      return command;
    }

    /// <summary>
    /// Covers ids 0 through 65535, the range that the &gt; 65535 filters elsewhere exclude.
    /// </summary>
    public DbCommand BuildAllFacetsCommand()
    {
      DbCommand command = connection.CreateCommand();
      command.CommandText = @"SELECT * FROM xml_schema_facets
        WHERE xml_component_id >= 0 AND xml_component_id <= 65535 ORDER BY xml_component_id";
      return command;
    }

    public DbCommand BuildModelGroupsCommand(string ids)
    {
      DbCommand command = connection.CreateCommand();
      command.CommandText =
        string.Format(@"SELECT xml_component_id, compositor FROM xml_schema_model_groups
        WHERE xml_component_id IN ({0}) ORDER BY xml_component_id", ids);
      return command;
    }

    public DbCommand BuildAllModelGroupsCommand()
    {
      DbCommand command = connection.CreateCommand();
      command.CommandText = @"SELECT xml_component_id, compositor FROM xml_schema_model_groups
        WHERE xml_component_id >= 0 AND xml_component_id <= 65535 ORDER BY xml_component_id";
      return command;
    }

    public DbCommand BuildAllPlacementsCommand()
    {
      DbCommand command = connection.CreateCommand();
      command.CommandText = @"SELECT * FROM xml_schema_component_placements
        WHERE xml_component_id >= 0 AND xml_component_id <= 65535 ORDER BY xml_component_id";
      return command;
    }

    public DbCommand BuildPlacementsCommand(string ids)
    {
      DbCommand command = connection.CreateCommand();

      command.CommandText =
        string.Format(@"SELECT * FROM xml_schema_component_placements
        WHERE xml_component_id IN ({0}) ORDER BY xml_component_id", ids);
      return command;
    }

    /// <summary>
    /// Also restricts to symbol spaces E, M, N, A, G and T, matching the first branch of
    /// BuildRelatedComponentsCommand.
    /// </summary>
    public DbCommand BuildAllComponentsCommand()
    {
      DbCommand command = connection.CreateCommand();
      command.CommandText = @"SELECT * FROM xml_schema_components
        WHERE xml_component_id >= 0 AND xml_component_id <= 65535
        AND symbol_space IN ('E','M','N','A','G','T') ORDER BY xml_component_id";
      return command;
    }

    /// <summary>
    /// Returns components whose id is in ids (symbol spaces including T), plus components with id
    /// up to 65535 placed by those ids, limited to the pair's collection (Start) and namespace
    /// (End) and excluding T. Both ids and the pair values are formatted straight into the SQL.
    /// </summary>
    public DbCommand BuildRelatedComponentsCommand(CodePointPair pair, string ids)
    {
      DbCommand command = connection.CreateCommand();

      command.CommandText =
        string.Format(@"SELECT * FROM xml_schema_components WHERE
        (xml_component_id IN ({0}) AND symbol_space in ('E','M','N','A','G','T'))
        OR (xml_component_id IN
        (SELECT placed_xml_component_id AS id
        FROM xml_schema_component_placements WHERE placed_xml_component_id <= 65535
        AND xml_component_id IN ({0}))
        AND xml_collection_id = {1} AND xml_namespace_id = {2}
        AND symbol_space in ('E','M','N','A','G'))",
          ids, pair.Start, pair.End);
      return command;
    }

    /// <summary>
    /// Two passes: first every component id in the pair's collection and namespace, then, if any
    /// were found, ids above 65535 that those components place or use as a base, appended once
    /// each. Only one extra level is followed. Example: pass one gives 70000,70001; pass two
    /// returns 70002 and 70000, so the result is "70000,70001,70002". With no components the result
    /// is an empty string.
    /// </summary>
    public string GetComponentIdList(CodePointPair pair)
    {
      List<int> ids = new List<int>();
      StringBuilder builder = new StringBuilder();

      ComponentIdsCommand().Parameters["collectionId"].Value = pair.Start;
      ComponentIdsCommand().Parameters["namespaceId"].Value = pair.End;
      using (DbDataReader reader = ComponentIdsCommand().ExecuteReader())
      {
        while (reader.Read())
        {
          int id = (int)reader["xml_component_id"];
          ids.Add(id);
          if (builder.Length > 0)
            builder.Append(",");
          builder.Append(id);
        }
      }

      // Skipped when empty because the IN list would then hold no values.
      if (ids.Count > 0)
      {
        using (DbCommand cmd = connection.CreateCommand())
        {
          cmd.CommandText = string.Format(@"
            SELECT DISTINCT placed_xml_component_id as base_id
            FROM xml_schema_component_placements
            WHERE xml_component_id IN ({0}) AND placed_xml_component_id > 65535
            UNION ALL
            SELECT DISTINCT base_xml_component_id as base_id
            FROM xml_schema_components
            WHERE xml_component_id in ({0}) AND base_xml_component_id > 65535
            ", builder);

          using (DbDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              if (!reader.IsDBNull(0))
              {
                int id = reader.GetInt32(0);
                // Keeps the list and the string free of duplicates, since UNION ALL can return the
                // same id from both halves or one already found.
                if (!ids.Contains(id))
                {
                  ids.Add(id);
                  if (builder.Length > 0)
                    builder.Append(",");
                  builder.Append(id);
                }
              }
            }
          }
        }
      }
      return builder.ToString();
    }

    /// <summary>
    /// Lazily built and reused; callers set both parameters right before each execution, so no
    /// earlier call's values carry over.
    /// </summary>
    DbCommand NamespaceNameCommand()
    {
      if (namespaceNameCommand == null)
      {
        namespaceNameCommand = connection.CreateCommand();

        namespaceNameCommand.CommandText = @"SELECT name FROM xml_schema_namespaces
            WHERE xml_collection_id = @collectionId AND xml_namespace_id = @namespaceId";
        namespaceNameCommand.Parameters.Add("collectionId", DbType.Int32);
        namespaceNameCommand.Parameters.Add("namespaceId", DbType.Int32);
      }
      return namespaceNameCommand;
    }

    DbCommand ComponentIdsCommand()
    {
      if (componentIdsCommand == null)
      {
        componentIdsCommand = connection.CreateCommand();
        componentIdsCommand.CommandText = @"SELECT xml_component_id FROM xml_schema_components
          WHERE xml_collection_id = @collectionId AND xml_namespace_id = @namespaceId";
        componentIdsCommand.Parameters.Add("collectionId", DbType.Int32);
        componentIdsCommand.Parameters.Add("namespaceId", DbType.Int32);
      }
      return componentIdsCommand;
    }

    /// <summary>
    /// Ordered by namespace id, so each collection's builders are added in ascending namespace
    /// order.
    /// </summary>
    DbCommand NamespaceIdsCommand()
    {
      if (namespaceIdsCommand == null)
      {
        namespaceIdsCommand = connection.CreateCommand();
        namespaceIdsCommand.CommandText = @"SELECT xml_namespace_id FROM sys.xml_schema_namespaces
            WHERE xml_collection_id = @collectionId ORDER BY xml_namespace_id";
        namespaceIdsCommand.Parameters.Add("collectionId", DbType.Int32);
      }
      return namespaceIdsCommand;
    }

    DbCommand WildcardNamespacesCommand()
    {
      if (wildcardNamespacesCommand == null)
      {
        wildcardNamespacesCommand = connection.CreateCommand();
        wildcardNamespacesCommand.CommandText = @"SELECT namespace FROM xml_schema_wildcard_namespaces
            WHERE xml_component_id = @xmlComponentId";
        wildcardNamespacesCommand.Parameters.Add("xmlComponentId", DbType.Int32);
      }
      return wildcardNamespacesCommand;
    }

    /// <summary>
    /// For each collection with id above 65535, joined to its schema for the name, creates an
    /// assembler and adds one builder per namespace id. The namespace query runs on a separate
    /// command while the collection reader is still open. KeyedCollection.Add throws
    /// ArgumentException if two collections share the same schema and collection name.
    /// </summary>
    SchemaCollectionSet LoadCollections(NullSchemaReader reader)
    {
      SchemaCollectionSet result = new SchemaCollectionSet();

      using (DbCommand command = connection.CreateCommand())
      {
        command.CommandText = @"
          SELECT c.xml_collection_id, c.name as collection_name, s.name as schema_name
            FROM xml_schema_collections c
            INNER JOIN schemas s ON s.schema_id = c.schema_id
            WHERE xml_collection_id > 65535";
        using (DbDataReader collectionReader = command.ExecuteReader())
        {
          while (collectionReader.Read())
          {
            int collectionId = (int)collectionReader["xml_collection_id"];
            string collectionName = (string)collectionReader["collection_name"];
            string schemaName = (string)collectionReader["schema_name"];
            TokenAssembler collection = new TokenAssembler(this, schemaName, collectionName);
            result.Add(collection);

            NamespaceIdsCommand().Parameters["collectionId"].Value = collectionId;
            using (DbDataReader namespaceReader = NamespaceIdsCommand().ExecuteReader())
            {
              while (namespaceReader.Read())
              {
                int namespaceId = (int)namespaceReader["xml_namespace_id"];
                collection.Add(new SchemaXmlBuilder(this, new CodePointPair(collectionId, namespaceId)));
              }
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Both the explicit and finalizer paths release the cached commands and null the fields, so a
    /// later accessor call would build a fresh command; only the explicit path suppresses
    /// finalization.
    /// </summary>
    void Dispose(bool disposing)
    {
      if (disposing)
        GC.SuppressFinalize(this);

      if (wildcardNamespacesCommand != null) wildcardNamespacesCommand.Dispose();
      if (namespaceNameCommand != null) namespaceNameCommand.Dispose();
      if (componentIdsCommand != null) componentIdsCommand.Dispose();
      if (namespaceIdsCommand != null) namespaceIdsCommand.Dispose();

      wildcardNamespacesCommand = null;
      namespaceNameCommand = null;
      componentIdsCommand = null;
      namespaceIdsCommand = null;
    }

    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Keys each assembler by its Name pair for lookup by schema and collection name.
    /// </summary>
    class SchemaCollectionSet : KeyedCollection<NamePair, TokenAssembler>
    {
      protected override NamePair GetKeyForItem(TokenAssembler item)
      {
        return item.Name;
      }

      public bool TryGetCollection(NamePair key, out TokenAssembler collection)
      {
        collection = null;

        // KeyedCollection creates its Dictionary only when the first item is added, so it is null
        // for an empty set; this check returns false instead of throwing.
        if (Dictionary == null)
          return false;
        return Dictionary.TryGetValue(key, out collection);
      }
    }
  }
}
