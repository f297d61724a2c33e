/*
 * Represents the table an import writes into. SetTable swaps in an IDbTable and, when it has a
 * connection, fills TargetInfo with connection details and resolves the provider's name converter
 * and types map. MapSourceColumns needs those services to name and type columns built from the
 * source schema rows. MakeColumnNamesUnique then trims and de-duplicates the names, and Create
 * runs the table's DDL and marks it existing. The equality operators compare the wrapped table
 * through DbObject.Equals, so an instance can be tested directly against an IDbTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Data;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.DbObjects;
using Devart.Shell;

namespace DataImportWizards
{
    internal class ImportTargetTable : IDbColumnsContainer
    {
        private ISchemaObjectNameConverter nameConverter;

        private IProviderTypesMap typesMap;

        private IDbTable table;

        private Guid provider;

        private Import dataImport;

        private TargetImportOptions targetInfo;

        public TargetImportOptions TargetInfo
        {
            get
            {
                return targetInfo;
            }
            private set
            {
                targetInfo = value;
            }
        }

        public ImportTargetTable(Import dbImport)
        {
            dataImport = dbImport;
            TargetInfo = new TargetImportOptions();
        }

        public Guid GetProvider()
        {
            return provider;
        }

        public ISchemaObjectNameConverter GetNameConverter()
        {
            return nameConverter;
        }

        public IProviderTypesMap GetTypesMap()
        {
            return typesMap;
        }

        /// <summary>
        /// Null means no table is set; otherwise any ObjectState other than its zero value counts
        /// as an existing table.
        /// </summary>
        public bool? GetTargetExists()
        {
            if (table == null)
            {
                return null;
            }
            return table.ObjectState != 0;
        }

        /// <summary>
        /// This is not the negation of IsPristine, because both return false when no table is set.
        /// </summary>
        public bool IsModified()
        {
            if (table == null)
            {
                return false;
            }
            return table.ObjectState != 0 || ((ICollection)table.Columns).Count > 0;
        }

        public bool IsPristine()
        {
            if (table == null)
            {
                return false;
            }
            return table.ObjectState == 0 && ((ICollection)table.Columns).Count == 0;
        }

        public IDbColumnCollection Columns => (IDbColumnCollection)table?.Columns;

        /// <summary>
        /// Clears the provider services along with the table, so MapSourceColumns cannot run again
        /// until SetTable supplies a table with a connection.
        /// </summary>
        public void ResetTarget()
        {
            provider = Guid.Empty;
            table = null;
            nameConverter = null;
            typesMap = null;
            TargetInfo.SetDefaults();
        }

        /// <summary>
        /// Only removes columns from a table that is set but not existing; with no table,
        /// GetTargetExists gives null and nothing happens.
        /// </summary>
        public void ClearColumnsIfNew()
        {
            if (GetTargetExists() == false)
            {
                ((IDbObjectCollection)table.Columns).Clear();
            }
        }

        internal IDbTable GetTable()
        {
            return table;
        }

        /// <summary>
        /// Builds one target column per schema row of the source columns builder. When the format
        /// has a registered factory, it reads the source once to infer column types. The inferred
        /// list is indexed by row number, so entry i must describe row i. It needs SetTable to have
        /// resolved nameConverter and typesMap.
        /// </summary>
        internal void MapSourceColumns(Import dataImporter)
        {
            List<ColumnTypeInfo> list = null;
            if (Import.GetFormatFactories().TryGetValue(dataImporter.Format, out ReadRowsDelegate value))
            {
                List<SourceColumnInfo> dataInfo = new List<SourceColumnInfo>(dataImporter.GetSourceColumnsBuilder().Columns);
                using (IDataReader reader = dataImporter.GetDataSource().GetReader())
                {
                    // Only text sources carry their own encoding; every other format passes
                    // Encoding.Default.
                    Encoding encoding = dataImporter.Options is TextImportOptions textImportOptions ? textImportOptions.Encoding : Encoding.Default;
                    list = value(reader, dataInfo, encoding);
                }
            }
            for (int i = 0; i < dataImporter.GetSourceColumnsBuilder().Rows.Count; i++)
            {
                DataRow dataRow = dataImporter.GetSourceColumnsBuilder().Rows[i];
                string text = dataRow.Field<string>("ColumnName");
                // Names the source did not really supply are normalized by the provider's
                // converter; real names are kept as read.
                if (!dataImporter.GetDataSource().HasRealColumnNames)
                {
                    text = nameConverter.NormalizeObjectName(text);
                }
                IDbColumn iDbColumn = table.CreateColumn();
                iDbColumn.Name = text;
                int? columnSize = dataRow.Field<int?>("ColumnSize");
                short? numericScale = dataRow.Field<short?>("NumericScale");
                short? numericPrecision = dataRow.Field<short?>("NumericPrecision");
                // Formats with inferred types prefer the factory result and fall back to the
                // schema's CLR DataType. Access and Odbc map from their provider type codes, and a
                // missing size, precision or scale becomes 0.
                switch (dataImporter.Format)
                {
                    case FileFormats.Text:
                    case FileFormats.Csv:
                    case FileFormats.Json:
                    case FileFormats.Excel:
                    case FileFormats.GoogleSheets:
                    case FileFormats.Excel2007:
                        if (list != null)
                        {
                            typesMap.SetType(iDbColumn.DataType, list[i].GetDataType(), list[i].GetSize(), list[i].GetPrecision(), list[i].GetScale());
                        }
                        else
                        {
                            typesMap.SetType(iDbColumn.DataType, dataRow.Field<Type>("DataType"), columnSize.GetValueOrDefault(), numericPrecision.GetValueOrDefault(), numericScale.GetValueOrDefault());
                        }
                        break;
                    case FileFormats.Access:
                        typesMap.SetType(iDbColumn.DataType, dataRow.Field<OleDbType?>("ProviderType").GetValueOrDefault(), columnSize.GetValueOrDefault(), numericPrecision.GetValueOrDefault(), numericScale.GetValueOrDefault());
                        break;
                    case FileFormats.Odbc:
                        typesMap.SetType(iDbColumn.DataType, dataRow.Field<OdbcType>("ProviderType"), columnSize.GetValueOrDefault(), numericPrecision.GetValueOrDefault(), numericScale.GetValueOrDefault());
                        break;
                    default:
                        typesMap.SetType(iDbColumn.DataType, dataRow.Field<Type>("DataType"), columnSize.GetValueOrDefault(), numericPrecision.GetValueOrDefault(), numericScale.GetValueOrDefault());
                        break;
                }
                ((IDbObjectCollection)table.Columns).Add(iDbColumn);
            }
        }

        /// <summary>
        /// Runs the table's DDL, and any failure becomes an OperationCanceledException carrying the
        /// formatted table message plus the original error as inner exception. The table state
        /// below changes only after the script succeeds.
        /// </summary>
        internal void Create(IDbConnectionExtension connection)
        {
            IDataConnectionSupport connectionSupport = table.ConnectionSupport;
            try
            {
                QueryHelper.ExecuteScript(connectionSupport, table.GetDdlText(null), connection);
            }
            catch (Exception ex)
            {
                throw new OperationCanceledException(string.Format(DataExportImportSR.ErrorDuringCreateTable, table.Name) + ex.Message, ex);
            }
            // After success it marks the table existing and clears IsNotCreated. It then registers
            // the table with the object manager when a data connection exists, and refreshes the
            // table's general, column, constraint and index details.
            table.ObjectState = DbObjectState.Existing;
            if (table is DbObject dbObject)
            {
                dbObject.IsNotCreated = false;
            }
            if (connectionSupport.DataConnection != null)
            {
                connectionSupport.DbObjectManager.AddObject(table);
            }
            table.PartialDescribe(false, new string[4] { "General", "Columns", "Constraints", "Indexes" });
        }

        /// <summary>
        /// Truncates each name to 60 characters and appends a counter to repeats. The counter is
        /// shared across the whole table, not kept per name, so columns A, A, B, B become A, A1, B,
        /// B2. Names are compared exactly, so names differing only in case stay distinct.
        /// </summary>
        internal void MakeColumnNamesUnique()
        {
            List<string> list = new List<string>(((ICollection)table.Columns).Count);
            int num = 1;
            foreach (IDbColumn item in (IEnumerable)table.Columns)
            {
                string text = item.Name;
                if (text.Length > 60)
                {
                    text = text.Substring(0, 60);
                }
                if (list.Contains(text))
                {
                    text += num++.ToString(CultureInfo.InvariantCulture);
                }
                item.Name = text;
                list.Add(text);
            }
        }

        /// <summary>
        /// Setting the same table again is a no-op, which keeps the current mapping validation.
        /// Otherwise everything is reset first, so a null table or one without ConnectionSupport
        /// leaves default TargetInfo and no converter or types map. Validated mappings are reset on
        /// every change.
        /// </summary>
        internal void SetTable(IDbTable targetTable)
        {
            if (DbObject.Equals(table, targetTable))
            {
                return;
            }
            ResetTarget();
            table = targetTable;
            if (table != null && table.ConnectionSupport != null)
            {
                // With a data connection, the display connection string and the connection name
                // are stored; without one, the raw connection string and an empty name are stored.
                TargetInfo.ConnectionString = ((table.ConnectionSupport.DataConnection != null) ? table.ConnectionSupport.DataConnection.DisplayConnectionString : table.ConnectionSupport.ConnectionString);
                TargetInfo.ConnectionName = ((table.ConnectionSupport.DataConnection != null) ? table.ConnectionSupport.DataConnection.Name : string.Empty);
                TargetInfo.TargetTable = table.FullName;
                provider = table.ConnectionSupport.Provider;
                nameConverter = ServiceManager.GetContainer(provider).Resolve<ISchemaObjectNameConverter>(new object[0]);
                typesMap = ServiceManager.GetContainer(provider).Resolve<IProviderTypesMap>(table.ConnectionSupport.ServerInformation);
            }
            dataImport.GetColumnMappings().ResetValidated();
        }

        /// <summary>
        /// A null wrapper equals only a null table.
        /// </summary>
        public static bool operator ==(ImportTargetTable targetInfo, IDbTable dbTable)
        {
            if ((object)targetInfo == null)
            {
                return dbTable == null;
            }
            return DbObject.Equals(targetInfo.table, dbTable);
        }

        public static bool operator !=(ImportTargetTable targetInfo, IDbTable dbTable)
        {
            return !(targetInfo == dbTable);
        }

        /// <summary>
        /// Only an IDbTable can compare equal; any other object, including another
        /// ImportTargetTable, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is IDbTable dbTable)
            {
                return table == dbTable;
            }
            return false;
        }

        /// <summary>
        /// The hash follows the wrapped table, so it changes whenever SetTable replaces that table.
        /// </summary>
        public override int GetHashCode()
        {
            if (table == null)
            {
                return base.GetHashCode();
            }
            return table.GetHashCode();
        }
    }
}
