/*
 * Plain holders for a table's description: a TableDefinition pairs a TableIdentifier (database,
 * schema and name) with a list of ColumnDefinition entries (column and type name) and a text. Each
 * value is set once in a constructor and afterwards only read through get-only properties; the
 * column list is kept as the reference passed in, so changes its owner makes to that list show
 * through Columns.
 */
using System.Collections.Generic;

namespace Devart.SytaTor
{
    internal class TableDefinition
    {
        private TableIdentifier table;
        private IList<ColumnDefinition> columns;
        private string text;
        /// <summary>
        /// No argument is checked, so a null table, column list or text is stored and returned as
        /// given.
        /// </summary>
        public TableDefinition(TableIdentifier table, IList<ColumnDefinition> columns, string text)
        {
            this.table = table;
            this.columns = columns;
            this.text = text;
        }
        public TableIdentifier Table
        {
            get { return table; }
        }
        public IList<ColumnDefinition> Columns
        {
            get { return columns; }
        }
        public string Text
        {
            get { return text; }
        }
    }
    internal class TableIdentifier {
        private string database;
        private string schema;
        private string name;
        public TableIdentifier(string database, string schema, string name) {
            this.database = database;
            this.schema = schema;
            this.name = name;
        }
        public string Database {
            get { return database; }
        }
        public string Schema {
            get { return schema; }
        }
        public string Name {
            get { return name; }
        }
    }
    internal class ColumnDefinition {
        private string columnName;
        private string typeName;
        public ColumnDefinition(string columnName, string typeName) {
            this.columnName = columnName;
            this.typeName = typeName;
        }
        public string ColumnName {
            get {
                return columnName;
            }
        }
        public string TypeName {
            get {
                return typeName;
            }
        }
    }
}
