/*
 * Prepares the inputs for DmlGenerator: a DmlParameters object for a table and one DmlColumnInfo
 * per column, filled with one value per data row. CreateDmlColumns pairs each column with its
 * mapped counterpart and builds descriptors through the overridable CreateDmlColumnInfo chain.
 * UpdateValues then copies the row arrays into them. isSource chooses which list plays the source
 * role, and the virtual hooks FormColumnType, ProcessValue and CreateDmlColumnInfo let a subclass
 * change the written type and the values.
 */
using System;
using System.Collections.Generic;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.Resources;
using System.Collections;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor.DbObjectModels.Controllers
{
    public class DmlGeneratorHelper
    {
        /// <summary>
        /// Read through Value only when a column name is validated.
        /// </summary>
        private IIocDependency<ISchemaObjectNameConverter> _nameConverter;

        public DmlGeneratorHelper(IIocContainer container)
        {
            this._nameConverter = container.CreateDependency<ISchemaObjectNameConverter>();
        }

        /// <summary>
        /// Static, so no instance is needed; the table is named by its full or short valid name.
        /// ObjectColumnsCount 0 makes the generators list columns explicitly, where -1 would omit
        /// or star them.
        /// </summary>
        public static DmlParameters CreateDmlParameters(IDbObjectModel table, IServerInformation serverInformation, bool isUseFullName = true)
        {
            IIocContainer container = ServiceManager.GetContainer(serverInformation.Provider);
            var tableName = isUseFullName ? table.ModelName.ValidFullName : table.ModelName.ValidName;
            DmlParameters retVal = container.Resolve<DmlParameters>(null, tableName);

            retVal.ObjectColumnsCount = 0;
            retVal.ServerInformation = serverInformation;

            return retVal;
        }

        protected ISchemaObjectNameConverter NameConverter
        {
            get
            {
                return this._nameConverter.Value;
            }
        }

        /// <summary>
        /// Row values are read by position, so values[j][i] belongs to columns[i]. Whatever
        /// isSource is, the descriptor's name and reported type come from columns[i], because the
        /// swap below is undone by the forSource choice inside CreateDmlColumnInfo. A null values
        /// list becomes empty, which leaves every descriptor with an empty Values list.
        /// </summary>
        public List<DmlColumnInfo> CreateDmlColumns(bool isSource, IList<IColumnModel> columns, IList<IColumnModel> mappedColumns, IList<object[]> values, bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options)
        {
            if (values == null)
                values = new List<object[]>();

            // The two lists are paired by index, so their counts must match.
            if (columns.Count != mappedColumns.Count)
                throw new ArgumentException("Column and mappedColumn collection have different items count.");

            IColumnModel column, mappedColumn;

            var retVal = new List<DmlColumnInfo>();

            for (int i = 0; i < columns.Count; i++)
            {
                column = isSource ? columns[i] : mappedColumns[i];
                mappedColumn = isSource ? mappedColumns[i] : columns[i];

                DmlColumnInfo dmlCol = this.CreateDmlColumnInfo(isSource, column, mappedColumn, null, isConditional, isOrderable, isSelectable, options);
                // ColumnIndex records position i, the same index UpdateValues uses to pair
                // dmlColumns with columns and with row entries.
                dmlCol.ColumnIndex = i;

                retVal.Add(dmlCol);
            }

            if (values != null)
                this.UpdateValues(isSource, columns, mappedColumns, retVal, values);

            return retVal;
        }

        /// <summary>
        /// Resizes each descriptor's Values to the row count, trimming from the end or padding with
        /// null, then overwrites every slot through ProcessValue. Example: 5 existing values and 3
        /// rows leave 3 slots, filled from values[0][i] to values[2][i]. Every row array needs at
        /// least columns.Count entries.
        /// </summary>
        public void UpdateValues(bool isSource, IList<IColumnModel> columns, IList<IColumnModel> mappedColumns, IList<DmlColumnInfo> dmlColumns, IList<object[]> values)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                IColumnModel column = isSource ? columns[i] : mappedColumns[i];
                IColumnModel mappedColumn = isSource ? mappedColumns[i] : columns[i];

                DmlColumnInfo dmlCol = dmlColumns[i];

                if (dmlCol.Values == null)
                    dmlCol.Values = new List<object>(values.Count);

                if (dmlCol.Values.Count != values.Count)
                {
                    while (dmlCol.Values.Count > values.Count)
                        dmlCol.Values.RemoveAt(dmlCol.Values.Count - 1);

                    while (dmlCol.Values.Count < values.Count)
                        dmlCol.Values.Add(null);
                }

                for (int j = 0; j < values.Count; j++)
                {
                    object[] currentRowValues = values[j];
                    dmlCol.Values[j] = this.ProcessValue(isSource, column, mappedColumn, currentRowValues[i]);
                }
            }
        }

        /// <summary>
        /// The base keeps the target type, so the descriptor's length, precision and scale come
        /// from the target column.
        /// </summary>
        public virtual IDataTypeModel FormColumnType(bool forSource, bool forSynchronization, IDataTypeModel sourceType, IDataTypeModel targetType, IOptionGroup options)
        {
            return targetType;
        }

        public virtual DmlColumnInfo CreateDmlColumnInfo(bool forSource, string name, IDataTypeModel columnType, IDataTypeModel convertType, IList values, bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options)
        {
            return CreateDmlColumnInfo(forSource, false, name, columnType, convertType, values, isConditional, isOrderable, isSelectable, options);
        }

        /// <summary>
        /// The target collation is recorded only when the source has a collation and it differs
        /// from the target's; otherwise ColumnCollation is left as created.
        /// </summary>
        protected virtual DmlColumnInfo CreateDmlColumnInfo(bool forSource, IColumnModel sourceColumn, IColumnModel targetColumn, IList values, bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options)
        {
            var name = forSource ? sourceColumn.Name : targetColumn.Name;

            DmlColumnInfo retVal = CreateDmlColumnInfo(forSource, true, name, sourceColumn.DataType.Object, targetColumn.DataType.Object,
                null, isConditional, isOrderable, isSelectable, options);

            if (!string.IsNullOrEmpty(sourceColumn.Collation) && sourceColumn.Collation != targetColumn.Collation)
                retVal.ColumnCollation = targetColumn.Collation;

            return retVal;
        }

        /// <summary>
        /// Identity in the base; UpdateValues calls it once per cell.
        /// </summary>
        protected virtual object ProcessValue(bool isSource, IColumnModel sourceColumn, IColumnModel targetColumn, object value)
        {
            return value;
        }

        /// <summary>
        /// The name converter validates the name with ValidateOptions.All before it is stored.
        /// Example with forSource true and the base FormColumnType: the reported type name is the
        /// source type, while length, precision and scale come from the target type.
        /// </summary>
        protected virtual DmlColumnInfo CreateDmlColumnInfo(bool forSource, bool forSynchronization, string name, IDataTypeModel columnType, IDataTypeModel convertType, IList values, bool isConditional, bool isOrderable, bool isSelectable, IOptionGroup options)
        {
            IDataTypeModel newColumnType = this.FormColumnType(forSource, forSynchronization, columnType, convertType, options);
            var colDataType = forSource ? columnType.Name : convertType.Name;

            DmlColumnInfo retVal = new DmlColumnInfo(NameConverter.Validate(name, ValidateOptions.All),
                                                     colDataType , newColumnType.Name,
                                                     values);
            retVal.IsConditional = isConditional;
            retVal.IsOrderable = isOrderable;
            retVal.IsSelectable = isSelectable;
            retVal.ColumnLength = newColumnType.Length;
            retVal.ColumnPrecision = newColumnType.Precision;
            retVal.ColumnScale = newColumnType.Scale;

            return retVal;
        }
    }
}
