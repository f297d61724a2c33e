/*
 * Holds the descriptions of an import's source columns. LoadFromTable builds them from a schema
 * table's rows, copying the column name and the import options' null value, separators and boolean
 * words, plus the quote character for text formats. LoadFromMappings replaces the list with the
 * source columns held by the import's mappings, which is how ReadXml restores them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.SqlTypes;
using Devart.SytaTor;
using System.ComponentModel;
using System.Data.Common;

namespace DataImportWizards
{
    using Devart.SytaTor.DataImport;

    internal class SourceColumnCollection : IReadOnlyCollection<SourceColumnInfo>, ICloneable
    {
        private Import import;

        private List<SourceColumnInfo> columns;
        internal SourceColumnCollection(Import import)
        {
            this.import = import;
            columns = new List<SourceColumnInfo>();
        }

        public int Count
        {
            get { return columns.Count; }
        }

        public SourceColumnInfo GetColumn(int index)
        {
            return columns[index];
        }

        internal void LoadFromTable(ImportSourceTable schemaTable, DataImportOptions options)
        {
            TextImportOptions textOptions = options as TextImportOptions;
            // With mappings from XML, existing columns keep their loaded settings and only take
            // names and boolean words from the schema. Extra rows are appended, and surplus
            // columns stay in place.
            if (import.GetColumnMappings().IsLoadedFromXml())
            {
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    DataRow schemaRow = schemaTable.Rows[i];
                    if (i < columns.Count)
                    {
                        SourceColumnInfo bindingItem = columns[i];
                        bindingItem.Caption = schemaRow.Field<string>(SchemaTableColumn.ColumnName);
                        bindingItem.Name = schemaRow.Field<string>(SchemaTableColumn.ColumnName);
                        // The Boolean option is used only when it splits on ';' into exactly two
                        // parts, e.g. "Yes;No" gives true "Yes" and false "No".
                        string[] booleanValues = options.Boolean.Split(';');
                        if (booleanValues.Length == 2)
                        {
                            bindingItem.BooleanTrue = booleanValues[0];
                            bindingItem.BooleanFalse = booleanValues[1];
                        }
                    }
                    else
                        columns.Add(Create(options, textOptions, schemaRow));
                }
            }
            else
            {
                // Otherwise the list is rebuilt from scratch.
                ClearColumns();
                foreach (DataRow row in schemaTable.Rows)
                    columns.Add(Create(options, textOptions, row));
            }
        }

        internal void LoadFromMappings()
        {
            ClearColumns();

            // Columns follow mapping order, so position i matches the i-th mapping rather than its
            // SourceColumnIndex.
            foreach (ColumnMapping bindingItem in import.GetColumnMappings())
                columns.Add(bindingItem.SourceColumn);
        }

        internal void ClearColumns()
        {
            columns.Clear();
        }

        public object Clone()
        {
            var clone = new SourceColumnCollection(this.import);
            // Each column is cloned, while the import reference is shared.
            for (int i = 0; i < columns.Count; i++)
                clone.columns.Add((SourceColumnInfo)columns[i].Clone());

            return clone;
        }

        public IEnumerator<SourceColumnInfo> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        private static SourceColumnInfo Create(DataImportOptions options, TextImportOptions textOptions, DataRow schemaRow)
        {
            var columnInfo = new SourceColumnInfo() {
                Caption = schemaRow.Field<string>(SchemaTableColumn.ColumnName),
                Name = schemaRow.Field<string>(SchemaTableColumn.ColumnName),
                NullValue = options.NullValue,
                DecimalSeparator = options.DecimalSeparator,
                ThousandSeparator = options.ThousandSeparator
            };
            string[] booleanValues = options.Boolean.Split(';');
            if (booleanValues.Length == 2) {
                columnInfo.BooleanTrue = booleanValues[0];
                columnInfo.BooleanFalse = booleanValues[1];
            }
            
            // Only text formats get quote strings, and only when none is set yet. Both sides get
            // the quote character converted with the invariant culture.
            if (textOptions != null && string.IsNullOrEmpty(columnInfo.LeftQuoteString))
            {
                CharConverter conv = new CharConverter();
                columnInfo.LeftQuoteString =
                    columnInfo.RightQuoteString = conv.ConvertToInvariantString(textOptions.QuoteChar);
            }
            return columnInfo;
        }
    }
}
