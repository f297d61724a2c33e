/*
 * Holds the schema table of an import source and the SourceColumnCollection built from it, and
 * keeps these in step with the target table and the import's column map. Rows requires IsFilled to
 * be true. Clear drops the schema and invalidates the map, while Reset also recreates the import's
 * data adapter and clears the map.
 */
using System.Data;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.DataImport
{
	internal class SourceDataSchema
	{
		private SourceDataAdapter dataAdapter;
		private DataTable schema;
		private SourceColumnCollection sourceColumns;
		
		private readonly Import import;
		private readonly ImportOptions options;
		private readonly TargetDataTable targetTable;


		public SourceDataSchema(Import import, ImportOptions options, TargetDataTable target)
		{
			this.import = import;
			this.options = options;
			this.targetTable = target;
			this.sourceColumns = new SourceColumnCollection(import);

			this.dataAdapter = new SourceDataAdapter(options);
		}

		public bool IsFilled
		{
			get { return this.schema != null; }
		}

		public SourceDataAdapter DataAdapter
		{
			get { return this.dataAdapter; }
		}
		
		public void Fill()
		{
			// The reader is disposed as soon as its schema table has been taken. The reader comes
			// from the import's adapter, not from this object's own.
			using (IDataReader reader = this.import.DataAdapter.GetReader())
			{
				this.schema = reader.GetSchemaTable();
			}

			// The options must be DataImportOptions, or this cast fails.
			this.sourceColumns.Fill(this, (DataImportOptions)this.options);
		}

		/// <summary>
		/// Takes a schema from the caller without opening a reader.
		/// </summary>
		public void Fill(DataTable schema)
		{
			this.schema = schema;

			this.sourceColumns.Fill(this, (DataImportOptions)this.options);
		}

		public DataRowCollection Rows
		{
			get { return this.schema.Rows; }
		}

		public SourceColumnCollection Columns
		{
			get { return this.sourceColumns; }
		}

		public void Clear()
		{
			this.schema = null;

			this.sourceColumns.Clear();
			this.targetTable.Clear();

			this.import.ColumnMap.Invalidate();
		}

		public void Reset()
		{
			this.schema = null;

			this.import.DataAdapter.Recreate();

			this.targetTable.Reset();
			this.sourceColumns.Clear();

			this.import.ColumnMap.Clear();
		}

		internal void ClearTargetTableColumns()
		{
			this.targetTable.Clear();
		}

		public void Dispose()
		{
			// Disposes only this object's own adapter.
			this.dataAdapter.Dispose();
		}
	}
}
