/*
 * Holds the import settings for the import's current file format. Reset creates a new option group
 * for that format through the Create factory and fills in generated SQL file names. Until Reset
 * runs, no option group exists: the implicit conversion yields null and ExecuteAsSingleTransaction
 * is false.
 */
using System;
using System.Globalization;
using System.IO;

using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataImport
{
	internal class ImportOptions
	{
		#region Fields

		private IOptionGroup options;
		private Import import;

		#endregion

		#region Constructors

		public ImportOptions(Import import)
		{
			this.import = import;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Text and CSV share one options type and differ only by the constructor flag. Only the
		/// CSV options call LoadFromRegistry. Any format not listed here throws ArgumentException.
		/// </summary>
		public static DataImportOptions Create(FileFormats format)
		{
			switch (format)
			{
				case FileFormats.Text:
					return new TextImportOptions(false);
				case FileFormats.Csv:
					TextImportOptions options = new TextImportOptions(true);
					options.LoadFromRegistry();
					return options;
				case FileFormats.Xml:
					return new XmlImportOptions();
				case FileFormats.Json:
					return new JsonImportOptions();
				case FileFormats.Excel:
					return new ExcelImportOptions();
				case FileFormats.Excel2007:
					return new ExcelImportOptions { ExcelVersion = ExcelVersion.Xlsx };
				case FileFormats.GoogleSheets:
					return new GoogleSheetsImportOptions();
				case FileFormats.Odbc:
					return new DbImportOptions();
				case FileFormats.Access:
					return new AccessImportOptions();
				case FileFormats.Dbf:
					return new DbfImportOptions();
				default:
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid argument \"{0}\" in method \"{1}\".", "format", "Create"));
			}
		}

		public static implicit operator DataImportOptions(ImportOptions importOptions)
		{
			// Yields null when Reset has not run yet or when the option group is not a
			// DataImportOptions.
			return (importOptions.options as DataImportOptions);
		}

		public FileFormats Format => import.Format;

		public bool Initialized => options != null;

		public IOptionGroup GetOptionGroup()
		{
			return options;
		}

		public bool ExecuteAsSingleTransaction
		{
			get
			{
				if (options == null)
					return false;
				return options.GetValue<bool>("ExecuteAsSingleTransaction");
			}
		}

		/// <summary>
		/// Replaces every earlier setting with new defaults for the current format. The
		/// synchronization file is named only when it is still empty, while the editor file name is
		/// always regenerated in a temporary directory.
		/// </summary>
		public void Reset()
		{
			options = Create(Format);

			if (options.IsOptionSupported("SynchronizationFileName") && string.IsNullOrEmpty(options.GetValue<string>("SynchronizationFileName")))
			{
				var myDocuments = RegUtils.GetApplicationDocumentsDirectory(false);
				if (!Directory.Exists(myDocuments))
				{
					// Falls back to the user's Personal folder when the application documents
					// directory does not exist.
					myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}
				var fileName = FileUtils.GetUniqueFileName(Path.Combine(myDocuments, "dataimport"), ".sql");
				options.SetValue("SynchronizationFileName", fileName);
			}
			if (options.IsOptionSupported("SynchronizationEditorFileName"))
			{
				var fileName = FileUtils.GetUniqueFileName(Path.Combine(FileUtils.GenerateTempDirectoryPath(), "dataimport"), ".sql");
				options.SetValue("SynchronizationEditorFileName", fileName);
			}
		}

		#endregion
	}
}
