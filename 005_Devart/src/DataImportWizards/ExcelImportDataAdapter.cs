/*
 * Supplies Excel sheet data to the import. Each GetReader call validates the options and builds a
 * new file reader, passing along the row limit and any sheet table cached through SetCachedSheet.
 * Reset drops that cached table. Column names count as real only when the options place a header
 * somewhere.
 */
using System.Data;
using Devart.SytaTor.DataImport;

namespace DataImportWizards
{
    class ExcelImportDataAdapter : IImportDataAdapter
    {
        private ExcelImportOptions options;

        private DataTable cachedSheet;

        private int maxAllowedReadsCount;

        public ExcelImportDataAdapter(ExcelImportOptions options)
        {
            this.options = options;
            MaxAllowedReadsCount = -1;
        }

        /// <summary>
        /// The table is handed to every reader created until Reset or another call replaces it;
        /// passing null clears it.
        /// </summary>
        public void SetCachedSheet(DataTable dt)
        {
            this.cachedSheet = dt;
        }

        #region IImportDataAdapter Members

        public IDataReader GetReader()
        {
            options.CheckOptionsValidity();
            return new ExcelFileReader(options) { CachedSheet = this.cachedSheet, MaxAllowedReadsCount = MaxAllowedReadsCount };
        }

        public void Reset()
        {
            this.cachedSheet = null;
        }

        public bool HasRealColumnNames
        {
            get { return options.HeaderLocation != Devart.SytaTor.DataImport.HeaderLocation.None; }
        }

        public int MaxAllowedReadsCount
        {
            get
            {
                return maxAllowedReadsCount;
            }
            set
            {
                this.maxAllowedReadsCount = value;
            }
        }
        #endregion
    }
}
