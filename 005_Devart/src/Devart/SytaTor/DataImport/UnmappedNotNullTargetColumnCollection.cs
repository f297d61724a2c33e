/*
 * Tracks target columns that require data but have no active mapping. Fill rebuilds the list from
 * a table and a column map, and Load appends entries read from XML. Refill later binds entries to
 * the current table or drops them. Get and Contains match entries by column reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Interfaces;

namespace Devart.SytaTor.DataImport
{
	internal class UnmappedNotNullTargetColumnCollection : IReadOnlyCollection<UnmappedNotNullTargetColumn>, ICloneable
	{
		private readonly List<UnmappedNotNullTargetColumn> items = new List<UnmappedNotNullTargetColumn>();

		public int Count
		{
			get { return items.Count; }
		}

		public void Fill(TargetDataTable table, ColumnMap columnMap)
		{
			items.Clear();
			for (int i = 0; i < table.Columns.Count; i++)
			{
				var targetColumn = (DbColumn)table.Columns[i];
				// For example, with three columns where only index 1 is required and its mapping
				// is absent or not Mapped, exactly one entry is added.
				if (targetColumn.DataRequired)
				{
					ColumnMapping mapping = columnMap.GetByTarget(i);
					if (mapping == null || !mapping.Mapped)
					{
						items.Add(new UnmappedNotNullTargetColumn(targetColumn));
					}
				}
			}
		}

		public void Refill(TargetDataTable table)
		{
			// The loop walks backwards so that RemoveAt does not shift entries that have not been
			// visited yet.
			for (int i = items.Count - 1; i >= 0; i--)
			{
				UnmappedNotNullTargetColumn unmappedNotNullTargetColumn = items[i];
				// An entry without a column object is bound by ColumnName. If the table has no
				// such column, the entry is dropped.
				if (unmappedNotNullTargetColumn.Column == null)
				{
					unmappedNotNullTargetColumn.Column = table.Columns[unmappedNotNullTargetColumn.ColumnName];
					if (unmappedNotNullTargetColumn.Column == null)
						items.RemoveAt(i);
					continue;
				}

				if (table.Columns.IndexOf(unmappedNotNullTargetColumn.Column) == -1)
					items.RemoveAt(i);
			}
		}

		public void Reset()
		{
			items.Clear();
		}

		public bool Contains(IDbColumn column)
		{
			return Get(column) != null;
		}

		public UnmappedNotNullTargetColumn Get(IDbColumn column)
		{
			foreach (UnmappedNotNullTargetColumn unmappedNotNullTargetColumn in items)
			{
				// This is a reference comparison, so a different column object with the same name
				// does not match.
				if (unmappedNotNullTargetColumn.Column == column)
					return unmappedNotNullTargetColumn;
			}
			return null;
		}

		public IEnumerator<UnmappedNotNullTargetColumn> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		internal void Load(XmlTextReader reader, int version)
		{
			// Entries are appended without clearing the list. Each element's parts must come in
			// this order: the constructor argument, then DefaultValue, then DateTimeFormat.
			while (reader.Name == "UnmappedColumn")
			{
				reader.Read();
				UnmappedNotNullTargetColumn unmappedNotNullTargetColumn = new UnmappedNotNullTargetColumn(Extensions.ReadMappingElementPart(reader));
				unmappedNotNullTargetColumn.DefaultValue = Extensions.ReadMappingElementPart(reader);
				unmappedNotNullTargetColumn.DateTimeFormat = Extensions.ReadMappingElementPart(reader);
				items.Add(unmappedNotNullTargetColumn);
				reader.Read();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public object Clone()
		{
			UnmappedNotNullTargetColumnCollection unmappedNotNullTargetColumnCollection = new UnmappedNotNullTargetColumnCollection();
			for (int i = 0; i < items.Count; i++)
			{
				// Each entry is added through its own Clone rather than the same instance being
				// shared.
				unmappedNotNullTargetColumnCollection.items.Add((UnmappedNotNullTargetColumn)items[i].Clone());
			}
			return unmappedNotNullTargetColumnCollection;
		}
	}
}
