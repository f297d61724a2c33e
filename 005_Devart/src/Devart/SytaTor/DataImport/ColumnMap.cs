/*
 * Keeps the list of source-to-target column mappings for one import and keeps it consistent as the
 * source schema or target table changes. Map builds mappings either by matching source captions to
 * target column names or, when nothing matches, by position. The Remap overloads and MoveColumn
 * change mappings through SetTarget, which finds mappings with GetByTarget and FindBySource. Most
 * of these changes are followed by refilling the collection of unmapped not-null target columns.
 * Load marks the map as a template, so the next Map call re-resolves the stored target names
 * through the parameterless Remap instead of rebuilding the map; Save writes the same fields in
 * the order Load reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Devart.SytaTor.DbObjects;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Each mapping carries both index pairs and the resolved target column. The lookups below scan
	/// the list linearly and take the first match, so at most one mapping per target index is
	/// expected.
	/// </summary>
	internal class ColumnMap : IReadOnlyCollection<ColumnMapping>, ICloneable
	{
		#region Fields

		/// <summary>
		/// Target columns that are left without a mapping; Fill or Refill recompute it after the
		/// mapping operations that change it.
		/// </summary>
		private UnmappedNotNullTargetColumnCollection unmappedTargetColumnCollection;

		private List<ColumnMapping> list;
		private SourceDataSchema sourceSchema;
		private TargetDataTable targetTable;
		/// <summary>
		/// Set after a parameterless Remap completes and cleared by Invalidate. While it is set,
		/// further parameterless Remap calls return false at once.
		/// </summary>
		private bool remapNeeded;
		/// <summary>
		/// Format version of the loaded mapping. Values up to 3 make Remap run stored target names
		/// through the name converter before comparing them.
		/// </summary>
		private int version;
		/// <summary>
		/// True right after Load, until Remap or Clear runs. While true, Map re-resolves the loaded
		/// mappings instead of discarding them.
		/// </summary>
		private bool template;

		#endregion

		#region Constructors

		public ColumnMap(SourceDataSchema sourceSchema, TargetDataTable targetTable)
		{
			this.sourceSchema = sourceSchema;
			this.targetTable = targetTable;
			Version = 4;

			unmappedTargetColumnCollection = new UnmappedNotNullTargetColumnCollection();
			this.list = new List<ColumnMapping>();
		}

		#endregion Constructors

		#region Properties

		public int Version
		{
			get => version;
			private set => version = value;
		}

		public bool Template
		{
			get => template;
			private set => template = value;
		}

		public bool HasKeyColumns
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					if (list[i].IsKey)
						return true;
				}
				return false;
			}
		}

		public UnmappedNotNullTargetColumnCollection UnmappedNotNullTargetColumns => unmappedTargetColumnCollection;

		#endregion Properties

		#region Methods

		#region IReadOnlyCollection<T>

		public int Count => list.Count;

		/// <summary>
		/// Mapped columns plus unmapped not-null target columns, for example 5 mappings and 2
		/// unmapped columns give 7.
		/// </summary>
		public int TotalCount => list.Count + unmappedTargetColumnCollection.Count;

		public void Clear()
		{
			list.Clear();
			unmappedTargetColumnCollection.Reset();
			Version = 4;
			Template = false;
			Invalidate();
		}

		public void Invalidate()
		{
			remapNeeded = false;
		}

		/// <summary>
		/// A loaded template survives Reset and only becomes ready to be remapped again; any other
		/// map is emptied.
		/// </summary>
		public void Reset()
		{
			Invalidate();
			if (!Template)
				Clear();
		}

		#endregion IReadOnlyCollection<T>

		/// <summary>
		/// Name matching compares each source caption to every target name, ignoring case under the
		/// current culture, and the first target hit wins. Each source column therefore gets at
		/// most one mapping.
		/// </summary>
		public void Map()
		{
			if (Template)
			{
				Remap();
				return;
			}

			list.Clear();

			if (sourceSchema.DataAdapter.HasRealColumnNames)
			{
				for (int i = 0; i < sourceSchema.Columns.Count; i++)
				{
					SourceColumnInfo sci = sourceSchema.Columns[i];
					for (int j = 0; j < targetTable.Columns.Count; j++)
					{
						DbColumn column = (DbColumn) targetTable.Columns[j];
						if (string.Compare(sci.Caption, column.Name, StringComparison.CurrentCultureIgnoreCase) == 0)
						{
							ColumnMapping colmap = InitTargetColumn(sci, column);
							colmap.SourceColumnIndex = i;
							colmap.TargetColumnIndex = j;

							list.Add(colmap);
							break;
						}
					}
				}
			}

			// if we haven't matched any of the columns, map them sequentially, one to one

			if (Count == 0)
			{
				// Positional fallback: 5 source and 3 target columns give mappings 0→0, 1→1 and
				// 2→2, and the extra source columns stay unmapped.
				for (int i = 0; i < Math.Min(sourceSchema.Columns.Count, targetTable.Columns.Count); i++)
				{
					ColumnMapping colmap = InitTargetColumn(sourceSchema.Columns[i], (DbColumn) targetTable.Columns[i]);
					colmap.SourceColumnIndex = colmap.TargetColumnIndex = i;
					list.Add(colmap);
				}
			}

			UnmappedNotNullTargetColumns.Fill(targetTable, this);

			// Column names are clipped only for a table that does not yet exist in the database.
			if (targetTable.ExistInDatabase == false)
				targetTable.ClipColumnNames();
		}

		/// <summary>
		/// Re-resolves loaded or stale mappings against the current target table and returns true
		/// when any mapping was dropped. A mapping whose index is out of range is removed. One
		/// without a name is re-applied by index. One with a name is looked up by ordinal
		/// comparison against the converted target names, and it is removed if no target matches or
		/// if the mapping is not Mapped afterwards.
		/// </summary>
		public bool Remap()
		{
			if (remapNeeded || targetTable == null)
				return false;

			int previousCount = list.Count;

			// Walks backwards so RemoveAt does not shift items that are still to be visited.
			for (int i = list.Count - 1; i >= 0; --i)
			{
				ColumnMapping item = list[i];

				if (item.TargetColumnIndex >= targetTable.Columns.Count)
				{
					list.RemoveAt(i);
				}
				else if (string.IsNullOrEmpty(item.TargetColumnName))
				{
					SetTarget(item.SourceColumnIndex, item.TargetColumnIndex);
				}
				else
				{
					bool found = false;

					for (int j = 0; j < targetTable.Columns.Count; j++)
					{
						string name;
						if (Version <= 3)
							name = targetTable.NameConverter.Validate(item.TargetColumnName, ValidateOptions.NotDecorateBracket);
						else
							name = item.TargetColumnName;

						var tableName = targetTable.NameConverter.Validate(targetTable.Columns[j].Name, ValidateOptions.NotDecorateBracket);
						if (string.Equals(name, tableName, StringComparison.Ordinal))
						{
							// Clearing the resolved column makes SetTarget fetch the column again
							// at its new index j.
							item.TargetColumn = null;
							item.TargetColumnIndex = j;
							SetTarget(item.SourceColumnIndex, item.TargetColumnIndex);
							found = item.Mapped;
							break;
						}
					}

					if (!found)
						list.RemoveAt(i);
				}
			}

			unmappedTargetColumnCollection.Refill(targetTable);

			Template = false;

			// Blocks repeated parameterless remaps until Invalidate, Clear or Reset runs.
			remapNeeded = true;

			return previousCount != list.Count;
		}

		public void Remap(int sourceColumnIndex, int targetColumnIndex)
		{
			SetTarget(sourceColumnIndex, targetColumnIndex);
			unmappedTargetColumnCollection.Fill(targetTable, this);
		}

		/// <summary>
		/// Swaps the given mapping, in place, for a new one over another source column while
		/// keeping its target settings. The mapping must be an element of this map. The unmapped
		/// collection is not refilled here.
		/// </summary>
		public void Remap(ColumnMapping column, int sourceColumnIndex)
		{
			ColumnMapping tmp = new ColumnMapping(sourceSchema.Columns[sourceColumnIndex])
			{
				TargetColumn = column.TargetColumn,
				TargetColumnName = column.TargetColumnName,
				IsKey = column.IsKey,
				DefaultValue = column.DefaultValue,
				TargetColumnIndex = column.TargetColumnIndex,
				SourceColumnIndex = sourceColumnIndex
			};
			int columnIndex = list.IndexOf(column);
			list[columnIndex] = tmp;
		}

		/// <summary>
		/// Drops mappings whose target cannot take the chosen DML, using the provider's
		/// IDmlObjectHelper, and returns the dropped mappings. If no helper is registered, the map
		/// is left as it is and an empty sequence is returned.
		/// </summary>
		public IEnumerable<ColumnMapping> Remap(DmlType mode)
		{
			var serviceContainer = Shell.ServiceManager.GetContainer(targetTable.Provider);
			if(!serviceContainer.IsRegistered<IDmlObjectHelper>())
				return Enumerable.Empty<ColumnMapping>();
			IDmlObjectHelper helper = serviceContainer.Resolve<IDmlObjectHelper>();
			var removedColumns = new List<ColumnMapping>();
			for (int i = list.Count - 1; i >= 0; --i)
			{
				ColumnMapping item = list[i];
				if (mode == DmlType.Insert || mode == DmlType.InsertUpdate)
				{
					if (!helper.CanInsertInto(item.TargetColumn))
					{
						list.RemoveAt(i);
						removedColumns.Add(item);
						// Skips the update check so that an item is never added twice to the
						// removed list in the combined modes.
						continue;
					}
				}
				if (mode == DmlType.Update || mode == DmlType.UpdateInsert)
				{
					// Key columns are kept for updates even when the helper reports them as not
					// updatable.
					if (!item.IsKey && !helper.CanUpdateColumn(item.TargetColumn))
					{
						list.RemoveAt(i);
						removedColumns.Add(item);
					}
				}
			}
			if (removedColumns.Count > 0)
				unmappedTargetColumnCollection.Fill(targetTable, this);
			return removedColumns;
		}

		/// <summary>
		/// Each entry of ranges gives a source column's span, indexed by source column index. A
		/// mapping whose span has the same start and length as the deleted range is dropped.
		/// Otherwise the mapping's target is also assigned to any other index whose span is
		/// identical.
		/// </summary>
		public IEnumerable<ColumnMapping> Remap(Range deletedRange, List<Range> ranges)
		{
			var removedColumns = new List<ColumnMapping>();
			for (int i = 0; i < list.Count; i++)
			{
				ColumnMapping item = list[i];

				Range r = ranges[item.SourceColumnIndex];
				int sourceX = r.X1;
				int sourceLen = r.X2 - r.X1;

				if (deletedRange.X1 == sourceX && deletedRange.X2 - deletedRange.X1 == sourceLen)
				{
					// Decrementing i makes the loop revisit the slot that the next item shifts
					// into.
					list.RemoveAt(i--);
					removedColumns.Add(item);
				}
				else
				{
					for (int j = 0; j < ranges.Count; j++)
					{
						r = ranges[j];
						if (r.X1 == sourceX && r.X2 - r.X1 == sourceLen && item.SourceColumnIndex != j)
							SetTarget(j, item.TargetColumnIndex);
					}
				}
			}
			unmappedTargetColumnCollection.Fill(targetTable, this);
			return removedColumns;
		}

		/// <summary>
		/// Drops mappings whose source index lies outside 0 to totalColumnsCount - 1, for example
		/// index 4 when the count is 4. The unmapped collection is not refilled here.
		/// </summary>
		public void Remap(int totalColumnsCount)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				ColumnMapping columnMapping = list[i];
				if (columnMapping.SourceColumnIndex >= totalColumnsCount || columnMapping.SourceColumnIndex < 0)
					list.RemoveAt(i);
			}
		}

		/// <summary>
		/// Moves target column oldIndex to newIndex, or deletes it when newIndex is -1, and shifts
		/// the target indices of the other mappings to match. New targets are collected first and
		/// applied afterwards, so the scans read unchanged indices.
		/// </summary>
		public void MoveColumn(int oldIndex, int newIndex)
		{
			Dictionary<ColumnMapping, int> changedList = new Dictionary<ColumnMapping, int>();

			if (newIndex == -1)
			{
				if (targetTable.HasColumns)
					targetTable.Columns.RemoveAt(oldIndex);
				RemoveByTarget(oldIndex);
			}
			else
			{
				if (targetTable.HasColumns)
					targetTable.Columns.Move(oldIndex, newIndex);
				ColumnMapping thisColumn = GetByTarget(oldIndex);
				if (thisColumn != null)
					changedList.Add(thisColumn, newIndex);
			}

			if (newIndex < 0)
			{
				int tmp = Int32.MinValue;
				foreach (ColumnMapping cm in list)
				{
					if (cm.Mapped)
						tmp = Math.Max(cm.TargetColumnIndex, tmp);
				}
				// A deletion behaves like a move past the highest mapped target. With mapped
				// targets 0, 1, 3 and 4 and column 2 deleted, newIndex becomes 5, so 3 moves to 2
				// and 4 moves to 3.
				newIndex = tmp + 1;
			}

			// Moving 4 to 1 shifts the mappings at 1 to 3 up by one. Moving 1 to 3 shifts those at
			// 2 and 3 down by one. The moved mapping itself was already recorded with newIndex.
			if (newIndex < oldIndex)
			{
				foreach (ColumnMapping cm in list)
				{
					if (cm.Mapped && cm.TargetColumnIndex >= newIndex && cm.TargetColumnIndex < oldIndex)
						changedList.Add(cm, cm.TargetColumnIndex + 1);
				}
			}
			else
			{
				foreach (ColumnMapping cm in list)
				{
					if (cm.Mapped && cm.TargetColumnIndex > oldIndex && cm.TargetColumnIndex <= newIndex)
						changedList.Add(cm, cm.TargetColumnIndex - 1);
				}
			}

			foreach (KeyValuePair<ColumnMapping, int> pair in changedList)
				SetTarget(pair.Key.SourceColumnIndex, pair.Value);

			unmappedTargetColumnCollection.Fill(targetTable, this);
		}

		/// <summary>
		/// Prefers the mapping with both the source and the target index. Otherwise it returns the
		/// last mapping with the source index, or null if there is none.
		/// </summary>
		private ColumnMapping FindBySource(int sourceIndex, int targetIndex)
		{
			ColumnMapping found = null;
			foreach (ColumnMapping cm in list)
			{
				if (cm.SourceColumnIndex == sourceIndex)
				{
					found = cm;
					if (cm.TargetColumnIndex == targetIndex)
						return cm;
				}
			}
			return found;
		}

		public ColumnMapping GetByTarget(int targetColumnIndex)
		{
			foreach (ColumnMapping cm in list)
			{
				if (cm.TargetColumnIndex == targetColumnIndex)
					return cm;
			}
			return null;
		}

		/// <summary>
		/// Removes only the first mapping with that target index.
		/// </summary>
		public void RemoveByTarget(int targetColumnIndex)
		{
			for (int i = 0; i < Count; i++)
			{
				ColumnMapping cm = list[i];
				if (cm.TargetColumnIndex == targetColumnIndex)
				{
					list.RemoveAt(i);
					return;
				}
			}
		}

		#region .NET serialization

		/// <summary>
		/// Appends items in the fixed field order that Save writes. Each item starts with a fresh
		/// source column and no resolved target column. Setting Template makes the next Map resolve
		/// targets by the stored names. The UnmappedColumns section is optional.
		/// </summary>
		public void Load(System.Xml.XmlTextReader reader, int version)
		{
			Version = version;
			reader.Read();

			while (reader.Name == "ColumnMappingItem")
			{
				reader.Read();
				ColumnMapping item = new ColumnMapping(new SourceColumnInfo());
				// Indices are parsed with the invariant culture, to match the culture-independent
				// values that WriteValue produces.
				item.TargetColumnIndex = int.Parse(reader.ReadMappingElementPart(), CultureInfo.InvariantCulture);
				item.SourceColumnIndex = int.Parse(reader.ReadMappingElementPart(), CultureInfo.InvariantCulture);
				item.TargetColumnName = reader.ReadMappingElementPart();
				item.IsKey = bool.Parse(reader.ReadMappingElementPart());
				item.SourceColumn.NullValue = reader.ReadMappingElementPart();
				item.DefaultValue = reader.ReadMappingElementPart();
				item.SourceColumn.LeftQuoteString = reader.ReadMappingElementPart();
				item.SourceColumn.RightQuoteString = reader.ReadMappingElementPart();
				item.SourceColumn.DateTimeFormat = reader.ReadMappingElementPart();
				reader.Read();
				list.Add(item);
			}

			reader.Read();

			if (reader.Name == "UnmappedColumns")
			{
				reader.Read();
				unmappedTargetColumnCollection.Load(reader, version);
				reader.Read();
			}

			sourceSchema.Columns.Fill();
			Template = true;
		}

		/// <summary>
		/// Writes nothing when there are no mappings, so unmapped columns are not saved in that
		/// case either. The element order must stay in step with Load.
		/// </summary>
		public void Save(System.Xml.XmlTextWriter writer)
		{
			if (list.Count == 0)
				return;
			writer.WriteStartElement("ColumnMappings");
			{
				foreach (ColumnMapping item in list)
				{
					writer.WriteStartElement("ColumnMappingItem");
					writer.WriteStartElement("TargetColumnIndex");
					writer.WriteValue(item.TargetColumnIndex);
					writer.WriteEndElement();
					writer.WriteStartElement("SourceColumnIndex");
					writer.WriteValue(item.SourceColumnIndex);
					writer.WriteEndElement();
					writer.WriteStartElement("TargetColumnName");
					writer.WriteValue(item.TargetColumnName);
					writer.WriteEndElement();
					writer.WriteStartElement("IsKey");
					writer.WriteValue(item.IsKey);
					writer.WriteEndElement();
					writer.WriteStartElement("NullValue");
					writer.WriteValue(item.SourceColumn.NullValue);
					writer.WriteEndElement();
					writer.WriteStartElement("DefaultValue");
					writer.WriteValue(item.DefaultValue);
					writer.WriteEndElement();
					writer.WriteStartElement("LeftQuoteString");
					writer.WriteValue(item.SourceColumn.LeftQuoteString);
					writer.WriteEndElement();
					writer.WriteStartElement("RightQuoteString");
					writer.WriteValue(item.SourceColumn.RightQuoteString);
					writer.WriteEndElement();
					writer.WriteStartElement("DateTimeFormat");
					writer.WriteValue(item.SourceColumn.DateTimeFormat);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();

			if (unmappedTargetColumnCollection.Count == 0)
				return;
			writer.WriteStartElement("UnmappedColumns");
			foreach (UnmappedNotNullTargetColumn item in unmappedTargetColumnCollection)
			{
				writer.WriteStartElement("UnmappedColumn");
				writer.WriteStartElement("ColumnName");
				writer.WriteValue(item.ColumnName);
				writer.WriteEndElement();
				writer.WriteStartElement("DefaultValue");
				writer.WriteValue(item.DefaultValue);
				writer.WriteEndElement();
				writer.WriteStartElement("DateTimeFormat");
				writer.WriteValue(item.DateTimeFormat);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		#endregion .NET serialization

		#region Helper methods

		/// <summary>
		/// Assigns a source column to a target index. A negative source index removes the target's
		/// mapping. If the target is free, the source's existing mapping is moved there, or a new
		/// mapping is created. If the target is taken, the source's other mapping takes over the
		/// target's settings and the occupant is removed. If the source has no mapping, the
		/// occupant is replaced in place by a new mapping over that source.
		/// </summary>
		private void SetTarget(int sourceColumnIndex, int targetColumnIndex)
		{
			if (sourceColumnIndex < 0)
			{
				RemoveByTarget(targetColumnIndex);
				return;
			}

			ColumnMapping targetColumn = GetByTarget(targetColumnIndex);

			if (targetColumn == null)
			{
				ColumnMapping existMapping = FindBySource(sourceColumnIndex, targetColumnIndex);
				DbColumn databaseColumn = (DbColumn) targetTable.Columns[targetColumnIndex];

				if (existMapping == null)
				{
					targetColumn = InitTargetColumn(sourceSchema.Columns[sourceColumnIndex], databaseColumn);
					targetColumn.SourceColumnIndex = sourceColumnIndex;
					targetColumn.TargetColumnIndex = targetColumnIndex;
					list.Add(targetColumn);
					return;
				}

				existMapping.TargetColumn = databaseColumn;
				existMapping.TargetColumnName = targetTable.NameConverter.Validate(databaseColumn.Name, ValidateOptions.NotDecorateBracket);
				if (string.IsNullOrEmpty(existMapping.DefaultValue))
					existMapping.DefaultValue = databaseColumn.DefaultValue;
				// IsKey is only ever set to true here, so a key flag stays on when a mapping is
				// moved to a non-primary column.
				if (databaseColumn.IsPrimary)
					existMapping.IsKey = databaseColumn.IsPrimary;

				existMapping.TargetColumnIndex = targetColumnIndex;
			}
			else
			{
				ColumnMapping existMapping = FindBySource(sourceColumnIndex, targetColumnIndex);

				if (existMapping != null && existMapping != targetColumn)
					RemoveByTarget(targetColumnIndex);

				// The target column is resolved lazily, for example after Remap has cleared it.
				if (targetColumn.TargetColumn == null)
				{
					DbColumn databaseColumn = (DbColumn) targetTable.Columns[targetColumn.TargetColumnIndex];
					targetColumn.TargetColumn = databaseColumn;
					targetColumn.TargetColumnName = targetTable.NameConverter.Validate(databaseColumn.Name, ValidateOptions.NotDecorateBracket);
					if (databaseColumn.IsPrimary)
						targetColumn.IsKey = databaseColumn.IsPrimary;
					if (string.IsNullOrEmpty(targetColumn.DefaultValue))
						targetColumn.DefaultValue = databaseColumn.DefaultValue;
				}

				if (existMapping == null)
				{
					ColumnMapping tmp = new ColumnMapping(sourceSchema.Columns[sourceColumnIndex]);
					tmp.TargetColumn = targetColumn.TargetColumn;
					tmp.TargetColumnName = targetColumn.TargetColumnName;
					tmp.IsKey = targetColumn.IsKey;
					tmp.DefaultValue = targetColumn.DefaultValue;
					tmp.TargetColumnIndex = targetColumnIndex;
					tmp.SourceColumnIndex = sourceColumnIndex;
					int columnIndex = list.IndexOf(targetColumn);
					list.RemoveAt(columnIndex);
					// Reusing the slot of the old occupant keeps the list order unchanged.
					list.Insert(columnIndex, tmp);
				}
				else
				{
					existMapping.TargetColumn = targetColumn.TargetColumn;
					existMapping.TargetColumnName = targetColumn.TargetColumnName;
					existMapping.IsKey = targetColumn.IsKey;
					existMapping.DefaultValue = targetColumn.DefaultValue;
					existMapping.TargetColumnIndex = targetColumnIndex;
				}
			}
		}

		/// <summary>
		/// Source and target indices are left for the caller to set.
		/// </summary>
		private ColumnMapping InitTargetColumn(SourceColumnInfo sourceColumn, DbColumn targetColumn)
		{
			return new ColumnMapping(sourceColumn)
				   {
						TargetColumn = targetColumn,
						TargetColumnName = targetTable.NameConverter.Validate(targetColumn.Name, ValidateOptions.NotDecorateBracket),
						IsKey = targetColumn.IsPrimary
				   };
		}

		#endregion Helper methods

		#region ICloneable

		/// <summary>
		/// Mappings and the unmapped collection are copied through their own Clone methods.
		/// Template and remapNeeded are not copied, so the copy starts with both false.
		/// </summary>
		public object Clone()
		{
			ColumnMap copy = new ColumnMap(sourceSchema, targetTable);

			copy.Version = Version;

			for (int i = 0; i < list.Count; i++)
			{
				copy.list.Add((ColumnMapping) list[i].Clone());
			}

			copy.unmappedTargetColumnCollection = (UnmappedNotNullTargetColumnCollection) unmappedTargetColumnCollection.Clone();

			return copy;
		}

		#endregion ICloneable

		#region IEnumerable<ColumnMapping>

		public IEnumerator<ColumnMapping> GetEnumerator()
		{
			return list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion IEnumerable<ColumnMapping>

		#endregion Methods
	}
}
