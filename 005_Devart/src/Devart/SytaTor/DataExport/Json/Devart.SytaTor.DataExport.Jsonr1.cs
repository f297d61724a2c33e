/*
 * Holds the settings for a JSON export. These cover the target folder and table name, and whether
 * all data goes into one file. They also cover timestamped names, with removal of old files by age
 * or count, and archive compression, comment, encryption and password. Every property is a plain
 * accessor over its field, marked Persistent so the option set can be saved and restored. The
 * setters do no validation.
 */
using Devart.Shell;
using Devart.Shell.Common.ObjectSerializer;
using Ionic.Zip;
using Ionic.Zlib;

namespace Devart.SytaTor.DataExport.Json
{
	public class JsonOptions : ExportOptionGroup, IExportOutputOptions
	{
		/// <summary>
		/// Names are stored in camel case, compression starts at the Default level, single-file
		/// output starts off, and the target path starts at the directory returned by ExportUtils.
		/// Every other field keeps its CLR default of false, zero or null.
		/// </summary>
		public JsonOptions()
		{
			base.NamingConvention = XmlStorageNamingConvention.Camel;
			this.compressionLevel = CompressionLevel.Default;
			this.exportDataIntoSingleFile = false;
			this.TargetPath = ExportUtils.GetDirectory();
		}

		[Persistent]
		public string TargetPath
		{
			get
			{
				return this.targetPath;
			}
			set
			{
				this.targetPath = value;
			}
		}

		[Persistent]
		public string TargetTableName
		{
			get
			{
				return this.targetTableName;
			}
			set
			{
				this.targetTableName = value;
			}
		}

		[Persistent]
		public bool ExportDataIntoSingleFile
		{
			get
			{
				return this.exportDataIntoSingleFile;
			}
			set
			{
				this.exportDataIntoSingleFile = value;
			}
		}

		[Persistent]
		public bool AllowAppendTimestamp
		{
			get
			{
				return this.allowAppendTimestamp;
			}
			set
			{
				this.allowAppendTimestamp = value;
			}
		}

		[Persistent]
		public bool AutoDeleteOldFiles
		{
			get
			{
				return this.autoDeleteOldFiles;
			}
			set
			{
				this.autoDeleteOldFiles = value;
			}
		}

		[Persistent]
		public int OldFilesMaxDays
		{
			get
			{
				return this.oldFilesMaxDays;
			}
			set
			{
				this.oldFilesMaxDays = value;
			}
		}

		[Persistent]
		public int OldFilesMaxCount
		{
			get
			{
				return this.oldFilesMaxCount;
			}
			set
			{
				this.oldFilesMaxCount = value;
			}
		}

		[Persistent]
		public bool UseCompression
		{
			get
			{
				return this.useCompression;
			}
			set
			{
				this.useCompression = value;
			}
		}

		[Persistent]
		public CompressionLevel CompressionLevel
		{
			get
			{
				return this.compressionLevel;
			}
			set
			{
				this.compressionLevel = value;
			}
		}

		[Persistent]
		public string ArchiveComment
		{
			get
			{
				return this.archiveComment;
			}
			set
			{
				this.archiveComment = value;
			}
		}

		[Persistent]
		public EncryptionAlgorithm EncryptionAlgorithm
		{
			get
			{
				return this.encryptionAlgorithm;
			}
			set
			{
				this.encryptionAlgorithm = value;
			}
		}

		/// <summary>
		/// Marked Encrypted as well as Persistent, but the property itself stores and returns the
		/// string unchanged.
		/// </summary>
		[Persistent]
		[Encrypted]
		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				this.password = value;
			}
		}

		private CompressionLevel compressionLevel;

		private bool exportDataIntoSingleFile;

		private string targetPath;

		private bool useCompression;

		private bool allowAppendTimestamp;

		private bool autoDeleteOldFiles;

		private int oldFilesMaxDays;

		private int oldFilesMaxCount;

		private string archiveComment;

		private string targetTableName;

		private EncryptionAlgorithm encryptionAlgorithm;

		private string password;
	}
}
