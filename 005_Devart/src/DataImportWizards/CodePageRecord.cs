using System.Globalization;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type CodePage.
	/// </summary>
	internal class CodePageRecord : ValueRecord
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CodePageRecord"/> class.
		/// </summary>
		public CodePageRecord() : base(BoolRecordKind.Integer)
		{
			Type = RecordTypes.CODEPAGE;
			// This is the default code page identifier for a new workbook; a record read from a
			// stream keeps the stored value instead.
			SetShortValue(1200);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CodePageRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		internal CodePageRecord(BiffRecord record) : base( record )
		{
		}

		public override string ToString()
		{
			StringBuilder sbuilder = new StringBuilder();
			// GetEncoding throws for identifiers the platform does not know, so a record holding
			// such a value cannot be printed.
			Encoding encoding = Encoding.GetEncoding(GetShortValue());
			sbuilder.AppendLine("[CodePage]");
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Code id:\t{0}(0x{1:X})({2})", GetShortValue(), GetShortValue(), encoding.EncodingName));
			return base.ToString() + sbuilder.ToString();
		}
	}
}
