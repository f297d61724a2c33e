using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor.DbObjects.SqlServer;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// The catalog queries of SQL Server's object model, as far as the summaries ask for them: the number of a
  /// database's objects of each type.
  /// </summary>
  public static class SqlMetadataSql
  {
    /// <summary>Each type's catalog view and condition, with the server version that has the view first (0: every).</summary>
    private static readonly Dictionary<string, KeyValuePair<string, int>> CountSources = new Dictionary<string, KeyValuePair<string, int>>
    {
      { "Table", Source("sys.tables WHERE is_ms_shipped IN (0, @system)", 0) },
      { "View", Source("sys.views WHERE is_ms_shipped IN (0, @system)", 0) },
      { "Procedure", Source("sys.procedures WHERE is_ms_shipped IN (0, @system)", 0) },
      { "Function", Source("sys.objects WHERE type IN ('FN', 'IF', 'TF', 'FS', 'FT') AND is_ms_shipped IN (0, @system)", 0) },
      { "Synonym", Source("sys.synonyms", 0) },
      { "Sequence", Source("sys.sequences", 11000000) },
      { "Rule", Source("sys.objects WHERE type = 'R'", 0) },
      { "Default", Source("sys.objects WHERE type = 'D' AND parent_object_id = 0", 0) },
      { "DdlTrigger", Source("sys.triggers WHERE parent_class = 0", 0) },
      { "Assembly", Source("sys.assemblies WHERE is_user_defined = 1", 0) },
      { "UserDataType", Source("sys.types WHERE is_user_defined = 1 AND is_assembly_type = 0 AND is_table_type = 0", 10000000) },
      { "UserTableType", Source("sys.table_types", 10000000) },
      { "ClrType", Source("sys.assembly_types", 0) },
      { "XmlSchemaCollection", Source("sys.xml_schema_collections WHERE schema_id <> 4", 0) },
      { "MessageType", Source("sys.service_message_types WHERE message_type_id > 65535", 0) },
      { "Contract", Source("sys.service_contracts WHERE service_contract_id > 65535", 0) },
      { "Queue", Source("sys.service_queues WHERE is_ms_shipped IN (0, @system)", 0) },
      { "Service", Source("sys.services WHERE service_id > 65535", 0) },
      { "Route", Source("sys.routes", 0) },
      { "RemoteServiceBinding", Source("sys.remote_service_bindings", 0) },
      { "BrokerPriority", Source("sys.conversation_priorities", 10000000) },
      { "EventNotification", Source("sys.event_notifications", 0) },
      { "FullTextCatalog", Source("sys.fulltext_catalogs", 0) },
      { "FullTextStoplist", Source("sys.fulltext_stoplists", 10000000) },
      { "SearchPropertyList", Source("sys.registered_search_property_lists", 11000000) },
      { "PartitionScheme", Source("sys.partition_schemes", 0) },
      { "PartitionFunction", Source("sys.partition_functions", 0) },
      { "User", Source("sys.database_principals WHERE type IN ('S', 'U', 'G', 'E', 'X', 'C', 'K')", 0) },
      { "DatabaseRole", Source("sys.database_principals WHERE type = 'R'", 0) },
      { "ApplicationRole", Source("sys.database_principals WHERE type = 'A'", 0) },
      { "Schema", Source("sys.schemas", 0) },
      { "SymmetricKey", Source("sys.symmetric_keys", 0) },
      { "AsymmetricKey", Source("sys.asymmetric_keys", 0) },
      { "Certificate", Source("sys.certificates", 0) }
    };

    private static KeyValuePair<string, int> Source(string view, int version) => new KeyValuePair<string, int>(view, version);

    /// <summary>
    /// One row per type (its name, its count) for the given item types of the database that the server has; null when
    /// it has none of them. With systemObjects the objects that come with the server are counted too.
    /// </summary>
    public static string GetCountObjectsByTypeQuery(IServerInformation serverInformation, string database, SchemaType schemaType,
      IList<string> types, bool systemObjects)
    {
      string prefix = string.IsNullOrEmpty(database) ? string.Empty : SqlTable.Quote(database) + ".";
      List<string> selects = types.Distinct()
        .Where(type => CountSources.ContainsKey(type) && serverInformation.ServerVersionNumber >= CountSources[type].Value)
        .Select(type => "SELECT N'" + type + "', COUNT(*) FROM " + prefix + CountSources[type].Key.Replace("@system", systemObjects ? "1" : "0"))
        .ToList();
      return selects.Count == 0 ? null : string.Join("\r\nUNION ALL\r\n", selects);
    }
  }
}
