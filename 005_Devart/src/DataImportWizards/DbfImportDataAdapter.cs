/*
 * Supplies DBF file data to the import. Each GetReader call validates the options and returns a
 * new file reader carrying the current row limit. Nothing is kept between calls, so Reset has no
 * work to do.
 */
using Devart.SytaTor.DataImport;
using System.Data;

namespace DataImportWizards
{
    class DbfImportDataAdapter : IImportDataAdapter
    {
        DbfImportOptions options;
        int maxAllowedReadsCount;

        public DbfImportDataAdapter(DbfImportOptions options)
        {
            this.options = options;
            // The default limit is -1. The int is copied into each reader when it is created, so a
            // later change affects only readers created after it.
            MaxAllowedReadsCount = -1;
        }

        #region IImportDataAdapter Members

        public IDataReader GetReader()
        {
            options.CheckOptionsValidity();
            return new DbfFileReader(options)
            {
                MaxAllowedReadsCount = MaxAllowedReadsCount
            };
        }

        public void Reset()
        {
        }

        public bool HasRealColumnNames
        {
            get { return true; }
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
