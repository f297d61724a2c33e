/*
 * Holds the source side of an import: the schema table read from the importer's data source and
 * the SourceColumnCollection built from it. It also keeps its own DataImportAdapter and a link to
 * the target table. ResetImport clears the schema and source columns but keeps the data source.
 * RecreateImport also rebuilds the data source and fully resets the target and column mappings.
 */
using System.Data;
using Devart.SytaTor.DataImport;

namespace DataImportWizards
{
    internal class ImportSourceTable
    {
        private DataImportAdapter adapter;

        private DataTable schemaTable;

        private SourceColumnCollection columns;

        private Import dataImporter;

        private ImportOptionsProvider optionsProvider;

        private ImportTargetTable targetTable;

        public bool HasSchemaTable()
        {
            return schemaTable != null;
        }

        public DataImportAdapter GetAdapter()
        {
            return adapter;
        }

        public ImportSourceTable(Import dataImporter, ImportOptionsProvider source, ImportTargetTable targetInfo)
        {
            this.dataImporter = dataImporter;
            optionsProvider = source;
            targetTable = targetInfo;
            columns = new SourceColumnCollection(dataImporter);
            adapter = new DataImportAdapter(source);
        }

        /// <summary>
        /// Disposes the reader once the schema is taken, then rebuilds columns from that schema.
        /// The options provider must also be a DataImportOptions, or the cast throws.
        /// </summary>
        public void LoadSchema()
        {
            using (IDataReader dataReader = dataImporter.GetDataSource().GetReader())
            {
                schemaTable = dataReader.GetSchemaTable();
            }
            columns.LoadFromTable(this, (DataImportOptions)optionsProvider);
        }

        public void SetSchema(DataTable schema)
        {
            schemaTable = schema;
            columns.LoadFromTable(this, (DataImportOptions)optionsProvider);
        }

        /// <summary>
        /// Throws while no schema is loaded, so check HasSchemaTable first.
        /// </summary>
        public DataRowCollection Rows => schemaTable.Rows;

        public SourceColumnCollection Columns => columns;

        /// <summary>
        /// Only a target table that does not exist yet loses its columns here, and mappings are
        /// reset only when not loaded.
        /// </summary>
        public void ResetImport()
        {
            schemaTable = null;
            columns.ClearColumns();
            targetTable.ClearColumnsIfNew();
            dataImporter.GetColumnMappings().ResetIfNotLoaded();
        }

        public void RecreateImport()
        {
            schemaTable = null;
            dataImporter.GetDataSource().Recreate();
            targetTable.ResetTarget();
            columns.ClearColumns();
            dataImporter.GetColumnMappings().Reset();
        }

        internal void ClearTargetColumns()
        {
            targetTable.ClearColumnsIfNew();
        }

        public void ResetAdapter()
        {
            adapter.CloseAdapter();
        }
    }
}
