/*
 * A boolean ValueRecord for vertical centering, created with the flag off; ToString reports
 * top-aligned or centered printing.
 */
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	internal class VCenterRecord : ValueRecord
	{
		public VCenterRecord() : base(BoolRecordKind.Boolean)
		{
			Type = RecordTypes.VCENTER;
			SetFlag(false);
		}

		public VCenterRecord(BiffRecord rec) : base(rec)
		{
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();
			SB.AppendLine("[VCenter]");

			if (!IsSet())
			{
				SB.AppendLine("0 = Print sheet aligned at top page border");
			}
			else
			{
				SB.AppendLine("1 = Print sheet vertically centered");
			}

			return base.ToString() + SB.ToString();
		}
	}
}
