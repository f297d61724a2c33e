/*
 * Reads and writes import template XML, normalizes numeric text for import, and wires up the data
 * import menu command. WriteTemplate emits a root ImportTemplate element with FormatVersion 4,
 * followed by Format, FileSupport, PasswordSupport, TargetInfo, Options, ImportMode and
 * ColumnMappings in that order. ReadTemplate walks the same sequence, and
 * TemplateInfoReader.ReadTemplateInfo consumes the first three elements. Much of the reading moves
 * by fixed counts of reader.Read calls, so it depends on whitespace being skipped and on element
 * order matching the writer. The command handlers share a static provider Guid, which
 * BindCommandHandlers sets and which is used when a command arrives without one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Globalization;

using Devart.Shell;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Common.Utils;

using Devart.SytaTor;
using Devart.SytaTor.DataImport;

namespace Devart.SytaTor.DataImport
{
	#region ExtensionMethods
	public static class Extensions
	{
		/// <summary>
		/// Reads a simple element's text and leaves the reader past the element. For
		/// &lt;X&gt;abc&lt;/X&gt; with the reader on the start tag, Read moves to the text and
		/// keeps its value "abc", then two more Reads pass the text and the end tag. An empty
		/// element &lt;X/&gt; needs only one Read and yields an empty string. A non-empty element
		/// is expected to hold a single text node.
		/// </summary>
		public static string ReadMappingElementPart(this XmlReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return String.Empty;
			}
			else
			{
				reader.Read();
				var value = reader.Value;
				reader.Read();
				reader.Read();
				return value;
			}
		}
	}
	#endregion

	#region TargetImportOptions
	/// <summary>
	/// Option group persisted as a TargetInfo element, holding the target connection name,
	/// connection string and table.
	/// </summary>
	public class TargetImportOptions : OptionGroup
	{
		#region Properties
		public const string Tag = "TargetInfo";

		private string _connectionName;
		[Devart.Shell.PersistentAttribute]
		[DefaultValue("")]
		public string ConnectionName
		{
			get { return _connectionName; }
			set { _connectionName = value; }
		}

		private string _connectionString;
		[Devart.Shell.PersistentAttribute]
		[DefaultValue("")]
		public string ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		private string _targetTable;
		[Devart.Shell.PersistentAttribute]
		[DefaultValue("")]
		public string TargetTable
		{
			get { return _targetTable; }
			set { _targetTable = value; }
		}
		#endregion

		#region Serialize Methods

		public override void Save(XmlWriter xmlOut)
		{
			xmlOut.WriteStartElement(Tag);
			base.Save(xmlOut);
			xmlOut.WriteEndElement();
		}

		public override void Load(XmlReader xmlIn)
		{
			// Load must start on the TargetInfo element itself and rejects any other current node.
			if (xmlIn.Name != Tag)
			{
				throw new ArgumentException("wrong current node", nameof(xmlIn));
			}

			{
				// For a non-empty element the reader first steps into its content before
				// base.Load. The final Read advances one more node, which for <TargetInfo/> moves
				// past the empty element.
				if (!xmlIn.IsEmptyElement)
				{
					xmlIn.Read();
					base.Load(xmlIn);
				}
				xmlIn.Read();
			}
		}
		#endregion
	}
	#endregion
}

namespace DataImportWizards
{
    #region ImportTemplateSerializer
    /// <summary>
    /// Moves an Import's format, flags, target, options, mode and mappings to and from a template
    /// document. _autotestMode, together with the Autotest feature, decides whether credentials
    /// stay in saved options.
    /// </summary>
    internal class ImportTemplateSerializer
    {
        private readonly Import _import;

        private bool _autotestMode;

        #region Constructors

        public ImportTemplateSerializer(Import import)
        {
            this._import = import;
        }

        #endregion

        internal bool GetAutotestMode()
        {
            return _autotestMode;
        }

        internal void SetAutotestMode(bool value)
        {
            _autotestMode = value;
        }

        #region Serialization

        /// <summary>
        /// Order matters because each step expects the reader where the previous one left it. The
        /// Read after the optional TargetInfo load runs for every version, including version 1 or
        /// lower, where TargetInfo is not loaded.
        /// </summary>
        public void ReadTemplate(XmlTextReader reader)
        {
            int version;
            TemplateInfo templateInfo = TemplateInfoReader.ReadTemplateInfo(reader, out version);

            this._import.Format = templateInfo.Format;
            // FileSupport feeds SetIsEnabled and PasswordSupport feeds SetIgnoreWarnings, the same
            // pairing WriteTemplate uses, so a save followed by a load keeps both flags.
            this._import.SetIsEnabled(templateInfo.ShowFileName);
            this._import.SetIgnoreWarnings(templateInfo.ShowPassword);

            if (version > 1)
            {
                this._import.TargetInfo.Load(reader);
            }
            reader.Read();

            this._import.Options.Load(reader);
            reader.Read();

            CheckMode(reader, version);
            LoadMappings(reader, version);
        }

        public void WriteTemplate(XmlTextWriter writer)
        {
            writer.WriteStartDocument();

            writer.WriteComment(" Devart (www.vendor.example), import template file");
            writer.WriteComment(" Modifying this generated file will probably render it invalid ");
            writer.WriteStartElement("ImportTemplate");
            // Readers compare against this number: a version above 1 means a TargetInfo element is
            // read, and a version above 2 means ImportMode holds a DmlType name.
            writer.WriteAttributeString("FormatVersion", 4.ToString(CultureInfo.InvariantCulture));
            
            writer.WriteStartElement("Format");
            writer.WriteString(this._import.Format.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("FileSupport");
            writer.WriteString(this._import.GetIsEnabled().ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("PasswordSupport");
            writer.WriteString(this._import.GetIgnoreWarnings().ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            this._import.TargetInfo.Save(writer);

            SaveOptions(writer);
            SaveMode(writer);
            // ColumnMappings is written last, matching LoadMappings, which runs after CheckMode.
            this._import.GetColumnMappings().WriteXml(writer);

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        #endregion

        #region Support Methods

        private void SaveMode(XmlTextWriter writer)
        {
            writer.WriteStartElement("ImportMode");
            writer.WriteValue(this._import.Mode.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// If the current node is not ImportMode, Mode keeps its value and nothing is consumed.
        /// Templates of version 2 or lower store legacy words, which are matched
        /// case-insensitively; for example "replace" becomes DmlType.InsertOrUpdate, and an unknown
        /// word throws XmlException. Newer templates hold the DmlType name written by SaveMode.
        /// </summary>
        private void CheckMode(XmlTextReader reader, int version)
        {
            if (reader.Name != "ImportMode")
            {
                return;
            }

            reader.Read();

            if (version <= 2)
            {
                switch (reader.Value.ToUpperInvariant())
                {
                    case "APPEND":
                        this._import.Mode = DmlType.Insert;
                        break;
                    case "UPDATE":
                        this._import.Mode = DmlType.Update;
                        break;
                    case "REPLACE":
                        this._import.Mode = DmlType.InsertOrUpdate;
                        break;
                    case "DELETE":
                        this._import.Mode = DmlType.Delete;
                        break;
                    case "REPOPULATE":
                        this._import.Mode = DmlType.Repopulate;
                        break;
                    default:
                        throw new XmlException("ImportMode");
                }
            }
            else
            {
                this._import.Mode = (DmlType)Enum.Parse(typeof(DmlType), reader.Value, true);
            }

            // The two Reads step over the text node and the ImportMode end tag, leaving the reader
            // on the following node.
            reader.Read();
            reader.Read();
        }

        private void LoadMappings(XmlTextReader reader, int version)
        {
            // Reset runs whether or not a ColumnMappings element follows, while ReadXml runs only
            // when the reader is on one.
            this._import.GetColumnMappings().Reset();

            if (reader.Name == "ColumnMappings")
            {
                this._import.GetColumnMappings().ReadXml(reader, version);
            }
        }

        /// <summary>
        /// Credentials are cleared unless the Autotest feature is available and autotest mode is
        /// on. The clearing is applied to the object returned by Clone: Access options lose the
        /// whole connection string, and other options that support a "Password" option get an empty
        /// one.
        /// </summary>
        private void SaveOptions(XmlTextWriter writer)
        {
            writer.WriteStartElement("Options");
            var options = (DataImportOptions)this._import.Options.Clone();
            if (!ServiceManager.Features.IsAvailable("Autotest") || !GetAutotestMode())
            {
                if (options is AccessImportOptions access)
                {
                    access.ConnectionString = null;
                }
                else if (options.IsOptionSupported("Password"))
                {
                    options.SetValue("Password", string.Empty);
                }
            }
            options.Save(writer);
            writer.WriteEndElement();
        }
        #endregion
    }
    #endregion

    #region TemplateInfoReader
    /// <summary>
    /// Reads only the header of a template to describe it, from either a file path or an embedded
    /// resource name.
    /// </summary>
    internal class TemplateInfoReader : InfoHelper
	{
		public override TemplateInfo GetInfo(string template, bool isResource)
		{
			XmlTextReader reader = null;
			try
			{
				if (isResource)
				{
					reader = new XmlTextReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(template));
				}
				else
				{
					reader = new XmlTextReader(template);
				}

				// With no resolver, external references in the document are not fetched.
				// Whitespace nodes are dropped because ReadTemplateInfo moves by fixed Read
				// counts, and any whitespace node would shift them.
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
                TemplateInfo info = ReadTemplateInfo(reader, out _);

				info.Embedded = isResource;
				info.ResourceName = template;

				return info;
			}
			finally
			{
				// The reader is closed in every case, including when ReadTemplateInfo throws.
				if (reader != null)
					reader.Close();
			}
		}

		/// <summary>
		/// Reads FormatVersion from the root (0 when absent), then the Format, FileSupport and
		/// PasswordSupport values in that fixed order. After the first value, each is reached by
		/// stepping over the previous end tag, then the next start tag, then into its text node.
		/// The closing two Reads pass the PasswordSupport end tag and land on the following node.
		/// Reader and parsing errors of the listed kinds become a MessageException carrying the
		/// original as its inner exception.
		/// </summary>
		internal static TemplateInfo ReadTemplateInfo(XmlTextReader reader, out int version)
		{
			try
			{
				reader.MoveToContent();
				string formatVersion = reader.GetAttribute("FormatVersion");
				if (!string.IsNullOrEmpty(formatVersion))
				{
					version = int.Parse(formatVersion, NumberStyles.Integer);
				}
				else
				{
					version = 0;
				}

				reader.Read();
				reader.Read();
				FileFormats format = (FileFormats)Enum.Parse(typeof(FileFormats), reader.Value, true);

				reader.Read();
				reader.Read();
				reader.Read();
				bool showFileName = bool.Parse(reader.Value);

				reader.Read();
				reader.Read();
				reader.Read();
				bool showPassword = bool.Parse(reader.Value);

				reader.Read();
				reader.Read();

				return new TemplateInfo(format, showFileName, showPassword, GetFormatDescription(format));
			}
			catch (Exception ex) when (ex is XmlException || ex is ArgumentException ||
				ex is InvalidOperationException || ex is IOException ||
				ex is UnauthorizedAccessException || ex is FormatException)
			{
				throw new MessageException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Formats not listed here get an empty description.
		/// </summary>
		private static string GetFormatDescription(FileFormats format)
		{
			switch (format)
			{
				case FileFormats.Csv:
					return DataExportImportSR.FormatDescriptionCsv;
				case FileFormats.Text:
					return DataExportImportSR.FormatDescriptionText;
				case FileFormats.Xml:
					return DataExportImportSR.FormatDescriptionXml;
				case FileFormats.Excel:
					return DataExportImportSR.FormatDescriptionExcel;
				case FileFormats.Excel2007:
					return DataExportImportSR.FormatDescriptionExcel2007;
				case FileFormats.GoogleSheets:
					return DataExportImportSR.FormatDescriptionGoogleSheets;
				case FileFormats.Dbf:
					return DataExportImportSR.FormatDescriptionDbf;
				case FileFormats.Access:
					return DataExportImportSR.FormatDescriptionAccess;
				case FileFormats.Odbc:
					return DataExportImportSR.FormatDescriptionOdbc;
				case FileFormats.Json:
					return DataExportImportSR.FormatDescriptionJson;
				default:
					return string.Empty;
			}
		}
	}
    #endregion


	#region DataImportCommands

	/// <summary>
	/// Registers the data import command group and binds the menu command so that it opens the
	/// import wizard.
	/// </summary>
	static class DataImportCommands
	{
		internal static void RegisterCommands(Guid registerFor)
		{
			const string groupName = "DataImport";

			ICommandService commands = ServiceManager.Commands;

			commands.RegisterCommandGroup(groupName, registerFor);

			// Add commands
			commands.AddCommand("DataImport", groupName, "Database", DataExportImportSR.DataImportCmdText,
				DataExportImportSR.DataImportCmdToolTip, 2303, default(CommandBehaviour));
			// Both commands share the same tooltip and image number, but only DataImportMenu gets
			// handlers in BindCommandHandlers.
			commands.AddCommand("DataImportMenu", groupName, "Database", DataExportImportSR.DataImportMenuCmdText,
				DataExportImportSR.DataImportCmdToolTip, 2303, default(CommandBehaviour));
		}

		/// <summary>
		/// Provider Guid stored by BindCommandHandlers; it stays Guid.Empty until that call.
		/// </summary>
		private static Guid myRegisterFor = Guid.Empty;

		internal static void BindCommandHandlers(ICommandTarget commandTarget, Guid registerFor)
		{
			DataImportCommands.myRegisterFor = registerFor;

			const string groupName = "DataImport";

			commandTarget.RegisterCommandHandlers("DataImportMenu", groupName, DataImportMenu_Exec, DataImportMenu_Update);
		}

		private static void DataImportMenu_Exec(ICommand command, ref CommandStatus status, object args)
		{
			// A Guid passed as the command argument takes precedence over the stored one.
			ShowDataImport(args is Guid ? (Guid)args : myRegisterFor);
		}

		private static void DataImportMenu_Update(ICommand command, ref CommandStatus status, object args)
		{
			IDatabaseProviderService service = ServiceManager.GetService<IDatabaseProviderService>();

			// The command is enabled only while the provider service reports at least one database
			// provider.
			command.Enabled = (service.Count > 0);
		}

		static void ShowDataImport(Guid provider)
		{
			IDataImportService service = ServiceManager.GetService<IDataImportService>();

			service.ShowImportWizard(provider);
		}
	}
	#endregion

	#region NumericParser
	static class NumericParser
	{
		/// <summary>
		/// Cuts the numeric span out of line and rewrites it in invariant form. Group separators
		/// are removed, a custom decimal separator becomes '.', and a minus is kept if only
		/// whitespace separates it from the span. Text made only of digits returns false and is
		/// left untouched, and text with neither a digit nor the custom decimal separator throws
		/// FormatException. With decimalSeparator '.', "$12.5" becomes "12.5" and returns true,
		/// because the dropped "$" makes the lengths differ; "-5" stays as is and returns false.
		/// </summary>
		public static bool TryNormalizeNumber(ref string line, char? groupSpearator, char? decimalSeparator)
		{
			if (line == null)
			{
				throw new ArgumentNullException(nameof(line));
			}

			if (line.Length == 0)
			{
				return false;
			}

			bool decimalCustomSeparator = decimalSeparator != null;
			int beginOfValues = -1;

			bool isInteger = true;
			// The loop finds beginOfValues, the first digit or custom decimal separator. isInteger
			// stays true only if every character is a digit, since the loop breaks at the first
			// non-digit once the start is known.
			for (int i = 0; i < line.Length; ++i)
			{
				bool isDigit = char.IsDigit(line[i]);
				isInteger &= isDigit;
				if (!isDigit && (!decimalCustomSeparator || line[i] != decimalSeparator))
				{
					if (beginOfValues == -1)
					{
						continue;
					}
				}

				if (beginOfValues == -1)
				{
					beginOfValues = i;
				}

				if (!isInteger && beginOfValues != -1)
				{
					break;
				}
			}

			if (isInteger)
			{
				return false;
			}

			if (beginOfValues == -1)
			{
				throw new FormatException(String.Format(
					CultureInfo.CurrentCulture,
					DataExportImportSR.ErrorIncorrectNumericValue,
					MiscUtils.GetShortString(line, maxLogValueLength)
				));
			}

			//поиск окончания в исходной строке (учитывая пробелы в конце)
			int endOfValues = line.Length - 1;
			// Scanning back, endOfValues stops at the last digit, so trailing text such as spaces
			// or a unit is dropped.
			for (; endOfValues >= beginOfValues; endOfValues--)
			{
				if (char.IsDigit(line[endOfValues]))
				{
					break;
				}
			}

			//поиск знака перед числом в исходной строке (учитывая пробелы)
			bool minus = false;
			int countOfSpeceBeforeNegative = 0;
			// Only whitespace may sit between a '-' and the span. countOfSpeceBeforeNegative
			// counts whitespace directly before the span so that the final length comparison
			// treats it as belonging to the number.
			for (int i = beginOfValues - 1; i >= 0; i--)
			{
				if (line[i] == '-')
				{
					minus = true;
					break;
				}
				if (!char.IsWhiteSpace(line[i]))
				{
					break;
				}
				++countOfSpeceBeforeNegative;
			}

			//создание массива новой длины
			int newValueLength = (endOfValues - beginOfValues) + (minus ? 2 : 1);

			// The buffer is sized for the whole span plus a minus. Skipped group separators leave
			// its tail unused, which is why iter, not the array length, sets the result.
			char[] newArray = new char[newValueLength];
			int iter = 0;

			if (minus)
			{
				newArray[iter++] = '-';
			}

			//цикл на заполнение нового массива + проверка
			bool decimalPoint = false;
			for (int i = beginOfValues; i <= endOfValues; i++)
			{
				char currentChar = line[i];

				// Group separators are dropped. With no custom decimal separator only digits are
				// accepted, so "1.5" throws. With one, a second occurrence throws, and '-', '+',
				// 'e' and 'E' are also allowed, as in "1,5e3".
				if (groupSpearator == null || currentChar != groupSpearator.Value)
				{
					if (decimalCustomSeparator && currentChar == decimalSeparator)
					{
						if (decimalPoint)
						{
							// в числе уже имеется один разделитесь дробной части - всё плохо
							throw new FormatException(String.Format(
								CultureInfo.CurrentCulture,
								DataExportImportSR.ErrorIncorrectNumericValue,
								MiscUtils.GetShortString(line, maxLogValueLength)
							));
						}

						decimalPoint = true;
						currentChar = '.';
					}
					else if (!IsValidCharacter(currentChar, decimalCustomSeparator))
					{
						// не валидный символ - всё плохо
						throw new FormatException(String.Format(
							CultureInfo.CurrentCulture,
							DataExportImportSR.ErrorIncorrectNumericValue,
							MiscUtils.GetShortString(line, maxLogValueLength)
						));
					}

					newArray[iter++] = currentChar;
				}
			}

			// This is true when line holds characters outside the span, its minus and the
			// whitespace directly before it, such as the "$" in "$12.5".
			bool isCorrect = (line.Length != (newValueLength + countOfSpeceBeforeNegative));

			// line is replaced only when characters were removed or a decimal separator was
			// converted; otherwise the caller's string stays as it was.
			if (iter != line.Length || decimalPoint)
			{
				line = new string(newArray, 0, iter);
			}

			return isCorrect;
		}

		#region private support methods

		static private bool IsValidCharacter(char chr, bool decimalCustomSeparator)
		{
			return char.IsDigit(chr) || decimalCustomSeparator &&
				(chr == '-' || chr == '+' || chr == 'e' || chr == 'E');
		}

		#endregion

		/// <summary>
		/// Passed to GetShortString to cap how much of the offending value is quoted in
		/// FormatException messages.
		/// </summary>
		static int maxLogValueLength = 100;
	}
	#endregion
}
