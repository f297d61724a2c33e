/*
 * Picks SQL Server–specific grid editors and column flags for a data editor table, and builds the
 * SQL used for table filters and foreign-key lookups. CreateCustomEditors walks each column and
 * chooses an editor from its CLR field type. Where the provider schema row for that column can be
 * matched, it refines that choice with the provider type, size, scale and IsLong. The chosen
 * editor and the sort, filter and alignment flags are written into each column's
 * ExtendedProperties. SetAdditionalProperties also drops unique constraints whose columns are all
 * read-only.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Devart.Common;
using Devart.Data.SqlServer;
using Devart.Data.SqlServer.SqlTypes;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DataEditor;
using Devart.SytaTor.SqlServer.Editors;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.UI;
using DevExpress.Utils;

namespace Devart.SytaTor.DataEditor.SqlServer {
	/// <summary>
	/// SQL Server adapter that overrides the generic DataEditorTableAdapter hooks with SQL Server
	/// types, editors and catalog queries.
	/// </summary>
	internal class SqlDataEditorTableAdapter : DataEditorTableAdapter {
		public SqlDataEditorTableAdapter(IIocContainer container) : base(container) {
		}

		/// <summary>
		/// Constraint pruning runs after the base call, so it sees the columns' ReadOnly flags as
		/// they stand once the base properties are applied.
		/// </summary>
		public override void SetAdditionalProperties(IDbDataTable table) {
			base.SetAdditionalProperties(table);
			RemoveReadOnlyUniqueConstraints(table);
		}

		public override DataTable RetrieveSchemaTable(IDbDataTable table) {
			// The cast requires a DbDataTable; any other IDbDataTable implementation throws
			// InvalidCastException here.
			return ((DbDataTable)table).SchemaTable;
		}

		/// <summary>
		/// Only TableValued uses serverFieldType, passing it to the CLR type editor; unlisted
		/// editor types come from the base adapter.
		/// </summary>
		public override object CreateRepositoryEditor(RepositoryEditorType type, Type serverFieldType) {
			switch (type) {
				case RepositoryEditorType.Blob: return new RepositoryItemSqlBlobEdit();
				case RepositoryEditorType.BlobEx: return new RepositoryItemSqlBinaryEdit();
				case RepositoryEditorType.Text: return new RepositoryItemSqlClobEdit();
				case RepositoryEditorType.Xml: return new RepositoryItemSqlXmlEdit();
				case RepositoryEditorType.Boolean: return new RepositoryItemSqlBitEdit();
				case RepositoryEditorType.TableValued: return new RepositoryItemClrTypeEdit(serverFieldType);
				default:
					return base.CreateRepositoryEditor(type, serverFieldType);
			}
		}

		protected override ILobData GetLobData(RepositoryEditorType repositoryEditorType) {
			// Unique identifier columns get a LOB data object typed as
			// UniqueIdentifier; all other editor types use the base behaviour.
			return repositoryEditorType == RepositoryEditorType.UniqueIdentifier
				? new SqlLobData(SqlType.UniqueIdentifier)
				: base.GetLobData(repositoryEditorType);
		}

		/// <summary>
		/// Foreign-key lookup is allowed for every table, whatever its contents.
		/// </summary>
		protected override bool CanFKLookup(IDbDataTable table) {
			return true;
		}

		protected override void CreateCustomEditors(IDbDataTable table) {
			base.CreateCustomEditors(table);
			DataTable schemaTable = table.GetInfo().Schema;
			for (int columnIndex = 0; columnIndex < table.Columns.Count; ++columnIndex) {
				Type columnFieldType = table.Columns[columnIndex].DataType;
				// Schema rows are used only when the row at the same index names the same column;
				// otherwise every schema-based check below is skipped for that column. For
				// example, a table with 5 columns and a schema with 4 rows gets no schema checks
				// for its fifth column.
				bool schemaTableMeasuresEqual = schemaTable != null && columnIndex < schemaTable.Rows.Count &&
				                                (string) schemaTable.Rows[columnIndex][SchemaTableColumn.ColumnName] == table.Columns[columnIndex].ColumnName;
				// The branches are tried in order and the first match wins. Between the binary and
				// XML branches, the large-text editor is chosen for SqlString columns whose "size"
				// property exceeds 200 (read as a boxed long) or whose provider type is NText or
				// Text, and for columns typed as object.
				if (columnFieldType == typeof(SqlBinary)) {
					// Replace a custom editor for blob VARBINARY column
					bool isBlobVARBINARY = false;
					if (schemaTableMeasuresEqual) {
						// Timestamp columns, and binary columns over 8000 bytes, get the Blob
						// editor. For example, a size of 100 is not over 8000, so that column gets
						// BlobEx, as do all binary columns whose schema row cannot be matched.
						if ((SqlType) schemaTable.Rows[columnIndex][SchemaTableColumn.ProviderType] == SqlType.Timestamp)
							isBlobVARBINARY = true;
						else if (Convert.ToInt64(schemaTable.Rows[columnIndex][SchemaTableColumn.ColumnSize]) > 8000)
							isBlobVARBINARY = true;
					}

					if (isBlobVARBINARY)
						table.Columns[columnIndex].ExtendedProperties["Editor"] = CreateRepositoryEditor(RepositoryEditorType.Blob, null);
					else
						table.Columns[columnIndex].ExtendedProperties["Editor"] = CreateRepositoryEditor(RepositoryEditorType.BlobEx, null);
				}
				else if (columnFieldType == typeof(SqlString) &&
				         ((table.Columns[columnIndex].ExtendedProperties.Contains("size") && (long) table.Columns[columnIndex].ExtendedProperties["size"] > 200) ||
				          (schemaTableMeasuresEqual &&
				           ((SqlType) schemaTable.Rows[columnIndex][SchemaTableColumn.ProviderType] == SqlType.NText ||
				            (SqlType) schemaTable.Rows[columnIndex][SchemaTableColumn.ProviderType] == SqlType.Text)))
					|| (columnFieldType == typeof(object)))
					table.Columns[columnIndex].ExtendedProperties["Editor"] = CreateRepositoryEditor(RepositoryEditorType.Text, null);
				else if (columnFieldType == typeof(SqlXml))
					table.Columns[columnIndex].ExtendedProperties["Editor"] = CreateRepositoryEditor(RepositoryEditorType.Xml, null);
				else if (columnFieldType == typeof(SqlBoolean))
					table.Columns[columnIndex].ExtendedProperties["Editor"] = CreateRepositoryEditor(RepositoryEditorType.Boolean, null);
				else if (columnFieldType == typeof(SqlDateTime) || columnFieldType == typeof(DateTime)) {
					// Time columns get the plain DateTime editor. Every other date/time column
					// gets the millisecond editor.
					if (schemaTableMeasuresEqual && (SqlType) schemaTable.Rows[columnIndex][SchemaTableColumn.ProviderType] == SqlType.Time)
						table.Columns[columnIndex].ExtendedProperties["Editor"] = CreateRepositoryEditor(RepositoryEditorType.DateTime, null);
					else {
						// The cast assumes the base adapter returns a RepositoryItemDateTimeEdit
						// for this editor type.
						var dateTimeEditor = (RepositoryItemDateTimeEdit) CreateRepositoryEditor(RepositoryEditorType.DateTimeWithMilliSeconds, null);
						object numericScale = schemaTableMeasuresEqual ? schemaTable.Rows[columnIndex][SchemaTableColumn.NumericScale] : null;
						// The precision is overridden only when a numeric scale is known; for
						// example, a NumericScale of 3 gives PrecisionOverride 3.
						if (!MiscUtils.IsNull(numericScale))
							dateTimeEditor.PrecisionOverride = Convert.ToInt32(numericScale);
						table.Columns[columnIndex].ExtendedProperties["Editor"] = dateTimeEditor;
					}
				}
				else if (DateTimeUtils.IsDateTimeOffset(columnFieldType))
					table.Columns[columnIndex].ExtendedProperties["Editor"] = CreateRepositoryEditor(RepositoryEditorType.DateTimeOffset, null);
				else if (columnFieldType == typeof(TimeSpan))
					table.Columns[columnIndex].ExtendedProperties["Editor"] = new RepositoryItemTimespanEdit();
				else if (columnFieldType == typeof(SqlByte) || columnFieldType == typeof(SqlInt16) || columnFieldType == typeof(SqlInt32) ||
				         columnFieldType == typeof(SqlInt64) || columnFieldType == typeof(SqlDecimal) || columnFieldType == typeof(SqlDouble) ||
				         columnFieldType == typeof(SqlSingle) || columnFieldType == typeof(SqlMoney)) {
					RepositoryItemNumberEdit repositoryItemNumberEdit = (RepositoryItemNumberEdit) CreateRepositoryEditor(RepositoryEditorType.Number, columnFieldType);
					// Only the two floating types get a specific TypeCode; integers, SqlDecimal
					// and SqlMoney keep TypeCode.Empty.
					repositoryItemNumberEdit.TypeCode = columnFieldType == typeof(SqlDouble) ? TypeCode.Double
						: columnFieldType == typeof(SqlSingle) ? TypeCode.Single
						: TypeCode.Empty;

					table.Columns[columnIndex].ExtendedProperties["Editor"] = repositoryItemNumberEdit;
					// Numeric columns are right-aligned in the grid.
					table.Columns[columnIndex].ExtendedProperties["HAlignment"] = HorzAlignment.Far;
				}

				// This block runs after the type-based chain, so a Structured column replaces
				// whatever editor was chosen above.
				if (schemaTableMeasuresEqual) {
					SqlType dbType = (SqlType) schemaTable.Rows[columnIndex][SchemaTableColumn.ProviderType];
					if (dbType == SqlType.Structured) {
						// The as cast yields null when the schema DataType is not a Type, and that
						// null is then passed on to the CLR type editor.
						Type realType = schemaTable.Rows[columnIndex][SchemaTableColumn.DataType] as Type;
						IRepositoryItemLobEdit repositoryItemLobEdit =
							(IRepositoryItemLobEdit) CreateRepositoryEditor(RepositoryEditorType.TableValued, realType);
						table.Columns[columnIndex].ExtendedProperties["Editor"] = repositoryItemLobEdit;
						// Columns whose real type is only object are made read-only.
						if (realType == typeof(object))
							table.Columns[columnIndex].ReadOnly = true;
					}
					else if (dbType == SqlType.Geography) {
						// Geography columns cannot be filtered on the client.
						table.Columns[columnIndex].ExtendedProperties["CanClientFilter"] = false;
					}

					// The unboxing cast requires IsLong to hold a bool. Long columns cannot be
					// sorted on the server; only SqlString long columns can still be sorted on the
					// client.
					if ((bool) schemaTable.Rows[columnIndex][SchemaTableColumn.IsLong]) {
						table.Columns[columnIndex].ExtendedProperties["CanServerSort"] = false;
						if (columnFieldType != typeof(SqlString))
							table.Columns[columnIndex].ExtendedProperties["CanClientSort"] = false;
					}
				}
			}
		}

		protected override string GetTableFilter(string databaseName, string schemaName, string tableName) {
			// Single quotes are doubled so names sit inside SQL string literals; for example,
			// schema O'Brien becomes 'O''Brien'. The filter refers to schema_name and table_name,
			// columns that all three lookup query forms expose.
			return String.Format(CultureInfo.InvariantCulture, "schema_name = '{0}' AND table_name = '{1}'", EscapeLiteral(schemaName), EscapeLiteral(tableName));
		}

		static string EscapeLiteral(string value) {
			// A null name stays null.
			return value == null ? null : value.Replace("'", "''");
		}

		protected override string GetLookupForeignKeysQuery(string tableFilter, string databaseName, IDataConnectionSupport connection, bool singleDatabase = true) {
			// Placeholder {0} takes the database name as validated by NameConverter, {1} its
			// quote-doubled form used as a string literal, and {2} the table filter. With
			// SupportsSystemView and one database, the query switches to that database with USE,
			// reads the catalog views, skips disabled foreign keys and filters on the foreign
			// key's own schema and table. Otherwise it prefixes each catalog view with {0} and
			// filters the owning tables before joining. Without SupportsSystemView, it uses the
			// older sysobjects, sysusers, sysforeignkeys and syscolumns tables, limited to user
			// tables (xtype 'U').
			return String.Format(CultureInfo.InvariantCulture,
				((IPropertyProvider)connection.ServerInformation).IsPropertySupported("SupportsSystemView")
					? (singleDatabase
						? @"USE {0};
SELECT
  '{1}' AS db_name,
  schema_name,
  fk.table_name,
  fk_name,
  COL_NAME(fkc.parent_object_id, fkc.parent_column_id) AS column_name,
  '{1}' AS ref_db_name,
  SCHEMA_NAME(ro.schema_id) AS ref_schema_name,
  ro.name AS ref_table_name,
  COL_NAME(fkc.referenced_object_id, fkc.referenced_column_id) AS ref_column_name
FROM sys.foreign_key_columns fkc WITH(NOLOCK)
JOIN (
  SELECT 
    SCHEMA_NAME(fk.schema_id) AS schema_name,
    OBJECT_NAME(fk.parent_object_id) AS table_name,
    fk.name AS fk_name, 
    fk.object_id
  FROM sys.foreign_keys fk WITH(NOLOCK)
  WHERE fk.is_disabled = 0
) fk ON fk.object_id = fkc.constraint_object_id
JOIN sys.objects ro WITH(NOLOCK) ON fkc.referenced_object_id = ro.object_id
WHERE {2}"
						: "SELECT '{1}' db_name, schema_name, table_name, fk_name, column_name, '{1}' ref_db_name, ref_schema_name, ref_table_name, ref_column_name FROM\r\n" +
						  "(SELECT schema_name, table_name, object_id FROM (\r\n" +
						  "  (SELECT name table_name, object_id, schema_id FROM {0}.sys.objects WITH(NOLOCK)) t\r\n" +
						  "  JOIN (SELECT name schema_name, schema_id FROM {0}.sys.schemas WITH(NOLOCK)) s ON s.schema_id = t.schema_id)\r\n" +
						  "  WHERE {2}\r\n" +
						  ") t\r\n" +
						  "JOIN (SELECT * FROM {0}.sys.foreign_key_columns WITH(NOLOCK)) fkc ON fkc.parent_object_id = t.object_id\r\n" +
						  "JOIN (SELECT name fk_name, object_id FROM {0}.sys.foreign_keys WITH(NOLOCK)) fk ON fk.object_id = fkc.constraint_object_id\r\n" +
						  "JOIN (SELECT name column_name, object_id, column_id FROM {0}.sys.columns WITH(NOLOCK)) c ON c.object_id = fkc.parent_object_id AND c.column_id = fkc.parent_column_id\r\n" +
						  "JOIN (SELECT name ref_table_name, object_id, schema_id FROM {0}.sys.objects WITH(NOLOCK)) reft ON reft.object_id = fkc.referenced_object_id\r\n" +
						  "JOIN (SELECT name ref_schema_name, schema_id FROM {0}.sys.schemas WITH(NOLOCK)) refs ON refs.schema_id = reft.schema_id\r\n" +
						  "JOIN (SELECT name ref_column_name, object_id, column_id FROM {0}.sys.columns WITH(NOLOCK)) refc ON refc.object_id = fkc.referenced_object_id AND refc.column_id = fkc.referenced_column_id"
					): //2000 version
					"SELECT '{1}' db_name, schema_name, table_name, fk_name, column_name, '{1}' ref_db_name, ref_schema_name, ref_table_name, ref_column_name FROM\r\n" +
					"(SELECT schema_name, table_name, object_id FROM (\r\n" +
					"  (SELECT name table_name, id object_id, uid schema_id FROM {0}.dbo.sysobjects WITH(NOLOCK) WHERE xtype = 'U') t\r\n" +
					"  JOIN (SELECT name schema_name, uid schema_id FROM {0}.dbo.sysusers WITH(NOLOCK)) s ON s.schema_id = t.schema_id)\r\n" +
					"  WHERE {2}\r\n" +
					") t\r\n" +
					"JOIN (SELECT constid fk_name, fkeyid, rkeyid, fkey, rkey FROM {0}.dbo.sysforeignkeys WITH(NOLOCK)) fk ON t.object_id = fk.fkeyid \r\n" +
					"JOIN (SELECT name column_name, id object_id, colid column_id FROM {0}.dbo.syscolumns WITH(NOLOCK)) c ON c.object_id = fk.fkeyid AND c.column_id = fk.fkey\r\n" +
					"JOIN (SELECT name ref_table_name, id object_id, uid schema_id FROM {0}.dbo.sysobjects WITH(NOLOCK) WHERE xtype = 'U') reft ON reft.object_id = fk.rkeyid\r\n" +
					"JOIN (SELECT name ref_schema_name, uid schema_id FROM {0}.dbo.sysusers WITH(NOLOCK)) refs ON refs.schema_id = reft.schema_id\r\n" +
					"JOIN (SELECT name ref_column_name, id object_id, colid column_id FROM {0}.dbo.syscolumns WITH(NOLOCK)) refc ON refc.object_id = fk.rkeyid AND refc.column_id = fk.rkey",
				NameConverter.Validate(databaseName, ValidateOptions.UseAlways),
				NameConverter.DoubleStringQuote(databaseName),
				tableFilter);
		}

		// Removes unique constraints that cover only read-only columns.
		static void RemoveReadOnlyUniqueConstraints(IDbDataTable dataTable) {
			// With no table there is nothing to prune.
			if (dataTable == null)
				return;
			// The loop walks backwards so that RemoveAt(i) shifts only entries that have already
			// been visited.
			for (int i = dataTable.Constraints.Count - 1; i >= 0; i--) {
				UniqueConstraint uniqueConstraint = dataTable.Constraints[i] as UniqueConstraint;
				if (uniqueConstraint != null) {
					bool onlyReadOnlyColumns = true;
					// The first writable column rules the constraint out, so the scan stops there.
					foreach (DataColumn uniqueColumn in uniqueConstraint.Columns) {
						if (!uniqueColumn.ReadOnly) {
							onlyReadOnlyColumns = false;
							break;
						}
					}

					// CanRemove skips constraints the collection would refuse to drop, such as a
					// unique constraint that a foreign key constraint depends on.
					if (onlyReadOnlyColumns && dataTable.Constraints.CanRemove(uniqueConstraint))
						dataTable.Constraints.RemoveAt(i);
				}
			}
		}
	}
}
