/*
 * Turns database column metadata and row arrays into the DmlParameters and DmlColumnInfo lists
 * that DmlGenerator consumes. CreateDmlColumns pairs columns with mappedColumns by index, and
 * isSource decides which side supplies the name and the type. UpdateValues then transposes the row
 * arrays into per-column Values lists. The name converter is resolved once in the constructor, and
 * the virtual hooks FormColumnType and ProcessValue let subclasses change the resulting column
 * types and values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor.DbObjects;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers
{
    public class DmlGeneratorHelper : IDmlGeneratorHelper
    {
        private IIocContainer container;

        private ISchemaObjectNameConverter nameConverter;
        
        private IServerInformation serverInformation;

        public DmlGeneratorHelper(IIocContainer container)
        {
            this.container = container;
            // Unlike DmlGenerator, this constructor dereferences the container, so it requires a
            // non-null container.
            this.nameConverter = container.Resolve<ISchemaObjectNameConverter>();
        }

        public DmlParameters CreateDmlParameters(IDbObject table, bool isUseFullName = true)
        {
            DmlParameters dmlParams = this.container.Resolve<DmlParameters>();
            // With isUseFullName false, the short table name is passed through the name converter
            // instead of using FullName.
            dmlParams.ObjectFullName = isUseFullName ? table.FullName : nameConverter.Validate(table.Name, ValidateOptions.NoneValidateOption);
            // A count of 0 can never equal a non-empty column count, so an INSERT generated with
            // these parameters always lists its columns instead of using "*".
            dmlParams.ObjectColumnsCount = 0;
            dmlParams.ServerInformation = table.ServerInformation;

            return dmlParams;
        }

        public IServerInformation ServerInformation
        {
            get
            {
                return serverInformation;
            }
            set
            {
                serverInformation = value;
            }
        }

        protected ISchemaObjectNameConverter NameConverter
        {
            get
            {
                return nameConverter;
            }
        }

        public IList<DmlColumnInfo> CreateDmlColumns(bool isSource, IList<IDbColumn> columns, IList<IDbColumn> mappedColumns,
            IList<object[]> values, bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options)
        {
            IList<DmlColumnInfo> dmlColumns;
            if (values == null)
            {
                values = new List<object[]>();
            }

            // The two lists are paired by index, so they must have the same length.
            if (columns.Count != mappedColumns.Count)
                throw new ArgumentException("Column and mappedColumn collection have different items count.");

            DbColumn column, destColumn;

            dmlColumns = new List<DmlColumnInfo>();

            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                // Whatever isSource is, column ends up as the columns-side entry for the source
                // and destColumn as the other side, swapped when isSource is false.
                column = isSource ? (DbColumn)columns[columnIndex] : (DbColumn)mappedColumns[columnIndex];
                destColumn = isSource ? (DbColumn)mappedColumns[columnIndex] : (DbColumn)columns[columnIndex];

                DmlColumnInfo dmlColumnInfo = CreateDmlColumnInfo(isSource, column,  destColumn, null, isConditional, isOrderable, isSelectable, options);
                // Records the column's position, which matches the index used to read each row
                // array.
                dmlColumnInfo.ColumnIndex = columnIndex;

                dmlColumns.Add(dmlColumnInfo);
            }

            if (values != null)
            {
                UpdateValues(isSource, columns, mappedColumns, dmlColumns, values);
            }

            return dmlColumns;
        }

        /// <summary>
        /// Transposes row arrays into column lists: rows [1,"a"] and [2,"b"] give column 0 the
        /// values [1,2] and column 1 the values ["a","b"]. Each row must hold at least
        /// columns.Count items, and dmlColumns must line up with columns by index.
        /// </summary>
        public void UpdateValues(bool isSource, IList<IDbColumn> columns, IList<IDbColumn> mappedColumns,
            IList<DmlColumnInfo> dmlColumns, IList<object[]> values)
        {
            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                DbColumn column = isSource ? (DbColumn)columns[columnIndex] : (DbColumn)mappedColumns[columnIndex];
                DbColumn destColumn = isSource ? (DbColumn)mappedColumns[columnIndex] : (DbColumn)columns[columnIndex];
                DmlColumnInfo dmlColumn = dmlColumns[columnIndex];

                if (dmlColumn.Values == null)
                {
                    dmlColumn.Values = new List<object>(values.Count);
                }

                // Existing Values lists are trimmed or padded with nulls to the row count, so the
                // same DmlColumnInfo list can be refilled with a different number of rows.
                if (dmlColumn.Values.Count != values.Count)
                {
                    while (dmlColumn.Values.Count > values.Count)
                    {
                        dmlColumn.Values.RemoveAt(dmlColumn.Values.Count - 1);
                    }

                    while (dmlColumn.Values.Count < values.Count)
                    {
                        dmlColumn.Values.Add(null);
                    }
                }

                for (int rowIndex = 0; rowIndex < values.Count; rowIndex++)
                {
                    object[] rowOfValues = values[rowIndex];
                    // Each value passes through ProcessValue, which returns it unchanged in the
                    // base class.
                    dmlColumn.Values[rowIndex] = ProcessValue(isSource, column, destColumn, rowOfValues[columnIndex]);
                }
            }
        }

        /// <summary>
        /// The base version uses the target type unchanged; subclasses can choose a different type
        /// for each direction.
        /// </summary>
        public virtual IDbColumnType FormColumnType(bool forSource, bool forSynchronization, IDbColumnType sourceType, IDbColumnType targetType, IOptionGroup options)
        {
            return targetType;
        }

        /// <summary>
        /// This public overload passes false for the real-column flag, while the DbColumn overload
        /// passes true.
        /// </summary>
        public virtual DmlColumnInfo CreateDmlColumnInfo(bool forSource, string name, IDbColumnType columnType, IDbColumnType convertType, IList values,
            bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options)
        {
            return CreateDmlColumnInfo(forSource, false, name, columnType, convertType, values, isConditional, isOrderable, isSelectable, options);
        }

        protected virtual DmlColumnInfo CreateDmlColumnInfo(bool forSource, DbColumn sourceColumn, DbColumn targetColumn, IList values,
            bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options)
        {
            // The name comes from the source column when forSource is set and from the target
            // column otherwise.
            String name = sourceColumn.Name;
            if (!forSource)
                name = targetColumn.Name;

            DmlColumnInfo dmlColumnInfo = CreateDmlColumnInfo(forSource, true, name, sourceColumn.DataType, targetColumn.DataType, null,
                isConditional, isOrderable, isSelectable, options);

            // A collation is recorded only when the source has one and it differs from the
            // target's, so matching collations leave ColumnCollation unset.
            if (!string.IsNullOrEmpty(sourceColumn.Collation) && sourceColumn.Collation != targetColumn.Collation)
            {
                dmlColumnInfo.ColumnCollation = targetColumn.Collation;
            }
            return dmlColumnInfo;
        }

        protected virtual object ProcessValue(bool isSource, DbColumn sourceColumn, DbColumn targetColumn, object value)
        {
            return value;
        }

        private DmlColumnInfo CreateDmlColumnInfo(bool forSource, bool forRealColumn, String name, IDbColumnType columnType, IDbColumnType convertType, IList values, 
            bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options)
        {
            // Each DmlColumnInfo gets the validated name, the original type string (the source
            // type when forSource, otherwise the convert type) and the formed type. Length,
            // precision and scale are taken from the formed type.
            DbColumnType curColumnType = (DbColumnType)FormColumnType(forSource, forRealColumn, columnType, convertType, options);
            
            DmlColumnInfo dmlColumnInfo = new DmlColumnInfo(
                NameConverter.Validate(name, ValidateOptions.NoneValidateOption),
                (string)(forSource ? (DbColumnType)columnType : (DbColumnType)convertType),
                (string)curColumnType, values)
                                          {
                                              IsConditional = isConditional,
                                              IsOrderable = isOrderable,
                                              IsSelectable = isSelectable,
                                              ColumnLength = curColumnType.Length,
                                              ColumnPrecision = curColumnType.Precision,
                                              ColumnScale = curColumnType.Scale
                                          };
            return dmlColumnInfo;
        }
    }
}
