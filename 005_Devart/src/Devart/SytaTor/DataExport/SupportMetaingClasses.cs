/*
 * Gives names to export collections: a list of table maps, and a read-only column list for one
 * table. The read-only list keeps only the columns to export, each with its final export name, and
 * it remembers which mapping produced each one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Devart.SytaTor.DataExport
{
	public class DataExportMap : List<DataExportTableMap>
	{
	}

	public class MetaData : ReadOnlyCollection<ColumnInfo>
	{
		#region Fields
		
		private Dictionary<ColumnInfo, DataColumnMapping> map = new Dictionary<ColumnInfo, DataColumnMapping>();
		
		#endregion
		
		#region Ctors

		public MetaData(ColumnInfoCollection columns, DataExportTableMap columnsMapping, bool forceKeyColumns)
			: base(new List<ColumnInfo>())
		{
			// Without a mapping, every column is exported under its own name and maps to a null
			// mapping.
			bool useMapping = (columnsMapping != null && columnsMapping.Count > 0);
			for(int i = 0; i < columns.Count; i++)
			{
				ColumnInfo column = columns[i];
				string exportColumnName = string.Empty;
				DataColumnMapping columnMapping = null;

				if (useMapping)
				{
					columnMapping = columnsMapping[column.ColumnName];
					// A column is skipped when it has no mapping, or when it is marked not to
					// export and is not a key forced in by forceKeyColumns. For example, a key
					// column with ExportColumn false is kept only when forceKeyColumns is true.
					if(columnMapping == null || !columnMapping.ExportColumn && !(columnMapping.IsKey && forceKeyColumns))
						continue;

					exportColumnName = columnMapping.ExportColumnName;
					if(string.IsNullOrEmpty(exportColumnName))
						exportColumnName = column.ColumnName;
				}
				else
				{
					exportColumnName = column.ColumnName;
				}
				
				// The export name is written onto the column object that goes into the list.
				column.ColumnName = exportColumnName;
				Items.Add(column);
				// Dictionary.Add throws if a column equal to one already added appears again.
				map.Add(column, columnMapping);
			}
		}

		#endregion

		#region Properties

		public DataColumnMapping this[ColumnInfo columnInfo]
		{
			// Throws KeyNotFoundException for columns outside this collection, such as ones
			// skipped above.
			get { return map[columnInfo]; }
		}

		#endregion
	}
}
