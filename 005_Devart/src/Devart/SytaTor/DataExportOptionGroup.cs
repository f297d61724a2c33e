/*
 * Adds to the export options the per-type value formats, the null text and the destination
 * details: connection, file, spreadsheet and binary encoding. The constructor and SetDefaults fill
 * the formats from DataExportFormats, replacing the field initializers. CopyTo copies the base
 * options first and then these fields. SetFormatDefaults resets the group but keeps the base
 * export options. PrepareFormats returns a copy whose date and time formats have passed through
 * ValidateDateTimeFormat, and leaves this instance unchanged.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Text;
using Devart.Shell;
using Devart.Shell.Common.ObjectSerializer;
using Devart.Shell.Common.Utils;
using DataImportWizards;

namespace Devart.SytaTor
{
	internal sealed class DataExportOptionGroup : ExportOptions
	{
		public DataExportOptionGroup()
		{
			base.NamingConvention = XmlStorageNamingConvention.Normalized;
			// Overwrites the field initializers, so FormatDate, for example, starts as the
			// original culture's short date pattern instead of null.
			DataExportFormats.FillFormats(this);
		}

		[global::System.ComponentModel.DefaultValue(false)]
		[global::Devart.Shell.Persistent]
		public bool ExportToSingleFile { get; set; }

		[global::System.ComponentModel.DefaultValue("#0")]
		[global::Devart.Shell.Persistent]
		public string FormatInt
		{
			get
			{
				return this.formatInt;
			}
			set
			{
				this.formatInt = value;
			}
		}

		[global::System.ComponentModel.DefaultValue("#0.0##")]
		[global::Devart.Shell.Persistent]
		public string FormatFloat
		{
			get
			{
				return this.formatFloat;
			}
			set
			{
				this.formatFloat = value;
			}
		}

		[global::System.ComponentModel.DefaultValue("# ##0.00")]
		[global::Devart.Shell.Persistent]
		public string FormatCurrency
		{
			get
			{
				return this.formatCurrency;
			}
			set
			{
				this.formatCurrency = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string FormatBool
		{
			get
			{
				return this.formatBool;
			}
			set
			{
				this.formatBool = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string FormatDate
		{
			get
			{
				return this.formatDate;
			}
			set
			{
				this.formatDate = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string FormatTime
		{
			get
			{
				return this.formatTime;
			}
			set
			{
				this.formatTime = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string FormatDateTime
		{
			get
			{
				return this.formatDateTime;
			}
			set
			{
				this.formatDateTime = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string FormatString
		{
			get
			{
				return this.formatString;
			}
			set
			{
				this.formatString = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string FormatHexString
		{
			get
			{
				return this.formatHexString;
			}
			set
			{
				this.formatHexString = value;
			}
		}

		[global::System.ComponentModel.DefaultValue("null")]
		[global::Devart.Shell.Persistent]
		public string NullText
		{
			get
			{
				return this.nullText;
			}
			set
			{
				this.nullText = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string ConnectionName
		{
			get
			{
				return this.connectionName;
			}
			set
			{
				this.connectionName = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string DisplayConnectionString
		{
			get
			{
				return this.displayConnectionString;
			}
			set
			{
				this.displayConnectionString = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::Devart.Shell.Persistent]
		public string SpreadsheetIdUrl { get; set; }

		[global::Devart.Shell.Persistent]
		[global::System.ComponentModel.DefaultValue(null)]
		public Encoding BinaryEncoding { get; set; }

		/// <summary>
		/// The base reset runs first, so the formats end up as FillFormats sets them.
		/// </summary>
		public override void SetDefaults()
		{
			base.SetDefaults();
			DataExportFormats.FillFormats(this);
		}

		public override void CopyTo(global::Devart.Shell.IOptionGroup optionGroup)
		{
			// Base fields are copied first. The fields below are copied only when the target is
			// also a DataExportOptionGroup, so a plain ExportOptions target receives just the base
			// fields.
			base.CopyTo(optionGroup);
			DataExportOptionGroup dataExportOptionGroup = optionGroup as DataExportOptionGroup;
			if (dataExportOptionGroup != null)
			{
				dataExportOptionGroup.BinaryEncoding = this.BinaryEncoding;
				dataExportOptionGroup.ConnectionName = this.ConnectionName;
				dataExportOptionGroup.DisplayConnectionString = this.DisplayConnectionString;
				dataExportOptionGroup.ExportToSingleFile = this.ExportToSingleFile;
				dataExportOptionGroup.FileName = this.FileName;
				dataExportOptionGroup.FormatBool = this.FormatBool;
				dataExportOptionGroup.FormatCurrency = this.FormatCurrency;
				dataExportOptionGroup.FormatDate = this.FormatDate;
				dataExportOptionGroup.FormatDateTime = this.FormatDateTime;
				dataExportOptionGroup.FormatFloat = this.FormatFloat;
				dataExportOptionGroup.FormatHexString = this.FormatHexString;
				dataExportOptionGroup.FormatInt = this.FormatInt;
				dataExportOptionGroup.FormatString = this.FormatString;
				dataExportOptionGroup.FormatTime = this.FormatTime;
				dataExportOptionGroup.NullText = this.NullText;
				dataExportOptionGroup.SpreadsheetIdUrl = this.SpreadsheetIdUrl;
			}
		}

		/// <summary>
		/// Takes a snapshot of the base options, resets the whole group, then writes the snapshot
		/// back. Range, record counts, logging and error handling survive, while the formats are
		/// refilled by SetDefaults. Rows is not part of the snapshot.
		/// </summary>
		public void SetFormatDefaults()
		{
			// The copy constructor calls this group's CopyTo override, but the target is a plain
			// ExportOptions, so only the base fields are captured.
			ExportOptions options = new ExportOptions(this);
			this.SetDefaults();
			options.CopyTo(this);
		}

		public DataExportOptionGroup PrepareFormats()
		{
			// The new instance's constructor fills default formats, and CopyTo then overwrites
			// them with this group's values. Validation therefore changes only the copy.
			DataExportOptionGroup dataExportOptionGroup = new DataExportOptionGroup();
			this.CopyTo(dataExportOptionGroup);
			dataExportOptionGroup.FormatDate = MiscUtils.ValidateDateTimeFormat(dataExportOptionGroup.FormatDate);
			dataExportOptionGroup.FormatDateTime = MiscUtils.ValidateDateTimeFormat(dataExportOptionGroup.FormatDateTime);
			dataExportOptionGroup.FormatTime = MiscUtils.ValidateDateTimeFormat(dataExportOptionGroup.FormatTime);
			return dataExportOptionGroup;
		}

		private string connectionName;

		private string displayConnectionString;

		private string fileName;

		private string formatBool;

		private string formatDate;

		private string formatTime;

		private string formatDateTime;

		private string formatString;

		private string formatHexString;

		/// <summary>
		/// These match the DefaultValue attributes, but the constructor's FillFormats call
		/// overwrites them.
		/// </summary>
		private string formatInt = "#0";

		private string formatFloat = "#0.0##";

		private string formatCurrency = "# ##0.00";

		private string nullText = "null";
	}
}
