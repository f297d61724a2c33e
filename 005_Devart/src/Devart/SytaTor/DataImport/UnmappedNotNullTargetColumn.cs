using System;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.DataImport
{
    /// <summary>
    /// Provides properties to specify a default value for not-null columns that are not mapped to any source columns of an import file.
    /// </summary>
    /// <see cref="ImportDataSource.UnmappedNotNullTargetColumns"/>
    public class UnmappedNotNullTargetColumn : ICloneable
    {
        string defaultValue;

        IDbColumn column;

        string columnName;

        string dateTimeFormat;

        /// <summary>
        /// Creates a new instance of the <see cref="UnmappedNotNullTargetColumn"/> class.
        /// </summary>
        public UnmappedNotNullTargetColumn()
        {
            defaultValue = String.Empty;
            dateTimeFormat = String.Empty;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="UnmappedNotNullTargetColumn"/> class with a specified column name.
        /// </summary>
        /// <param name="columnName">A target column name.</param>
        public UnmappedNotNullTargetColumn(string columnName)
            : this()
        {
            this.columnName = columnName;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="UnmappedNotNullTargetColumn"/> class with a specified target column.
        /// </summary>
        /// <param name="column">A target column.</param>
        public UnmappedNotNullTargetColumn(IDbColumn column)
            : this()
        {
            this.column = column;
            // The column must not be null here; its name is copied so the entry can be found again
            // by name when the schema is reloaded.
            columnName = column.Name;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the name of a target column.
        /// </summary>
        /// <value>The string containing a column name.</value>
        /// <include file='Help.XML' path='Help/Task[@name="HelpDataImport"]/*' />
        public string ColumnName
        {
            get
            {
                return columnName;
            }
            set
            {
                columnName = value;
            }
        }

        /// <summary>
        /// Gets or sets the target column associated with the <see cref="UnmappedNotNullTargetColumn"/> object.
        /// </summary>
        /// <value>The <see cref="IDbColumn"/> that defines properties of the column.</value>
        public IDbColumn Column
        {
            get
            {
                return column;
            }
            set
            {
                column = value;
            }
        }

        /// <summary>
        /// Gets or sets the default value for the not-null column.
        /// </summary>
        /// <value>The string containing a default value.</value>
        public string DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the format of date and time values imported into a target column.
        /// </summary>
        /// <value>The string that defines a format of date and time values.</value>
        /// <remarks>See the <see cref="MappingSourceDetails.DateTimeFormat"/> description for more details.</remarks>
        public string DateTimeFormat
        {
            get
            {
                return dateTimeFormat;
            }
            set
            {
                dateTimeFormat = value;
            }
        }
        #endregion

        /// <summary>
        /// Creates a copy of the current mapping unmapped column.
        /// </summary>
        /// <returns>A new <see cref="UnmappedNotNullTargetColumn"/> that is a copy of this mapping unmapped column. 
        /// </returns>
        public Object Clone()
        {
            // The column reference is shared with the copy, not cloned; the name is reassigned
            // because it may differ from column.Name.
            return new UnmappedNotNullTargetColumn()
            {
                column = column, 
                columnName = columnName, 
                defaultValue = defaultValue, 
                dateTimeFormat = dateTimeFormat
            };
        }
    }
}
