/*
 * Describes the destination table of an import and builds its columns, if needed, from the source
 * schema. Reset(IDbTable) must come first: it binds the table and resolves the provider's name
 * converter and type map, and BuildColumns relies on both. BuildColumns infers column types,
 * ClipColumnNames makes names short and unique, and Create runs the DDL and marks the table as
 * existing. Equality with an IDbTable compares the wrapped table, so callers can test whether a
 * given table is already the target.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	internal class TargetDataTable :
		IDbColumnsContainer
	{
		/// <summary>
		/// Upper bound on a column name after ClipColumnNames, including any numeric suffix added
		/// to make the name unique.
		/// </summary>
		public const int MaxLengthOfIdentifier = 60;

		/// <summary>
		/// Resolved per provider in Reset(IDbTable); null until a table with connection support is
		/// bound.
		/// </summary>
		private ISchemaObjectNameConverter nameConverter;
		private IProviderTypesMap providerTypesMap;
		private IDbTable table;
		private Guid providerId;
		/// <summary>
		/// Owner whose ColumnMap is reset whenever the bound table changes.
		/// </summary>
		private readonly Import ownerImport;
		private TargetImportOptions targetInfo;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TargetDataTable(Import import)
		{
			ownerImport = import;
			TargetInfo = new TargetImportOptions();
		}

		public Guid Provider {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return providerId; }
		}
		public ISchemaObjectNameConverter NameConverter {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return nameConverter; }
		}
		public IProviderTypesMap ProviderTypesMap {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return providerTypesMap; }
		}
		public TargetImportOptions TargetInfo {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return targetInfo; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { targetInfo = value; }
		}
		/// <summary>
		/// Tri-state: null when no table is bound, false when the bound table is still in the
		/// Unknown state (not yet created), true otherwise.
		/// </summary>
		public bool? ExistInDatabase {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return table == null ? ((bool?) null) : (table.ObjectState != DbObjectState.Unknown); }
		}
		public bool HasColumns {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return table != null && (table.ObjectState != DbObjectState.Unknown || table.Columns.Count > 0); }
		}
		/// <summary>
		/// True only for an unbound-to-database table that has no columns yet, i.e. the case where
		/// BuildColumns should fill it from the source.
		/// </summary>
		public bool NeedBuildColumns {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return table != null && (table.ObjectState == DbObjectState.Unknown && table.Columns.Count == 0); }
		}
		public IDbColumnCollection Columns {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (table != null) ? (IDbColumnCollection)table.Columns : null; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset()
		{
			providerId = Guid.Empty;
			table = null;

			nameConverter = null;
			providerTypesMap = null;

			TargetInfo.SetDefaults();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// The comparison with false excludes both the null (no table) case and existing
			// tables, so only columns of a table not yet in the database are discarded.
			if (ExistInDatabase == false) {
				table.Columns.Clear();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IDbTable GetTable()
		{
			return table;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void BuildColumns(Import import)
		{
			// Stays null when the format has no detection function, so the switch falls back to
			// the types reported by the source schema.
			List<DetectedTypeInfo> detectedTypeInfoList = null;
			DetectTypeFunction detectTypeFunction;
			if (Import.SupportedDetectTypes.TryGetValue(import.Format, out detectTypeFunction)) {
				List<SourceColumnInfo> sourceColumnInfos = new List<SourceColumnInfo>(import.SourceSchema.Columns);
				// The detection function reads through this reader to infer types; the reader is
				// disposed before the columns are built.
				using (IDataReader reader = import.DataAdapter.GetReader()) {
					TextImportOptions textOptions = import.Options as TextImportOptions;
					// Only text imports carry an encoding; every other format uses
					// Encoding.Default.
					Encoding encoding = (textOptions == null) ? Encoding.Default : textOptions.Encoding;
					// The returned list is indexed by the same position as the source schema rows
					// below, so entry i describes row i.
					detectedTypeInfoList = detectTypeFunction(reader, sourceColumnInfos, encoding);
				}
			}
			for (int i = 0; i < import.SourceSchema.Rows.Count; i++) {
				DataRow sourceRow = import.SourceSchema.Rows[i];
				string columnName = sourceRow.Field<string>("ColumnName");
				// Generated names (adapter without real column names) go through the provider's
				// converter, which needs Reset(IDbTable) to have run.
				if (!import.DataAdapter.HasRealColumnNames)
					columnName = nameConverter.NormalizeObjectName(columnName);
				IDbColumn column = table.CreateColumn();
				column.Name = columnName;
				int? columnSize = sourceRow.Field<int?>("ColumnSize");
				short? numericScale = sourceRow.Field<short?>("NumericScale");
				short? numericPrecision = sourceRow.Field<short?>("NumericPrecision");
				switch (import.Format) {
				case FileFormats.Access:
				case FileFormats.Excel:
				case FileFormats.Csv:
				case FileFormats.Xml:
				case FileFormats.Json:
				case FileFormats.GoogleSheets:
				{
					// A detected type takes precedence over the schema's DataType, ColumnSize,
					// NumericPrecision and NumericScale for these formats.
					if (detectedTypeInfoList != null) {
						providerTypesMap.SetType(
								column.DataType,
								detectedTypeInfoList[i].DetectedType,
								detectedTypeInfoList[i].Length,
								detectedTypeInfoList[i].Precision,
								detectedTypeInfoList[i].Scale);
						break;
					}

					providerTypesMap.SetType(
						column.DataType,
						sourceRow.Field<Type>("DataType"),
						columnSize.GetValueOrDefault(),
						numericPrecision.GetValueOrDefault(),
						numericScale.GetValueOrDefault());
					break;
				}
				case FileFormats.Odbc:
				{
					// ODBC sources are mapped from the provider-specific OdbcType rather than the
					// CLR type.
					providerTypesMap.SetType(
						column.DataType,
						sourceRow.Field<OdbcType>("ProviderType"),
						columnSize.GetValueOrDefault(),
						numericPrecision.GetValueOrDefault(),
						numericScale.GetValueOrDefault());
					break;
				}
				case FileFormats.Access:
				{
					providerTypesMap.SetType(
						column.DataType,
						sourceRow.Field<OleDbType?>("ProviderType").GetValueOrDefault(),
						columnSize.GetValueOrDefault(),
						numericPrecision.GetValueOrDefault(),
						numericScale.GetValueOrDefault());
					break;
				}
				default:
				{
					providerTypesMap.SetType(
						column.DataType,
						sourceRow.Field<Type>("DataType"),
						columnSize.GetValueOrDefault(),
						numericPrecision.GetValueOrDefault(),
						numericScale.GetValueOrDefault());
					break;
				}
				}

				table.Columns.Add(column);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Create(IDbConnectionExtension connection)
		{
			IDataConnectionSupport connectionSupport = table.ConnectionSupport;
			try {
				// The whole DDL produced by the table is executed as one script on the given
				// connection.
				QueryHelper.ExecuteScript(connectionSupport, table.GetDdlText(null), connection);
			}
			catch (Exception e) {
				// Any failure is rethrown as OperationCanceledException whose message is the
				// formatted table-name error followed by the original message.
				throw new OperationCanceledException(string.Format(DataExportImportSR.ErrorDuringCreateTable, table.Name) + e.Message, e);
			}
			// Leaving the Unknown state makes ExistInDatabase true and NeedBuildColumns false from
			// here on.
			table.ObjectState = DbObjectState.None;
			DbObject dbobject = table as DbObject;
			if (dbobject != null) {
				dbobject.IsNotCreated = false;
			}
			// Only tables tied to a data connection are registered with the object manager.
			if (connectionSupport.DataConnection != null) {
				connectionSupport.DbObjectManager.AddObject(table);
			}
			// Reloads the listed sections so the table reflects what the server actually created.
			table.PartialDescribe(false, new string[] { "General", "Columns", "Constraints", "Indexes" });
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ClipColumnNames()
		{
			var names = new List<string>(table.Columns.Count);
			// The suffix counter is shared by all columns and never reset, so suffixes keep
			// rising: columns "A", "A", "B", "B" become "A", "A1", "B", "B2".
			int index = 1;
			foreach (IDbColumn column in table.Columns) {
				string name = column.Name;
				if (name.Length > MaxLengthOfIdentifier) {
					// A 70-character name is cut to its first 60 characters before the duplicate
					// check.
					name = name.Substring(0, MaxLengthOfIdentifier);
				}
				if (names.Contains(name)) {
					string baseName = name;
					do {
						string suffix = (index++).ToString(System.Globalization.CultureInfo.InvariantCulture);
						// The base is shortened to leave room for the suffix: a 60-character
						// duplicate with suffix "1" keeps 59 characters plus "1", so the result
						// never exceeds 60.
						name = baseName.Substring(0, Math.Min(baseName.Length, MaxLengthOfIdentifier - suffix.Length)) + suffix;
					} while (names.Contains(name));
				}
				column.Name = name;
				names.Add(name);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Reset(IDbTable value)
		{
			// Rebinding the same table is a no-op, so the column map and options survive.
			if (DbObject.Equals(table, value))
				return;
			Reset();

			table = value;
			if (table != null && table.ConnectionSupport != null) {
				// With a data connection the display string is stored, otherwise the raw
				// connection string.
				TargetInfo.ConnectionString = (table.ConnectionSupport.DataConnection != null) ? table.ConnectionSupport.DataConnection.DisplayConnectionString : table.ConnectionSupport.ConnectionString;
				TargetInfo.ConnectionName = (table.ConnectionSupport.DataConnection != null) ? table.ConnectionSupport.DataConnection.Name : string.Empty;
				TargetInfo.TargetTable = table.FullName;

				providerId = table.ConnectionSupport.Provider;
				// Both services come from the container registered for the provider's id; the type
				// map also receives the server information.
				nameConverter = ServiceManager.GetContainer(providerId).Resolve<ISchemaObjectNameConverter>();
				providerTypesMap = ServiceManager.GetContainer(providerId).Resolve<IProviderTypesMap>(table.ConnectionSupport.ServerInformation);
			}

			// Runs for every real change, including binding null, because existing mappings refer
			// to the previous table's columns.
			ownerImport.ColumnMap.Reset();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(TargetDataTable targetDataTable, IDbTable dbTable)
		{
			// A null wrapper equals only a null table.
			if ((object)targetDataTable == null)
				return dbTable == null;

			return DbObject.Equals(targetDataTable.table, dbTable);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(TargetDataTable targetDataTable, IDbTable dbTable)
		{
			return !(targetDataTable == dbTable);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			var table = obj as IDbTable;
			// Only an IDbTable can be equal; another TargetDataTable is never equal through this
			// method.
			return (table != null) ? (this.table == table) : false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Hashes the wrapped table, matching Equals; with no table the object's own hash is
			// used.
			return (table == null) ? base.GetHashCode() : table.GetHashCode();
		}
	}
}
