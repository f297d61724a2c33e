using Devart.SytaTor.DataImport;

namespace DataImportWizards
{
    internal class TextImportAdapter : IImportDataAdapter
    {
        private TextImportOptions options;
        private int maxReadsCount;

        public TextImportAdapter(TextImportOptions options)
        {
            this.options = options;
            this.MaxAllowedReadsCount = -1;
        }

        public System.Data.IDataReader GetReader()
        {
            this.options.CheckOptionsValidity();
            // Options are checked on every call, and each reader gets the current row limit.
            return new TextFileReader(this.options) { MaxAllowedReadsCount = this.MaxAllowedReadsCount };
        }

        public void Reset()
        {
            // Clears the markers placed from the width or the delimiter so they are worked out again
            // on the next read; markers the user placed for custom splitting are the columns and stay.
            if (options.ColumnSplittingType != TextImportColumnSplitting.Custom)
                options.Markers = null;
        }

        public bool HasRealColumnNames
        {
            // Column names count as real only when the header position is greater than zero.
            get { return options.HeaderPosition > 0; }
        }

        public int MaxAllowedReadsCount
        {
            get { return this.maxReadsCount; }
            set { this.maxReadsCount = value; }
        }
    }
}
