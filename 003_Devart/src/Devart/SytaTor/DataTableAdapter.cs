using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using Devart.SytaTor.Data;
using Devart.Shell;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public interface ISequentialFetchController
	{
		/// <summary>
		/// Gets or sets the value indicating whether the service may return not all the table rows but a limited number of rows.
		/// </summary>
		/// <value>
		/// true if service may return partial results of the query; otherwise, false.</value>
		bool IsSequentialFetchUsed { get; set; }
	}
}

namespace Devart.SytaTor.DataEditor
{
	/// <summary>
	/// Base adapter that decides editors, read-only state and filtering for result tables; derived
	/// classes supply database-specific behavior through the virtual members.
	/// </summary>
	public class DataEditorTableAdapter : IRepositoryItemFactory
	{
		/// <summary>
		/// Initializes a new instance of DataEditorTableAdapter class.
		/// </summary>
		/// <param name="container">Instance of IIocContainer where <see cref="ISchemaObjectNameConverter"/> can be resolved.</param>
		public DataEditorTableAdapter(IIocContainer container)
		{
			// With a null container NameConverter stays null, so the WHERE-clause and foreign key
			// name building below would throw.
			if (container != null)
				NameConverter = container.Resolve<ISchemaObjectNameConverter>();
		}

		/// <summary>
		/// Gets instance of <see cref="ISchemaObjectNameConverter"/> to be used to perform equeries to the data source.
		/// </summary>
		/// <value>Instance of <see cref="ISchemaObjectNameConverter"/> to be used to perform equeries to the data source.</value>
		protected ISchemaObjectNameConverter NameConverter { get; private set; }

		private IOptionService optionService;

		/// <summary>
		/// Gets instance of <see cref="IOptionService"/>  used to retrieve option values from storage.
		/// </summary>
		/// <value>Instance of <see cref="IOptionService"/>  used to retrieve option values from storage.</value>
		protected IOptionService OptionService
		{
			get
			{
				// Resolved lazily on first use and then cached for the adapter's lifetime.
				if (optionService == null)
					optionService = ServiceManager.GetService<IOptionService>();

				return optionService;
			}
		}

		/// <summary>
		/// Gets the value indicating whether the specified table contains all the information needed to lock a row.
		/// </summary>
		/// <param name="table">Instance of <see cref="IDbDataTable"/> to be checked.</param>
		/// <returns>
		///   <c>true</c> if table can be locked at row level, <c>false</c> otherwise.
		/// </returns>
		public virtual bool GetCanRowLock(IDbDataTable table)
		{
			return true;
		}

		/// <summary>
		/// When overridden in derived class resets pessistency to the default.
		/// </summary>
		public virtual void Reset()
		{ }

		/// <summary>
		/// Performs additional setting of properties of the specified <see cref="IDbDataTable"/>, associated columns and relations.
		/// </summary>
		/// <param name="table">An instance of <see cref="IDbDataTable"/>.</param>
		public virtual void SetAdditionalProperties(IDbDataTable table)
		{
			if (table == null)
				return;
			// A null schema makes the table read-only and skips the filtering loop below.
			var schema = table.GetInfo().Schema;

			// checking expression columns to presence with the purpose to set proper ReadOnly value
			bool readOnly = schema == null || SetReadOnly(schema);
			table.GetInfo().ReadOnly = readOnly;

			// The columns' sizes ("size") come from the query's schema; the editors are picked by them.
			if (schema != null)
				MiscUtils.SetColumnSizes((DataTable)table, schema);
			// Editors must exist before the loop, since it reads the "Editor" extended property
			// they set.
			CreateCustomEditors(table);
			// Schema rows are matched to table columns by position; rows beyond the column count
			// are ignored.
			for (int j = 0; schema != null && j < schema.Rows.Count; j++)
			{
				if (table.Columns.Count > j)
				{
					if (!CheckCanFilter(schema.Rows[j]))
					{
						IRepositoryItemLobEdit ed = table.Columns[j].ExtendedProperties["Editor"] as IRepositoryItemLobEdit;
						if (ed != null)
							ed.RestrictFiltering = true;
					}
				}
			}
		}

		/// <summary>
		/// When overridden in derived class, gets the value indicating whether the table in the specified table is incapable of being refreshed.
		/// </summary>
		/// <param name="dataTable">The <see cref="IDbDataTable" /> to check.</param>
		/// <param name="tableName">The name of the underlying table in the database.</param>
		public virtual bool GetIsTableUnrefreshable(IDbDataTable dataTable, string tableName)
		{
			return false;
		}

		/// <summary>
		/// When overridden in derived class, gets a value indicating whether column of the specified type can be filtered.
		/// </summary>
		/// <param name="columnType">Type of the column.</param>
		/// <returns>Whether column of the specified type can be filtered.</returns>
		public virtual bool CheckIfColumnCanBeFiltered(Type columnType)
		{
			return true;
		}

		/// <summary>
		/// When overridden in derived class, checks whether specified command name is supported for the passed column type.
		/// </summary>
		/// <param name="columnType">Type of the column.</param>
		/// <param name="commandName">Name of the command to be checked.</param>
		/// <returns>
		///   <c>true</c> if the passed type of the column is compatable with the specified command; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool CheckCommandSupportedForType(Type columnType, string commandName)
		{
			return true;
		}


		/// <summary>
		/// Creates the repository editor instance for the specified column data type.
		/// </summary>
		/// <param name="editorType">Type of the repository item editor to be created.</param>
		/// <param name="dataType">The data type of the column.</param>
		/// <returns>Repository editor instance.</returns>
		/// <exception cref="System.NotSupportedException"></exception>
		public virtual object CreateRepositoryEditor(RepositoryEditorType editorType, Type dataType)
		{
			switch (editorType)
			{
				// The option names select which stored format setting the editor reads.
				case RepositoryEditorType.Date: return new RepositoryItemCustomDateEdit() { FormatOptionName = "DateEditFormat", FormatOptionGroupName = "DataEditor" };
				// With milliseconds is the same editor; its caller sets the precision from the column's scale.
				case RepositoryEditorType.DateTime: case RepositoryEditorType.DateTimeWithMilliSeconds: return new RepositoryItemDateTimeEdit() { FormatOptionName = "DateTimeEditFormat", FormatOptionGroupName = "DataEditor"};
				case RepositoryEditorType.DateTimeOffset: return new RepositoryItemDateTimeOffsetEdit();
				// A number editor reads the float format, which its round-trip display applies to float and double types only.
				case RepositoryEditorType.Float: case RepositoryEditorType.Number: return new RepositoryItemNumberEdit("DataEditor", "FloatFormat", dataType, TypeCode.Empty);
				case RepositoryEditorType.Blob: return new RepositoryItemBlobEdit();
				// All text-like large-object kinds share one editor type.
				case RepositoryEditorType.ClobWithViewer: case RepositoryEditorType.ClobWithEditor: case RepositoryEditorType.ClobWithBoth: case RepositoryEditorType.ClobWithProvider: case RepositoryEditorType.StringListWithProvider: return new RepositoryItemClobEdit();
				case RepositoryEditorType.Boolean: return new RepositoryItemCheckEdit();
				default:
					// Editor kinds not listed here must be handled by a derived override.
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// When overridden in derived class, retrieves the schema table for the specified <see cref="IDbDataTable"/>.
		/// </summary>
		/// <param name="table">The <see cref="IDbDataTable"/> to retrieve schema table for.</param>
		/// <returns>
		/// if successful, the schema table for the specified table; otherwise, <value langword="null" />, when something went wrong.
		/// </returns>
		public virtual DataTable RetrieveSchemaTable(IDbDataTable table)
		{ return null; }

		public virtual DataFormatter CreateDataFormatter(IDataReader reader, Encoding encoding)
		{
			return new DataFormatter(reader);
		}

		internal ICollection<LookupConstraintInfo> LookupForeignKeys(IDbDataTable dataTable)
		{
			// CanFKLookup returns false in this class, so lookup only works in derived adapters;
			// null means no information.
			if (!CanFKLookup(dataTable))
				return null;
			var schema = dataTable.GetInfo().Schema;

			// A schema carrying its table object is read from the object's constraints instead of
			// querying the server.
			if (schema.ExtendedProperties.Contains("DbTable"))
				return LookupForeignKeys((IDbTable) schema.ExtendedProperties["DbTable"]);
			
			string query = BuildLookupForeignKeysQuery(schema, GetDb(dataTable), GetConnectionSupport(dataTable));
			// Query4ForeignKeys returns null for an empty query, so a schema with no base tables
			// yields null.
			return Query4ForeignKeys(query, GetConnectionSupport(dataTable));
		}

		/// <summary>
		/// Does nothing when counts match; otherwise throws with both column lists in the message
		/// to help diagnose the mismatch.
		/// </summary>
		internal static void LogImplementWithRender(IDbDataTable table, DataTable schemaTable)
		{
			if (table.Columns.Count == schemaTable.Rows.Count)
				return;
			
			StringBuilder builder = new StringBuilder();
			builder.AppendLine("actual table columns");
			foreach (object column in table.Columns)
				builder.Append(string.Format("{0} ", column));
			builder.AppendLine();
			builder.AppendLine("cols from schema");
			foreach (DataRow row in schemaTable.Rows)
				builder.Append(string.Format("{0}:{1}:  {2}.{3}.{4}", row[SchemaTableColumn.ColumnOrdinal], row[SchemaTableColumn.ColumnName], row[SchemaTableColumn.BaseSchemaName],
																		row[SchemaTableColumn.BaseTableName], row[SchemaTableColumn.BaseColumnName])).AppendLine();
			
			throw new IndexOutOfRangeException(builder.ToString());
		}

		/// <summary>
		/// Gets <see cref="ILobData"/> instance which can be used by the specified editor type.
		/// </summary>
		/// <param name="editorType">Type of the lob editor.</param>
		/// <returns>An instance of ILobData interface.</returns>
		/// <exception cref="System.NotImplementedException"></exception>
		protected internal virtual ILobData GetLobData(RepositoryEditorType editorType)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// When overridden in derived class, performs additional check of whether specified schema table row can be filtered.
		/// </summary>
		/// <param name="schemaTableRow">The schema table row to check.</param>
		/// <returns>
		///   <c>true</c> if passed schema table row still can be filtered, otherwise <c>false</c>.
		/// </returns>
		protected virtual bool CheckCanFilter(DataRow schemaTableRow)
		{
			// Only columns flagged IsLong = true are unfilterable; a missing or non-bool value
			// allows filtering.
			return !(schemaTableRow[SchemaTableColumn.IsLong] is bool) || !(bool) schemaTableRow[SchemaTableColumn.IsLong];
		}

		/// <summary>
		/// When overridden in derived class, checks whether row locking is possibly done in the table specified by <see cref="IDataConnectionSupport"/>.
		/// </summary>
		/// <param name="connectionSupport">An instance of <see cref="IDataConnectionSupport"/> interface.</param>
		/// <returns><see langword="true"/> when connectionSupportType supports row locking, otherwise <see langword="false"/>.</returns>
		protected virtual bool CanCheckRowLock (IDataConnectionSupport connectionSupport)
		{
			return false;
		}
		
		/// <summary>
		/// When overridden in derived class, checks whether LookupForeignKeys query can be built for the passed table.
		/// </summary>
		/// <param name="table">The particular <see cref="IDbDataTable"/> to check.</param>
		/// <returns><see langword="true"/> when LookupForeignKeys query can be built for the passed table, otherwise <see langword="false"/></returns>
		protected virtual bool CanFKLookup(IDbDataTable table)
		{
			return false;
		}

		/// <summary>
		/// When overridden in derived class, creates custom editors for the specified data table columns.
		/// </summary>
		/// <param name="dataTable">The data table for which custom editors will be created.</param>
		protected virtual void CreateCustomEditors(IDbDataTable dataTable)
		{
			((DataTable)dataTable).Disposed += OnTableDisposed;
		}


		/// <summary>
		/// Generates <see langword="WHERE"/> clause for all tables refered to from schemaTable.
		/// </summary>
		/// <param name="schemaTable">An instance of <see cref="DataTable"/> class representing the <see langword="DataTable.Schema"/> from the <see cref="IDbDataTable"/> instance.</param>
		/// <param name="defaultDatabase">Default database name for tables in the <paramref name="schemaTable">.</paramref>.</param>
		/// <returns>String representing the WHERE clause for the tables defined in schemaTable.</returns>
		protected string GenerateWhereCriteria(DataTable schemaTable, string defaultDatabase)
		{
			var tables = FindTables(schemaTable, defaultDatabase);
			// A WHERE clause is produced only when every base table lives in one database;
			// otherwise null.
			if (tables.Count == 1)
				return GenerateWhereCriteria(tables.First(), defaultDatabase);
			return null;
		}

		/// <summary>
		/// Generates <see langword="WHERE"/> clause for one table.
		/// </summary>
		/// <param name="pair">Pair of database-table represented as a key-value pair, where key is a database name and value is a collection of table names.</param>
		/// <param name="defaultDatabase">Default database name for table in the <paramref name="pair">.</paramref>.</param>
		/// <returns>String representing the WHERE clause for the table <paramref name="pair">.</paramref>.</returns>
		protected string GenerateWhereCriteria(KeyValuePair<string, IDictionary<string, IList<string>>> pair, string defaultDatabase)
		{
			StringBuilder filter = null;
			// Each table contributes one filter, joined with OR, e.g. "f1 OR f2" for two tables.
			foreach (var schemaTablePair in pair.Value)
				foreach (string table in schemaTablePair.Value)
				{
					if (filter == null)
						filter = new StringBuilder();
					if (filter.Length > 0)
						filter.Append(" OR ");
					string tableFilter = GetTableFilter(NameConverter.DoubleStringQuote(pair.Key), NameConverter.DoubleStringQuote(schemaTablePair.Key), NameConverter.DoubleStringQuote(table));
					filter.Append(tableFilter);
				}

			// pair.Value is never empty when it comes from FindTables, so filter is non-null
			// there.
			return filter.ToString();
		}

		/// <summary>
		/// When overridden in derived class, returns a filter representing the particular table.
		/// </summary>
		/// <param name="database">The name of the database the table resides in.</param>
		/// <param name="schema">The schema of the table.</param>
		/// <param name="table">The name of the table.</param>
		/// <returns>String representing the filter on a database, schema and table.</returns>
		protected virtual string GetTableFilter(string database, string schema, string table)
		{
			return null;
		}

		/// <summary>
		/// When overridden in derived class, builds the query necessary to fetch all referenced tables as well as the tables referring to the table in the dataset.
		/// </summary>
		/// <param name="filter">The WHERE clause for the table we need to lookup foreign keys for.</param>
		/// <param name="database">The database this query is being executed in.</param>
		/// <param name="connectionSupport">An instance of <see cref="IDataConnectionSupport"/> interface.</param>
		/// <param name="singleDatabase">Determine whether the whole operation deals with a single database only or not.</param>
		/// <returns>An SQL query to be executed to obtain table references.</returns>
		protected virtual string GetLookupForeignKeysQuery(string filter, string database, IDataConnectionSupport connectionSupport, bool singleDatabase = true)
		{
			return null;
		}

		/// <summary>
		/// Gets the database name of the specified table.
		/// </summary>
		/// <param name="table">The <see cref="IDbDataTable"/> to retrieve database name for..</param>
		/// <returns>Database name.</returns>
		protected string GetDb(IDbDataTable table)
		{
			string database = table.GetInfo().Database;

			// Falls back to the connection's current database when the table has none.
			if (string.IsNullOrEmpty(database))
			{
				IDataConnectionSupport cs;
				if ((cs = GetConnectionSupport(table)) != null)
					database = cs.Database;
			}

			return database;
		}

		/// <summary>
		/// Returns <see cref="IDataConnectionSupport"/> instance from data table extended properties.
		/// </summary>
		/// <param name="table">The data table instance to get <see cref="IDataConnectionSupport"/> from.</param>
		/// <returns><see cref="IDataConnectionSupport"/> instance or <see langword="null" />.</returns>
		protected IDataConnectionSupport GetConnectionSupport(IDbDataTable table)
		{
			return table.GetInfo().DataConnectionSupport;
		}

		protected void UpdateDateTimePrecision(RepositoryItemTextEdit repositoryItem, string optionGroup, string optionName, int desiredPrecision)
		{
			string mask = OptionService.GetOptionGroup(optionGroup).GetValue<string>(optionName);
			// A one-character mask is a standard format specifier, expanded to the culture's first
			// matching full pattern, e.g. "G" to a date plus time pattern.
			if (mask.Length == 1)
				mask = DateTimeFormatInfo.CurrentInfo.GetAllDateTimePatterns(mask[0])[0];

			string correctFormat = DateTimeUtils.OverridePrecision(desiredPrecision, mask);
			repositoryItem.Mask.EditMask = correctFormat;
		}

		protected void UpdateTimePrecision(RepositoryItemTextEdit repositoryItem, int desiredPrecision)
		{
			const string defaultTimeFormat = "HH:mm:ss";
			// If the culture pattern cannot be adjusted, a fixed 24-hour pattern is used instead.
			try
			{
				string format = DateTimeFormatInfo.CurrentInfo.GetAllDateTimePatterns('T')[0];
				string correctFormat = DateTimeUtils.OverridePrecision(desiredPrecision, format);
				repositoryItem.Mask.EditMask = correctFormat;
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				repositoryItem.Mask.EditMask = defaultTimeFormat;
			}
		}
		
		private string BuildLookupForeignKeysQuery(DataTable schemaTable, string defaultDatabase, IDataConnectionSupport connectionSupport)
		{
			var tables = FindTables(schemaTable, defaultDatabase);

			StringBuilder query = new StringBuilder();
			foreach (var pair in tables)
			{
				if (query.Length > 0)
					query.AppendLine().AppendLine("UNION");

				// Each database gets its own query and the parts are joined by UNION; the last
				// argument tells the query whether only one database is involved.
				query.Append(GetLookupForeignKeysQuery(GenerateWhereCriteria(pair, defaultDatabase), pair.Key, connectionSupport, tables.Count == 1));
			}

			return query.ToString();
		}

		private void OnTableDisposed(object sender, EventArgs e)
		{
			var dataTable = sender as DataTable;
			foreach (DataColumn dataColumnSchema in dataTable.Columns)
			{
				IDisposable d = dataColumnSchema.ExtendedProperties["Editor"] as IDisposable;
				if (d != null)
				{
					// XtraGrid internally calls Dispose of the editor at some moment, 
					// so here we double-dispose, therefore we need to postpone it
					// this code checks whether we're inside UI thread already, and if so disposes the object, 
					// otherwise calls Dispose to be executed in UI thread

					if (ServiceManager.AsyncOperations.Target.InvokeRequired)
                        ServiceManager.AsyncOperations.Target.BeginInvoke(new Action<IDisposable>(arg => arg.Dispose()), new object[] { d });
					else
						d.Dispose();
				}
			}
			// Unsubscribing stops the adapter from being kept alive by this table.
			dataTable.Disposed -= OnTableDisposed;
		}

		/// <summary>
		/// Read-only when the schema has no rows or every column is an expression, e.g. a SELECT of
		/// only computed values.
		/// </summary>
		private bool SetReadOnly(DataTable schemaData)
		{
			bool readOnly = false;
			bool hasRepeatedRows = true;
			if (schemaData.Rows.Count > 0)
			{
				for (int i = 0; i < schemaData.Rows.Count; i++)
				{
					object value = schemaData.Rows[i]["IsExpression"];
					// DBNull in IsExpression counts as not an expression.
					bool isExpression = value != DBNull.Value && (bool)value;
					if (!isExpression)
						hasRepeatedRows = false;
				}
			}
			else
				readOnly = true;

			if (hasRepeatedRows)
				readOnly = true;
			return readOnly;
		}

		private IDictionary<string, IDictionary<string, IList<string>>> FindTables(DataTable schemaTable, string defaultDatabase)
		{
			IDictionary<string, IDictionary<string, IList<string>>> tables = new Dictionary<string, IDictionary<string, IList<string>>>();
			for (int row = 0; row < schemaTable.Rows.Count; row++)
			{
				object catalog = schemaTable.Rows[row][SchemaTableOptionalColumn.BaseCatalogName];
				// A missing catalog takes the default database; if that is empty too a fixed
				// placeholder key groups the tables.
				string currentCatalog = catalog == DBNull.Value ? defaultDatabase : (string)catalog;
				if (string.IsNullOrEmpty(currentCatalog))
					currentCatalog = "stubbedCatalog";

				catalog = schemaTable.Rows[row][SchemaTableColumn.BaseSchemaName];
				if (catalog == DBNull.Value) catalog = null;
				string currentSchema = (string)catalog;
				if (currentSchema == null)
					currentSchema = "";

				catalog = schemaTable.Rows[row][SchemaTableColumn.BaseTableName];
				// Columns without a base table, and expression columns, are skipped; each table
				// name is kept once per catalog and schema.
				if (catalog != DBNull.Value)
				{
					string tableName = (string)catalog;
					catalog = schemaTable.Rows[row]["IsExpression"];
					bool isExpression = catalog != DBNull.Value && (bool)catalog;

					if (!isExpression)
					{
						if (!tables.ContainsKey(currentCatalog))
							tables.Add(currentCatalog, new Dictionary<string, IList<string>>());

						if (!tables[currentCatalog].ContainsKey(currentSchema))
							tables[currentCatalog].Add(currentSchema, new List<string>());

						if (!tables[currentCatalog][currentSchema].Contains(tableName))
							tables[currentCatalog][currentSchema].Add(tableName);
					}
				}
			}

			return tables;
		}

		private ICollection<LookupConstraintInfo> Query4ForeignKeys(string query, IDataConnectionSupport connectionSupport)
		{
			if (string.IsNullOrEmpty(query))
				return null;
			
			List<LookupConstraintInfo> resultFKMaps = null;
			try
			{
				// Rows must arrive grouped by database, schema, table and key name; a new map
				// starts whenever any of these changes, e.g. two rows of one two-column key give
				// one map with two column pairs.
				QueryHelper.ExecuteReader(connectionSupport, query, reader =>
				{
					string currDbName = null;
					string currSchemaName = null;
					string currTblName = null;
					string currFKName = null;

					// Created inside the callback, so a query that fails before reading returns
					// null rather than an empty list.
					resultFKMaps = new List<LookupConstraintInfo>();
					while (reader.Read())
					{
						string dbName = reader.GetString(reader.GetOrdinal("db_name"));
						string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
						string tblName = reader.GetString(reader.GetOrdinal("table_name"));
						string fkName = reader.GetString(reader.GetOrdinal("fk_name"));

						if (resultFKMaps.Count == 0 || dbName != currDbName ||
							schemaName != currSchemaName || tblName != currTblName ||
							fkName != currFKName)
						{
							currDbName = dbName;
							currSchemaName = schemaName;
							currTblName = tblName;
							currFKName = fkName;

							string refTblName;

							// Without a schema name the referenced table is named by database and
							// table only.
							if (String.IsNullOrEmpty(schemaName))
								refTblName = NameConverter.Build(NameConverter.Validate(reader.GetString(reader.GetOrdinal("ref_db_name")), ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters),
											                     NameConverter.Validate(reader.GetString(reader.GetOrdinal("ref_table_name")), ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters));
							else
								refTblName = NameConverter.Build(NameConverter.Validate(reader.GetString(reader.GetOrdinal("ref_db_name")), ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters),
											                    NameConverter.Validate(reader.GetString(reader.GetOrdinal("ref_schema_name")), ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters),
											                    NameConverter.Validate(reader.GetString(reader.GetOrdinal("ref_table_name")), ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters));

							LookupConstraintInfo currFKMap = new LookupConstraintInfo(new LookupTableInfo(currDbName, currSchemaName, currTblName),
								new List<LookupColumnInfo>(), refTblName);
							resultFKMaps.Add(currFKMap);
						}

						LookupColumnInfo currColMap = new LookupColumnInfo(reader.GetString(reader.GetOrdinal("column_name")), reader.GetString(reader.GetOrdinal("ref_column_name")));
						resultFKMaps[resultFKMaps.Count - 1].ColumnInfo.Add(currColMap);
					}
				});
			}
			catch (DbException ex)
			{
				Tracer.WriteException(ex);
			}
			return resultFKMaps;
		}

		private ICollection<LookupConstraintInfo> LookupForeignKeys(IDbTable dbTable)
		{
			if (dbTable == null || dbTable.Constraints == null)
				return null;
			
			var fkMaps = new List<LookupConstraintInfo>();
			for (int i = 0; i < dbTable.Constraints.Count; i++)
			{
				IDbForeignKey fk = dbTable.Constraints[i] as IDbForeignKey;
				if (fk != null)
				{
					IList<LookupColumnInfo> columns = new List<LookupColumnInfo>(fk.Columns.Count);
					for (int j = 0; j < fk.Columns.Count; j++)
						columns.Add(new LookupColumnInfo(fk.Columns[j].Name, fk.ReferencedColumns[j]));

					string name = null;
					if (string.IsNullOrEmpty(((IDbObject) fk).OwnerObject.SchemaName))
					{
						name = NameConverter.Build(NameConverter.Validate(fk.ReferencedTableDatabase, ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters),
							                      NameConverter.Validate(fk.ReferencedTableName, ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters));
					}
					else
					{
						name = NameConverter.Build(
							NameConverter.Validate(((IDbObject) fk).OwnerObject.Owner, ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters),
							NameConverter.Validate(fk.ReferencedTableSchema, ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters),
							NameConverter.Validate(fk.ReferencedTableName, ValidateOptions.AddBrackets | ValidateOptions.RemoveDelimiters));
					}

					var fkMap = new LookupConstraintInfo(
						new LookupTableInfo(dbTable.Owner, dbTable.SchemaName, dbTable.Name),
						columns, name);

					fkMaps.Add(fkMap);
				}
			}

			return fkMaps;
		}
	}
}
