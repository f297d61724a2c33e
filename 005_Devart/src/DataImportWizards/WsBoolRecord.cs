/*
 * A 16-bit ValueRecord of worksheet option bits, defaulting to 0x04C1; ToString prints it in
 * decimal, so the default appears as 1217.
 */
using System.Text;
using Devart.SytaTor.DataExport.Excel;
using System.Globalization;

namespace DataImportWizards
{
	internal class WsBoolRecord : ValueRecord
	{
		public WsBoolRecord() : base(BoolRecordKind.UInt16)
		{
			Type = RecordTypes.WSBOOL;
			SetShortValue(0x04C1);
		}

		public WsBoolRecord(BiffRecord rec)
			: base(rec)
		{
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();
			SB.AppendLine("[WsBool]");
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Value = {0}", GetShortValue()));

			return base.ToString() + SB.ToString();
		}
	}
}
