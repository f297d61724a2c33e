/*
 * Builds the SQLite metadata database of a backup reader and checks that it answers the provider's
 * queries. Each test opens a BackupMetadataConnection over a SqlBackupConnection that carries only
 * a server version, then calls MetadataMaintenance.Prepare. It then runs scripts through
 * BackupMetadataCommand.PreprocessSql where it needs them and inserts catalog rows. Finally it
 * queries through BackupMetadataCommand. Expected values are written with the exact boxed type a
 * query returns, long or int, because Assert.Equal on objects compares them with Equals.
 */
using System;
using System.Collections.Generic;
using Devart.Data.SQLite;
using Resources.Scripts;
using Xunit;

namespace Devart.SqlBackupReader.Tests
{
  public class MetadataDatabaseTests
  {
    /// <summary>
    /// For each server version, the metadata database is made from the scripts in the order MetadataProvider runs
    /// them, each through BackupMetadataCommand.PreprocessSql, on the metadata connection with the provider's SQL
    /// functions; the tables the reader fills from the backup then answer the provider's own queries.
    /// </summary>
    [Fact]
    public void MetadataDatabaseMadeFromTheScriptsAnswersTheReadersQueries()
    {
      // string.Format puts the version into the predefined-tables script, so any literal brace in
      // that script must be doubled or Format throws.
      string predefined(int version) => string.Format(ScriptResources.PredefinedTablesScript(), version);
      // Script lists are keyed by server year and kept in run order; the 2014 list uses the 2012
      // scripts and predefined tables formatted with 2012, then adds the 2014 system tables.
      var versions = new Dictionary<int, string[]>
      {
        [2005] = new[] { ScriptResources.SysTables2005Script(), predefined(2005), ScriptResources.BaseStructureView2005Script(),
          ScriptResources.ColumnIndexes2005Script(), ScriptResources.SysViews2005Part0Script(), ScriptResources.SysViews2005Part1Script(),
          ScriptResources.SysViews2005Part2Script() },
        [2008] = new[] { ScriptResources.SysTables2008Script(), predefined(2008), ScriptResources.BaseStructureView2008Script(),
          ScriptResources.ColumnIndexes2008Script(), ScriptResources.SysViews2008Part0Script(), ScriptResources.SysViews2008Part1Script(),
          ScriptResources.SysViews2008Part2Script() },
        [2014] = new[] { ScriptResources.SysTables2012Script(), predefined(2012), ScriptResources.BaseStructureView2012Script(),
          ScriptResources.ColumnIndexes2008CopyScript(), ScriptResources.SysViews2012Part0Script(), ScriptResources.SysViews2012Part1Script(),
          ScriptResources.SysViews2012Part2Script(), ScriptResources.SysTables2014Script() },
        [2016] = new[] { ScriptResources.SysTables2014Script(), ScriptResources.SysTables2016Script(), predefined(2016),
          ScriptResources.BaseStructureView2008AltScript(), ScriptResources.ColumnIndexes2008AltScript(),
          ScriptResources.SysViews2012Part0CopyScript(), ScriptResources.SysViews2016Part1Script(), ScriptResources.SysViews2012Part2Script() },
      };
      // Each server year gets its own connection and its own pass through Prepare, the scripts and
      // the inserts.
      foreach (var version in versions)
      {
        // A year missing from this map would throw KeyNotFoundException at the lookup below.
        var servers = new Dictionary<int, SqlServerVersion> { [2005] = SqlServerVersion.SqlServer2005,
          [2008] = SqlServerVersion.SqlServer2008, [2014] = SqlServerVersion.SqlServer2014, [2016] = SqlServerVersion.SqlServer2016 };
        // The backup set carries nothing but the server version that the metadata connection is
        // opened for.
        var backup = new SqlBackupConnection { BackupSet = new SqlBackupSet { ServerVersion = servers[version.Key] } };
        using (var connection = new BackupMetadataConnection(backup))
        {
          connection.Open();
          // Prepare runs before any script in every test here, always with false as its second
          // argument.
          SqlBackupMetadata.MetadataMaintenance.Prepare(connection, false);
          // Each script goes through PreprocessSql first; the raw resource text is never executed
          // as it stands.
          foreach (string script in version.Value)
            using (var command = new SQLiteScript(BackupMetadataCommand.PreprocessSql(script), connection))
              command.Execute();

          // A table (object 245575913) with one column, one rowset and its in-row data, as read from the backup.
          Run(connection, "INSERT INTO sys.sysschobjs (id, name, nsid, nsclass, pid, pclass, type) VALUES (245575913, 'Orders', 1, 0, 0, 1, 'U')");
          // Its id 1 equals the nsid given to 'Orders' above, which puts the object in schema
          // 'dbo'.
          Run(connection, "INSERT INTO sys.sysclsobjs (class, id, name) VALUES (50, 1, 'dbo')");
          // Type id 56 is the utype of the column inserted next, and sys.types reads it back
          // below.
          Run(connection, "INSERT INTO sys.sysscalartypes (id, name, xtype) VALUES (56, 'int', 56)");
          Run(connection, "INSERT INTO sys.syscolpars (id, colid, name, utype, length, status, prec, scale, collationid) VALUES (245575913, 1, 'Id', 56, 4, 0, 10, 0, 0)");
          // idmajor is the object's id and idminor is 1; rcrows 3 is the row count that the
          // structure view is expected to return.
          Run(connection, "INSERT INTO sys.sysrowsets (rowsetid, idmajor, idminor, rcrows) VALUES (72057594038321152, 245575913, 1, 3)");
          // ownerid equals the rowset id above; pgroot must come back unchanged through
          // sys.da_structure.
          Run(connection, "INSERT INTO sys.sysallocunits (auid, type, ownerid, pgroot, pgfirstiam) VALUES (72057594039369728, 1, 72057594038321152, x'500000000100', x'510000000100')");

          // A system table's id by its name (the provider's OBJECT_ID query), known before the catalog is read.
          using (var command = new BackupMetadataCommand("SELECT COALESCE(OBJECT_ID(@fullName), 0)", connection))
          {
            command.Parameters.AddWithValue("fullName", "sys.sysallocunits");
            // The expected value is the long 7L; a boxed int 7 would not be Equal to the boxed
            // long the command returns.
            Assert.Equal(7L, command.ExecuteScalar());
          }

          using (var reader = Query(connection, "SELECT * FROM sys.da_structure WHERE idmajor = 245575913"))
          {
            // The message names the server year, so a failure shows which script list broke.
            Assert.True(reader.Read(), version.Key.ToString());
            Assert.Equal(72057594038321152, reader.GetInt64(reader.GetOrdinal("rowsetid")));
            Assert.Equal(3, reader.GetInt32(reader.GetOrdinal("rcrows")));
            // The SQLite blob literal x'500000000100' inserted above holds exactly these six
            // bytes.
            Assert.Equal(new byte[] { 0x50, 0, 0, 0, 1, 0 }, (byte[])reader.GetValue(reader.GetOrdinal("pgroot")));
            // Exactly one rowset row belongs to the object.
            Assert.False(reader.Read());
          }
          using (var reader = Query(connection, @"SELECT name, utype, length, status, colid, prec, scale, collationid
            FROM sys.syscolpars WHERE id = 245575913 ORDER BY colid"))
          {
            Assert.True(reader.Read());
            // Ordinal 0 is the name because name is listed first in the select list.
            Assert.Equal("Id", reader.GetString(0));
          }
          // Columns declared INTEGER give Int32, as the catalog's readers unbox them; a user table found by its name.
          Assert.Equal(56, Scalar(connection, "select system_type_id from sys.types where user_type_id = 56"));
          // The user-table OBJECT_ID, SCHEMA_NAME and syspalvalues lookups below are asserted only
          // after this call.
          SqlBackupMetadata.MetadataMaintenance.LoadAttachedResources(connection);
          Assert.Equal(245575913L, Scalar(connection, "SELECT OBJECT_ID('dbo.Orders')"));
          // Schema_Id is given 'DBO' and must still find 'dbo', so the lookup is expected to
          // ignore case.
          Assert.Equal("dbo", Scalar(connection, "SELECT SCHEMA_NAME(Schema_Id('DBO'))"));
          Assert.Equal("CHECKSUM", Scalar(connection, "select name from sys.syspalvalues where class = 'DBPV' and value = 2"));
          // Stop words are checked only for 2008, 2014 and 2016.
          if (version.Key > 2005)
          {
            // The stop words, as LoadStopwords adds them ("word|language" lines).
            string[] first = ScriptResources.StopWordsText().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)[0].Split('|');
            // The first non-empty line, split on '|', gives the word and its language id;
            // int.Parse throws if the id part is not a whole number.
            using (var command = new BackupMetadataCommand("insert into fulltext_system_stopwords values(@word, @lang)", connection))
            {
              command.Parameters.AddWithValue("word", first[0]);
              command.Parameters.AddWithValue("lang", int.Parse(first[1]));
              command.ExecuteNonQuery();
            }
            // A count of one after a single insert shows that the table is empty once the scripts
            // have run.
            Assert.Equal(1L, Scalar(connection, "SELECT count(*) FROM fulltext_system_stopwords"));
          }
        }
      }
    }

    /// <summary>
    /// The provider's SQL functions on the metadata connection answer as SQL Server's: DATEDIFF is positive when the end
    /// date is later, and a NULL argument gives NULL.
    /// </summary>
    [Fact]
    public void BuiltInFunctionsAnswerAsTheServersDo()
    {
      // No script runs in this test, so these functions must answer after Prepare alone.
      var backup = new SqlBackupConnection { BackupSet = new SqlBackupSet { ServerVersion = SqlServerVersion.SqlServer2016 } };
      using (var connection = new BackupMetadataConnection(backup))
      {
        connection.Open();
        SqlBackupMetadata.MetadataMaintenance.Prepare(connection, false);
        // From January 1 to January 2 is one day; the datepart is passed as a quoted string and
        // the result comes back as a long.
        Assert.Equal(1L, Scalar(connection, "SELECT DATEDIFF('day', '2024-01-01', '2024-01-02')"));
        // ExecuteScalar returns DBNull.Value, not null, when the result is SQL NULL.
        Assert.Equal(DBNull.Value, Scalar(connection, "SELECT PERMISSION_NAME(1, NULL)"));
        Assert.Equal(DBNull.Value, Scalar(connection, "SELECT DATABASEPROPERTYEX('Sales', NULL)"));
        Assert.Equal(DBNull.Value, Scalar(connection, "SELECT SERVERPROPERTY(NULL)"));
      }
    }

    /// <summary>
    /// XML_SCHEMA_NAMESPACE writes a named model group of a collection with its compositor inside it; the component
    /// tables, which the scripts don't make, are made here with the columns the schema cache reads.
    /// </summary>
    [Fact]
    public void NamedGroupIsWrittenWithItsCompositorInside()
    {
      var backup = new SqlBackupConnection { BackupSet = new SqlBackupSet { ServerVersion = SqlServerVersion.SqlServer2016 } };
      using (var connection = new BackupMetadataConnection(backup))
      {
        connection.Open();
        SqlBackupMetadata.MetadataMaintenance.Prepare(connection, false);
        // Only the 2014 and 2016 system tables and the first 2012 view part are created here, not
        // the whole 2016 list.
        foreach (string script in new[] { ScriptResources.SysTables2014Script(), ScriptResources.SysTables2016Script(), ScriptResources.SysViews2012Part0CopyScript() })
          using (var command = new SQLiteScript(BackupMetadataCommand.PreprocessSql(script), connection))
            command.Execute();
        Run(connection, "INSERT INTO sys.sysclsobjs (class, id, name) VALUES (50, 1, 'dbo')");
        // Collection 65537 ties together this row, the namespace row and the component row below.
        Run(connection, "INSERT INTO xml_schema_collections VALUES (65537, 1, 1, 'Orders')");
        Run(connection, "INSERT INTO xml_schema_namespaces VALUES (65537, 'urn:orders', 1)");
        // These column lists must match the positional VALUES of the inserts below, which give no
        // column names.
        Run(connection, @"CREATE TABLE xml_schema_components (xml_component_id INTEGER, xml_collection_id INTEGER, xml_namespace_id INTEGER,
          is_qualified BIGINT, name TEXT, symbol_space TEXT, status INTEGER, base_xml_component_id INTEGER, scoping_xml_component_id INTEGER, defval TEXT)");
        Run(connection, "CREATE TABLE xml_schema_model_groups (xml_component_id INTEGER, compositor TEXT)");
        Run(connection, "CREATE TABLE xml_schema_component_placements (xml_component_id INTEGER, placed_xml_component_id INTEGER)");
        Run(connection, "CREATE TABLE xml_schema_facets (xml_component_id INTEGER)");
        // Component 65536, 'Lines', is in collection 65537; its model group with compositor 'S'
        // appears as <xsd:sequence /> inside <xsd:group> in the expected text.
        Run(connection, "INSERT INTO xml_schema_components VALUES (65536, 65537, 1, 1, 'Lines', 'M', 0, NULL, NULL, NULL)");
        Run(connection, "INSERT INTO xml_schema_model_groups VALUES (65536, 'S')");
        // Called only after the component tables exist and hold their rows, and before
        // XML_SCHEMA_NAMESPACE is queried.
        SqlBackupMetadata.MetadataMaintenance.LoadAttachedResources(connection);
        // The whole text is compared as one string, so attribute order and the self-closing
        // sequence element must match exactly.
        Assert.Equal("<xsd:schema xmlns:t=\"urn:orders\" targetNamespace=\"urn:orders\"><xsd:group name=\"Lines\"><xsd:sequence /></xsd:group></xsd:schema>",
          Scalar(connection, "SELECT XML_SCHEMA_NAMESPACE('dbo', 'Orders')"));
      }
    }

    /// <summary>
    /// Any result of the statement is discarded, and the command is disposed after it runs.
    /// </summary>
    private static void Run(SQLiteConnection connection, string sql)
    {
      using (var command = new BackupMetadataCommand(sql, connection))
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// The caller owns the returned reader and disposes it.
    /// </summary>
    private static SQLiteDataReader Query(SQLiteConnection connection, string sql) => new BackupMetadataCommand(sql, connection).ExecuteReader();

    /// <summary>
    /// Returns the first column of the first row exactly as ExecuteScalar gives it, with no
    /// conversion.
    /// </summary>
    private static object Scalar(SQLiteConnection connection, string sql)
    {
      using (var command = new BackupMetadataCommand(sql, connection))
        return command.ExecuteScalar();
    }
  }
}
