namespace DataImportWizards
{
	using Google.Apis.Sheets.v4;
	using Devart.SytaTor.DataImport;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;

	/// <summary>
	/// Holds the settings of a Google Sheets import source.
	/// </summary>
	internal class SheetsSource
	{
		private SheetsService sheetsService;
		/// <summary>
		/// Keys are column positions, so a sheet with gaps in its header can still map each data
		/// column to its name.
		/// </summary>
		private IReadOnlyDictionary<int, string> headerNames;
		private string sheetName;
		/// <summary>
		/// Ranges are cell rectangles on the sheet; the header range and data range are kept
		/// separately so the header can lie outside the data.
		/// </summary>
		private Rectangle dataRange;
		private string spreadsheetId;
		private Rectangle headerRange;
		private HeaderLocation headerLocation;
		private DataDirection dataDirection;

		/// <summary>
		/// Gets the sheets service.
		/// </summary>
		public SheetsService GetSheetsService()
		{
			return this.sheetsService;
		}

		/// <summary>
		/// Sets the sheets service.
		/// </summary>
		public void SetSheetsService(SheetsService value)
		{
			this.sheetsService = value;
		}

		/// <summary>
		/// Gets the header names.
		/// </summary>
		public IReadOnlyDictionary<int, string> GetHeaderNames()
		{
			return this.headerNames;
		}

		/// <summary>
		/// Sets the header names.
		/// </summary>
		public void SetHeaderNames(IReadOnlyDictionary<int, string> value)
		{
			this.headerNames = value;
		}

		/// <summary>
		/// Gets the sheet name.
		/// </summary>
		public string GetSheetName()
		{
			return this.sheetName;
		}

		/// <summary>
		/// Sets the sheet name.
		/// </summary>
		public void SetSheetName(string value)
		{
			this.sheetName = value;
		}

		/// <summary>
		/// Gets the data range.
		/// </summary>
		public Rectangle GetDataRange()
		{
			return this.dataRange;
		}

		/// <summary>
		/// Sets the data range.
		/// </summary>
		public void SetDataRange(Rectangle value)
		{
			this.dataRange = value;
		}

		/// <summary>
		/// Gets or sets the values.
		/// </summary>
		public IList<IList<Object>> Values { get; set; }

		/// <summary>
		/// Gets the spreadsheet id.
		/// </summary>
		public string GetSpreadsheetId()
		{
			return this.spreadsheetId;
		}

		/// <summary>
		/// Sets the spreadsheet id.
		/// </summary>
		public void SetSpreadsheetId(string value)
		{
			this.spreadsheetId = value;
		}

		/// <summary>
		/// Gets the header range.
		/// </summary>
		public Rectangle GetHeaderRange()
		{
			return this.headerRange;
		}

		/// <summary>
		/// Sets the header range.
		/// </summary>
		public void SetHeaderRange(Rectangle value)
		{
			this.headerRange = value;
		}

		/// <summary>
		/// Gets the header location.
		/// </summary>
		public HeaderLocation GetHeaderLocation()
		{
			return this.headerLocation;
		}

		/// <summary>
		/// Sets the header location.
		/// </summary>
		public void SetHeaderLocation(HeaderLocation value)
		{
			this.headerLocation = value;
		}

		/// <summary>
		/// Gets or sets the header position.
		/// </summary>
		public Point HeaderPosition { get; set; }

		/// <summary>
		/// Gets the data direction.
		/// </summary>
		public DataDirection GetDataDirection()
		{
			return this.dataDirection;
		}

		/// <summary>
		/// Sets the data direction.
		/// </summary>
		public void SetDataDirection(DataDirection value)
		{
			this.dataDirection = value;
		}

		/// <summary>
		/// Gets or sets the schema table.
		/// </summary>
		public DataTable SchemaTable { get; set; }
	}
}
