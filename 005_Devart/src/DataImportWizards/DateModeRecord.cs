using System;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type DateMode.
	/// </summary>
	internal class DateModeRecord : ValueRecord
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DateModeRecord"/> class.
		/// </summary>
		public DateModeRecord() : base(BoolRecordKind.Boolean)
		{
			Type = RecordTypes.DATEMODE;
			// The default 0 selects the base date that ToString describes first. Date cell values
			// written into the workbook are read against whichever base this flag selects.
			SetFlag(false);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="DateModeRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		public DateModeRecord(BiffRecord record) : base( record ) 
		{
		}
		

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			StringBuilder sbuilder = new StringBuilder();
			sbuilder.AppendLine("[DateMode]");

			// Only the value 1 selects the 1904 base; any other stored value is reported as the
			// 1899 base.
			if (!IsSet())
			{
				sbuilder.AppendLine("0 = Base date is 1899-Dec-31 (the cell value 1 represents 1900-Jan-01)");
			}
			else
			{
				sbuilder.AppendLine("1 = Base date is 1904-Jan-01 (the cell value 1 represents 1904-Jan-02)");
			}

			return base.ToString() + sbuilder.ToString();
		}
	}
}
