/*
 * Holds settings for plain-text and CSV imports, split by delimiter, fixed width or markers. The
 * constructor flag picks CSV or text defaults and has no setter; Clone preserves it by
 * constructing with the same flag before calling CopyTo. CheckOptionsValidity enforces the rules
 * between fields. Separately from the persistent properties, Save and Load handle only the
 * delimiter mode and the delimiter, which SaveToRegistry and LoadFromRegistry write and read under
 * a per-user registry key. GetValue and IsOptionSupported answer four option names themselves and
 * pass every other name to the base class.
 */
using System;
using System.Text;
using Devart.Shell;
using Microsoft.Win32;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// A container for the options of the TextImport (CSVImport) wizards.
	/// </summary>
	public class TextImportOptions : DataImportOptions
	{
		#region Constructors

		public TextImportOptions(bool isCsvImport)
		{
			this.isCsvImport = isCsvImport;
			if (isCsvImport)
			{
				this.delimiter = ";";
				this.quoteChar = '"';
				this.headerPosition = 1;
				this.skipLinesCount = 1;
			}
			else
			{
				// Text defaults are a "|" delimiter and a quote character of '\0', with header
				// position and skip count both left at 0.
				this.delimiter = "|";
				this.quoteChar = '\0';
			}
            this.DelimiterMode = Devart.SytaTor.DataImport.DelimiterMode.AutoDefined;
            // The shell's registry root is joined directly to "Options" with no separator added.
            // CSV and text instances share this one key.
            this.regFilePath = string.Format("{0}{1}\\{2}", ServiceManager.Shell.GetRegistryRoot(), "Options", "TextImportOptions");
        }

		#endregion

		#region Public Properties

		/// <summary>
		/// Specifies the file to import from.
        /// </summary>
        [Persistent]
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        /// <summary>
        /// Specifies the file encoding.
        /// </summary>
        [Persistent]
        public Encoding Encoding
        {
            get { return this.encoding; }
            set { this.encoding = value; }
        }

		/// <summary>
		/// Specifies text importing type: as delimited text, as fixed width text or as data 
		/// splitted by markers
		/// </summary>
		[Persistent]
		public TextImportColumnSplitting ColumnSplittingType
		{
			get { return this.columnSplittingType; }
			set { this.columnSplittingType = value; }
		}

		/// <summary>
		/// Specifies mode for defining a delimiter between text fields.
		/// </summary>
		[Persistent]
		public DelimiterMode DelimiterMode
		{
			get { return this.delimiterMode; }
			set { this.delimiterMode = value; }
		}

		/// <summary>
		/// Specifies delimiter that defined automatically.
		/// </summary>
        [Persistent]
        public char AutoDefinedDelimiter
        {
            get { return this.autoDefinedDelimiter; }
            set { this.autoDefinedDelimiter = value; }
        }

		/// <summary>
		/// Specifies the delimiter character(s) which separates text fields 
		/// in the file to import from.
		/// </summary>
		[Persistent]
		public string Delimiter
        {
            get { return this.delimiter; }
            set { this.delimiter = value; }
        }
		/// <summary>
		/// Specifies the width of the column when data file has L-format
		/// (text with fixed width columns).
		/// </summary>
		[Persistent]
		public int ColumnWidth
        {
            get { return this.columnWidth; }
            set { this.columnWidth = value; }
        }
		/// <summary>
		/// Specifies the type of the quotes that marks the beginning and the end of
		/// the text fields in the file to import from.
		/// </summary>
		[Persistent]
		public char QuoteChar
        {
            get { return this.quoteChar; }
            set { this.quoteChar = value; }
        }

		/// <summary>
		/// Specifies the count of rows to skip from the upper margin when importing
		/// the text file.
		/// </summary>
		[Persistent]
		public int SkipLinesCount
        {
            get { return this.skipLinesCount; }
            set { this.skipLinesCount = value; }
        }
		/// <summary>
		/// Specifies whether to import only even (true) or only uneven (false) lines from the 
		/// import file.
		/// </summary>
		[Persistent]
		public bool ImportEvenLinesOnly
        {
            get { return this.importEvenLinesOnly; }
            set { this.importEvenLinesOnly = value; }
        }

		/// <summary>
		/// Specifies the header row position when importing delimited text file.
		/// </summary>
		[Persistent]
		public int HeaderPosition
        {
            get { return this.headerPosition; }
            set { this.headerPosition = value; }
        }

		/// <summary>
		/// Specifies markers used for splitting columns in 'Custom' import mode.
		/// </summary>
		[Persistent]
		public int[] Markers
        {
            get { return this.markers; }
            set { this.markers = value; }
        }
		/// <summary>
		/// Specifies use of Binary Hex form for binary format.
		/// </summary>
		public bool UseHexForBinary
        {
            // Has no setter and no backing field; it is true exactly when the object was built for
            // CSV.
            get { return this.IsCsvImport(); }
        }

        #endregion

        #region Public Methods

        internal bool IsCsvImport()
        {
            return this.isCsvImport;
        }

        public override object Clone()
        {
            // isCsvImport has no property, so it is passed to the constructor; CopyTo then carries
            // over the remaining settings.
            object opt = new TextImportOptions(this.isCsvImport);
            this.CopyTo((IOptionGroup)opt);
            return opt;
        }

		public override void CheckOptionsValidity()
        {
            base.CheckOptionsValidity();

            // The header must lie within the skipped lines: header 3 with skip 2 throws, while
            // header 1 with skip 1 passes.
            if (this.headerPosition > this.skipLinesCount)
            {
                throw new InvalidOperationException("The header position can't be greater than the count of skip lines");
            }

            if (string.IsNullOrEmpty(this.fileName))
            {
                throw new InvalidOperationException("The name of file can't be null or empty");
            }

            if (this.encoding == null)
            {
                throw new InvalidOperationException("Encoding can't be null");
            }

            // Only the three listed splitting types get extra checks.
            switch (this.columnSplittingType)
            {
                case TextImportColumnSplitting.Delimiter:
                    if (string.IsNullOrEmpty(this.delimiter))
                    {
                        throw new InvalidOperationException("The field splitter can't be null or empty");
                    }
                    break;
                case TextImportColumnSplitting.FixedWidth:
                    // Fixed-width and custom splitting are allowed only for plain-text imports.
                    if (this.isCsvImport)
                    {
                        throw new InvalidOperationException("Fixed width splitting connot by applied for CSV import.");
                    }
                    if (this.columnWidth < 1)
                    {
                        throw new InvalidOperationException("The width of column cannot be less than one");
                    }
                    break;
                case TextImportColumnSplitting.Custom:
                    if (this.isCsvImport)
                    {
                        throw new InvalidOperationException("Custom splitting connot by applied for CSV import.");
                    }
                    if (this.markers == null)
                    {
                        throw new InvalidOperationException("Markers cannot be null");
                    }
                    if (this.markers.Length < 2)
                    {
                        throw new InvalidOperationException("There have to be two or more markers");
                    }
                    // Checks each marker except the last for being non-negative and strictly less
                    // than the next one; the last marker then is at least 1. For example, {0, 10,
                    // 25} passes, {0, 10, 10} fails as unsorted, and {-1, 5} fails as negative.
                    for (int i = 0; i < this.markers.Length - 1; i++)
                    {
                        if (this.markers[i] < 0)
                        {
                            throw new InvalidOperationException("Marker cannot be less then 0");
                        }
                        if (this.markers[i] >= this.markers[i + 1])
                        {
                            throw new InvalidOperationException("Markers are not sorted");
                        }
                    }
                    break;
            }

            // The even-lines filter is rejected for CSV.
            if (this.isCsvImport && this.importEvenLinesOnly)
            {
                throw new InvalidOperationException("Import just even lines cannot be applied for CSV import. This option is useful for TXT format when lines are separated.");
            }
        }

        public override object GetValue(string optionName)
        {
            // Names are compared by ordinal, case-sensitive string equality. Names not matched
            // here fall through to the base class.
            if (optionName == "UseHexForBinary")
            {
                return this.UseHexForBinary;
            }
            else if (optionName == "AutoDefinedDelimiter")
            {
                return this.AutoDefinedDelimiter;
            }
            else if (optionName == "Delimiter")
            {
                return this.Delimiter;
            }
            else if (optionName == "DelimiterMode")
            {
                return this.DelimiterMode;
            }
            else
            {
                return base.GetValue(optionName);
            }
        }

        public override bool IsOptionSupported(string optionName)
        {
            // Must list the same four names that GetValue answers itself.
            return optionName == "UseHexForBinary" ||
                    optionName == "AutoDefinedDelimiter" ||
                    optionName == "Delimiter" ||
                    optionName == "DelimiterMode" ||
                    base.IsOptionSupported(optionName);
        }

        public override void Save(RegistryKey key)
        {
            // Only these two values are written, with the mode stored as its integer value.
            key.SetValue("DelimiterMode", (int)this.DelimiterMode);
            key.SetValue("Delimiter", this.Delimiter);
        }


        public override void Load(RegistryKey key)
        {
            // Each value is applied only if present, so a missing name keeps the current value,
            // such as the constructor default.
            if (System.Linq.Enumerable.Contains<string>(key.GetValueNames(), "DelimiterMode"))
            {
                this.DelimiterMode = (DelimiterMode)Convert.ToInt32(key.GetValue("DelimiterMode"));
            }

            if (System.Linq.Enumerable.Contains<string>(key.GetValueNames(), "Delimiter"))
            {
                this.Delimiter = key.GetValue("Delimiter").ToString();
            }
        }

        internal void SaveToRegistry()
        {
            // Opened writable. Existing values are deleted first so that only what Save writes
            // remains, and the key is created if it is absent.
            RegistryKey root = Registry.CurrentUser.OpenSubKey(this.regFilePath, true);

            if (root == null)
            {
                root = Registry.CurrentUser.CreateSubKey(this.regFilePath);
            }
            else
            {
                foreach (string valueName in root.GetValueNames())
                {
                    root.DeleteValue(valueName, false);
                }
            }

            if (root != null)
                try
                {
                    // The finally block closes the key even if Save throws.
                    Save(root);
                }
                finally
                {
                    root.Close();
                }
        }

        internal void LoadFromRegistry()
        {
            // Opened read-only. If the key is absent, nothing is loaded and the current settings
            // stay.
            RegistryKey root = Registry.CurrentUser.OpenSubKey(this.regFilePath);
            if (root != null)
                try
                {
                    Load(root);
                }
                finally
                {
                    root.Close();
                }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Computed once in the constructor from the shell's registry root.
        /// </summary>
        string regFilePath;

        private string fileName;
        private TextImportColumnSplitting columnSplittingType;
        private int skipLinesCount;
        private int headerPosition;
        private string delimiter;
        private int[] markers;
        private char quoteChar;
        private bool importEvenLinesOnly;
        private bool isCsvImport;
        private DelimiterMode delimiterMode;
        private char autoDefinedDelimiter;
        private Encoding encoding = Encoding.Default;
        /// <summary>
        /// The default of 50 satisfies the fixed-width rule that a column must be at least 1 wide.
        /// </summary>
        private int columnWidth = 50;
        #endregion
    }
}
