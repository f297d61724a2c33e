/*
 * Export output settings: target path and table, timestamp appending, cleanup of old files by
 * count or age, single-file output, and zip compression, comment, encryption and password.
 */
namespace Devart.SytaTor.DataExport
{
    public interface IExportOutputOptions
    {
        bool AllowAppendTimestamp { get; set; }

        bool AutoDeleteOldFiles { get; set; }

        bool ExportDataIntoSingleFile { get; set; }

        int OldFilesMaxCount { get; set; }

        int OldFilesMaxDays { get; set; }

        string TargetPath { get; set; }

        string TargetTableName { get; set; }

        bool UseCompression { get; set; }

        /// <summary>
        /// The compression level and encryption algorithm use DotNetZip's Ionic.Zlib and Ionic.Zip
        /// types.
        /// </summary>
        Ionic.Zlib.CompressionLevel CompressionLevel { get; set; }

        string ArchiveComment { get; set; }

        Ionic.Zip.EncryptionAlgorithm EncryptionAlgorithm { get; set; }

        string Password { get; set; }
    }
}
