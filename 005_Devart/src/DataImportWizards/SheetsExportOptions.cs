using Devart.SytaTor;
using Devart.SytaTor.DataExport;
using Devart.Shell;

namespace DataImportWizards
{
	/// <summary>
	/// Class that contains Google sheet options that can be used to generate output.
	/// Options are generic for any source or type of information that is to be exported.
	/// </summary>
	internal class SheetsExportOptions : ExportOptionGroup, ICopyable
	{
		/// <summary>
		/// Spreadsheet id, sheet id, start cell and the headers flag are all persisted and copied
		/// by CopyTo.
		/// </summary>
		private string spreadsheetId;
		private int sheetId;
		/// <summary>
		/// Writing starts at the top-left cell unless another start cell is set.
		/// </summary>
		private string startCell = "A1";
		private bool appendHeaders;

		/// <summary>
		/// Gets or sets Google spreadsheet identifier.
		/// </summary>
		/// <value>The spreadsheet identifier.</value>
		[Persistent]
		public string SpreadsheetId
		{
			get { return spreadsheetId; }
			set { spreadsheetId = value; }
		}

		/// <summary>
		/// Gets or sets the Google sheet ID.
		/// </summary>
		/// <value>The sheet identifier.</value>
		[Persistent]
		public int SheetId
		{
			get { return sheetId; }
			set { sheetId = value; }
		}

		/// <summary>
		/// Gets or sets the Google sheet start cell.
		/// </summary>
		/// <value>The start cell.</value>
		[Persistent]
		public string StartCell
		{
			get { return startCell; }
			set { startCell = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether append headers.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if append headers; otherwise, <c>false</c>.
		/// </value>
		[Persistent]
		public bool AppendHeaders
		{
			get { return appendHeaders; }
			set { appendHeaders = value; }
		}

		/// <summary>
		/// Copies the values of these options to the specified object.
		/// </summary>
		/// <param name="o">The <see cref="System.Object"/> instance to copy values to.</param>
		public void CopyTo(object o)
		{
			var options = (SheetsExportOptions)o;
			options.SpreadsheetId = SpreadsheetId;
			options.SheetId = SheetId;
			options.StartCell = StartCell;
			options.AppendHeaders = AppendHeaders;
		}
	}
}
