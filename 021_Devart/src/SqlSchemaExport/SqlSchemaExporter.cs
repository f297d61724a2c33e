/*
 * Adapts the generic schema export to SQL Server. At startup it fixes comparison options. While
 * describing or reading data it moves the session to READ COMMITTED and restores the earlier level
 * on release. It also writes USE and SET NOEXEC guards around the script. During description it
 * loads users and roles into the database security model, and it skips built-in schemas, users,
 * roles, logins, routes, system assemblies and temporal history tables unless the template names
 * them. For table data it estimates fixed row sizes and caches a read method per column index. It
 * can also surround the data with statements that disable foreign keys and drop keys, then restore
 * both in reverse order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using Devart.SytaTor;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.Security.Sql;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.Security;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.SytaTor.Data;
using Convert = System.Convert;
namespace SqlSchemaExport
{
	/// <summary>
	/// Overrides SchemaExport hooks with SQL Server specific behavior; the only state of its own is
	/// the isolation level saved for one connection.
	/// </summary>
	internal class SqlSchemaExporter : SchemaExport
	{
		/// <summary>
		/// Isolation level text read from the session, kept for ReleaseConnection to restore; null
		/// means there is nothing to restore.
		/// </summary>
		private string savedIsolationLevel;

		public SqlSchemaExporter()
		{
		}

		protected override Guid ProviderId
		{
			get
			{
				return Constants.SqlProviderId;
			}
		}

		/// <summary>
		/// Foreign keys are scripted after the INSERT statements, so rows can be inserted in any
		/// table order without the referenced rows existing yet.
		/// </summary>
		protected override bool CreateForeignKeysAfterDml
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Only a data-only export lets the script builder control the transaction, and only if the
		/// base also allows it; every other mode returns false.
		/// </summary>
		protected override bool ScriptBuilderControlsTransaction
		{
			get
			{
				return base.ScriptBuilderControlsTransaction && base.SchemaExportTemplate.Mode == SchemaExportMode.Data;
			}
		}

		/// <summary>
		/// Follows the base comment with a T-SQL PRINT, so the script reports which table it is
		/// filling when it runs; single quotes are doubled to keep the N'...' literal valid, e.g. a
		/// table O'Hara appears as O''Hara.
		/// </summary>
		protected override void CommentTableData(string tableName)
		{
			base.CommentTableData(tableName);
			base.WriteSchemaExportBuffer(Environment.NewLine, false);
			base.WriteSchemaExportBuffer("PRINT (N'" + string.Format(SR.DumpingTableData, SytaTorUtils.TrimObjectName(tableName)).Replace("'", "''") + "')", false);
		}

		/// <summary>
		/// Triggers are described when DML triggers are not ignored and tables are exported, or
		/// when INSTEAD OF triggers are not ignored and views are exported; a null DatabaseObjects
		/// map counts as every object type.
		/// </summary>
		protected override bool NeedDescribeTriggers
		{
			get
			{
				return (!(bool)base.ComparisonOptions.GetValue("IgnoreTableDMLTriggers") && (base.SchemaExportTemplate.DatabaseObjects == null || base.SchemaExportTemplate.DatabaseObjects.ContainsKey("Table"))) || (!(bool)base.ComparisonOptions.GetValue("IgnoreInsteadOfTriggers") && (base.SchemaExportTemplate.DatabaseObjects == null || base.SchemaExportTemplate.DatabaseObjects.ContainsKey("View")));
			}
		}

		/// <summary>
		/// Clears the saved isolation level for the new run, then forces options so nothing is left
		/// out: signatures are ignored, encrypted objects stay encrypted, server objects are
		/// compared, and replicated items, default collations and user default schemas are all
		/// kept.
		/// </summary>
		protected override void InitializeSchemaExport()
		{
			base.InitializeSchemaExport();
			this.savedIsolationLevel = null;
			base.ComparisonOptions.SetValue("IgnoreSignatures", true);
			base.ComparisonOptions.SetValue("DecryptEncryptedObjects", false);
			base.ComparisonOptions.SetValue("CompareServerObjects", true);
			base.ComparisonOptions.SetValue("IgnoreUserDefaultSchema", false);
			base.ComparisonOptions.SetValue("IgnoreDefaultCollations", false);
			base.ComparisonOptions.SetValue("IgnoreReplicatedTables", false);
			base.ComparisonOptions.SetValue("IgnoreReplicatedProcedures", false);
			base.ComparisonOptions.SetValue("IgnoreReplicatedSchemas", false);
			base.ComparisonOptions.SetValue("IgnoreReplicatedRoles", false);
			base.ComparisonOptions.SetValue("IgnoreReplicationTriggers", false);
			// A USE line turns on the NOEXEC guard that WriteSessionParameters writes after it.
			if ((bool)base.ComparisonOptions.GetValue("IncludeUseDatabase"))
			{
				base.ComparisonOptions.SetValue("IncludeSetNoExec", true);
			}
		}

		/// <summary>
		/// Runs only in Schema or Data mode on servers that support system views. It reads the
		/// current session level, and if it is anything but READ COMMITTED it switches to READ
		/// COMMITTED and leaves the old value for ReleaseConnection.
		/// </summary>
		protected override void InitializeConnection()
		{
			base.InitializeConnection();
			if (base.SchemaExportTemplate.Mode == SchemaExportMode.Schema || base.SchemaExportTemplate.Mode == SchemaExportMode.Data)
			{
				if (base.ConnectionSupport.ServerInformation.IsPropertySupported("SupportsSystemView"))
				{
					// The CASE turns the numeric level code into the exact phrase SET TRANSACTION
					// ISOLATION LEVEL accepts, so the stored text can be replayed later as is.
					base.Command.CommandText = "SELECT\r\n  CASE transaction_isolation_level\r\n    WHEN 1 THEN 'READ UNCOMMITTED'\r\n    WHEN 2 THEN 'READ COMMITTED'\r\n    WHEN 3 THEN 'REPEATABLE READ'\r\n    WHEN 4 THEN 'SERIALIZABLE'\r\n    WHEN 5 THEN 'SNAPSHOT'\r\n  END AS TRANSACTION_ISOLATION_LEVEL\r\nFROM\r\n  sys.dm_exec_sessions WITH (NOLOCK)\r\nWHERE\r\n  session_id = @@SPID";
					Devart.SytaTor.Utils.QueryHelper.ExecuteReader((IDbConnectionExtension)base.Command.Connection, base.Command, new ReaderReadDelegate(ReadIsolationLevel));
					// The session is already at the target level, so the saved value is cleared
					// and ReleaseConnection issues no SET.
					if (string.Compare(this.savedIsolationLevel, "READ COMMITTED", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						this.savedIsolationLevel = null;
						return;
					}
					Devart.SytaTor.Utils.QueryHelper.ExecuteNonQuery(base.Command, string.Format(CultureInfo.InvariantCulture, "SET TRANSACTION ISOLATION LEVEL {0}", "READ COMMITTED"));
				}
			}
		}

		/// <summary>
		/// Restores the saved level through the same Command before the base releases the
		/// connection; an empty or null value skips the SET.
		/// </summary>
		protected override void ReleaseConnection()
		{
			if (!string.IsNullOrEmpty(this.savedIsolationLevel))
			{
				Devart.SytaTor.Utils.QueryHelper.ExecuteNonQuery(base.Command, string.Format(CultureInfo.InvariantCulture, "SET TRANSACTION ISOLATION LEVEL {0}", this.savedIsolationLevel));
			}
			base.ReleaseConnection();
		}

		/// <summary>
		/// Writes the initialize section of the script. On servers other than Azure, a data-only
		/// export with IncludeUseDatabase targets the exported database; otherwise
		/// ScriptCreateDatabase targets master. Azure servers get no USE line.
		/// </summary>
		protected override void WriteSessionParameters()
		{
			base.WriteOutputBuffer(Environment.NewLine);
			base.ScriptBuilderOutput.BeginScript(ScriptType.Initialize, base.ConnectionSupport.ServerInformation, base.SchemaExportTemplate.Mode == SchemaExportMode.Data);
			string text = null;
			if (!(bool)base.ConnectionSupport.ServerInformation.GetProperty("IsSqlAzure", Array.Empty<object>()))
			{
				// In any mode other than Data, IncludeUseDatabase alone adds no USE line; only
				// ScriptCreateDatabase does.
				if (base.SchemaExportTemplate.Mode == SchemaExportMode.Data && (bool)base.ComparisonOptions.GetValue("IncludeUseDatabase"))
				{
					if ((bool)base.ComparisonOptions.GetValue("IncludeUseDatabase"))
					{
						text = base.SchemaExportTemplate.Database;
					}
				}
				else if (SytaTorUtils.GetOptionValue<bool>(base.ComparisonOptions, "ScriptCreateDatabase", false))
				{
					text = "master";
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				// The database name is validated for output before it goes into USE, and GO ends
				// the batch so later statements run in that database.
				base.ScriptBuilderOutput.ProcessCustomStatement(string.Format(CultureInfo.InvariantCulture, "USE {0}\r\nGO\r\n", NameConverter.Validate(text, ValidateOptions.OutputParameters | ValidateOptions.OutputForDisplay)), 0);
				if (SytaTorUtils.GetOptionValue<bool>(base.ComparisonOptions, "IncludeSetNoExec", true))
				{
					// If the USE did not take effect, DB_NAME() differs and NOEXEC ON makes the
					// following batches compile without running; PostSchemaExport turns it off
					// again.
					base.ScriptBuilderOutput.ProcessCustomStatement(string.Format(CultureInfo.InvariantCulture, "IF DB_NAME() <> N'{0}' SET NOEXEC ON", text.Replace("'", "''")), 0);
				}
			}
		}

		/// <summary>
		/// In describe passes with ScriptLogins on, the Login group is added to the list the base
		/// returned, which is then returned.
		/// </summary>
		protected override IList<string> GetSchemaInfoGroups(IDbObject dbObject, SubTaskTypes taskType)
		{
			IList<string> schemaInfoGroups = base.GetSchemaInfoGroups(dbObject, taskType);
			if (taskType == SubTaskTypes.Describe && SytaTorUtils.GetOptionValue<bool>(base.SchemaExportTemplate.Options, "ScriptLogins", false))
			{
				schemaInfoGroups.Add("Login");
			}
			return schemaInfoGroups;
		}

		/// <summary>
		/// Server-scope objects are handled with IgnorePermissions forced on. The caller's value is
		/// put back in finally, even if describing or writing throws.
		/// </summary>
		protected override void SchemaExportServerScopeObjects(SubTaskTypes taskType, IComparisonService comparisonService, IDbObject dbObject, List<IDbObject> objects, bool writeScript)
		{
			bool value = (bool)base.ComparisonOptions.GetValue("IgnorePermissions");

			try
			{
				base.ComparisonOptions.SetValue("IgnorePermissions", true);
				base.SchemaExportServerScopeObjects(taskType, comparisonService, dbObject, objects, writeScript);
				// Outside Data mode the collected objects are written as an alter script, but only
				// when writeScript is set and the list is not empty.
				if (base.SchemaExportTemplate.Mode != SchemaExportMode.Data && writeScript && objects.Count != 0)
				{
					comparisonService.WriteAlterScript(base.SchemaTextWriter, objects, null, base.ComparisonOptions, true, false, true);
				}
			}
			finally
			{
				base.ComparisonOptions.SetValue("IgnorePermissions", value);
			}
		}

		/// <summary>
		/// Switches on fast object-privilege lookups once description ends, but only when
		/// OnGroupDescribeCompleted built a security model.
		/// </summary>
		protected override void OnDescribeCompleted()
		{
			SqlDatabase sqlDatabase = (SqlDatabase)base.ConnectionSupport.FindDatabase(base.SchemaExportTemplate.Database, null);
			if (sqlDatabase.Security == null)
			{
				return;
			}
			sqlDatabase.Security.EnableFastObjectPrivilegesAccess();
		}

		/// <summary>
		/// Only the User and DatabaseRole groups feed security; the model is created on first need
		/// and then filled from the described group.
		/// </summary>
		protected override void OnGroupDescribeCompleted(string groupName, IList<IDbObject> objects)
		{
			base.OnGroupDescribeCompleted(groupName, objects);
			if (groupName != "User" && groupName != "DatabaseRole")
			{
				return;
			}
			SqlDatabase sqlDatabase = (SqlDatabase)base.ConnectionSupport.FindDatabase(base.SchemaExportTemplate.Database, null);
			if (sqlDatabase.Security == null)
			{
				sqlDatabase.Security = new SqlSecurity(ServiceManager.GetContainer(Constants.SqlProviderId), base.ConnectionSupport, base.ConnectionSupport.ServerInformation);
			}
			SqlSchemaExporter.FillSecurityPrincipals(sqlDatabase.Security, groupName, objects);
		}

		/// <summary>
		/// Replaces rather than merges: the matching collection is cleared first, so describing a
		/// group again leaves no old principals. Every group other than User is treated as roles,
		/// and each object is cast to SqlUser or SqlRole.
		/// </summary>
		private static void FillSecurityPrincipals(SqlSecurity sqlSecurity, string groupName, IList<IDbObject> list)
		{
			if (groupName == "User")
			{
                sqlSecurity.Users.Clear();
				using (IEnumerator<IDbObject> enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						SqlUser user = (SqlUser)enumerator.Current;
                        sqlSecurity.Users.Add(user);
					}
					return;
				}
			}
            sqlSecurity.Roles.Clear();
			using (IEnumerator<IDbObject> enumerator = list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					SqlRole role = (SqlRole)enumerator.Current;
					sqlSecurity.Roles.Add(role);
				}
			}
		}

		/// <summary>
		/// Decides whether a described object is left out. A skip from the base wins. After that,
		/// an object the template names explicitly is kept. Otherwise built-in names for the group,
		/// system assemblies and history tables are skipped.
		/// </summary>
		public override bool SkipChildrenItem(string groupName, IDbObject dbObject)
		{
			if (base.SkipChildrenItem(groupName, dbObject))
			{
				return true;
			}
			if (base.SchemaExportTemplate != null && base.SchemaExportTemplate.DatabaseObjects != null && base.SchemaExportTemplate.DatabaseObjects.ContainsKey(dbObject.ObjectType))
			{
                foreach (string item in base.SchemaExportTemplate.DatabaseObjects[dbObject.ObjectType])
                {
                    string objectName = item;
                    string schemaName = string.Empty;
                    // For schema-scoped types a two-part entry is split, so 'dbo.Orders' matches
                    // only Orders in schema dbo; other entries keep an empty schema.
                    if (SqlDbObjectUtils.IsSchemaObject(dbObject.ObjectType))
                    {
                        string[] array = NameConverter.Split(item);
                        if (array.Length == 2)
                        {
                            schemaName = array[0];
                            objectName = array[1];
                        }
                    }
                    if (NameConverter.Compare(dbObject.Name, objectName, ValidateOptions.OutputParameters | ValidateOptions.OutputForDisplay) == 0 && NameConverter.Compare(dbObject.SchemaName, schemaName) == 0)
                    {
                        return false;
                    }
                }
            }
			IList<string> list = null;
			bool flag = false;
			switch (groupName)
			{
				case "Assembly":
					flag = true;
					break;
				case "ApplicationRole":
				case "DatabaseRole":
					list = SqlSchemaExporter.FixedDatabaseRoles;
					break;
				case "Schema":
					list = SqlSchemaExporter.SystemSchemas;
					break;
				case "Login":
					list = SqlSchemaExporter.SystemLogins;
					break;
				case "Table":
					// Tables return here, so only the history table of a system-versioned temporal
					// table is skipped.
					return (dbObject as SqlTable).TemporalType == VersionedTemporalTableType.HistoryTable;
				case "User":
					list = SqlSchemaExporter.SystemUsers;
					break;
				case "Route":
					list = SqlSchemaExporter.SystemRoutes;
					break;
			}
            if (flag && ((DbObject)dbObject).IsSystem)
            {
                return true;
            }
            // List.Contains compares ordinally and with case, so a user named dbo is skipped but
            // one named DBO is not.
            return list != null && list.Contains(dbObject.Name);
		}

		/// <summary>
		/// Adds up the fixed storage bytes of a row. It also records in isVarLengthColumn, by
		/// column index, which columns have no fixed size; RetrieveProviderSpecificValue reads that
		/// list. Example: int, decimal(18,2) and nvarchar(50) give 4 + 9 = 13, and the third column
		/// is flagged.
		/// </summary>
		protected override long AnalyzeRowSize(IList<IDbColumn> columns)
		{
			long num = 0L;
			// Cleared on each call, so its indexes match the column list being analyzed.
			this.isVarLengthColumn.Clear();
			for (int i = 0; i < columns.Count; i++)
			{
				SqlColumn sqlColumn = (SqlColumn)columns[i];
				SqlColumnType sqlColumnType = (SqlColumnType)sqlColumn.DataType;
				this.isVarLengthColumn.Add(false);
				string text = (string)sqlColumnType;
				switch (text)
				{
					case "bigint":
					case "money":
						num += 8L;
						break;
					case "smallmoney":
					case "int":
						num += 4L;
						break;
					case "smallint":
						num += 2L;
						break;
					case "tinyint":
					case "bit":
						num += 1L;
						break;
					// Size grows with precision: under 10 digits adds 5 bytes, under 20 adds 9,
					// under 29 adds 13, and anything larger adds 17.
					case "numeric":
					case "decimal":
						if (sqlColumn.Precision < 10)
						{
							num += 5L;
						}
						else if (sqlColumn.Precision < 20)
						{
							num += 9L;
						}
						else if (sqlColumn.Precision < 29)
						{
							num += 13L;
						}
						else
						{
							num += 17L;
						}
						break;
					case "float":
						if (sqlColumn.Precision < 25)
						{
							num += 4L;
						}
						else
						{
							num += 8L;
						}
						break;
					case "real":
						num += 4L;
						break;
					case "date":
						num += 3L;
						break;
					// Precision below 3 adds 6 bytes, below 6 adds 7, otherwise 8; datetime2(7)
					// adds 8.
					case "datetime2":
						if (sqlColumn.Precision < 3)
						{
							num += 6L;
						}
						else if (sqlColumn.Precision < 6)
						{
							num += 7L;
						}
						else
						{
							num += 8L;
						}
						break;
					case "datetime":
						num += 8L;
						break;
					case "time":
						num += 5L;
						break;
					case "datetimeoffset":
						num += 10L;
						break;
					case "smalldatetime":
						num += 4L;
						break;
					case "timestamp":
						num += 8L;
						break;
					case "uniqueidentifier":
						num += 16L;
						break;
					// Both types add twice the declared length, e.g. nchar(10) adds 20.
					case "char":
					case "nchar":
						num += sqlColumnType.Length * 2;
						break;
					case "binary":
						num += sqlColumnType.Length;
						break;
					// Any type not listed adds no bytes and is marked variable-length.
					default:
						this.isVarLengthColumn[i] = true;
						break;
				}
			}
			return num;
		}

		/// <summary>
		/// Returns one cell. The read method for a column is chosen on first use and cached by
		/// index, so the first calls must come in index order from 0 to keep the cache aligned with
		/// the columns.
		/// </summary>
		protected override object RetrieveProviderSpecificValue(IList<IDbColumn> columns, DbDataReader reader, int index)
		{
			if (this.retrieveDataMethods.Count <= index)
			{
				IDbColumnType dataType = columns[index].DataType;
				// decimal and numeric get a null entry, which keeps the provider-specific value.
				// Other numbers except bit, and sql_variant, are read non-specifically. Strings,
				// text and xml are read as strings. Binary, spatial and CLR types are read as
				// bytes.
				if (dataType.Name == "decimal" || dataType.Name == "numeric")
				{
					this.retrieveDataMethods.Add(null);
				}
				else if ((dataType.IsNumeric && dataType.Name != "bit") || dataType.Name == "sql_variant")
				{
					this.retrieveDataMethods.Add(new RetrieveDataMethod(base.RetrieveAsNonSpecific));
				}
				else if (dataType.IsString || dataType.IsText || dataType.Name == "xml")
				{
					this.retrieveDataMethods.Add(new RetrieveDataMethod(base.RetrieveAsString));
				}
				else if (dataType.IsBinary || ((SqlColumnType)dataType).IsSpatial || ((SqlColumnType)dataType).IsClr)
				{
					this.retrieveDataMethods.Add(new RetrieveDataMethod(base.RetrieveAsBytes));
				}
				else
				{
					this.retrieveDataMethods.Add(null);
				}
			}
			// A NULL in a column flagged by AnalyzeRowSize adds 4 to the running buffer size; a
			// NULL in a fixed-size column adds nothing here.
			if (reader.IsDBNull(index))
			{
				if (this.isVarLengthColumn[index])
				{
					this.currentBufferSize += 4L;
				}
				return DBNull.Value;
			}
			if (this.retrieveDataMethods[index] != null)
			{
				return this.retrieveDataMethods[index](reader, index);
			}
			return reader.GetProviderSpecificValue(index);
		}

		/// <summary>
		/// Every numeric type except bit counts as already formatted.
		/// </summary>
		protected override bool IsColumnValuePreFormatted(IDbColumn column)
		{
			return column.DataType.IsNumeric && column.DataType.Name != "bit";
		}

		/// <summary>
		/// Virtual, computed, XML column-set and temporal period columns are never exported; the
		/// remaining columns still go through the base filter.
		/// </summary>
		protected override bool IncludeColumnInSchemaExportTableData(IDbColumn column)
		{
			SqlColumn sqlColumn = (SqlColumn)column;
			return !sqlColumn.IsVirtual && !column.IsComputed && !sqlColumn.IsXmlColumnSet && !sqlColumn.IsTemporalDateTime && base.IncludeColumnInSchemaExportTableData(column);
		}

		/// <summary>
		/// A null name list or a type without a schema goes to the base, with the criteria text
		/// replaced by null; otherwise names are grouped by schema.
		/// </summary>
		protected override IEnumerable<KeyValuePair<string, string[]>> GetCriteria(string objectType, IList<string> names, string criteria)
		{
			bool isSchemaObject = SqlDbObjectUtils.IsSchemaObject(objectType);
			if (names == null || !isSchemaObject)
			{
				return base.GetCriteria(objectType, names, null);
			}
			return this.GroupNamesBySchema(names);
		}

		/// <summary>
		/// Yields one schema-to-names pair per schema, and a name without a schema part goes under
		/// the server's DefaultSchema. Example: dbo.A, B and hr.C with default dbo give dbo: A, B
		/// and hr: C. As an iterator it does no work until it is enumerated.
		/// </summary>
		private IEnumerable<KeyValuePair<string, string[]>> GroupNamesBySchema(IList<string> names)
		{
			string defaultSchema = (string)base.ConnectionSupport.ServerInformation.GetProperty("DefaultSchema", Array.Empty<object>());
			IDictionary<string, IList<string>> groups = new Dictionary<string, IList<string>>(1);
			foreach (string name in names)
			{
				string[] parts = NameConverter.Split(name);
				string schemaName;
				string objectName;
				if (parts.Length == 2)
				{
					schemaName = parts[0];
					objectName = parts[1];
				}
				else
				{
					schemaName = defaultSchema;
					objectName = parts[0];
				}
				if (!groups.ContainsKey(schemaName))
				{
					groups.Add(schemaName, new List<string>());
				}
				groups[schemaName].Add(objectName);
			}
			foreach (KeyValuePair<string, IList<string>> group in groups)
			{
				string[] array = new string[group.Value.Count];
				group.Value.CopyTo(array, 0);
				yield return new KeyValuePair<string, string[]>(group.Key, array);
			}
		}

		/// <summary>
		/// Writes SET NOEXEC OFF and GO after the base finishes, undoing the guard from
		/// WriteSessionParameters. The only case that skips it is a template that supports
		/// SetNoExecOff and has it set to false.
		/// </summary>
		protected override void PostSchemaExport()
		{
			base.PostSchemaExport();
			if (base.SchemaExportTemplate.Options.IsOptionSupported("SetNoExecOff") && !(bool)base.SchemaExportTemplate.Options.GetValue("SetNoExecOff"))
			{
				return;
			}
			base.WriteSchemaExportBuffer(Environment.NewLine, false);
			base.WriteSchemaExportBuffer("SET NOEXEC OFF", false);
			base.WriteSchemaExportBuffer(Environment.NewLine, false);
			base.WriteSchemaExportBuffer("GO", false);
		}

		protected override void PrepareDmlParameters(IDbTable table, IList<IDbColumn> columns)
		{
			base.PrepareDmlParameters(table, columns);
			// With UseSubSchemaNamePrefix on, the DML target name includes the schema; otherwise
			// it is the validated table name alone.
			string objectFullName = (bool)base.SchemaExportTemplate.Options.GetValue("UseSubSchemaNamePrefix") ? NameConverter.Build(SchemaObjectNameFormat.Detailed, new string[]
			{
				table.SchemaName,
				table.Name
			}) : NameConverter.Validate(table.Name, ValidateOptions.OutputParameters | ValidateOptions.OutputForDisplay);
			base.CurrentDmlParameters.ObjectFullName = objectFullName;
		}

		/// <summary>
		/// After the base fills the column infos, which are indexed like columns, CLR user-defined
		/// type columns are marked with ConvertType udt.
		/// </summary>
		protected override void PrepareDmlColumnInfos(IList<IDbColumn> columns)
		{
			base.PrepareDmlColumnInfos(columns);
			for (int i = 0; i < columns.Count; i++)
			{
				SqlColumnType sqlColumnType = (SqlColumnType)columns[i].DataType;
				if (sqlColumnType.IsClr)
				{
					base.CurrentDmlColumnInfos[i].ConvertType = "udt";
				}
			}
		}

		/// <summary>
		/// The routine comes from the SQL provider container, and without it neither wrap runs.
		/// Foreign keys are disabled before keys are dropped. Afterwards keys are recreated before
		/// foreign keys are enabled again. A restore step runs only if its earlier step produced
		/// statements.
		/// </summary>
		protected override void SchemaExportTablesData(IList<IDbTable> tables)
		{
			IIocContainer iocContainer = ServiceManager.Container[Constants.SqlProviderId];
			IEnableKeyRoutine enableKeyRoutine = iocContainer.Resolve<IEnableKeyRoutine>(Array.Empty<object>());
			bool flag = false;
			bool write = false;
			if (enableKeyRoutine != null && (bool)DbObject.GetOptionValue(base.SchemaExportTemplate.Options, "DisableForeignKeys", false))
			{
				flag = this.ScriptForeignKeys(enableKeyRoutine, tables, false);
			}
			if (enableKeyRoutine != null && (bool)DbObject.GetOptionValue(base.SchemaExportTemplate.Options, "DropKeys", false))
			{
				write = this.ScriptKeys(enableKeyRoutine, tables, false);
			}
			base.SchemaExportTablesData(tables);
			if (write)
			{
				this.ScriptKeys(enableKeyRoutine, tables, true);
			}
			if (flag)
			{
				this.ScriptForeignKeys(enableKeyRoutine, tables, true);
			}
		}

		/// <summary>
		/// Gets enable or disable statements per table and writes them, one per line. The optional
		/// comment formats the text returned through the out parameter with the table name. Returns
		/// true only when at least one table got statements.
		/// </summary>
		private bool ScriptForeignKeys(IEnableKeyRoutine routine, IList<IDbTable> tables, bool enable)
		{
			string text;
			IDictionary<IDbTable, IList<string>> dictionary = routine.EnableForeignKeys(null, tables, enable, base.SchemaExportTemplate.Options, null, out text);
			if (dictionary != null)
			{
				foreach (KeyValuePair<IDbTable, IList<string>> keyValuePair in dictionary)
				{
					base.WriteSchemaExportBuffer(Environment.NewLine, false);
					if ((bool)base.SchemaExportTemplate.Options.GetValue("GenerateComments") && !string.IsNullOrEmpty(text))
					{
						base.WriteSchemaExportBuffer("-- ", false);
						base.WriteSchemaExportBuffer(string.Format(CultureInfo.CurrentCulture, text, keyValuePair.Key.Name), false);
					}
					foreach (string statement in keyValuePair.Value)
					{
						base.WriteSchemaExportBuffer(Environment.NewLine, false);
						base.WriteSchemaExportBuffer(statement, true);
					}
				}
			}
			return dictionary != null && dictionary.Count > 0;
		}

		/// <summary>
		/// Every table goes to the routine with an empty column list; the same table listed twice
		/// makes Dictionary.Add throw.
		/// </summary>
		private bool ScriptKeys(IEnableKeyRoutine routine, IList<IDbTable> tables, bool enable)
		{
			IDictionary<IDbTable, IList<IDbColumn>> tableColumns = new Dictionary<IDbTable, IList<IDbColumn>>();
			using (IEnumerator<IDbTable> enumerator = tables.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IDbTable key = enumerator.Current;
					tableColumns.Add(key, new List<IDbColumn>());
				}
			}
			IDictionary<IDbTable, IList<string>> tableStatements = routine.EnableKeys(tableColumns, enable, base.SchemaExportTemplate.Options);
			if (tableStatements != null)
			{
				using (IEnumerator<KeyValuePair<IDbTable, IList<string>>> statementEnumerator = tableStatements.GetEnumerator())
				{
					while (statementEnumerator.MoveNext())
					{
						KeyValuePair<IDbTable, IList<string>> keyValuePair = statementEnumerator.Current;
						// The comment uses the creating-indexes or dropping-indexes text,
						// depending on enable, with the table name.
						if ((bool)base.SchemaExportTemplate.Options.GetValue("GenerateComments"))
						{
							base.WriteSchemaExportBuffer(Environment.NewLine, false);
							base.WriteSchemaExportBuffer("-- ", false);
							base.WriteSchemaExportBuffer(string.Format(CultureInfo.CurrentCulture, enable ? CompareSR.ScriptCreatingIndexes : CompareSR.ScriptDroppingIndexes, keyValuePair.Key.Name), false);
						}
						foreach (string statement in keyValuePair.Value)
						{
							base.WriteSchemaExportBuffer(Environment.NewLine, false);
							base.WriteSchemaExportBuffer(statement, true);
						}
					}
				}
			}
			return tableStatements != null && tableStatements.Count > 0;
		}

		/// <summary>
		/// Reads only the first column of the first row; if no row comes back the field keeps its
		/// earlier value.
		/// </summary>
		private void ReadIsolationLevel(IDataReader reader)
		{
			if (reader.Read())
			{
				this.savedIsolationLevel = reader.GetString(0);
			}
		}

		/// <summary>
		/// Schema names that SkipChildrenItem skips unless the template names them.
		/// </summary>
		private static readonly IList<string> SystemSchemas = new List<string>
		{
			"dbo",
			"sys",
			"INFORMATION_SCHEMA",
			"guest",
			"db_accessadmin",
			"db_backupoperator",
			"db_datareader",
			"db_datawriter",
			"db_ddladmin",
			"db_denydatareader",
			"db_denydatawriter",
			"db_owner",
			"db_securityadmin"
		};

		/// <summary>
		/// User names skipped in the User group.
		/// </summary>
		private static readonly IList<string> SystemUsers = new List<string>
		{
			"dbo",
			"sys",
			"INFORMATION_SCHEMA",
			"guest"
		};

		/// <summary>
		/// Role names skipped for both ApplicationRole and DatabaseRole.
		/// </summary>
		private static readonly IList<string> FixedDatabaseRoles = new List<string>
		{
			"db_accessadmin",
			"db_backupoperator",
			"db_datareader",
			"db_datawriter",
			"db_ddladmin",
			"db_denydatareader",
			"db_denydatawriter",
			"db_owner",
			"db_securityadmin",
			"public"
		};

		/// <summary>
		/// Route names skipped in the Route group.
		/// </summary>
		private static readonly IList<string> SystemRoutes = new List<string>
		{
			"AutoCreatedLocal"
		};

		/// <summary>
		/// Login names skipped in the Login group.
		/// </summary>
		private static readonly IList<string> SystemLogins = new List<string>
		{
			"sa"
		};
	}
}
