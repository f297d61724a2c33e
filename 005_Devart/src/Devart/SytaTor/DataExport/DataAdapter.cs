/*
 * Turns one of several data sources into a uniform stream of rows, each an object array. Supported
 * sources are a data reader, table, data set, view, view manager, list, list source or database
 * command. The constructor picks the source kind once and stores a delegate that reads the row at
 * the current position. GetNextRow calls that delegate and then advances either a plain position
 * counter or an index into a caller-supplied list of row numbers. Reader-based sources are
 * forward-only, so a starting Position is honored by skipping rows once before the first read.
 * Dispose closes only a reader that a database command opened here.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport
{
	/// <summary>
	/// Shape every source reader is wrapped into; it returns null when the source yields no row.
	/// </summary>
	delegate object[] ExtractRowAction();

	internal class DataAdapter : IDisposable
	{
		/// <summary>
		/// Column accessors for list sources. They come from ITypedList when the list offers one,
		/// otherwise from the first item on the first read, and are then reused for every row.
		/// </summary>
		private List<PropertyDescriptor> propertyDescriptors;
		private ExtractRowAction extractRowAction_;
		private string dataMember_;
		/// <summary>
		/// True only while a reader source still has to skip ahead to the start row.
		/// </summary>
		private bool setPosition_;
		/// <summary>
		/// Zero-based index of the next row for indexed sources; for reader sources, the number of
		/// rows to discard before the first read.
		/// </summary>
		private int position_;
		private IDataReader dataReader_;
		private ColumnInfoCollection ColumnInfoCollection_;
		/// <summary>
		/// Updated by every ExtractRow call, so it reflects the most recent read attempt.
		/// </summary>
		private bool endOfData_;
		private bool forceProviderSpecificValues_;
		/// <summary>
		/// Optional explicit row numbers; when set, rowsIndex_ points at the next entry to use.
		/// </summary>
		private List<int> rows_;
		private int rowsIndex_ = -1;

		public DataAdapter(object dataSource, string dataMember, ColumnInfoCollection columnInfoCollection, bool forceProviderSpecificValues)
		{
			dataMember_ = dataMember;
			ColumnInfoCollection_ = columnInfoCollection;
			forceProviderSpecificValues_ = forceProviderSpecificValues;

			// Type tests run in this order, so a source matching several kinds takes the first
			// branch. For example, a DataTable is also an IListSource but is read as a table, and
			// a DataView is also an IList but is read as a view.
			IDataReader dataReader = dataSource as IDataReader;
			if (dataReader != null)
				extractRowAction_ = () => { return ExtractRow(dataReader); };
			else
			{
				DataTable dataTable = dataSource as DataTable;
				if (dataTable != null)
					extractRowAction_ = () => { return ExtractRow(dataTable); };
				else
				{
					DataSet dataSet = dataSource as DataSet;
					if (dataSet != null)
					{
						if (dataSet.Tables.Count == 0)
							throw new ArgumentException(DataExportImportSR.DataSetHasNoTables);
						// The table is chosen now, so an invalid data member throws at
						// construction rather than on the first read.
						DataTable table = dataSetToDataTable(dataSet);
						extractRowAction_ = () => { return ExtractRow(table); };
					}
					else
					{
						DataView dataView = dataSource as DataView;
						if (dataView != null)
							extractRowAction_ = () => { return ExtractRow(dataView); };
						else
						{
							DataViewManager dataViewManager = dataSource as DataViewManager;
							if (dataViewManager != null)
							{
								DataView dataView2 = dataViewManagerToDataView(dataViewManager);
								extractRowAction_ = () => { return ExtractRow(dataView2); };
							}
							else
							{
								IList list = dataSource as IList;
								if (list != null)
								{
									// This only captures descriptors when the list implements
									// ITypedList; otherwise they are built from the first item
									// later.
									listToTypedList(list);
									extractRowAction_ = () => { return ExtractRow(list); };
								}
								else
								{
									IListSource listSource = dataSource as IListSource;
									if (listSource != null)
									{
										listToTypedList(listSource.GetList());
										extractRowAction_ = () => { return ExtractRow(listSource); };
									}
									else	// match database commands (IDbCommand)
									{
										// Any other source gets a delegate that returns null, so
										// the first GetNextRow returns no row instead of throwing.
										IDbCommand dbCommand = dataSource as IDbCommand;
										if (dbCommand != null)
											extractRowAction_ = () => { return ExtractRow(dbCommand); };
										else
											extractRowAction_ = () => { return null; };
									}
								}
							}
						}
					}
				}
			}
		}

		public int Position
		{
			set
			{
				position_ = value;
				// Only positive values trigger the one-time skip on reader sources; indexed
				// sources use position_ directly.
				setPosition_ = (value > 0) ? true : false;
			}
		}

		public List<int> Rows
		{
			get
			{
				return rows_;
			}
			set
			{
				rows_ = value;
				// Assigning restarts iteration at the first entry. For example, Rows = {4, 9}
				// yields row 4, then row 9, then null.
				rowsIndex_ = 0;
			}
		}

		public bool EndOfData()
		{
			return endOfData_;
		}

		public void Dispose()
		{
			if (dataReader_ != null && !dataReader_.IsClosed)
				dataReader_.Close();
		}

		public object[] GetNextRow()
		{
			// Negative positions are clamped to the first row.
			if (position_ < 0)
				position_ = 0;

			if (Rows != null)
			{
				// With Rows set, the list drives reading: each call loads position_ from the next
				// entry, and null is returned once all entries are used.
				if (Rows.Count == rowsIndex_)
					return null;
				position_ = Rows[rowsIndex_];
			}

			object[] result = extractRowAction_();
			// Only a non-empty row advances the counters, so after the end repeated calls keep
			// landing on the same position.
			if (result != null && result.Length != 0)
			{
				if (Rows != null)
					rowsIndex_++;
				else
					position_++;
			}
			return result;
		}

	#region Private methods

		private DataTable dataSetToDataTable(DataSet dataSet)
		{
			// return first table in set or specified in dataMember_
			DataTable dataTable = dataSet.Tables[0];
			// A data member that names no table throws rather than falling back to the first
			// table.
			if (dataMember_ != null)
			{
				if (dataSet.Tables.Contains(dataMember_))
					dataTable = dataSet.Tables[dataMember_];
				else
					throw new ArgumentException(DataExportImportSR.InvalidDataMember);
			}
			return dataTable;
		}

		private void listToTypedList(IList list)
		{
			ITypedList tlist = list as ITypedList;
			if (tlist != null)
				propertyDescriptors = new List<PropertyDescriptor>(tlist.GetItemProperties(null).Cast<PropertyDescriptor>());
		}

		private DataView dataViewManagerToDataView(DataViewManager dataViewManager)
		{
			DataTable dataTable;

			// Unlike dataSetToDataTable, an unmatched data member here falls back to the first
			// table.
			if (dataViewManager.DataSet.Tables.Contains(dataMember_))
				dataTable = dataViewManager.DataSet.Tables[dataMember_];
			else
				dataTable = dataViewManager.DataSet.Tables[0];
			return dataViewManager.CreateDataView(dataTable);
		}

		private object[] ExtractRow(DataTable dataTable)
		{
			// Rows are accessed by index, so positions can be read in any order, including the
			// order given by Rows.
			endOfData_ = (position_ >= dataTable.Rows.Count) ? true : false;
			if (endOfData_)
				return null;
			else
				return dataTable.Rows[position_].ItemArray;
		}

		private object[] ExtractRow(DataView dataView)
		{
			endOfData_ = (position_ >= dataView.Count) ? true : false;
			if (endOfData_)
				return null;
			else
				return dataView[position_].Row.ItemArray;
		}

		private object[] ExtractRow(IList list)
		{
			endOfData_ = (position_ >= list.Count) ? true : false;
			if (endOfData_)
				return null;

			object currentItem = list[position_];
			// The first item is the reference type that every later item must match or derive
			// from; null items are allowed.
			object firstItem = list[0];

			if (currentItem != null && !MiscUtils.CompareRowTypes(currentItem, firstItem))
				throw new ArgumentException(DataExportImportSR.InvalidListItemType, "DataSource");

			int columns;
			object[] ret;
			if (propertyDescriptors == null)
			{
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(firstItem);
				propertyDescriptors = new List<PropertyDescriptor>(properties.Count);
				foreach (PropertyDescriptor p in properties)
				{
					propertyDescriptors.Add(p);
				}
			}
			// Items with no properties are treated as a single value column.
			columns = (propertyDescriptors.Count == 0) ? 1 : propertyDescriptors.Count;
			ret = new object[columns];

			// A null item becomes a row of DBNull values with the same column count as the other
			// rows.
			if (currentItem == null)
			{
				for (int i = 0; i < columns; i++)
				{
					ret[i] = DBNull.Value;
				}
				return ret;
			}

			if (propertyDescriptors.Count == 0)  // Primitive type
				ret[0] = currentItem;
			else
			{
				for (int i = 0; i < propertyDescriptors.Count; i++)
				{
					ret[i] = propertyDescriptors[i].GetValue(currentItem);
				}
			}

			return ret;
		}

		private object[] ExtractRow(IListSource listSource)
		{
			return ExtractRow(listSource.GetList());
		}

		private object[] ExtractRow(IDataReader dataReader)
		{
			object[] ret = null;

			// Readers cannot seek, so the start is reached by reading and discarding position_
			// rows once. For example, Position = 3 discards three rows and returns the fourth; the
			// flag is then cleared so later calls read sequentially.
			if (setPosition_)
			{
				for (int i = 0; i < position_ && !endOfData_; i++)
					endOfData_ = !dataReader.Read();

				setPosition_ = false;
			}

			endOfData_ = !dataReader.Read();
			if (!endOfData_)
			{
				ret = new object[dataReader.FieldCount];
				// In this mode every column gets its provider-specific value, and the column info
				// collection is not consulted.
				if (forceProviderSpecificValues_)
				{
					((System.Data.Common.DbDataReader)dataReader).GetProviderSpecificValues(ret);
					return ret;
				}

				// The loop count comes from the schema table, and each index also selects the
				// matching entry in the column info collection.
				for (int i = 0; i < dataReader.GetSchemaTable().Rows.Count; i++)
				{
					// Supported columns take the reader's standard value without further handling.
					if (ColumnInfoCollection_[i].Supported)
					{
						ret[i] = dataReader.GetValue(i);
						continue;
					}

					if (dataReader.IsDBNull(i))
					{
						ret[i] = DBNull.Value;
						continue;
					}

                    // IF type is BLOB or BINARY
                    if (ColumnInfoCollection_[i].FetchType == ReaderReturnType.ByteArray)
                    {
                        // Binary data is copied in 100-byte chunks until GetBytes returns 0, so
                        // the total length need not be known in advance.
                        MemoryStream ms = new MemoryStream();
                        byte[] buff = new byte[100];
                        long offset = 0;

                        while (true)
                        {
                            int readed = (int)dataReader.GetBytes(i, offset, buff, 0, 100);
                            if (readed == 0)
                                break;
                            offset += readed;
                            ms.Write(buff, 0, readed);
                        }

                        ret[i] = ms.ToArray();
                        continue;
                    }
                    else if (ColumnInfoCollection_[i].FetchType == ReaderReturnType.ProviderObject)
                    {
                        // Provider objects and strings need a DbDataReader; for other readers
                        // these branches fall through to GetValue below.
                        DbDataReader db_reader;
                        if ((db_reader = dataReader as DbDataReader) != null)
                        {
                            ret[i] = db_reader.GetProviderSpecificValue(i);
                            continue;
                        }
                    }
                    else if (ColumnInfoCollection_[i].FetchType == ReaderReturnType.String)
                    {
                        DbDataReader db_reader;
                        if ((db_reader = dataReader as DbDataReader) != null)
                        {
                            object converted = db_reader.GetProviderSpecificValue(i);
                            // A null provider value becomes DBNull; any other value becomes its
                            // ToString text.
                            if (Devart.Shell.Common.Utils.MiscUtils.IsNull(converted))
                                ret[i] = DBNull.Value;
                            else
                                ret[i] = converted.ToString();
                            continue;
                        }
                    }

					ret[i] = dataReader.GetValue(i);
				}
			}
			return ret;
		}

		private object[] ExtractRow(IDbCommand dbCommand)
		{
			// The command runs only once; later calls read further rows from the same reader,
			// which Dispose closes.
			if (dataReader_ == null)     // execute single time
				dataReader_ = dbCommand.ExecuteReader();

			return ExtractRow(dataReader_);
		}

		#endregion

		internal static int dg(int n)
		{
			if (n > 1)
				return dg(n - 1) + dg(n - 2);
			else
				return 1;
		}
	}
}
