/*
 * Tracks required target columns that have no mapped source column, each with a user-supplied
 * default. FillFromMappings rebuilds the list from a table schema and its mappings. RefreshColumns
 * reconciles the entries against a possibly changed schema, including entries loaded by
 * ReadFromXml with only a name. Lookups match the column object by reference, and Clone copies
 * each entry.
 */
using System.Collections.Generic;
using System.Xml;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;


namespace DataImportWizards
{
    class UnmappedNotNullColumnList : IReadOnlyCollection<UnmappedNotNullTargetColumn>, System.ICloneable
    {
        public int Count
        {
            get
            {
                return columns.Count;
            }
        }

        /// <summary>
        /// Schema position i is paired with the mapping whose target index is i, so the mappings
        /// must follow the schema's column order. The cast assumes concrete DbColumn objects. A
        /// required column with no mapping, or with an unmapped one, is listed with an empty
        /// default.
        /// </summary>
        public void FillFromMappings(ImportTargetTable schema, ColumnMappingCollection columnMappings)
        {
            columns.Clear();
            for (int i = 0; i < schema.Columns.Count; i++)
            {
                Devart.SytaTor.DbObjects.DbColumn column = (Devart.SytaTor.DbObjects.DbColumn)schema.Columns[i];
                if (column.DataRequired)
                {
                    Devart.SytaTor.DataImport.ColumnMapping cm = columnMappings.FindByTargetIndex(i);
                    if (cm == null || !cm.Mapped)
                        columns.Add(new UnmappedNotNullTargetColumn(column));
                }
            }
        }

        public void RefreshColumns(ImportTargetTable schema)
        {
            // Runs backwards so that RemoveAt does not shift entries that are still to be visited.
            for (int i = columns.Count - 1; i >= 0; i--)
            {
                UnmappedNotNullTargetColumn columnInfo = columns[i];
                // Entries without a column object are resolved by name and dropped when the schema
                // has no such column. Entries that have one are kept only while that object is
                // still in the schema.
                if (columnInfo.Column == null)
                {
                    // schema was changed since last import (column mapping was deleted because it has been renamed or its type has been changed)
                    columnInfo.Column = schema.Columns[columnInfo.ColumnName];
                    if (columnInfo.Column == null)
                        columns.RemoveAt(i);
                }
                else if (schema.Columns.IndexOf(columnInfo.Column) == -1)
                {
                    // schema was changed since last import 
                    columns.RemoveAt(i);
                }
            }
        }

        public void Clear()
        {
            columns.Clear();
        }

        #region IReadOnlyCollection<...> Members

        public bool Contains(IDbColumn column)
        {
            return FindByColumn(column) != null;
        }

        public UnmappedNotNullTargetColumn FindByColumn(IDbColumn column)
        {
            // A linear search by reference, since == on an interface type compares references. An
            // equal-looking column from another schema object does not match.
            foreach (UnmappedNotNullTargetColumn columnInfo in columns)
            {
                if (columnInfo.Column == column)
                    return columnInfo;
            }
            return null;
        }

        #endregion

        #region IEnumerable<...> Members

        public IEnumerator<UnmappedNotNullTargetColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        #endregion

        internal void ReadFromXml(XmlTextReader reader, int version)
        {
            // Consumes consecutive UnmappedColumn elements. Each holds three parts read in order:
            // column name, default value and date/time format. The entries get no column object,
            // so RefreshColumns must resolve them by name before lookups by column can find them.
            while (reader.Name == "UnmappedColumn")
            {
                reader.Read();
                UnmappedNotNullTargetColumn columnInfo = new UnmappedNotNullTargetColumn(Extensions.ReadMappingElementPart(reader));
                columnInfo.DefaultValue = Extensions.ReadMappingElementPart(reader);
                columnInfo.DateTimeFormat = Extensions.ReadMappingElementPart(reader);
                columns.Add(columnInfo);
                reader.Read();
            }
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Entries are cloned individually, but each clone still refers to the same column
            // object as its original.
            UnmappedNotNullColumnList newObject = new UnmappedNotNullColumnList();
            for (int i = 0; i < columns.Count; i++)
            {
                newObject.columns.Add((UnmappedNotNullTargetColumn)columns[i].Clone());
            }
            return newObject;
        }

        #endregion

        private List<UnmappedNotNullTargetColumn> columns = new List<UnmappedNotNullTargetColumn>();
    }
}
