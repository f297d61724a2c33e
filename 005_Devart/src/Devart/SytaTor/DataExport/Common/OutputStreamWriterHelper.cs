/*
 * Opens the text writer an export writes through, either a plain file or a single entry inside a
 * DotNetZip archive. CreateOutputStream first optionally adds a date to the name, then Get builds
 * the archive and GetEntryName names the entry inside it.
 */
using System;
using System.IO;
using System.Text;
using Devart.Shell.Common.Utils;
using Ionic.Zip;
using Ionic.Zlib;

namespace Devart.SytaTor.DataExport.Common
{
	public static class OutputStreamWriterHelper
	{
		public static StreamWriter CreateOutputStream(string fullFileName, Encoding encoding, bool isCompressed, CompressionLevel compressionLevel, string archiveComment, bool appendTimestamp, EncryptionAlgorithm encryption, string password)
		{
			if (appendTimestamp)
			{
				fullFileName = OutdatedFilesHelper.AddDateToFullFileName(fullFileName, DateTime.Now);
			}

			if (!isCompressed)
			{
				// Overwrites any existing file instead of appending to it.
				return new StreamWriter(fullFileName, false, encoding);
			}
			
			Stream stream = Get(fullFileName, compressionLevel, archiveComment, encoding, encryption, password);
			return new StreamWriter(stream, encoding);
		}

		private static Stream Get(string fullFileName, CompressionLevel compressionLevel, string archiveComment, Encoding encoding, EncryptionAlgorithm encryption, string password)
		{
			// The archive uses the target path with its extension replaced, so "out\report.csv"
			// becomes "out\report.zip". Encryption is set only when a password is given.
			ZipOutputStream item = new ZipOutputStream(Path.ChangeExtension(fullFileName, "zip"))
			{
				CompressionLevel = compressionLevel,
				AlternateEncoding = encoding,
				Comment = archiveComment
			};
			if (!string.IsNullOrEmpty(password))
			{
				item.Encryption = encryption;
				item.Password = password;
			}
			
			// The entry is opened before the stream is returned, so text written through the
			// StreamWriter goes into that entry.
			item.PutNextEntry(GetEntryName(fullFileName));
			item.EnableZip64 = Zip64Option.AsNecessary;
			return item;
		}

		private static string GetEntryName(string fullFileName)
		{
			string extension = Path.GetExtension(fullFileName);
			string folder;
			string fileName;
			FileUtils.DecomposePath(fullFileName, out folder, out fileName);
			int dotIndex = fileName.LastIndexOf('.');
			if (dotIndex > 0)
			{
				fileName = fileName.Remove(dotIndex);
			}
			return fileName + extension;
		}
	}
}
