/*
 * Runs a data export from the command line. ReadOption stores each parsed option in a field,
 * BeforeDoWork loads the XML template into an Export object, lets command-line values override it
 * and validates the result, and DoWorkInternal prepares the data source, runs the export and turns
 * the outcome into an exit code. The source is either the tables named by the table option or
 * whatever the template stored: tables grouped by object type, or a single query under the "Data"
 * key that is read through a data reader. Row events drive per-object progress counts and decide
 * whether a row error aborts the export. TemplateInfoReader2 reads only the template's root
 * element to learn the export format before the full template is loaded.
 */
namespace Devart.SytaTor
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Xml;
	using Devart.SytaTor.Data;
	using Devart.SytaTor.DataExport;
	using Devart.SytaTor.DataExport.Access;
	using Devart.SytaTor.DbObjects;
	using Devart.SytaTor.Wizards;
	using Devart.SytaTor.Utils;

	using Devart.Shell;
	using Devart.Shell.Common;

	using DataImportWizards;

	public class DataExportCommandLineProvider : ConnectableCommandLineProvider
	{
		#region Constants

		// Export options
		public const string RangeKey = "range";
		/// <summary>
		/// Attribute names accepted by the range option: start and length set the first record
		/// index and the record count, while all resets both to zero and cannot be combined with
		/// them.
		/// </summary>
		public const string RangeAllKey = "all";
		public const string RangeStartKey = "start";
		public const string RangeLengthKey = "length";

		public const string SourceTableNameKey = "table";
		public const string SourceTableNameShortKey = "t";

		public const string TargetTableNameKey = "outputtable";
		public const string TargetTableNameShortKey = "ot";

		public const string ErrorHandlingModeKey = "errormode";
		public const string ErrorHandlingModeIgnoreAllKey = "ignore";
		public const string ErrorHandlingModeAbortKey = "abort";

		public const string TemplateFileKey = "templatefile";
		public const string TemplateFileShortKey = "tf";

		public const string SingleFileKey = "singlefile";
		public const string SingleFileShortKey = "sf";

		#endregion

		/// <summary>
		/// Created in BeforeDoWork and read under a lock by CancelAsync, so a cancel can reach an
		/// export that is already running.
		/// </summary>
		private Export m_export;
		private string m_targetTableName;
		/// <summary>
		/// Output path from the outputfile option, or the template's file name when that option is
		/// absent; PrepareDataSource may still turn it into a per-table file or a folder.
		/// </summary>
		private string m_targetFile;
		/// <summary>
		/// Null means the option was not given and the template's value is kept; range all sets
		/// both this and m_rangeLength to 0.
		/// </summary>
		private int? m_rangeStart;
		private int? m_rangeLength;
		/// <summary>
		/// Null when no table option was read, which makes the template's stored data source the
		/// one that is exported.
		/// </summary>
		private IList<string> m_sourceTables;
		private ErrorHandlingMode? m_errorHandlingMode;
		private string m_template;
		private string m_singleFile;
		/// <summary>
		/// Set only on the query path of RestoreDataSources and released in the finally block of
		/// DoWorkInternal.
		/// </summary>
		private IDataReader m_dataReader;
		private IDbConnectionExtension m_connection;
		/// <summary>
		/// True only after outputfile or of was read, so the code can tell a path typed by the user
		/// from one copied out of the template.
		/// </summary>
		private bool m_fileOptionSpecified;
		/// <summary>
		/// Rows seen so far for m_processedTable; both fields are reset whenever the exported
		/// object name changes.
		/// </summary>
		private int m_rowCounter;
		private string m_processedTable;

		/// <summary>
		/// Binds to the Guid of the first registered database provider and maps each short option
		/// name to its long form.
		/// </summary>
		public DataExportCommandLineProvider() : base(ServiceManager.GetService<IDatabaseProviderService>()[0].Guid)
		{
			RegShortOptionName(SourceTableNameShortKey, SourceTableNameKey);
			RegShortOptionName(TargetTableNameShortKey, TargetTableNameKey);
			RegShortOptionName(TemplateFileShortKey, TemplateFileKey);
			RegShortOptionName(SingleFileShortKey, SingleFileKey);
		}

		public override string OperationDescription => ConsoleSR.CommandLineProvider_DataExportOperationDescription;
		
		public override IDictionary<string, string> GetArgumentsDescription()
		{
			return new Dictionary<string, string> { { "dataexport", DataExportImportSR.CommandLineDataExportArgument } };
		}

		/// <summary>
		/// Adds the export options to the base descriptions; outputfile is added here by its
		/// literal name, since no constant exists for it.
		/// </summary>
		public override IDictionary<string, string> GetOptionsDescription(string argument, CommandLineOutputFormatType formatType)
		{
			var optionsDescription = base.GetOptionsDescription(argument, formatType);
			optionsDescription.Add(TemplateFileKey, DbStringsRes.CommandLineOptionTemplateFile);
			optionsDescription.Add(SourceTableNameKey, DataExportImportSR.CommandLineOptionExportSourceTableName);
			optionsDescription.Add("outputfile", DataExportImportSR.CommandLineOptionExportOutputFile);
			optionsDescription.Add(TargetTableNameKey, DataExportImportSR.CommandLineOptionExportTargetTableName);
			optionsDescription.Add(RangeKey, DataExportImportSR.CommandLineOptionExportRange);
			optionsDescription.Add(ErrorHandlingModeKey, DbStringsRes.CommandLineOptionErrorHandlingMode);
			optionsDescription.Add(SingleFileKey, DataEditorSR.CommandLineOptionSingleFile);
			return optionsDescription;
		}

		/// <summary>
		/// Besides setting the flag, cancels an export that is already running; DoWorkInternal
		/// checks the flag before Execute, so a cancel that arrives earlier ends in
		/// OperationCanceledException instead.
		/// </summary>
		public override void CancelAsync()
		{
			lock (this)
			{
				CancelRequested = true;
				var currentExport = m_export;
				if (currentExport != null)
				{
					currentExport.Cancel();
				}
			}
		}


		/// <summary>
		/// Only the template file is required at parse time; the other requirements depend on the
		/// template's format and sources and are checked later by ValidateProjectRequirement.
		/// </summary>
		protected override string CheckForRequiredOptions(string argument)
		{
			if (string.IsNullOrEmpty(m_template))
			{
				return TemplateFileKey;
			}

			return null;
		}

		/// <summary>
		/// Returns the name of the first option that is missing or conflicts with the loaded
		/// template, or null. Tables are counted from the command line if given, otherwise summed
		/// across the template's type groups. For example, an Access export of one table with no
		/// outputtable returns "outputtable", and so does outputtable given with three tables.
		/// </summary>
		private string ValidateProjectRequirement()
		{
			if (m_sourceTables == null && m_export.DataSource == null)
			{
				return SourceTableNameKey;
			}

			int tablesCount = 0;

			if (m_sourceTables != null)
			{
				tablesCount = m_sourceTables.Count;
			}
			else
			{
				foreach (var item in ((IDictionary<string, IList<string>>)m_export.DataSource).Values)
				{
					tablesCount += item.Count;
				}
			}

			if (m_export.ExportFormat == FileFormats.Odbc || m_export.ExportFormat == FileFormats.Access)
			{
				if (string.IsNullOrEmpty(m_targetTableName) && tablesCount == 1
					|| !string.IsNullOrEmpty(m_targetTableName) && tablesCount > 1)
				{
					return TargetTableNameKey;
				}
			}
			// A single table in any format except ODBC needs an output path; by this point
			// m_targetFile may already hold the template's file name.
			if (m_export.ExportFormat != FileFormats.Odbc && string.IsNullOrEmpty(m_targetFile) && tablesCount == 1)
			{
				return "outputfile";
			}

			// For SQL with singlefile set and no outputfile option, the path taken from the
			// template must not be an existing directory.
			if (m_export.ExportFormat == FileFormats.Sql && !string.IsNullOrEmpty(m_singleFile))
			{
				if (!m_fileOptionSpecified)
				{
					if (!string.IsNullOrEmpty(m_singleFile))
					{
						if (Directory.Exists(m_targetFile))
						{
							return "outputfile";
						}
					}
					else
					{
						if (File.Exists(m_targetFile))
						{
							return "outputfile";
						}
						if (!Directory.Exists(m_targetFile))
						{
							return "outputfile";
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Builds table or view objects for each name in command-line order and describes only
		/// their columns.
		/// </summary>
		private IList<IDbTable> GetProjectingTables()
		{
			var tablesInfo = new List<IDbTable>(m_sourceTables.Count);

			for (int i = 0; i < m_sourceTables.Count; i++)
			{
				var table = ConnectionSupport.CreateObjectByType(m_sourceTables[i], true, true, true, null, "Table", "View") as IDbTable;
				table.Describe(new string[] { "Column" }, false, null);

				tablesInfo.Add(table);
			}

			return tablesInfo;
		}

		/// <summary>
		/// Order matters: the template must load before OverrideOptions, and the connection name
		/// and string read from it are set before the base class runs. Validation and name
		/// normalization come after that.
		/// </summary>
		protected override void BeforeDoWork(ICommandLine commandLine)
		{
			m_export = new Export(Container);

			// When the "Autotest" feature is available, the export uses the invariant culture.
			if (ServiceManager.Features.IsAvailable("Autotest"))
			{
				m_export.CultureInfo = CultureInfo.InvariantCulture;
			}

			try
			{
				LoadTemplate(m_export);
			}
			catch (Exception exc)
			{
				// A malformed template surfaces here as a MessageException from
				// TemplateInfoReader2 whose inner exception is the XmlException, so it takes this
				// branch and reports the template path; a missing directory and every other
				// failure map to their own exit codes.
				if (exc.InnerException is XmlException)
				{
					throw new CommandLineException(30, string.Format(DbErrorsRes.ErrorGeneral, string.Format(Shell.ErrorsRes.ErrorWhileWorkingWithFile, m_template, exc.Message)));
				}
				else if (exc.InnerException is DirectoryNotFoundException)
				{
					throw new CommandLineException(105, exc.InnerException.Message, exc);
				}
				else
				{
					throw new CommandLineException(3, exc.Message);
				}
			}

			OverrideOptions(m_export);

			ProjectConnectionName = m_export.GeneralOptions.ConnectionName;
			ProjectConnectionString = m_export.GeneralOptions.DisplayConnectionString;

			base.BeforeDoWork(commandLine);

			string unspecOption = ValidateProjectRequirement();

			if (!string.IsNullOrEmpty(unspecOption))
			{
				throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineInvalidSwitch, unspecOption));
			}

			// Table names and the SQL target table name are passed through the converter with
			// ExcludeInvalidPrefix only after validation has passed.
			var converter = Container.Resolve<ISchemaObjectNameConverter>();
			if (m_sourceTables != null)
			{
				for (int i = 0; i < m_sourceTables.Count; i++)
				{
					m_sourceTables[i] = converter.Validate(m_sourceTables[i], ValidateOptions.ExcludeInvalidPrefix);
				}
			}
			if (m_export.ExportFormat == FileFormats.Sql && !string.IsNullOrEmpty(m_targetTableName))
			{
				((DbExportOptionGroup)m_export.FormatOptions).TargetTableName = converter.Validate(m_targetTableName, ValidateOptions.ExcludeInvalidPrefix);
			}

			// Rejects a run with zero sources, for example a table option with no attributes or a
			// template whose type groups are all empty.
			var isSourceTablesEmpty = false;

			if (m_sourceTables != null)
			{
				isSourceTablesEmpty = m_sourceTables.Count == 0;
			}
			else
			{
				var dict = DataSourceDictionary;
				if (dict == null)
				{
					isSourceTablesEmpty = true;
				}
				else
				{
					int count = 0;
					foreach (var item in dict)
					{
						count += item.Value.Count;
					}
					isSourceTablesEmpty = count == 0;
				}
			}

			if (isSourceTablesEmpty)
			{
				throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineInvalidSwitch, SourceTableNameKey));
			}
		}

		/// <summary>
		/// Exit codes: a data-source failure gives WrongSchemaObject for NotExistedException and
		/// WrongConnectionOption otherwise. A MessageException from Execute gives
		/// IncorrectConnection when its inner exception is DirectoryNotFoundException and
		/// OperationError otherwise. Anything else, or any row errors, gives OperationError, and a
		/// clean run gives Normal.
		/// </summary>
		protected override int DoWorkInternal(ICommandLine commandLine)
		{
			CheckConnection();
			m_export.ConnectionSupport = ConnectionSupport;

			Exception exception = null;

			try
			{
				PrepareDataSource();
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(this, exc);
				exception = exc;
				if (exc is NotExistedException)
				{
					return (int)ProviderExitCode.WrongSchemaObject;
				}

				return (int)ProviderExitCode.WrongConnectionOption;
			}

			m_export.RowExporting += OnRowExporting;
			m_export.RowError += OnRowError;
			m_export.ExportFinished += OnExportFinished;

			try
			{
				// ODBC and Access exports receive the target table name, while every other format
				// receives the output path.
				var fileName = m_export.ExportFormat == FileFormats.Odbc || m_export.ExportFormat == FileFormats.Access ? m_targetTableName : m_targetFile;

				if (CancelRequested)
				{
					throw new OperationCanceledException();
				}
				else
				{
					m_export.Execute(fileName);
				}
			}
			catch (MessageException exc)
			{
				Console.WriteLine(DataEditorSR.ExportFinishPage_ExportFailMsg);
				Console.WriteLine(string.Format(CultureInfo.CurrentCulture, DbErrorsRes.ErrorGeneral, exc.Message));

				if (exc.InnerException is DirectoryNotFoundException)
				{
					return (int)ProviderExitCode.IncorrectConnection;
				}
				else
				{
					return (int)ProviderExitCode.OperationError;
				}
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(this, exc);
				exception = exc;
			}
			finally
			{
				// Handlers are detached before cleanup. The reader and connection exist only when
				// the template's source was a query, and failures while releasing them are only
				// traced.
				m_export.RowExporting -= OnRowExporting;
				m_export.RowError -= OnRowError;
				m_export.ExportFinished -= OnExportFinished;
				try
				{
					if ((m_dataReader != null) && !m_dataReader.IsClosed)
					{
						m_dataReader.Close();
						m_dataReader = null;
					}

					if (m_connection != null)
					{
						ConnectionSupport.UnlockIDbConnection(m_connection, true, false);

					}

				}
				catch (Exception exc)
				{
					Tracer.WriteException(exc);
				}

				if (exception != null)
				{
					Console.WriteLine(DataEditorSR.ExportFinishPage_ExportFailMsg);
				}
				else if (m_export.ErrorsCount > 0)
				{
					Console.WriteLine(DataEditorSR.ExportFinishPage_ExportSucceededWithErrors);
					Console.WriteLine(string.Format(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageErrorsOccured, m_export.ErrorsCount));
				}
			}

			// A caught general exception still reaches this point, so the exit code depends on
			// that exception and on ErrorsCount.
			if (exception == null && m_export.ErrorsCount == 0)
			{
				return (int)ProviderExitCode.Normal;
			}

			return (int)ProviderExitCode.OperationError;
		}

		/// <summary>
		/// When tables come from the command line without an outputfile option, the template's path
		/// is adapted to the new table count. For example, a template that exported three tables
		/// into a folder, run with one named table, gets a per-table file name built from that
		/// folder; a one-table template file path run with two tables falls back to its directory.
		/// Sources restored from the template leave tablesCount at 0, so no adjustment is made.
		/// </summary>
		void PrepareDataSource()
		{
			IList<IDbTable> tables = null;
			int tablesCount = 0;

			if (m_sourceTables != null)
			{
				if (!m_fileOptionSpecified)
				{
					tablesCount = GetDataSourcesCount();
				}
				tables = CreateDataSources();
			}
			else
			{
				RestoreDataSources();
			}

			if (!m_fileOptionSpecified && m_export.ExportFormat != FileFormats.Odbc && m_export.ExportFormat != FileFormats.Access)
			{
				int currentTablesCount = tables == null ? 0 : tables.Count;

				if (currentTablesCount == 1 && tablesCount > 1)
				{
					var converter = Container.Resolve<ISchemaObjectNameConverter>();
					m_targetFile = DataExportWizard.BuildTableFileName(m_targetFile, tables[0], converter, m_export.ExportFormat);
				}
				else if (currentTablesCount > 1 && tablesCount == 1)
				{
					m_targetFile = Path.GetDirectoryName(m_targetFile);
				}
			}
		}

		/// <summary>
		/// Option names are lowercased with the invariant culture and validated before dispatch;
		/// names not handled here go to the base class.
		/// </summary>
		public override void ReadOption(string argument, ICommandLineOption option)
		{
			string name = option.Name.ToLowerInvariant();
			ValidateOption(argument, name);

			// export-specific
			switch (name)
			{
				case TemplateFileKey:
				case TemplateFileShortKey:
					m_template = option.Value;
					break;
				case SourceTableNameKey:
				case SourceTableNameShortKey:
					{
						// Each attribute value is one table name, and a repeated table option
						// replaces the earlier list.
						m_sourceTables = new List<string>();
						for (int i = 0; i < option.Attributes.Count; i++)
						{
							m_sourceTables.Add(option.Attributes[i].Value);
						}
					}
					break;
				case TargetTableNameKey:
				case TargetTableNameShortKey:
					{
						if ((option.Attributes.Count > 0)
							|| string.IsNullOrEmpty(option.Value))
						{
							throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineInvalidSwitch, name));
						}
						m_targetTableName = option.Value;
					}
					break;
				case "outputfile":
				case "of":
					{
						m_targetFile = option.Value;
						m_fileOptionSpecified = true;
					}
					break;
				case RangeKey:
					{
						bool exportAll = false;
						// For example, range start=10 length=100 gives start 10 and count 100, and
						// range all gives 0 and 0. An attribute named all, or any attribute whose
						// value is all, selects all rows, and any other attribute is an unknown
						// switch.
						for (int i = 0; i < option.Attributes.Count;)
						{
							string attributeName = option.Attributes[i].Name;
							if (string.Compare(attributeName, RangeStartKey, StringComparison.OrdinalIgnoreCase) == 0)
							{
								m_rangeStart = int.Parse(option.Attributes[i].Value);
							}
							else if (string.Compare(attributeName, RangeLengthKey, StringComparison.OrdinalIgnoreCase) == 0)
							{
								m_rangeLength = int.Parse(option.Attributes[i].Value);
							}
							else if (string.Compare(attributeName, RangeAllKey, StringComparison.OrdinalIgnoreCase) == 0)
							{
								exportAll = true;
							}
							else if (string.Compare(option.Attributes[i].Value, RangeAllKey, StringComparison.OrdinalIgnoreCase) == 0)
							{
								exportAll = true;
							}
							else
							{
								throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineUnknownSwitch, attributeName));
							}

							++i;
						}

						if (exportAll)
						{
							if (m_rangeStart != null || m_rangeLength != null)
							{
								throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineInvalidSwitch, RangeKey));
							}
							else
							{
								m_rangeStart = m_rangeLength = 0;
							}
						}
						break;

					}
				case ErrorHandlingModeKey:
					{
						// Matching is case-insensitive: ignore maps to IgnoreAll, abort maps to
						// Abort, and any other value is rejected as an unknown switch.
						if (string.Compare(option.Value, ErrorHandlingModeIgnoreAllKey, StringComparison.OrdinalIgnoreCase) == 0)
						{
							m_errorHandlingMode = ErrorHandlingMode.IgnoreAll;
						}
						else if (string.Compare(option.Value, ErrorHandlingModeAbortKey, StringComparison.OrdinalIgnoreCase) == 0)
						{
							m_errorHandlingMode = ErrorHandlingMode.Abort;
						}
						else
						{
							throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineUnknownSwitch, option.Value));
						}
					}
					break;
				case SingleFileKey:
				case SingleFileShortKey:
					{
						// Takes a plain value only; any attribute is rejected.
						if (option.Attributes.Count > 0)
						{
							throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineUnknownSwitch, option.Attributes[0].Value));
						}
						m_singleFile = option.Value;
					}
					break;
				default:
					base.ReadOption(argument, option);
					break;
			}
		}

		/// <summary>
		/// The format is read from the root element and set on the export before the template
		/// content is loaded into it.
		/// </summary>
		private void LoadTemplate(Export export)
		{
			var templateInfo = new TemplateInfoReader2().GetInfo(m_template, false);
			export.ExportFormat = templateInfo.Format;
			export.LoadTemplate(m_template);
		}

		// Overriding export options from template by options from command line
		private void OverrideOptions(Export export)
		{
			// Export file name
			if (!string.IsNullOrEmpty(m_singleFile))
			{
				// When the template already writes into a single file, its FileName is a file
				// path, so its directory is combined with the singlefile name. For example,
				// template file C:\out\all.sql in single-file mode and singlefile data pass C:\out
				// and data to BuildFileNameFromName.
				var options = export.FormatOptions as IExportOutputOptions;
				var fileName = export.GeneralOptions.FileName;
				if (options != null)
				{
					if (options.ExportDataIntoSingleFile)
					{
						fileName = Path.GetDirectoryName(export.GeneralOptions.FileName);
					}
					options.ExportDataIntoSingleFile = true;
				}
				else if (export.GeneralOptions.ExportToSingleFile)
				{
					fileName = Path.GetDirectoryName(export.GeneralOptions.FileName);
				}
				export.GeneralOptions.FileName = DataExportWizard.BuildFileNameFromName(fileName, m_singleFile, export.ExportFormat);
				export.GeneralOptions.ExportToSingleFile = true;
			}

			// Access stores its path in AccessOptions and prefers the command-line path; other
			// formats copy the template's file name into m_targetFile when no path was given.
			if (export.ExportFormat == FileFormats.Access)
			{
				((AccessOptions)export.FormatOptions).Path = string.IsNullOrEmpty(m_targetFile) ? export.GeneralOptions.FileName : m_targetFile;
			}
			else if (string.IsNullOrEmpty(m_targetFile))
			{
				m_targetFile = export.GeneralOptions.FileName;
			}

			// When the template has no file name but a path was given, a trailing backslash marks
			// the path as a folder, so C:\exports becomes C:\exports\.
			if (string.IsNullOrEmpty(export.GeneralOptions.FileName) && !string.IsNullOrEmpty(m_targetFile))
			{
				if (!m_targetFile.EndsWith("\\"))
				{
					m_targetFile += @"\";
				}
			}

			// ODBC and Access take their target table from the template when none was given on the
			// command line.
			if (string.IsNullOrEmpty(m_targetTableName))
			{
				if (export.ExportFormat == FileFormats.Odbc || export.ExportFormat == FileFormats.Access)
				{
					m_targetTableName = ((DbExportOptionGroup)export.FormatOptions).TargetTableName;
				}
			}

			// Range start
			if (m_rangeStart.HasValue)
			{
				export.GeneralOptions.StartRecordIndex = m_rangeStart.Value;
			}

			// Range length
			if (m_rangeLength.HasValue)
			{
				export.GeneralOptions.ExportRecordCount = m_rangeLength.Value;
			}

			// Error handling mode
			if (m_errorHandlingMode.HasValue)
			{
				export.GeneralOptions.ErrorHandlingMode = m_errorHandlingMode.Value;
			}
		}

		/// <summary>
		/// With no stored source the tables are set with invalidation. Otherwise invalidation
		/// happens only if the named tables differ from the stored ones; when they match, the
		/// column mapping is refreshed, and a false result from the refresh prints the
		/// mapping-changed notice.
		/// </summary>
		private IList<IDbTable> CreateDataSources()
		{
			// Create db objects from source tables
			var tablesInfo = GetProjectingTables();

			if (m_export.DataSource == null)
			{
				m_export.SetDataSource(tablesInfo, true);
			}
			else
			{
				var invalidated = !Export.AreDataSourcesEqual(tablesInfo, (IDictionary<string, IList<string>>)m_export.DataSource);

				m_export.SetDataSource(tablesInfo, invalidated);

				// Update mapping for the new source tables
				if (!invalidated && !m_export.RefreshColumnMapping(null))
				{
					Console.WriteLine(DataExportImportSR.MappingChanged);
				}
			}

			return tablesInfo;
		}

		private int GetDataSourcesCount()
		{
			int count = 0;
			var dict = DataSourceDictionary;
			if (dict != null)
			{
				foreach (var item in dict)
				{
					count += item.Value.Count;
				}
			}

			return count;
		}

		/// <summary>
		/// Null when the export has no data source or its source is not this type-to-names
		/// dictionary.
		/// </summary>
		private IDictionary<string, IList<string>> DataSourceDictionary
		{
			get
			{
				return m_export.DataSource as IDictionary<string, IList<string>>;
			}
		}

		/// <summary>
		/// Dictionary keys are object types, passed to CreateObjectByType, except "Data", which
		/// holds one query. The query path locks a connection and keeps the reader in fields until
		/// DoWorkInternal releases them, and reaching "Data" ends the loop either way. A "Data"
		/// entry without exactly one query adds nothing further.
		/// </summary>
		void RestoreDataSources()
		{
			var dict = DataSourceDictionary;
			if (dict == null)
				return;
			var tables = new List<IDbTable>();

			foreach (var item in dict)
			{
				if (item.Key == "Data")
				{
					// query
					if ((item.Value == null) || (item.Value.Count != 1))
					{
						break;
					}

					var cmd = ConnectionSupport.CreateCommand(null);
					m_connection = ConnectionSupport.LockIDbConnection(null);
					cmd.Connection = m_connection;
					string query = item.Value[0];
					WriteMessage(GlossaryRes.Query + ":" + Environment.NewLine + query);
					m_dataReader = QueryHelper.ExecuteReader(cmd, query, ConnectionSupport.ServerInformation);
					break;
				}
				else
				{
					var descItems = new List<IDbTable>();

					for (int i = 0; i < item.Value.Count; i++)
					{
						var table = ConnectionSupport.CreateObjectByType(item.Value[i], true, false, true, null, item.Key) as IDbTable;
						descItems.Add(table);
					}

					m_export.DescribeTables(descItems, null, false);

					tables.AddRange(descItems);
				}
			}

			var invalidated = true;
			// The reader takes precedence over any tables gathered before the loop stopped.
			invalidated = !Export.AreDataSourcesEqual(m_dataReader ?? (object)tables, dict);
			m_export.SetDataSource(m_dataReader ?? (object)tables, invalidated);

			// Update mapping for the new source tables
			if (!invalidated && !m_export.RefreshColumnMapping(null))
			{
				// A blank line first separates the notice from the query text written earlier.
				if (m_dataReader != null)
				{
					Console.WriteLine();
				}
				Console.WriteLine(DataExportImportSR.MappingChanged);
			}
		}
		/// <summary>
		/// The resource format receives the object name first and the row count second.
		/// </summary>
		private static string GetRowsMessage(int rows, string table)
		{
			return string.Format(DataExportImportSR.CommandLineProgressTemplateRows, table, rows);
		}

		/// <summary>
		/// When progress output is suppressed, the final row count of the last processed object is
		/// written once, and only after an uncanceled export that did not fail.
		/// </summary>
		private void OnExportFinished(object sender, ExportFinishedEventArgs e)
		{
			if (SuppressProgress && !e.Canceled && e.FailException == null && !string.IsNullOrEmpty(m_processedTable))
			{
				WriteMessage(GetRowsMessage(m_rowCounter, m_processedTable));
				Console.WriteLine();
			}
		}

		/// <summary>
		/// Errors that the error report service does not recognize as message exceptions always
		/// abort. Recognized ones are printed, and then the effective error mode decides, whether
		/// it came from the template or from errormode.
		/// </summary>
		void OnRowError(object sender, RowErrorEventArgs e)
		{
			if (!ServiceManager.GetService<IErrorReportService>().IsMessageException(sender, e.Exception))
			{
				// Not supported errors - always throw
				e.Action = RowErrorAction.ThrowException;
			}
			else
			{
				WriteMessage(string.Format(CultureInfo.CurrentCulture, DataEditorSR.DataExportCannotExportRow, e.Exception.Message));				

				if (m_export.GeneralOptions.ErrorHandlingMode == ErrorHandlingMode.Abort)
				{
					e.Action = RowErrorAction.ThrowException;
				}
				else
				{
					e.Action = RowErrorAction.Ignore;
				}
			}
		}

		/// <summary>
		/// The counter restarts at 1 whenever the object name changes under an ordinal comparison,
		/// so rows from A, A, B count 1, 2, 1.
		/// </summary>
		void OnRowExporting(object sender, DataRowExportingEventArgs e)
		{
			if (string.Equals(e.ObjectName, m_processedTable, StringComparison.Ordinal))
			{
				m_rowCounter++;
			}
			else
			{
				m_rowCounter = 1;
				m_processedTable = e.ObjectName;
			}

			WriteProgressMessage(GetRowsMessage(m_rowCounter, m_processedTable), m_processedTable);
		}		
	}
}

namespace DataImportWizards
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using Devart.SytaTor;
	using Devart.Shell;

	/// <summary>
	/// Reads just enough of a template to learn its format and build its description.
	/// </summary>
	internal class TemplateInfoReader2 : InfoHelper
	{
		/// <summary>
		/// Filled lazily on first use and shared by all instances; GoogleSheets has no entry, so
		/// that format can only come from a DataExportTemplate Format attribute.
		/// </summary>
		private static Dictionary<string, FileFormats> formatMap;

		internal static Dictionary<string, FileFormats> GetFormatMap()
		{
			if (formatMap == null)
			{
				formatMap = new Dictionary<string, FileFormats>();
				formatMap.Add("DbfOptions", FileFormats.Dbf);
				formatMap.Add("CsvOptions", FileFormats.Csv);
				formatMap.Add("AccessOptions", FileFormats.Access);
				formatMap.Add("ExcelOptions", FileFormats.Excel);
				formatMap.Add("Excel2007Options", FileFormats.Excel2007);
				formatMap.Add("HtmlOptions", FileFormats.Html);
				formatMap.Add("OdbcOptions", FileFormats.Odbc);
				formatMap.Add("PdfOptions", FileFormats.Pdf);
				formatMap.Add("RtfOptions", FileFormats.Rtf);
				formatMap.Add("TextOptions", FileFormats.Text);
				formatMap.Add("JsonOptions", FileFormats.Json);
				formatMap.Add("XmlOptions", FileFormats.Xml);
				formatMap.Add("SqlOptions", FileFormats.Sql);
			}
			return formatMap;
		}

		/// <summary>
		/// Value is a file path, or a manifest resource name when isResource is true; resolving is
		/// disabled so the load fetches no external resources. Only the first element counts:
		/// DataExportTemplate takes its Format attribute parsed case-insensitively, and any other
		/// element name is looked up in the map. An unknown name or a document with no element
		/// becomes a corrupt-template MessageException, I/O and access failures keep their own
		/// message, and the stream is closed in every case.
		/// </summary>
		public override TemplateInfo GetInfo(string value, bool isResource)
		{
			var xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			Stream stream = null;
			try
			{
				if (isResource)
				{
					var asm = System.Reflection.Assembly.GetExecutingAssembly();
					stream = asm.GetManifestResourceStream(value);
				}
				else
				{
					stream = new FileStream(value, FileMode.Open, FileAccess.Read);
				}

				var format = FileFormats.Text;
				bool bFound = false;
				xmlDocument.Load(stream);

				foreach (XmlNode child in xmlDocument.ChildNodes)
				{
					if (child.NodeType == XmlNodeType.Element)
					{
						if (child.Name == "DataExportTemplate")
						{
							format = (FileFormats)Enum.Parse(typeof(FileFormats), child.Attributes["Format"].Value, true);
						}
						else
						{
							if (!GetFormatMap().TryGetValue(child.Name, out format))
							{
								throw new ArgumentException();
							}
						}

						bFound = true;
						break;
					}
				}

				if (!bFound)
				{
					throw new ArgumentException();
				}

				var description = GetFormatDescription(format);
				TemplateInfo templateInfo;

				// ODBC and GoogleSheets templates use the constructor that takes an extra empty
				// string.
				if (format == FileFormats.Odbc || format == FileFormats.GoogleSheets)
				{
					templateInfo = new TemplateInfo(format, true, false, description, string.Empty);
				}
				else
				{
					templateInfo = new TemplateInfo(format, true, false, description);
				}

				templateInfo.Embedded = isResource;
				templateInfo.ResourceName = value;

				return templateInfo;
			}
			catch (IOException e)
			{
				throw new MessageException(e.Message, e);
			}
			catch (UnauthorizedAccessException e)
			{
				throw new MessageException(e.Message, e);
			}
			catch (Exception e)
			{
				if (e is XmlException || e is ArgumentNullException || e is ArgumentException || e is InvalidOperationException)
				{
					throw new MessageException(DbErrorsRes.ErrorCorruptTemplate, e);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}

		/// <summary>
		/// Formats without a case get an empty description.
		/// </summary>
		private static string GetFormatDescription(FileFormats format)
		{
			switch (format)
			{
				case FileFormats.Csv:
					return DataEditorSR.FormatDescriptionCsv;
				case FileFormats.Text:
					return DataEditorSR.FormatDescriptionText;
				case FileFormats.Xml:
					return DataEditorSR.FormatDescriptionXml;
				case FileFormats.Json:
					return DataEditorSR.FormatDescriptionJson;
				case FileFormats.Excel:
					return DataEditorSR.FormatDescriptionExcel;
				case FileFormats.Excel2007:
					return DataEditorSR.FormatDescriptionExcel2007;
				case FileFormats.Dbf:
					return DataEditorSR.FormatDescriptionDbf;
				case FileFormats.Access:
					return DataEditorSR.FormatDescriptionAccess;
				case FileFormats.Odbc:
					return DataEditorSR.FormatDescriptionOdbc;
				case FileFormats.Html:
					return DataEditorSR.FormatDescriptionHtml;
				case FileFormats.Rtf:
					return DataEditorSR.FormatDescriptionRtf;
				case FileFormats.Pdf:
					return DataEditorSR.FormatDescriptionPdf;
				case FileFormats.Sql:
					return DataEditorSR.FormatDescriptionSql;
				case FileFormats.GoogleSheets:
					return DataEditorSR.FormatDescriptionGoogleSheets;
				default:
					return string.Empty;
			}
		}
	}
}
