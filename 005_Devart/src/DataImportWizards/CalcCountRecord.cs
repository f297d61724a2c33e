using System;
using System.Globalization;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type CalcCount.
	/// </summary>
	internal class CalcCountRecord : ValueRecord
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CalcCountRecord"/> class.
		/// </summary>
		public CalcCountRecord() : base(BoolRecordKind.Integer)
		{
			// The default iteration limit is 100. It is stored as a plain 16-bit value, so the
			// range is 0 to 65535.
			Type = RecordTypes.CALCCOUNT;
			// Because the kind is Integer, this value is written as 2 bytes, and ToString reports
			// it directly as the iteration count.
			SetShortValue(100);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalcCountRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		public CalcCountRecord(BiffRecord record) : base( record ) 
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
			sbuilder.AppendLine("[CalcCount]");
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Iterations = {0}", GetShortValue()));
			return base.ToString() + sbuilder.ToString();
		}
	}
}
