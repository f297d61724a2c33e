/*
 * Holds the settings of one data export run: logging, error handling, which range of records to
 * take, the start index and the record count. Each persistent property has a DefaultValue
 * attribute that matches its field initializer. The copy constructor and CopyTo move these values
 * from one instance to another. Rows stands apart from the others: it is not marked persistent and
 * is never copied.
 */
using System;
using System.Collections.Generic;
using Devart.SytaTor;

namespace DataImportWizards
{
	internal class ExportOptions : global::Devart.Shell.Common.OptionGroup.OptionGroup
	{
		public ExportOptions()
		{
		}

		/// <summary>
		/// Fills the new instance by having the source push its values into it through CopyTo. A
		/// null source throws when CopyTo is called on it.
		/// </summary>
		public ExportOptions(ExportOptions copy)
		{
			copy.CopyTo(this);
		}

		[global::System.ComponentModel.DefaultValue(false)]
		[global::Devart.Shell.Persistent]
		public bool WriteLog
		{
			get
			{
				return this.writeLog;
			}
			set
			{
				this.writeLog = value;
			}
		}

		[global::System.ComponentModel.DefaultValue("DataExport.log")]
		[global::Devart.Shell.Persistent]
		public string LogFileName
		{
			get
			{
				return this.logFileName;
			}
			set
			{
				this.logFileName = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(default(global::Devart.SytaTor.ErrorHandlingMode))]
		[global::Devart.Shell.Persistent]
		public global::Devart.SytaTor.ErrorHandlingMode ErrorHandlingMode
		{
			get
			{
				return this.errorHandlingMode;
			}
			set
			{
				this.errorHandlingMode = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(global::Devart.SytaTor.RangeType.All)]
		[global::Devart.Shell.Persistent]
		public global::Devart.SytaTor.RangeType RangeType
		{
			get
			{
				return this.rangeType;
			}
			set
			{
				this.rangeType = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(0)]
		[global::Devart.Shell.Persistent]
		public int StartRecordIndex
		{
			get
			{
				return this.startRecordIndex;
			}
			set
			{
				this.startRecordIndex = value;
			}
		}

		/// <summary>
		/// Unlike the properties around it, this has no Persistent attribute, and CopyTo leaves it
		/// out. A copy therefore keeps its own Rows, which is null for a new instance.
		/// </summary>
		public List<int> Rows
		{
			get
			{
				return this.rows;
			}
			set
			{
				this.rows = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(0)]
		[global::Devart.Shell.Persistent]
		public int ExportRecordCount
		{
			get
			{
				return this.exportRecordCount;
			}
			set
			{
				this.exportRecordCount = value;
			}
		}

		public override void CopyTo(global::Devart.Shell.IOptionGroup optionGroup)
		{
			// A target that is not an ExportOptions is ignored without an error. Derived groups
			// call this first and then copy their own fields.
			ExportOptions options = optionGroup as ExportOptions;
			if (options != null)
			{
				options.RangeType = this.RangeType;
				options.ErrorHandlingMode = this.ErrorHandlingMode;
				options.LogFileName = this.LogFileName;
				options.WriteLog = this.WriteLog;
				options.StartRecordIndex = this.StartRecordIndex;
				options.ExportRecordCount = this.ExportRecordCount;
			}
		}

		private bool writeLog;

		/// <summary>
		/// Set to the same text as the DefaultValue attribute on LogFileName.
		/// </summary>
		private string logFileName = "DataExport.log";

		private global::Devart.SytaTor.ErrorHandlingMode errorHandlingMode;

		private global::Devart.SytaTor.RangeType rangeType;

		private int exportRecordCount;

		private int startRecordIndex;

		private List<int> rows;
	}
}
