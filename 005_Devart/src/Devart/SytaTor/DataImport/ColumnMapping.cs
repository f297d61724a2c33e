namespace Devart.SytaTor.DataImport
{
    using System;
    using System.ComponentModel;

    using Devart.Shell;
    using Devart.SytaTor;

    /// <summary>
    /// Provides the information about the particular column of the target table and its mapping.
    /// </summary>
    public class ColumnMapping : ICloneable
    {
        private int targetColumnIndex;
        private int DataSourceColumnIndex;
        private bool isKey;
        private string targetColumnName;
        private string defaultValue;
        private object convertedDefaultValue;
        private SourceColumnInfo sourceColumn;

        /// <summary>
        /// Both indexes start at -1, so a new mapping is not Mapped until both are set.
        /// </summary>
        public ColumnMapping(SourceColumnInfo columnInfo)
        {
            sourceColumn = columnInfo;
            targetColumnIndex = -1;
            DataSourceColumnIndex = -1;
            targetColumnName = string.Empty;
            defaultValue = string.Empty;
        }

        public SourceColumnInfo SourceColumn
        {
            get { return sourceColumn; }
        }

        /// <summary>
        /// Gets or sets the target column corresponding to the current mapping.
        /// </summary>
        public IDbColumn TargetColumn { get; set; }

        /// <summary>
        /// Gets a value indicating whether the mapping refers to an existing target column.
        /// </summary>
        public bool Mapped
        {
            // Mapped depends only on the indexes and not on whether TargetColumn has been
            // resolved.
            get { return DataSourceColumnIndex != -1 && targetColumnIndex != -1; }
        }

        /// <summary>
        /// Gets or sets the ordinal number that the target column corresponding to the mapping holds in the collection of columns of the target table.
        /// </summary>
        public int TargetColumnIndex
        {
            get { return targetColumnIndex; }
            set { targetColumnIndex = value; }
        }
        /// <summary>
        /// Gets or sets the ordinal number that the source column corresponding to the mapping holds in the collection of columns in the source data.
        /// </summary>
        public int SourceColumnIndex
        {
            get { return DataSourceColumnIndex; }
            set { DataSourceColumnIndex = value; }
        }
        /// <summary>
        /// Gets or sets the name of the target column corresponding to the mapping within the target table.
        /// </summary>
        public string TargetColumnName
        {
            get { return targetColumnName; }
            set { targetColumnName = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the column data to be written to the target column is used as key data.
        /// </summary>
        public bool IsKey
        {
            get { return isKey; }
            set { isKey = value; }
        }
        /// <summary>
        /// Gets or sets a default value to be used to fill null values of the target column corresponding to the current column mapping.
        /// </summary>
        public string DefaultValue
        {
            get { return defaultValue; }
            set
            {
                defaultValue = value;
                // The cached converted value is tied to the text, so setting new text clears it.
                convertedDefaultValue = null;
            }
        }

        /// <summary>
        /// Gets converted default value
        /// </summary>
        internal object GetUserData()
        {
            return convertedDefaultValue;
        }

        internal void SetUserData(object value)
        {
            convertedDefaultValue = value;
        }

        /// <summary>
        /// Clones this instance of ColumnMapping class.
        /// </summary>
        /// <returns>A cloned copy of the ColumnMapping.</returns>
        public object Clone()
        {
            // The initializer sets sourceColumn back to the original object, so the clone shares
            // its SourceColumnInfo and the object cloned in the constructor is dropped.
            // TargetColumn is shared too.
            return new ColumnMapping((SourceColumnInfo)sourceColumn.Clone()){
                sourceColumn = this.SourceColumn, 
                TargetColumn = this.TargetColumn, 
                targetColumnIndex = targetColumnIndex, 
                DataSourceColumnIndex = DataSourceColumnIndex, 
                targetColumnName = targetColumnName, 
                isKey = isKey, 
                defaultValue = defaultValue, 
                convertedDefaultValue = convertedDefaultValue
            };
        }
    }
}
