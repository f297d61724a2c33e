using System.Globalization;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type CalcMode.
	/// </summary>
	internal class CalcModeRecord : ValueRecord
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CalcModeRecord"/> class.
		/// </summary>
		public CalcModeRecord() : base(BoolRecordKind.Integer)
		{
			// The mode is kept as the record's 16-bit value; GetCalcMode and SetCalcMode only cast
			// between that value and the enum.
			Type = RecordTypes.CALCMODE;
			SetCalcMode( CalcMode.Automatic );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalcModeRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		public CalcModeRecord(BiffRecord record) : base( record ) 
		{
		}  

		/// <summary>
		/// Gets the calc mode.
		/// </summary>
		/// <returns>The calc mode.</returns>
		public CalcMode GetCalcMode()
		{
			// A stored value with no matching CalcMode member still casts without error and prints
			// as a number.
			return (CalcMode)this.GetShortValue();
		}

		/// <summary>
		/// Sets the calc mode.
		/// </summary>
		/// <param name="value">The value.</param>
		public void SetCalcMode(CalcMode value)
		{
			// The cast keeps the low 16 bits of the enum value, so members must fit in a ushort to
			// round-trip.
			this.SetShortValue( (ushort)value );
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
			sbuilder.AppendLine("[CalcMode]");
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Value = {0}", this.GetCalcMode() ));
			return base.ToString() + sbuilder.ToString();
		}
	}
}
