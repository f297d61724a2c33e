using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;
using Devart.Shell.Common.OptionGroup;
using Devart.Shell;
using Devart.Shell.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// General options of Data Export.
	/// </summary>
	internal class DataExportGeneralGroup : OptionGroup
	{
		/// <summary>
		/// Initializes a new instance of <see cref="DataExportGeneralGroup"/>.
		/// </summary>
		public DataExportGeneralGroup()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="DataExportGeneralGroup"/> using values from existing one.
		/// </summary>
		/// <param name="copyFromOptions"><see cref="DataExportGeneralGroup"/> from where to copy values.</param>
		public DataExportGeneralGroup(DataExportGeneralGroup copyFromOptions)
		{
			// The new group takes only the values that CopyTo copies, so Rows stays null.
			copyFromOptions.CopyTo(this);
		}

		/// <summary>
		/// Logging options of Data Export.
		/// </summary>
		[Persistent]
		[DefaultValue(false)]
		public bool WriteLog
		{
			get { return this.writeLog; }
			set { this.writeLog = value; }
		}
		
		private bool writeLog;

		/// <summary>
		/// Logging options of Data Export.
		/// </summary>
		[Persistent]
		[DefaultValue("DataExport.log")]
		public string LogFileName
		{
			get { return this.logFileName; }
			set { this.logFileName = value; }
		}

		private string logFileName = "DataExport.log";

		/// <summary>
		/// Error handling options of Data Export.
		/// </summary>
		[DefaultValue(ErrorHandlingMode.StopOnError)]
		[Persistent]
		public ErrorHandlingMode ErrorHandlingMode
		{
			get { return this.errorHandlingMode; }
			set { this.errorHandlingMode = value; }
		}

		/// <summary>
		/// Not set in code, so it starts as the enum's zero value; the DefaultValue attribute sets
		/// nothing.
		/// </summary>
		private ErrorHandlingMode errorHandlingMode;

		/// <summary>
		/// Range type options of Data Export.
		/// </summary>
		[DefaultValue(RangeType.All)]
		[Persistent]
		public RangeType RangeType
		{
			get { return this.rangeType; }
			set { this.rangeType = value; }
		}

		private RangeType rangeType;

		/// <summary>
		/// <see cref="StartRecordIndex"/> getter/setter.
		/// </summary>
		[Persistent]
		[DefaultValue(0)]
		public int StartRecordIndex
		{
			get { return this.startRecordIndex; }
			set { this.startRecordIndex = value; }
		}

		private int startRecordIndex;

		/// <summary>
		/// <see cref="Rows"/> getter/setter.
		/// </summary>
		public List<int> Rows
		{
			get { return this.rows; }
			set { this.rows = value; }
		}

		private List<int> rows;

		/// <summary>
		/// <see cref="ExportRecordCount"/> getter/setter.
		/// </summary>
		[Persistent]
		[DefaultValue(0)]
		public int ExportRecordCount
		{
			get { return this.exportRecordCount; }
			set { this.exportRecordCount = value; }
		}

		private int exportRecordCount;

		/// <summary>
		/// Copies content to option group.
		/// </summary>
		/// <param name="optionGroup"><see cref="IOptionGroup"/> where copy information.</param>
		public override void CopyTo(IOptionGroup optionGroup)
		{
			// Any group that is not a DataExportGeneralGroup is ignored without error.
			DataExportGeneralGroup gg = optionGroup as DataExportGeneralGroup;
			if (gg != null)
			{
				gg.RangeType = this.RangeType;
				gg.ErrorHandlingMode = this.ErrorHandlingMode;
				gg.LogFileName = this.LogFileName;
				gg.WriteLog = this.WriteLog;
				gg.StartRecordIndex = this.StartRecordIndex;
				gg.ExportRecordCount = this.ExportRecordCount;
			}
		}
	}
}
