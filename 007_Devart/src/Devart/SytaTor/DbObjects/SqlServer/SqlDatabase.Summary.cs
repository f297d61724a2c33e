/*
 * Adds to the database model what its summary shows: the options the server reports (owner,
 * collation, compatibility level, ANSI, broker, encryption and change-tracking settings) and its
 * folders of objects by type. Each folder property asks GetObjectCollection for its item type,
 * which keeps one collection per type, so every read returns the same folder. The four group
 * properties wrap those folders into folders of folders, made on first read and kept in groups.
 * CreateChildren lists the top level in the explorer's order. The user and role parts carry the
 * values their own summaries show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Devart.Shell;
using Devart.SytaTor.Data;
using Devart.SytaTor.Security.Sql;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>The unit of a database's change-tracking retention period.</summary>
  public enum RetentionPeriodUnits
  {
    /// <summary>
    /// The members' names are the CHANGE_RETENTION keywords themselves, since
    /// GetRetentionPeriodUnitsKeyword upper-cases them, so renaming a member changes the script it
    /// writes.
    /// </summary>
    Minutes,
    Hours,
    Days
  }

  /// <summary>
  /// What a database's summary (007) shows: its options as the server reports them, and its folders by object type,
  /// grouped as the explorer groups them (programmability, Service Broker, storage, security).
  /// </summary>
  public partial class SqlDatabase : IContainerObject
  {
    /// <summary>
    /// The groups made so far, keyed by the group's item type. Keeping them means each group and
    /// its folder list are built once; without it each read of Programmabilities would make a new
    /// group holding the same folders again.
    /// </summary>
    private readonly Dictionary<string, DbObjectExtendedCollection> groups = new Dictionary<string, DbObjectExtendedCollection>();

    public string PrincipalName { get; set; }

    public string CollationName { get; set; }

    public int CompatibilityLevel { get; set; }

    public DateTime CreateDate { get; set; }

    /// <summary>A database snapshot.</summary>
    public bool IsSnapshot { get; set; }

    /// <summary>MULTI_USER, SINGLE_USER or RESTRICTED_USER.</summary>
    public string UserAccess { get; set; } = "MULTI_USER";

    public bool IsAutoClose { get; set; }

    public bool IsAutoShrink { get; set; }

    public bool IsQuotedIdentifier { get; set; }

    public bool IsNumericRoundabort { get; set; }

    public bool IsArithabort { get; set; }

    public bool IsFulltextEnabled { get; set; }

    public bool IsAnsiWarnings { get; set; }

    public bool IsAnsiPadding { get; set; }

    public bool IsAnsiNulls { get; set; }

    public bool IsAnsiNullDefault { get; set; }

    public bool IsBrokerEnabled { get; set; }

    public bool IsEncrypted { get; set; }

    public bool IsChangeTracking { get; set; }

    public bool IsAutoCleanup { get; set; }

    public int RetentionPeriod { get; set; }

    /// <summary>
    /// Days until the database's unit is set.
    /// </summary>
    public RetentionPeriodUnits RetentionPeriodUnits { get; set; } = RetentionPeriodUnits.Days;

    /// <summary>The unit's keyword in CHANGE_RETENTION.</summary>
    public static string GetRetentionPeriodUnitsKeyword(RetentionPeriodUnits units)
    {
      // Hours gives "HOURS", Minutes gives "MINUTES".
      return units.ToString().ToUpperInvariant();
    }

    /// <summary>
    /// The string, not the property name, is the key into the collections, so two properties or
    /// calls with the same item type share one folder.
    /// </summary>
    public DbObjectCollection Synonyms => GetObjectCollection("Synonym");
    public DbObjectCollection Sequences => GetObjectCollection("Sequence");
    public DbObjectCollection Assemblies => GetObjectCollection("Assembly");
    public DbObjectCollection Rules => GetObjectCollection("Rule");
    public DbObjectCollection Defaults => GetObjectCollection("Default");
    public DbObjectCollection ClrTypes => GetObjectCollection("ClrType");
    public DbObjectCollection UserDataTypes => GetObjectCollection("UserDataType");
    public DbObjectCollection UserTableTypes => GetObjectCollection("UserTableType");
    public DbObjectCollection XmlSchemaCollections => GetObjectCollection("XmlSchemaCollection");
    public DbObjectCollection MessageTypes => GetObjectCollection("MessageType");
    public DbObjectCollection Contracts => GetObjectCollection("Contract");
    public DbObjectCollection Queues => GetObjectCollection("Queue");
    public DbObjectCollection Routes => GetObjectCollection("Route");
    public DbObjectCollection RemoteServiceBindings => GetObjectCollection("RemoteServiceBinding");
    public DbObjectCollection Services => GetObjectCollection("Service");
    public DbObjectCollection BrokerPriorities => GetObjectCollection("BrokerPriority");
    public DbObjectCollection EventNotifications => GetObjectCollection("EventNotification");
    public DbObjectCollection FullTextCatalogs => GetObjectCollection("FullTextCatalog");
    /// <summary>
    /// The key here is "PartitionScheme", so any other code reaching this folder must ask for that
    /// item type.
    /// </summary>
    public DbObjectCollection PartitionSchemas => GetObjectCollection("PartitionScheme");
    public DbObjectCollection PartitionFunctions => GetObjectCollection("PartitionFunction");
    public DbObjectCollection FullTextStoplists => GetObjectCollection("FullTextStoplist");
    public DbObjectCollection SearchPropertyLists => GetObjectCollection("SearchPropertyList");
    public DbObjectCollection Users => GetObjectCollection("User");
    /// <summary>
    /// Database roles are kept under "DatabaseRole", apart from application roles under
    /// "ApplicationRole".
    /// </summary>
    public DbObjectCollection Roles => GetObjectCollection("DatabaseRole");
    public DbObjectCollection ApplicationRoles => GetObjectCollection("ApplicationRole");
    public DbObjectCollection Schemas => GetObjectCollection("Schema");
    public DbObjectCollection SymmetricKeys => GetObjectCollection("SymmetricKey");
    public DbObjectCollection AsymmetricKeys => GetObjectCollection("AsymmetricKey");
    public DbObjectCollection Certificates => GetObjectCollection("Certificate");
    public DbObjectCollection DdlTriggers => GetObjectCollection("DdlTrigger");

    /// <summary>
    /// The folder arguments are worked out on every read but used only on the first, and their
    /// order is the order of the group's folders.
    /// </summary>
    public DbObjectExtendedCollection Programmabilities => Group("Programmability", Assemblies, UserDataTypes, UserTableTypes, ClrTypes, XmlSchemaCollections, Rules, Defaults, Sequences, DdlTriggers);

    public DbObjectExtendedCollection ServiceBroker => Group("ServiceBroker", MessageTypes, Contracts, Queues, Services, Routes, RemoteServiceBindings, BrokerPriorities, EventNotifications);

    public DbObjectExtendedCollection Storage => Group("Storage", FullTextCatalogs, FullTextStoplists, PartitionSchemas, PartitionFunctions, SearchPropertyLists);

    public DbObjectExtendedCollection SecurityObjects => Group("SecurityObject", Users, Roles, ApplicationRoles, Schemas, AsymmetricKeys, Certificates, SymmetricKeys);

    /// <summary>The database's folders: its tables, views, synonyms, procedures and functions, then the groups of the others.</summary>
    public void CreateChildren(IList children, IDbCommandExtension command, bool forceRefresh, SchemaType schemaType, IAsyncOperation operation)
    {
      // With no list to fill nothing is added and no error is raised.
      if (children == null)
        return;
      // These come from the same cache, so the Synonym folder here is the very object Synonyms
      // returns.
      foreach (string itemType in new[] { "Table", "View", "Synonym", "Procedure", "Function" })
        children.Add(GetObjectCollection(itemType));
      // The four groups follow the plain folders: programmability, Service Broker, storage,
      // security.
      children.Add(Programmabilities);
      children.Add(ServiceBroker);
      children.Add(Storage);
      children.Add(SecurityObjects);
    }

    /// <summary>A folder of folders, made once with its folders.</summary>
    private DbObjectExtendedCollection Group(string itemType, params DbObjectCollection[] folders)
    {
      DbObjectExtendedCollection group;
      if (!groups.TryGetValue(itemType, out group))
      {
        // The group is built with its item type passed twice, once in each of the two name
        // arguments after ConnectionSupport.
        groups.Add(itemType, group = new DbObjectExtendedCollection(ConnectionSupport, itemType, itemType));
        foreach (DbObjectCollection folder in folders)
          group.SubCollections.Add(folder);
      }
      return group;
    }
  }
}

namespace Devart.SytaTor.Security.Sql
{
  /// <summary>What a user's summary (007) shows: the login it maps and its default schema.</summary>
  public partial class SqlUser
  {
    public string LoginName { get; set; }

    public string DefaultSchema { get; set; }
  }

  /// <summary>What a role's summary (007) shows: its owner, its default schema (an application role's) and its kind.</summary>
  public partial class SqlRole
  {
    /// <summary>
    /// The principal the role's summary shows as its owner.
    /// </summary>
    public string PrincipalName { get; set; }

    public string DefaultSchema { get; set; }

    /// <summary>
    /// Tells an application role from a database role, which share this class.
    /// </summary>
    public bool IsApplicationRole { get; set; }
  }
}
