using System.Data;

namespace Devart.SytaTor.DataImport
{
    /// <summary>
    /// Provides access to a source of data for importing.
    /// </summary>
    public interface IImportDataAdapter
    {
        /// <summary>
        /// Creates a data reader object for the source data.
        /// </summary>
        /// <returns>A data reader object which implements the <see cref="IDataReader"/> interface.</returns>
        IDataReader GetReader();

        /// <summary>
        /// Allows resetting an adapter.
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets a value indicating whether the source has information about column names.
        /// </summary>
        bool HasRealColumnNames { get; }

        /// <summary>
        /// Gets or sets an integer value that defines a maximum allowed number of records to read from the file for data import.
        /// </summary>
        int MaxAllowedReadsCount { get; set; }
    }
}
