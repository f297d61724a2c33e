/*
 * Option groups for data import: a shared base holding format, logging, batching, synchronization
 * and error-handling settings, plus subclasses that add DBF file settings and database-source
 * settings. IsOptionSupported and GetValue answer for a fixed set of names here and hand every
 * other name to the base OptionGroup. CheckOptionsValidity does nothing in the base. Each subclass
 * calls the base first, then throws InvalidOperationException naming the missing field.
 */
using System;
using System.Data;
using System.Text;
using System.Globalization;
using System.ComponentModel;
using System.Xml.Serialization;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataImport
{
	#region DataImportOptions

	/// <summary>
	/// Provides the options used for the <see cref="IDataImport.Process" /> method.
	/// </summary>
	public class DataImportOptions : OptionGroup
	{
		#region Members

		private string dateTimeFormat;
		private SynchronizeType synchronize;
		private bool openScriptInEditor;
		private bool addTimestampToSynchronizationFileName;
		private string synchronizationFileName;
		private string synchronizationEditorFileName;
		private string boolean;
		private string nullValue;
		private string thousandSeparator;
		private bool writeLog;
		private string logFileName;
		private bool useBulkInsert;
		private bool detectHexForBinary;
		private int maxBatchSize;
		private ErrorHandlingMode errorHandlingMode;
		private bool executeAsSingleTransaction;
		private bool trackAffectedRecords;

		#endregion

		/// <summary>
		/// SetDefaults runs on construction, and here it only calls the base implementation.
		/// </summary>
		public DataImportOptions()
		{
			SetDefaults();
		}

		[Persistent]
		[DefaultValue(SynchronizeType.None)]
		public SynchronizeType SynchronizeType
		{
			get { return this.synchronize; }
			set { this.synchronize = value; }
		}

		[Persistent]
		[DefaultValue(false)]
		public bool OpenScriptInEditor
		{
			get { return this.openScriptInEditor; }
			set { this.openScriptInEditor = value; }
		}

		[Persistent]
		[DefaultValue(false)]
		public bool AddTimestampToSynchronizationFileName
		{
			get { return this.addTimestampToSynchronizationFileName; }
			set { this.addTimestampToSynchronizationFileName = value; }
		}

		[Persistent]
		public string SynchronizationFileName
		{
			get { return this.synchronizationFileName; }
			set { this.synchronizationFileName = value; }
		}

		/// <summary>
		/// Carries XmlIgnore alongside Persistent, unlike the other properties.
		/// </summary>
		[XmlIgnore]
		[Persistent]
		public string SynchronizationEditorFileName
		{
			get { return this.synchronizationEditorFileName; }
			set { this.synchronizationEditorFileName = value; }
		}

		[Persistent]
		[DefaultValue("")]
		public string DateTimeFormat
		{
			get { return this.dateTimeFormat; }
			// Changing the format clears the cached validated copy, so the next read of
			// DateTimeFormatValidated validates again.
			set
			{
				this.dateTimeFormat = value;
				this.dateTimeFormatValidated = null;
			}
		}
		private string dateTimeFormatValidated;
		/// <summary>
		/// The format is validated lazily through MiscUtils.ValidateDateTimeFormat and then cached.
		/// A null cache means not yet computed, so a null result is recomputed on every read.
		/// </summary>
		public string DateTimeFormatValidated
		{
			get
			{
				if (this.dateTimeFormatValidated == null)
				{
					this.dateTimeFormatValidated = MiscUtils.ValidateDateTimeFormat(this.dateTimeFormat);
				}

				return this.dateTimeFormatValidated;
			}
		}

		[Persistent]
		[DefaultValue("true;false")]
		public string Boolean
		{
			get { return this.boolean; }
			set { this.boolean = value; }
		}

		/// <summary>
		/// Starts as the current culture's decimal separator, for example "," under a culture that
		/// writes 1,5.
		/// </summary>
		private string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

		[Persistent]
		public string DecimalSeparator
		{
			get { return this.decimalSeparator; }
			set
			{
				// A null or empty value falls back to the current culture's separator at the
				// moment of the set, so the property is never null or empty right after a set.
				this.decimalSeparator = string.IsNullOrEmpty(value) ?
					CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator : value;
			}
		}

		[Persistent]
		[DefaultValue("null")]
		public string NullValue
		{
			get { return this.nullValue; }
			set { this.nullValue = value; }
		}

		[Persistent]
		[DefaultValue(" ")]
		public string ThousandSeparator
		{
			get { return this.thousandSeparator; }
			set { this.thousandSeparator = value; }
		}

		[Persistent]
		public bool WriteLog
		{
			get { return this.writeLog; }
			set { this.writeLog = value; }
		}

		[Persistent]
		[DefaultValue("DataImport.log")]
		public string LogFileName
		{
			get { return this.logFileName; }
			set { this.logFileName = value; }
		}

		[Persistent]
		[DefaultValue(true)]
		public bool UseBulkInsert
		{
			get { return useBulkInsert; }
			set { useBulkInsert = value; }
		}

		[Persistent]
		[DefaultValue(true)]
		public bool DetectHexForBinary
		{
			get { return detectHexForBinary; }
			set { detectHexForBinary = value; }
		}

		[Persistent]
		[DefaultValue(1048576)]
		public int MaxBatchSize
		{
			get { return maxBatchSize; }
			set { maxBatchSize = value; }
		}

		[Persistent]
		public ErrorHandlingMode ErrorHandlingMode
		{
			get { return this.errorHandlingMode; }
			set { this.errorHandlingMode = value; }
		}

		[Persistent]
		[DefaultValue(true)]
		public bool ExecuteAsSingleTransaction
		{
			get { return this.executeAsSingleTransaction; }
			set { this.executeAsSingleTransaction = value; }
		}

		[Persistent]
		public bool TrackAffectedRecords
		{
			get { return trackAffectedRecords; }
			set { trackAffectedRecords = value; }
		}

		public override void SetDefaults()
		{
			base.SetDefaults();
		}

		public virtual void CheckOptionsValidity()
		{
		}

		/// <summary>
		/// The names listed here are answered true, including "BulkInsert" for UseBulkInsert and a
		/// timestamp format name that has no backing field; every other name goes to the base
		/// class.
		/// </summary>
		public override bool IsOptionSupported(string optionName)
		{
			switch (optionName)
			{
				case "SynchronizeType":
				case "OpenScriptInEditor":
				case "AddTimestampToSynchronizationFileName":
				case "AddTimestampToSynchronizationFileNameFormat":
				case "SynchronizationFileName":
				case "SynchronizationEditorFileName":
				case "BulkInsert":
				case "DetectHexForBinary":
					return true;
			}

			return base.IsOptionSupported(optionName);
		}

		/// <summary>
		/// Returns the property value for each name that IsOptionSupported lists here; other names
		/// go to the base GetValue.
		/// </summary>
		public override object GetValue(string optionName)
		{
			switch (optionName)
			{
				case "SynchronizeType":
					return this.SynchronizeType;
				case "OpenScriptInEditor":
					return this.OpenScriptInEditor;
				case "AddTimestampToSynchronizationFileName":
					return this.AddTimestampToSynchronizationFileName;
				case "AddTimestampToSynchronizationFileNameFormat":
					// A fixed date pattern for the timestamp suffix rather than a stored option,
					// so it always returns the same string.
					return "_yyyyMMdd-HHmmss";
				case "SynchronizationFileName":
					return this.SynchronizationFileName;
				case "SynchronizationEditorFileName":
					return this.SynchronizationEditorFileName;
				// The option name differs from the property: "BulkInsert" reads UseBulkInsert.
				case "BulkInsert":
					return this.UseBulkInsert;
				case "DetectHexForBinary":
					// Reports the value of the DetectHexForBinary property.
					return this.DetectHexForBinary;
			}

			return base.GetValue(optionName);
		}
	}

	#endregion

	#region DbfImportOptions

	/// <summary>
	/// Provides the options used for the <see cref="IDataImport.Process" /> method.
	/// </summary>
	public class DbfImportOptions : DataImportOptions
	{
		#region Members

		/// <summary>
		/// Encoding.Default at first; CheckOptionsValidity rejects a null assigned later.
		/// </summary>
		private Encoding encoding = Encoding.Default;

		private string fileName;
		private bool readDeletedRows;

		#endregion

		[Persistent]
		public string FileName
		{
			get { return this.fileName; }
			set { this.fileName = value; }
		}

		[Persistent]
		public Encoding Encoding
		{
			get { return this.encoding; }
			set { this.encoding = value; }
		}

		[Persistent]
		public bool ReadDeletedRows
		{
			get { return readDeletedRows; }
			set { readDeletedRows = value; }
		}

		#region Protected/Private methods

		/// <summary>
		/// Requires a non-empty FileName and a non-null Encoding, and the exception message is the
		/// field name.
		/// </summary>
		public override void CheckOptionsValidity()
		{
			base.CheckOptionsValidity();

			if (string.IsNullOrEmpty(this.fileName))
			{
				throw new InvalidOperationException("fileName");
			}

			if (this.encoding == null)
			{
				throw new InvalidOperationException("encoding");
			}
		}

		#endregion
	}
	#endregion

	#region DbImportOptions

	/// <summary>
	/// Provides the options used for the <see cref="IDataImport.Process" /> method.
	/// </summary>
	public class DbImportOptions : DataImportOptions
	{
		#region Members

		/// <summary>
		/// ConnectionString and Query start as empty strings rather than null, while
		/// SourceTableName starts as null.
		/// </summary>
		private string connectionString = string.Empty;
		private string sourceTableName;
		private string query = string.Empty;

		#endregion

		#region Properties

		[Persistent]
		public string ConnectionString
		{
			get { return this.connectionString; }
			set { this.connectionString = value; }
		}

		[Persistent]
		public string Query
		{
			get { return this.query; }
			set { this.query = value; }
		}

		/// <summary>
		/// Unlike ConnectionString and Query, this property has no Persistent attribute.
		/// </summary>
		public string SourceTableName
		{
			get
			{
				return this.sourceTableName;
			}
			set
			{
				this.sourceTableName = value;
			}
		}

		#endregion

		#region Protected/Private methods

		/// <summary>
		/// Only the connection string is required, so Query and SourceTableName may be empty.
		/// </summary>
		public override void CheckOptionsValidity()
		{
			base.CheckOptionsValidity();

			if (string.IsNullOrEmpty(this.connectionString))
			{
				throw new InvalidOperationException("connectionString");
			}
		}

		#endregion
	}
	#endregion
}
