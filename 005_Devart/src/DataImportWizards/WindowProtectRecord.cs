/*
 * A boolean ValueRecord for window protection, created unprotected; ToString reports the flag as 0
 * or 1 with its meaning.
 */
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	internal class WindowProtectRecord : ValueRecord
	{
		public WindowProtectRecord() : base(BoolRecordKind.Boolean)
		{
			Type = RecordTypes.WINDOWPROTECT;
			SetFlag(false);
		}

		public WindowProtectRecord(BiffRecord rec) : base(rec)
		{
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();

			SB.AppendLine("[WindowProtect]");

			if (!IsSet())
			{
				SB.AppendLine("Value = 0; Window not protected");
			}
			else
			{
				SB.AppendLine("Value = 1; Window protected");
			}

			return base.ToString() + SB.ToString();
		}
	}
}
