/*
 * Answers questions about a table's columns and returns filtered column lists for CRUD script
 * generation. A column counts as generated-always when its GeneratedAsRow is anything other than
 * TemporalColumnType.None. Every method casts each column to SqlColumnModel, so the table must
 * hold only SQL Server column models or an InvalidCastException is thrown. The three list methods
 * build a lazy LINQ query, then either return it unchanged or sort it through OrderByName.
 */
namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    using Devart.SytaTor;
    using Devart.SytaTor.DbObjectModels;
    using Devart.SytaTor.DbObjectModels.SqlServer;
    using System.Collections.Generic;
    using System.Linq;
    
    
    public static class TableModelExtension
    {
        
        /// <summary>
        /// Returns true when no column can take a written value, meaning each column is
        /// auto-increment or generated-always. An empty table also yields true because the loop
        /// never runs.
        /// </summary>
        public static bool HasOnlyAutoIncrementOrGeneratedAlwaysColumns(this ITableModel model)
        {
            foreach (IColumnModel column in model.Columns)
            {
                SqlColumnModel sqlColumn = ((SqlColumnModel)(column));
                if (((sqlColumn.IsAutoIncrement == false) 
                            && (sqlColumn.GeneratedAsRow == TemporalColumnType.None)))
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Stops at the first generated-always column. An empty table yields false.
        /// </summary>
        public static bool HasGeneratedAlwaysColumns(this ITableModel model)
        {
            foreach (IColumnModel column in model.Columns)
            {
                if ((((SqlColumnModel)(column)).GeneratedAsRow != TemporalColumnType.None))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Applies the same test as HasOnlyAutoIncrementOrGeneratedAlwaysColumns, with primary keys
        /// in place of auto-increment columns. It is also true for an empty table.
        /// </summary>
        public static bool HasOnlyPrimaryKeyOrGeneratedAlwaysColumns(this ITableModel model)
        {
            foreach (IColumnModel column in model.Columns)
            {
                SqlColumnModel sqlColumn = ((SqlColumnModel)(column));
                if (((sqlColumn.IsPrimary == false) 
                            && (sqlColumn.GeneratedAsRow == TemporalColumnType.None)))
                {
                    return false;
                }
            }
            return true;
        }
        
        public static IEnumerable<IColumnModel> GetColumnsExceptPrimaryKeysAndGeneratedAlways(this ITableModel model, ColumnsOrder order)
        {
            // The query runs only when the caller enumerates the result, so a failed cast surfaces
            // at that point rather than here.
            IEnumerable<IColumnModel> responce = model.Columns.Select(column => new { First = column, Second = ((SqlColumnModel)(column)) }).Where(pair => ((pair.First.IsPrimary == false) 
                        && (pair.Second.GeneratedAsRow == TemporalColumnType.None))).Select(pair => pair.First);
            switch (order)
            {
                case ColumnsOrder.Original:
                    return responce;
                case ColumnsOrder.Alphabetically:
                    return OrderByName(responce);
            }
            // Reached only for an order value outside the two handled cases, before the query is
            // ever enumerated.
            throw new System.InvalidOperationException("Unknown the order of columns.");
        }
        
        public static IEnumerable<IColumnModel> GetColumnsExceptAutoIncrementAndGeneratedAlways(this ITableModel model, ColumnsOrder order)
        {
            // Keeps primary-key columns as long as they are neither auto-increment nor
            // generated-always.
            IEnumerable<IColumnModel> responce = model.Columns.Select(column => new { First = column, Second = ((SqlColumnModel)(column)) }).Where(pair => ((pair.Second.IsAutoIncrement == false) 
                        && (pair.Second.GeneratedAsRow == TemporalColumnType.None))).Select(pair => pair.First);
            switch (order)
            {
                case ColumnsOrder.Original:
                    return responce;
                case ColumnsOrder.Alphabetically:
                    return OrderByName(responce);
            }
            throw new System.InvalidOperationException("Unknown the order of columns.");
        }
        
        public static IEnumerable<IColumnModel> GetColumnsExceptGeneratedAlways(this ITableModel model, ColumnsOrder order)
        {
            // Keeps both key and auto-increment columns and drops only generated-always ones.
            IEnumerable<IColumnModel> responce = model.Columns.Select(column => new { First = column, Second = ((SqlColumnModel)(column)) }).Where(pair => (pair.Second.GeneratedAsRow == TemporalColumnType.None)).Select(pair => pair.First);
            switch (order)
            {
                case ColumnsOrder.Original:
                    return responce;
                case ColumnsOrder.Alphabetically:
                    return OrderByName(responce);
            }
            throw new System.InvalidOperationException("Unknown the order of columns.");
        }
        
        private static IEnumerable<IColumnModel> OrderByName(this IEnumerable<IColumnModel> columns)
        {
            // Ordinal comparison sorts by character code, so "Zeta" comes before "alpha" and the
            // result does not depend on the current culture.
            return columns.OrderBy(o => o.Name, System.StringComparer.Ordinal);
        }
    }
}
