/*
 * Builds the read-only list of ColumnInfo objects for an export source given as a table, data set,
 * view, list, list source, command or data reader. The constructor fills the list through
 * Populate, which dispatches on the source type, then runs CorrectNames so blank names are
 * replaced and duplicates, compared case-insensitively, get numeric suffixes. When a schema
 * exists, types and sizes come from its rows, with the optional provider type map choosing fetch
 * modes and type names. Otherwise text column sizes are measured from the data itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Collections.ObjectModel;
using System.Globalization;

using DataImportWizards;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.DataExport{
	/// <summary>
	/// Items is filled only during construction; callers cannot add or remove columns, though each
	/// ColumnName stays settable.
	/// </summary>
	public class ColumnInfoCollection: ReadOnlyCollection<ColumnInfo>{
		private object source;
		private string dataMember;
		private bool forceProviderSpecificFetchType;
		private IProviderTypesMap providerTypesMap;
		
		public ColumnInfoCollection(object source, string dataMember, IProviderTypesMap providerTypesMap, bool forceProviderSpecificFetchType)
			: base(new List<ColumnInfo>())
		{
			this.source = source;
			this.dataMember = dataMember;
			this.providerTypesMap = providerTypesMap;
			this.forceProviderSpecificFetchType = forceProviderSpecificFetchType;
			// Names are corrected only after every column is present, since uniqueness depends on
			// the whole set.
			Populate();
			this.CorrectNames();
		}

		public override string ToString()
		{
			string str = "Columns:\r\n\r\n";
			for (int i = 0; i < Count; i++)
				str += Items[i].ToString() + "\r\n\r\n";
			return str;
		}


		public static bool IsNumeric(Type type)
		{
			return ColumnInfoCollection.IsInt(type) || IsFloat(type);
		}

		public static bool IsInt(Type type)
		{
			return (type == typeof(byte) || type == typeof(short) || type == typeof(int) || type == typeof(long));
		}

		public static bool IsFloat(Type type)
		{
			return (type == typeof(float) || type == typeof(double) || type == typeof(decimal));
		}

		/// <summary>
		/// Appends a counter starting at initial until the lower-case result is unused, registers
		/// it with index and returns the counter; with column1 taken, Column becomes Column2 and 2
		/// is returned.
		/// </summary>
		private static int FixColumnName(Hashtable names, ref string name, int index, int initial)
		{
			while (true)
			{
				string new_name = name + initial;
				string name_key = new_name.ToLower(CultureInfo.InvariantCulture);
				if (!names.Contains(name_key))
				{
					name = new_name;
					names.Add(name_key, index);
					break;
				}
				initial++;
			}
			return initial;
		}

		/// <summary>
		/// A backward pass records the lowest index of each lower-cased name, turns null names into
		/// empty strings and finds the first index needing work. A forward pass then renames blanks
		/// Column1, Column2 and so on with one shared counter, and gives each later duplicate its
		/// own suffix from 1. For example, null, Id, id becomes Column1, Id, id1.
		/// </summary>
		private static void FixColumnNames(string[] names)
		{
			int namesCount = names.Length;
			Hashtable uniqueNames = new Hashtable(namesCount);
			int i0 = namesCount;
			for (int i = namesCount - 1; i >= 0; i--)
			{
				string name = names[i];
				if ((name != null) && (name.Length > 0))
				{
					name = name.ToLower(CultureInfo.InvariantCulture);
					if (uniqueNames.Contains(name))
						i0 = Math.Min(i0, (int)uniqueNames[name]);
					uniqueNames[name] = i;
				}
				else
				{
					names[i] = String.Empty;
					i0 = i;
				}
			}
			int initial = 1;
			for (int i = i0; i < namesCount; i++)
			{
				string name = names[i];
				if (name.Length == 0)
				{
					names[i] = "Column";
					initial = FixColumnName(uniqueNames, ref names[i], i, initial);
				}
				else
				{
					name = name.ToLower(CultureInfo.InvariantCulture);
					// The first occurrence keeps its name; later ones are renamed and registered,
					// so nothing after them can reuse the new name.
					if (i != (int)uniqueNames[name])
						FixColumnName(uniqueNames, ref names[i], i, 1);
				}
			}
		}

		private void CorrectNames()
		{
			string[] names = new string[Count];
			for (int i = 0; i < Count; i++)
				names[i] = this[i].ColumnName;
			FixColumnNames(names);
			for (int i = 0; i < Count; i++)
				if (this[i].ColumnName != names[i])
					this[i].ColumnName = names[i];
		}

		/// <summary>
		/// DataView and DataViewManager are also lists, and DataTable and DataSet are also list
		/// sources, so they must be tested before IList and IListSource. A source matching none of
		/// these leaves the collection empty.
		/// </summary>
		private void Populate()
		{

			if (source is DataTable)
			{
				FillFromDataTable((DataTable)source);
				return;
			}

			if (source is ITableSource)
			{
				FillFromDataTable(((ITableSource)source).Table);
				return;
			}

			if (source is DataSet)
			{
				FillFromDataSet((DataSet)source);
				return;
			}

			if (source is DataView)
			{
				FillFromDataView((DataView)source);
				return;
			}

			if (source is DataViewManager)
			{
				FillFromDataViewManager((DataViewManager)source);
				return;
			}

			if (source is IList)
			{
				FillFromIList((IList)source);
				return;
			}

			if (source is IListSource)
			{
				FillFromIListSource((IListSource)source);
				return;
			}

			if (source is IDbCommand)
			{
				FillFromIDbCommand((IDbCommand)source);
				return;
			}

			if (source is IDataReader)
			{
				FillFromIDataReader((IDataReader)source);
				return;
			}
		}

		/// <summary>
		/// Only strings and TimeSpan text count toward a measured width; null, DBNull and all other
		/// values count as 0.
		/// </summary>
		private static int CheckValueLength(object value)
		{
			if ((value == null) || (value is DBNull))
			{
				return 0;
			}
			else
			{
				string s =  value as string;
				if (s != null)
					return s.Length;

				if (value is TimeSpan)
					return value.ToString().Length;
			}

			return 0;
		}

		private static int CheckMaxLength(DataTable table, DataColumn column)
		{
			int count = table.Rows.Count;
			if (count == 0)
				return 0;

			int maxLength = 0;
			int length = 0;

			for (int i = 0; i < count; i++)
			{
				length = CheckValueLength(table.Rows[i][column]);
				if (maxLength < length)
					maxLength = length;
			}
			return maxLength;        
		}

		private static int CheckMaxLength(IList list, PropertyDescriptor prop)
		{
			int count = list.Count;
			if (count == 0)
				return 0;

			int maxLength = 0;
			int length = 0;

			for (int i = 0; i < count; i++)
			{
				// Measuring stops at the first item that ExportHelpers.IsAssignableFromType
				// rejects against the first item, so later items are not measured.
				if (!ExportHelpers.IsAssignableFromType(list[i], list[0])) break;
				length = CheckValueLength(prop.GetValue(list[i]));
				if (maxLength < length)
					maxLength = length;
			}

			return maxLength;        
		}

		private static int CheckMaxLength(IList list)
		{
			int maxLength = 0;

			int length = 0;
			if (list.Count == 0)
				return 0;
			for (int i = 0; i < list.Count; i++)
			{
				length = CheckValueLength(list[i]);
				if (maxLength < length)
					maxLength = length;
			}
			return maxLength;        
		}

		private void AddColumnListItem(ColumnInfo ci)
		{
			Items.Add(ci);
		}

		private void FillFromDataTable(DataTable table)
		{
			// Schema rows are matched to columns by position, so row i must describe column i.
			DataTable schemaTable = table.GetInfo().Schema;

			ReaderReturnType readerReturnType = ReaderReturnType.Default;

			IDbDataTable dbTable = table as IDbDataTable;
			// Tables that return provider-specific types use the Provider fetch mode for every
			// column.
			if (dbTable != null && dbTable.ReturnProviderSpecificTypes)
				readerReturnType = ReaderReturnType.Provider;
			
			for (int i = 0; i < table.Columns.Count; i++)
			{
				DataColumn col = table.Columns[i];
				DataRow schemaRow = (schemaTable == null) ? null : schemaTable.Rows[i];

				ColumnInfo ci;
				if (schemaRow == null)
				{
					ci = ColumnInfo.FromDataColumn(col, null, readerReturnType);
					// Without a schema, the longest value text found in the rows replaces
					// DataColumn.MaxLength as the size of non-numeric columns.
					if (!IsNumeric(ci.DataType))
						ci.ColumnSize = CheckMaxLength(table, col);

					if (providerTypesMap != null)
						ci.ColumnTypeName = providerTypesMap.GetColumnTypeName(null, col.DataType);
				}
				else
				{
					ReaderReturnType columnReturnType = readerReturnType;
					if (providerTypesMap != null)
					{
						// Only String and Bytes from the map override the table-wide mode; any
						// other answer keeps it.
						ReaderReturnType rrt = providerTypesMap.GetFetchType(schemaRow);
						if (rrt == ReaderReturnType.String)
							columnReturnType = ReaderReturnType.String;
						else if (rrt == ReaderReturnType.Bytes)
							columnReturnType = ReaderReturnType.Bytes;
					}
					ci = ColumnInfo.FromDataColumn(col, (Type)schemaRow[ExportConstants.DataType], columnReturnType);
					// These unboxing casts need the schema cells to hold exactly int and short.
					ci.ColumnSize = (int)schemaRow[ExportConstants.ColumnSize];
					if (schemaRow[ExportConstants.NumericPrecision] != null && (!(schemaRow[ExportConstants.NumericPrecision] is DBNull)))
						ci.NumericPrecision = (short)schemaRow[ExportConstants.NumericPrecision];

					if (schemaRow[ExportConstants.NumericScale] != null && (!(schemaRow[ExportConstants.NumericScale] is DBNull)))
						ci.NumericScale = (short)schemaRow[ExportConstants.NumericScale];

					if (providerTypesMap != null)
						ci.ColumnTypeName = providerTypesMap.GetColumnTypeName(schemaRow, null);
				}
				AddColumnListItem(ci);
			}
		}

		private void FillFromDataSet(DataSet dataSet)
		{
			if (dataSet.Tables.Count == 0)
				throw new ArgumentException(DataExportImportSR.DataSetHasNoTables);

			// Several tables require a name; a single table with no name means the first table,
			// and a name not in the set throws.
			if (dataSet.Tables.Count > 1 && dataMember == null)
				throw new ArgumentException(DataExportImportSR.InvalidDataMember);

			DataTable table = dataSet.Tables[0];
			if (dataMember != null)
			{
				if (dataSet.Tables.Contains(dataMember))
					table = dataSet.Tables[dataMember];
				else
					throw new ArgumentException(DataExportImportSR.InvalidDataMember);
			}
			this.FillFromDataTable(table);
		}

		private void FillFromDataView(DataView dataView)
		{
			this.FillFromDataTable(dataView.Table);
		}

		private void FillFromDataViewManager(DataViewManager dataViewManager)
		{
			 this.FillFromDataSet(dataViewManager.DataSet);
		}

		private void FillFromIList(IList list)
		{
			if (list == null)
			{
				throw new ArgumentException(DataExportImportSR.InvalidListItemType, "DataSource");
			}

			ColumnInfo ci = null;
			// The first item supplies the properties, so an empty list or a null first item yields
			// no columns.
			if (list.Count == 0 || list[0] == null)
				return;

			ITypedList typedList = list as ITypedList;
			PropertyDescriptorCollection props =
				(typedList != null)
				? typedList.GetItemProperties(null)
				: TypeDescriptor.GetProperties(list[0]);

			foreach (PropertyDescriptor prop in props)
			{
				ci = ColumnInfo.FromProperty(prop);
				if (!IsNumeric(ci.DataType))
					ci.ColumnSize = CheckMaxLength(list, prop);
				AddColumnListItem(ci);
			}

			// Items with no properties, such as plain strings or numbers, become one column named
			// Data.
			if (props.Count == 0)
			{
				ci = ColumnInfo.FromObject(list[0]);
				if (!IsNumeric(ci.DataType))
					ci.ColumnSize = CheckMaxLength(list);
				AddColumnListItem(ci);
			}
		}

		private void FillFromIListSource(IListSource listSource)
		{
			this.FillFromIList(listSource.GetList());
		}

		private void FillFromIDataReader(IDataReader dataReader)
		{
			DataTable table = dataReader.GetSchemaTable();
			this.FillFromSchemaTable(table);
		}

		private void FillFromSchemaTable(DataTable schemaTable)
		{
			// The provider-specific type column may be absent from a schema table, so it is read
			// only when present.
			bool allowNullColumn = schemaTable.Columns.Contains(ExportConstants.ProviderSpecificDataType);

			for (int i = 0; i < schemaTable.Rows.Count; i++)
			{
				DataRow row = schemaTable.Rows[i];

				ColumnInfo ci = this.FillColumnInfo(row, providerTypesMap, allowNullColumn);

				this.AddColumnListItem(ci);
			}
		}

		private ColumnInfo FillColumnInfo(DataRow row, IProviderTypesMap providerTypesMap, bool allowNullColumn)
		{
			// The provider-specific type is passed as ColumnInfo's real type and DataType as its
			// schema type, so a Default fetch or a missing provider type falls back to DataType; a
			// DBNull cell gives null through the as cast.
			Type schemaType = allowNullColumn ? (row[ExportConstants.ProviderSpecificDataType] as Type) : null;
			Type readType = (Type)row[ExportConstants.DataType];

			ReaderReturnType rrt;
			// forceProviderSpecificFetchType outranks the provider type map.
			if (this.forceProviderSpecificFetchType) rrt = ReaderReturnType.Provider;
			else if (providerTypesMap != null) rrt = providerTypesMap.GetFetchType(row);
			else rrt = ReaderReturnType.Default;

			ColumnInfo ci = new ColumnInfo(schemaType, readType, rrt);
			ci.ColumnName = (string)row[ExportConstants.ColumnName];
			ci.ColumnSize = (int)row[ExportConstants.ColumnSize];

			ci.ColumnTypeName = (providerTypesMap != null) ? providerTypesMap.GetColumnTypeName(row, null) : null;

			if (row[ExportConstants.NumericPrecision] != null && (!(row[ExportConstants.NumericPrecision] is DBNull)))
				ci.NumericPrecision = (short)row[ExportConstants.NumericPrecision];
			if (row[ExportConstants.NumericScale] != null && (!(row[ExportConstants.NumericScale] is DBNull)))
				ci.NumericScale = (short)row[ExportConstants.NumericScale];

			return ci;
		}

		private void FillFromIDbCommand(IDbCommand cmd)
		{
			// The reader is used only for its schema, no rows are consumed, and finally closes it
			// even when reading the schema fails.
			IDataReader reader = cmd.ExecuteReader();
			try
			{
				this.FillFromIDataReader(reader);
			}
			finally
			{
				reader.Close();
			}
		}
	}
}
