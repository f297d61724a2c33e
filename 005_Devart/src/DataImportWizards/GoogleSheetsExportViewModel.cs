/*
 * Exposes fields of a SheetsExportOptions as bindable properties with change notification, and
 * holds the adapter used to list the spreadsheet's sheets. The field properties read and write the
 * Options object directly, so Options must be set before they are read.
 */
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.SytaTor.DataExport.GoogleSheets;

namespace DataImportWizards
{
	internal class GoogleSheetsExportViewModel : ViewModelBase
	{
		private SheetsExportOptions options;

		private GoogleSheetsAdapter service = new GoogleSheetsAdapter();

		public SheetsExportOptions Options
		{
			get
			{
				return options;
			}
			set
			{
				// Reference equality means reassigning the same instance raises nothing. A new
				// instance raises notices for it and for the three field properties.
				if (SetPropertyValue(ref options, value, object.ReferenceEquals, "Options"))
				{
					OnPropertyChanged(new string[] { "SheetId", "StartCell", "AppendColumnHeaders" });
				}
			}
		}

		public int SheetId
		{
			get
			{
				return Options.SheetId;
			}
			set
			{
				// The getter reads from Options, so this property has no backing field of its own.
				SetPropertyValue(() => Options.SheetId, value, null, "SheetId");
			}
		}

		public string StartCell
		{
			get
			{
				return Options.StartCell;
			}
			set
			{
				SetPropertyValue(() => Options.StartCell, value, null, "StartCell");
			}
		}

		public bool AppendColumnHeaders
		{
			get
			{
				return Options.AppendHeaders;
			}
			set
			{
				SetPropertyValue(() => Options.AppendHeaders, value, null, "AppendColumnHeaders");
			}
		}

		public GoogleSheetsAdapter GetService()
		{
			return service;
		}

		public void SetService(GoogleSheetsAdapter value)
		{
			service = value;
		}

		public IList<KeyValuePair<int, string>> GetSheetList()
		{
			// .Result blocks the calling thread until the adapter finishes, cannot be cancelled,
			// and rethrows failures wrapped in AggregateException.
			return GetService().GetSheetNames(global::System.Threading.CancellationToken.None).Result;
		}
	}
}
