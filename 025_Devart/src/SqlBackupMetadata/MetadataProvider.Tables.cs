using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;
using Buffers;
using DataAccess;
using Devart.Data.SQLite;
using Devart.SqlBackupReader;
using TableAccess;

namespace SqlBackupMetadata
{
  /// <summary>
  /// The filling of the metadata database: a system table's rows read from the backup's pages into the
  /// table of the same name that the scripts made.
  /// </summary>
  internal sealed partial class MetadataProvider
  {
    /// <summary>
    /// Reads the system table's rows from the backup into its metadata table (the columns that both
    /// have), then drops its hard-coded layout and storage, so that later reads of it go through the
    /// catalog. A table that the backup doesn't hold is an error, unless <paramref name="optional"/>.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RefreshSystemTable(string fullName, bool optional)
    {
      int objectId = GetObjectId(fullName);
      if (objectId == 0)
      {
        if (optional)
          return;
        throw new MdfStructureException(string.Format("{0} is not found", fullName));
      }

      string tableName = fullName.Substring(fullName.IndexOf('.') + 1);
      BackupMetadataConnection metadata = _connection.GetMetadataConnection();
      var tableColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      using (BackupMetadataCommand command = new BackupMetadataCommand("PRAGMA table_info(" + tableName + ")", metadata))
      using (SQLiteDataReader reader = command.ExecuteReader())
        while (reader.Read())
          tableColumns.Add(reader.GetString(1));

      using (BackupTable table = new BackupTable(fullName, _connection))
      {
        var ordinals = new List<int>();
        var names = new StringBuilder();
        var values = new StringBuilder();
        for (int i = 0; i < table.GetColumns().Count; i++)
        {
          string name = table.GetColumns()[i].GetColumnName();
          if (!tableColumns.Contains(name))
            continue;
          names.Append(ordinals.Count == 0 ? "" : ", ").Append(name);
          values.Append(ordinals.Count == 0 ? "@p" : ", @p").Append(ordinals.Count);
          ordinals.Add(i);
        }

        if (ordinals.Count > 0)
        {
          using (BackupMetadataCommand insert = new BackupMetadataCommand(
            string.Format("INSERT INTO {0} ({1}) VALUES ({2})", tableName, names, values), metadata))
          {
            for (int i = 0; i < ordinals.Count; i++)
              insert.Parameters.AddWithValue("p" + i, null);
            foreach (RowReading.RowReader row in table.EnumerateRows())
            {
              for (int i = 0; i < ordinals.Count; i++)
              {
                object value = row.GetValue(ordinals[i]);
                IBuffer buffer = value as IBuffer;
                insert.Parameters[i].Value = buffer != null ? buffer.Value : value is DBNull ? null : value;
              }
              insert.ExecuteNonQuery();
            }
          }
        }
      }

      _orderedColumnsCache.Remove(objectId);
      _partitionStubCache.Remove(objectId);
    }
  }

  /// <summary>
  /// The steps around the loading of the metadata database: the SQL Server functions that the scripts
  /// and the provider's queries call, registered on the metadata connection, and the functions that
  /// read the loaded catalog once (schema, type and database names) given it when it is there.
  /// </summary>
  internal static class MetadataMaintenance
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Prepare(BackupMetadataConnection connection, bool liteMetadata)
    {
      var functions = new SQLiteFunction[]
      {
        new ObjectIdFunctions.ObjectIdFunction(1),
        new ObjectIdFunctions.ObjectIdFunction(2),
        new ObjectNameFunctions.ObjectNameFunction(),
        new ObjectDefinitionFunctions.ObjectDefinitionFunction(1),
        new SchemaIdFunctions.SchemaIdFunction(),
        new SchemaNameFunctions.SchemaNameFunction(),
        new TypeNameFunctions.TypeNameFunction(),
        new DbNameFunctions.DbNameFunction(0),
        new DbNameFunctions.DbNameFunction(1),
        new CollationPropertyFunctions.CollationPropertyFunction(),
        new CollationFunctions.DatabaseDefaultCollation(),
        new DatabasePropertyFunctions.DatabasePropertyExFunction(),
        new IdentityPropertyFunctions.IdentityPropertyFunction(),
        new IdentitySeedFunctions.IdentitySeedFunction(),
        new IdentityIncrementFunctions.IdentityIncrementFunction(),
        new UserFunctions.UserNameFunction(),
        new LoginFunctions.LoginNameFunction(),
        new ServerRoleFunctions.ServerRoleFunction(),
        new ServerPropertyFunctions.ServerPropertyFunction(),
        new SessionFunctions.SessionPropertyFunction(),
        new PermissionFunctions.PermissionNameFunction(),
        new DateFunctions.DateDiffFunction(),
        new UtcFunctions.UtcNowFunction(),
        new StatsFunctions.StatsDateFunction(),
        new CharFunctions.CharFunction(),
        new UniqueIdentifierFunctions.UniqueIdentifierFunction(),
        new VarbinaryFunctions.VarbinaryFunction(),
        new XmlSchemaFunctions.XmlSchemaNamespaceFunction()
      };
      var initializers = new List<IDbInitializer>();
      foreach (SQLiteFunction function in functions)
      {
        connection.RegisterFunction(function);
        if (function is IDbInitializer)
          initializers.Add((IDbInitializer)function);
      }
      pending.Remove(connection);
      pending.Add(connection, initializers);
    }

    /// <summary>
    /// Gives the loaded catalog to the functions that read it once.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadAttachedResources(BackupMetadataConnection connection)
    {
      List<IDbInitializer> initializers;
      if (pending.TryGetValue(connection, out initializers))
        foreach (IDbInitializer initializer in initializers)
          initializer.Init(connection);
    }

    /// <summary>
    /// Full metadata: the dependencies between objects. Their views are not among the scripts (the
    /// scripts hold the catalog in its plainest form), so there is nothing to build them into.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void BuildDependencies(BackupMetadataConnection connection)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Cleanup(BackupMetadataConnection connection)
    {
      pending.Remove(connection);
    }

    private static readonly ConditionalWeakTable<BackupMetadataConnection, List<IDbInitializer>> pending =
      new ConditionalWeakTable<BackupMetadataConnection, List<IDbInitializer>>();
  }
}
