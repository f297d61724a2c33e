/*
 * Turns one of several data sources (data reader, command, table, data set, view, view manager,
 * list or list source) into a stream of object arrays, one per row. The constructor picks a row
 * getter once. GetNextRow then calls that getter using the shared position field, and advances the
 * position or walks the Rows index list when one is set. Readers only move forward, so for them
 * the position only drives a one-time skip requested through SetPosition. Dispose closes a reader
 * only if this class opened it from a command.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using Devart.SytaTor;
using Devart.SytaTor.DataExport;
using Devart.Shell.Common.Utils;
using Wintellect.PowerCollections;

namespace DataImportWizards
{
	internal class RowSource : IDisposable
	{
		private List<PropertyDescriptor> props;
		private ReadValuesDelegate getRow;

		/// <summary>
		/// Names the table to pick from a data set or data view manager; when null, a data set uses
		/// its first table.
		/// </summary>
		private string listName;
		/// <summary>
		/// Set by SetPosition so that the next reader read first skips past position rows; it is
		/// cleared after that one skip.
		/// </summary>
		private bool useDateChange;
		private int position;
		private IDataReader dataReader;
		/// <summary>
		/// Set by each table, view, list and reader getter; the table, view and list getters set it
		/// once position runs past the last row, the reader getters once Read fails.
		/// </summary>
		private bool isFinished;

		public RowSource(object srcObject, string listName, ColumnInfoCollection columnsInfo, bool useRdr)
		{
			// Stays -1 until Rows is assigned, and is only read when Rows is not null.
			_currentIndex = -1;
			this.listName = listName;
			columns = columnsInfo;
			useDateTimeOffset = useRdr;

			// The type checks run in a fixed order, and the order matters: DataTable, DataSet and
			// DataViewManager also act as list sources or lists, and DataView is an IList, so they
			// must be caught before the generic IList and IListSource branches.
			IDataReader rdr = srcObject as IDataReader;
			if (rdr != null)
			{
				getRow = delegate { return GetRowFromReader(rdr); };
				return;
			}

			DataTable dt = srcObject as DataTable;
			if (dt != null)
			{
				getRow = delegate { return GetDataFromTable(dt); };
				return;
			}

			DataSet ds = srcObject as DataSet;
			if (ds != null)
			{
				if (ds.Tables.Count == 0)
					throw new ArgumentException(DataExportImportSR.DataSetHasNoTables);
					
				DataTable dataTable = GetDataTable(ds);
				getRow = delegate { return GetDataFromTable(dataTable); };
				return;
			}

			DataView view = srcObject as DataView;
			if (view != null)
			{
				getRow = delegate { return GetDataFromView(view); };
				return;
			}

			DataViewManager viewManager = srcObject as DataViewManager;
			if (viewManager != null)
			{
				DataView dataView = GetDataView(viewManager);
				getRow = delegate { return GetDataFromView(dataView); };
				return;
			}

			IList list = srcObject as IList;
			if (list != null)
			{
				GetListProperties(list);
				getRow = delegate { return GetDataFromIList(list); };
				return;
			}

			IListSource listSource = srcObject as IListSource;
			if (listSource != null)
			{
				GetListProperties(listSource.GetList());
				getRow = delegate { return GetDataFromIListSource(listSource); };
				return;
			}
            IDbCommand cmd = srcObject as IDbCommand;
			if (cmd != null)
			{
				getRow = delegate { return GetDataFromCommand(cmd); };
				return;
			}

			// An unrecognised source yields null on the first call, which GetNextRow passes on as
			// "no row".
			getRow = delegate { return null; };
		}
		#region Properties

		public List<int> Rows
		{
			get
			{
				return _rows;
			}
			set
			{
				_rows = value;
				// Assigning a list restarts the walk at its first entry.
				_currentIndex = 0;
			}
		}

		private List<int> _rows;
		private int _currentIndex;
		private ColumnInfoCollection columns;
		private bool useDateTimeOffset;

		public void SetPosition(int rowNum)
		{
			position = rowNum;
			useDateChange = rowNum > 0;
		}
		#endregion

		public bool IsEndOfData()
		{
			return isFinished;
		}

		public object[] GetNextRow()
		{
			// A negative start is clamped to the first row.
			if (position < 0)
				position = 0;

			if (Rows != null)
			{
				// Once every listed index has been used, null is returned without calling the
				// getter. For example, with Rows = [4, 7] the calls return row 4, then row 7, then
				// null.
				if (Rows.Count == _currentIndex)
					return null;
				position = Rows[_currentIndex];
			}

			object[] values = getRow();
			// Only a non-empty row advances the cursor, so an end-of-data null leaves the position
			// unchanged.
			if (values != null && values.Length != 0)
			{
				if (Rows != null)
					_currentIndex++;
				else
					position++;
			}
			return values;
		}

		private DataTable GetDataTable(DataSet ds)
		{
			DataTable dt = ds.Tables[0];
			if (listName != null)
			{
				// A named table that is missing is an error here, whereas GetDataView falls back
				// to the first table.
				if (ds.Tables.Contains(listName))
					dt = ds.Tables[listName];
				else
					throw new ArgumentException(DataExportImportSR.InvalidDataMember);
			}
			return dt;
		}

		private void GetListProperties(IList list)
		{
			ITypedList typedList = list as ITypedList;
			if (typedList != null)
				props = new List<PropertyDescriptor>(Algorithms.TypedAs<PropertyDescriptor>(typedList.GetItemProperties(null)));
		}

		private DataView GetDataView(DataViewManager dataViewManager)
		{
			DataTable tbl;
			if (dataViewManager.DataSet.Tables.Contains(listName))
				tbl = dataViewManager.DataSet.Tables[listName];
			else
				tbl = dataViewManager.DataSet.Tables[0];

			return dataViewManager.CreateDataView(tbl);
		}

		private object[] GetDataFromTable(DataTable dataTable)
		{
			isFinished = position >= dataTable.Rows.Count;
			return isFinished ? null : dataTable.Rows[position].ItemArray;
		}

		private object[] GetDataFromView(DataView dataView)
		{
			isFinished = position >= dataView.Count;
			return isFinished ? null : dataView[position].Row.ItemArray;
		}

		private object[] GetDataFromIList(IList list)
		{
			isFinished = position >= list.Count;
			if (isFinished) return null;

			object item = list[position];
			// Every item is checked against the first element, whose properties also define the
			// row layout.
			object element = list[0];
			if (item != null && !ExportHelpers.IsAssignableFromType(item, element))
				throw new ArgumentException(DataExportImportSR.InvalidListItemType, "DataSource");

			if (props == null)
			{
				PropertyDescriptorCollection propsCollection = TypeDescriptor.GetProperties(element);
				props = new List<PropertyDescriptor>(propsCollection.Count);

				foreach (PropertyDescriptor propDescr in propsCollection)
					props.Add(propDescr);
			}

			// If the element type exposes no properties, the row is a single cell holding the item
			// itself.
			int count = props.Count == 0 ? 1 : props.Count;
			object[] result = new object[count];

			if (item == null)
			{
				// A null item still produces a full-width row, filled with DBNull.
				for (int i = 0; i < count; i++)
					result[i] = DBNull.Value;
				return result;
			}

			if (props.Count == 0)
				result[0] = item;
			else
				for (int i = 0; i < props.Count; i++)
					result[i] = props[i].GetValue(item);

			return result;
		}

		private object[] GetDataFromIListSource(IListSource listSource)
		{
			// GetList is called again on each row request.
			return GetDataFromIList(listSource.GetList());
		}

		#region Data getters methods

		private object[] GetDataFromCommand(IDbCommand cmd)
		{
			if (dataReader == null)
				dataReader = cmd.ExecuteReader();
			return GetRowFromReader(dataReader);
		}

		#endregion

		#region Row Getters

		private object[] GetRowFromReader(IDataReader dr)
		{
			object[] row = null;

			if (useDateChange)
			{
				// Performs the one-time skip requested by SetPosition, stopping early if the
				// reader runs out. For example, a position of 3 discards three rows, so the next
				// Read returns the fourth row.
				for (int i = 0; i < position && !isFinished; i++)
					isFinished = !dr.Read();

				useDateChange = false;
			}

			isFinished = !dr.Read();
			if (!isFinished)
			{
				row = new object[dr.FieldCount];
				if (useDateTimeOffset)
				{
					((DbDataReader)dr).GetProviderSpecificValues(row);
					return row;
				}

				// Each field index is also used to index columns, so the column info is expected
				// to follow the reader's field order.
				for (int i = 0; i < dr.GetSchemaTable().Rows.Count; i++)
				{
					if (columns[i].Supported)
						row[i] = dr.GetValue(i);
					else if (dr.IsDBNull(i))
						row[i] = DBNull.Value;
					else
					{
						if (columns[i].FetchType == ReaderReturnType.Blob)
						{
							System.IO.MemoryStream ms = new System.IO.MemoryStream();
							byte[] bytesBuff = new byte[100];
							long index = 0;
							while (true)
							{
								// Copies the blob in chunks of 100 bytes until GetBytes returns 0.
								// For example, a 250-byte value is read as 100, 100, 50, then 0.
								int size = (int)dr.GetBytes(i, index, bytesBuff, 0, 100);
								if (size == 0)
									break;
								index += size;
								ms.Write(bytesBuff, 0, size);
							}
							row[i] = ms.ToArray();
							continue;
						}
						else if (columns[i].FetchType == ReaderReturnType.ProviderSpecific)
						{
							DbDataReader basedDataReader = dr as DbDataReader;
							if (basedDataReader != null)
							{
								row[i] = basedDataReader.GetProviderSpecificValue(i);
								continue;
							}
						}
						else if(columns[i].FetchType == ReaderReturnType.ProviderSpecificString)
						{
							DbDataReader basedDataReader = dr as DbDataReader;
							if (basedDataReader != null)
							{
								object value = basedDataReader.GetProviderSpecificValue(i);
								if (Devart.Shell.Common.Utils.MiscUtils.IsNull(value))
								{
									row[i] = DBNull.Value;
									continue;
								}
								row[i] = value.ToString();
								continue;
							}
						}
						// A provider-specific column on a reader that is not a DbDataReader falls
						// through to this line, as does any other fetch type.
						row[i] = dr.GetValue(i);
					}

				}
				
			}

			return row;
		}

		#endregion

		#region IDispose

		public void Dispose()
		{
			// A reader passed in directly is never stored in this field, so closing it stays with
			// the caller.
			if (dataReader != null && !dataReader.IsClosed)
				dataReader.Close();
		}

		#endregion

		static internal int Fibonacci(int n)
		{
			// Both 0 and 1 map to 1, so the results run 1, 1, 2, 3, 5 for n = 0 to 4; each call
			// recomputes both branches recursively.
			if (n <= 1)
				return 1;
			else
				return Fibonacci(n - 1) + Fibonacci(n - 2);
		}
	}
}
